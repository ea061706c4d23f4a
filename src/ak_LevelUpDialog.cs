/*
 * Runs the level-up dialog, which shows the old and new levels and one reward with a collect
 * effect. Reset reads the reward adapter, the levels and a callback from the message array and
 * fills the panel. The yellow button runs the callback and goes back. A dark mask panel is kept
 * one depth below the dialog, and the feature view is shown while the dialog is up and hidden when
 * it leaves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.UI;

/// <summary>
/// 新的动态对话框
/// </summary>
public class ak_LevelUpDialog : ak_NGUIDialogState
{
    private int levelBefore;
    private int levelAfter;
    private ak_RewardAdpter rewardAdpter;

    private System.Action callback;

    public ak_LevelUpDialog()
    {
    }

    private string panelName = "LevelUpPanel";

    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder(panelName));
        AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
        // The mask must be created before this line. It is drawn one depth below the panel, so it
        // covers the scene but not the dialog.
        GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth = GetHolderByName(panelName).go.GetComponent<UIPanel>().depth - 1;
    }

    public override void OnClick(GameObject go, object obj)
    {
        SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);

        switch (go.name)
        {
            // confirm runs before UILast, so the callback fires while this dialog is still
            // current.
            case "tanchuang_yellowbutton":
                confirm();
                Singleton<DoodleLegion>.Instance.UILast();
                break;
        }
    }

    public override IEnumerator PushOut(IUIState state, params object[] messages)
    {
        DoodlePlatform.HideFeatureview();
        return base.PushOut(state, messages);
    }

    public override IEnumerator PopOut(IUIState state, params object[] messages)
    {
        DoodlePlatform.HideFeatureview();
        // When another dialog comes on top, this one is only deactivated for one frame and skips
        // the base exit transition. For any other state, each step of the base PopOut is passed
        // through.
        if (state is ak_NGUIDialogState)
        {
            this.Active(false);
            yield return null;
        }
        else
        {
            IEnumerator flyAway = base.PopOut(state, messages);
            while (flyAway.MoveNext())
            {
                yield return flyAway.Current;
            }
        }
    }

    public override void Reset(params object[] messages)
    {
        base.Reset(messages);
        // messages[0] must be an ak_RewardAdpter. With more than one message, indices 1–3 must be
        // two ints and a System.Action. Otherwise the levels and callback from the previous Reset
        // stay in place.
        rewardAdpter = (ak_RewardAdpter)messages[0];
        if (messages.Length > 1)
        {
            levelBefore = (int)messages[1];
            levelAfter = (int)messages[2];
            callback = (System.Action)messages[3];
        }

        // The labels read "LV." plus the level, so 3 becomes "LV.3".
        GetHolderByName(panelName)
            .GetComponent<UILabel>("tanchuang_detail/level_before")
            .text = "LV." + levelBefore;

        GetHolderByName(panelName)
            .GetComponent<UILabel>("tanchuang_detail/level_after")
            .text = "LV." + levelAfter;

        UISprite rewardSprite = GetHolderByName(panelName)
            .GetComponent<UISprite>("tanchuang_detail/tanchuang_gems_2_pic");
        ak_NGUIResHelper.SetIcon(rewardSprite, rewardAdpter.RewardIcon);

        GetHolderByName(panelName)
            .GetComponent<UILabel>("tanchuang_detail/tanchuang_num")
            .text = "x" + rewardAdpter.RewardAmount;

        // Weapon rewards, whose item id contains "P_weapon", are stretched to full width. Other
        // rewards are set to 0.513.
        if (rewardAdpter.ItemId.Contains("P_weapon"))
        {
            rewardSprite.GetComponent<UIStretch>().relativeSize.x = 1f;
        }
        else
        {
            rewardSprite.GetComponent<UIStretch>().relativeSize.x = 0.513f;
        }

        // A new collect effect is instantiated on every Reset.
        GameObject collectEffect = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/Effects/collectEffect");
        ak_NGUIResHelper.PlayParticleAt(rewardSprite.gameObject, collectEffect, null);

        DoodlePlatform.ShowFeatureviewRect(DoodlePlatform.LAND_BOTTOM);
    }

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
    }
}
