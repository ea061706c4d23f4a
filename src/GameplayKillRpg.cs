/*
 * Shows a timed closing prompt. Two seconds after start it opens the tutorial overlay without the
 * mask and shows the kill message, and three seconds later it ends itself, five seconds in all.
 * OnClick is empty, so only the timers can end this step.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     点击其他敌人杀掉他们
/// </summary>
public class GameplayKillRpg : AkTutorial
{
    protected override void onStart()
    {
        base.onStart();
        SingletonScript<Handler>.Instance.HandleDelay(
            message =>
            {
				showDialog();
            },
            2f);
    }

    private void showDialog()
    {
        SingletonScript<AkTutorialManager>.Instance.Show();
        SingletonScript<AkTutorialManager>.Instance.HideMask();
        SingletonScript<AkTutorialManager>.Instance.ShowDialog(
            "Now kill the enemy to clear the mission",
            new Vector2(0.22f, 0.31f),
            new Vector2(200, ONE_LINE_LABEL_HEIGHT));

        // The three seconds count from when the dialog appears, not from onStart.
        SingletonScript<Handler>.Instance.HandleDelay(
            message =>
            {
                TutorialEnd();
            },
            3f);
    }

    protected override void onEnd()
    {
        base.onEnd();
        SingletonScript<AkTutorialManager>.Instance.Hide();
    }

    public override void OnClick(GameObject go, object obj)
    {
        
    }
}
