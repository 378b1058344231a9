using UnityEngine;

/// <summary>
/// The scene's stored settings. gesture applies tileOffset at Start and copies its zoom here every frame.
/// </summary>
public class database : MonoBehaviour {
	public float tileOffset;
	public float zoom;

	void Awake() {
		tileOffset = PlayerPrefs.GetFloat("tileOffset" + PlayerPrefs.GetInt("id").ToString());
	}
}
