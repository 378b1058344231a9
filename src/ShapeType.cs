/// <summary>
/// A stroke's direction in 45° sectors, counter-clockwise from Right, or None.
/// </summary>
public enum ShapeType {
	Right, UpRight, Up, UpLeft, Left, DownLeft, Down, DownRight, None
}
