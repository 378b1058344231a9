/*
 * Checks how the viewer loads and shows panoramas. One test covers pictures that are already
 * stored when the viewer opens. Others pick a picture through the environment variable
 * IMAGE_PICKER_FILE, using either the pano path or the upload path. Each test opens the viewer
 * with open(1), sets up input, advances frames with Engine and then asserts on sphere materials
 * and the upload overlays. The fitting theory covers how odd aspect ratios are padded with black
 * bars and what zoom each case gets.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The stored panorama, picking a picture through getPano and uploadImage, and fitting it to 2:1.
/// </summary>
public class panoramaTests : appTest {
	static readonly Color green = new Color(0, 1, 0);

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void storedPanoramaAtLoad(bool left, bool right) {
		// The case with only a right picture is not covered. With no right picture, the right
		// sphere is expected to reuse the left picture's 40 pixel width.
		if (left) {
			picture("image1.jpg", 40, 20);
		}
		if (right) {
			picture("image1R.jpg", 60, 30);
		}
		open(1);
		Engine.Frame();
		Texture2D l = material(v.sphereLeft).mainTexture;
		Texture2D r = material(v.sphereRight).mainTexture;
		Assert.Equal(left ? 40 : 0, l ? l.width : 0);
		Assert.Equal(right ? 60 : left ? 40 : 0, r ? r.width : 0);
		if (left) {
			// In the left picture, row 19 (the top row, because GetPixel counts y from the bottom)
			// is blue and row 0 is green.
			Assert.Equal(new Color(0, 0, 1), l.GetPixel(20, 19));
			Assert.Equal(green, l.GetPixel(20, 0));
		}
		Assert.False(v.leftUpload.activeSelf);
		Assert.False(v.rightUpload.activeSelf);
	}

	[Fact]
	public void pickThroughGetPano() {
		open(1);
		frames(2.1f);
		// The value returned by picture is used as the file the picker hands back.
		Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", picture("pick.png", 40, 20));
		v.pano.getRightImage();
		// While the pick is pending, the left upload overlay shows even though the right image was
		// requested. The texture only arrives after two frames.
		Assert.True(v.leftUpload.activeSelf);
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(40, material(v.sphereLeft).mainTexture.width);
		// One picked picture serves both eyes, so both spheres hold the same texture object.
		Assert.Same(material(v.sphereLeft).mainTexture, material(v.sphereRight).mainTexture);
		Assert.False(v.leftUpload.activeSelf);
		Assert.True(v.menu.isUpdated);

		// If no file is set, a pick only hides the overlay and no new texture is expected.
		Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", null);
		v.pano.getLeftImage();
		Engine.Frame();
		Assert.False(v.rightUpload.activeSelf);
	}

	[Theory]
	[InlineData("left", true, false)]
	[InlineData("right", false, true)]
	[InlineData("both", true, true)]
	public void pickThroughUploadImage(string side, bool left, bool right) {
		Engine.orientation = ScreenOrientation.Portrait;
		open(1);
		Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", picture("pick.png", 40, 20));
		v.upload.getImage(side);
		Assert.True(v.rightUpload.activeSelf);
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(left, material(v.sphereLeft).mainTexture != null);
		Assert.Equal(right, material(v.sphereRight).mainTexture != null);
		// With "both", neither imageL nor imageR is kept, yet both spheres get a texture.
		Assert.Equal(side == "left", v.upload.imageL != null);
		Assert.Equal(side == "right", v.upload.imageR != null);
		Assert.False(v.rightUpload.activeSelf);
		// A horizontal stroke of 200 pixels from x 500 to 300 is expected to set the left
		// texture's x offset to 0.05.
		stroke(500, 300, 300, 300);
		Assert.Equal(0.05f, offset(v.sphereLeft).x, 5);
	}

	[Fact]
	public void cancelUploadImage() {
		Engine.orientation = ScreenOrientation.Portrait;
		open(1);
		// Here the picker is started and then cancelled with showUpload. The same stroke still
		// gives an offset of 0.05, so drag handling survives the cancel.
		v.upload.getImage("left");
		v.menu.showUpload();
		Engine.Frame();
		Assert.False(v.leftAdd.activeSelf);
		Assert.False(v.leftUpload.activeSelf);
		stroke(500, 300, 300, 300);
		Assert.Equal(0.05f, offset(v.sphereLeft).x, 5);
	}

	[Fact]
	public void setLumination() {
		open(1);
		v.lightSlider.value = 0.4f;
		// The slider value becomes the grey level of _Color on both spheres, so 0.4 gives (0.4,
		// 0.4, 0.4).
		v.pano.setLumination();
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f), material(v.sphereLeft).GetColor("_Color"));
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f), material(v.sphereRight).GetColor("_Color"));
	}

	/// <summary>
	/// bars: 0 none, 1 at both sides, 2 above and below. The quarter-size copy is cropped to 2:1
	/// around the centre first, where the picture is green.
	/// </summary>
	[Theory]
	[InlineData(false, 20, 20, 40, 20, 1, 5, 5)]
	[InlineData(false, 40, 10, 40, 20, 2, 5, 2)]
	[InlineData(false, 39, 20, 39, 20, 0, 9, 5)]
	[InlineData(true, 20, 20, 40, 20, 1, 5, 5)]
	[InlineData(true, 40, 10, 40, 20, 2, 5, 2)]
	[InlineData(true, 39, 20, 39, 20, 0, 9, 5)]
	public void fittingRules(bool upload, int width, int height, int fitWidth, int fitHeight, int bars, int smallWidth, int smallHeight) {
		open(1);
		Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", picture("pick.png", width, height));
		if (upload) {
			v.upload.getImage("both");
		} else {
			v.pano.getLeftImage();
		}
		Engine.Frame();
		Engine.Frame();
		Texture2D fit = material(v.sphereLeft).mainTexture;
		Assert.Equal((fitWidth, fitHeight), (fit.width, fit.height));
		// A 20x20 picture becomes 40x20 with black columns at both sides. A 40x10 picture becomes
		// 40x20 with black rows above and below. A 39x20 picture keeps its size with no bars.
		Assert.Equal(bars == 1, fit.GetPixel(0, fitHeight / 2) == Color.black);
		Assert.Equal(bars == 2, fit.GetPixel(fitWidth / 2, 0) == Color.black);
		Assert.Equal(green, fit.GetPixel(fitWidth / 2, fitHeight / 2));
		// Only pictures padded at the sides get zoom 0.08. The others get 0.055.
		Assert.Equal(bars == 1 ? 0.08f : 0.055f, v.gesture.zoom);
		Texture2D small = upload ? v.upload.resizedImage : v.pano.resizedImage;
		Assert.Equal((smallWidth, smallHeight), (small.width, small.height));
		if (bars == 2) {
			// When bars are above and below, every pixel of the small copy is expected to be
			// green, so the crop leaves out the padding.
			Assert.All(small.GetPixels(0), c => Assert.Equal(green, c));
		}
	}
}
