/*
 * Loads two 50-frame button animations from Resources and shows a chosen frame on the next and
 * prev objects.
 */
using UnityEngine;

public class imageSequence : MonoBehaviour {
	public GameObject next;
	public GameObject prev;

	string path;

	public Texture2D[] nextImages {get;set;}
	public Texture2D[] prevImages {get;set;}
	
	void Awake() {
		nextImages = new Texture2D[50];
		prevImages = new Texture2D[50];

		for (int i=0; i<prevImages.Length; i++) {
			string fileName = string.Empty;
			// Pads the index to five digits, so frame 7 loads "prevButton02_00007" and frame 42
			// loads "prevButton02_00042".
			if (i<10) {
				fileName = "prevButton02_0000" + i.ToString();
			} else if (i<100) {
				fileName = "prevButton02_000" + i.ToString();
			}
			path = "button2prev/" + fileName;
			prevImages[i] = (Texture2D)Resources.Load(path);
		}

		for (int i=0; i<nextImages.Length; i++) {
			string fileName = string.Empty;
			if (i<10) {
				fileName = "NextButton02_0000" + i.ToString();
			} else if (i<100) {
				fileName = "NextButton02_000" + i.ToString();
			}
			path = "button2next/" + fileName;
			nextImages[i] = (Texture2D)Resources.Load(path);
		}
	}

	public void nextChangeFrame(int index) {
		// Valid indexes are 0 to 49; any other index throws.
		next.GetComponent<Renderer>().material.mainTexture = nextImages[index];
	}

	public void prevChangeFrame(int index) {
		prev.GetComponent<Renderer>().material.mainTexture = prevImages[index];
	}
	
	/// <summary>
	/// Linear remap from a1..a2 onto b1..b2; s = 5 from 0..10 onto 0..49 gives 24.5.
	/// </summary>
	float map(float s, float a1, float a2, float b1, float b2){
		return b1 + (s-a1)*(b2-b1)/(a2-a1);
	}
}
