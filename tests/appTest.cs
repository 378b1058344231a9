using System;
using System.IO;
using UnityEngine;
using StbImageWriteSharp;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new run of the app: no scene, no PlayerPrefs, a new data folder, a landscape device.
/// </summary>
public class appTest {
	protected string dataPath = Directory.CreateTempSubdirectory().FullName;
	protected viewerScene v;

	public appTest() {
		Engine.NewScene();
		PlayerPrefs.DeleteAll();
		Engine.orientation = ScreenOrientation.LandscapeLeft;
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", null);
	}

	/// <summary>Loads the viewer on scene id and runs its first frame.</summary>
	protected void open(int id) {
		PlayerPrefs.SetInt("id", id);
		v = new viewerScene();
		Engine.Frame();
	}

	protected static void frames(float seconds) {
		for (int i = 0; i < Math.Round(seconds * 10); i++) {
			Engine.Frame(0.1f);
		}
	}

	protected static Material material(GameObject o) => o.GetComponent<Renderer>().material;

	protected static Vector2 offset(GameObject o) => material(o).GetTextureOffset("_MainTex");

	/// <summary>One finger from (x0, y0) to (x1, y1) in three frames, then lifted.</summary>
	protected static void stroke(float x0, float y0, float x1, float y1) {
		for (int i = 0; i < 3; i++) {
			Vector2 at = new Vector2(x0 + (x1 - x0) * i / 2, y0 + (y1 - y0) * i / 2);
			Engine.touches = new[] { new Touch(i < 2 ? TouchPhase.Moved : TouchPhase.Ended, at, new Vector2((x1 - x0) / 2, (y1 - y0) / 2), 0.1f) };
			Engine.Frame();
		}
	}

	/// <summary>
	/// A PNG in the data folder: its top row blue, the rest green in the middle half of the width and
	/// red in the outer quarters.
	/// </summary>
	protected string picture(string name, int width, int height) {
		byte[] rgb = new byte[width * height * 3];
		for (int i = 0; i < width * height; i++) {
			int x = i % width;
			rgb[3 * i + (i < width ? 2 : x < width / 4 || x >= width - width / 4 ? 0 : 1)] = 255;
		}
		string path = Path.Combine(dataPath, name);
		using (FileStream file = File.Create(path)) {
			new ImageWriter().WritePng(rgb, width, height, ColorComponents.RedGreenBlue, file);
		}
		return path;
	}
}
