/*
 * Runs the viewer overlay: the fade-in, the add, arrow and upload buttons, the save prompt and the
 * camera layout. Awake sets the starting overlay from the one-shot "hideArrow" preference. Update
 * then fits the camera to the orientation, handles the back key and hides a shown overlay after
 * six seconds. isUpdated, which other components set, decides whether exit asks to save or returns
 * to the gallery.
 */
using UnityEngine;
using UnityEngine.UI;

public class menuControl : MonoBehaviour {
	public GameObject leftAdd;
	public GameObject rightAdd;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject leftUpload;
	public GameObject rightUpload;
	public GameObject back;
	public GameObject saveBox;
	public GameObject mask;
	public GameObject sphere;
	public GameObject VRpanoProPromo;
	public GameObject sliderObject;
	public GameObject transitionObject;
	public GameObject button;
	public Image transition;
	public downloadImage _downloadImage;
	public Camera camera;
	public VRpanoManager _VRpanoManager;
	public GoogleAnalyticsV3 googleAnalytics;

	private float timer;
	private int id;
	private bool isUploadHidden = true;
	private string link = string.Empty;

	public bool isUpdated {get;set;}

	void Awake() {
		isUpdated = true;
		transitionObject.SetActive(true);
		// Fades the transition image out over one second; hideTransition removes it after two
		// seconds and clears isUpdated again.
		transition.CrossFadeAlpha(0f, 1f, false);
		Invoke ("hideTransition", 2f);

		googleAnalytics.LogScreen("Viewer");

		sliderObject.SetActive(false);

		Screen.orientation = ScreenOrientation.AutoRotation;
		isUpdated = false;

		VRpanoProPromo.SetActive(false);

		if (PlayerPrefs.GetInt("hideArrow") != 1) {
			leftAdd.SetActive(true);
			rightAdd.SetActive(true);
			leftArrow.SetActive(true);
			rightArrow.SetActive(true);
			button.SetActive(true);

		} else {
			leftAdd.SetActive(false);
			rightAdd.SetActive(false);
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
			button.SetActive(false);
		}
	

		// Matches the overlay just set, so the first toggle shows a hidden overlay and hides a shown one.
		isUploadHidden = PlayerPrefs.GetInt("hideArrow") == 1;
		
		back.SetActive(true);
		saveBox.SetActive(false);
		// Id 0 never shows the add buttons; it gets the slider here and the promo in toggleUpload
		// instead.
		if (PlayerPrefs.GetInt("id") == 0) {
			leftAdd.SetActive(false);
			rightAdd.SetActive(false);
			sliderObject.SetActive(true);
		}
		hideLoading();

		// Reset so that hiding the overlay applies only to this load.
		PlayerPrefs.SetInt("hideArrow", 0);
	}

	void Update () {
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) {
			mask.SetActive(true);
			// Landscape draws the camera in the right half of the screen with the mask on;
			// portrait uses the full screen and stretches the sphere to twice its height.
			camera.rect = Rect.MinMaxRect(0.5f, 0, 1, 1);
			sphere.transform.eulerAngles = new Vector3(0, 0, 0);
			sphere.transform.localScale = new Vector3(1, 1, 1);
		} else {
			mask.SetActive(false);
			camera.rect = Rect.MinMaxRect(0, 0, 1, 1);
			sphere.transform.eulerAngles = new Vector3(360, 0, 0);
			sphere.transform.localScale = new Vector3(1, 2, 1);
		}

		// Android: Back Button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			exit();
		}

		// The timer keeps counting across manual shows and hides and is reset only after an
		// automatic hide.
		if (!isUploadHidden) {
			timer += Time.deltaTime;
			if (timer > 6) {
				toggleUpload();
				timer = 0;
			}
		}
	}

	public void toggleUpload() {
		if (isUploadHidden) {
			button.SetActive(true);
			leftArrow.SetActive(true);
			rightArrow.SetActive(true);
			if (PlayerPrefs.GetInt("id") != 0) {
				leftAdd.SetActive(true);
				rightAdd.SetActive(true);
			} else {
				VRpanoProPromo.SetActive(true);
			}
			isUploadHidden = false;
		} else { 
			button.SetActive(false);
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
			if (PlayerPrefs.GetInt("id") != 0) {
				leftAdd.SetActive(false);
				rightAdd.SetActive(false);
			} else
			{
				VRpanoProPromo.SetActive(false);
			}
			isUploadHidden = true;
		}
	}

	public void exit() {
		// With unsaved changes, shows the save box and hides the add buttons instead of leaving.
		if (isUpdated) {
			saveBox.SetActive(true);
			leftAdd.SetActive(false);
			rightAdd.SetActive(false);
			isUploadHidden = true;
		} else {
			_VRpanoManager._gallery();
		}
	}

	public void hideSaveBox() {
		saveBox.SetActive(false);
	}
	public void showUpload() {
		leftAdd.SetActive(true);
		rightAdd.SetActive(true);
		leftArrow.SetActive(true);
		rightArrow.SetActive(true);
		isUploadHidden = false;
	}

	public void hideUpload() {
		leftAdd.SetActive(false);
		rightAdd.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		isUploadHidden = true;
	}

	public void showLoading() {
		leftUpload.SetActive(true);
		rightUpload.SetActive(true);
	}

	public void hideLoading() {
		leftUpload.SetActive(false);
		rightUpload.SetActive(false);
	}

	public void openURL() {
		link = PlayerPrefs.GetString("VRpanoLink");
		// Opens the stored link only when one has been saved.
		if (link != string.Empty) {
			Application.OpenURL(link);
		}
	}

	void hideTransition() {
		transitionObject.SetActive(false);
		isUpdated = false;
	}
}
