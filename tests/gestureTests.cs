using UnityEngine;
using Xunit;

/// <summary>
/// Pinch zoom, swipes and moving between scenes, with touches fed to the viewer; and the shape rules.
/// </summary>
public class gestureTests : appTest {
	/// <summary>Fingers at x 100 and 300 each move `move` px outward (negative: inward) in `seconds`.</summary>
	[Theory]
	[InlineData(0.055f, 3, 0.1f, 0.05f, true)]
	[InlineData(0.055f, -3, 0.1f, 0.06f, true)]
	[InlineData(0.1f, -3, 0.1f, 0.1f, true)]
	[InlineData(0.055f, 2, 0.1f, 0.055f, false)]
	[InlineData(0.055f, 3, 1, 0.055f, false)]
	public void pinchZoom(float start, float move, float seconds, float zoom, bool marked) {
		open(1);
		frames(2.1f);
		v.gesture.zoom = start;
		Engine.touches = new[] {
			new Touch(TouchPhase.Moved, new Vector2(100, 500), new Vector2(-move, 0), seconds),
			new Touch(TouchPhase.Moved, new Vector2(300, 500), new Vector2(move, 0), seconds)
		};
		Engine.Frame();
		Assert.Equal(zoom, v.sensor.zoom, 5);
		Assert.Equal(zoom, v.db.zoom, 5);
		Assert.Equal(marked, v.menu.isUpdated);
		Assert.False(v.leftAdd.activeSelf);
		Assert.False(v.rightArrow.activeSelf);
	}

	[Theory]
	[InlineData(500, 300, 300, 300, true, 0.05f)]
	[InlineData(300, 300, 500, 300, true, -0.05f)]
	[InlineData(300, 300, 300, 500, true, 0)]
	[InlineData(500, 300, 300, 300, false, 0)]
	public void swipeInPortrait(float x0, float y0, float x1, float y1, bool swipeOn, float dx) {
		Engine.orientation = ScreenOrientation.Portrait;
		open(1);
		if (!swipeOn) {
			v.gesture.toggleSwipe();
		}
		stroke(x0, y0, x1, y1);
		Assert.Equal(dx, offset(v.sphereLeft).x, 5);
		Assert.Equal(dx, offset(v.sphereRight).x, 5);
	}

	/// <summary>Scenes 1 and 3 are set and "total" is 3; -1 is no scene opened.</summary>
	[Theory]
	[InlineData(1, true, 3)]
	[InlineData(3, true, 0)]
	[InlineData(3, false, 1)]
	[InlineData(0, false, 3)]
	[InlineData(1, false, -1)]
	public void swipeInLandscapeMovesBetweenScenes(int id, bool left, int opened) {
		PlayerPrefs.SetInt("scene1", 1);
		PlayerPrefs.SetInt("scene3", 1);
		PlayerPrefs.SetInt("total", 3);
		open(id);
		stroke(left ? 500 : 300, 300, left ? 300 : 500, 300);
		Assert.Equal(opened < 0 ? null : "Viewer", Engine.loadedLevel);
		Assert.Equal(opened < 0 ? id : opened, PlayerPrefs.GetInt("id"));
	}

	[Fact]
	public void swipeWithUnsavedChangesShowsSaveBox() {
		PlayerPrefs.SetInt("scene2", 1);
		PlayerPrefs.SetInt("total", 2);
		open(1);
		frames(2.1f);
		v.gesture.changeZoom();
		stroke(500, 300, 300, 300);
		Assert.True(v.saveBox.activeSelf);
		Assert.Null(Engine.loadedLevel);
	}

	/// <summary>y is measured from the top of the screen, so Up is a smaller y.</summary>
	[Theory]
	[InlineData(100, 0, ShapeType.Right)]
	[InlineData(100, -100, ShapeType.UpRight)]
	[InlineData(0, -100, ShapeType.Up)]
	[InlineData(-100, -100, ShapeType.UpLeft)]
	[InlineData(-100, 0, ShapeType.Left)]
	[InlineData(-100, 100, ShapeType.DownLeft)]
	[InlineData(0, 100, ShapeType.Down)]
	[InlineData(100, 100, ShapeType.DownRight)]
	public void shapeDirections(float dx, float dy, ShapeType shape) {
		TouchRecorder recorder = new TouchRecorder();
		recorder.addTouch(new Vector2(500, 500));
		recorder.addTouch(new Vector2(500 + dx, 500 + dy));
		recorder.determineShapeApproximation(1.08f);
		Assert.Equal(shape, recorder.getDeterminedShape);
	}

	/// <summary>A bend of 20 px in 100 gives a path 1.077 times the straight line; one of 21, 1.085.</summary>
	[Theory]
	[InlineData(20, ShapeType.Right)]
	[InlineData(21, ShapeType.None)]
	[InlineData(null, ShapeType.None)]
	public void shapeTolerance(int? bend, ShapeType shape) {
		TouchRecorder recorder = new TouchRecorder();
		recorder.addTouch(new Vector2(0, 0));
		if (bend != null) {
			recorder.addTouch(new Vector2(50, (float)bend));
			recorder.addTouch(new Vector2(100, 0));
		}
		recorder.determineShapeApproximation(1.08f);
		Assert.Equal(shape, recorder.getDeterminedShape);
	}
}
