/*
 * Runs the shop panel with a buck tab and a gold tab. Init loads both price tables. Reset picks a
 * tab, restyles the tab buttons and refills every slot from the matching table. Clicking a slot's
 * "shop_di" turns the tab and the slot's number into a platform purchase index.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Excel;
using jalriNor.Unity;

public class ak_ShopState : ak_NGUIPanelState
{
    /// <summary>
    /// Reset without arguments keeps whichever tab was last shown, starting with bucks.
    /// </summary>
    private ShopType shopType = ShopType.Buck;
    private List<Bucks> bucks;
    private List<Golds> golds;
    private bool itemInited = false;
    private GameObject itemsRoot;

    public override void Init()
    {
        base.Init();

        ak_NGUIPrefabHolder holder=new ak_NGUIPrefabHolder("ShopPanel");
        AddHolder(new ak_TopbarHolder("common_topbar", false));
        AddHolder(holder);
        itemsRoot=holder.GetComponent<Transform>("shop_items").gameObject;
        // The tables load only while null, so a repeated Init reuses them.
        if (bucks == null)
        {
            bucks = ak_GameData.Instance.SelectAll<Bucks>();
        }
        if (golds == null)
        {
            golds = ak_GameData.Instance.SelectAll<Golds>();
        }
    }
    
    public override void OnClick(GameObject go, object obj)
    {
        switch(go.name)
        {
            case "shop_buck_btn":
                // Clicking the tab that is already open does nothing.
                if (shopType == ShopType.Buck) break;
                Reset(ShopType.Buck);
                SingletonScript<SoundManager>.Instance.PlayEffect("system_seceltChange", true);
                break;
            case "shop_gold_btn":
                if (shopType == ShopType.Gold) break;
                Reset(ShopType.Gold);
                SingletonScript<SoundManager>.Instance.PlayEffect("system_seceltChange", true);
                break;
            case "shop_di":
                Transform parent = go.transform.parent;
                // The text after the parent's first nine characters must parse as the 1-based slot
                // number. Anything else throws FormatException.
                int index = int.Parse(parent.name.Substring(9));
                if (shopType == ShopType.Buck)
                {
                    Purchase(ShopType.Buck, index);
                }
                else if (shopType == ShopType.Gold)
                {
                    Purchase(ShopType.Gold, index);
                }
                break;
        }
    }

    public override void Reset(params object[] messages)
    {
        base.Reset(messages);
        ((ak_TopbarHolder) GetHolderByName("common_topbar")).ResetView();
        // A first message that is not a ShopType throws InvalidCastException.
        shopType = messages.Length == 0 ? shopType : (ShopType) messages[0];
        resetPage(shopType);

        // In the "Main" scene, the display camera stops rotating while the shop is open.
        if (Application.loadedLevelName == "Main")
        {
            SingletonScript<ak_DisplaySceneCamreRot>.Instance.rotate = false;
        }

    }

    private void resetPage(ShopType type)
    {
        // The open tab gets a yellow button with a dark brown label, and the other tab gets blue
        // with white.
        bool isBuckTab = type == ShopType.Buck;
        UISprite buckButton = GetHolderByName("ShopPanel").GetComponent<UISprite>("shop_tabs/shop_buck_tab/shop_buck_btn");
        UISprite goldButton = GetHolderByName("ShopPanel").GetComponent<UISprite>("shop_tabs/shop_gold_tab/shop_gold_btn");
        UILabel buckLabel = GetHolderByName("ShopPanel").GetComponent<UILabel>("shop_tabs/shop_buck_tab/shop_bucks");
        UILabel goldLabel = GetHolderByName("ShopPanel").GetComponent<UILabel>("shop_tabs/shop_gold_tab/shop_golds");

        setButtonSprite(buckButton, isBuckTab ? "yellowbutton" : "bluebutton");
        setButtonSprite(goldButton, isBuckTab ? "bluebutton" : "yellowbutton");
        buckLabel.color = isBuckTab ? new Color(0.192f, 0.137f, 0.0f) : Color.white;
        goldLabel.color = isBuckTab ? Color.white : new Color(0.192f, 0.137f, 0.0f);

        if (type == ShopType.Buck)
        {
            // Looks for a child named "shop_items" inside itemsRoot, whose children are the slots.
            Transform itemsTF = itemsRoot.transform.FindChild("shop_items");
            for (int i = 0; i < itemsTF.childCount; i++)
            {
                GameObject slot = itemsTF.GetChild(i).gameObject;
                int index = int.Parse(slot.name.Substring(9));
                // Slot numbers are 1-based: slot 1 reads row 0. A slot numbered beyond the table
                // throws.
                Bucks buck = bucks[index - 1];
                resetItemView(slot, buck);
            }
        }
        else
        {
            Transform itemsTF = itemsRoot.transform.FindChild("shop_items");
            for (int i = 0; i < itemsTF.childCount; i++)
            {
                GameObject slot = itemsTF.GetChild(i).gameObject;
                int index = int.Parse(slot.name.Substring(9));
                Golds gold = golds[index - 1];
                resetItemView(slot, gold);
            }
        }
    }

    /// <summary>
    /// Both row types fill the same slot layout, differing only in the currency icon. Any other
    /// object leaves the slot unchanged.
    /// </summary>
    private void resetItemView(GameObject slot , object info)
    {
        if (info is Bucks)
        {
            Bucks buck = (Bucks) info;
            GetComponent<UILabel>(slot, "shop_199").text = buck.price_dollars;
            GetComponent<UILabel>(slot, "shop_5000").text = buck.count.ToString();
            GetGameObject(slot, "shop_adfree").SetActiveRecursively(buck.adfree);
            UISprite icon = GetComponent<UISprite>(slot, "shop_item_icon");
            ak_NGUIResHelper.SetIcon(icon, buck.icon);
            ak_NGUIResHelper.SetIcon(GetComponent<UISprite>(slot, "shop_money_icon"), "UI/all_01.money_icon2");
        }
        else if(info is Golds)
        {
            Golds gold = (Golds)info;
            GetComponent<UILabel>(slot, "shop_199").text = gold.price_dollars;
            GetComponent<UILabel>(slot, "shop_5000").text = gold.count.ToString();
            GetGameObject(slot, "shop_adfree").SetActiveRecursively(gold.adfree);
            UISprite icon = GetComponent<UISprite>(slot, "shop_item_icon");
            ak_NGUIResHelper.SetIcon(icon, gold.icon);
            ak_NGUIResHelper.SetIcon(GetComponent<UISprite>(slot, "shop_money_icon"), "UI/all_01.gold_icon2");
        }
    }

    /// <summary>
    /// Gold slots map to product indices 0 upward. Buck slots are offset by 7, so buck slot 1 gives
    /// 7 and slot 3 gives 9.
    /// </summary>
    public void Purchase(ShopType type,int index)
    {
        switch (type)
        {
            case ShopType.Buck:
                DoodlePlatform.Purchase(7+(index-1));
                break;
            case ShopType.Gold:
                DoodlePlatform.Purchase(index-1);
                break;
            default:
                break;
        }
    }

}
