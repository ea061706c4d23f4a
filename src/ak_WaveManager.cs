/*
 * Runs a stage's waves one after another. Each wave sends the player to an action position, turns
 * them, activates the wave's spawn points and listens on DoodleLegion for the wave's win and lose
 * trigger strings. StartNextWave sets the player's targets through StartWave, then the startWave
 * coroutine switches the wave, moves and turns the player, shows any living boss, calls back,
 * applies the wave mode and starts a countdown parsed from the triggers. onWin either schedules
 * the next wave or completes the stage, and onLose fails it. currentWave is -1 until the first
 * wave starts. The shared "WaveTimer" writes elapsed whole seconds into
 * GameContext.wave_time_used. Waves are also converted to and from JSON here for ak_StageLoader.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LitJson;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity;

/// <summary>
/// Configuration of a single wave, set in the inspector or built by ak_WaveManager.Generate.
/// </summary>
[System.Serializable]
public class Wave
{
    public WaveMode Mode;
    public Transform ActionPosition;
    public Transform FacingDirection;//inspector set by hand, use points location by default
    public ak_EnemySpawnPoint[] SpawnPoints;

    public ak_ItemManager ItemManager;
    /// <summary>
    /// Entries can be null when the JSON held a null for that index.
    /// </summary>
    public Transform[] DefendingPoints;

    public string WaveDesc;

    /// <summary>
    /// Trigger strings handed to DoodleLegion; Generate makes them empty when missing. A
    /// "wave_time_used" followed by a number also sets the countdown, and a win trigger containing
    /// "time" makes IsLastShot return false.
    /// </summary>
    public string win_trigger;
    public string lose_trigger;
}

public class ak_WaveManager : MonoBehaviour
{
    public const string DEAD_FAIL_DESC = "You Are Dead!";
    public const string TIMEUP_DESC = "Time's Up!";

    public Transform StageStartPosition;
    public Wave[] Waves;
    public float MaxZoomLevel = 2.5f;

    /// <summary>
    /// Index into Waves of the wave in play; -1 means no wave has started, and GetCurrentWave must
    /// not be called in that state.
    /// </summary>
    private int currentWave = -1;
    /// <summary>
    /// Index of the last wave, set in Start; it is -1 when Waves is empty.
    /// </summary>
    private int maxWave;
    private GameObject player;
    private ak_PlayerMoveController playerMoveController;
    /// <summary>
    /// Index into the current wave's SpawnPoints that the turn button cycles through; reset to 0 on
    /// every wave change.
    /// </summary>
    private int facingPointIdx;

    [SerializeField]
    private bool DebugMode;
    [SerializeField]
    private int StartIndex;

    // 倒计时
    private ak_Timer timer;

    private static System.Action io;
    
    private void Awake()
    {
        // Requires an object tagged "Player" with an ak_PlayerMoveController, or the next line
        // throws.
        this.player = GameObject.FindGameObjectWithTag("Player");
        this.playerMoveController = player.GetComponent<ak_PlayerMoveController>();

        this.timer = SingletonScript<TimerManager>.Instance.GetTimer("WaveTimer");
        // A targetTime of -1 marks "no countdown"; onLose checks targetTime > 0 before reporting a
        // time-up.
        this.timer.targetTime = -1;
        this.timer.onTimerEvent += OnTimerEvent;
    }

    void Start()
    {
        maxWave = Waves.Length - 1;
        currentWave = -1;

        // Debug start: the wave before StartIndex is treated as already current. For example,
        // StartIndex 2 sets currentWave to 1, so the next StartNextWave starts wave 2, and the
        // player starts at wave 1's action position.
        if (DebugMode && StartIndex > 0 )
        {
            currentWave = StartIndex - 1;
            // This is the same Transform as that wave's ActionPosition, so the rotation set below
            // also rotates that action point.
            StageStartPosition = Waves[currentWave].ActionPosition;

            // Uses Unity's implicit bool conversion on a Transform, which is false for null or
            // destroyed objects.
            if( StageStartPosition != null
                && Waves[StartIndex].ActionPosition
                ) {
                
            // Points the start transform from the previous wave's action point toward the starting
            // wave's one.
            Vector3 dir = Waves[StartIndex].ActionPosition.position - StageStartPosition.position;
            Quaternion rotation = Quaternion.LookRotation(dir);
            StageStartPosition.rotation = rotation;

        } }
    }

    private void OnDestroy() {
        // The timer is a named instance from TimerManager, so it is stopped, reset and unhooked
        // here rather than destroyed.
        this.timer.Stop();
        this.timer.currentTime = -1;
        this.timer.onTimerEvent -= OnTimerEvent;
        ak_EventManager.Instance.Unregister<ak_EnemyDeath>(OnEnemyDeath);
        // Only unhooks the triggers once a wave has started, because GetCurrentWave with index -1
        // would throw.
        if (currentWave >= 0) {
            this.StopCurrentTriggerListening();
        }
    }

    //focus telescopview while loaded
    public void WakeUp()
    {
        // The death listener is registered here, not in Awake, and is paired with the Unregister
        // call in OnDestroy.
        ak_EventManager.Instance.Register<ak_EnemyDeath>(OnEnemyDeath);
        SingletonScript<ak_InGameManager>.Instance.GetComponent<ak_TelescopeView>().ZoomLevel = MaxZoomLevel;
    }

    //
    //==================== Wave Query ====================
    //
    public int CurrentWaveIndex()
    {
        return currentWave;
    }

    public Wave GetCurrentWave()
    {
        // Throws when currentWave is -1, that is, before the first wave has started.
        return Waves[currentWave];
    }

    public Wave GetNextWave()
    {
        // Returns null at the last wave, which StartWave uses to do nothing.
        if (currentWave == maxWave)
            return null;
        return Waves[currentWave + 1];
    }

    /// <summary>
    /// The checks run in order: a VIP target always counts as the last shot; otherwise only the
    /// last wave qualifies, a win trigger containing "time" excludes it, and finally it must be the
    /// only enemy counted as alive.
    /// </summary>
    public bool IsLastShot(ak_Enemy target)
    {
        //target vip
        if (this.isVipTarget(target))
            return true;

        //not last wave
        if (!IsLastWave())
            return false;
        //time limit wave
        if (this.GetCurrentWave().win_trigger.Contains("time"))
            return false;

        //character count reach
        return this.isLastTarget(target);
    }

    public bool isVipTarget(ak_Enemy target)
    {
        String char_tag = target.SpawnItemConfig.char_tag;
        // Only the exact tags "vip" and "TMP_TAG" qualify; a null char_tag throws.
        return char_tag.Equals("vip") || char_tag.Equals("TMP_TAG");
    }

    public bool isLastTarget(ak_Enemy target)
    {
        // Only an exact count of 1 counts, so the 999 returned for non-Default spawn points never
        // makes a last target.
        if (this.getEnemyAliveCount() == 1)
            return true;
        else
            return false;
    }

    public bool IsLastWave()
    {
        return currentWave == maxWave;
    }

    /// <summary>
    /// Counts living enemies across the current wave that are neither vehicles nor of entity type
    /// "Friend". If any spawn point is not in Default mode, it returns 999 instead. For example, a
    /// point with two living and one dead enemy plus a point with one living Friend gives 2.
    /// </summary>
    public int getEnemyAliveCount()
    {
        int aliveCount = 0;
        Wave current = GetCurrentWave();

        for (int i = 0; i < current.SpawnPoints.Length; ++i)
        {
            if (current.SpawnPoints[i].Mode != SpawnMode.Default)
            {
                return 999;
            }
            for (int j = 0; j < current.SpawnPoints[i].Enemys.Length; ++j)
            {
                ak_Enemy enemy = current.SpawnPoints[i].Enemys[j];
                if (!enemy.IsDead() && !(enemy is ak_Vehicle) && !enemy.SpawnItemConfig.entity_type.Equals("Friend"))
                {
                    ++aliveCount;
                }
            }
        }

        return aliveCount;
    }

    /// <summary>
    /// Any non-Default spawn point makes this return true at once, without counting.
    /// </summary>
    public bool IsFriendAllAlive()
    {
        // If there are no friends, friendCount == aliveCount == 0, so the result is true.
        int friendCount = 0;
        int aliveCount = 0;

        Wave current = GetCurrentWave();

        for (int i = 0; i < current.SpawnPoints.Length; ++i)
        {
            if (current.SpawnPoints[i].Mode != SpawnMode.Default)
            {
                return true;
            }
            for (int j = 0; j < current.SpawnPoints[i].Enemys.Length; ++j)
            {
                ak_Enemy enemy = current.SpawnPoints[i].Enemys[j];
                if (!(enemy is ak_Vehicle) && enemy.SpawnItemConfig.entity_type.Equals("Friend"))
                {
                    friendCount++;
                    if (!enemy.IsDead())
                    {
                        aliveCount++;
                    }
                }
            }
        }

        // True only when no counted friend has died; for example, 3 friends with 2 alive gives
        // false.
        return friendCount == aliveCount;
    }

    /// <summary>
    /// The same walk as getEnemyAliveCount, but it counts only living non-vehicle Friends, with the
    /// same 999 for non-Default points.
    /// </summary>
    public int getFriendAliveCount()
    {
        int aliveCount = 0;
        Wave current = GetCurrentWave();

        for (int i = 0; i < current.SpawnPoints.Length; ++i)
        {
            if (current.SpawnPoints[i].Mode != SpawnMode.Default)
            {
                return 999;
            }
            for (int j = 0; j < current.SpawnPoints[i].Enemys.Length; ++j)
            {
                ak_Enemy enemy = current.SpawnPoints[i].Enemys[j];
                if (!enemy.IsDead() && !(enemy is ak_Vehicle) && enemy.SpawnItemConfig.entity_type.Equals("Friend"))
                {
                    ++aliveCount;
                }
            }
        }

        return aliveCount;
    }

    //
    //==================== Wave Start ====================
    //
    public void StartNextWave(System.Action action)
    {
        // The description is cleared first, so at the last wave it stays empty and the action is
        // never called.
        SingletonScript<ak_PlayingUIManager>.Instance.SetWaveDescText(string.Empty);
        if (currentWave < maxWave)
        {
            SingletonScript<ak_PlayingUIManager>.Instance.SetWaveDescText(GetNextWave().WaveDesc);
            SingletonScript<ak_InGameManager>.Instance.WaitingForPlay();
            // The callback is wrapped so that a null action is simply skipped at the end of
            // startWave.
            StartWave(currentWave + 1, () =>
            {
                if (action != null)
                {
                    action();
                }
            });
            // StartCoroutine has already run startWave up to its first yield, so changeToWave has
            // set currentWave to the new wave before this release.
            SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().ForceRelease();
        }
    }

    private void StartWave(int index, System.Action action)
    {
        // Uses the wave after currentWave rather than index, so callers must pass currentWave + 1,
        // as StartNextWave does.
        Wave nextWave = GetNextWave();
        if (nextWave != null)
        {
            // The player's targets are set before the coroutine, which later reads
            // playerMoveController.FacingDirection for its turn.
            playerMoveController.SetAimPoint(null);
            playerMoveController.SetActionPoint(nextWave.ActionPosition);
            playerMoveController.SetFacingDirection(nextWave.FacingDirection);//set facingDirection
            playerMoveController.SetDefendingPoints(nextWave.DefendingPoints);

            StartCoroutine(startWave(index, action));
        }
    }

    //actual start 
    private IEnumerator startWave(int index, System.Action action)
    {
        // The reticle stays hidden until the move, the turn and any boss interlude have finished.
        SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().SetRecticleActive(false);
        // Switches currentWave first, so every GetCurrentWave below refers to the new wave.
        changeToWave(index);
        //camera reset
        IEnumerator resetCamera = playerMoveController.ResetCamera();
        // Runs the nested enumerator inside this coroutine and yields whatever it yields, so Unity
        // still honours its waits; the same pattern is used for the turn and the mode handling.
        while (resetCamera.MoveNext())
            yield return resetCamera.Current;
        //move to action position 
        playerMoveController.NormalMove(GetCurrentWave().ActionPosition.position);
        //wait for move ending 
        while (playerMoveController.IsMoving())
        {
            // wait
            yield return null;
        }
        //turning to facing directoin
        IEnumerator turning = playerMoveController.TurningC(playerMoveController.FacingDirection);
        // After this turn, the move above has already finished, because the loop in between polls
        // IsMoving once per frame.
        while (turning.MoveNext())
            yield return turning.Current;

        //show boss on wave start (asides boss wave)
        ak_Enemy boss = SingletonScript<ak_InGameManager>.Instance.GetBoss();
        // A living boss triggers an interlude in which the camera shows it; the wait happens only
        // when a main camera exists.
        if (boss != null && !boss.IsDead())
        {
            SingletonScript<ak_InGameManager>.Instance.OnInterlude();
            Camera cam = SingletonScript<ak_InGameManager>.Instance.GetMainCamera();
            if (cam != null)
            {
                cam.GetComponent<ak_CameraController>().ShowBoss(boss.AimPoint);
                // 等待
                while (SingletonScript<ak_InGameManager>.Instance.IsOnInterlude())
                {
                    yield return null;
                }
            }
        }

        SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().SetRecticleActive(true);

        // The caller's action runs after the reticle is back on but before mode handling, the
        // countdown and the tutorial.
        if (action != null)
        {
            action();
        }
        // Sets the description again, since StartNextWave set it before the move.
        SingletonScript<ak_PlayingUIManager>.Instance.SetWaveDescText(GetCurrentWave().WaveDesc);

        //handle mode
        IEnumerator handleWaveMode = handleWaveModeC(GetCurrentWave().Mode);
        // For Snipe waves this includes the zoom and the focus on a target, so the countdown after
        // it starts only once they finish.
        while (handleWaveMode.MoveNext())
            yield return handleWaveMode.Current;

        //count down
        setCountDown();

        //move tutorial
        this.handleTutorial(index);
    }

    private void handleTutorial(int index)
    {
        // Stage "RC0_shoot_01" starts a tutorial only on waves 0 and 2, while the other three
        // listed stages start theirs on every wave start.
        if (SingletonScript<ak_StageLoader>.Instance.StageId.Equals("RC0_shoot_01") && index == 0)
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<GameplayDrag>();
        }
        else if (SingletonScript<ak_StageLoader>.Instance.StageId.Equals("RC0_shoot_01") && index == 2)
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<GameplayRpg>();
        }
        else if (SingletonScript<ak_StageLoader>.Instance.StageId.Equals("RC1_explo_01"))
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<GameplayExplo>();
        }
        else if (SingletonScript<ak_StageLoader>.Instance.StageId.Equals("RC1_car_01"))
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<GameplayBreathing>();
        }
        else if (SingletonScript<ak_StageLoader>.Instance.StageId.Equals("RC7_slient_04"))
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<GameplaySilentKill>(); 
        }
    }

    private void changeToWave(int index)
    {
        //unload last wave 
        if (currentWave != -1)
        {
            // Runs while currentWave still points at the old wave, so the hide and the
            // StopListening calls target that wave's objects and triggers.
            hideWave(currentWave);
            DoodleLegion.Instance.StopListening(this.GetCurrentWave().win_trigger, onWin);
            DoodleLegion.Instance.StopListening(this.GetCurrentWave().lose_trigger, onLose);
            // The elapsed time and the timer are reset per wave, so a new countdown starts from
            // zero.
            GameContext.Instance.wave_time_used = 0;
            this.timer.Stop();
        }
        //set current wave status
        this.facingPointIdx = 0;//force to first

        // Counts only SpawnOnContact points; for example, a Twoway wave with two such points shows
        // the turn button, and one with a single such point does not.
        int realPointCount = 0;
        for (int i = 0; i < Waves[index].SpawnPoints.Length; i++)
        {
            if (Waves[index].SpawnPoints[i].SpawnType == SpawnType.SpawnOnContact)
                ++realPointCount;
        }
        bool isShowTurnBtn = Waves[index].Mode == WaveMode.Twoway && realPointCount > 1;
        SingletonScript<ak_PlayingUIManager>.Instance.ShowTurnButton(isShowTurnBtn);

        for (int i = 0; i < Waves[index].SpawnPoints.Length; i++)
        {
            // Every spawn point of the wave is activated and started, whatever its SpawnType.
            Waves[index].SpawnPoints[i].gameObject.active = true;
            Waves[index].SpawnPoints[i].enabled = true;
            Waves[index].SpawnPoints[i].Init();
            Waves[index].SpawnPoints[i].StartSpawn();
        }
        // Set after spawning has started and before the listeners below, which then register the
        // new wave's triggers.
        currentWave = index;

        DoodleLegion.Instance.StartListening(this.GetCurrentWave().win_trigger, onWin);
        DoodleLegion.Instance.StartListening(this.GetCurrentWave().lose_trigger, onLose);
    }

    //======== Wave Game Logic ==========
    //
    private void onWin(String key, params object[] messages)
    {
        // Before the last wave, a win holds play, then starts the next wave after 0.3 seconds and
        // resumes play once it is in place.
        if (this.currentWave < maxWave)
        {
            SingletonScript<ak_InGameManager>.Instance.WaitingForPlay();
            SingletonScript<Handler>.Instance.HandleDelay(
                 (Handler.Message message) =>
                 {
                     this.StartNextWave(() =>
                     {
                         SingletonScript<ak_InGameManager>.Instance.SetPlaying();
                     });
                 }, 0.3f);
        }
        else
        {
            // On the last wave, a win counts only while playing or during the last-shot effect;
            // otherwise it is ignored and the listeners stay in place.
            if (!SingletonScript<ak_InGameManager>.Instance.IsPlaying() && SingletonScript<ak_InGameManager>.Instance.playingState != ak_PlayingStateEnum.LastShootEffecting)
            {
                return;
            }
            DoodleLegion.Instance.StopListening(this.GetCurrentWave().win_trigger, this.onWin);
            DoodleLegion.Instance.StopListening(this.GetCurrentWave().lose_trigger, this.onLose);
            SingletonScript<ak_InGameManager>.Instance.OnStageComplete();
        }
    }

    private void onLose(String key, params object[] messages)
    {
        // Losses outside the playing state are ignored.
        if (!SingletonScript<ak_InGameManager>.Instance.IsPlaying())
        {
            return;
        }
        String reason = string.Empty;
        // Reports a time-up only when a countdown was set. For example, a targetTime of 60.01 and
        // 60 seconds used gives 60 >= 60, so the reason is TIMEUP_DESC; otherwise the reason stays
        // empty.
        if (this.timer.targetTime > 0 && GameContext.Instance.wave_time_used >= (int)this.timer.targetTime)
        {
            reason = TIMEUP_DESC;
        }
        Debug.Log("lose game on wave" + this.currentWave);
        DoodleLegion.Instance.StopListening(this.GetCurrentWave().win_trigger, this.onWin);
        DoodleLegion.Instance.StopListening(this.GetCurrentWave().lose_trigger, this.onLose);
        SingletonScript<ak_InGameManager>.Instance.OnStageFailed(reason);
    }

    public void StopCurrentTriggerListening()
    {
        DoodleLegion.Instance.StopListening(this.GetCurrentWave().win_trigger, this.onWin);
        DoodleLegion.Instance.StopListening(this.GetCurrentWave().lose_trigger, this.onLose);
    }

    //======== Count Down ==========
    //
    private void setCountDown()
    {
        String winTrigger = this.GetCurrentWave().win_trigger;
        String loseTrigger = this.GetCurrentWave().lose_trigger;
        int countDownTime = -1;
        // The win trigger's time takes priority; the lose trigger is tried only when the win
        // trigger has none.
        countDownTime = getTimeFromTrigger(winTrigger);
        if (countDownTime == -1)
        {
            countDownTime = getTimeFromTrigger(loseTrigger);
        }
        // Shows the placeholder first; OnTimerEvent replaces it while a countdown runs.
        SingletonScript<ak_PlayingUIManager>.Instance.ShowGameLeftTime("-- : --");
        if (countDownTime != -1)
        {
            timer.Stop();
            // For example, "wave_time_used>=60" starts the timer at 60.01, whose whole seconds,
            // 60, match the trigger.
            timer.Start((float)countDownTime + 0.01f);
        }
    }

    /// <summary>
    /// Reads the first integer after the first "wave_time_used" in the trigger, or returns -1 when
    /// that name is absent.
    /// </summary>
    private int getTimeFromTrigger(String trigger)
    {
        int time = -1;

        int strStart = trigger.IndexOf("wave_time_used");
        if (strStart == -1)
        {
            return -1;
        }
        // Skips the 14 characters of "wave_time_used".
        strStart += 14;
        //try match number
        int numStart = -1;
        int numLen = 0;
        int j = strStart;
        // Skips any operator or spaces up to the first digit.
        for (; j < trigger.Length && !Char.IsNumber(trigger[j]); j++)
        {
        }
        numStart = j;
        // Collects the run of digits; for example, "wave_time_used >= 45" gives "45", so the
        // result is 45.
        for (; j < trigger.Length && Char.IsNumber(trigger[j]); j++)
        {
            numLen++;
        }

        string numStr = trigger.Substring(numStart, numLen);
        time = int.Parse(numStr);
        
        return time;
    }

    //======== Wave Class Logic ==========
    //
    private IEnumerator handleWaveModeC(WaveMode mode)
    {
        //handle snipe
        playerMoveController.nav.updateRotation = true;     //normal turning 
        // Rotation updating is switched back on for every wave, and only Withdraw switches it off
        // again.
        if (mode == WaveMode.Snipe)
        {
            SingletonScript<ak_InGameManager>.Instance.OnInterlude();
            SingletonScript<ak_InGameManager>.Instance.GetComponent<ak_TelescopeView>().Zoom(true, false);
            // The player is held in an interlude for 0.8 seconds while the telescope zooms in.
            yield return new WaitForSeconds(0.8f);
            SingletonScript<ak_InGameManager>.Instance.SetPlaying();
            playerMoveController.ResetPlayerRotate();

            IEnumerator findNextSnipe = findSnipeTargetC();
            while (findNextSnipe.MoveNext())
                yield return findNextSnipe.Current;
        }
        else if (mode == WaveMode.Withdraw)
        {
            playerMoveController.nav.updateRotation = false;    //disable player fixed turning
        }

        yield return null;
    }

    //find out which is the current 
    public bool IsFacingPoint(ak_EnemySpawnPoint point)
    {
        ak_EnemySpawnPoint[] points = GetCurrentWave().SpawnPoints;
        // An empty wave has no facing point, which also keeps the index below from going out of
        // range.
        if (points.Length == 0)
            return false;
        return point == points[facingPointIdx];
    }

    public void TurnToNextPoint()
    {
        // Started by name so that the by-name StopCoroutine can cancel a turn still running before
        // a new one begins.
        StopCoroutine("quickTurningC");
        StartCoroutine("quickTurningC");
    }

    private IEnumerator quickTurningC()
    {
        Wave current = GetCurrentWave();
        // Wraps around over all spawn points; with 3 points, index 2 goes back to 0.
        facingPointIdx = (facingPointIdx == current.SpawnPoints.Length - 1) ? 0 : facingPointIdx + 1;
        playerMoveController.ResetPlayerRotate();
        IEnumerator turning = playerMoveController.FixedYTurningC(current.SpawnPoints[facingPointIdx].transform, 8);
        while (turning.MoveNext())
            yield return turning.Current;
    }

    private IEnumerator findSnipeTargetC()
    {
        Wave current = GetCurrentWave();
        //find one target to focus
        List<ak_Enemy> enemies = GetWaveEnemies(current);
        // Picks the first active, living enemy in spawn-point order.
        ak_Enemy target = null;
        for (int i = 0; i < enemies.Count; ++i)
        {
            if (enemies[i].gameObject.active && !enemies[i].IsDead())
            {
                target = enemies[i];
                break;
            }
        }
        //snipe focus only aliveCount > 1
        if (target != null)
        {
            // The focus point is the target's position moved by a random offset of up to one unit.
            Vector3 randomFactor = UnityEngine.Random.insideUnitSphere;
            Vector3 direction = target.transform.position + randomFactor;
            IEnumerator finding = findingC(direction);
            while (finding.MoveNext())
                yield return finding.Current;
        }
        yield return null;
    }

    private IEnumerator findingC(Vector3 direction)
    {
        // Play is paused for the duration of the focus and resumed afterwards.
        SingletonScript<ak_InGameManager>.Instance.OnInterlude();
        IEnumerator focus = playerMoveController.SnipeFocusC(direction);
        while (focus.MoveNext())
            yield return focus.Current;
        SingletonScript<ak_InGameManager>.Instance.SetPlaying();
    }

    public List<ak_Enemy> GetCurrentWaveEnemies()
    {
        return GetWaveEnemies(GetCurrentWave());
    }

    /// <summary>
    /// Flattens every spawn point's enemies in order, including dead ones.
    /// </summary>
    public List<ak_Enemy> GetWaveEnemies(Wave wave)
    {
        List<ak_Enemy> enemies = new List<ak_Enemy>();
        for (int sIdx = 0; sIdx < wave.SpawnPoints.Length; ++sIdx)
        {
            ak_EnemySpawnPoint point = wave.SpawnPoints[sIdx];
            for (int eIdx = 0; eIdx < point.Enemys.Length; ++eIdx)
            {
                enemies.Add(point.Enemys[eIdx]);
            }
        }
        return enemies;
    }

    public void HideCurrentWave()
    {
        this.hideWave(currentWave);
    }

    // 先把所有物体 disable 
    private void hideWave(int index)
    {
        //避免出错, 在第一次切换关卡的时候
        if (index < 0 || index > this.maxWave)
            return;

        // The item list is read through the wave each time, so the loop and the bound refer to the
        // same list.
        ak_ItemManager itemManager = Waves[index].ItemManager;
        if (itemManager != null)
        {
            var items = itemManager.Items;

            for (int i = 0; i < items.Count; ++i)
            {
                var item = Waves[index].ItemManager.Items[i];
                item.gameObject.SetActiveRecursively(false);
            }
        }

        for (int p = 0; p < Waves[index].SpawnPoints.Length; ++p)
        {
            var point = Waves[index].SpawnPoints[p];
            for (int e = 0; e < point.Enemys.Length; ++e)
            {
                // Only living enemies are deactivated; dead ones are left as they are.
                if (!point.Enemys[e].IsDead())
                    point.Enemys[e].gameObject.SetActiveRecursively(false);
            }
        }
    }

    //======== Wave Timer ==========
    //
    private void OnTimerEvent(ak_Timer.TimerEvent timerEvent)
    {
        switch (timerEvent)
        {
            case ak_Timer.TimerEvent.OnUpdate:
                // Shows seconds and hundredths left; for example, 47.5 seconds left shows "47:50
                // s".
                if (timer.isRunning)
                {
                    float secondsLeft = (timer.targetTime - timer.currentTime);
                    int wholeSeconds = (int)secondsLeft;
                    string timeText = string.Format("{0:D2}:{1:D2}", wholeSeconds, (int)(100 * (secondsLeft - wholeSeconds)));
                    SingletonScript<ak_PlayingUIManager>.Instance.ShowGameLeftTime(string.Format("{0} s", timeText));
                }
                // Stores whole elapsed seconds on every update, which the triggers and onLose
                // compare against.
                GameContext.Instance.wave_time_used = (int)timer.currentTime;
                break;
            case ak_Timer.TimerEvent.OnTimeUp:
                // Snaps the elapsed time to the target's whole seconds at time-up; for example,
                // 60.01 gives 60, so a ">= 60" trigger can fire even if the last update was
                // truncated to 59.
                if (GameContext.Instance.wave_time_used != (int)timer.targetTime)
                {
                    GameContext.Instance.wave_time_used = (int)timer.targetTime;
                }
                SingletonScript<ak_PlayingUIManager>.Instance.ShowGameLeftTime("-- : --");
                break;

            default:
                break;
        }
    }

    //======== Wave Logic Listener ==========
    //
    public void OnEnemyDeath(ak_EnemyDeath death)
    {
        // In Snipe waves each death restarts the target search by name, so the view refocuses on
        // the next living enemy.
        if (GetCurrentWave().Mode == WaveMode.Snipe)
        {
            //find next target
            StopCoroutine("findSnipeTargetC");
            StartCoroutine("findSnipeTargetC");
        }
    }

    //
    //==================== Json FileParser ====================
    //
    public static JsonData Wave2JsonData(Wave wave)
    {
        JsonData waveData = new JsonData();

        // The mode is stored as its integer value, which Generate casts back.
        waveData["wave_mode"] = (int)wave.Mode;
        // ActionPosition is required; FacingDirection and ItemManager are written only when set.
        waveData["action_position"] = new JsonData(new ak_Vector3(wave.ActionPosition.position).ToString());
        if (wave.FacingDirection != null)
        {
            waveData["facing_direction"] = new JsonData(new ak_Vector3(wave.FacingDirection.position).ToString());
        }

        if (wave.ItemManager != null)
        {
            waveData["items"] = wave.ItemManager.Items2String();
        }

        // Spawn points are keyed "0" to n-1, the layout Generate reads back.
        waveData["points"] = new JsonData();
        for (int pointIndex = 0; pointIndex < wave.SpawnPoints.Length; ++pointIndex)
        {
            waveData["points"][pointIndex.ToString()] = wave.SpawnPoints[pointIndex].ExportEventsAsJsonData();
        }

        if (wave.DefendingPoints == null || wave.DefendingPoints.Length == 0)
        {
            // No defending points are stored as null, while null entries inside the list are kept
            // so indices line up when loading.
            waveData["defending_points"] = null;
        }
        else
        {
            waveData["defending_points"] = new JsonData();
            for (int defendingIdx = 0; defendingIdx < wave.DefendingPoints.Length; ++defendingIdx)
            {
                if (wave.DefendingPoints[defendingIdx] == null)
                {
                    waveData["defending_points"][defendingIdx.ToString()] = null;
                }
                else
                {
                    waveData["defending_points"][defendingIdx.ToString()] = new JsonData(new ak_Vector3(wave.DefendingPoints[defendingIdx].position).ToString());
                }
            }
        }
        
        waveData["wave_desc"] = wave.WaveDesc;
        waveData["win_trigger"] = wave.win_trigger;
        waveData["lose_trigger"] = wave.lose_trigger;
        
        return waveData;
    }

    /// <summary>
    /// Rebuilds a Wave from the layout Wave2JsonData writes. Action and facing points go under
    /// playerRoute, while items and spawn points go under parent. action_position and points are
    /// required, and every other key is optional.
    /// </summary>
    public Wave Generate(JsonData data, GameObject playerRoute, Transform parent)
    {
        Wave wave = new Wave();

        GameObject point = new GameObject("ationPoint");
        point.transform.parent = playerRoute.transform;
        point.transform.position = new ak_Vector3(data["action_position"].ToString()).ToVector3();
        wave.ActionPosition = point.transform;

        if (data.Keys.Contains("wave_mode") && data["wave_mode"] != null)
        {
            // When absent, Mode keeps the enum's default value.
            wave.Mode = (WaveMode)int.Parse(data["wave_mode"].ToString());
        }

        if (data.Keys.Contains("facing_direction") && data["facing_direction"] != null)
        {
            GameObject facing = new GameObject("facingDir");
            facing.transform.parent = playerRoute.transform;
            facing.transform.position = new ak_Vector3(data["facing_direction"].ToString()).ToVector3();
            wave.FacingDirection = facing.transform;
        }

        if (data.Keys.Contains("items") && data["items"] != null)
        {
            // Items are a comma-separated list of ids; each id is generated even when its config
            // is missing, and the error is logged after the attempt.
            string[] items = data["items"].ToString().Split(',');
            GameObject itemObj = new GameObject("ItemManager", typeof(ak_ItemManager));
            itemObj.transform.parent = parent;
            wave.ItemManager = itemObj.GetComponent<ak_ItemManager>();
            wave.ItemManager.Items = new List<ak_Item>();
            for (int i = 0; i < items.Length; ++i)
            {
                SpawnItemConfig spawnItemInfo = ak_GameData.Instance.GetSpawnItemInfo(items[i]);
                wave.ItemManager.Items.Add(ak_Item.Generate(spawnItemInfo, i, itemObj.transform));
                if (spawnItemInfo == null)
                {
                    Debug.LogError("SpawnItemConfig is null, id : " + items[i]);
                }
            }
        }

        wave.SpawnPoints = new ak_EnemySpawnPoint[data["points"].Count];
        for (int k = 0; k < data["points"].Count; k++)
            wave.SpawnPoints[k] = ak_EnemySpawnPoint.Generate(data["points"][k.ToString()], parent).GetComponent<ak_EnemySpawnPoint>();

        if (data.Keys.Contains("defending_points") && data["defending_points"] != null)
        {
            wave.DefendingPoints = new Transform[data["defending_points"].Count];
            GameObject defendingPoints = new GameObject("DefendingPoints");
            // The defending points are placed beside PlayerRoute rather than inside it.
            defendingPoints.transform.parent = playerRoute.transform.parent; //mixin to StageLevel
            for (int i = 0; i < data["defending_points"].Count; ++i)
            {
                // A null entry leaves a null slot at that index in DefendingPoints.
                if (data["defending_points"][i.ToString()] != null)
                {
                    point = new GameObject("defendingPoint" + i.ToString());
                    point.transform.parent = defendingPoints.transform;
                    point.transform.position = new ak_Vector3(data["defending_points"][i.ToString()].ToString()).ToVector3();
                    wave.DefendingPoints[i] = point.transform;
                }
            }
        }

        wave.WaveDesc = string.Empty;
        // Empty strings by default keep the later IndexOf and Contains calls on the triggers from
        // hitting null.
        wave.win_trigger = wave.lose_trigger = string.Empty;

        if (data.Keys.Contains("wave_desc") && data["wave_desc"] != null)
        {
            wave.WaveDesc = data["wave_desc"].ToString();
        }

        if (data.Keys.Contains("win_trigger") && data["win_trigger"] != null)
        {
            wave.win_trigger = data["win_trigger"].ToString();
        }

        if (data.Keys.Contains("lose_trigger") && data["lose_trigger"] != null)
        {
            wave.lose_trigger = data["lose_trigger"].ToString();
        }

        return wave;
    }
}
