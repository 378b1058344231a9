using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Records one stroke of screen points, y measured from the top, and names its shape.
/// </summary>
public class TouchRecorder {
	const int MAX_POINTS = 100;
	List<Vector2> points = new List<Vector2>();
	bool newTouch;

	public ShapeType getDeterminedShape {get; private set;} = ShapeType.None;

	public bool isNewTouch() {
		return newTouch;
	}

	public void setNewTouch(bool value) {
		newTouch = value;
	}

	public bool isAllowedAdd() {
		return points.Count < MAX_POINTS;
	}

	public void addTouch(Vector2 point) {
		points.Add(point);
	}

	/// <summary>
	/// Ends the stroke, so that the next Moved point starts a new one.
	/// </summary>
	public void clearTouchPoints() {
		points.Clear();
		newTouch = false;
	}

	/// <summary>
	/// A stroke whose path is at most tolerance times the straight distance from its first to its
	/// last point is a swipe, named by its direction; any other stroke is None.
	/// </summary>
	public void determineShapeApproximation(float tolerance) {
		getDeterminedShape = ShapeType.None;
		if (points.Count < 2) {
			return;
		}
		Vector2 first = points[0];
		Vector2 last = points[points.Count - 1];
		float straight = (last - first).magnitude;
		float path = 0;
		for (int i = 1; i < points.Count; i++) {
			path += (points[i] - points[i - 1]).magnitude;
		}
		if (straight == 0 || path > tolerance * straight) {
			return;
		}
		// y grows downward, so up is first.y - last.y.
		double angle = Math.Atan2(first.y - last.y, last.x - first.x) * 180 / Math.PI;
		getDeterminedShape = (ShapeType)(((int)Math.Round(angle / 45) + 8) % 8);
	}
}
