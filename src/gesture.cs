/*
 * Turns touch input into zoom changes and panorama navigation for two spheres that share one
 * texture. Each frame Update runs pinch detection, then swipe detection while isSwipe is set, and
 * then copies zoom into the sensor and the database when they are assigned. A TouchRecorder
 * classifies each stroke when a finger lifts. In viewer mode, portrait swipes slide the texture
 * offset, and landscape swipes move to the previous or next scene flagged in PlayerPrefs, unless
 * the menu reports unsaved changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class gesture : MonoBehaviour {
	public int speed = 4;
	public float MINSCALE = 2.0f;
	public float MAXSCALE = 5.0f;
	public GalleryViewControl _galleryViewControl;
	public OpenDiveSensorPano sensor;
	public database _database;
	public menuControl _menuControl;
	public Slider bar;
	public GameObject sphereLeft;
	public GameObject sphereRight;
	public bool isViewer;
	/// <summary>
	/// Texture offset applied to both spheres together; swipes change only its x part.
	/// </summary>
	public Vector2 tileOffset {get;set;}
	/// <summary>
	/// Pinches keep this within 0.01 to 0.1, but changeZoom copies the slider value without
	/// clamping, and Update pushes it out every frame.
	/// </summary>
	public float zoom {get;set;}

	private Vector2 prevDist = new Vector2(0, 0);
	private Vector2 curDist = new Vector2(0, 0);
	private float touchDelta = 0.0f;
	private float speedTouch0 = 0.0f;
	private float speedTouch1 = 0.0f;
	public float minPinchSpeed = 5.0f;
	public float threshold = 4.0f;
	private bool isSwipe = true;
	TouchRecorder touchRecorder =  new TouchRecorder();
	private string sceneName;
	private int id;

	void Start () {
		id = PlayerPrefs.GetInt("id");
		if (sphereLeft) {
			// Reads the current offset first so its y part survives when the database value
			// replaces x.
			tileOffset = sphereLeft.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
		}
		zoom = 0.055f;
		if (_database && sphereLeft && sphereRight) {
			tileOffset = new Vector2(_database.tileOffset, tileOffset.y);
			sphereLeft.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
			sphereRight.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
		}
	}

	void Update () {
		pinchZoom();
		if (isSwipe) {
			swipe();
		}
		if (sensor) {
			sensor.zoom = zoom;
		}

		if (_database) {
			_database.zoom = zoom;
		}
	}

	void pinchZoom() {
		// Acts only while exactly two fingers are down and both moved this frame.
		if (Input.touchCount == 2) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				if (Input.GetTouch(1).phase == TouchPhase.Moved) {

					_menuControl.hideUpload();

					curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
					// Finger distance before this frame, rebuilt by subtracting each touch's
					// movement, so touchDelta is positive when the fingers spread apart.
					prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
					touchDelta = curDist.magnitude - prevDist.magnitude;

					// Speed in pixels per second; slower drifts below minPinchSpeed are ignored.
					speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
					speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;

					// Any change below threshold, including a small spread, raises zoom: with
					// threshold 4, a delta of 2 turns 0.055 into 0.06. A delta exactly equal to
					// threshold triggers neither branch.
					if (touchDelta < threshold && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed) {
						zoom = zoom + 0.005f;

						zoom = Mathf.Clamp(zoom, 0.01f, 0.1f);

						if (_menuControl) {
							_menuControl.isUpdated = true;
						}
					}
					if (touchDelta > threshold && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed) {
						zoom = zoom - 0.005f;

						zoom = Mathf.Clamp(zoom, 0.01f, 0.1f);

						if (_menuControl) {
							_menuControl.isUpdated = true;
						}
					}
				}
			}
		}
	}

	void swipe() {
		for (int i = 0; i < Input.touchCount; i++) {
			Vector2 point = new Vector2(Input.GetTouch(i).position.x, Screen.height - Input.GetTouch(i).position.y);

			if (Input.GetTouch(i).phase == TouchPhase.Moved) {
				if (!touchRecorder.isNewTouch()) {
					touchRecorder.setNewTouch(true);
					touchRecorder.addTouch(point);
				}		
				if (touchRecorder.isAllowedAdd()) {
					touchRecorder.addTouch(point);
				}
				
			} else if (Input.GetTouch(i).phase == TouchPhase.Ended) {
				// The lift point closes the stroke before classification, and the recorder is
				// cleared afterward so the next stroke starts empty.
				touchRecorder.addTouch(point);
				if (!isViewer || Screen.orientation == ScreenOrientation.Portrait) {
					touchRecorder.determineShapeApproximation(1.08f);
				} else {
					touchRecorder.determineShapeApproximation(1.08f);
				}

				ShapeType shape = touchRecorder.getDeterminedShape;

				if ((shape==ShapeType.Right)||(shape==ShapeType.DownRight)||(shape==ShapeType.UpRight)) {
					if (isViewer) {
						if (Screen.orientation == ScreenOrientation.Portrait) {
							// A rightward swipe lowers x by 0.05 on both spheres so they stay
							// aligned; a leftward one raises it by the same step.
							tileOffset = new Vector2(tileOffset.x - 0.05f, tileOffset.y);
							sphereLeft.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
							sphereRight.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
						} else {
							previousScene();
						}
					}
				}

				if ((shape==ShapeType.Left)||(shape==ShapeType.DownLeft)||(shape==ShapeType.UpLeft)) {
					if (isViewer) {
						if (Screen.orientation == ScreenOrientation.Portrait) {
							tileOffset = new Vector2(tileOffset.x + 0.05f, tileOffset.y);
							sphereLeft.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
							sphereRight.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
						} else {
							nextScene();
						}
					}
				}

				touchRecorder.clearTouchPoints();
			}
		}
	}

	Sprite spriteCreate(Texture2D texture) {
 		Rect rect = new Rect(0, 0, texture.width, texture.height);
 		Vector2 pivot = new Vector2(0.5f, 0.5f);
 		return Sprite.Create(texture, rect, pivot);
	}

	public void previousScene() {
		if (_menuControl.isUpdated) {
			_menuControl.exit();
		} else {
			int count;
			// With id 0 the search starts from the "total" count instead; with id 3 it checks
			// scene2, scene1 and scene0 and loads the first flagged 1. If none is flagged, nothing
			// happens.
			if ((id-1) < 0) {
				count = PlayerPrefs.GetInt("total");
			} else {
				count = (id-1);
			}
			for (int i=count; i>=0; i--) {
				sceneName = "scene" + i.ToString();
				if (PlayerPrefs.GetInt(sceneName) == 1) {
					VRpanoManager.viewer(i);
					break;
				}
			}
		}
	}

	public void nextScene() {
		if (_menuControl.isUpdated) {
			_menuControl.exit();
		} else {
			// Searches upward through "total" inclusive; when no later scene is flagged, for
			// example when id equals total, it falls back to scene 0.
			for (int i=(id+1); i<=PlayerPrefs.GetInt("total"); i++) {
				sceneName = "scene" + i.ToString();
				if (PlayerPrefs.GetInt(sceneName) == 1) {
					VRpanoManager.viewer(i);
					return;
				}
			}
			VRpanoManager.viewer(0);
		}
	}

	public void changeZoom() {
		zoom = bar.value;
		_menuControl.isUpdated = true;
	}

	public void toggleSwipe() {
		if (isSwipe) {
			isSwipe = false;
		} else {
			isSwipe = true;
		}
	}

	public void disableSwipe() {
		isSwipe = false;
	}

	public void enableSwipe() {
		isSwipe = true;
	}
}
