using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The first-run demo download, started as the start starts it, then the viewer on demo 1.
/// </summary>
public class demoTests : appTest {
	/// <summary>
	/// One frame lets webTexture.Start run before the bar width is recorded. The download must then
	/// grow the bar. Returns the loaded level, or null if none loads.
	/// </summary>
	string download(params string[] pictures) {
		loadingScene loading = new loadingScene();
		Engine.Frame();
		float bar = loading.loadingBar.transform.localScale.x;
		loading.download(pictures);
		// The 20-frame cap keeps a stalled download from hanging the test.
		for (int i = 0; i < 20 && Engine.loadedLevel == null; i++) {
			Engine.Frame();
		}
		Assert.True(loading.loadingBar.transform.localScale.x > bar);
		return Engine.loadedLevel;
	}

	[Fact]
	public void demoDownload() {
		string level = download("file://" + picture("p1.png", 40, 20), "file://" + picture("t1.png", 8, 4), "file://" + picture("p2.png", 60, 30), "file://" + picture("t2.png", 8, 4));
		Assert.Equal("Gallery", level);
		foreach (string file in new[] { "image1.jpg", "thumbnail1.jpg", "image2.jpg", "thumbnail2.jpg" }) {
			Assert.True(File.Exists(Path.Combine(dataPath, file)), file);
		}
		Assert.Equal((1, 1, 2, 1), (PlayerPrefs.GetInt("scene1"), PlayerPrefs.GetInt("scene2"), PlayerPrefs.GetInt("total"), PlayerPrefs.GetInt("demoLoaded")));

		VRpanoManager.viewer(1);
		Engine.NewScene();
		open(1);
		Engine.Frame();
		Assert.Equal(40, material(v.sphereLeft).mainTexture.width);
		Assert.Equal(40, material(v.sphereRight).mainTexture.width);
		Assert.Equal(0.045f, offset(v.sphereLeft).x);
		Assert.Equal(0.045f, offset(v.sphereRight).x);
	}

	[Fact]
	public void demoLinkThatFails() {
		string level = download("file://" + picture("p1.png", 40, 20), "file://" + picture("t1.png", 8, 4), "file://" + dataPath + "/missing.png", "file://" + picture("t2.png", 8, 4));
		Assert.Equal("Gallery", level);
		// A single failed link leaves demoLoaded at 0, but the app still moves on to Gallery.
		Assert.Equal(0, PlayerPrefs.GetInt("demoLoaded"));
		Assert.False(File.Exists(Path.Combine(dataPath, "image2.jpg")));
	}
}
