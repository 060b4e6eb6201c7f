// Stand-in for NGUI's UICamera. The host plays the touch screen through Press, Click and Drag: each sends the object
// NGUI's touch message with currentCamera (the camera for its layer, else Camera.main) and lastTouchPosition set.
// A touch starts at the object's screen point; a drag or release of the object last touched goes on from where it is.
using UnityEngine;

public static class UICamera
{
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	static GameObject s_touched;

	static void Touch(GameObject go, bool bGoesOn)
	{
		currentCamera = NGUITools.FindCameraForLayer(go.layer);
		if (currentCamera == null) currentCamera = Camera.main;
		if (!bGoesOn || go != s_touched) lastTouchPosition = currentCamera.WorldToScreenPoint(go.transform.position);
		s_touched = go;
	}

	public static void Press(GameObject go, bool pressed)
	{
		Touch(go, !pressed);
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	// OnPress(true), OnPress(false), then OnClick; the offset (pixels) taps a point of a large object off its centre.
	public static void Click(GameObject go, Vector2 offset = default(Vector2))
	{
		Touch(go, false);
		lastTouchPosition += offset;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Press(go, false);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	public static void Drag(GameObject go, Vector2 delta)
	{
		Touch(go, true);
		lastTouchPosition += delta;
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
