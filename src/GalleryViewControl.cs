using UnityEngine;

/// <summary>
/// Component with no members; adding it changes nothing.
/// </summary>
public class GalleryViewControl : MonoBehaviour {
}
