/*
 * Drives the main menu: the top bar, menu buttons with "new" dots, up to two offer buttons with
 * live countdowns, and first-visit prompts. Reset refreshes the dots and offer buttons and turns
 * off blur. It shows an ad on its first call in a run. Once both tutorials are done, it opens the
 * daily reward or, failing that, one offer, and then starts one of two tutorials depending on
 * whether stage1 is cleared. Update writes the countdowns every frame, and OnBgTimer rebuilds the
 * offer buttons when any TIMER_LTO_ timer fires. The offers chosen in refreshLtoButtons are what
 * the gift buttons pass to the offer dialog.
 */
using System;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.NGUI;
using jalriNor.Cs;
using jalriNor.Excel;
using UnityEngine;

/// <summary>
/// 游戏菜单对话框
/// </summary>
public class ak_MenuState : ak_NGUIPanelState
{
    public override void Init()
    {
        AddHolder(new ak_TopbarHolder("common_topbar", true));
        AddHolder(new ak_NGUIPrefabHolder("MenuPanel"));
        // The gift button's original anchor offset is saved so refreshLtoButtons can restore it
        // after moving the button.
        giftOffset = GetHolderByName("MenuPanel").GetComponent<UIAnchor>("main_gift").relativeOffset;

        SingletonScript<Handler>.Instance.AddUpdateAction(Update);
        ak_EventManager.Instance.Register<BgTimer>(OnBgTimer);
    }

    public override void Destroy()
    {
        base.Destroy();
        SingletonScript<Handler>.Instance.RemoveUpdateAction(Update);
        ak_EventManager.Instance.Unregister<BgTimer>(OnBgTimer);
    }

    public override void OnClick(GameObject go, object obj)
    {
        // Clicks are ignored unless the menu is the current top state, for example while a dialog
        // covers it.
        if(DoodleLegion.Instance.UICurrent() != this)
            return;

        SingletonScript<SoundManager>.Instance.PlayEffect("system_button");

        switch (go.name)
        {
            case "main_gift":
                // Both gift buttons are named main_gift, so the parent name decides which stored
                // offer is passed.
                if (go.transform.parent.name.Equals("main_gift"))
                {
                    DoodleLegion.Instance.UINext<ak_LtoState>(offeringLtoInfo1);
                } 
                else if (go.transform.parent.name.Equals("main_gift2"))
                {
                    DoodleLegion.Instance.UINext<ak_LtoState>(offeringLtoInfo2);
                }
               
                break;
            case "main_daily":  
                DoodleLegion.Instance.UINext<ak_DailyState>();
                break;
            case "moregame":
            case "main_blue2":
                DoodlePlatform.MoreGames();
                // Visiting more games sets a stored flag, and the following Reset then hides the
                // moregames dot.
                Singleton<GameContext>.Instance.SetKvPref<bool>("MOREGAMES_VISITED", true);
                Reset();
                break;
            case "mission":
            case "main_mission_btn":
            case "main_yellow":
                DoodleLegion.Instance.UINext<ak_StageMapState>();
                break;
            case "main_blue":
                // Two buttons share the name main_blue, so the parent tells achievements apart
                // from upgrade.
                if (go.transform.parent.name.Equals("main_achievements"))
                    DoodleLegion.Instance.UINext<ak_AchievementState>();
                else if (go.transform.parent.name.Equals("main_upgrade"))
                    DoodleLegion.Instance.UINext<ak_WeaponUpgradeState>();
                break;
            default:
                break;
        }
    }

