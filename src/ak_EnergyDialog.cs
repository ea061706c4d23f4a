/*
 * Shows the item04 energy panel with a dim mask behind it: the current count out of the limit, the
 * cost of refilling to the limit, and a countdown from the TIMER_ENERGY background timer. Init
 * builds the holders, reads the timer and label, paints the count once, and subscribes to item
 * changes, timer events and the per-frame update. Destroy removes those same subscriptions, so the
 * two must stay paired. The refill button either refills and closes, or closes and then opens a
 * shop after a short locked delay. Reset re-reads the timer and item so a reopened dialog shows
 * fresh values.
 */
using System;
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Excel;

public class ak_EnergyDialog : ak_NGUIDialogState
{
    private static string panelName = "EnergyPanel";

    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder(panelName));
        AddHolder(new ak_NGUIPrefabHolder("MaskPanel"));
        // The mask is placed one depth below the energy panel so it draws behind it. Both holders
        // must already be added, since they are looked up by name here.
        GetHolderByName("MaskPanel").go.GetComponent<UIPanel>().depth = GetHolderByName(panelName).go.GetComponent<UIPanel>().depth - 1;

        // OnBgTimer and Reset may later replace this timer, and update reads it every frame.
        energyTimer = SingletonScript<TimerManager>.Instance.GetBgTimer("TIMER_ENERGY");
        timeLabel = GetHolderByName(panelName).GetComponent<UILabel>("rate_detail/EN_time");

        var itemInfo = ak_GameData.Instance.GetItemConfig("item04");
        // Painting once from the current config fills the labels before any ItemConfig event
        // arrives.
        OnItemInfo(itemInfo);
        ak_EventManager.Instance.Register<ItemConfig>(OnItemInfo);
        ak_EventManager.Instance.Register<BgTimer>(OnBgTimer);

        SingletonScript<Handler>.Instance.AddUpdateAction(update);
    }

    public override void Destroy()
    {
        base.Destroy();

        ak_EventManager.Instance.Unregister<ItemConfig>(OnItemInfo);
        ak_EventManager.Instance.Unregister<BgTimer>(OnBgTimer);

        SingletonScript<Handler>.Instance.RemoveUpdateAction(update);
    }

    public override void OnClick(GameObject go, object obj)
    {
        SingletonScript<SoundManager>.Instance.PlayEffect("system_button");
        switch (go.name)
        {
            case "rate_close":
                DoodleLegion.Instance.UILast();
                break;
            case "rate_ratebutton":
                // RefillEnergy reports success. When it fails, the dialog still closes and the
                // player is routed to a shop.
                if (ak_GameData.Instance.RefillEnergy())
                {
                    DoodleLegion.Instance.UILast();
                }
                else
                {
                    DoodleLegion.Instance.UILast();
                    // Locking the UI manager blocks input during the 0.5 s wait, and the delayed
                    // action unlocks it before navigating.
                    SingletonScript<ak_NGUIManager>.Instance.IsLocked = true;

                    SingletonScript<Handler>.Instance.HandleDelay(delegate(Handler.Message message)
                            {
                                SingletonScript<ak_NGUIManager>.Instance.IsLocked = false;
                                ItemConfig itemInfo = ak_GameData.Instance.GetItemConfig("item04");
                                // The shop tab follows item04's price currency: item01 picks the
                                // Nuts shop, and any other value picks the Bucks shop.
                                ShopType shopType = itemInfo.price1.Equals("item01") ? ShopType.Nuts : ShopType.Bucks;
                                DoodleLegion.Instance.UINext<ak_ShopState>(shopType);
                            },
                            0.5f,
                            true);
                }
                break;
        }
    }

    public override void Reset(params object[] messages)
    {
        energyTimer = SingletonScript<TimerManager>.Instance.GetBgTimer("TIMER_ENERGY");
        ItemConfig itemInfo = ak_GameData.Instance.GetItemConfig("item04");
        OnItemInfo(itemInfo);
    }

    private void OnBgTimer(BgTimer bgTimer)
    {
        if (bgTimer.key.Equals("TIMER_ENERGY"))
        {
            // Clearing the timer stops update from writing while the fired timer is replaced.
            // After 1 s the same key is looked up again, so the countdown resumes from whichever
            // timer is registered then.
            energyTimer = null;
            SingletonScript<Handler>.Instance.HandleDelay(
                        delegate(Handler.Message message)
                        {
                            energyTimer = SingletonScript<TimerManager>.Instance.GetBgTimer("TIMER_ENERGY");
                        },
                        1.0f,
                        true);
        }
    }

    private void OnItemInfo(ItemConfig itemInfo)
    {
        if (itemInfo.id.Equals("item04"))
        {
            int count = itemInfo.count;
            int limit = itemInfo.count_limit;

            var countLabel = GetHolderByName(panelName).GetComponent<UILabel>("rate_detail/EN_NUM");

            // Count and limit are zero-padded to two digits, and the count is wrapped in a colour
            // tag. For example, 3 of 10 shows " [ffd200]03[-]/10".
            countLabel.text = string.Format(" [ffd200]{0}[-]/{1}", count.ToString("D2"), limit.ToString("D2"));
            // The price icon and text are refreshed only below the limit, so at full energy they
            // keep their previous values.
            if (count < limit)
            {
                var goldIcon = GetHolderByName(panelName).GetComponent<UISprite>("rate_rate/level_gold_icon");
                ak_NGUIResHelper.SetIcon(goldIcon, ak_GameData.Instance.GetItemConfig(itemInfo.price1).icon);
                var priceLabel = GetHolderByName(panelName).GetComponent<UILabel>("rate_rate/rate_rate");
                // The price scales with the missing energy. With limit 10, count 3 and
                // price1_count 5, the label shows 35.
                priceLabel.text = ((limit - count) * itemInfo.price1_count).ToString();
            }
        }
    }

    private BgTimer energyTimer;
    private UILabel timeLabel;
    
    private void update()
    {
        if (energyTimer != null && energyTimer.timeSpan.TotalSeconds > 0)
        {
            // The first three characters of the time string are dropped. The label is written only
            // while the timer exists and has time left.
            timeLabel.text = energyTimer.GetTimeStr().Substring(3);
        }
    }
}
