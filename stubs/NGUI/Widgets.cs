// Stand-in for the NGUI toolkit's widgets, panels and layout helpers: they keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	public float fillAmount = 1f;

	public Material material { get { return atlas != null ? atlas.spriteMaterial : null; } }

	// The atlas holds no sprite list here: its sprites are blank.
	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? new UISpriteData() : null;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = new Color(0f, 0f, 0f, 1f);
}

public class UITexture : UIWidget
{
}

[System.Serializable]
public class UISpriteData
{
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 0f, 0f);

	// Without a clip region the panel spans the screen.
	public float width { get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; } }
	public float height { get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; } }
}

public class UIScrollView : MonoBehaviour
{
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
}

public class UITable : MonoBehaviour
{
	public bool sorted;
	public bool repositionNow;

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Lays the active children out in a row, by name when sorted, each one widget width after the last.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) children.Add(child);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		float x = 0f;
		foreach (Transform child in children)
		{
			child.localPosition = new Vector3(x, 0f, child.localPosition.z);
			UIWidget w = child.GetComponent<UIWidget>();
			x += w != null ? w.width : 0;
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public GameObject container;
	public Vector2 relativeOffset = Vector2.zero;
}

public class UIStretch : MonoBehaviour
{
	public GameObject container;
	public Vector2 relativeSize = new Vector2(1f, 1f);
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
}

public class UISlider : MonoBehaviour
{
	public delegate void OnDragFinished();

	public float value;
	public OnDragFinished onDragFinished;

	// A drag moves the value by the dragged share of the slider's width; letting go finishes it.
	void OnDrag(Vector2 delta)
	{
		UIWidget widget = GetComponent<UIWidget>();
		value = Mathf.Clamp01(value + delta.x / (widget != null ? widget.width : 100));
	}

	void OnDragEnd()
	{
		if (onDragFinished != null) onDragFinished();
	}
}

/// <summary>Moves the panel's local position toward the target a little each frame, then stops.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * RealTime.deltaTime));
		if ((after - target).sqrMagnitude < 0.0001f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
	}
}

/// <summary>Frame time that ignores timeScale.</summary>
public class RealTime : MonoBehaviour
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUITools
{
	/// <summary>The first camera (UI cameras first) whose culling mask holds the layer, or null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uc in UICamera.list)
		{
			Camera cam = uc.cachedCamera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}
}
