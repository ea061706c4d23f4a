using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Runs the new-player tutorial: keeps the step that is running, makes each step once, and draws
/// the overlay on the TutorialPanel that ak_NGUIRootHolder puts under the UI camera (mid and high
/// devices only; without the panel no step is started). The panel holds a darkening mask that
/// also blocks taps, a guide arrow and a dialog with a label on a background.
/// </summary>
public class AkTutorialManager : SingletonScript<AkTutorialManager>
{
	public const string PANEL_NAME = "TutorialPanel";
	public const string MASK_PATH = "tutorial_mask";
	public const string ARROW_PATH = "tutorial_arrow";
	public const string DIALOG_PATH = "tutorial_dialog";
	public const string DIALOG_LABEL_PATH = "tutorial_dialog/tutorial_dialog_label";
	public const string DIALOG_BG_PATH = "tutorial_dialog/tutorial_dialog_bg";

	/// <summary>
	/// Distance in UI pixels between the guide arrow and the middle of the button it points at.
	/// </summary>
	public float ArrowOffset = 70f;

	/// <summary>
	/// Margin of the dialog background around the label box.
	/// </summary>
	public float DialogPadding = 12f;

	private ITutorial currentTutorial;
	private Dictionary<Type, ITutorial> tutorials = new Dictionary<Type, ITutorial>();
	private Transform panelTransform;

	public ITutorial CurrentTutorial
	{
		get { return currentTutorial; }
		set { currentTutorial = value; }
	}

	/// <summary>
	/// The tutorial panel of the current scene's UI, found on first use and hidden until a step
	/// shows it. Null where the UI has no tutorial panel.
	/// </summary>
	public Transform panel
	{
		get
		{
			if (!panelTransform)
			{
				panelTransform = findPanel();
				if (panelTransform)
				{
					panelTransform.gameObject.SetActiveRecursively(false);
				}
			}
			return panelTransform;
		}
	}

	public bool IsRunning()
	{
		return currentTutorial != null;
	}

	public T GetOrNew<T>() where T : ITutorial, new()
	{
		ITutorial tutorial;
		if (!tutorials.TryGetValue(typeof(T), out tutorial))
		{
			tutorial = new T();
			tutorials[typeof(T)] = tutorial;
		}
		return (T)tutorial;
	}

	/// <summary>
	/// Starts step T (or passes it on when it is done or its Condition fails). A step that is
	/// already running is not started again. next, when given, becomes the step that follows.
	/// </summary>
	public void StartTutorial<T>(ITutorial next = null) where T : ITutorial, new()
	{
		if (!panel)
		{
			return;
		}

		T tutorial = GetOrNew<T>();
		if (ReferenceEquals(currentTutorial, tutorial))
		{
			return;
		}
		if (next != null && tutorial is TutorialBase)
		{
			(tutorial as TutorialBase).NextTutorial = next;
		}
		tutorial.TutorialStart();
	}

	/// <summary>
	/// Taps on buttons copied above the mask go to the running step.
	/// </summary>
	public void OnClick(GameObject go, object obj)
	{
		AkTutorial tutorial = currentTutorial as AkTutorial;
		if (tutorial != null)
		{
			tutorial.OnClick(go, obj);
		}
	}

	/// <summary>
	/// Shows the overlay with its mask, which darkens the screen and blocks taps on everything
	/// but the copies. The guide arrow and the dialog stay hidden until a step asks for them.
	/// </summary>
	public void Show()
	{
		panel.gameObject.SetActiveRecursively(true);
		getMask().SetActiveRecursively(true);
		getMask().GetComponent<UISprite>().enabled = true;
		getArrow().SetActiveRecursively(false);
		getDialog().SetActiveRecursively(false);
	}

	/// <summary>
	/// Hides the whole overlay, together with whatever steps placed on it.
	/// </summary>
	public void Hide()
	{
		panel.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Takes the mask away: the screen is no longer darkened and taps reach the game again.
	/// </summary>
	public void HideMask()
	{
		getMask().SetActiveRecursively(false);
	}

	/// <summary>
	/// Makes the mask invisible but keeps it in place, so taps are still blocked.
	/// </summary>
	public void HideMaskStillBlock()
	{
		getMask().SetActiveRecursively(true);
		getMask().GetComponent<UISprite>().enabled = false;
	}

	/// <summary>
	/// Puts the guide arrow beside target, on the side named by direction, pointing at it.
	/// </summary>
	public void ShowGuideArrow(GameObject target, ArrowDirection direction)
	{
		GameObject arrow = getArrow();
		arrow.SetActiveRecursively(true);
		arrow.transform.position = target.transform.position;

		Vector3 offset;
		float angle;
		switch (direction)
		{
			case ArrowDirection.BottomRight:
				offset = new Vector3(ArrowOffset, -ArrowOffset, 0);
				angle = 135f;
				break;
			default:
				offset = new Vector3(-ArrowOffset, ArrowOffset, 0);
				angle = -45f;
				break;
		}
		arrow.transform.localPosition = arrow.transform.localPosition + offset;
		arrow.transform.localEulerAngles = new Vector3(0, 0, angle);
	}

	public void HideGuideArrow()
	{
		getArrow().SetActiveRecursively(false);
	}

	/// <summary>
	/// Shows text in the dialog. anchor is the dialog's place relative to the screen centre in
	/// screen fractions (0, 0.32 is a third of the screen above the centre); size is the label box
	/// in UI pixels, which the background wraps.
	/// </summary>
	public void ShowDialog(string text, Vector2 anchor, Vector2 size)
	{
		GameObject dialog = getDialog();
		dialog.SetActiveRecursively(true);

		UIAnchor dialogAnchor = dialog.GetComponent<UIAnchor>();
		dialogAnchor.container = panel.gameObject;
		dialogAnchor.relativeOffset = anchor;

		panel.Find(DIALOG_LABEL_PATH).GetComponent<UILabel>().text = text;
		panel.Find(DIALOG_BG_PATH).localScale = new Vector3(size.x + DialogPadding * 2, size.y + DialogPadding * 2, 1);
	}

	public void HideGuideDialog()
	{
		getDialog().SetActiveRecursively(false);
	}

	private GameObject getMask()
	{
		return panel.Find(MASK_PATH).gameObject;
	}

	private GameObject getArrow()
	{
		return panel.Find(ARROW_PATH).gameObject;
	}

	private GameObject getDialog()
	{
		return panel.Find(DIALOG_PATH).gameObject;
	}

	private Transform findPanel()
	{
		Transform uiCamera = SingletonScript<ak_NGUIManager>.Instance.transform.Find("UIRoot/Camera");
		for (int i = 0; i < uiCamera.childCount; i++)
		{
			Transform child = uiCamera.GetChild(i);
			if (child.name.Replace("(Clone)", string.Empty).Equals(PANEL_NAME))
			{
				return child;
			}
		}
		return null;
	}
}
