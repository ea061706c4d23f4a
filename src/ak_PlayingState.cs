/*
 * Drives the in-game HUD panel. Init loads the panel, binds each carried special arrow to one of
 * two slot buttons, fetches the player, and registers event handlers, which Destroy unregisters.
 * Clicks switch arrows, fire the action skill or open the pause state. Events fly pickup icons to
 * buttons, refresh arrow counts, fill cooldown sprites, flash kill feedback and point side
 * indicators at off-screen enemies. Shared state ties these together: buttonDic maps an arrow type
 * to its button, and selectBtn records which button is highlighted. Reset and the handlers rely on
 * fields that Init sets.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Cs;

public class ak_PlayingState :ak_NGUIPanelState{
    /// <summary>
    /// Init fills this list in a fixed order: index 0 is the first special-arrow slot and index 1
    /// is the "gaming_specialArrow_icon2" slot. OnClick derives button indices from that same
    /// order.
    /// </summary>
    private List<Transform> arrowButtons=new List<Transform>();
    /// <summary>
    /// Built in Init from the carried arrow ids. GetArrowsEffect and onSkillCDUpdate index it
    /// directly, so asking for an arrow type that is not carried throws KeyNotFoundException.
    /// </summary>
    private Dictionary<ArrowType, Transform> buttonDic;
    /// <summary>
    /// Index into arrowButtons of the highlighted button, or -1 when none is highlighted.
    /// </summary>
    private int selectBtn = -1;
    private ak_Player player;
    private ak_PlayerMoveController playerMoveComtroller;
    Color selectColor = new Color(.6f,1,.6f);
    /// <summary>
    /// Resolved once, when the state object is constructed, not when Init runs.
    /// </summary>
    GameObject playerObj =  GameObject.FindGameObjectWithTag("Player");
    ak_TargetIndicator targetIndicatorLeft;
    ak_TargetIndicator targetIndicatorRight;
    public override void Init()
    {
        ak_NGUIPrefabHolder holder=new ak_NGUIPrefabHolder("PlayingPanel");
        AddHolder(holder);
        arrowButtons.Add(holder.GetComponent<Transform>("gaming_specialArrow_icon/gaming_di2"));
        arrowButtons.Add(holder.GetComponent<Transform>("gaming_specialArrow_icon2/gaming_di2"));
        // The Defend case and any other skill type keep "ack_icon". Only SlowMotion switches to
        // "breathing".
        string skillIconName="ack_icon";
        if (SingletonScript<ak_InGameManager>.Instance.CurrentSkill.type == SkillType.Defend)
        {
            skillIconName="ack_icon";
        }else if (SingletonScript<ak_InGameManager>.Instance.CurrentSkill.type == SkillType.SlowMotion)
        {
            skillIconName="breathing";
        }
        setButtonSprite(holder.GetComponent<UISprite>("gaming_ack/gaming_ack_icon"),skillIconName);
        List<int> currentArrowIds = SingletonScript<ak_InGameManager>.Instance.CurrentArrowList;
        buttonDic = new Dictionary<ArrowType, Transform>();
        // Each carried id is paired with the button of the same index. The list may therefore hold
        // at most two ids, and duplicate ids would make Dictionary.Add throw.
        for (int i = 0; i < currentArrowIds.Count; i++)
        {
            buttonDic.Add((ArrowType)currentArrowIds[i],arrowButtons[i]);
            arrowButtons[i].GetComponent<ak_ArrowButton>().Type = (ArrowType)currentArrowIds[i];
            // The button's parent is its slot. Find on "gaming_di2" returns the button itself, and
            // its sprite becomes the lit cooldown layer.
            UISprite icon = arrowButtons[i].parent.Find("gaming_specialArrow_icon").GetComponent<UISprite>();
            UISprite lightState = arrowButtons[i].parent.Find("gaming_di2").GetComponent<UISprite>();
            setButtonSprite(icon,string.Format("specialArrow{0}_icon",currentArrowIds[i]));
            setButtonSprite(lightState,string.Format("specialArrow{0}_icon2",currentArrowIds[i]));
            // Every slot starts with its selection indicator off.
            activeSkillButton(arrowButtons[i], false);
        }
        // Without a "Player"-tagged object, player and playerMoveComtroller stay null.
        // onTargetVisibleEvent checks for that case.
        if (playerObj!=null)
        {
            player = playerObj.GetComponent<ak_Player>();
            playerMoveComtroller = playerObj.GetComponent<ak_PlayerMoveController>();
            playerMoveComtroller.InitCameraConstraints();
        }
        targetIndicatorLeft = holder.GetComponent<ak_TargetIndicator> ("MainPanel/targetIndicator0");
        targetIndicatorRight = holder.GetComponent<ak_TargetIndicator> ("MainPanel/targetIndicator1");

        // Hands the wave and time labels to the UI manager, which updates them from then on.
        SingletonScript<ak_PlayingUIManager>.Instance.WaveDescLabel = holder.GetComponent<UILabel>("topPanel/gaming_top/gaming_mission/gaming_mission");
        SingletonScript<ak_PlayingUIManager>.Instance.LeftTimeLabel = holder.GetComponent<UILabel>("topPanel/gaming_top/gaming_timeleft/gaming_time");

        // Each handler registered here must also appear in Destroy, or the event manager keeps
        // calling this state after it is destroyed.
        ak_EventManager.Instance.Register<ak_GetItemEvent>(onGetItem);
        ak_EventManager.Instance.Register<ak_UpdateItemEvent>(onUpdateItem);
        ak_EventManager.Instance.Register<ak_EnemyDeath>(OnEnemyDeath);
        ak_EventManager.Instance.Register<ak_AfterShootEvent>(AfterShoot);
        ak_EventManager.Instance.Register<ak_SkillCDUpdate> (onSkillCDUpdate);
        ak_EventManager.Instance.Register<ak_TargetVisibleEvent> (onTargetVisibleEvent);
    }

    public override void Destroy()
    {
        base.Destroy();

        ak_EventManager.Instance.Unregister<ak_GetItemEvent>(onGetItem);
        ak_EventManager.Instance.Unregister<ak_UpdateItemEvent>(onUpdateItem);
        ak_EventManager.Instance.Unregister<ak_EnemyDeath>(OnEnemyDeath);
        ak_EventManager.Instance.Unregister<ak_AfterShootEvent>(AfterShoot);
        ak_EventManager.Instance.Unregister<ak_SkillCDUpdate> (onSkillCDUpdate);
        ak_EventManager.Instance.Unregister<ak_TargetVisibleEvent> (onTargetVisibleEvent);
    }
    
    /// <summary>
    /// Clicks are ignored unless this state is the top UI state, for example while the pause state
    /// covers it.
    /// </summary>
    public override void OnClick(GameObject go, object obj)
    {
        if (Singleton<DoodleLegion>.Instance.UICurrent () != this)
        {
            return;
        }

        switch(go.name)
        {
            case "gaming_ack_icon":
                useActionSkill();
                break;
            case "gaming_di2":
                // The slot is identified by the parent's name: "gaming_specialArrow_icon2" gives
                // 1, and anything else gives 0.
                int buttonIndex=0;
                if(go.transform.parent.name.Equals("gaming_specialArrow_icon2"))
                    buttonIndex=1;
                // The value is an arrow id, not a slot index. It indexes BowList and is compared
                // with the arrow currently in use.
                int selectArrowIndex = SingletonScript<ak_InGameManager>.Instance.CurrentArrowList[buttonIndex];
                int currenArrowIndex = SingletonScript<ak_InGameManager>.Instance.CurrenArrowIndex;
                if(!SingletonScript<ak_InGameManager>.Instance.BowList[selectArrowIndex].IsReady)
                {
                    Debug.Log(SingletonScript<ak_InGameManager>.Instance.BowList[selectArrowIndex].name+"is not ready");
                }
                else
                {
                    // Clicking the slot whose arrow is already active toggles back to arrow 0. For
                    // example, with carried ids [3,5] and arrow 5 in use, clicking slot 1 clears
                    // its highlight and switches to 0. Arrow 0 itself never toggles.
                    if (selectArrowIndex==currenArrowIndex && currenArrowIndex!=0)
                    {
                        activeSkillButton(arrowButtons[selectBtn],false);
                        SingletonScript<ak_InGameManager>.Instance.SwitchToArrowAt(0);
                        selectBtn=-1;
                    }
                    else
                    {
                        // Switching between two special arrows first clears the old slot's
                        // highlight.
                        if (selectBtn!=-1)
                        {
                            activeSkillButton(arrowButtons[selectBtn],false);
                        }
                        SingletonScript<ak_InGameManager>.Instance.SwitchToArrowAt(selectArrowIndex);
                        activeSkillButton(arrowButtons[buttonIndex],true);
                        selectBtn = buttonIndex;
                    }
                }
                break;

            case "TurnButton":
                SingletonScript<ak_InGameManager>.Instance.WaveManager.TurnToNextPoint ();
                break;

            case "ActButton":
                playerMoveComtroller.Defend();
                break;

            case "SettingBtn":
            case "gaming_setting":
                // Pausing is disabled on the first stage. Because the literal is upper-cased, the
                // chapter id must be "CHAPTER1", while the stage id is compared in lower case.
                if (SingletonScript<ak_Global>.Instance.CurrentChapterId == "chapter1".ToUpper() && SingletonScript<ak_Global>.Instance.CurrentStageId == "stage1") return;
                SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);
                Debug.Log("Current game stage: "+SingletonScript<ak_InGameManager>.Instance.playingState);
                if (SingletonScript<ak_InGameManager>.Instance.IsPlaying())
                {
                    SingletonScript<ak_InGameManager>.Instance.OnPause (true);
                    Singleton<DoodleLegion>.Instance.UINext<ak_PauseState>();
                }
                break;
            default:
                break;
         }
    }
    
    /// <summary>
    /// The stored value is written to the base but never read back here. While a game is playing
    /// the previous state is always the pause state, and otherwise it is null.
    /// </summary>
    public override IUIState LastState
    {
        set
        {
            base.LastState = value;
        }

        get
        {
            if(!SingletonScript<ak_InGameManager>.Instance.IsPlaying())
            {return null;}
            return SingletonScript<ak_NGUIManager>.Instance.GetState(typeof(ak_PauseState).Name);
        }
    }

    /// <summary>
    /// Does nothing when the manager refuses the skill or the skill type has no case below.
    /// </summary>
    private void useActionSkill(){
        if(!SingletonScript<ak_InGameManager>.Instance.CanUseSkill()) return;
        switch (SingletonScript<ak_InGameManager>.Instance.CurrentSkill.type) {
        case SkillType.Defend:
            playerMoveComtroller.Defend();
                break;
        case SkillType.SlowMotion:
            startSlowMotionSkill();
                break;
        }
    }
    
    /// <summary>
    /// A failed Use() leaves the count and time scale untouched. On success the count label
    /// refreshes, and the game drops to a tenth of normal speed.
    /// </summary>
    private void startSlowMotionSkill(){
        if(!SingletonScript<ak_InGameManager>.Instance.CurrentSkill.Use()) return;
        refreshSkillCount();
        Time.timeScale = 0.1f;
        ak_BreathingEffect breathingEffect = player.mainCamera.GetComponent<ak_BreathingEffect>();
        float duration = breathingEffect.Duration;
        breathingEffect.BreathingStart();
        // The delay is computed after the time scale has dropped, so an effect Duration of 3
        // passes 0.3. The callback restores normal speed, ends the skill and stops the camera
        // effect.
        SingletonScript<Handler>.Instance.HandleDelay(message=>{
            Time.timeScale=1;
            SingletonScript<ak_InGameManager>.Instance.CurrentSkill.SkillEnd();
            player.mainCamera.GetComponent<ak_BreathingEffect>().BreathingEnd();
        },  duration*Time.timeScale, false);
    }

    /// <summary>
    /// Selection is shown only by enabling the "indicator" sprite that sits beside the button under
    /// its slot.
    /// </summary>
    private void activeSkillButton(Transform btn,bool select){
        GetComponent<UISprite>(btn.parent.gameObject,"indicator").enabled=select;
    }

    /// <summary>
    /// The item's SubType is read as an arrow type. The arrows are granted through the callback
    /// handed to the flying icon, not directly here.
    /// </summary>
    private void onGetItem(ak_GetItemEvent e)
    {
        ak_ItemInfo itemInfo=e.info;
        GetArrowsEffect (e.pos, (ArrowType)itemInfo.SubType, ()=>{
            SingletonScript<ak_InGameManager>.Instance.GetArrowWithType((ArrowType)itemInfo.SubType,itemInfo.num);
        });
    }   
    
    private void onUpdateItem(ak_UpdateItemEvent e)
    {
        UpdateArrowNumWithType((ArrowType)e.id);
    }

    #region override
    /// <summary>
    /// The action-skill and special-arrow widgets are shown only on high or mid system levels.
    /// Tips, mission text, the lock icon and every reticle child are hidden. The target indicators
    /// come from Init, so Init must run first.
    /// </summary>
    public override void Reset(params object[] messages){        
        ak_NGUIPrefabHolder holder=GetHolderByName("PlayingPanel");
        holder.GetComponent<Transform>("gaming_ack").gameObject.SetActiveRecursively(SysInfoManager.IsSysLevelHighOrMid);
        holder.GetComponent<Transform>("gaming_specialArrow_icon").gameObject.SetActiveRecursively(SysInfoManager.IsSysLevelHighOrMid);
        holder.GetComponent<Transform>("gaming_specialArrow_icon2").gameObject.SetActiveRecursively(SysInfoManager.IsSysLevelHighOrMid);
        holder.GetComponent<Transform>("gaming_missiong_tip").gameObject.SetActiveRecursively(false);
        holder.GetComponent<Transform>("gaming_lock_icon").gameObject.SetActiveRecursively(false);
        holder.GetComponent<Transform>("topPanel/gaming_top/gaming_mission/gaming_mission").gameObject.SetActiveRecursively(false);
        holder.GetGameObject("gaming_tips").SetActiveRecursively(false);
        Transform skullObj=GetHolderByName("PlayingPanel").GetComponent<Transform>("ReticlePanel/skull");
        if (skullObj!=null)
        {
            skullObj.gameObject.SetActiveRecursively(false);
        }
        Transform reticlePanel = GetHolderByName("PlayingPanel").GetComponent<Transform>("ReticlePanel");
        for (int i = 0; i < reticlePanel.childCount; i++)
        {
            reticlePanel.GetChild(i).gameObject.SetActiveRecursively(false);
        }

        targetIndicatorLeft.gameObject.SetActiveRecursively (false);
        targetIndicatorRight.gameObject.SetActiveRecursively (false);

        refreshSkillCount();
    }
    
    private void refreshSkillCount(){
        // For example, a leftCount of 3 shows "x3".
        int skillCount = SingletonScript<ak_InGameManager>.Instance.CurrentSkill.leftCount;
        UILabel label= GetHolderByName("PlayingPanel").GetComponent<UILabel>("gaming_ack/gaming_ack_num");
        // An unlimited skill shows an empty label, with no "x" count.
        label.text = skillCount == ak_SkillInfo.UNLIMITED ? string.Empty : "x" + skillCount.ToString();
    }
    #endregion

    /// <summary>
    /// Converts the button's world position to screen pixels, then moves the origin to the screen
    /// centre. On a 1280x720 screen, a button at (1180,620) gives (540,260). Integer division drops
    /// the half pixel on odd sizes.
    /// </summary>
    public void GetArrowsEffect(Vector3 source, ArrowType type,Action action){
        // The target is the button Init bound to the arrow type, so the type must be a carried one.
        Vector3 targetPos = UICamera.currentCamera.WorldToScreenPoint(buttonDic[type].transform.position);
        Vector3 pos = targetPos-new Vector3(Screen.width/2,Screen.height/2,0);
        GetItemEffect(source,pos,action);
    }
    public void GetItemEffect(Vector3 source,Vector3 target,Action action)
    {
        // The cross product with -forward turns dir a quarter turn in the XY plane. Halving it
        // gives (-y/2, x/2, 0): a dir of (540,260,0) gives a control point of (-130,270,0). That
        // point is not offset by source.
        Vector3 dir = target - source;
        Vector3 controlPoint = Vector3.Cross(dir, -Vector3.forward) / 2;

        Transform parent= GetHolderByName("PlayingPanel").GetComponent<Transform>("EffectPanel");
        GameObject iconPrefab = SingletonScript<ak_PlayingUIManager>.Instance.ItemIcon;

        // The spawn position is overwritten: the icon is parented to EffectPanel and placed at
        // source before its curve starts.
        GameObject icon = UnityEngine.Object.Instantiate(iconPrefab,controlPoint,iconPrefab.transform.rotation) as GameObject;
        icon.transform.parent = parent;
        icon.transform.localPosition = source;
        // Passing the same control point twice bends the path with a single bulge. The action is
        // handed on to the move component together with the value 0.5.
        icon.GetComponent<ak_UIBezierMove>().Init(source, controlPoint, controlPoint, target , action, 0.5f);
    }
    
    /// <summary>
    /// Updates every slot bound to the type, reading the count from ArrowList at the type's integer
    /// value.
    /// </summary>
    public void UpdateArrowNumWithType(ArrowType type){
        for (int i = 0; i < arrowButtons.Count; i++) {
            if(arrowButtons[i].GetComponent<ak_ArrowButton> ().Type == type) {
                arrowButtons[i].GetComponent<ak_ArrowButton> ().SetArrowNum (SingletonScript<ak_InGameManager>.Instance.ArrowList [(int)type].num);
            }
        }
    }
    
    public void OnEnemyDeath(ak_EnemyDeath death)
    {
        // Only kills credited to the player trigger the skull effect.
        if (!death.KilledByPlayer) return;
        UISprite skull=GetHolderByName("PlayingPanel").GetComponent<UISprite>("ReticlePanel/skull");
        SingletonScript<ak_PlayingUIManager>.Instance.KillEffect(skull);
    }

    public void AfterShoot(ak_AfterShootEvent e){
        if (!e.Launched) return;
        int selectArrowIndex = SingletonScript<ak_InGameManager>.Instance.CurrenArrowIndex;
        // After a launched shot with a special arrow, the highlight is cleared. The arrow is not
        // switched back here.
        if (selectArrowIndex!=0 && selectBtn!=-1)
        {
            activeSkillButton(arrowButtons[selectBtn],false);
            selectBtn=-1;
        }
    }

    /// <summary>
    /// The dark layer shrinks as the lit layer grows. At a percent of 0.25, the dark layer shows
    /// 0.75 and the lit one 0.25.
    /// </summary>
    private void onSkillCDUpdate(ak_SkillCDUpdate e){
        UISprite di = buttonDic [e.arrowType].GetComponent<ak_ArrowButton> ().di;
        UISprite lightState = buttonDic [e.arrowType].GetComponent<ak_ArrowButton> ().lightState;

        if (!lightState.gameObject.active) {
            lightState.gameObject.SetActiveRecursively (true);
        }

        di.fillAmount = 1 - e.percent;
        lightState.fillAmount = e.percent;


        // Values of 1 or more, such as 1.2, are pinned to a fully lit button.
        if (e.percent >= 1) {
            di.fillAmount = 0;
            lightState.fillAmount = 1;
        }
    }

    private void onTargetVisibleEvent(ak_TargetVisibleEvent e){
        // Events that arrive before Init has set the indicators, or without a player, are dropped.
        // Dead targets are dropped too.
        if (targetIndicatorLeft == null || targetIndicatorRight == null || player == null)
            return;
        if (e.Target.IsDead ())
            return;

        if (e.Visible) {
            targetIndicatorLeft.gameObject.SetActiveRecursively(false);
            targetIndicatorRight.gameObject.SetActiveRecursively(false);
        } else {
            ak_Enemy target = e.Target;

            // y is zeroed after normalizing, so dir is no longer unit length. Only the sign of
            // side.y is used.
            Vector3 dir = (target.transform.position - player.transform.position).normalized;
            dir.y = 0;
            Vector3 forward = player.transform.forward;
            Vector3 side = Vector3.Cross(forward, dir);

            // Cross(forward, dir).y equals forward.z*dir.x - forward.x*dir.z. With forward (0,0,1)
            // and an enemy at dir (1,0,0), it is 1, so the right indicator shows. An enemy
            // straight ahead or behind gives 0 and hides both indicators.
            targetIndicatorLeft.gameObject.SetActiveRecursively (side.y < 0);
            targetIndicatorRight.gameObject.SetActiveRecursively (side.y > 0);
        }
        
    }
}
