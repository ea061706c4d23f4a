/*
 * Warns that the level must be cleared undetected. It pauses the game, shows the dialog and a
 * silentTips prefab on the tutorial panel, and ends itself after four seconds. onEnd undoes each
 * part: it unpauses, destroys the tips object and hides the overlay. Taps are ignored, so the
 * timer is the only way out.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     关卡要求silent的时候，出现的小提示
/// </summary>
public class GameplaySilentKill : AkTutorial
{
    private GameObject silentTips;

    public override bool Condition()
    {
        return base.Condition();
    }

    protected override void onStart()
    {
        base.onStart();

        SingletonScript<ak_InGameManager>.Instance.OnPause(true);
        SingletonScript<AkTutorialManager>.Instance.Show();
        SingletonScript<AkTutorialManager>.Instance.ShowDialog(
            "Take down All Enemies [ff0000]Undetected[-]!",
            new Vector2(0, 0.32f), 
            new Vector2(200, ONE_LINE_LABEL_HEIGHT));

        var tipsResource = Resources.Load("Prefabs/UI/silentTips") as GameObject;
        silentTips = Instantiate(tipsResource) as GameObject;
        // Parenting the tips to the panel and pointing UIAnchor and UIStretch at it makes NGUI
        // place and size the tips relative to the tutorial panel.
        silentTips.transform.parent = SingletonScript<AkTutorialManager>.Instance.panel;
        silentTips.GetComponent<UIAnchor>().container = SingletonScript<AkTutorialManager>.Instance.panel.gameObject;
        silentTips.GetComponent<UIStretch>().container = SingletonScript<AkTutorialManager>.Instance.panel.gameObject;

        SingletonScript<Handler>.Instance.HandleDelay(
            message =>
            {
                TutorialEnd();
            },
            4f, true);
    }

    protected override void onEnd()
    {
        base.onEnd();
        SingletonScript<ak_InGameManager>.Instance.OnPause(false);
        Destroy(silentTips);
        SingletonScript<AkTutorialManager>.Instance.Hide();
    }

    public override void OnClick(GameObject go, object obj)
    {

    }
}
