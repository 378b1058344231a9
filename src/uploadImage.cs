/*
 * Lets the user pick a photo through the image-picker base class and maps it onto the left sphere,
 * the right one or both. getImage records the side and starts the picker. The callback stores the
 * loaded texture and raises a flag. The next Update pads the texture to a 2:1 panorama, assigns
 * it, and restores the menu and swipe. A smaller cropped and scaled copy is also kept in
 * resizedImage.
 */
using UnityEngine;
using ElicitIce;
using UnityEngine.UI;
using System;

public class uploadImage : ImagePicker
{
	public GameObject sphereLeft;
	public GameObject sphereRight;
	public bool useCamera ;
	public bool useDefault ;
	public bool bestFit ;
	public menuControl _menuControl;
	public gesture _gesture;
	public Slider slider;
	string localGalleryPath;
	WWW www;	
	bool updateFlag = false;
	float imageRatio;
	int id = 1;
	string whichSphere ;
	ImagePickerData dataImage;
	string _imageFileCheckPath;
	public string imageFileCheckPath{ get{return _imageFileCheckPath;} set{_imageFileCheckPath=value;}} 

	Texture2D _imageL;
	public Texture2D imageL{ get{return _imageL;} set{_imageL=value;}}

	Texture2D _imageR;
	public Texture2D imageR{ get{return _imageR;} set{_imageR=value;}}

	Texture2D _tempImage;
	public Texture2D tempImage{ get{return _tempImage;} set{_tempImage=value;}}

	Texture2D _resizedImage;
	public Texture2D resizedImage{ get{return _resizedImage;} set{_resizedImage=value;}}

	// Use this for initialization
	void Start ()
	{
		// dataImage is created here, so getImage needs Start to have run first.
		dataImage = new ImagePickerData();
		dataImage.loadImage = tempImage;
		dataImage.fileName = null;
		dataImage.gameObject = gameObject.name;
		dataImage.callback = ImagePickerCallback;
		dataImage.callbackOnCancel = OnCancel;
	}

	void Update ()
	{
		if (tempImage && updateFlag) {			
			imageRatio = (float)tempImage.width / (float)tempImage.height;
			int maxImageRatio = 2;
			resizedImage = tempImage;
			if (imageRatio > maxImageRatio) {
				// Columns beyond a 2:1 shape are cut from the middle: a 3000x1000 image has ratio
				// 3, so 1000 columns go and 2000x1000 remains, which is later scaled to 256x250.
				int cropWidth = System.Convert.ToInt32((imageRatio - maxImageRatio) * resizedImage.height); 
				resizedImage = CropTexture (resizedImage, cropWidth);
			}
			int newResizedImageHeight = Mathf.Min(512, resizedImage.height/4);
			int newResizedImageWidth = Mathf.Min(256, resizedImage.width/4);
			resizedImage = ScaleTexture (resizedImage,newResizedImageWidth, newResizedImageHeight);
			// The sphere gets the padded full image, not the resized copy.
			tempImage = ImageToSphere (tempImage, imageRatio);
			Debug.Log("imageWidth "+tempImage.width);
			switch(whichSphere){
				case "left":
					sphereLeft.GetComponent<Renderer>().material.mainTexture = tempImage;
					imageL = tempImage;
				break;
				case "right":
					sphereRight.GetComponent<Renderer>().material.mainTexture = tempImage;
					imageR = tempImage;
				break;
				// Any other side value textures both spheres but stores neither imageL nor imageR.
				default:
					sphereLeft.GetComponent<Renderer>().material.mainTexture = tempImage;	
					sphereRight.GetComponent<Renderer>().material.mainTexture = tempImage;
				break;
			}
			_menuControl.hideLoading();
			_gesture.enableSwipe();
			updateFlag = false;
		}	
	}

