/*
 * Shows a dialog for one LtoInfo offer, with a mask behind it, a live countdown and a purchase
 * button. Reset takes the offer from the first message, attaches its TIMER_LTO_ background timer,
 * and fills the reward icons, labels and prices. The widget visibility toggles are deferred by one
 * frame through a coroutine. Update rewrites the countdown each frame, and OnBgTimer closes the
 * dialog when this offer's timer fires while the dialog is on top. The static OnPurchaseSuccsess
 * grants the rewards, withdraws the offer, returns and refreshes the menu, and may open the weapon
 * upgrade screen for a newly unlocked weapon.
 */
using System;
using System.Collections.Generic;
using jalriNor.UI;
using System.Collections;
using jalriNor.Unity;
using jalriNor.Unity.NGUI;
using jalriNor.Cs;
using jalriNor.Excel;
using UnityEngine;
using jalriNor.Unity.Scenes;

public class ak_LtoState : ak_NGUIDialogState
{
    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder("LtoPanel"));
        AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
        // The mask is placed one depth below the offer panel so it draws behind it.
        GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth = GetHolderByName("LtoPanel").go.GetComponent<UIPanel>().depth - 1;

        SingletonScript<Handler>.Instance.AddUpdateAction(Update);
        // Init and Destroy must register and remove the same update and timer handlers.
        ak_EventManager.Instance.Register<BgTimer>(OnBgTimer);
    }

    public override void Destroy()
    {
        SingletonScript<Handler>.Instance.RemoveUpdateAction(Update);
        ak_EventManager.Instance.Unregister<BgTimer>(OnBgTimer);
    }

    public override void OnClick(GameObject go, object obj)
    {
        switch (go.name)
        {
            case "LTO_close":
                DoodleLegion.Instance.UILast();
                break;
            case "LTO_yellowbutton":
                // The buy button starts platform purchase 6. Rewards are granted by
                // OnPurchaseSuccsess.
                DoodlePlatform.Purchase(6);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Waits one frame, then runs the action; a null action is skipped.
    /// </summary>
    private IEnumerator delayOneFrame(Action action)
    {
        yield return null;
        if (action != null)
        {
            action();
        }
    }

    public override void Reset(params object[] messages)
    {
        base.Reset(messages);

        ak_NGUIPrefabHolder ltoPanel = GetHolderByName("LtoPanel");
        // Reset needs at least one message, and the first must be an LtoInfo or null.
        item = (LtoInfo)messages[0];
        if (item != null)
        {
            item.Init();
            // The timer key is built from the offer key: key "a" gives "TIMER_LTO_a". OnBgTimer
            // matches the same format.
            item.bgTimer = SingletonScript<TimerManager>.Instance.GetBgTimer("TIMER_LTO_" + item.key);

            // The sprite flag is set a frame later through delayOneFrame. The lambda captures
            // ltoPanel and reads item.adfree when it runs.
            SingletonScript<Handler>.Instance.StartCoroutine(delayOneFrame(() => ltoPanel.GetComponent<UISprite>("LTO_item/LTO_adfree").enabled = item.adfree));
            
            // rewards is a comma-separated id list, and at most the first two ids are shown. With
            // one id, the extra widgets are hidden and that id fills the main icon and name. With
            // two or more, the first id sets only the name label and the second sets the bucks
            // icon and number.
            string[] rewardIds = item.rewards.Split(',');
            if (rewardIds.Length == 1)
            {
                SingletonScript<Handler>.Instance.StartCoroutine(delayOneFrame(() =>
                {
                    ltoPanel.GetComponent<UISprite>("LTO_item/LTO_add_d0").enabled = false;
                    ltoPanel.GetComponent<UISprite>("LTO_item/LTO_bucks_3_pic").enabled = false;
                    ltoPanel.GetComponent<UILabel>("LTO_item/LTO_num").enabled = false;

                }));
                setRewardInfo(rewardIds[0], ltoPanel.GetComponent<UISprite>("LTO_item/LTO_bow"), ltoPanel.GetComponent<UILabel>("LTO_item/LTO_bowname"));
            }
            else
            {
                SingletonScript<Handler>.Instance.StartCoroutine(delayOneFrame(() =>
                {
                    ltoPanel.GetComponent<UISprite>("LTO_item/LTO_add_d0").enabled = true;
                    ltoPanel.GetComponent<UISprite>("LTO_item/LTO_bucks_3_pic").enabled = true;
                    ltoPanel.GetComponent<UILabel>("LTO_item/LTO_num").enabled = true;
                }));
                setRewardInfo(rewardIds[0], null, ltoPanel.GetComponent<UILabel>("LTO_item/LTO_bowname"));
                setRewardInfo(rewardIds[1], ltoPanel.GetComponent<UISprite>("LTO_item/LTO_bucks_3_pic"), ltoPanel.GetComponent<UILabel>("LTO_item/LTO_num"));
            }
            // Prices are inserted as they are; an old_price of 9.99 shows "NOT $9.99".
            ltoPanel.GetComponent<UILabel>("LTO_oldprise/LTO_num").text = string.Format("NOT ${0}", item.old_price);
            ltoPanel.GetComponent<UILabel>("LTO_yellowbutton/LTO_just499").text = string.Format("JUST ${0}", item.price_count);
            ltoPanel.GetComponent<UILabel>("LTO_50off/LTO_discount").text = string.Format("{0}", item.discount);
        }

        // The countdown label is looked up on every Reset. Update writes to it only when both the
        // label and the item are set.
        timeLabel = GetHolderByName("LtoPanel").GetComponent<UILabel>("LTO_time/LTO_time");
    }

    /// <summary>
    /// Stops silently when the reward id has no config. A reward_type containing "weapon" shows the
    /// weapon's name; any other shows "x" plus the count, so count 3 gives "x3".
    /// </summary>
    private void setRewardInfo(string rewardId, UISprite icon, UILabel numLabel)
    {
        RewardConfig rewardConfig = ak_GameData.Instance.GetRewardConfig(rewardId);
        if (rewardConfig == null)
        {
            return;
        }

        // numLabel must not be null, since both branches write to it.
        if (rewardConfig.reward_type.Contains("weapon"))
            numLabel.text = ak_GameData.Instance.GetWeaponInfo(rewardConfig.reward_type).name;
        else
            numLabel.text = string.Format("x{0}", rewardConfig.count);
        if (icon != null)
        {
            // Weapon icons get a wider stretch than other icons, and the icon must carry a
            // UIStretch component.
            Vector2 relativeSize = rewardConfig.reward_type.Contains("weapon") ? new Vector2(0.4f, 0.786f) : new Vector2(0.21f, 0.685f);
            icon.GetComponent<UIStretch>().relativeSize = relativeSize;
            ak_NGUIResHelper.SetIcon(icon, rewardConfig.icon);
            Debug.Log(rewardConfig.icon);
        }      
    }

    private UILabel timeLabel;
    
    private LtoInfo item;

    private void Update()
    {
        if (item != null && timeLabel != null)
        {
            // The countdown is rewritten each frame with a "TIME LEFT:" prefix.
            timeLabel.text = string.Format("TIME LEFT: {0}", item.GetTimeStr());
        }  
    }

    private void OnBgTimer(BgTimer bgTimer)
    {
        // Timer events are ignored unless this state is on top, which is checked by its key
        // string.
        if (!DoodleLegion.Instance.UICurrent().Key().Equals("ak_LtoState"))
        {
            Debug.Log("not ltostate");
            return;
        }

        // Only this offer's own timer closes the dialog.
        if (item != null && bgTimer.key.Equals("TIMER_LTO_" + item.key))
        {
            DoodleLegion.Instance.UILast();
        }
    }

    /// <summary>
    /// Static, working only from the passed offer; a null offer does nothing.
    /// </summary>
    public static void OnPurchaseSuccsess(LtoInfo ltoInfo)
    {
        if (ltoInfo == null)
        {
            return;
        }

        string weaponId = string.Empty;

        // Each reward id is resolved and unknown ids are skipped. Weapon types unlock the weapon
        // and remember its id, so the last weapon wins; other types add their count to the item
        // config.
        string[] rewards = ltoInfo.rewards.Split(',');
        for (int i = 0; i < rewards.Length; i++)
        {
            RewardConfig rewardConfig = ak_GameData.Instance.GetRewardConfig(rewards[i]);
            if (rewardConfig == null) {continue;}
                
            if (rewardConfig.reward_type.Contains("weapon"))
            {
                weaponId = rewardConfig.reward_type;
                ak_GameData.Instance.UnlockWeapon(rewardConfig.reward_type);

            }
            else
            {
                ak_GameData.Instance.UpdateItemConfig(rewardConfig.reward_type, rewardConfig.count, true);
            } 
        }
        // The offer is switched off and saved. Then the top state is closed and the menu is reset
        // so its offer buttons refresh.
        ltoInfo.Offer(false);
        ak_GameData.Instance.Update<jalriNor.Excel.LtoInfo>(ltoInfo);
        DoodleLegion.Instance.UILast();
        SingletonScript<ak_NGUIManager>.Instance.GetState<ak_MenuState>().Reset();

        // After 0.2 s, if a weapon was granted, it is equipped and the upgrade screen opens.
        SingletonScript<Handler>.Instance.HandleDelay(
                delegate(Handler.Message message)
                    {
                        if (!String.IsNullOrEmpty(weaponId))
                        {
                            ak_WeaponUpgradeState.equipBow(weaponId);
                            DoodleLegion.Instance.UINext<ak_WeaponUpgradeState>();
                        }
                    },
                0.2f,
                true);        
        
    }
}
