/*
 * Downloads each demo panorama and its thumbnail in turn, then, once every pair is in, registers
 * them with the manager and opens the gallery. Callers must set totalDemo, call setDemoLinkArray
 * and fill both URL arrays before starting SetDemo by name, since Update stops it by that string.
 */
using UnityEngine;
using System.Collections;

public class webTexture : MonoBehaviour
{
	public VRpanoManager _VRpanoManager;
	public GameObject loadingBar;
	WWW[] _www ;
	WWW[] _wwwRight ;
	WWW[] _wwwThumbnail ;
	bool isError = false;
	public int totalDemo;
	float x;
	float y;
	float z;

	string[] _demoURL;
	public string[] demoURL{ get{return _demoURL;} set{_demoURL=value;}}

	string[] _demoThumbnailURL;
	public string[] demoThumbnailURL{ get{return _demoThumbnailURL;} set{_demoThumbnailURL=value;}}
	Texture2D[] demoPhoto;
	Texture2D[] demoPhotoRight;
	Texture2D[] demoThumbnail;
	int loadedCount;
	void Start()
	{
		// At -1 the loop is empty and loadedCount never matches, so the gallery waits until
		// totalDemo is set.
		totalDemo = -1;
		x = loadingBar.transform.localScale.x;
		y = loadingBar.transform.localScale.y;
		z = loadingBar.transform.localScale.z;
	}
	void Update()
	{
		loadedCount = 0;
		// Textures are stored only after all downloads end, so loadedCount jumps from zero to the
		// full count; with totalDemo at zero the gallery opens on the first frame.
		for (int i = 0; i < totalDemo; i++) {
			if (demoPhoto [i] != null && demoThumbnail[i] != null) {
				_VRpanoManager.CreateDemo (i + 1, 0.045f, demoThumbnail [i], demoPhoto [i], null);
				loadedCount++;
			}
		}
		// The loading bar widens by 0.0005 of its scale each frame, whatever the download
		// progress.
		x = x + 0.0005f;
		loadingBar.transform.localScale = new Vector3 (x, y, z);
		if (isError) {
			StopCoroutine ("SetDemo");
			_VRpanoManager._gallery();
		}
		if (loadedCount == totalDemo) {
			PlayerPrefs.SetInt("demoLoaded", 1);
			StopCoroutine("SetDemo");
			_VRpanoManager._gallery();
		}
	}
	public void setDemoLinkArray(){
		demoURL 		= 	new string[totalDemo];
		demoThumbnailURL= 	new string[totalDemo];
		demoPhoto 		= 	new Texture2D[totalDemo];
		demoThumbnail 	= 	new Texture2D[totalDemo];
	}
	IEnumerator SetDemo() 
	{
		_www 			= 	new WWW[totalDemo];
		_wwwThumbnail 	= 	new WWW[totalDemo];

		for (int i = 0; i < totalDemo; i++) {
			_www [i] 			= new WWW (demoURL [i]);
			yield return _www [i];
			_wwwThumbnail [i] 	= new WWW (demoThumbnailURL [i]);
			yield return _wwwThumbnail [i];
			// The scene flag is set once both requests for this index finish, whether or not
			// either failed.
			PlayerPrefs.SetInt("scene"+(i+1).ToString(), 1);
		}
		for (int i = 0; i < totalDemo; i++) {
			if (_www [i].error != null) {isError = true;}
			else {demoPhoto [i] 			= _www [i].texture;}

			if (_wwwThumbnail [i].error != null) {isError = true;}
			else {demoThumbnail [i] 		= _wwwThumbnail [i].texture;}
		}
			
	}
}
