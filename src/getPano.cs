/*
 * Loads the saved panorama for the current id into two spheres and lets the user pick a
 * replacement through the ImagePicker base. Awake builds left and right file paths, starts
 * coroutine loads for whichever files exist, and prepares the picker data with its result and
 * cancel callbacks. ImagePickerCallback only stores the picked texture and raises a flag. The next
 * Update then crops and scales a copy, pads the image to a 2:1 layout and shows it on both
 * spheres.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ElicitIce;
using UnityEngine.UI;

public class getPano : ImagePicker{
	public GameObject sphereLeft;
	public GameObject sphereRight;
	public bool useCamera;
	public bool useDefault;
	public bool bestFit;
	public menuControl _menuControl;
	public gesture _gesture;
	public Slider slider;
	private int id = 1;
	private string localGalleryPath;
	private WWW wwwLeft;
	private WWW wwwRight;
	private bool updateFlag = false;

	private string imageFilePathLeft;
	private string imageFilePathRight;

	private float imageRatio;

	ImagePickerData dataImage;

	public string imageFileCheckPathLeft {get; set;}
	public string imageFileCheckPathRight {get; set;}

	public Texture2D tempImage {get; set;}
	public Texture2D resizedImage {get; set;}
	
	void Awake() {
		
		id = PlayerPrefs.GetInt("id");

		string imageName = "image" + id.ToString();
		localGalleryPath = Application.persistentDataPath + "/";
		imageFilePathLeft =  "file:///" + localGalleryPath + imageName + ".jpg";
		imageFilePathRight = "file:///" + localGalleryPath + imageName + "R.jpg";
		imageFileCheckPathLeft = localGalleryPath + imageName + ".jpg";
		imageFileCheckPathRight = localGalleryPath + imageName + "R.jpg";
		
		setImageLoading();

		dataImage = new ImagePickerData();
		dataImage.loadImage = tempImage;
		dataImage.fileName = null;
		dataImage.gameObject = gameObject.name;
		dataImage.callback = new ImageResultFunc(ImagePickerCallback);
		dataImage.callbackOnCancel = new ImageResultFunc(OnCancel);
		_menuControl.hideLoading();
	}

	void Update () {
		// Runs once per picked image; clearing updateFlag at the end stops the texture work
		// repeating every frame.
		if (tempImage && updateFlag) {
			imageRatio = (float)tempImage.width / (float)tempImage.height;
			const int MAX_IMAGE_RATIO = 2;
			resizedImage = tempImage;
			// Crop images wider than 2:1
			if (imageRatio > MAX_IMAGE_RATIO) {
				// Width that brings the ratio back to 2: a 3000x1000 image (ratio 3) loses 1000
				// columns and becomes 2000x1000.
				int cropWidth = System.Convert.ToInt32((imageRatio - MAX_IMAGE_RATIO) * resizedImage.height);
				resizedImage = CropTexture(resizedImage, cropWidth);
			}

			// A quarter of each side, capped at 256 wide and 512 high, so 2000x1000 becomes
			// 256x250.
			int newResizedImageHeight = Mathf.Min(512, (resizedImage.height/4) );
			int newResizedImageWidth = Mathf.Min(256, (resizedImage.width/4) );
			resizedImage = ScaleTexture(resizedImage, newResizedImageWidth, newResizedImageHeight);
			
			// The padding works on the uncropped tempImage and its original ratio, not on
			// resizedImage.
			tempImage = ImageToSphere(tempImage, imageRatio);
			
			sphereLeft.GetComponent<Renderer>().material.mainTexture = tempImage;	//show Image to Left Sphere 
			sphereRight.GetComponent<Renderer>().material.mainTexture = tempImage;	//show Image to Right Sphere 
			
			_menuControl.hideLoading();

			updateFlag = false;
		}
	}

	public void getData(ImagePickerData data) {
		data.bestFit = bestFit;
		data.showCamera = useCamera;
		data.useDefault = useDefault;
		data.fileSubDir = "xxd";
		data.maxWidth = 8000;
		data.maxHeight = 4000 ;
		StartImagePicker(data);
	}

	/// <summary>
	/// Both eye buttons send the same picker data, and Update puts the result on both spheres, so
	/// either choice replaces both.
	/// </summary>
	public void getLeftImage() {
		getData(dataImage);
		_menuControl.toggleUpload();
		_menuControl.showLoading();
	}
	
	public void getRightImage() {
		getData(dataImage);
		_menuControl.toggleUpload();
		_menuControl.showLoading();
	}

	public void setLumination() {
		// Sets red, green and blue to the same slider value.
		sphereLeft.GetComponent<Renderer>().material.SetColor("_Color", new Color(slider.value, slider.value, slider.value));
		sphereRight.GetComponent<Renderer>().material.SetColor("_Color", new Color(slider.value, slider.value, slider.value));
	}	

	void setImageLoading() {
		if (File.Exists(imageFileCheckPathLeft)) {
			_menuControl.showLoading();
			wwwLeft = new WWW(imageFilePathLeft);
			StartCoroutine("loadImageLeft");
		}
		if (File.Exists(imageFileCheckPathRight)) {
			wwwRight = new WWW(imageFilePathRight);
			StartCoroutine("loadImageRight");
		}
	}

	IEnumerator loadImageLeft() {
		yield return wwwLeft;
		tempImage = wwwLeft.texture;
		sphereLeft.GetComponent<Renderer>().material.mainTexture = tempImage;	//show Image to Left Sphere 
		// With no right-eye file, the left image is shown to both eyes.
		if (!File.Exists(imageFileCheckPathRight)) {
			sphereRight.GetComponent<Renderer>().material.mainTexture = tempImage;	//show Image to Right Sphere 
		}
		StopCoroutine("loadImageLeft");		
	}

	IEnumerator loadImageRight() {
		yield return wwwRight;
		// Both loaders write tempImage, so it ends up holding whichever download finishes last.
		tempImage = wwwRight.texture;
		sphereRight.GetComponent<Renderer>().material.mainTexture = tempImage;	//show Image to Right Sphere 
		StopCoroutine("loadImageRight");	
	}

	void OnCancel(string result) {
		_menuControl.hideLoading();
	}

	public override void ImagePickerCallback(string result) {
		base.ImagePickerCallback(result);
		// Takes the texture the picker placed in dataImage; marking the menu updated makes a later
		// exit show the save box instead of leaving.
		tempImage = dataImage.loadImage;
		_menuControl.isUpdated = true;

		updateFlag = true;
	}

	private Texture2D ImageToSphere(Texture2D image, float ratio) {
		Texture2D tex;
		
		// Wider than 2.1: black bands go above and below so the height becomes width/2. 3000x1000
		// gives gap 250 and a 3000x1500 texture with the image in rows 250 to 1249.
		if (ratio >= 2.1f) {
			int gap = image.width/2 - image.height;
			gap = gap / 2;
			tex = new Texture2D(image.width, image.height + (gap*2) );
			for (int i=0; i<tex.width; i++) {
				for (int j=0; j<gap; j++) {
					tex.SetPixel(i, j, Color.black);
				}
				for (int j=gap; j<tex.height-gap ; j++) {
					tex.SetPixel(i, j, image.GetPixel(i, j-gap));			
				}
				for (int j=tex.height-gap; j<tex.height ; j++) {
					tex.SetPixel(i, j, Color.black);			
				}				
			}
			
			tex.Apply();
			return tex;
		}

		// Narrower than 1.9: black bands go left and right so the width becomes twice the height.
		// 1500x1000 gives gap 250 and a 2000x1000 texture, and zoom is set to 0.08. Ratios from
		// 1.9 up to just under 2.1 return the image unchanged.
		if (ratio < 1.9f) {
			int gap = image.height*2 - image.width;
			gap = gap / 2;
			tex = new Texture2D(image.height*2 , image.height);
			for (int i=0; i<tex.height; i++) {
				for (int j=0; j<gap; j++) {
					tex.SetPixel(j, i, Color.black);
				}
				for (int j=gap; j<tex.width-gap ; j++) {
					tex.SetPixel(j, i, image.GetPixel(j-gap, i));			
				}
				for (int j=tex.width-gap; j<tex.width ; j++) {
					tex.SetPixel(j, i, Color.black);			
				}				
			}
			_gesture.zoom = 0.08f;
			tex.Apply();
			return tex;
		}		
		return image;
	}

	Texture2D CropTexture (Texture2D source, int cropWidth) {
		// Keeps the centre columns by skipping cropWidth/2 on the left.
		Texture2D res = new Texture2D(source.width - cropWidth, source.height);
		for (int i = 0; i < res.width; i++) {
			for (int j = 0; j < res.height; j++)
				res.SetPixel(i, j, source.GetPixel(i + cropWidth/2, j));
		}

		return res;
	}

	Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
		Color[] pix = result.GetPixels(0);
		// Reduces to 1/targetWidth, which turns a column index into a UV coordinate. With width
		// 256, i = 300 is column 44, row 1, sampled at u = 44/256.
		float xRatio = (1.0f / ((float)source.width)) * ((float)source.width / (float)targetWidth);
		float yRatio = (1.0f / ((float)source.height)) * ((float)source.height / (float)targetHeight);

		for (int i = 0; i < pix.Length; ++i) {
			pix[i] = source.GetPixelBilinear(xRatio * ((float)i % targetWidth), yRatio * Mathf.Floor((float)i / targetWidth));
		}

		result.SetPixels(pix, 0);
		result.Apply();
		return result;
	}
}
