/*
 * Runs one stage as a scene singleton. Awake reads the current stage config for carried arrows,
 * arrow upgrades, skill and enemy parameters. Init, or the frame-spread coroutine initC, then
 * loads the stage, collects bows under the player's bow camera, gathers every spawned enemy into
 * one list, selects arrow 0, and starts the first wave and the timer. Input code asks CanShoot,
 * CanDragCamera and CanUseSkill, which read playingState and the running tutorial. OnStageComplete
 * and OnStageFailed set a terminal state, then after 0.8 seconds freeze time and open the result
 * UI; OnDestroy restores the time scale.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Excel;
using jalriNor.Unity.Scenes;

/// <summary>
/// Stage play state held in playingState. Only Playing makes IsPlaying return true, and the
/// stage-end handlers check Completed and Failed so that each result is applied once.
/// </summary>
public enum ak_PlayingStateEnum
{
    /// <summary>
    /// Set by Awake through WaitingForPlay; shooting, dragging and skills are refused here unless
    /// the matching tutorial is running.
    /// </summary>
    Waiting,
    Playing,
    /// <summary>
    /// Entered from both OnPause and OnInterlude, but only OnPause also sets Time.timeScale to 0.
    /// </summary>
    Paused,
    Completed,
    Failed,
    LastShootEffecting,
}


/// <summary>
/// Game state manager
/// </summary>
public class ak_InGameManager : SingletonScript<ak_InGameManager>  {

    /// <summary>
    /// Play state
    /// </summary>
    [HideInInspector]
    public ak_PlayingStateEnum playingState;
    
    /// <summary>
    /// Found by the Player tag in Awake. Init and many checks call GetComponent on it, so the scene
    /// needs a tagged player carrying ak_Player.
    /// </summary>
    [HideInInspector]
    public GameObject player;

    /// <summary>
    /// Wave manager
    /// </summary>
    public ak_WaveManager WaveManager;

    /// <summary>
    /// Current enemy
    /// </summary>
    public ak_Enemy CurrentEnemy;
    /// <summary>
    /// Filled by initEnemys from every wave's spawn points and by AddEnemy. All enemy queries below
    /// scan this list, which can hold duplicates and inactive or dead entries.
    /// </summary>
    public List<ak_Enemy> enemies;
    
    /// <summary>
    /// List of bow
    /// </summary>
    public List<ak_ShootStrategy> BowList;

    /// <summary>
    /// Replaced in Awake with the equipped bow's upgrade data.
    /// </summary>
    public UpgradeConfig BowUpgrade;
    
    /// <summary>
    /// Current bow
    /// </summary>
    private GameObject CurrentBow;
    /// <summary>
    /// Kept in step with CurrentBow by SetCurrentBow; CanShoot and FindEnemy read it.
    /// </summary>
    private ak_ShootStrategy CurrentShootStrategy;
    
    /// <summary>
    /// List of arrow info
    /// </summary>
    public List<ak_ArrowInfo> ArrowList;
    
    /// <summary>
    /// Current arrow index
    /// </summary>
    public int CurrenArrowIndex;
    
    /// <summary>
    /// Current arrow type
    /// </summary>
    public ArrowType CurrentArrowType;

    /// <summary>
    /// Built in Awake from NormalShot plus one entry per carried arrow type.
    /// </summary>
    public Dictionary<ArrowType, UpgradeConfig> ArrowUpgrades;

    /// <summary>
    /// Arrow type numbers carried into the stage; setArrowProperty casts them to ArrowType.
    /// </summary>
    public List<int> CurrentArrowList;

    /// <summary>
    /// Current skill
    /// <para>A skill will change initial property of the bow when the stage is started</para>
    /// </summary>
    public ak_SkillInfo CurrentSkill;

    /// <summary>
    /// Timer
    /// </summary>
    public ak_Timer timer;

    public bool UseSpecialArrow;

    [HideInInspector]
    public bool EditMode;

    /// <summary>
    /// Last star number in this stage, it should be overrided when show result
    /// </summary>
    public int LastStarNum;
    /// <summary>
    /// Init seeds both star fields from the config's star_completed.
    /// </summary>
    public int TmpStarNum;

    /// <summary>
    /// Callback delegate when initializing has been done
    /// </summary>
    [HideInInspector]
    public Action DidInitDoneCallback;
    
    /// <summary>
    /// Taken from the scene parameter in Init; on low-end devices it is replaced by a fixed special
    /// stage id.
    /// </summary>
    public string CurrentStageId = string.Empty;
   
    /// <summary>
    /// Static, so it survives scene reloads. initC clears it at its start and sets it only after
    /// every step has finished, while Init leaves it untouched.
    /// </summary>
    public static bool inited = false;  
    
    private int killFoundCount;

    /// <summary>
    /// Shot counters behind GetHitRate and GetHeadShootCount, zeroed in Start.
    /// </summary>
    private int totalShootCount;
    private int hitShootCount;
    private int headShootCount;
    
    private EnemyParament enemyPropertys;
    public EnemyParament EnemyPropertys
    {
        get { return enemyPropertys; }
        set { enemyPropertys = value; }
    }

    public override void Awake()
    {
        base.Awake();
        player = GameObject.FindGameObjectWithTag("Player");

        // Order matters here: SetCarriedArrows must fill CurrentArrowList before setArrowProperty
        // iterates it.
        SetCarriedArrows();
        
        setArrowProperty();
        
        setSkillInfo();

        // The stage id is expected as five characters followed by a number, so "stage12" gives 12
        // and loads enemy_level_12. An id with a non-numeric tail makes int.Parse throw.
        var stage = SingletonScript<ak_Global>.Instance.CurrentStageId;
        var stageid = int.Parse(stage.Substring(5));
        var enemyPropertyId = string.Format("enemy_level_{0}", stageid);
        EnemyPropertys = ak_GameData.Instance.GetEnemyParament(enemyPropertyId);

        BowUpgrade = ak_GameData.Instance.GetEquipedBowUpgrade();
        // Applies the equipped bow's texture to the bow controller under the player's bow camera.
        ak_WeaponUpgradeState.SetBowTex(ak_GameData.Instance.GetEquipedBowInfo(), player.GetComponent<ak_Player>().BowCamera.BowController.transform);
        // Starts in Waiting so that input checks fail until a wave calls SetPlaying.
        WaitingForPlay();
        timer = SingletonScript<TimerManager>.Instance.GetTimer("GamePlay");
        // Subscribed here and removed in OnDestroy; the handler mirrors the timer into
        // GameContext.
        timer.onTimerEvent += OnTimerEvent;
    }

    void Start()
    {
        UseSpecialArrow = false;
        killFoundCount = 0;
        // Zeroes the shot counters before the new stage counts any shot.
        totalShootCount = hitShootCount = 0;
        headShootCount = 0;
    }

    void Update()
    {
        // Copies elapsed time, truncated to int, into GameContext every frame; the timer's
        // OnUpdate handler writes the same value.
        if (timer != null)
        {
            GameContext.Instance.og_time_used = (int)timer.currentTime;
        }
    }

    void OnDestroy()
    {
        // Stops the shared GamePlay timer, marks it with -1, and unsubscribes. The time scale goes
        // back to 1 because stage end and pause leave Time.timeScale at 0, and the next scene
        // would otherwise start frozen.
        timer.Stop();
        timer.currentTime = -1;
        timer.onTimerEvent -= OnTimerEvent;
        Time.timeScale = 1f;        
    }

    private void setSkillInfo()
    {
        // Parses StageConfig.skill as "type" or "type_second". For example, "2_5" gives type 2
        // with 5, and a lone "3" gives type 3 with 999. Without a stage config, the Defend skill
        // with 999 is used.
        StageConfig stage = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
        if (null == stage)
        {
            CurrentSkill = new ak_SkillInfo(SkillType.Defend, 999);
            return;
        }

        var skills = stage.skill.Split('_');
        if (1 == skills.Length)
        {
            // A single token is read as a float before the cast, so "3" becomes 3.0 and then type
            // 3. An empty skill string gives one empty token, and float.Parse throws on it.
            CurrentSkill = new ak_SkillInfo((SkillType)float.Parse(skills[0]), 999);
        }

        if (skills.Length >= 2)
        {
            CurrentSkill = new ak_SkillInfo((SkillType)(int.Parse(skills[0])), int.Parse(skills[1]));
        }
    }

    public void SetCarriedArrows()
    {
        // Reads StageConfig.arrow_types as a comma list of type numbers, so "2,4" gives [2, 4].
        // Without a config the list defaults to 1 and 3. Every item must parse as an int, and an
        // empty item throws.
        StageConfig stage = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
        if (null == stage)
        {
            CurrentArrowList = new List<int> { 1, 3 };
            return;
        }

        CurrentArrowList = new List<int>();
        var arrowTypes = stage.arrow_types.Split(',');
        for (int i = 0; i < arrowTypes.Length; i++)
        {
            CurrentArrowList.Add(int.Parse(arrowTypes[i]));
        }
    }
    
    private void setArrowProperty()
    {        
        // Dictionary.Add throws on a repeated key, so CurrentArrowList must not repeat a type or
        // contain NormalShot's value.
        ArrowUpgrades = new Dictionary<ArrowType, UpgradeConfig>();
        ArrowUpgrades.Add(ArrowType.NormalShot, ak_GameData.Instance.GetArrowUpgrade(ArrowType.NormalShot));

        for (int i = 0; i < CurrentArrowList.Count; i++)
        {
            ArrowType type = (ArrowType)CurrentArrowList[i];
            ArrowUpgrades.Add(type, ak_GameData.Instance.GetArrowUpgrade(type));
        }
    }
    
    /// <summary>
    /// Synchronous stage setup that needs Awake to have found the player and the timer. If the
    /// stage loader yields no WaveManager, it logs and returns early, leaving the state Waiting and
    /// the timer stopped.
    /// </summary>
    public void Init()
    {
        ak_NGUIManager.Instance.GetState<ak_PlayingState>();        
       
        // Instantiates the arrow factory and object pool prefabs before any bow is initialised.
        loadArrowFactoryAndObjectPool();

        var param = SceneManager.Instance.GetSceneParam(SceneManager.Instance.GetCurrentSceneName());
        MySceneParam stageParam = param as MySceneParam;
        if (stageParam != null)
        {
            CurrentStageId = stageParam.StageId;
            // Low-end devices always load the fixed special stage, whatever id was requested.
            if (!SysInfoManager.IsSysLevelHighOrMid)
            {
				CurrentStageId = "RC1_special_01";
            }            
			
            // The loader needs StageId set before its Init runs, and its WaveManager is read only
            // afterwards.
            SingletonScript<ak_StageLoader>.Instance.StageId = CurrentStageId;
            SingletonScript<ak_StageLoader>.Instance.Init();
            WaveManager = SingletonScript<ak_StageLoader>.Instance.WaveManager;
        }

        if (WaveManager == null)
        {
            Debug.LogError("Stage init failed, waveManager is null");
            return;
        }

        player.GetComponent<ak_Player>().Init();

        player.GetComponent<ak_Player>().InitPosition(WaveManager.StageStartPosition);
        ArrowList = ak_Singleton<ak_GlobalConfig>.Instance().ArrowList;
        // Play starts with the first configured arrow; an empty ArrowList throws here.
        CurrentArrowType = (ArrowType)ak_Singleton<ak_GlobalConfig>.Instance().ArrowList[0].type;

        BowList = new List<ak_ShootStrategy>();
        Transform bowCameraTrans = player.GetComponent<ak_Player>().BowCamera.transform;
        // Bows are the direct children of the bow camera's first child. Only those with
        // ak_ShootStrategy are kept, in hierarchy order, so BowList index i pairs with ArrowList
        // index i in SwitchToArrowAt.
        Transform bowParent = bowCameraTrans.GetChild(0);//Bow;
        Transform t = null;
        for (int i = 0; i < bowParent.childCount; i++)
        {
            t = bowParent.GetChild(i);
            if (t.GetComponent<ak_ShootStrategy>() != null)
            {
                BowList.Add(t.GetComponent<ak_ShootStrategy>());
            }
        }

        CurrentEnemy = null;

        // Must follow the WaveManager assignment, since initEnemys walks its waves.
        initEnemys();

        StageConfig currConfig = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
        if (currConfig != null)
        {
            LastStarNum = currConfig.star_completed;
            TmpStarNum = currConfig.star_completed;

            // The tutorial start is logged only for an uncleared stage1.
            if ("stage1".Equals(currConfig.id) && !currConfig.StageCleared())
            {
                 Singleton<FlurryLogger>.Instance.Tutorial_Start();
            }
            Singleton<FlurryLogger>.Instance.Level_Begin(currConfig.id);
        }
        GameContext.Instance.OgReset();

        // Selects arrow and bow 0 before play, so CurrentBow is set for CanShoot and OnPause.
        SwitchToArrowAt(0);
      
        // StartPlaying begins a 0.5 second coroutine, so the WakeUp below runs in the same frame,
        // before the first wave starts.
        StartPlaying();

        WaveManager.WakeUp();

        // The timer's handler only records elapsed time and does nothing on time-up.
        timer.Start(3000f);

        // The callback fires last, after play and the timer have started.
        if (DidInitDoneCallback != null)
        {
            DidInitDoneCallback();
        }
    }

    IEnumerator initC()
    {
        // Coroutine form of Init that spreads the work over several frames, with extra 0.3 and 0.5
        // second waits on low-end devices, and sets inited when done. It sends no analytics
        // events, and on a missing WaveManager it stops with inited still false.
        inited = false;
        if (!SysInfoManager.IsSysLevelHighOrMid)
        {
            yield return new WaitForSeconds(0.3f);
        }
        
        yield return null;
        
        loadArrowFactoryAndObjectPool();

        yield return null;

        if (!SysInfoManager.IsSysLevelHighOrMid)
        {
            yield return new WaitForSeconds(0.3f);
        }

        var param = SceneManager.Instance.GetSceneParam(SceneManager.Instance.GetCurrentSceneName());
        MySceneParam stageParam = param as MySceneParam;
        if (stageParam != null)
        {
            CurrentStageId = stageParam.StageId;
            if (!SysInfoManager.IsSysLevelHighOrMid)
            {
                CurrentStageId = "RC1_Special_01";
            }           
	
            SingletonScript<ak_StageLoader>.Instance.StageId = CurrentStageId;
            SingletonScript<ak_StageLoader>.Instance.Init();
            WaveManager = SingletonScript<ak_StageLoader>.Instance.WaveManager;
        }

        if (!SysInfoManager.IsSysLevelHighOrMid)
        {
            yield return new WaitForSeconds(0.5f);
        }

        yield return null;
        
        ak_NGUIManager.Instance.GetState<ak_PlayingState>();

        if (WaveManager == null)
        {
            Debug.LogError("Stage init failed, waveManager is null");
            yield break;
        }

        player.GetComponent<ak_Player>().Init();
        
        if (WaveManager != null)
        {
            player.GetComponent<ak_Player>().InitPosition(WaveManager.StageStartPosition);
        }
        
        ArrowList = ak_Singleton<ak_GlobalConfig>.Instance().ArrowList;
        CurrentArrowType = (ArrowType)ak_Singleton<ak_GlobalConfig>.Instance().ArrowList[0].type;

        BowList = new List<ak_ShootStrategy>();
        Transform bowCameraTrans = player.GetComponent<ak_Player>().BowCamera.transform;
        Transform bowParent = bowCameraTrans.GetChild(0);//Bow;
        Transform t = null;
        for (int i = 0; i < bowParent.childCount; i++)
        {
            t = bowParent.GetChild(i);
            if (t.GetComponent<ak_ShootStrategy>() != null)
            {
                BowList.Add(t.GetComponent<ak_ShootStrategy>());
            }
        }

        yield return null;

        CurrentEnemy = null;

        initEnemys();

        yield return null;

        StageConfig currConfig = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
        if (currConfig != null)
        {
            LastStarNum = currConfig.star_completed;
            TmpStarNum = currConfig.star_completed;
        }
        GameContext.Instance.OgReset();

        SwitchToArrowAt(0);

        StartPlaying();
		if (WaveManager != null)
		{
			WaveManager.WakeUp();
		}

        timer.Start(3000f);

        if (DidInitDoneCallback != null)
        {
            DidInitDoneCallback();
        }
        
        inited = true;
    }

    private void loadArrowFactoryAndObjectPool()
    {
        // Each call creates new instances of the ArrowFactory and ObjectPool prefabs.
        ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/ArrowFactory");
        ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/ObjectPool");
    }

    IEnumerator StartC()
    {
        // Runs GameInit, waits one frame, then starts play.
        GameInit();
        yield return null;
        StartPlaying();
        yield return null;
    }

    /// <summary>
    /// Game initializing
    /// </summary>
    public void GameInit()
    {
        // OnLoaded runs synchronously at the end of ak_SceneBlockManager.Init, which places the
        // player there. WaveManager must already be set, or the lambda throws.
        SingletonScript<ak_SceneBlockManager>.Instance.OnLoaded = () =>
        {
            // init player position
            player.GetComponent<ak_Player>().InitPosition(WaveManager.StageStartPosition);
        };
        
        SingletonScript<ak_SceneBlockManager>.Instance.Init();
    }

    /// <summary>
    /// Get the main camera for aiming and shooting
    /// </summary>
    /// <returns></returns>
    public Camera GetMainCamera()
    {
        // Falls back to the player's move-controller camera when no camera is tagged MainCamera.
        Camera cam = Camera.main;
        if (cam == null)
        {
            cam = player.GetComponent<ak_PlayerMoveController>().mainCamera;
        }

        return cam;
    }

    /// <summary>
    /// Init enemy list
    /// </summary>
    private void initEnemys()
    {
        if (WaveManager == null)
        {
            return;
        }
        
        // Flattens waves, then spawn points, then their enemies into enemies in that order.
        // Enemies added later through AddEnemy are appended after these.
        for (int i = 0; i < WaveManager.Waves.Length; i++)
        {
            Wave wave = WaveManager.Waves[i];

            for (int j = 0; j < wave.SpawnPoints.Length; j++)
            {
                ak_EnemySpawnPoint spawnPoint = wave.SpawnPoints[j];

                for (int k = 0; k < spawnPoint.Enemys.Length; k++)
                {
                    ak_Enemy e = spawnPoint.Enemys[k];
                    AddEnemy(e);
                }
            }
            
        }
    }

    /// <summary>
    /// Add enemy in the list
    /// </summary>
    /// <param name="enemy"></param>
    public void AddEnemy(ak_Enemy enemy)
    {
        // The list is created lazily, and nothing here rejects duplicates or null.
        if (enemies == null)
        {
            enemies = new List<ak_Enemy>();
        }
        enemies.Add(enemy);
    }

    /// <summary>
    /// Remove enemy from the list
    /// </summary>
    /// <param name="enemy"></param>
    public void RemoveAnemy(ak_Enemy enemy)
    {
        // Removes the first matching entry; a missing enemy is ignored.
        enemies.Remove(enemy);
    }

    /// <summary>
    /// Find the enemy to attack and set UI status
    /// </summary>
    /// <param name="isFound"></param>
    /// <param name="enemy"></param>
    public void FindEnemy(bool isFound, ak_Enemy enemy)
    {
        // Updates the current bow's reticle, then records the target. A false isFound clears
        // CurrentEnemy whatever enemy was passed.
        if (CurrentShootStrategy != null && CurrentShootStrategy.reticle != null)
        {
            CurrentShootStrategy.reticle.FindEnemy(isFound);
        }

        CurrentEnemy = isFound ? enemy : null;
    }
        
    public Transform GetEnemyById(string id)
    {
        // An empty id resolves to the player, so callers can target the player by leaving the id
        // blank.
        if (string.IsNullOrEmpty(id))
        {
            return player.transform;
        }
        return GetEntityById(id);
    }

	public Transform GetEntityById(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		
        // Linear scan that returns the first enemy whose spawn config id matches, or null.
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].SpawnItemConfig.id.Equals(id))
            {
				return enemies[i].transform;
            }
        }
		return null;
	}

	public List <GameObject> GetTargets(int num)
	{
		// Collects active, in-view, living, non-vehicle enemies that are not Friend entities, then
		// drops random entries until at most num remain. With 5 candidates and num 2, three random
		// removals leave two, in their original relative order. A num of 0 or less returns an
		// empty list.
		List <GameObject> ret = new List<GameObject>();
		for(int i = 0; i< enemies.Count ; i ++)
		{
			ak_Enemy enemy = enemies[i];
			if(enemy.gameObject.active && enemy.IsInView() && !(enemy is ak_Vehicle) &&
				enemy.SpawnItemConfig.entity_type != "Friend" && !enemy.IsDead())
			{
				ret.Add(enemy.gameObject);
			}
		}

		while(ret.Count > num)
		{
			int idx = UnityEngine.Random.Range(0, ret.Count);
			ret.RemoveAt(idx);
		}
		return ret;
	}

    /// <summary>
    /// Get the current Boss
    /// </summary>
    /// <returns></returns>
    public ak_Enemy GetBoss()
    {
        // Scans from the end, so the most recently added active boss wins; null entries are
        // skipped.
        for (int i = enemies.Count-1 ;  i >= 0  ;  i-- ) 
        {
            if(enemies[i]!=null && enemies[i].gameObject.active && enemies[i].EnemyType == EnemyType.Boss)
            {
                return enemies[i];
            }
        }
        return null;
    }

    public List<ak_Enemy> GetAllEnimies()
    {
        // Returns the live list itself, so a caller's changes affect every query here.
        return enemies;
    }

    public List<ak_Enemy> GetEnemiesInRange(Vector3 center, float range)
    {
        List<ak_Enemy> resultList = new List<ak_Enemy>();

        // Compares squared distances to avoid a square root. A range of 10 gives 100, and an enemy
        // offset by (6, 8, 0) has 36 + 64 = 100 and is included, since the test is inclusive.
        // Friends are not filtered out, and results come in reverse list order.
        float sqrDist = range * range;

        for (int i = enemies.Count-1; i >= 0;i-- )
        {
            ak_Enemy enemy = enemies[i];
            Vector3 diff = enemy.transform.position - center;

            bool inRange = Vector3.SqrMagnitude(diff) <= sqrDist;
            
            if (enemy.gameObject.active && !enemy.IsDead() && inRange)
            {
                resultList.Add(enemy);
            }            
        }

        return resultList;
    }

    /// <summary>
    /// Get the friends who in the agreed range
    /// </summary>
    /// <param name="center"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    public List<ak_Enemy> GetFriendsInRange(Vector3 center, float range)
    {
        List<ak_Enemy> resultList = new List<ak_Enemy>();

        float sqrDist = range * range;

		for (int i = enemies.Count-1; i >= 0;i-- )
        {
            ak_Enemy enemy = enemies[i];            
            Vector3 diff = enemy.transform.position - center;

            bool inRange = Vector3.SqrMagnitude(diff) <= sqrDist;
            
            // Same test as GetEnemiesInRange, keeping only entities whose type is exactly Friend.
            if (enemy.gameObject.active && !enemy.IsDead() && enemy.SpawnItemConfig.entity_type.Equals("Friend") && inRange)
            {
                resultList.Add(enemy);
            }            
        }

        return resultList;
    }
    
    /// <summary>
    /// Switch arrow to index
    /// </summary>
    /// <param name="index"></param>
    public void SwitchToArrowAt(int index)
    {
        // index must be valid in ArrowList and, for the bow to change, in BowList. An out-of-range
        // bow index makes SetCurrentBow keep the previous bow.
        CurrenArrowIndex = index;
        CurrentArrowType = (ArrowType)ArrowList[index].type;

        ak_ShootStrategy shootStrategy;
        // The outgoing bow cancels any draw, hides its reticle and moves its arrow to the hand
        // before the new bow takes over.
        if (CurrentBow != null)
        {
            shootStrategy = CurrentBow.GetComponent<ak_ShootStrategy>();
            shootStrategy.StopPrepare();
            shootStrategy.SetRecticleActive(false);
            shootStrategy.BindArrowToHand();
        }

        SetCurrentBow(index);
        // The bow and its children are activated before Init, and then the arrow is bound to the
        // string, ready to draw.
        CurrentBow.SetActiveRecursively(true);

        shootStrategy = CurrentBow.GetComponent<ak_ShootStrategy>();
        shootStrategy.SetRecticleActive(true);
        shootStrategy.Init();
        shootStrategy.BindArrowToString();
    }

    public void ForceSwitchArrow()
    {
        //if we're Preparing, need to break them
        StopCoroutine("forceSwitchArrowC");
        // StopCoroutine by name cancels a pending run started by name, so repeated calls do not
        // stack; the body runs at once up to its yield.
        StartCoroutine("forceSwitchArrowC");
    }

    private IEnumerator forceSwitchArrowC()
    {
        // Same steps as SwitchToArrowAt(0), but it ends with Prepare so the new bow starts drawing
        // at once.
        CurrenArrowIndex = 0;
        CurrentArrowType = (ArrowType)ArrowList[0].type;

        ak_ShootStrategy shootStrategy;
        if (CurrentBow != null)
        {
            shootStrategy = CurrentBow.GetComponent<ak_ShootStrategy>();
            shootStrategy.StopPrepare();
            shootStrategy.SetRecticleActive(false);
            shootStrategy.BindArrowToHand();
        }

        SetCurrentBow(0);
        CurrentBow.SetActiveRecursively(true);

        shootStrategy = CurrentBow.GetComponent<ak_ShootStrategy>();
        shootStrategy.SetRecticleActive(true);
        shootStrategy.Init();
        shootStrategy.BindArrowToString();
        shootStrategy.Prepare();
        yield return null;
    }

    /// <summary>
    /// Set current bow
    /// </summary>
    /// <param name="index"></param>
    public void SetCurrentBow(int index)
    {
        // Out-of-range indexes are ignored, leaving CurrentBow unchanged.
        if (index < 0 || (index >= BowList.Count))
        {
            return;
        }

        SetCurrentBow(BowList[index].gameObject);
    }

    /// <summary>
    /// Set current bow by game object
    /// </summary>
    /// <param name="bow"></param>
    public void SetCurrentBow(GameObject bow)
    {
        CurrentBow = bow;
        // The bow object must carry ak_ShootStrategy. Preparing is cleared so that a stale draw
        // flag does not block CanShoot.
        CurrentShootStrategy = bow.GetComponent<ak_ShootStrategy>();
        CurrentShootStrategy.Preparing = false;
    }
    
    public GameObject GetCurrentBow()
    {
        return CurrentBow;
    }
    public ak_ShootStrategy GetCurrentShootStrategy()
    {
        return CurrentShootStrategy;
    }

    public bool CanDragCamera()
    {
        // While Waiting, dragging is allowed only during the drag tutorial; otherwise only in
        // Playing.
        if (playingState == ak_PlayingStateEnum.Waiting)
        {
            if (SingletonScript<AkTutorialManager>.Instance.IsRunning()
                && SingletonScript<AkTutorialManager>.Instance.CurrentTutorial is GameplayDrag)
            {
                return true;
            }
        }

        if (!IsPlaying())
        {
            return false;
        }

        return true;
    }

    public bool CanShoot()
    {
        // The shoot tutorials may fire while Waiting or Paused. Otherwise a shot needs Playing, a
        // player who is not defending, arrows left, and no draw already in progress.
        if (playingState == ak_PlayingStateEnum.Waiting || playingState == ak_PlayingStateEnum.Paused)
        {
            if (SingletonScript<AkTutorialManager>.Instance.IsRunning())
            {
                if (SingletonScript<AkTutorialManager>.Instance.CurrentTutorial is GameplayShoot ||
                    SingletonScript<AkTutorialManager>.Instance.CurrentTutorial is GameplayExploShoot)
                {
                    return true;
                }
            }
        }

        if (!IsPlaying())
        {
            return false;
        }

        if (player.GetComponent<ak_Player>().IsDefending())
        {
            return false;
        }
        
        if (!HaveEnoughCurrentArrow())
        {
            return false;
        }

        if (CurrentShootStrategy.Preparing) //Have prepared for shoot
        {
            return false;
        }

        return true;
    }

    public bool CanUseSkill()
    {
        // Skill use follows the same rule, with the RPG tutorial as the exception.
        if (playingState == ak_PlayingStateEnum.Waiting)
        {
            if (SingletonScript<AkTutorialManager>.Instance.IsRunning()
                && SingletonScript<AkTutorialManager>.Instance.CurrentTutorial is GameplayRpg)
            {
                return true;
            }
        }

        if (!IsPlaying())
        {
            return false;
        }

        return true;
    }

    public void AddShootCount()
    {
        totalShootCount++;
    }

    public void AddHitShootCount()
    {
        hitShootCount++;
    }

    public void AddHeadShootCount()
    {
        headShootCount++;
    }
    
    public int GetHeadShootCount()
    {
        return headShootCount;
    }

    public float GetHitRate()
    {
        
        // Percentage of counted shots that hit, so 3 hits in 4 shots gives 75. The 1.0f factor
        // forces float division, and zero shots returns 0 instead of dividing by zero.
        return (totalShootCount == 0) ? 0 : 100 * ((1.0f * hitShootCount) / totalShootCount);
    }

    public int GetTotalShootCount()
    {
        return totalShootCount;
    }

    public bool HaveEnoughCurrentArrow()
    {
        // Returns true in every case, so the arrow check in CanShoot never refuses a shot.
        return true;
    }

    public void GetArrowWithType(ArrowType type, int num)
    {
        // Adds num to each ArrowList entry of the given type and posts an item-update event.
        // int.MaxValue marks an unlimited entry, which stops the scan and is left unchanged.
        for(int i =0;i<ArrowList.Count;i++)
        {
            if(ArrowList[i].type == (int)type)
            {
                if(ArrowList[i].num == int.MaxValue)
                {
                    break;
                }
                
                ArrowList[i].num += num;
                ak_EventManager.Instance.Post<ak_UpdateItemEvent>( new ak_UpdateItemEvent((int)type));
            }
        }
    }

    /// <summary>
    /// Decrease current arrow number
    /// </summary>
    public void DecreaseCurrentArrowNum()
    {
        // Spends one arrow of the current type.
        DecreaseCurrentArrowNum(1);
    }

    public void DecreaseCurrentArrowNum(int num)
    {
        // Same rule as GetArrowWithType, applied to CurrentArrowType. Unlimited entries stay
        // untouched, and counts are not clamped at zero.
        for(int i = 0;i<ArrowList.Count;i++)
        {
            if (ArrowList[i].type == (int) CurrentArrowType)
            {
                if (ArrowList[i].num == int.MaxValue)
                {
                    break;
                }
                ArrowList[i].num -= num;
                ak_EventManager.Instance.Post<ak_UpdateItemEvent>(new ak_UpdateItemEvent((int)CurrentArrowType));
            }
        }
    }

    public bool IsPlaying()
    {
        return playingState == ak_PlayingStateEnum.Playing;
    }

    public void WaitingForPlay()
    {
        playingState = ak_PlayingStateEnum.Waiting;
    }
    
    public void SetPlaying()
    {
        playingState = ak_PlayingStateEnum.Playing;
    }

    /// <summary>
    /// Start playing
    /// </summary>
    public void StartPlaying()
    {        
        // Restores normal time first, since pause and stage end set it to 0.
        Time.timeScale = 1;

        // Without waves the stage starts at once: Playing, arrow 0, and each enemy's AI woken,
        // preferring ak_AutoCharacterAIBase over ak_TriggeredAI.
        if (WaveManager == null)
        {
            SetPlaying();
            SwitchToArrowAt(0);
            
            foreach (ak_Enemy enemy in enemies)
            {
                if (enemy.GetComponent<ak_AutoCharacterAIBase>() != null)
                {
                    enemy.GetComponent<ak_AutoCharacterAIBase>().WakeUp();
                }
                else if (enemy.GetComponent<ak_TriggeredAI>() != null)
                {
                    enemy.GetComponent<ak_TriggeredAI>().WakeUp();
                }
            }
        }
        else
        {
            // With waves, Playing is set only when the first wave's callback fires.
            StartCoroutine(startPlaying());
        }
    }

    private IEnumerator startPlaying()
    {
        // WaitForSeconds uses scaled time, so this delay stalls while timeScale is 0.
        yield return new WaitForSeconds(0.5f);
        WaveManager.StartNextWave(() =>
                                      {
                                          SetPlaying();
                                      });
    }

    /// <summary>
    /// Called back when timer received an event
    /// </summary>
    /// <param name="timerEvent"></param>
    private void OnTimerEvent(ak_Timer.TimerEvent timerEvent)
    {
        switch (timerEvent)
        {
            case ak_Timer.TimerEvent.OnUpdate:
            {
                GameContext.Instance.og_time_used = (int)timer.currentTime;
                break;
            }
            case ak_Timer.TimerEvent.OnTimeUp:
                {
                    // Time-up has no effect on the stage.
                    break;
                }

        }
    }

    public void OnInterlude()
    {
        // Blocks the input checks without touching Time.timeScale, unlike OnPause.
        playingState = ak_PlayingStateEnum.Paused;
    }

    public bool IsOnInterlude()
    {
        return (playingState == ak_PlayingStateEnum.Paused);
    }

    /// <summary>
    /// Call when the stage is complete, save game process and unlcok reward
    /// </summary>
    public void OnStageComplete()
    {
        // Completed is set before the delayed UI, so repeated calls and a later OnStageFailed
        // return early.
        if (playingState == ak_PlayingStateEnum.Completed)
        {
            Debug.Log("Already complete");
            return;
        }

        playingState = ak_PlayingStateEnum.Completed;

        // After 0.8 seconds, time is frozen, the complete screen opens, effects stop and the
        // victory sound plays.
        Handler.Instance.HandleDelay((message) =>
        {
			Time.timeScale = 0;
            bool isEnterComplete = true;
            Singleton<DoodleLegion>.Instance.UINext<ak_CompleteState>(isEnterComplete);
			SingletonScript<SoundManager>.Instance.StopAllEffect();
			SingletonScript<SoundManager>.Instance.PlayEffect("system_vector", false);

        }, 0.8f);

        //save the stage this play details 
        StageConfig curConfig = ak_Global.Instance.GetCurrStageConfig();
        if (curConfig != null)
        {
            // firstClear is read before any stage data is written in this method. It drives both
            // the mission achievement and the stage1 tutorial-end log.
            bool firstClear = !curConfig.StageCleared();
            if (firstClear)
            {
                Achievements.UpdateAchievementData(AchievementType.Mission, 1);
            }

            // Stars are computed once and used for both the rewards and the saved star count.
            int starNumber = curConfig.CalcStarNumber();
            curConfig.HanleRewards(starNumber);

            curConfig.UpdateStageStarNum(starNumber);

            LtoInfo ltoinfo = ak_GameData.Instance.GetLtoInfoByTrigger(curConfig.id);
            if (ltoinfo != null)
            {
                // The stage id is stored under TMP_MISSION before the offer triggered by this
                // stage is shown.
                GameContext.Instance.SetKvPref<string>("TMP_MISSION", curConfig.id);
                ltoinfo.Init();
                ltoinfo.Offer(true);
            }

            if ("stage1".Equals(curConfig.id) && firstClear)
            {
                Singleton<FlurryLogger>.Instance.Tutorial_End();
            }
            Singleton<FlurryLogger>.Instance.Level_Pass(curConfig.id);
        }
        else
        {
            Debug.LogError("Current stage config is Null");
        }
    }

    /// <summary>
    /// Call when current stage is failed
    /// </summary>
    public void OnStageFailed(string failDescription = "")
    {
        // A completed stage stays completed, even if the player dies during the result delay.
        if (playingState == ak_PlayingStateEnum.Failed || playingState == ak_PlayingStateEnum.Completed)
        {
            Debug.Log("Already failed");
            return;
        }

        StageConfig curConfig = ak_Global.Instance.GetCurrStageConfig();
        if (curConfig != null)
        {
            Singleton<FlurryLogger>.Instance.Level_Failed(curConfig.id);
        }
        
        // Set before the delayed UI so that a second failure call returns early.
        playingState = ak_PlayingStateEnum.Failed;

        Handler.Instance.HandleDelay((message) =>
        {
            Time.timeScale = 0;
            Debug.Log("ak_FailedState   " + Time.time );
            Singleton<DoodleLegion>.Instance.UINext<ak_FailedState>(failDescription);
            SingletonScript<SoundManager>.Instance.StopAllEffect();
            SingletonScript<SoundManager>.Instance.PlayEffect("system_lose", false);

        }, 0.8f);//delay 0.8s, because enemy bullet will be a false prompt
    }

    /// <summary>
    /// Called when pause, pause or resume game
    /// </summary>
    /// <param name="isPause"></param>
    public void OnPause(bool isPause)
    {
        // Resuming sets Playing whatever the state was before the pause, and releases the current
        // bow's draw. CurrentBow must already be set, as Init does through SwitchToArrowAt.
        if (isPause)
        {
            playingState = ak_PlayingStateEnum.Paused;
            Time.timeScale = 0;
        }
        else
        {
            playingState = ak_PlayingStateEnum.Playing;
            Time.timeScale = 1;
            CurrentBow.GetComponent<ak_ShootStrategy>().ForceRelease(false);
        }
    }
}
