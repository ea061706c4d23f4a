/*
 * Keeps game state as string-keyed values in two stores: typed in-memory dictionaries reached
 * through GetKv/SetKv, and Unity PlayerPrefs reached through GetKvPref/SetKvPref, with named
 * properties wrapping the fixed keys. Every write through either setter notifies three listener
 * registries for that key in turn (typed, object, key-only), so the same subscribers see changes
 * from both stores. GetMethodInfo, GetMethodName and GetValue turn a bare key into its accessor by
 * probing the in-memory types first and then PlayerPrefs with sentinel defaults, and cache the
 * outcome per key. The constructor seeds missing preferences and zeroes per-run counters, while
 * Prepare and OgReset reset per-run state between games. A separate table maps keys to answer
 * functions that Ask calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using jalriNor.Cs;

/// <summary>
/// Derives from Singleton&lt;GameContext&gt;; all seeding happens in the constructor, so the stored
/// values are in place once the instance exists.
/// </summary>
public class GameContext : Singleton<GameContext>
{

	/// <summary>
	/// These strings serve as PlayerPrefs keys and as in-memory keys alike; most values equal the
	/// name of the matching property, which lets GetMethodInfo find that property's getter from the
	/// key alone.
	/// </summary>
	public const string SETTING_MUSIC = "setting_music";
	public const string SETTING_SOUND = "setting_sound";
	public const string SETTING_NOTIFY = "setting_notify";
	public const string SETTING_BLOOD = "setting_blood";
	public const string SETTING_SENSITIVITY = "setting_sensitivity";

	public const string PLAYER_POWER = "player_power";
	public const string PLAYER_EQUIPED_BOW = "player_equiped_bow";

	public const string MOREGAMES_VISITED = "MOREGAMES_VISITED";

	/// <summary>
	/// These three differ in case from the lastlogintime, lastdailychecktime and dailycount
	/// properties, so the case-sensitive property lookup in GetMethodInfo does not match them, just
	/// as "MOREGAMES_VISITED" and "RATE" do not match theirs.
	/// </summary>
	public const string LASTLOGINTIME = "lastLoginTime";
	public const string LASTDAILYCHECKTIME = "lastDailyCheckTime";
	public const string DAILYCOUNT = "dailyCount";

	// In one game
	public const string OG_TIME_USED = "og_time_used";		// Total time used (second)
	public const string WAVE_TIME_USED = "wave_time_used";	// Current wave time used (second)
	public const string GROUP_1_KILLED = "group_1_killed";	// Number of member killed
	public const string GROUP_2_KILLED = "group_2_killed";
	public const string GROUP_3_KILLED = "group_3_killed";
	public const string GROUP_4_KILLED = "group_4_killed";
	public const string GROUP_5_KILLED = "group_5_killed";
	public const string GROUP_6_KILLED = "group_6_killed";
	public const string GROUP_7_KILLED = "group_7_killed";
	public const string GROUP_8_KILLED = "group_8_killed";
	public const string GROUP_9_KILLED = "group_9_killed";
	public const string GROUP_10_KILLED = "group_10_killed";
	public const string HEAD_SHOOT_KILL = "head_shoot_kill";		// Number of shouting in the head
	public const string NOT_HEAD_SHOOT_KILL = "not_head_shoot_kill";	// Number of shouting elsewhere than the head
	public const string SILENT_KILL_FOUND = "silent_kill_found";	// Number of dead bodies found

	// Achievement
	public const string ACHV_KILLED_TOTAL = "achv_killed_total";
	public const string ACHV_CLEARED_STAGE = "achv_cleared_stage";
	public const string ACHV_HEADSHOT_TOTAL = "achv_headshot_total";
	public const string ACHV_ASSASSIN_KILL_TOTAL = "achv_assassin_kill_total";
	public const string ACHV_ELITE_KILL_TOTAL = "achv_elite_kill_total";
	public const string ACHV_BOW_OWNED = "achv_bow_owned";

	// Rate
	public const string RATE = "RATE";
	public const string RATE_CONTENT = "rate_content";
	public const string RATE_STAGE_ID = "rate_stage_id";

	/// <summary>
	/// Field initializers run before this body, so the listener tables exist but are still empty
	/// and the dispatch inside each setter below calls nothing.
	/// </summary>
	public GameContext()
	{
		// Preferences are seeded only when PlayerPrefs lacks the key, so saved settings and totals
		// survive a restart and are never overwritten here.
		if (!ContainsKvPref(SETTING_MUSIC)) SetKvPref<bool>(SETTING_MUSIC, true);
		if (!ContainsKvPref(SETTING_SOUND)) SetKvPref<bool>(SETTING_SOUND, true);
		if (!ContainsKvPref(SETTING_NOTIFY)) SetKvPref<bool>(SETTING_NOTIFY, true);
		if (!ContainsKvPref(SETTING_BLOOD)) SetKvPref<bool>(SETTING_BLOOD, true);
		// The seeded 50 must stay equal to the default in the setting_sensitivity getter, or a
		// missing key and a seeded key would read differently.
		if (!ContainsKvPref(SETTING_SENSITIVITY)) SetKvPref<int>(SETTING_SENSITIVITY, 50);

		if (!ContainsKvPref(PLAYER_POWER)) SetKvPref<int>(PLAYER_POWER, 1);
		if (!ContainsKvPref(PLAYER_EQUIPED_BOW)) SetKvPref<string>(PLAYER_EQUIPED_BOW, string.Empty);

		if (!ContainsKvPref(MOREGAMES_VISITED)) SetKvPref<bool>(MOREGAMES_VISITED, false);

		// SetKvPref stores longs as their decimal text, so these seed the string "0", which the
		// Int64 branch of GetKvPref parses back to 0L.
		if (!ContainsKvPref(LASTLOGINTIME)) SetKvPref<long>(LASTLOGINTIME, 0L);
		if (!ContainsKvPref(LASTDAILYCHECKTIME)) SetKvPref<long>(LASTDAILYCHECKTIME, 0L);
		if (!ContainsKvPref(DAILYCOUNT)) SetKvPref<int>(DAILYCOUNT, 0);

		// Unlike the preferences, these live only in the in-memory int dictionary and are set to 0
		// unconditionally, so each new instance starts its counters from zero.
		SetKv<int>(OG_TIME_USED, 0);
		SetKv<int>(WAVE_TIME_USED, 0);
		SetKv<int>(GROUP_1_KILLED, 0);
		SetKv<int>(GROUP_2_KILLED, 0);
		SetKv<int>(GROUP_3_KILLED, 0);
		SetKv<int>(GROUP_4_KILLED, 0);
		SetKv<int>(GROUP_5_KILLED, 0);
		SetKv<int>(GROUP_6_KILLED, 0);
		SetKv<int>(GROUP_7_KILLED, 0);
		SetKv<int>(GROUP_8_KILLED, 0);
		SetKv<int>(GROUP_9_KILLED, 0);
		SetKv<int>(GROUP_10_KILLED, 0);
		SetKv<int>(HEAD_SHOOT_KILL, 0);
		SetKv<int>(NOT_HEAD_SHOOT_KILL, 0);
		SetKv<int>(SILENT_KILL_FOUND, 0);

		if (!ContainsKvPref(ACHV_KILLED_TOTAL)) SetKvPref<int>(ACHV_KILLED_TOTAL, 0);
		if (!ContainsKvPref(ACHV_CLEARED_STAGE)) SetKvPref<int>(ACHV_CLEARED_STAGE, 0);
		if (!ContainsKvPref(ACHV_HEADSHOT_TOTAL)) SetKvPref<int>(ACHV_HEADSHOT_TOTAL, 0);
		if (!ContainsKvPref(ACHV_ASSASSIN_KILL_TOTAL)) SetKvPref<int>(ACHV_ASSASSIN_KILL_TOTAL, 0);
		if (!ContainsKvPref(ACHV_ELITE_KILL_TOTAL)) SetKvPref<int>(ACHV_ELITE_KILL_TOTAL, 0);
		if (!ContainsKvPref(ACHV_BOW_OWNED)) SetKvPref<int>(ACHV_BOW_OWNED, 0);

		if (!ContainsKvPref(RATE)) SetKvPref<bool>(RATE, false);
		// The seeded text must stay identical to the default in the rate_content getter, since
		// either one may supply what a reader sees.
		if (!ContainsKvPref(RATE_CONTENT)) SetKvPref<string>(RATE_CONTENT, "Do you love our game?\nGive us [ff0000]5 STARS[-] or tell us what you think.");
		if (!ContainsKvPref(RATE_STAGE_ID)) SetKvPref<string>(RATE_STAGE_ID, "stage1");
	}

	/// <summary>
	/// Static, so they are shared across the whole process rather than per instance; Prepare
	/// rewrites both at the start of a run.
	/// </summary>
	public static bool SHOW_ADS = true;
	public static bool SHOW_LTO_ONCE = true;
	/// <summary>
	/// Clears per-run state: "TMP_TAG" in the in-memory string store and the kill and found
	/// counters, each set through its property so SetKv notifies listeners with the old count and
	/// 0. og_time_used and wave_time_used are not touched here.
	/// </summary>
	public void OgReset()
	{
		SetKv("TMP_TAG", string.Empty);

		group_1_killed = 0;
		group_2_killed = 0;
		group_3_killed = 0;
		group_4_killed = 0;
		group_5_killed = 0;
		group_6_killed = 0;
		group_7_killed = 0;
		group_8_killed = 0;
		group_9_killed = 0;
		group_10_killed = 0;

		silent_kill_found = 0;
		head_shoot_kill = 0;
		not_head_shoot_kill = 0;
	}
	/// <summary>
	/// Runs OgReset first, then copies the RATE preference into SHOW_ADS (false when the key was
	/// never written), empties the "TMP_MISSION" preference string and sets SHOW_LTO_ONCE back to
	/// true.
	/// </summary>
	public void Prepare()
	{
		OgReset();
		SHOW_ADS = GetKvPref(RATE, false);
		SetKvPref("TMP_MISSION", string.Empty); //clear tempmission
		SHOW_LTO_ONCE = true;
	}

	/// <summary>
	/// Preference-backed settings; every getter default repeats the value the constructor seeds, so
	/// a missing key and a freshly seeded key read the same.
	/// </summary>
	public bool setting_music
	{
		get { return GetKvPref(SETTING_MUSIC, true); }
		set { SetKvPref(SETTING_MUSIC, value); }
	}

	public bool setting_sound
	{
		get { return GetKvPref(SETTING_SOUND, true); }
		set { SetKvPref(SETTING_SOUND, value); }
	}

	public bool setting_notify
	{
		get { return GetKvPref(SETTING_NOTIFY, true); }
		set { SetKvPref(SETTING_NOTIFY, value); }
	}

	public bool setting_blood
	{
		get { return GetKvPref(SETTING_BLOOD, true); }
		set { SetKvPref(SETTING_BLOOD, value); }
	}

	public int setting_sensitivity
	{
		get { return GetKvPref(SETTING_SENSITIVITY, 50); }
		set { SetKvPref(SETTING_SENSITIVITY, value); }
	}

	public int player_power
	{
		get { return GetKvPref(PLAYER_POWER, 1); }
		set { SetKvPref(PLAYER_POWER, value); }
	}

	public string player_equiped_bow
	{
		get { return GetKvPref(PLAYER_EQUIPED_BOW, string.Empty); }
		set { SetKvPref(PLAYER_EQUIPED_BOW, value); }
	}

	public bool moregames_visited
	{
		get { return GetKvPref(MOREGAMES_VISITED, false); }
		set { SetKvPref(MOREGAMES_VISITED, value); }
	}

	/// <summary>
	/// Read through the Int64 branch of GetKvPref, which fetches the stored string and parses it,
	/// so a stored "42" comes back as 42L.
	/// </summary>
	public long lastlogintime
	{
		get { return GetKvPref(LASTLOGINTIME, (long)0); }
		set { SetKvPref(LASTLOGINTIME, value); }
	}

	public long lastdailychecktime
	{
		get { return GetKvPref(LASTDAILYCHECKTIME, (long)0); }
		set { SetKvPref(LASTDAILYCHECKTIME, value); }
	}

	public int dailycount
	{
		get { return GetKvPref(DAILYCOUNT, 0); }
		set { SetKvPref(DAILYCOUNT, value); }
	}

	/// <summary>
	/// Per-run values in the in-memory int store that never reach PlayerPrefs; reading a key that
	/// was never set inserts it with 0.
	/// </summary>
	public int og_time_used
	{
		get { return GetKv(OG_TIME_USED, 0); }
		set { SetKv(OG_TIME_USED, value); }
	}

	public int wave_time_used
	{
		get { return GetKv(WAVE_TIME_USED, 0); }
		set { SetKv(WAVE_TIME_USED, value); }
	}

	/// <summary>
	/// Each counter setter goes through SetKv, so listeners registered on that GROUP_n_KILLED key
	/// fire on every change, including the resets in OgReset.
	/// </summary>
	public int group_1_killed
	{
		get { return GetKv(GROUP_1_KILLED, 0); }
		set { SetKv(GROUP_1_KILLED, value); }
	}

	public int group_2_killed
	{
		get { return GetKv(GROUP_2_KILLED, 0); }
		set { SetKv(GROUP_2_KILLED, value); }
	}

	public int group_3_killed
	{
		get { return GetKv(GROUP_3_KILLED, 0); }
		set { SetKv(GROUP_3_KILLED, value); }
	}

	public int group_4_killed
	{
		get { return GetKv(GROUP_4_KILLED, 0); }
		set { SetKv(GROUP_4_KILLED, value); }
	}

	public int group_5_killed
	{
		get { return GetKv(GROUP_5_KILLED, 0); }
		set { SetKv(GROUP_5_KILLED, value); }
	}

	public int group_6_killed
	{
		get { return GetKv(GROUP_6_KILLED, 0); }
		set { SetKv(GROUP_6_KILLED, value); }
	}

	public int group_7_killed
	{
		get { return GetKv(GROUP_7_KILLED, 0); }
		set { SetKv(GROUP_7_KILLED, value); }
	}

	public int group_8_killed
	{
		get { return GetKv(GROUP_8_KILLED, 0); }
		set { SetKv(GROUP_8_KILLED, value); }
	}

	public int group_9_killed
	{
		get { return GetKv(GROUP_9_KILLED, 0); }
		set { SetKv(GROUP_9_KILLED, value); }
	}

	public int group_10_killed
	{
		get { return GetKv(GROUP_10_KILLED, 0); }
		set { SetKv(GROUP_10_KILLED, value); }
	}

	public int head_shoot_kill
	{
		get { return GetKv(HEAD_SHOOT_KILL, 0); }
		set { SetKv(HEAD_SHOOT_KILL, value); }
	}

	public int not_head_shoot_kill
	{
		get { return GetKv(NOT_HEAD_SHOOT_KILL, 0); }
		set { SetKv(NOT_HEAD_SHOOT_KILL, value); }
	}

	public int silent_kill_found
	{
		get { return GetKv(SILENT_KILL_FOUND, 0); }
		set { SetKv(SILENT_KILL_FOUND, value); }
	}


	/// <summary>
	/// Lifetime totals kept in PlayerPrefs, so unlike the per-run counters above they persist
	/// across instances and restarts.
	/// </summary>
	public int achv_killed_total
	{
		get { return GetKvPref(ACHV_KILLED_TOTAL, 0); }
		set { SetKvPref(ACHV_KILLED_TOTAL, value); }
	}

	public int achv_cleared_stage
	{
		get { return GetKvPref(ACHV_CLEARED_STAGE, 0); }
		set { SetKvPref(ACHV_CLEARED_STAGE, value); }
	}

	public int achv_headshot_total
	{
		get { return GetKvPref(ACHV_HEADSHOT_TOTAL, 0); }
		set { SetKvPref(ACHV_HEADSHOT_TOTAL, value); }
	}

	public int achv_assassin_kill_total
	{
		get { return GetKvPref(ACHV_ASSASSIN_KILL_TOTAL, 0); }
		set { SetKvPref(ACHV_ASSASSIN_KILL_TOTAL, value); }
	}

	public int achv_elite_kill_total
	{
		get { return GetKvPref(ACHV_ELITE_KILL_TOTAL, 0); }
		set { SetKvPref(ACHV_ELITE_KILL_TOTAL, value); }
	}

	public int achv_bow_owned
	{
		get { return GetKvPref(ACHV_BOW_OWNED, 0); }
		set { SetKvPref(ACHV_BOW_OWNED, value); }
	}

	/// <summary>
	/// Stored by SetKvPref as int 1 or 0; Prepare also reads this key into SHOW_ADS.
	/// </summary>
	public bool rate
	{
		get { return GetKvPref(RATE, false); }
		set { SetKvPref(RATE, value); }
	}

	public string rate_content
	{
		get { return GetKvPref(RATE_CONTENT, "Do you love our game?\nGive us [ff0000]5 STARS[-] or tell us what you think."); }
		set { SetKvPref(RATE_CONTENT, value); }
	}

	public string rate_stage_id
	{
		get { return GetKvPref(RATE_STAGE_ID, "stage1"); }
		set { SetKvPref(RATE_STAGE_ID, value); }
	}


	#region Kv
	/// <summary>
	/// anwserFuncs maps any key object to a Func added by AddAnwser. kvDictTable below maps a Type
	/// to the Dictionary&lt;string, T&gt; holding in-memory values of that type, so one key string
	/// can hold separate int and string values at once.
	/// </summary>
	protected Hashtable anwserFuncs = new Hashtable();
	// Kv
	protected Hashtable kvDictTable = new Hashtable();
	/// <summary>
	/// Maps a key string to a single List of typed listeners; only one value type's listeners can
	/// be attached to a key at a time, because GetListeners replaces a list of another type.
	/// </summary>
	protected Hashtable kvListeners = new Hashtable();

	/// <summary>
	/// Creates and registers the dictionary for T on first use, so even a read-only check such as
	/// ContainsKey&lt;T&gt; leaves an empty dictionary for that type behind.
	/// </summary>
	public Dictionary<string, T> GetDict<T>()
	{
		Dictionary<string, T> dict = null;
		if(kvDictTable.ContainsKey(typeof(T))) {
			dict = (Dictionary<string, T>)kvDictTable[typeof(T)];
		} else {
			dict = new Dictionary<string, T>();
			kvDictTable.Add(typeof(T), dict);
		}
		return dict;
	}

	/// <summary>
	/// Lets the compiler infer T from a sample value; t itself is never read.
	/// </summary>
	public Dictionary<string, T> GetDict<T>(T t)
	{
		return GetDict<T>();
	}

	/// <summary>
	/// Unlike the generic overloads this creates nothing, returning null when no call has yet made
	/// a dictionary for the type.
	/// </summary>
	public IDictionary GetDict(Type type)
	{
		if (kvDictTable.ContainsKey(type))
		{
			return (IDictionary)kvDictTable[type];
		}
		return null;
	}

	/// <summary>
	/// Looks only in the in-memory store for T and never consults PlayerPrefs.
	/// </summary>
	public bool ContainsKey<T>(string key)
	{
		Dictionary<string, T> dict = GetDict<T>();
		return dict.ContainsKey(key);
	}

	/// <summary>
	/// Per-key caches for the three resolvers below; an entry is never updated once written, so a
	/// key keeps its first resolved type even if it is later stored under another type.
	/// </summary>
	protected Dictionary<string, MethodInfo> methodInfoDict = new Dictionary<string, MethodInfo>();
	protected Dictionary<string, Func<string, System.IComparable>> methodDict = new Dictionary<string, Func<string, System.IComparable>>();
	/// <summary>
	/// Resolves a key to a getter. A public property whose name equals the key wins first and is
	/// not cached, so "setting_music" gives that property's getter, which takes no arguments.
	/// Otherwise the in-memory stores are probed as int, float, bool, string, then PlayerPrefs with
	/// sentinels; the result is a GetKv or GetKvPref method that takes the key string and is cached
	/// in methodInfoDict.
	/// </summary>
	public MethodInfo GetMethodInfo(string key)
	{
		MethodInfo mInfo = null;
		var property = GetType().GetProperty(key);
		if (property != null)
		{
			mInfo = property.GetGetMethod();
			return mInfo;
		}
		
		if(methodInfoDict.TryGetValue(key, out mInfo))
		{
			return mInfo;
		}

		if (ContainsKey<int>(key))
		{
			// The Type[] filter selects the one-parameter GetKv<T>(string) overload, and
			// MakeGenericMethod closes it over int.
			var method = GetType().GetMethod("GetKv", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(int) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}
		else if (ContainsKey<float>(key))
		{
			var method = GetType().GetMethod("GetKv", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(float) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}
		else if (ContainsKey<bool>(key))
		{
			var method = GetType().GetMethod("GetKv", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(bool) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}
		else if (ContainsKey<string>(key))
		{
			var method = GetType().GetMethod("GetKv", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(string) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}

		// An int read that differs from the -1234 sentinel counts as a stored int. Since SetKvPref
		// stores bools as 1 or 0, a bool preference is also caught here and resolves to
		// GetKvPref<int>.
		int tmpI = -1234;
		int valueI = GetKvPref(key, tmpI);
		if(valueI != tmpI)
		{
			var method = GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(int) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}

		// A float counts as stored only when the read exceeds the sentinel by more than 0.1; an
		// absent key returns the sentinel itself, so the difference is 0 and the probe moves on.
		float tmpF = -1234.5677f;
		float valueF = GetKvPref(key, tmpF);
		if (valueF - tmpF > 0.1f)
		{
			var method = GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(float) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}

		// Long preferences are stored as text, so they resolve here to GetKvPref<string>, as a
		// stored "0" for lastLoginTime does.
		string tmpS = "justTestKey";
		string valueS = GetKvPref(key, tmpS);
		if (valueS != tmpS)
		{
			var method = GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(string) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}

		{
			// Fallback when no probe matched, which includes keys that exist nowhere; such keys
			// then read as false, and this choice is cached like the others.
			var method = GetType().GetMethod("GetKvPref", new Type[] { typeof(string) });
			mInfo = method.MakeGenericMethod(new Type[] { typeof(bool) });
			methodInfoDict[key] = mInfo;
			return mInfo;
		}
	}

	protected Dictionary<string, string> methodNameDict = new Dictionary<string, string>();
	/// <summary>
	/// Uses GetMethodInfo's probing order minus the property step and returns a text label such as
	/// "GetKv&lt;int&gt;" or "GetKvPref&lt;string&gt;", caching it in methodNameDict.
	/// </summary>
	public string GetMethodName(string key)
	{
		string methodName = string.Empty;
		if(methodNameDict.TryGetValue(key, out methodName))
		{
			return methodName;
		}

		if (ContainsKey<int>(key))
		{
			methodName = "GetKv<int>";
			methodNameDict[key] = methodName;
			return methodName;
		}
		else if (ContainsKey<float>(key))
		{
			methodName = "GetKv<float>";
			methodNameDict[key] = methodName;
			return methodName;
		}
		else if (ContainsKey<bool>(key))
		{
			methodName = "GetKv<bool>";
			methodNameDict[key] = methodName;
			return methodName;
		}
		else if (ContainsKey<string>(key))
		{
			methodName = "GetKv<string>";
			methodNameDict[key] = methodName;
			return methodName;
		}

		int tmpI = -1234;
		int valueI = GetKvPref(key, tmpI);
		if (valueI != tmpI)
		{
			methodName = "GetKvPref<int>";
			methodNameDict[key] = methodName;
			return methodName;
		}

		float tmpF = -1234.5677f;
		float valueF = GetKvPref(key, tmpF);
		if (valueF - tmpF > 0.1f)
		{
			methodName = "GetKvPref<float>";
			methodNameDict[key] = methodName;
			return methodName;
		}

		string tmpS = "justTestKey";
		string valueS = GetKvPref(key, tmpS);
		if (valueS != tmpS)
		{
			methodName = "GetKvPref<string>";
			methodNameDict[key] = methodName;
			return methodName;
		}

		methodName = "GetKvPref<bool>";
		methodNameDict[key] = methodName;
		return methodName;
	}

	/// <summary>
	/// Uses the same probing order as GetMethodName but caches a lambda in methodDict and calls it,
	/// returning the value boxed as IComparable. Since bools sit in PlayerPrefs as ints,
	/// GetValue("setting_music") returns the int 1 rather than true, as long as that key is not
	/// also in an in-memory dictionary.
	/// </summary>
	public IComparable GetValue(string key)
	{
		System.Func<string, System.IComparable> func = null;
		System.IComparable value = null;
		if (methodDict.TryGetValue(key, out func))
		{
			value = func(key);
			return value;
		}

		if (ContainsKey<int>(key))
		{
			func = (k) => GetKv<int>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}
		else if (ContainsKey<float>(key))
		{
			func = (k) => GetKv<float>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}
		else if (ContainsKey<bool>(key))
		{
			func = (k) => GetKv<bool>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}
		else if (ContainsKey<string>(key))
		{
			func = (k) => GetKv<string>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}

		int tmpI = -1234;
		int valueI = GetKvPref(key, tmpI);
		if (valueI != tmpI)
		{
			func = (k) => GetKvPref<int>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}

		float tmpF = -1234.5677f;
		float valueF = GetKvPref(key, tmpF);
		if (valueF - tmpF > 0.1f)
		{
			func = (k) => GetKvPref<float>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}

		string tmpS = "justTestKey";
		string valueS = GetKvPref(key, tmpS);
		if (valueS != tmpS)
		{
			func = (k) => GetKvPref<string>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}

		{
			func = (k) => GetKvPref<bool>(k);
			methodDict[key] = func;
			value = func(key);
			return value;
		}
	}

		/// <summary>
		/// Sets the kv.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
	public void SetKv<T>(string key, T value, params object[] messages)
	{
		// Writes the value into the T dictionary, then notifies typed, object and key-only
		// listeners in that order. oldValue stays default(T) for a new key, so the first
		// SetKv<int> on a key reports 0 as the old value. Each list is walked from its last index
		// down, so a listener that removes itself during its call does not cause the next one to
		// be skipped.
		T oldValue = default(T);
		Dictionary<string, T> dict = GetDict<T>();
		if(dict.ContainsKey(key)) {
			oldValue = dict[key];
		}
		dict[key] = value;

		List<Action<string, T, T, object[]>> listeners = GetListeners<T>(key);
		for(int i = listeners.Count - 1; i >= 0 ; i --) {
			listeners[i].Invoke(key, oldValue, value, messages);
		}

		var objListeners = GetObjListeners(key);
		for (int i = objListeners.Count - 1; i >= 0; i--)
		{
			objListeners[i].Invoke(key, oldValue, value, messages);
		}

		var keyListeners = GetKeyListeners(key);
		for(int i = keyListeners.Count - 1; i >= 0; i--)
		{
			// Failures in key listeners are logged and the rest still run, but exceptions from typed or
			// object listeners still propagate and stop the remaining notifications.
			try
			{
				keyListeners[i].Invoke(key, messages);
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

		public void SetKv<T>(string key, Func<T,T> editFunc, params object[] messages)
		{
			// Read-modify-write: GetKv inserts default(T) for a missing key first, so
			// SetKv<int>(GROUP_1_KILLED, n => n + 1) turns 0 into 1 and listeners receive old 0
			// and new 1.
			T oldValue = GetKv<T>(key);
			T newValue = editFunc(oldValue);
			SetKv<T>(key, newValue, messages);
		}

		/// <summary>
		/// Gets the kv.
		/// </summary>
		/// <returns>The kv.</returns>
		/// <param name="key">Key.</param>
		public T GetKv<T>(string key)
		{
			// A missing key reads as default(T) and is inserted with that value by the overload
			// below.
			return GetKv<T>(key, default(T));
		}

	/// <summary>
	/// A missing key is stored with defValue, so a plain read makes ContainsKey&lt;T&gt; true for
	/// that key afterwards and changes how GetValue and its siblings resolve it.
	/// </summary>
	public T GetKv<T>(string key, T defValue)
	{
		T value = defValue;
		Dictionary<string, T> dict = GetDict<T>();
		if(dict.ContainsKey(key)) {
			value = dict[key];
		} else {
			dict[key] = value;
		}
		return value;
	}

	#endregion Kv

	#region Kv Pref
	/// <summary>
	/// Checks PlayerPrefs only; the in-memory dictionaries are not consulted.
	/// </summary>
	public bool ContainsKvPref(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public void SetKvPref<T>(string key, T value, params object[] messages)
	{
		// The old value comes from the one-argument GetKvPref, so a missing key reports "", 0, 0f
		// or false, and types that overload does not handle, long included, report default(T).
		T oldValue = GetKvPref<T>(key);
		// Only string, int, float, bool and long are written: bool becomes int 1 or 0 and long
		// becomes its decimal string. For any other type nothing is stored, yet the listeners
		// below are still called with the new value.
		switch (Type.GetTypeCode(typeof(T))) {
		case TypeCode.String:
			PlayerPrefs.SetString(key, value.ToString());
			break;
		case TypeCode.Int32:
			PlayerPrefs.SetInt(key, (int)Convert.ChangeType(value, typeof(int)));
			break;
		case TypeCode.Single:
			PlayerPrefs.SetFloat(key, (float)Convert.ChangeType(value, typeof(float)));
			break;
		case TypeCode.Boolean:
			PlayerPrefs.SetInt(key, ((bool)Convert.ChangeType(value, typeof(bool)) == true) ? 1 : 0);
			break;
		case TypeCode.Int64:
			PlayerPrefs.SetString(key, value.ToString());
			break;
		default:
			break;
		}

		List<Action<string, T, T, object[]>> listeners = GetListeners<T>(key);
		for(int i = listeners.Count - 1; i >= 0 ; i --) {
			listeners[i].Invoke(key, oldValue, value, messages);
		}

		var objListeners = GetObjListeners(key);
		for (int i = objListeners.Count - 1; i >= 0; i--)
		{
			objListeners[i].Invoke(key, oldValue, value, messages);
		}

		// Unlike SetKv, no try/catch wraps the key-only listeners here, so an exception from any
		// listener propagates out of SetKvPref and stops the remaining calls.
		var keyListeners = GetKeyListeners(key);
		for (int i = keyListeners.Count - 1; i >= 0; i--)
		{
			keyListeners[i].Invoke(key, messages);
		}
	}

		public void SetKvPref<T>(string key, Func<T, T> editFunc)
		{
			// Same read-modify-write as the SetKv overload, but no messages are passed on to the
			// listeners.
			T oldValue = GetKvPref<T>(key);
			T newValue = editFunc(oldValue);
			SetKvPref<T>(key, newValue);
		}

		public T GetKvPref<T>(string key)
		{

			// With no default supplied, Unity's own defaults apply to missing keys: "" for strings
			// and 0 for ints and floats. A bool is true only when the stored int is exactly 1, and
			// Int64 or any other type returns default(T).
			T value = default(T);
			switch (Type.GetTypeCode(typeof(T))) {
			case TypeCode.String:
				value = (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T));
				break;
			case TypeCode.Int32:
				value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key), typeof(T));
				break;
			case TypeCode.Single:
				value = (T)Convert.ChangeType(PlayerPrefs.GetFloat(key), typeof(T));
				break;
			case TypeCode.Boolean:
				value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key) == 1, typeof(T));
				break;
			default:
				break;
			}
			return value;
		}

	public T GetKvPref<T>(string key, T defValue)
	{
		// defValue is first converted to its PlayerPrefs form. In the bool branch the stored int
		// is turned back by Convert, so any nonzero value reads true, whereas the one-argument
		// overload needs exactly 1. Int64 reads the stored text and parses it, so "0" gives 0L and
		// a non-numeric string throws FormatException.
		T value = default(T);
		switch (Type.GetTypeCode(typeof(T))) {
		case TypeCode.String:
			value = (T)Convert.ChangeType(PlayerPrefs.GetString(key, defValue.ToString()), typeof(T));
			break;
		case TypeCode.Int32:
			value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key, (int)Convert.ChangeType(defValue, typeof(int))), typeof(T));
			break;
		case TypeCode.Single:
			value = (T)Convert.ChangeType(PlayerPrefs.GetFloat(key, (float)Convert.ChangeType(defValue, typeof(float))), typeof(T));
			break;
		case TypeCode.Boolean:
			value = (T)Convert.ChangeType(PlayerPrefs.GetInt(key, (((bool)Convert.ChangeType(defValue, typeof(bool))) == true) ? 1 : 0), typeof(T));
			break;
		case TypeCode.Int64:
			value = (T)Convert.ChangeType(PlayerPrefs.GetString(key, defValue.ToString()), typeof(T));
			break;
		default:
			break;
		}

		return value;
	}

	#endregion Kv Pref

	#region Kv Listener
	/// <summary>
	/// Adds the listener only when an equal delegate is not already in the key's list, so
	/// registering the same delegate twice still yields one call per change.
	/// </summary>
	public void RegisterKvListener<T>(string key, Action<string, T, T, object[]> listener)
	{
		List<Action<string, T, T, object[]>> listeners = GetListeners<T>(key);
		if(!listeners.Contains(listener)) {
			listeners.Add(listener);
		}
	}

	public void UnregisterKvListener<T>(string key, Action<string, T, T, object[]> listener)
	{
		// Removing a listener that is not present does nothing, although the lookup still creates
		// an empty list for the key.
		List<Action<string, T, T, object[]>> listeners = GetListeners<T>(key);
		if(listeners.Contains(listener)) {
			listeners.Remove(listener);
		}
	}

	public List<Action<string, T, T, object[]>> GetListeners<T>(string key)
	{
		// Returns the live list, creating and storing it when missing. If the key already holds a
		// list built for another T, the as-cast yields null and a fresh list replaces it, so the
		// listeners of that other type are no longer called.
		List<Action<string, T, T, object[]>> listeners = null;
		if(kvListeners.ContainsKey(key)) {
			listeners = kvListeners[key] as List<Action<string, T, T, object[]>>;
		}
		else {
			listeners = new List<Action<string, T, T, object[]>>();
			kvListeners[key] = listeners;
		}

		if (listeners == null)
		{
			listeners = new List<Action<string, T, T, object[]>>();
			kvListeners[key] = listeners;
		}
		return listeners;
	}

	/// <summary>
	/// Object listeners receive old and new values boxed, so one subscriber can watch a key
	/// whatever its value type; SetKv and SetKvPref both call them.
	/// </summary>
	protected Dictionary<string, List<Action<string, object, object, object[]>>> objListeners = new Dictionary<string, List<Action<string, object, object, object[]>>>();
	public void RegisterObjListener(string key, Action<string, object, object, object[]> listener)
	{
		List<Action<string, object, object, object[]>> listeners = GetObjListeners(key);
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public void UnregisterObjListener(string key, Action<string, object, object, object[]> listener)
	{
		List<Action<string, object, object, object[]>> listeners = GetObjListeners(key);
		if (listeners.Contains(listener))
		{
			listeners.Remove(listener);
		}
	}

	public List<Action<string, object, object, object[]>> GetObjListeners(string key)
	{
		List<Action<string, object, object, object[]>> listeners = null;
		if (objListeners.ContainsKey(key))
		{
			listeners = objListeners[key];
		}
		else
		{
			listeners = new List<Action<string, object, object, object[]>>();
			objListeners[key] = listeners;
		}

		if (listeners == null)
		{
			listeners = new List<Action<string, object, object, object[]>>();
			objListeners[key] = listeners;
		}
		return listeners;
	}

	/// <summary>
	/// Key-only listeners get just the key and the messages, not the values, and they run after the
	/// typed and object listeners.
	/// </summary>
	protected Dictionary<string, List<Action<string, object[]>>> keyListeners = new Dictionary<string, List<Action<string, object[]>>>();
	public void RegisterKeyListener(string key, Action<string, object[]> listener)
	{
		List<Action<string, object[]>> listeners = GetKeyListeners(key);
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public void UnregisterKeyListener(string key, Action<string, object[]> listener)
	{
		List<Action<string, object[]>> listeners = GetKeyListeners(key);
		if (listeners.Contains(listener))
		{
			listeners.Remove(listener);
		}
	}

	public List<Action<string, object[]>> GetKeyListeners(string key)
	{
		// Returns the live list, so adding to or removing from it directly changes who SetKv and
		// SetKvPref notify.
		List<Action<string, object[]>> listeners = null;
		if (keyListeners.ContainsKey(key))
		{
			listeners = keyListeners[key];
		}
		else
		{
			listeners = new List<Action<string, object[]>>();
			keyListeners[key] = listeners;
		}
		return listeners;
	}
	#endregion Kv Listener
		
	/* add an Anwser function to the GameContext, so if anyone want to get that answer,
	 * he can use Ask<TKey,TInput,TResult>(TKey key, TInput input) to get the answer.
	 * */
	public void AddAnwser<TKey,TInput,TResult>(TKey key, Func<TInput,TResult> anwserFunc)
	{
		// The first function added for a key is kept; a later AddAnwser with the same key is
		// ignored until RemoveAnwser clears it.
		if(!this.anwserFuncs.ContainsKey(key))
		{
			this.anwserFuncs[key] = anwserFunc;
		}
	}
		
	/* the same thing of above, but key is int*/
	public void AddAnwser<TInput,TResult>(int key, Func<TInput,TResult> anwserFunc)
	{
		// The int key is boxed into the Hashtable, and boxed ints compare by value, so the int and
		// generic overloads reach the same entry for equal numbers.
		this.AddAnwser<int,TInput,TResult>(key,anwserFunc);
	}

	/* the same thing of above,  but the anwserFunc has no parameter*/
	public void AddAnwser<TKey,TResult>(TKey key, Func<TResult> anwserFunc)
	{
		// Shares the table with the one-input functions, so a key holds one kind of function or
		// the other, never both.
		if(!this.anwserFuncs.ContainsKey(key))
		{
			this.anwserFuncs[key] = anwserFunc;
		}
	}

	/* the same thing of above , but the key is int*/
	public void AddAnwser<TResult>(int key, Func<TResult> anwserFunc)
	{
		this.AddAnwser<int, TResult>(key, anwserFunc);
	}

	/* remove an anwser by its key*/
	public void RemoveAnwser<TKey>(TKey key)
	{
		// Hashtable.Remove does nothing when the key is absent.
		anwserFuncs.Remove (key);
	}

	/* remove an anwser that with int key*/
	public void RemoveAnwser(int key)
	{
		RemoveAnwser<int> (key);
	}

	/* ask for the anwser by the parameter(input) and the key. if there is no anwser func for the key,
	 * the anwser will not be called, function will return the default(TReuslt)
	 * */
	public TResult Ask<TKey, TInput, TResult>(TKey key, TInput input)
	{
		// The Hashtable indexer returns null for a missing key instead of throwing, so an unknown
		// key yields default(TResult) without calling anything. The stored delegate is expected to
		// be a Func<TInput,TResult> for the as-cast to produce it.
		TResult result = default(TResult);
		if(this.anwserFuncs[key] != null)
		{
			Func<TInput,TResult> f = anwserFuncs[key] as Func<TInput,TResult>;
			result = f(input);
		}
		return result;
	}

	/* ask for the anwser with the parameter(input) and int key*/
	public TResult Ask<TInput,TResult>(int key, TInput input)
	{
		// Forwards with the int key boxed, reaching entries added through either AddAnwser
		// overload.
		return this.Ask<int,TInput, TResult>(key, input);
	}

	/* ask the the anwser with the key, if there no kwser with the key, the answer will  be default(TResult)*/
	public TResult Ask<TKey,TResult>(TKey key)
	{
		// The same lookup for zero-argument functions, which are added through the Func<TResult>
		// overloads of AddAnwser.
		TResult result = default(TResult);
		if(this.anwserFuncs[key] != null)
		{
			Func<TResult> f = anwserFuncs[key] as Func<TResult>;
			result = f();
		}
		return result;
	}

	public TResult Ask<TResult>(int key)
	{
		// Forwards to the generic overload with the int key boxed, so it finds functions added by
		// either int or generic AddAnwser.
		return this.Ask<int, TResult>(key);
	}
}
