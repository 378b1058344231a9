/*
 * Checks the viewer scene's behaviour around the panorama: the overlay shown at load and its timed
 * hiding, layout per screen orientation, the back key, the store link, zoom and stored texture
 * offset, camera drag, the root object switch and the button animation frames. Most tests open the
 * viewer with open(id), feed input through Engine and assert on the objects exposed by v.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The viewer's overlay, layout, exit, zoom, camera drag, root-object switch and button frames.
/// </summary>
public class viewerTests : appTest {
	[Theory]
	[InlineData(1, 0)]
	[InlineData(1, 1)]
	[InlineData(0, 0)]
	public void overlayAtLoad(int id, int hideArrow) {
		// hideArrow set to 1 suppresses the arrow, the button and rightAdd. The value is always
		// reset to 0 after load.
		PlayerPrefs.SetInt("hideArrow", hideArrow);
		open(id);
		Assert.Equal(hideArrow != 1, v.leftArrow.activeSelf);
		Assert.Equal(hideArrow != 1, v.button.activeSelf);
		Assert.Equal(hideArrow != 1 && id != 0, v.rightAdd.activeSelf);
		// Only id 0 shows the slider and never shows rightAdd.
		Assert.Equal(id == 0, v.sliderObject.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("hideArrow"));
		Assert.Equal(new[] { "Viewer" }, v.analytics.screens);
		Assert.True(v.transitionObject.activeSelf);
		// The transition object is still visible right after load and is gone once 2.1 seconds of
		// frames have passed.
		frames(2.1f);
		Assert.False(v.transitionObject.activeSelf);
	}

	[Theory]
	[InlineData(ScreenOrientation.LandscapeRight, true, 0.5f, 1)]
	[InlineData(ScreenOrientation.Portrait, false, 0, 2)]
	public void layoutPerOrientation(ScreenOrientation orientation, bool mask, float cameraLeft, float sphereHeight) {
		Engine.orientation = orientation;
		open(1);
		Assert.Equal(mask, v.mask.activeSelf);
		// In landscape the camera covers only the right half, from x 0.5, with the mask on. In
		// portrait it fills the screen and the sphere is stretched to twice its height.
		Assert.Equal(new Rect(cameraLeft, 0, 1 - cameraLeft, 1), v.camera.rect);
		Assert.Equal(new Vector3(1, sphereHeight, 1), v.sphere.transform.localScale);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void overlayHidesItselfAndToggles(int id) {
		open(id);
		// The arrow is still shown at 5.9 seconds and hidden by 6.2 seconds.
		frames(5.9f);
		Assert.True(v.leftArrow.activeSelf);
		frames(0.3f);
		Assert.False(v.leftArrow.activeSelf);
		Assert.False(v.button.activeSelf);
		v.menu.toggleUpload();
		Assert.True(v.rightArrow.activeSelf);
		// Toggling the upload menu shows leftAdd for stored panoramas and the promo for id 0.
		// Toggling again hides both arrow and promo.
		Assert.Equal(id != 0, v.leftAdd.activeSelf);
		Assert.Equal(id == 0, v.promo.activeSelf);
		v.menu.toggleUpload();
		Assert.False(v.rightArrow.activeSelf);
		Assert.False(v.promo.activeSelf);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void backKey(bool changed) {
		open(1);
		frames(2.1f);
		if (changed) {
			v.gesture.changeZoom();
		}
		Engine.keysDown.Add(KeyCode.Escape);
		Engine.Frame();
		// Escape after a zoom change opens the save box and loads no level. Without a change it
		// goes straight to "Gallery".
		Assert.Equal(changed, v.saveBox.activeSelf);
		Assert.Equal(changed ? null : "Gallery", Engine.loadedLevel);
		v.menu.hideSaveBox();
		Assert.False(v.saveBox.activeSelf);
	}

	[Theory]
	[InlineData("market://details")]
	[InlineData("")]
	public void openURL(string link) {
		open(1);
		PlayerPrefs.SetString("VRpanoLink", link);
		v.menu.openURL();
		// An empty stored link opens nothing.
		Assert.Equal(link == "" ? null : link, Engine.openedURL);
	}

	[Fact]
	public void zoomAndStoredOffset() {
		PlayerPrefs.SetInt("id", 1);
		PlayerPrefs.SetFloat("tileOffset1", 0.3f);
		// The scene is built directly after setting the id preference.
		v = new viewerScene();
		material(v.sphereLeft).SetTextureOffset("_MainTex", new Vector2(0.1f, 0.2f));
		Engine.Frame();
		// The stored tileOffset1 of 0.3 replaces only the x of the existing offset. The y of 0.2
		// is kept, and both spheres get the result.
		Assert.Equal(new Vector2(0.3f, 0.2f), offset(v.sphereLeft));
		Assert.Equal(new Vector2(0.3f, 0.2f), offset(v.sphereRight));
		frames(2.1f);
		v.zoomSlider.value = 0.09f;
		v.gesture.changeZoom();
		Assert.True(v.menu.isUpdated);
		Engine.Frame();
		// The changed zoom reaches the sensor and the stored value only after the next frame.
		Assert.Equal(0.09f, v.sensor.zoom);
		Assert.Equal(0.09f, v.db.zoom);
	}

	[Fact]
	public void cameraDragInPortrait() {
		Engine.orientation = ScreenOrientation.Portrait;
		open(1);
		Transform cam = v.camera.transform;
		Engine.touches = new[] { new Touch(TouchPhase.Moved, new Vector2(300, 500), new Vector2(50, 0), 0.1f) };
		Engine.Frame();
		// A 50 pixel horizontal drag in portrait is expected to turn the camera 20 degrees around
		// y.
		Assert.Equal(20, cam.eulerAngles.y, 3);
		Engine.orientation = ScreenOrientation.LandscapeLeft;
		Engine.Frame();
		// Switching to landscape resets the camera rotation to zero. A rotation set afterwards is
		// left alone on the next frame.
		Assert.Equal(new Vector3(0, 0, 0), cam.eulerAngles);
		cam.eulerAngles = new Vector3(0, 5, 0);
		Engine.Frame();
		Assert.Equal(5, cam.eulerAngles.y);
	}

	[Fact]
	public void rootObjectSwitch() {
		open(1);
		Assert.Equal("Main Camera", v.rootText.text);
		// The slider maximum of 4 is checked. Index 0 names "Main Camera" and index 1 names
		// "Sphere".
		Assert.Equal(4, v.rootSlider.maxValue);
		v.rootSlider.value = 1;
		v.rootSwitch.changeText();
		Assert.Equal("Sphere", v.rootText.text);
		v.rootToggle.isOn = true;
		v.rootSwitch.toggleDisable();
		Assert.False(v.sphere.activeSelf);
		// toggleDisable flips the selected object's active state and turns the toggle back off, so
		// each call acts once.
		Assert.False(v.rootToggle.isOn);
		v.rootToggle.isOn = true;
		v.rootSwitch.toggleDisable();
		Assert.True(v.sphere.activeSelf);
	}

	[Fact]
	public void buttonAnimationFrames() {
		open(1);
		Assert.All(v.sequence.nextImages.Concat(v.sequence.prevImages), Assert.NotNull);
		Assert.Equal("NextButton02_00049", v.sequence.nextImages[49].name);
		Assert.Equal("prevButton02_00049", v.sequence.prevImages[49].name);
		foreach (int i in new[] { 0, 49 }) {
			v.sequence.nextChangeFrame(i);
			v.sequence.prevChangeFrame(i);
			// Changing the frame swaps the next and prev materials to the texture at that same
			// index, checked at the first index and at index 49.
			Assert.Same(v.sequence.nextImages[i], material(v.next).mainTexture);
			Assert.Same(v.sequence.prevImages[i], material(v.prev).mainTexture);
		}
	}
}
