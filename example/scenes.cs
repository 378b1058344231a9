// The scenes as Unity would load them: their objects, components and the references that the scene
// sets. The start and the tests build them here.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the viewer scene's objects and components and wires the references the scene sets; the
/// tests read these fields to check state.
/// </summary>
public class viewerScene {
	public GameObject canvas, sphere, sphereLeft, sphereRight, leftAdd, rightAdd, leftArrow, rightArrow, leftUpload, rightUpload;
	public GameObject back, saveBox, mask, promo, sliderObject, transitionObject, button, next, prev;
	public Camera camera;
	public menuControl menu;
	public gesture gesture;
	public getPano pano;
	public uploadImage upload;
	public database db;
	public OpenDiveSensorPano sensor;
	public imageSequence sequence;
	public disableGameObject rootSwitch;
	public GoogleAnalyticsV3 analytics;
	public Slider zoomSlider, lightSlider, rootSlider;
	public Text rootText;
	public Toggle rootToggle;

	public viewerScene() {
		// Root objects are created in the order Main Camera, Sphere, GAv3, Canvas, Manager.
		// rootObjectSwitch expects index 0 to be "Main Camera", index 1 "Sphere" and a maximum of
		// 4, so reordering or adding roots breaks it.
		GameObject cameraObject = new GameObject("Main Camera");
		camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<photoSphereCameraControl>();
		sensor = cameraObject.AddComponent<OpenDiveSensorPano>();
		sphere = new GameObject("Sphere");
		// Both eye spheres are children of sphere, so scaling or deactivating sphere affects both
		// eyes at once.
		sphereLeft = child(sphere, "SphereLeft");
		sphereRight = child(sphere, "SphereRight");
		sphereLeft.AddComponent<Renderer>();
		sphereRight.AddComponent<Renderer>();
		analytics = new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();

		canvas = new GameObject("Canvas");
		leftAdd = child(canvas, "LeftAdd");
		rightAdd = child(canvas, "RightAdd");
		leftArrow = child(canvas, "LeftArrow");
		rightArrow = child(canvas, "RightArrow");
		leftUpload = child(canvas, "LeftUpload");
		rightUpload = child(canvas, "RightUpload");
		back = child(canvas, "Back");
		saveBox = child(canvas, "SaveBox");
		mask = child(canvas, "Mask");
		promo = child(canvas, "VRpanoProPromo");
		button = child(canvas, "Button");
		sliderObject = child(canvas, "ZoomSlider");
		zoomSlider = sliderObject.AddComponent<Slider>();
		lightSlider = child(canvas, "LuminationSlider").AddComponent<Slider>();
		transitionObject = child(canvas, "Transition");
		next = child(canvas, "NextButton");
		prev = child(canvas, "PrevButton");
		// next and prev need a Renderer because imageSequence frames are checked through their
		// material's texture.
		next.AddComponent<Renderer>();
		prev.AddComponent<Renderer>();
		rootSlider = child(canvas, "RootSlider").AddComponent<Slider>();
		rootText = child(canvas, "RootText").AddComponent<Text>();
		rootToggle = child(canvas, "RootToggle").AddComponent<Toggle>();

		// Every manager component lives on one "Manager" object.
		GameObject manager = new GameObject("Manager");
		menu = manager.AddComponent<menuControl>();
		gesture = manager.AddComponent<gesture>();
		pano = manager.AddComponent<getPano>();
		upload = manager.AddComponent<uploadImage>();
		db = manager.AddComponent<database>();
		sequence = manager.AddComponent<imageSequence>();
		rootSwitch = manager.AddComponent<disableGameObject>();

		menu.leftAdd = leftAdd;
		menu.rightAdd = rightAdd;
		menu.leftArrow = leftArrow;
		menu.rightArrow = rightArrow;
		menu.leftUpload = leftUpload;
		menu.rightUpload = rightUpload;
		menu.back = back;
		menu.saveBox = saveBox;
		menu.mask = mask;
		menu.sphere = sphere;
		menu.VRpanoProPromo = promo;
		menu.sliderObject = sliderObject;
		menu.transitionObject = transitionObject;
		menu.button = button;
		menu.transition = transitionObject.AddComponent<Image>();
		menu.camera = camera;
		menu._VRpanoManager = manager.AddComponent<VRpanoManager>();
		menu.googleAnalytics = analytics;

		gesture.sensor = sensor;
		gesture._database = db;
		gesture._menuControl = menu;
		gesture.bar = zoomSlider;
		gesture.sphereLeft = sphereLeft;
		gesture.sphereRight = sphereRight;
		gesture.isViewer = true;

		// pano and upload share the same spheres, menu, gesture and light slider, so either
		// picking path changes the same scene.
		pano.sphereLeft = upload.sphereLeft = sphereLeft;
		pano.sphereRight = upload.sphereRight = sphereRight;
		pano._menuControl = upload._menuControl = menu;
		pano._gesture = upload._gesture = gesture;
		pano.slider = upload.slider = lightSlider;

		sequence.next = next;
		sequence.prev = prev;
		rootSwitch.slider = rootSlider;
		rootSwitch.textField = rootText;
		rootSwitch.toggle = rootToggle;
	}

	/// <summary>
	/// Creates a named object under parent and returns it.
	/// </summary>
	public static GameObject child(GameObject parent, string name) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		return o;
	}
}

/// <summary>
/// The first-run loading scene: webTexture with its loading bar, downloading the demos.
/// </summary>
public class loadingScene {
	public webTexture web;
	public GameObject loadingBar;

	public loadingScene() {
		GameObject manager = new GameObject("Manager");
		web = manager.AddComponent<webTexture>();
		web._VRpanoManager = manager.AddComponent<VRpanoManager>();
		web.loadingBar = loadingBar = new GameObject("LoadingBar");
	}

	/// <summary>
	/// What the loading scene's caller does after webTexture.Start: the links, then "SetDemo".
	/// Each demo is a panorama link and its thumbnail's.
	/// </summary>
	public void download(string[] links) {
		// Two links per demo: panorama, then thumbnail. With 4 links totalDemo is 2, demoURL gets
		// links 0 and 2, and demoThumbnailURL gets links 1 and 3. Integer division ignores an odd
		// last link.
		web.totalDemo = links.Length / 2;
		// Must run after totalDemo is set and before the loop fills demoURL and demoThumbnailURL
		// by index.
		web.setDemoLinkArray();
		for (int i = 0; i < web.totalDemo; i++) {
			web.demoURL[i] = links[2 * i];
			web.demoThumbnailURL[i] = links[2 * i + 1];
		}
		// The coroutine is started by name, so renaming SetDemo breaks this without a compile
		// error.
		web.StartCoroutine("SetDemo");
	}
}
