/*
 * Shows the stage-failed panel and routes its three buttons. They return to the main scene, return
 * to the main scene with an upgrade parameter, or retry the current stage if energy can be spent
 * (otherwise the energy dialog opens). On high or mid system levels it also adds the top bar,
 * shows the home and upgrade buttons and enables blur; on lower levels those buttons are hidden.
 * Reset fills the failure text, the tips and the energy cost from its message or the current stage
 * config. The ad hooks share the platform's adShowCount counter, and LastState always returns
 * null.
 */
using jalriNor.Unity;
using jalriNor.UI;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity.Scenes;
using UnityEngine;

public class ak_FailedState : ak_NGUIPanelState
{
    /// <summary>
    /// 游戏失败对话框描述
    /// </summary>
    private string failDescription = string.Empty;

    public override void Init()
    {
        // The top bar is added only on high or mid levels. Reset casts it by name under the same
        // check, so the two checks must agree.
        if (SysInfoManager.IsSysLevelHighOrMid)
            AddHolder(new ak_TopbarHolder("common_topbar", false));
        AddHolder(new ak_NGUIPrefabHolder("FailedPanel"));
    }

    public override void OnClick(GameObject go, object obj)
    {
        SingletonScript<SoundManager>.Instance.PlayEffect("system_button");
        switch (go.name)
        {
            case "win_bluebutton":
                // Both main-scene buttons push the loading state first, then start the
                // asynchronous load of Main with LoadingScene as the second argument.
                DoodleLegion.Instance.UINext<ak_LoadingState>();
                DoodleLegion.Instance.SceneLoadAsync("Main", "LoadingScene");
                break;
            case "win_greenbutton":
                // The upgrade button differs only by first setting a Main scene parameter whose
                // first value is "upgrade".
                Singleton<SceneManager>.Instance.SetSceneParam("Main", new MainSceneParam("upgrade", string.Empty, string.Empty));
                DoodleLegion.Instance.UINext<ak_LoadingState>();
                DoodleLegion.Instance.SceneLoadAsync("Main", "LoadingScene");
                break;
            case "win_yellowbutton":
                StageConfig stage = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
                // stage is dereferenced here before the null check below, so a missing stage config
                // throws on this line.
                if (ak_GameData.Instance.UseEnergy(stage.energy_count))
                {
                if(stage != null)
                    FlurryLogger.Instance.Level_Restart(stage.id);

                    // PlayingScene is reloaded only after energy was spent. When UseEnergy fails,
                    // the energy dialog opens instead.
                    DoodleLegion.Instance.UINext<ak_LoadingState>();
                    DoodleLegion.Instance.SceneLoadAsync("PlayingScene", "LoadingScene");
                }
                else
                {
                    DoodleLegion.Instance.UINext<ak_EnergyDialog>();
                }
                break;
        }
    }

    public override void HideAds()
    {
        DoodlePlatform.HideFeatureview();
        // HideAds and ShowAds share adShowCount. ShowAds shows an ad only while the count is below
        // 2. When hiding, a count of 2 is raised to 3, and from 3 upward each hide shows an ad.
        if (DoodlePlatform.adShowCount > 2)
            DoodlePlatform.ShowAds();
        if (DoodlePlatform.adShowCount == 2)
            DoodlePlatform.adShowCount++;
    }

    public override void ShowAds()
    {
        if (GameContext.SHOW_ADS)
        {
            if (DoodlePlatform.adShowCount < 2)
            {
                DoodlePlatform.ShowAds();
            }
            // The feature view is shown whenever ads are enabled, whatever the count.
            DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);
        }
    }

    public override void Reset(params object[] messages)
    {
        base.Reset(messages);

        if (SysInfoManager.IsSysLevelHighOrMid)
        {
            ((ak_TopbarHolder)GetHolderByName("common_topbar")).ResetView();
            GetHolderByName("FailedPanel").GetGameObject("win_lose/win_home").SetActiveRecursively(true);
            GetHolderByName("FailedPanel").GetGameObject("win_lose/win_upgrade").SetActiveRecursively(true);
            SingletonScript<ak_InGameManager>.Instance.GetMainCamera().GetComponent<SimpleBlurEffect>().enabled = true;
            SimpleBlurEffect.setBlurActive(true);
        }
        else
        {
            GetHolderByName("FailedPanel").GetGameObject("win_lose/win_home").SetActiveRecursively(false);
            GetHolderByName("FailedPanel").GetGameObject("win_lose/win_upgrade").SetActiveRecursively(false);
        }

        StageConfig stageConfig = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();

        // The description is filled only while it is empty, so later resets keep the first value.
        // A non-empty first message wins; otherwise the stage's fail_description is used.
        if (string.IsNullOrEmpty(failDescription))
        {
            // The first message must be a string or null, because it is cast directly.
            failDescription = messages.Length > 0 ? (string)messages[0] : string.Empty;
            if (string.IsNullOrEmpty(failDescription) && stageConfig != null)
            {
                failDescription = stageConfig.fail_description;
            }
        }

        GetHolderByName("FailedPanel").GetComponent<UILabel>("win_lose/win_word/win_word").text = failDescription;

        string tips = string.Empty;
        // The tips label is always cleared to empty text.
        GetHolderByName("FailedPanel").GetComponent<UILabel>("win_lose/win_tips").text = tips;

        // The energy cost is shown with a minus sign; energy_count 5 gives "-5".
        GetHolderByName("FailedPanel").GetComponent<UILabel>("win_lose/win_tryagain/win_energy_cost").text = "-" + stageConfig.energy_count;
    }
    
    public override IUIState LastState
    {
        get
        {
            // The getter returns null whatever was set, while the setter still passes the value to
            // the base.
            return null;
        }
        set
        {
            base.LastState = value;
        }
    }

    
}
