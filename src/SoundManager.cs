using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;

/// <summary>
/// Music and sound effects by name. Nothing is audible here: it keeps what is playing. Music is
/// heard only while setting_music is on (the track is kept while it is off and heard again when it
/// is turned back on); effects play only while setting_sound is on, and turning it off stops them.
/// </summary>
public class SoundManager : SingletonScript<SoundManager>
{
	// Effects that repeat until stopped by name; the others end after one play.
	private static readonly HashSet<string> loopingEffects = new HashSet<string> { "enemy_jeep", "rpg_countdown" };
	// Length of one play of a one-shot effect, in real seconds.
	private const float EFFECT_LENGTH = 1f;

	private class Effect
	{
		public string name;
		public float endTime;
		public bool looping;
	}

	private string music;
	private readonly List<Effect> effects = new List<Effect>();

	public override void Awake()
	{
		base.Awake();
		Singleton<GameContext>.Instance.RegisterKvListener<bool>(GameContext.SETTING_SOUND, onSoundSetting);
	}

	void OnDestroy()
	{
		Singleton<GameContext>.Instance.UnregisterKvListener<bool>(GameContext.SETTING_SOUND, onSoundSetting);
	}

	/// <summary>
	/// Plays the effect named name. With unique set, a play of the same effect still going is
	/// restarted instead of another being layered over it; a looping effect is never layered.
	/// </summary>
	public void PlayEffect(string name, bool unique = false)
	{
		if (!Singleton<GameContext>.Instance.setting_sound)
		{
			return;
		}
		bool looping = loopingEffects.Contains(name);
		if (unique || looping)
		{
			StopEffect(name);
		}
		Effect effect = new Effect();
		effect.name = name;
		effect.looping = looping;
		effect.endTime = Time.realtimeSinceStartup + EFFECT_LENGTH;
		effects.Add(effect);
	}

	public void StopEffect(string name)
	{
		effects.RemoveAll(effect => effect.name == name);
	}

	public void StopAllEffect()
	{
		effects.Clear();
	}

	public void PlayMusic(string name)
	{
		music = name;
	}

	public void StopMusic(string name)
	{
		if (music == name)
		{
			music = null;
		}
	}

	/// <summary>
	/// Whether the music or an effect of this name is being heard.
	/// </summary>
	public bool IsPlaying(string name)
	{
		if (name == music && Singleton<GameContext>.Instance.setting_music)
		{
			return true;
		}
		pruneEffects();
		return effects.Exists(effect => effect.name == name);
	}

	void Update()
	{
		pruneEffects();
	}

	private void pruneEffects()
	{
		float now = Time.realtimeSinceStartup;
		effects.RemoveAll(effect => !effect.looping && now >= effect.endTime);
	}

	private void onSoundSetting(string key, bool oldValue, bool newValue, object[] messages)
	{
		if (!newValue)
		{
			StopAllEffect();
		}
	}
}