    public override void Reset(params object[] messages)
    {
        ((ak_TopbarHolder)GetHolderByName("common_topbar")).ResetView();
        activeMoregameNewPoint(!Singleton<GameContext>.Instance.GetKvPref<bool>("MOREGAMES_VISITED"));
        activeAchievementNewPoint(ak_GameData.Instance.IsAchievemenAvailable());
        activeUpgradeNewPoint(ak_GameData.Instance.IsUpgradeAvailable());
        refreshLtoButtons();
        SingletonScript<ak_DisplaySceneCamreRot>.Instance.rotate = true;
        SingletonScript<ak_DisplaySceneCamreRot>.Instance.GetComponentInChildren<SimpleBlurEffect>().enabled = false;
        SimpleBlurEffect.setBlurActive(false);
        // The static firstAd lets the delayed ad show only on the first Reset in a run. The delay
        // is 1.5 s once the first-play tutorial is done, and 0.1 s before that.
        if (SingletonScript<AkTutorialManager>.Instance.GetOrNew<MenuFirstPlay>().Done)
        {
            if (firstAd)
            {
                 firstAd = false;
                 SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
                                                          {
                                                              DoodlePlatform.ShowAds();
                                                          },
                                                         1.5f,
                                                         true);
            }

            // This runs only after the upgrade tutorial is done. An available daily reward takes
            // priority; otherwise one offer is shown through showLtoOnce.
            if (SingletonScript<AkTutorialManager>.Instance.GetOrNew<UpgradeFirst>().Done)
            {
                if (ak_GameData.Instance.DailyRewardAvailable())
                {
                    showDaily();
                }
                else
                {
                    showLtoOnce();
                }
            }
        }
        else
        {
            if (firstAd)
            {
                 firstAd = false;
                 SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
                                                          {
                                                              DoodlePlatform.ShowAds();
                                                          },
                                                         0.1f,
                                                         true);
            }
        }

        // StartTutorial is called on every Reset. MenuFirstPlay starts while stage1 is uncleared,
        // and UpgradeFirst starts after.
        if (!ak_GameData.Instance.GetStageConfig("stage1").StageCleared())
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<MenuFirstPlay>();
        } 
        else
        {
            SingletonScript<AkTutorialManager>.Instance.StartTutorial<UpgradeFirst>();
        }
    }

    private void refreshLtoButtons()
    {
        List<LtoInfo> offeringLtoInfos = ak_GameData.Instance.GetOfferingLtoInfos();

        // Sorting by type puts a type 1 offer before a type 2 offer. With two offers, the first
        // goes to main_gift and the second to main_gift2.
        offeringLtoInfos.Sort(delegate(LtoInfo x, LtoInfo y) { return x.type.CompareTo(y.type); });
        // With no offers, both gift buttons are hidden.
        if (offeringLtoInfos.Count == 0)
        {
            GetHolderByName("MenuPanel").GetGameObject("main_gift").SetActiveRecursively(false);
            GetHolderByName("MenuPanel").GetGameObject("main_gift2").SetActiveRecursively(false);
        }
        if (offeringLtoInfos.Count == 1)
        {
            // With one offer only the matching button is shown. A single type 1 offer is moved to
            // main_gift2's position, and back to its own when two show.
            GetHolderByName("MenuPanel").GetGameObject("main_gift").SetActiveRecursively(offeringLtoInfos[0].type == 1);
            GetHolderByName("MenuPanel").GetGameObject("main_gift2").SetActiveRecursively(offeringLtoInfos[0].type == 2);
            if (offeringLtoInfos[0].type == 1){
                offeringLtoInfo1 = offeringLtoInfos[0];
                offeringLtoInfo1.Init();
                // A lone type 1 offer takes main_gift2's screen position, since that button is
                // hidden.
                GetHolderByName("MenuPanel").GetComponent<UIAnchor>("main_gift").relativeOffset = GetHolderByName("MenuPanel").GetComponent<UIAnchor>("main_gift2").relativeOffset;
            }
            else if (offeringLtoInfos[0].type == 2){
                offeringLtoInfo2 = offeringLtoInfos[0];
                offeringLtoInfo2.Init();
            }
        }
        else if (offeringLtoInfos.Count == 2)
        {
            GetHolderByName("MenuPanel").GetGameObject("main_gift").SetActiveRecursively(true);
            GetHolderByName("MenuPanel").GetGameObject("main_gift2").SetActiveRecursively(true);
            // With two offers, main_gift returns to the offset saved in Init.
            GetHolderByName("MenuPanel").GetComponent<UIAnchor>("main_gift").relativeOffset = giftOffset;
            offeringLtoInfo1 = offeringLtoInfos[0];
            offeringLtoInfo1.Init();
            offeringLtoInfo2 = offeringLtoInfos[1];
            offeringLtoInfo2.Init();
        }
        // The countdown labels are fetched again on each refresh. Update writes a label only when
        // its matching offer is set.
        specialSaleTimeLabel1 = GetHolderByName("MenuPanel").GetComponent<UILabel>("main_gift/main_time");
        specialSaleTimeLabel2 = GetHolderByName("MenuPanel").GetComponent<UILabel>("main_gift2/main_time");
    }

    public void activeMoregameNewPoint(bool active)
    {
        const string path = "main_button/main_moregames/main_new";
        // Each of the three dot methods enables or disables the "new" sprite under its own button
        // path.
        GetHolderByName("MenuPanel").GetComponent<UISprite>(path).enabled = active;
    }

    public void activeAchievementNewPoint(bool active)
    {
        const string path = "main_button/main_achievements/main_new";
        GetHolderByName("MenuPanel").GetComponent<UISprite>(path).enabled = active;
    }

    public void activeUpgradeNewPoint(bool active)
    {
        const string path = "main_button/main_upgrade/main_new";
        GetHolderByName("MenuPanel").GetComponent<UISprite>(path).enabled = active;
    }

    private Vector2 giftOffset;
    private LtoInfo offeringLtoInfo1 = null;
    private UILabel specialSaleTimeLabel1 = null;
    private LtoInfo offeringLtoInfo2 = null;
    private UILabel specialSaleTimeLabel2 = null;

    private void Update()
    {
        if (offeringLtoInfo1 != null && specialSaleTimeLabel1 != null)
        {
            specialSaleTimeLabel1.text = offeringLtoInfo1.GetTimeStr();
        }

        if (offeringLtoInfo2 != null && specialSaleTimeLabel2 != null)
        {
            specialSaleTimeLabel2.text = offeringLtoInfo2.GetTimeStr();
        }
    }

    private void OnBgTimer(BgTimer bgTimer)
    {
        ak_MenuState menuState = SingletonScript<ak_NGUIManager>.Instance.GetState<ak_MenuState>();
        // Timer events return early while the menu panel's GameObject is inactive.
        if ((menuState.GetHolderByName("MenuPanel") != null) && (!GetHolderByName("MenuPanel").go.active))
        {
            Debug.Log("MenuState is not active");
            return;
        }
        
        // Any offer timer, whichever its key suffix, triggers a full rebuild of the offer buttons.
        if (bgTimer.key.Contains("TIMER_LTO_"))
        {
            refreshLtoButtons();
        }
    }

    private void showDaily()
    {
        // Input stays locked for 1 s. The delayed action unlocks it and opens the daily dialog
        // with true, but only if the menu is still on top.
        SingletonScript<ak_NGUIManager>.Instance.IsLocked = true;

        SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
                {
                    SingletonScript<ak_NGUIManager>.Instance.IsLocked = false;

                    if (DoodleLegion.Instance.UICurrent().Key().Equals("ak_MenuState"))
                    {

                        DoodleLegion.Instance.UINext<ak_DailyState>(true);
                    }
                },
                1.0f,
                true);
    }

    public static void showLtoOnce()
    {
        // GameContext.SHOW_LTO_ONCE gates the call. The flag is cleared in the delayed action, so
        // later calls return early.
        if (!GameContext.SHOW_LTO_ONCE) {return;}
        
        LtoInfo ltoInfo = null;
        if (ak_GameData.Instance.GetOfferingLtoInfos().Count > 0)
        {
            // The first offering offer is taken, then initialised, marked as offered and saved
            // before the dialog opens.
            ltoInfo = ak_GameData.Instance.GetOfferingLtoInfos()[0];
        }
        if (ltoInfo != null)
        {
            ltoInfo.Init();
            ltoInfo.Offer(true);
            ak_GameData.Instance.Update(ltoInfo);

            SingletonScript<ak_NGUIManager>.Instance.IsLocked = true;
            SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
            {
                SingletonScript<ak_NGUIManager>.Instance.IsLocked = false;
                // The offer is wrapped in an object array, which arrives as messages[0] in the
                // dialog's Reset.
                object[] args = {ltoInfo};
                DoodleLegion.Instance.UINext<ak_LtoState>(args);
                GameContext.SHOW_LTO_ONCE = false;
                
            },
            0.5f,
            true);
        }
    }

    /// <summary>
    /// Static, so it survives new instances of this state for the whole run.
    /// </summary>
    private static bool firstAd = true;

    public override IUIState LastState
    {
        get
        {
            // LastState always resolves to the ak_ExitState state by its type name, whatever the
            // setter stored.
            return SingletonScript<ak_NGUIManager>.Instance.GetState(typeof(ak_ExitState).Name);
        }
        set
        {
            base.LastState = value;
        }
    }
}
