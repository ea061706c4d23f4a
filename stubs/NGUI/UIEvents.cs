// Stand-in for the NGUI toolkit's input side: UICamera delivers the host's taps, presses and drags to an object, UIEventListener holds its delegates.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Receives the touch messages UICamera sends to its object and calls the delegates.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// The UI camera. Input comes from the host through the static Tap/Press/Drag, which send the
/// object the messages a touch on it would (OnPress, OnDragStart, OnDrag, OnDragEnd, OnClick).
/// </summary>
public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();

	/// <summary>While set, touches reach no object.</summary>
	public static bool ignoreAllEvents;

	/// <summary>Screen position of the last touch; drags move it by their delta.</summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	static Camera mCurrentCamera;
	static GameObject mPressed;
	static bool mDragStarted;

	/// <summary>The object held by a press not yet released, else null.</summary>
	public static GameObject heldObject { get { return mPressed; } }

	/// <summary>The camera that handled the last event, else the first UI camera, else the main camera.</summary>
	public static Camera currentCamera
	{
		get
		{
			if (mCurrentCamera != null) return mCurrentCamera;
			foreach (UICamera uc in list)
				if (uc.cachedCamera != null) return uc.cachedCamera;
			return Camera.main;
		}
		set { mCurrentCamera = value; }
	}

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>A touch down and up on the object: OnPress(true), OnPress(false), OnClick.</summary>
	public static void Tap(GameObject go)
	{
		Press(go, true);
		Press(go, false);
	}

	/// <summary>
	/// Touch down (true) or up (false) on the object. The release reaches the object that was
	/// pressed: it ends a drag begun while held (OnDragEnd) and clicks it (OnClick) when the touch
	/// ends on it and was not dragged.
	/// </summary>
	public static void Press(GameObject go, bool pressed)
	{
		if (ignoreAllEvents) return;
		SetCamera(go);
		if (pressed)
		{
			mPressed = go;
			mDragStarted = false;
			Notify(go, "OnPress", true);
			return;
		}
		GameObject held = mPressed ?? go;
		bool click = held == go && !mDragStarted;
		if (mDragStarted) Notify(held, "OnDragEnd", null);
		mPressed = null;
		mDragStarted = false;
		Notify(held, "OnPress", false);
		if (click) Notify(held, "OnClick", null);
	}

	/// <summary>
	/// Drags on the object by delta (screen pixels). While the object is held (Press true) the
	/// drag starts once and ends on release; otherwise it starts and ends in this call.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (ignoreAllEvents) return;
		SetCamera(go);
		bool held = mPressed == go;
		if (!held || !mDragStarted) Notify(go, "OnDragStart", null);
		if (held) mDragStarted = true;
		lastTouchPosition = lastTouchPosition + delta;
		Notify(go, "OnDrag", delta);
		if (!held) Notify(go, "OnDragEnd", null);
	}

	static void SetCamera(GameObject go)
	{
		Camera cam = NGUITools.FindCameraForLayer(go.layer);
		if (cam != null) mCurrentCamera = cam;
	}

	static void Notify(GameObject go, string funcName, object arg)
	{
		if (arg == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
	}
}
