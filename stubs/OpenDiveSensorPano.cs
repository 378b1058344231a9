// Stand-in for the OpenDiveSensorPano head tracker, a device: it holds the zoom that gesture hands it.
using UnityEngine;

public class OpenDiveSensorPano : MonoBehaviour {
	public float zoom;
}
