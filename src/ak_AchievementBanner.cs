/*
 * Shows a slide-in banner for an unlocked achievement. showBanner fills the banner's icon, number
 * and name labels from an Achievements record, then restarts the bannerDelay coroutine. The
 * coroutine snaps the child TweenAnchor back to its start offset, plays it forward, holds it for
 * one second, plays it in reverse, and then disables it.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Excel;
using jalriNor.Async;

public class ak_AchievementBanner : MonoBehaviour
{

    TweenAnchor ta;

    private Vector2 from = new Vector2(0f, 0.6f), to = new Vector2(0f, 0.31f);

    void Awake()
    {
        ta = GetComponentInChildren<TweenAnchor>();
    }

    public void showBanner(Achievements achv)
    {
        // Every child path below must exist under "achievement_idle", or Find returns null and the
        // next call throws.
        Transform bg = transform.Find("achievement_idle");

        UISprite icon = bg.Find("achievement_icon_1").GetComponent<UISprite>();
        ak_NGUIResHelper.SetIcon(icon, achv.icon);

        bg.Find("achievement_num").GetComponent<UILabel>().text = achv.number;
        bg.Find("achievement_Archery").GetComponent<UILabel>().text = achv.name;

        // Stopping by the same string name cancels a banner that is still running, so a new
        // achievement restarts the animation from its beginning.
        StopCoroutine("bannerDelay");
        StartCoroutine("bannerDelay");
    }

    IEnumerator bannerDelay()
    {

        // PlayForward followed at once by disable and ResetToBeginning snaps the tween to its
        // start state without animating it.
        ta.PlayForward();
        ta.enabled = false;
        ta.ResetToBeginning();
        // Puts the anchor at (0, 0.6), the off-screen start position, before the tween is enabled
        // again.
        ta.GetComponent<UIAnchor>().relativeOffset = from;

        yield return null;

        ta.PlayForward();
        ta.enabled = true;
        // The nested wait enumerator is advanced by hand once per frame, so this coroutine yields
        // only null until the wait reports that it is done.
        IEnumerator wait = new WaitForRealSeconds(1f).CoroutineMethod();
        while (wait.MoveNext())
        {
            yield return null;
        }
        ta.PlayReverse();
        // Waiting the tween's own duration lets the reverse play finish before the tween is
        // disabled.
        wait = new WaitForRealSeconds(ta.duration).CoroutineMethod();
        while (wait.MoveNext())
        {
            yield return null;
        }
        ta.enabled = false;
    }
}
