/*
 * Runs the top bar of the menu screens. It shows the player's level and level progress, the counts
 * of item01 and item02, and an energy gauge built from item04, and it routes button clicks to
 * UI-state changes. Init subscribes to ItemConfig change events and draws the four items once;
 * Destroy unsubscribes. isMenuState, fixed at construction, decides through ResetView whether the
 * settings button or the back button appears. Widgets are found by child paths inside the prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Excel;

public class ak_TopbarHolder : ak_NGUIPrefabHolder {

    private static Dictionary< string, int > lk;

    private static Dictionary< string, int > ll;

    private bool isMenuState;

    public ak_TopbarHolder( string prefabName, bool isMenuState = false ) : base( prefabName ) {
        this.isMenuState = isMenuState;
    }

    public override void Destroy() {
        base.Destroy();
        ak_EventManager.Instance.Unregister< ItemConfig >( onItemInfoChanged );
    }

    public override void Init() {
        base.Init();
        ak_EventManager.Instance.Register< ItemConfig >( onItemInfoChanged );

        // Draws the current values once; the handler registered above only reacts to events raised
        // after this point.
        onItemInfoChanged( ak_GameData.Instance.GetItemConfig( "item01" ) );
        onItemInfoChanged( ak_GameData.Instance.GetItemConfig( "item02" ) );
        onItemInfoChanged( ak_GameData.Instance.GetItemConfig( "item03" ) );
        onItemInfoChanged( ak_GameData.Instance.GetItemConfig( "item04" ) );

        LevelupConfig curLvlup = ak_GameData.Instance.GetCurrentLevelup();
        LevelupConfig nextLvlup = ak_GameData.Instance.GetNextLevelup();

        // item03's count serves as the total experience.
        int totalExp = ak_GameData.Instance.GetItemConfig( "item03" ).count;

        // Progress on level 1 counts from 0, and later levels count from the current level's exp
        // threshold. For example, level 2 at 100 with the next level at 250 and a total of 175
        // gives 75 / 150 = 0.5.
        int levelStart = curLvlup.level == 1 ? 0 : curLvlup.exp;
        float progress = 1.0f * ( totalExp - levelStart ) / ( nextLvlup.exp - levelStart );

        GetComponent< UILabel >( "level_top/level_level/level_level" ).text = string.Format( "LV. {0}", curLvlup.level );

        GetComponent< UISprite >( "level_top/level_level/level_progress_2" ).fillAmount = progress;

    }

    public override void OnClick( GameObject go ) {
        // Clicks are ignored while a dialog state is on top.
        if( DoodleLegion.Instance.UICurrent() is ak_NGUIDialogState ) {
            return;
        }
        SoundManager.Instance.PlayEffect( "system_button", true );
        base.OnClick( go );
        switch( go.name ) {

            case "return":
            case "level_back":
                // From a result screen, back leaves the level through the loading scene unless the
                // complete screen's effects are still playing. On low-end systems the click does
                // nothing here.
                if( ( DoodleLegion.Instance.UICurrent() is ak_CompleteState ) || ( DoodleLegion.Instance.UICurrent() is ak_FailedState ) ) {

                    if( ( DoodleLegion.Instance.UICurrent() as ak_CompleteState ) != null && ( DoodleLegion.Instance.UICurrent() as ak_CompleteState ).uiEffecting ) {
                        break;
                    }

                    if( jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid ) {
                        DoodleLegion.Instance.UINext< ak_LoadingState >();
                        DoodleLegion.Instance.SceneLoadAsync( "Main", "LoadingScene" );
                    }

                }
                else if( DoodleLegion.Instance.UICurrent() is ak_WeaponUpgradeState ) {
                    DoodleLegion.Instance.UINext< ak_MenuState >();
                }
                else if( DoodleLegion.Instance.UICurrent() is ak_StageMapState ) {
                    DoodleLegion.Instance.UINext< ak_MenuState >();
                }
                else {
                    // Going back is refused when there is no previous state or it is the loading
                    // state; an error is logged instead.
                    if( DoodleLegion.Instance.UICurrent().LastState == null || DoodleLegion.Instance.UICurrent().LastState is ak_LoadingState ) {
                        Debug.LogError( "last state is null or loadingState" );
                        break;
                    }
                    DoodleLegion.Instance.UILast();
                }
                break;
            case "main_setting":
                DoodleLegion.Instance.UINext< ak_OptionState >();
                break;
            case "level_energy":
                // The energy dialog opens only when energy is not full.
                if( !ak_GameData.Instance.IsEnergyFull() ) {
                    DoodleLegion.Instance.UINext< ak_EnergyDialog >();
                }
                break;
            case "level_money":
                DoodleLegion.Instance.UINext< ak_ShopState >( ShopType.Buck );
                break;
            case "level_gold":
                DoodleLegion.Instance.UINext< ak_ShopState >( ShopType.Gold );
                break;
            case "video_Reward":
                DoodlePlatform.ShowVideoAd();
                break;
        }
    }

    public void ResetView() {
        GameObject settingBtn = GetComponent< UIWidget >( "level_top/main_setting" ).gameObject;
        GameObject backBtn = GetComponent< UIWidget >( "level_top/level_back" ).gameObject;

        // Menu state shows settings and hides back; any other state does the reverse.
        settingBtn.SetActiveRecursively( isMenuState );
        backBtn.SetActiveRecursively( !isMenuState );
    }

    /// <summary>
    /// Called from Init and from ItemConfig events. Null configs are skipped, and item03 changes
    /// nothing here.
    /// </summary>
    private void onItemInfoChanged( ItemConfig itemConfig ) {
        if( itemConfig == null ) {
            return;
        }
        switch( itemConfig.id ) {
            case "item01":
                GetComponent< UILabel >( "level_top/level_money/level_money/level_moeynumber" ).text = itemConfig.count.ToString();
                break;
            case "item02":
                GetComponent< UILabel >( "level_top/level_money/level_gold/level_goldnumber" ).text = itemConfig.count.ToString();
                break;
            case "item03":
                break;
            case "item04":
                // The energy counts are read again from game data, not taken from the event's
                // config.
                int count = ak_GameData.Instance.GetItemConfig( "item04" ).count;
                int count_limit = ak_GameData.Instance.GetItemConfig( "item04" ).count_limit;
                // Energy above the limit fills a second gauge. For example, count 12 with limit 10
                // fills bg2 fully and sets bg3 to 0.2, while count 5 fills bg2 to 0.5 and hides
                // bg3.
                if (count > count_limit) {
                    GetComponent< UISprite >( "level_top/level_money/level_energy/energy_bg2" ).fillAmount = 1.0f;
                    GetComponent< UISprite >( "level_top/level_money/level_energy/energy_bg3" ).enabled = true;

                    GetComponent< UISprite >( "level_top/level_money/level_energy/energy_bg3" ).fillAmount = 1.0f * (count-count_limit) /count_limit;
                }
                else {
                    GetComponent< UISprite >( "level_top/level_money/level_energy/energy_bg2" ).fillAmount = 1.0f * count / count_limit;
                    GetComponent< UISprite >( "level_top/level_money/level_energy/energy_bg3" ).enabled = false;
                }

                break;
        }
    }

}
