/*
 * Points at the Mission button on the main menu and waits for a tap. The tap arrives from an
 * object named main_yellow. If the daily screen is on top, the step first goes back from it, then
 * ends and lets the menu state handle the tap.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;

/// <summary>
/// 提示:主菜单→Mission
/// </summary>
public class MenuFirstPlay : AkTutorial
{
    protected override void onStart()
    {
        base.onStart();
        
        SingletonScript<AkTutorialManager>.Instance.Show();

        GameObject missionButton = GetState<ak_MenuState>().GetHolderByName("MenuPanel").GetGameObject("main_button/main_mission");
        copy(missionButton);
        SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(missionButton, ArrowDirection.TopLeft);
    }

    protected override void onEnd()
    {
        base.onEnd();
        SingletonScript<AkTutorialManager>.Instance.Hide();
    }

    public override void OnClick(GameObject go, object obj)
    {
        switch (go.name)
        {
            case "main_yellow":
                // Leaving the daily screen first means the forwarded click is handled with the
                // menu as the current UI.
                if (Singleton<DoodleLegion>.Instance.UICurrent() is ak_DailyState)
                {
                    Singleton<DoodleLegion>.Instance.UILast();
                }
                TutorialEnd();
                GetState<ak_MenuState>().OnClick(go, obj);
                break;
        }
    }
}
