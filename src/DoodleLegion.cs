using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;

/// <summary>
/// The game's facade: UI navigation over ak_NGUIManager, scene loading over SceneManager, and
/// trigger expressions over GameContext.
/// </summary>
public class DoodleLegion : AbsLegion<DoodleLegion>
{
	/// <summary>
	/// Operators of a trigger expression, longest first so "&gt;=" is not read as "&gt;".
	/// </summary>
	private static readonly string[] OPERATORS = { ">=", "<=", "=", ">", "<" };

	/// <summary>
	/// One listened trigger "&lt;key&gt;&lt;op&gt;&lt;number&gt;": the listener is called once each
	/// time a change of the key turns the expression from false to true.
	/// </summary>
	private class TriggerListening
	{
		public string trigger;
		public string key;
		public string op;
		public float value;
		public Action<string, object[]> listener;
		public Action<string, object[]> keyListener;
		public bool lastResult;
	}

	private List<TriggerListening> listenings = new List<TriggerListening>();

	protected override void Init()
	{
		Register<SceneManager, SceneManager>(Singleton<SceneManager>.Instance);
		Register<GameContext, GameContext>(Singleton<GameContext>.Instance);
	}

	#region UI
	/// <summary>
	/// The state on top of the UI stack.
	/// </summary>
	public IUIState UICurrent()
	{
		return SingletonScript<ak_NGUIManager>.Instance.Current;
	}

	/// <summary>
	/// Opens the state of class T (made on first use), handing it messages.
	/// </summary>
	public void UINext<T>(params object[] messages)
	{
		SingletonScript<ak_NGUIManager>.Instance.Next(typeof(T).Name, messages);
	}

	/// <summary>
	/// Goes back to the current state's LastState, handing it messages.
	/// </summary>
	public void UILast(params object[] messages)
	{
		SingletonScript<ak_NGUIManager>.Instance.Last(messages);
	}
	#endregion

	#region Scene
	/// <summary>
	/// Loads sceneName through loadingSceneName. A param, when given, becomes the scene's
	/// parameter; null keeps the one the caller set before.
	/// </summary>
	public void SceneLoadAsync(string sceneName, string loadingSceneName, object param = null)
	{
		Get<SceneManager>().LoadSceneAsync(sceneName, loadingSceneName, param);
	}

	public void SceneRegister(Action onLoadingStart, Action<float> onProgress, Action onLoadingFinish)
	{
		Get<SceneManager>().Register(onLoadingStart, onProgress, onLoadingFinish);
	}
	#endregion

	#region Trigger
	/// <summary>
	/// Listens to trigger, e.g. "group_1_killed&gt;=2": whenever the GameContext key changes and
	/// the comparison with the number (ak_OperatorHelper) becomes true, listener is called with the
	/// key and the messages of the change. A trigger that already holds when listening starts
	/// fires only after it has been false again. Empty triggers and a listener already listening
	/// to the same trigger are ignored.
	/// </summary>
	public void StartListening(string trigger, Action<string, object[]> listener)
	{
		if (string.IsNullOrEmpty(trigger))
		{
			return;
		}
		if (find(trigger, listener) != null)
		{
			return;
		}

		TriggerListening listening = parse(trigger);
		listening.listener = listener;
		listening.lastResult = evaluate(listening);
		listening.keyListener = (key, messages) =>
		{
			bool result = evaluate(listening);
			bool becameTrue = result && !listening.lastResult;
			listening.lastResult = result;
			if (becameTrue)
			{
				listening.listener(key, messages);
			}
		};

		listenings.Add(listening);
		Get<GameContext>().RegisterKeyListener(listening.key, listening.keyListener);
	}

	public void StopListening(string trigger, Action<string, object[]> listener)
	{
		TriggerListening listening = find(trigger, listener);
		if (listening == null)
		{
			return;
		}
		listenings.Remove(listening);
		Get<GameContext>().UnregisterKeyListener(listening.key, listening.keyListener);
	}

	private TriggerListening find(string trigger, Action<string, object[]> listener)
	{
		for (int i = 0; i < listenings.Count; i++)
		{
			if (listenings[i].trigger == trigger && listenings[i].listener.Equals(listener))
			{
				return listenings[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Splits "&lt;key&gt;&lt;op&gt;&lt;number&gt;" at its operator.
	/// </summary>
	private TriggerListening parse(string trigger)
	{
		int opIndex = trigger.IndexOfAny(new char[] { '>', '<', '=' });
		string op = null;
		for (int i = 0; i < OPERATORS.Length; i++)
		{
			if (string.CompareOrdinal(trigger, opIndex, OPERATORS[i], 0, OPERATORS[i].Length) == 0)
			{
				op = OPERATORS[i];
				break;
			}
		}

		TriggerListening listening = new TriggerListening();
		listening.trigger = trigger;
		listening.key = trigger.Substring(0, opIndex).Trim();
		listening.op = op;
		listening.value = float.Parse(trigger.Substring(opIndex + op.Length).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		return listening;
	}

	private bool evaluate(TriggerListening listening)
	{
		return ak_OperatorHelper.PaserOperator(listening.op, toNumber(Get<GameContext>().GetValue(listening.key)), listening.value);
	}

	/// <summary>
	/// GameContext values as numbers: true is 1, false 0, a string its number (0 when it is none).
	/// </summary>
	private static float toNumber(IComparable value)
	{
		if (value == null)
		{
			return 0;
		}
		if (value is bool)
		{
			return (bool)value ? 1 : 0;
		}
		if (value is string)
		{
			float parsed;
			float.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed);
			return parsed;
		}
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}
	#endregion
}
