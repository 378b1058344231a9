// The start: plays the engine's part. `example [id]` opens the viewer on scene id (0 when none is given);
// `example PANORAMA THUMBNAIL [PANORAMA THUMBNAIL ...]` first downloads those demos, as the first run
// does, then opens the viewer on the first one.
using System;
using System.Linq;
using UnityEngine;

int id = args.Length == 1 ? int.Parse(args[0]) : 0;
if (args.Length >= 2) {
	loadingScene loading = new loadingScene();
	Engine.Frame();
	loading.download(args);
	while (Engine.loadedLevel == null) {
		Engine.Frame();
	}
	Console.WriteLine("Demos loaded: " + PlayerPrefs.GetInt("demoLoaded") + ", total scenes: " + PlayerPrefs.GetInt("total"));
	// A tap on the first demo in the gallery.
	id = 1;
}
VRpanoManager.viewer(id);
Engine.NewScene();
viewerScene v = new viewerScene();
for (int i = 0; i < 150; i++) {
	Engine.Frame();
}

string shows(GameObject sphere) {
	Material m = sphere.GetComponent<Renderer>().material;
	string picture = m.mainTexture ? "a " + m.mainTexture.width + "x" + m.mainTexture.height + " picture" : "nothing";
	return picture + ", x offset " + m.GetTextureOffset("_MainTex").x;
}
var overlay = Engine.objects.Where(o => o.transform.parent == v.canvas.transform).ToLookup(o => o.activeSelf, o => o.name);
Console.WriteLine("Scene " + id + ", " + Screen.orientation + ", after " + Time.time.ToString("0.0") + " s");
Console.WriteLine("Shown: " + string.Join(", ", overlay[true]));
Console.WriteLine("Hidden: " + string.Join(", ", overlay[false]));
Console.WriteLine("Left sphere: " + shows(v.sphereLeft));
Console.WriteLine("Right sphere: " + shows(v.sphereRight));
Console.WriteLine("Zoom: " + v.gesture.zoom);
Console.WriteLine("Level asked for: " + (Engine.loadedLevel ?? "none"));
