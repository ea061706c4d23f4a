/*
 * Runs the exit confirmation dialog. When it opens, its layout depends on whether a small
 * full-screen ad is ready. When it closes, the exit ads are hidden. Its buttons quit the
 * application, open the more-games page, or return to the previous UI.
 */
using UnityEngine;
using jalriNor.Unity;
using jalriNor.UI;
using jalriNor.Cs;

/// <summary>
///  退出状态
/// </summary>
public class ak_ExitState : ak_NGUIDialogState
{
    /// <summary>
    /// The getter always returns the menu state and ignores what the setter stored. Leaving this
    /// dialog therefore always goes back to the menu.
    /// </summary>
    public override IUIState LastState
    {
        get
        {
            return SingletonScript<ak_NGUIManager>.Instance.GetState(typeof(ak_MenuState).Name);
        }
        set
        {
            base.LastState = value;
        }
    }

    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder("ExitPanel"));
    }

    public override void Active(bool active)
    {
        base.Active(active);
        if (active)
        {
            // If an ad is ready, it is shown and the buttons move down to 0.08 with the title up
            // at 0.9, so the middle is left for the ad. Otherwise the buttons sit at 0.4 and the
            // title at 0.6.
            if (DoodlePlatform.IsFullScreenSmallIsReady())
            {
                DoodlePlatform.ShowExitAds();
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_moregame").relativeOffset.y = 0.08f;
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_no").relativeOffset.y = 0.08f;
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_yes").relativeOffset.y = 0.08f;
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_title").relativeOffset.y = 0.9f;
            }
            else
            {
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_moregame").relativeOffset.y = 0.4f;
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_no").relativeOffset.y = 0.4f;
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_yes").relativeOffset.y = 0.4f;
                GetHolderByName("ExitPanel").GetComponent<UIAnchor>("exit_container/exit_title").relativeOffset.y = 0.6f;
            }
        }
        else
        {
            DoodlePlatform.HideExitAds();
        }
    }

    public override void OnClick(GameObject go, object obj)
    {
        base.OnClick(go, obj);
        switch (go.name)
        {
            case "exit_yesbutton":
                Application.Quit();
                break;
            case "exit_moregame":
                // UILast runs before MoreGames, so this dialog is already closed when the external
                // page opens.
                Singleton<DoodleLegion>.Instance.UILast();
                DoodlePlatform.MoreGames();
                break;
            case "exit_nobutton":
                Singleton<DoodleLegion>.Instance.UILast();
                break;
        }

        // The click sound plays for every click, including names the switch does not match.
        SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);
    }
}