	public void setData(ImagePickerData data){
		data.bestFit = bestFit;
		data.showCamera = useCamera;
		data.useDefault = useDefault;
		data.fileSubDir = "xxd";
		data.maxWidth = 4096;
		data.maxHeight = 2048;
		StartImagePicker(data);	
	}
	/// <summary>
	/// Swipe is off while picking; Update, once the picked image is shown, or OnCancel turns it back on.
	/// </summary>
	public void getImage(string leftOrRight){
		_gesture.disableSwipe();
		whichSphere = leftOrRight;
		setData(dataImage);
		_menuControl.toggleUpload();
		_menuControl.showLoading();
	}
		
	void OnCancel (string result)
	{
		_menuControl.hideUpload();
		_menuControl.hideLoading();
		_gesture.enableSwipe();
	}
	public override void ImagePickerCallback(string result)
	{
		base.ImagePickerCallback(result);
		tempImage = dataImage.loadImage;
		_menuControl.isUpdated = true;
		// Update does the processing on its next run and clears the flag, so each pick is handled
		// once.
		updateFlag = true;
	}
	Texture2D ImageToSphere(Texture2D image, float ratio){
		Texture2D bgImage;
		// Wide images get black bands above and below: 4200x1000 gives paddingSum 1100 and padding
		// 550, making 4200x2100, which is then scaled to 4000x2000.
		if (ratio >= 2.1f) {
			int paddingSum = image.width/2 - image.height;
			int padding = paddingSum / 2;
			bgImage = new Texture2D (image.width, image.height + padding * 2);
			for (int x = 0; x < bgImage.width; x++) {
				for (int y = 0; y < padding; y++) {
					bgImage.SetPixel(x,y,UnityEngine.Color.black);
				}
				for (int y = padding; y < bgImage.height-padding; y++) {	
					bgImage.SetPixel(x,y,image.GetPixel(x, y-padding));
				}
				for (int y = bgImage.height-padding; y < bgImage.height; y++) {
					bgImage.SetPixel(x,y,UnityEngine.Color.black);
				}
			}
			bgImage.Apply();
			if(bgImage.width > 4000)
			{
				bgImage = ScaleTexture(bgImage, 4000, 2000);
			}
			return bgImage;
		}
		else if (ratio < 1.9f){
			int paddingSum = image.height*2 - image.width;
			int padding = paddingSum / 2;
			bgImage = new Texture2D (image.height*2, image.height);
			for (int y = 0; y < bgImage.height; y++) {
				for (int x = 0; x < padding; x++) {
					bgImage.SetPixel(x,y,UnityEngine.Color.black);
				}
				for (int x = padding; x < bgImage.width-padding; x++) {	
					bgImage.SetPixel(x,y,image.GetPixel(x-padding, y));
				}
				for (int x = bgImage.width-padding; x < bgImage.width; x++) {
					bgImage.SetPixel(x,y,UnityEngine.Color.black);
				}
			}
			_gesture.zoom = 0.08f;
			bgImage.Apply();
			if(bgImage.height > 2000)
			{
				bgImage = ScaleTexture(bgImage, 4000, 2000);
			}
			
			return bgImage;
		}
		else{
			return image;
		}
	}
	Texture2D CropTexture(Texture2D source,int cropWidth)
	{
		Texture2D crop = new Texture2D (source.width-cropWidth, source.height);
		for (int i = 0; i < crop.width; i++) {
			for (int j=0; j < crop.height; j++) {
				// Reading from cropWidth/2 onwards keeps the centre, dropping half the cut from
				// each side.
				crop.SetPixel (i, j, source.GetPixel(i + cropWidth/2, j));
			}
		}
		return crop;
	}
	Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight){
		Texture2D result = new Texture2D (targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels (0);
		// incX and incY reduce to 1/targetWidth and 1/targetHeight, the UV step per target pixel.
		float incX = (1.0f / (float)source.width) * ((float)source.width / targetWidth);
		float incY = (1.0f / (float)source.height) * ((float)source.height / targetHeight);
		for(int px = 0; px < rpixels.Length; px++) {
			// The flat index splits into column px % targetWidth and row px / targetWidth; for a
			// 4000x2000 target, index 4001 samples UV (0.00025, 0.0005).
			rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth),
				incY*Mathf.Floor(px / targetWidth));
		}
		result.SetPixels (rpixels, 0);
		result.Apply ();
		return result;
	}

}
