/*
 * Builds an achievement screen with one clickable item per achievement from game data, placed in a
 * grid where the type picks the column and the order within that type picks the row. It also fills
 * a detail pane for the selected item and lets a finished, unclaimed achievement be claimed.
 * achievementDict, selected and currAchv are the state shared across the screen: items are created
 * once in Init, and Reset later refreshes them and picks a selection. A claim marks the
 * achievement, grants its reward, plays a gold effect and opens ak_CollectionDialog. That dialog
 * flies a copy of the reward icon along a Bezier path toward the top bar.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Excel;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Cs;

public class ak_AchievementState : ak_NGUIPanelState
{

    /// <summary>
    /// Vertical anchor of the first item in each column; each later item in the same type moves
    /// down by yOffset.
    /// </summary>
    private float anchorYbase = 0.5f;
    private float yOffset = -1.2f;
    private List<float> anchorXList = new List<float> { 0.072f, 0.244f, 0.414f, 0.586f, 0.755f, 0.927f };
    /// <summary>
    /// Column anchor per achievement type; initItem indexes this with achv.type, so a type missing
    /// here throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, float> anchorXDict = new Dictionary<string, float>
    {
        {"type1",0.072f},
        {"type2",0.244f},
        {"type3",0.414f },
        {"type4",0.586f},
        {"type5",0.755f },
        {"type6",0.927f},
    };

    /// <summary>
    /// Achievements grouped by type in the order game data returns them; an item's position in its
    /// list is encoded in its GameObject name.
    /// </summary>
    private Dictionary<string, List<Achievements>> achievementDict;

    public override void Init()
    {
        base.Init();
        AddHolder(new ak_TopbarHolder("common_topbar"));
        AddHolder(new ak_NGUIPrefabHolder("AchievementPanel"));
        // The six types are pre-seeded so every column list exists before any achievement is
        // added.
        achievementDict = new Dictionary<string, List<Achievements>>
        {
            {"type1",new List<Achievements>()},
            {"type2",new List<Achievements>()},
            {"type3",new List<Achievements>()},
            {"type4",new List<Achievements>()},
            {"type5",new List<Achievements>()},
            {"type6",new List<Achievements>()},
        };
        initAchievementItems();
    }

    /// <summary>
    /// Each achievement is added to its type list before its item is built, because both the row
    /// position and the item name read that list's count.
    /// </summary>
    private void initAchievementItems()
    {
        var container = GetHolderByName("AchievementPanel").GetComponent<Transform>("achievement_left");
        var itemPrefab = Resources.Load("Prefabs/UI/achievement_item") as GameObject;
        List<Achievements> achvs = ak_GameData.Instance.GetAchievements();
        for (int i = 0; i < achvs.Count; i++)
        {
            updateAchvDict(achvs[i]);
            var item = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
            achvs[i].button = item;
            initItem(item, achvs[i], container.gameObject);
            // The first achievement becomes the initial selection, which gives currAchv a value
            // before any click.
            if (i == 0)
            {
                selected = item;
                currAchv = achvs[i];
            }
        }
    }

    private GameObject selected;
    private Achievements currAchv;

    /// <summary>
    /// Each NGUIClick in the item routes to OnClick, where the clicked child's name decides the
    /// action.
    /// </summary>
    private void initItem(GameObject item, Achievements achv, GameObject parent)
    {
        foreach (var btn in item.GetComponentsInChildren<NGUIClick>())
        {
            btn.onClick += OnClick;
        }
        item.transform.parent = parent.transform;
        Vector2 offset = Vector2.zero;

        offset.x = anchorXDict[achv.type];
        // This depends on updateAchvDict having already added achv to its list.
        offset.y = calcAnchorY(achv);

        item.GetComponent<UIAnchor>().relativeOffset = offset;
        item.GetComponent<UIAnchor>().container = parent;
        item.GetComponent<UIStretch>().container = parent;

        var icon = GetComponent<UISprite>(item, "achievement_icon");
        ak_NGUIResHelper.SetIcon(icon, achv.icon);

        GetComponent<UISprite>(item, "achievement_select").enabled = false;
        GetComponent<UISprite>(item, "achievement_gou").enabled = false;

        // The count already includes this achievement, so the index is 1-based; the second type3
        // item is named achv_type3_2, and onItemClick subtracts 1 again.
        string itemName = string.Format("achv_{0}_{1}", achv.type, achievementDict[achv.type].Count);

        item.name = itemName;
        refreshItemView(achv);
    }

    private void updateAchvDict(Achievements achv)
    {
        if (!achievementDict.ContainsKey(achv.type))
        {
            achievementDict.Add(achv.type, new List<Achievements>());
        }
        achievementDict[achv.type].Add(achv);
    }

    /// <summary>
    /// Row position comes from the achievement's 1-based place in its type list; for the third
    /// type2 item the count is 3, giving 0.5 + 2 * -1.2 = -1.9.
    /// </summary>
    private float calcAnchorY(Achievements achv)
    {
        if (achievementDict.ContainsKey(achv.type))
        {
            return anchorYbase + (achievementDict[achv.type].Count - 1) * yOffset;
        }

        return anchorYbase;
    }

    public override void OnClick(GameObject go, object obj)
    {
        // Clicks are ignored while another UI state, such as the reward dialog, is on top.
        if(Singleton<DoodleLegion>.Instance.UICurrent() != this)
        {
            return;
        }
        switch (go.name)
        {
            case "achievement_di":
                // The clicked background is a child of the item, so its parent carries the
                // achv_type_index name that onItemClick parses.
                onItemClick(go.transform.parent.gameObject);
                SingletonScript<SoundManager>.Instance.PlayEffect("system_button");
                break;
            case "achievement_start_yellow":
                // This repeats onReceive's check so the reward dialog and sound do not run for an
                // unfinished or already claimed achievement.
                if (!currAchv.Done() || currAchv.claimed)
                {
                    return;
                }
                onReceive();
                var adpter = new ak_RewardAdpter(currAchv.reward_id, currAchv.reward_icon, currAchv.reward_count);
                Singleton<DoodleLegion>.Instance.UINext<ak_CollectionDialog>(adpter, null);
                SingletonScript<SoundManager>.Instance.PlayEffect("system_getBonus");
                break;
        }
    }

    /// <summary>
    /// Splitting on '_' works only while type names contain no underscore; for achv_type3_2 the
    /// lookup is achievementDict["type3"][1].
    /// </summary>
    private void onItemClick(GameObject itemObj)
    {
        string[] names = itemObj.name.Split('_');
        Achievements achv = achievementDict[names[1]][int.Parse(names[2]) - 1];
        selectItem(itemObj, achv);
        refreshItemView(achv);
        refreshRight(achv);
    }

    /// <summary>
    /// The order matters: claimed is set and stored before the reward is granted and the views
    /// refresh, so both panes show the claimed state.
    /// </summary>
    private void onReceive()
    {
        if (!currAchv.Done() || currAchv.claimed)
        {
            return;
        }
        currAchv.claimed = true;
        ak_GameData.Instance.Update(currAchv);
        ak_GameData.Instance.UpdateItemConfig(currAchv.reward_id, currAchv.reward_count, true);
        refreshItemView(currAchv);
        refreshRight(currAchv);
        playGoldEffect();
        Singleton<FlurryLogger>.Instance.Achievement_Fin(currAchv.id);
    }

    /// <summary>
    /// The effect is placed over the detail icon by mapping its position to screen space through
    /// the UI camera. It is then mapped back into world space through the camera that draws the
    /// UIEffect layer.
    /// </summary>
    private void playGoldEffect()
    {
        var iconGO = GetHolderByName("AchievementPanel").GetGameObject("achievement_right/achievement_effect");
        GameObject effectGo = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/Effects/FX_gold_01A");
        effectGo.layer = LayerMask.NameToLayer("UIEffect");
        Camera effectCamera = NGUITools.FindCameraForLayer(effectGo.layer);
        Camera bgCamera = NGUITools.FindCameraForLayer(iconGO.layer);
        if (effectCamera == null || bgCamera == null)
        {
            return;
        }
        Vector3 pos = bgCamera.WorldToScreenPoint(iconGO.transform.position);
        // A screen point needs a depth before ScreenToWorldPoint; 1 puts the effect one unit in
        // front of the effect camera.
        pos.z = 1;
        pos = effectCamera.ScreenToWorldPoint(pos);
        effectGo.transform.position = new Vector3(pos.x, pos.y, pos.z);
        // The effect object is destroyed one second later through the delayed handler.
        SingletonScript<Handler>.Instance.HandleDelay((message) =>
        {
            GameObject.Destroy(effectGo);

        }, 1.0f);
    }

    public override void Reset(params object[] messages)
    {
        base.Reset(messages);
        ((ak_TopbarHolder)GetHolderByName("common_topbar")).ResetView();
        resetAchievementItems();

        SingletonScript<ak_DisplaySceneCamreRot>.Instance.rotate = false;
        SingletonScript<ak_DisplaySceneCamreRot>.Instance.GetComponentInChildren<SimpleBlurEffect>().enabled = true;
        SimpleBlurEffect.setBlurActive(true);
    }

    /// <summary>
    /// Selects the first achievement that is finished but unclaimed; if none is, the first item is
    /// selected. The list must not be empty, because achvs[0] is read in that case.
    /// </summary>
    private void resetAchievementItems()
    {
        List<Achievements> achvs = ak_GameData.Instance.GetAchievements();
        bool isSelect = false;
        for (int i = 0; i < achvs.Count; i++)
        {
            refreshItemView(achvs[i]);
            if (!isSelect)
            {
                if (achvs[i].Done() && !achvs[i].claimed)
                {
                    isSelect = true;
                    // onItemClick selects the item and also refreshes the detail pane.
                    onItemClick(achvs[i].button);
                }
            }
        }
        if (!isSelect)
        {
            onItemClick(achvs[0].button);
        }
    }

    /// <summary>
    /// Only one item shows the selection sprite, because the previous one is turned off before the
    /// new one is turned on.
    /// </summary>
    private void selectItem(GameObject itemObj, Achievements achv)
    {
        if (selected != null)
        {
            GetComponent<UISprite>(selected, "achievement_select").enabled = false;
        }
        selected = itemObj;
        currAchv = achv;
        GetComponent<UISprite>(itemObj, "achievement_select").enabled = true;
    }

    private void refreshItemView(Achievements achv)
    {
        // The "new" marker shows only for finished achievements whose reward has not been claimed.
        GetComponent<UISprite>(achv.button, "achievement_new").enabled = achv.Done() && !achv.claimed;
        GetComponent<UISprite>(achv.button, "achievement_gou").enabled = false;
        string spriteName = achv.claimed ? "achievement_di4" : "achievement_di";
        GetComponent<UISprite>(achv.button, "achievement_di").spriteName = spriteName;
        // The second expression value is the target count, shown with at least two digits: 5
        // becomes "05" and 120 stays "120".
        int targetCount = int.Parse(achv.expression.values[1]);

        GetComponent<UILabel>(achv.button, "achievement_num").text = targetCount.ToString("D2");
        Color grayColor = new Color(0.447f, 0.306f, 0.149f);
        Color grayOutlineColor = new Color(0.212f, 0.243f, 0.337f);
        Color yellowColor = new Color(0.992f, 0.827f, 0.286f);

        // Claimed items are tinted and their number colors switch, so claimed and open
        // achievements look different in the grid.
        GetComponent<UISprite>(achv.button, "achievement_icon").color = achv.claimed ? grayColor : Color.white;
        GetComponent<UILabel>(achv.button, "achievement_num").color = achv.claimed ? yellowColor : grayOutlineColor;
        GetComponent<UILabel>(achv.button, "achievement_num").effectColor = achv.claimed ? grayColor : Color.white;
    }

    /// <summary>
    /// Receive-label colors: receivedColor once claimed, receiveGreyColor while unfinished and
    /// receiveColor when ready to claim.
    /// </summary>
    private static readonly Color receivedColor = new Color(0.741f, 0.616f, 0.09f);
    private static readonly Color receiveGreyColor = new Color(0.784f, 0.784f, 0.784f);

    private static readonly Color receiveColor = new Color(0.192f, 0.137f, 0.000f);



    private void refreshRight(Achievements achv)
    {
        var panelHolder = GetHolderByName("AchievementPanel");
        UISprite icon = panelHolder.GetComponent<UISprite>("achievement_right/achievement_idle/achievement_icon_1");
        ak_NGUIResHelper.SetIcon(icon, achv.icon);

        panelHolder.GetComponent<UILabel>("achievement_right/achievement_idle/achievement_num").text = achv.number;
        panelHolder.GetComponent<UILabel>("achievement_right/achievement_idle/achievement_Archery").text = achv.name;
        panelHolder.GetComponent<UILabel>("achievement_right/achievement_detail").text = achv.description;

        // Current progress is read from a stored key-value entry named by the first expression
        // value; the second value is the target.
        int currentNum = Singleton<GameContext>.Instance.GetKvPref<int>(achv.expression.values[0]);
        int totalNum = int.Parse(achv.expression.values[1]);

        UILabel progressLabel = panelHolder.GetComponent<UILabel>("achievement_right/achievement_progress/achievement_num");
        progressLabel.text = string.Format("{0}/{1}", currentNum, totalNum);

        UISprite progress = panelHolder.GetComponent<UISprite>("achievement_right/achievement_progress/achievement_a_progress_2");
        // Multiplying by 1f forces float division, so 3 of 10 fills 0.3 instead of 0; a target of
        // 0 gives a non-finite float rather than an exception.
        progress.fillAmount = 1f * currentNum / totalNum;

        string sprteName = achv.reward_icon;

        UISprite gemSprite = panelHolder.GetComponent<UISprite>("achievement_right/achievement_price/achievement_gems_2_pic");
        ak_NGUIResHelper.SetIcon(gemSprite, sprteName);

        panelHolder.GetComponent<UILabel>("achievement_right/achievement_price/achievement_num").text = "x" + achv.reward_count;

        panelHolder.GetComponent<UISprite>("achievement_right/achievement_price/achievement_yes").enabled = achv.claimed;

        string btnText = achv.claimed ? "RECEIVED" : "RECEIVE";

        UILabel receiveLabel = panelHolder.GetComponent<UILabel>("achievement_right/achievement_receive/achievement_num");
        receiveLabel.text = btnText;
        if (!achv.Done())
        {
            receiveLabel.color = receiveGreyColor;
        }
        else
        {
            receiveLabel.color = achv.claimed ? receivedColor : receiveColor;
        }

        // The button shows gray unless the achievement is finished and unclaimed, and it is hidden
        // entirely once claimed.
        string bgName = achv.claimed || !achv.Done() ? "start_gray" : "start_yellow";

        UISprite btnSprite = panelHolder.GetComponent<UISprite>("achievement_right/achievement_receive/achievement_start_yellow");
        setButtonSprite(btnSprite, bgName);
        btnSprite.enabled = !achv.claimed;
    }

    /// <summary>
    /// One banner instance is created lazily under the UI camera and reused by later calls; Unity's
    /// null check also recreates it if the object was destroyed.
    /// </summary>
    static GameObject bannerObj = null;
    public static void ShowBanner(Achievements achv)
    {
        if (bannerObj == null)
        {
            bannerObj = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/UI/AchvBanner");
            bannerObj.transform.parent = SingletonScript<ak_NGUIManager>.Instance.transform.Find("UIRoot/Camera");
        }
        bannerObj.GetComponent<ak_AchievementBanner>().showBanner(achv);
    }

}

public class ak_BowArrowStageHolder : ak_NGUIPrefabHolder
{
    public ak_BowArrowStageHolder(string prefabName) : base(prefabName)
    {

    }

    /// <summary>
    /// The bow-arrow camera is initialized only after the base holder's own Init has run.
    /// </summary>
    public override void Init()
    {
        base.Init();
        SingletonScript<ak_BowArrowCamera>.Instance.Init();
    }

}
/// <summary>
/// Carries a reward's item id, icon name and amount from the claiming screen into
/// ak_CollectionDialog.Reset as messages[0].
/// </summary>
public class ak_RewardAdpter
{
    public string ItemId;
    public string RewardIcon;
    public int RewardAmount;

    public ak_RewardAdpter()
    {
    }

    public ak_RewardAdpter(string itemId, string rewardIcon, int amount)
    {
        ItemId = itemId;
        RewardIcon = rewardIcon;
        RewardAmount = amount;
    }
}
public class ak_CollectionDialog : ak_NGUIDialogState
{
    private ak_RewardAdpter rewardAdpter;
    private Action callback;

    public ak_CollectionDialog()
    {
    }

    /// <summary>
    /// The mask is put one depth below the collection panel so it draws behind the dialog.
    /// </summary>
    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder("CollectionPanel"));
        AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
        var collectionPanel = GetHolderByName("CollectionPanel");
        UIPanel maskPanel = GetHolderByName("MaskPanel").go.GetComponent<UIPanel>();

        maskPanel.depth = collectionPanel.go.GetComponent<UIPanel>().depth - 1;
    }

    public override void OnClick(GameObject go, object obj)
    {
        SingletonScript<SoundManager>.Instance.PlayEffect("system_button");
        switch (go.name)
        {
            // Confirm runs the reward fly-in before closing; close only returns to the previous
            // state.
            case "tanchuang_yellowbutton":
                confirm();
                Singleton<DoodleLegion>.Instance.UILast();
                break;
            case "tanchuang_close":
                Singleton<DoodleLegion>.Instance.UILast();
                break;
        }
    }

    public override IEnumerator PushOut(IUIState state, params object[] messages)
    {
        Debug.Log(state);
        DoodlePlatform.HideFeatureview();
        return base.PushOut(state, messages);
    }

    /// <summary>
    /// When the next state is also a dialog, this one is only deactivated. Otherwise the base
    /// transition coroutine is stepped here and each value it yields is passed on.
    /// </summary>
    public override IEnumerator PopOut(IUIState state, params object[] messages)
    {
        DoodlePlatform.HideFeatureview();
        if (state is ak_NGUIDialogState)
        {
            Active(false);
            yield return null;
        }
        else
        {
            var coroutine = base.PopOut(state, messages);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }
    }

    public override void Reset(params object[] messages)
    {
        base.Reset(messages);
        // messages[0] must be an ak_RewardAdpter; an optional Action in messages[1] becomes the
        // confirm callback.
        rewardAdpter = (ak_RewardAdpter)messages[0];
        if (messages.Length > 1)
        {
            callback = (Action)messages[1];
        }

        UISprite icon = GetHolderByName("CollectionPanel").GetComponent<UISprite>("tanchuang_detail/tanchuang_gems_2_pic");
        ak_NGUIResHelper.SetIcon(icon, rewardAdpter.RewardIcon);
        GetHolderByName("CollectionPanel").GetComponent<UILabel>("tanchuang_detail/tanchuang_num").text = "x" + rewardAdpter.RewardAmount;
        // Weapon rewards use the full stretch width for the icon; other items use 0.513 of it.
        if (rewardAdpter.ItemId.Contains("P_weapon"))
        {
            icon.GetComponent<UIStretch>().relativeSize.x = 1f;
        }
        else
        {
            icon.GetComponent<UIStretch>().relativeSize.x = 0.513f;
        }

        GameObject go = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/Effects/collectEffect");
        ak_NGUIResHelper.PlayParticleAt(icon.gameObject, go, null);
        DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);

    }

    /// <summary>
    /// The callback runs immediately and is also handed to the fly-in animation.
    /// </summary>
    private void confirm()
    {
        if (rewardAdpter == null)
        {
            return;
        }
        if (callback != null)
        {
            callback();
        }

        gettingEffect(rewardAdpter.ItemId, rewardAdpter.RewardAmount, callback);
    }
    public static void gettingEffect(string itemId, int num, Action action)
    {
        var effectPanel = SingletonScript<ak_NGUIManager>.Instance.transform.Find("UIRoot/Camera/EffectPanel");
        GameObject go = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/UI/BezierItem");
        go.transform.parent = effectPanel;

        ak_NGUIResHelper.SetIcon(go.GetComponent<UISprite>(), ak_GameData.Instance.GetItemConfig(itemId).icon);
        go.GetComponentInChildren<UILabel>().text = "x" + num;

        Transform dest = null;
        // A target exists only on the Main scene, for item01 and item02. Otherwise the flying item
        // is destroyed at once.
        if (Application.loadedLevelName == "Main")
        {
            switch (itemId)
            {
                case "item01":
                    dest = SingletonScript<ak_NGUIManager>.Instance.GetState<ak_MenuState>().GetHolderByName("common_topbar").GetGameObject("level_top/level_money/level_money").transform;
                    break;
                case "item02":
                    dest = SingletonScript<ak_NGUIManager>.Instance.GetState<ak_MenuState>().GetHolderByName("common_topbar").GetGameObject("level_top/level_money/level_gold").transform;
                    break;
            }

        }

        if (dest != null)
        {
            playGettingBezier(go, dest, action);
        }
        else
        {
            GameObject.Destroy(go);
        }
    }

    /// <summary>
    /// Both points are measured from the screen center, because WorldToScreenPoint uses the
    /// bottom-left corner as origin. The target is then scaled from pixels to panel units; on a
    /// 1920-wide screen with a 960-wide panel, a target x of 480 becomes 240.
    /// </summary>
    static void playGettingBezier(GameObject itemGo, Transform dest, Action action)
    {
        var effectPanel = SingletonScript<ak_NGUIManager>.Instance.transform.Find("UIRoot/Camera/EffectPanel");
        var source = UICamera.currentCamera.WorldToScreenPoint(effectPanel.position) - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        var destScreenPosition = UICamera.currentCamera.WorldToScreenPoint(dest.position);
        var target = destScreenPosition - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        var panel = effectPanel.GetComponent<UIPanel>();
        target.x = panel.width * target.x / Screen.width;
        target.y = panel.height * target.y / Screen.height;

        GetItemEffect(itemGo, source, target, action);

      
    }

    /// <summary>
    /// Both control offsets are a quarter of the path, rotated -45 degrees about the z axis. For a
    /// path of (400, 0, 0), each becomes about (70.7, -70.7, 0).
    /// </summary>
    public static void GetItemEffect(GameObject itemGo, Vector3 source, Vector3 target, Action action)
    {
        Vector3 path = target - source;
        Vector3 off = Quaternion.AngleAxis(-45, Vector3.forward) * path / 4;
        itemGo.transform.localPosition = source;

        itemGo.GetComponent<ak_UIBezierMove>().Init(source, off, off, target, action, 0.6f);

    }
}
