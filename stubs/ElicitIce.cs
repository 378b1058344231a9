// Stand-in for ElicitIce's image picker plug-in, the phone's gallery and camera picker (a device).
// What the user picks is the file named by the setting IMAGE_PICKER_FILE.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace ElicitIce {
	public delegate void ImageResultFunc(string result);

	public class ImagePickerData {
		public Texture2D loadImage;
		public string fileName;
		public string gameObject;
		public string fileSubDir;
		public ImageResultFunc callback;
		public ImageResultFunc callbackOnCancel;
		public bool bestFit;
		public bool showCamera;
		public bool useDefault;
		public int maxWidth;
		public int maxHeight;
	}

	public class ImagePicker : MonoBehaviour {
		ImagePickerData data;

		/// <summary>Answers on a later frame, as the phone does: the picked file's path, or a cancel.</summary>
		public void StartImagePicker(ImagePickerData data) {
			this.data = data;
			StartCoroutine("answer");
		}

		IEnumerator answer() {
			yield return null;
			string file = Environment.GetEnvironmentVariable("IMAGE_PICKER_FILE");
			if (File.Exists(file)) {
				data.callback(file);
			} else {
				data.callbackOnCancel(file);
			}
		}

		/// <summary>Loads the picked file into loadImage, scaled down to fit maxWidth x maxHeight.</summary>
		public virtual void ImagePickerCallback(string result) {
			Texture2D picked = new WWW("file://" + result).texture;
			float scale = Math.Min(1, Math.Min((float)data.maxWidth / picked.width, (float)data.maxHeight / picked.height));
			data.loadImage = new Texture2D((int)(picked.width * scale), (int)(picked.height * scale));
			for (int x = 0; x < data.loadImage.width; x++) {
				for (int y = 0; y < data.loadImage.height; y++) {
					data.loadImage.SetPixel(x, y, picked.GetPixelBilinear((x + 0.5f) / data.loadImage.width, (y + 0.5f) / data.loadImage.height));
				}
			}
		}
	}
}
