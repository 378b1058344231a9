using UnityEngine;
using System.IO;

/// <summary>
/// Opens the viewer and the gallery, and stores the demo scenes that webTexture downloads.
/// </summary>
public class VRpanoManager : MonoBehaviour {

	/// <summary>
	/// The viewer's scripts read the scene id from "id".
	/// </summary>
	public static void viewer(int id) {
		PlayerPrefs.SetInt("id", id);
		Application.LoadLevel("Viewer");
	}

	public void _gallery() {
		Application.LoadLevel("Gallery");
	}

	/// <summary>
	/// Stores demo scene id where the viewer reads it: the pictures as getPano loads them, the offset
	/// as database reads it, and "total" raised so that swiping reaches it.
	/// </summary>
	public void CreateDemo(int id, float offset, Texture2D thumbnail, Texture2D left, Texture2D right) {
		string path = Application.persistentDataPath + "/";
		File.WriteAllBytes(path + "image" + id.ToString() + ".jpg", left.EncodeToJPG());
		if (right) {
			File.WriteAllBytes(path + "image" + id.ToString() + "R.jpg", right.EncodeToJPG());
		}
		File.WriteAllBytes(path + "thumbnail" + id.ToString() + ".jpg", thumbnail.EncodeToJPG());
		PlayerPrefs.SetFloat("tileOffset" + id.ToString(), offset);
		if (PlayerPrefs.GetInt("total") < id) {
			PlayerPrefs.SetInt("total", id);
		}
	}
}
