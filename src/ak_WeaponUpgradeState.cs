/*
 * Drives a weapon upgrade screen with a Bow tab and an Arrow tab, built from the WeaponInfo table,
 * where rows 0 to 3 are arrows and rows 4 and up are bows. Init clones one prototype button per
 * weapon into two grids, and Reset picks the equipped bow and lays out the bow grid. Clicks go
 * through OnClick, which updates the selection indices or currentType and then calls resetLeft and
 * resetRight. Those two redraw the power summary, level, buttons and stat rows from the selection.
 * getWeaponId turns the current tab and its selection index into an item id. Buying, equipping and
 * upgrading write to ak_GameData before the panels are redrawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity;

public enum UpgradeType
{
    Bow = 2,
    Arrow = 1
}

public class ak_WeaponUpgradeState : ak_NGUIPanelState
{
    /// <summary>
    /// Grids for the two tabs, filled in Init and sorted and repositioned once by the init
    /// coroutines.
    /// </summary>
    private UITable arrowTable;
    private UITable bowTable;
    /// <summary>
    /// Local x the bow scroll view springs to for the first button. initBowButtonsC replaces this
    /// value once the bow grid has been laid out.
    /// </summary>
    private float scrollviewStartPosX = -146;

    /// <summary>
    /// Guards that keep each grid's layout coroutine from running more than once; Init clears both.
    /// </summary>
    private bool arrowButtonInited;
    private bool bowButtonInited;

    /// <summary>
    /// The active tab. getWeaponId, resetLeft and resetRight all branch on it, so it must be set
    /// before they are called.
    /// </summary>
    UpgradeType currentType = UpgradeType.Bow;

    /// <summary>
    /// Selection index within each grid, taken from the numeric suffix of the button names, so 0 is
    /// always the prototype button.
    /// </summary>
    private int select_arrow_btn = 0;
    private int select_bow_btn = 0;

    /// <summary>
    /// Each stat name is both the field read from an UpgradeConfig and the suffix of its row object
    /// "upgrade_" + name. On the bow page all four rows are shown.
    /// </summary>
    List<string> bowFileds = new List<string>() { "base_atk", "speed", "stability", "convergent" };
    /// <summary>
    /// Only index 1 is read, for the icon of the second row on the bow page.
    /// </summary>
    List<string> bowFiledIcon = new List<string>() { "baseattack_icon", "bowspeed_icon", string.Empty, string.Empty };
    /// <summary>
    /// Index 0 fills the attack row for every arrow. Index 1 + select_arrow_btn picks the second
    /// row's stat, so arrow 0 shows normal_crt and arrow 2 shows div_num.
    /// </summary>
    List<string> arrowFileds = new List<string>() { "arrow_atk", "normal_crt", "ex_rng", "div_num", "normal_crt" };
    List<string> arrowFiledIcon = new List<string>() { "baseattack_icon", "arrowcritical_icon", "arrowexplo_icon", "arrowsplit_icon", "arrowcritical_icon" };

    /// <summary>
    /// Parallel to arrowFileds: the caption for the same index.
    /// </summary>
    List<string> arrowFiledName = new List<string>() { "BASE ATTACK", "CRITICAL", "RANGE", "TARGET", "CRITICAL" };

    /// <summary>
    /// Divisors for progress bar fills: displayValue(field) / max. Every field passed to
    /// setProperty must have a key here, or the lookup throws.
    /// </summary>
    private Dictionary<string, float> propertyMaxDict = new Dictionary<string, float>()
    {
        { "arrow_atk", 500},
        { "normal_crt", 25},
        { "ex_rng", 15},
        { "div_num", 5},

        { "base_atk", 250},
        { "speed", 140},
        { "stability", 140},
        { "convergent", 140},
    };

    /// <summary>
    /// Adds the holders and fills both grids. The 3D stage holder exists only on high or mid system
    /// levels, so every use of BowArrowStage or the display models is guarded by the same check.
    /// </summary>
    public override void Init()
    {
        AddHolder(new ak_TopbarHolder("common_topbar", false));
        if (SysInfoManager.IsSysLevelHighOrMid)
        {
            AddHolder(new ak_BowArrowStageHolder("BowArrowStage"));
        }
        AddHolder(new ak_BowArrowTextureHolder("WeaponPanel"));

        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");
        // The existing upgrade_btn0 object is used as-is for weapon row 0. Rows 1 to 3 are copies
        // of it.
        GameObject prototype = holder.GetComponent<Transform>("arrow_buttons/Grid/upgrade_btn0").gameObject;
        var weaponInfos = ak_GameData.Instance.SelectAll<WeaponInfo>();
        arrowTable = holder.GetComponent<UITable>("arrow_buttons/Grid");
        GetComponent<UILabel>(prototype, "upgrade_bowname").text = weaponInfos[0].name;
        ak_NGUIResHelper.SetIcon(GetComponent<UISprite>(prototype, "upgrade_icon_bow1_pic"), weaponInfos[0].icon);
        for (int i = 1; i < 4; i++)
        {
            // A copy is named "upgrade_btn0(Clone)". Substring(0, 11) keeps "upgrade_btn" and the
            // row index is appended, so i=2 gives "upgrade_btn2". OnClick and refreshButtons parse
            // that suffix back.
            GameObject go = UnityEngine.Object.Instantiate(prototype) as GameObject;
            go.transform.parent = prototype.transform.parent;
            go.name = string.Format("{0}{1}", go.name.Substring(0, 11), i);
            // Only the copies are subscribed here; each NGUIClick anywhere under the copy reports
            // to OnClick.
            foreach (NGUIClick click in go.GetComponentsInChildren<NGUIClick>())
            {
                click.onClick += OnClick;
            }
            GetComponent<UILabel>(go, "upgrade_bowname").text = weaponInfos[i].name;
            UISprite icon = GetComponent<UISprite>(go, "upgrade_icon_bow1_pic");
            ak_NGUIResHelper.SetIcon(icon, weaponInfos[i].icon);
        }


        bowTable = holder.GetComponent<UITable>("bow_buttons/Grid");
        // The bow grid's own prototype takes weapon row 4, so bow index 0 is row 4.
        prototype = holder.GetComponent<Transform>("bow_buttons/Grid/upgrade_btn0").gameObject;
        GetComponent<UILabel>(prototype, "upgrade_bowname").text = weaponInfos[4].name;
        ak_NGUIResHelper.SetIcon(GetComponent<UISprite>(prototype, "upgrade_icon_bow1_pic"), weaponInfos[4].icon);
        // Bow copies get a two-digit suffix from i - 4: row 5 becomes "upgrade_btn01". int.Parse
        // reads it back as 1. This loop needs at least five weapon rows, since row 4 is read
        // unconditionally.
        for (int i = 5; i < weaponInfos.Count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(prototype) as GameObject;
            go.transform.parent = prototype.transform.parent;
            go.name = string.Format("{0}{1}", go.name.Substring(0, 11), (i - 4).ToString("D2"));
            foreach (NGUIClick click in go.GetComponentsInChildren<NGUIClick>())
            {
                click.onClick += OnClick;
            }
            GetComponent<UILabel>(go, "upgrade_bowname").text = weaponInfos[i].name;
            UISprite icon = GetComponent<UISprite>(go, "upgrade_icon_bow1_pic");
            ak_NGUIResHelper.SetIcon(icon, weaponInfos[i].icon);
        }

        arrowButtonInited = false;
        bowButtonInited = false;
    }

    /// <summary>
    /// Dispatches on the clicked object's name. Every branch that changes data or selection ends by
    /// redrawing through resetLeft and resetRight.
    /// </summary>
    public override void OnClick(GameObject go, object obj)
    {
        Transform root;
        string weaponId = string.Empty;
        WeaponInfo weaponInfo = null;
        switch (go.name)
        {
            case "upgrade_bow1_bg":
            case "upgrade_bow2_bg":
                // The clicked background sits at upgrade_bowblue/upgrade_bow1_bg under the button,
                // so two parents up is the button whose name carries the index.
                Transform buttonRoot = go.transform.parent.parent;
                int index = int.Parse(buttonRoot.name.Substring(11));
                // The index is stored for the active tab only; the other tab keeps its own
                // selection.
                bool isArrowPage = currentType == UpgradeType.Arrow;
                if (isArrowPage)
                {
                    select_arrow_btn = index;
                }
                else
                {
                    select_bow_btn = index;
                }
                resetLeft();
                resetRight();
                scrollEffect(isArrowPage);
                Handler.Instance.StartCoroutine(selectWeaponEffectC());
                SoundManager.Instance.PlayEffect("system_button", true);
                break;
            case "upgrade_bow_blue_bg":
            case "upgrade_bow_yellow_bg":
                // The tab background's parent is upgrade_bow or upgrade_arrow, and switchPage keys
                // on that name.
                root = go.transform.parent;
                switchPage(root.name);
                Handler.Instance.StartCoroutine(selectWeaponEffectC());
                SoundManager.Instance.PlayEffect("system_seceltChange", true);
                break;
            case "upgrade_start_yellow":
                // Buy branch: the weapon's ItemConfig holds its price2 currency id and
                // price2_count. If the weapon has no item entry, nothing happens.
                weaponId = getWeaponId(currentType);
                ItemConfig bowItem = ak_GameData.Instance.GetItemConfig(weaponId);
                if (bowItem == null)
                {
                    break;
                }
                ItemConfig currencyItem = ak_GameData.Instance.GetItemConfig(bowItem.price2);
                // When the currency balance is short, the shop opens on the matching tab: "item02"
                // maps to Bucks and any other currency to Gold. Nothing is charged.
                if (bowItem.price2_count > currencyItem.count)
                {
                    Debug.Log("bucks/golds is not enough");
                    ShopType shopType = bowItem.price2.Equals("item02") ? ShopType.Bucks : ShopType.Gold;
                    DoodleLegion.Instance.UINext<ak_ShopState>(shopType);
                    break;
                }
                // Charge first, then unlock, then equip, so the redraw below sees the weapon as
                // owned and equipped.
                ak_GameData.Instance.UpdateItemConfig(bowItem.price2, -bowItem.price2_count, true);
                ak_GameData.Instance.UnlockWeapon(weaponId);
                equipBow(weaponId);
                SoundManager.Instance.PlayEffect("system_unlock", false);
                resetLeft();
                resetRight();
                break;
            case "upgrade_blue":
                // The equip button is only shown on the bow page, and this check keeps the branch
                // a no-op on the arrow page as well.
                if (currentType == UpgradeType.Bow)
                {
                    string weaponID = getWeaponId(currentType);
                    equipBow(weaponID);
                    resetLeft();
                    resetRight();
                    SoundManager.Instance.PlayEffect("system_equip", false);
                }
                break;
            case "upgrade_start_green":
                // Upgrade branch: the cost is taken from the next level's UpgradeConfig, not the
                // current one. A weapon already at max_level is left unchanged.
                weaponId = getWeaponId(currentType);
                weaponInfo = ak_GameData.Instance.GetWeaponInfo(weaponId);
                bool isUpgradeAvailable = weaponInfo.level < weaponInfo.max_level;
                if (!isUpgradeAvailable)
                {
                    break;
                }
                UpgradeConfig currentUpgradeConfig = ak_GameData.Instance.GetUpgradeInfo(weaponInfo);
                UpgradeConfig nextUpgradeConfig = ak_GameData.Instance.GetUpgradeInfo(weaponInfo.type, weaponInfo.level + 1);
                ItemConfig currencyItem2 = ak_GameData.Instance.GetItemConfig(nextUpgradeConfig.cost_type);
                if (nextUpgradeConfig.cost_amount > currencyItem2.count)
                {
                    Debug.Log("bucks/golds is not enough");
                    ShopType shopType = nextUpgradeConfig.cost_type.Equals("item02") ? ShopType.Bucks : ShopType.Gold;
                    DoodleLegion.Instance.UINext<ak_ShopState>(shopType);
                    break;
                }
                // The level is raised and saved before the currency is deducted. Both happen only
                // after the balance check above passed.
                weaponInfo.level++;
                ak_GameData.Instance.Update(weaponInfo);
                ak_GameData.Instance.UpdateItemConfig(nextUpgradeConfig.cost_type, -nextUpgradeConfig.cost_amount, true);
                resetLeft();
                resetRight();
                // The effect needs the BowArrowStage holder, which Init adds only under this same
                // condition.
                if (SysInfoManager.IsSysLevelHighOrMid)
                {
                    playUpgradeEffect();
                }
                if (currentType == UpgradeType.Arrow)
                {
                    FlurryLogger.Instance.Arrow_Upgrade(weaponId);
                }
                else
                {
                    FlurryLogger.Instance.Bow_Upgrade(weaponId);
                }
                break;
        }

    }

    /// <summary>
    /// Unequips the currently equipped bow, equips the given one and records its id in the
    /// player_equiped_bow preference. When the id is already the equipped bow, the second write
    /// sets it back to true, so it stays equipped.
    /// </summary>
    public static void equipBow(string newEquipedBow)
    {
        var equipedBow = ak_GameData.Instance.GetEquipedBowInfo();
        equipedBow.equipped = false;
        ak_GameData.Instance.Update(equipedBow);
        Debug.Log(equipedBow.id + "  " + equipedBow.equipped);
        var newBow = ak_GameData.Instance.GetWeaponInfo(newEquipedBow);
        newBow.equipped = true;
        ak_GameData.Instance.Update(newBow);
        GameContext.Instance.SetKvPref("player_equiped_bow", newEquipedBow);
    }

    /// <summary>
    /// Spawns a short particle effect above the stage models and destroys it after 0.7 seconds.
    /// </summary>
    private void playUpgradeEffect()
    {
        GameObject effctGO = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/Effects/lizi_shengji");
        effctGO.layer = LayerMask.NameToLayer("Bow");
        // Only the root and its direct children are moved to the Bow layer; deeper descendants
        // keep their layer.
        for (int i = 0; i < effctGO.transform.GetChildCount(); i++)
        {
            effctGO.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Bow");
        }
        effctGO.transform.position = GetHolderByName("BowArrowStage").go.transform.Find("stage/Models").position + new Vector3(0, 0.3f, 0.3f);
        Handler.Instance.HandleDelay((e) =>
        {
            UnityEngine.Object.Destroy(effctGO);
        }, 0.7f, false);
        SoundManager.Instance.PlayEffect("system_upgrade", true);
    }

    /// <summary>
    /// Sets currentType from the tab name: "upgrade_arrow" selects Arrow and any other name selects
    /// Bow. It swaps the two tab sprites and label colours and redraws.
    /// </summary>
    private void switchPage(string page_name)
    {
        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");
        bool isArrowPage = page_name.Equals("upgrade_arrow");
        bool isBowPage = page_name.Equals("upgrade_bow");
        var bowbg = holder.GetComponent<UISprite>("upgrade_tabs/upgrade_bow/upgrade_bow_yellow_bg");
        var arrowbg = holder.GetComponent<UISprite>("upgrade_tabs/upgrade_arrow/upgrade_bow_blue_bg");
        var bowlabel = holder.GetComponent<UILabel>("upgrade_tabs/upgrade_bow/upgrade_bow");
        var arrowlabel = holder.GetComponent<UILabel>("upgrade_tabs/upgrade_arrow/upgrade_arrow");
        currentType = isArrowPage ? UpgradeType.Arrow : UpgradeType.Bow;
        setButtonSprite(bowbg, isArrowPage ? "bow_blue_bg" : "bow_yellow_bg");
        setButtonSprite(arrowbg, isArrowPage ? "bow_yellow_bg" : "bow_blue_bg");
        bowlabel.color = isArrowPage ? Color.white : new Color(49 / 255.0f, 35 / 255.0f, 0 / 255.0f);
        arrowlabel.color = isArrowPage ? new Color(49 / 255.0f, 35 / 255.0f, 0 / 255.0f) : Color.white;

        resetLeft();
        resetRight();
        // The arrow grid is laid out lazily on the first visit to the Arrow tab; the flag is set
        // straight away, so later visits skip it.
        if (isArrowPage && !arrowButtonInited)
        {
            Handler.Instance.StartCoroutine(initArrowButtonsC());
            arrowButtonInited = true;
        }
    }


    /// <summary>
    /// Runs each time the screen is shown. It selects the equipped bow, lays out the bow grid once
    /// and scrolls the bow list to the selection.
    /// </summary>
    public override void Reset(params object[] messages)
    {
        base.Reset(messages);

        ((ak_TopbarHolder)GetHolderByName("common_topbar")).ResetView();

        var allBows = ak_GameData.Instance.SelectAll<WeaponInfo>();
        // Scans bow rows only, from row 4 on. Row 6 equipped gives select_bow_btn = 2. If no bow
        // is equipped, the previous selection is kept.
        for (int i = 4; i < allBows.Count; i++)
        {
            if (allBows[i].equipped)
            {
                select_bow_btn = i - 4;
                break;
            }
        }
        string root = "arrow_buttons/";
        if (currentType == UpgradeType.Bow)
        {
            root = "bow_buttons/";
            string weapon = GameContext.Instance.GetKvPref<string>("player_equiped_bow");
        }

        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");
        GameObject prototype = holder.GetComponent<Transform>(root + "Grid/upgrade_btn0").gameObject;
        // Highlights button 0 of the active grid. resetLeft then runs refreshButtons, which sets
        // every button's highlight from the stored selection.
        seleceButton(prototype.transform, true);
        resetLeft();
        resetRight();
        ak_DisplaySceneCamreRot.Instance.rotate = false;
        ak_DisplaySceneCamreRot.Instance.GetComponentInChildren<SimpleBlurEffect>().enabled = false;
        SimpleBlurEffect.setBlurActive(false);
        initBowButtons();

        AkTutorialManager.Instance.StartTutorial<UpgradeBowUp>(null);
        FlurryLogger.Instance.Upgrade_Open();

        // The scroll is delayed so the bow grid can take its position first. It always targets the
        // bow list, whichever tab is active.
        Handler.Instance.HandleDelay((e) =>
        {
            scrollEffect(false);
        }, 0.1f, false);
    }

    private void initBowButtons()
    {
        if (bowButtonInited)
        {
            return;
        }
        Handler.Instance.StartCoroutine(initBowButtonsC());
        bowButtonInited = true;
    }

    /// <summary>
    /// Waits three frames before sorting and repositioning the table, then activates the grid on
    /// each of the next two frames.
    /// </summary>
    private IEnumerator initArrowButtonsC()
    {
        yield return null;
        yield return null;
        yield return null;
        arrowTable.sorted = true;
        arrowTable.repositionNow = true;
        yield return null;
        arrowTable.gameObject.SetActiveRecursively(true);
        yield return null;
        arrowTable.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// Same layout sequence as for arrows. Afterwards it derives the scroll start from the panel
    /// width times the bow list anchor's relative x offset plus 4. For example, a 1000-wide panel
    /// with offset -0.15 gives -146.
    /// </summary>
    private IEnumerator initBowButtonsC()
    {
        yield return null;
        yield return null;
        yield return null;
        bowTable.sorted = true;

        bowTable.repositionNow = true;
        yield return null;
        bowTable.gameObject.SetActiveRecursively(true);
        yield return null;
        bowTable.gameObject.SetActiveRecursively(true);
        scrollviewStartPosX = GetHolderByName("WeaponPanel").GetComponent<UIScrollView>("bow_buttons").transform.localPosition.x + 4;
        var anchorX = GetHolderByName("WeaponPanel").GetComponent<UIAnchor>("bow_buttons").relativeOffset.x;
        var panelW = GetHolderByName("WeaponPanel").go.GetComponent<UIPanel>().width;
        scrollviewStartPosX = panelW * anchorX + 4;
    }


    /// <summary>
    /// Left panel: shows the equipped bow's power and saves it as player_power. It also toggles the
    /// models and the grids, refreshes the buttons and sets the tab red dots.
    /// </summary>
    private void resetLeft()
    {
        bool isArrowPage = currentType == UpgradeType.Arrow;
        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");
        UILabel uiNumberLabel = holder.GetComponent<UILabel>("upgrade_title/upgrade_number");
        UILabel uiNumberAddLabel = holder.GetComponent<UILabel>("upgrade_title/upgrade_number_add");
        int curValue = calcPower();
        uiNumberLabel.text = curValue.ToString();
        GameContext.Instance.SetKvPref("player_power", curValue);
        var weaponEquiped = ak_GameData.Instance.GetEquipedBowInfo();
        var weaponInfo = ak_GameData.Instance.GetWeaponInfo(getWeaponId(UpgradeType.Bow));
        // On the bow page with a bow other than the equipped one selected, it shows that bow's
        // power in place of the delta. The number is green when it beats the current power and red
        // otherwise.
        if (!isArrowPage && weaponEquiped.id != weaponInfo.id)
        {
            holder.GetComponent<UIWidget>("upgrade_title/upgrade_change_equiped").gameObject.SetActiveRecursively(true);
            uiNumberAddLabel.text = string.Empty;
            UILabel uiNumberLessLabel = holder.GetComponent<UILabel>("upgrade_title/upgrade_change_equiped/upgrade_number2");
            int nextValue = (int)ak_GameData.Instance.CalcPower(weaponInfo);
            uiNumberLessLabel.text = nextValue.ToString();
            uiNumberLessLabel.color = nextValue > curValue ? Color.green : Color.red;
        }
        else
        {
            holder.GetComponent<UIWidget>("upgrade_title/upgrade_change_equiped").gameObject.SetActiveRecursively(false);
            // Otherwise it shows the power gain from upgrading the selection, for example "+12". A
            // zero or negative change leaves the label empty.
            int nextValue = calcNextPower();
            int deltaValue = nextValue - curValue;
            uiNumberAddLabel.text = deltaValue > 0 ? string.Format("+{0}", deltaValue) : string.Empty;
        }
        WeaponInfo weaponInfoOnExcel = ak_GameData.Instance.GetWeaponInfo(getWeaponId(currentType));
        UILabel levelLabel = holder.GetComponent<UILabel>("upgrade_title/upgrade_level");
        levelLabel.text = string.Format("LV. {0}/{1}", weaponInfoOnExcel.level, weaponInfoOnExcel.max_level);
        // A locked weapon shows the lock sprite instead of its level text.
        levelLabel.enabled = (!weaponInfoOnExcel.locked);

        UISprite lockSprite = holder.GetComponent<UISprite>("upgrade_title/upgrade_locked");
        lockSprite.enabled = (weaponInfoOnExcel.locked);

        if (SysInfoManager.IsSysLevelHighOrMid)
        {
            ak_DisplayModels.Instance.BowModel.gameObject.SetActiveRecursively(!isArrowPage);
            ak_DisplayModels.Instance.ArrowModelsRoot.gameObject.SetActiveRecursively(isArrowPage);
            if (isArrowPage)
            {
                ak_DisplayModels.Instance.ShowSelectedArrow(select_arrow_btn);
            }
            else
            {
                // Applies the selected bow's material to the displayed bow model.
                SetBowTex(weaponInfoOnExcel, ak_DisplayModels.Instance.BowModel.FindChild("gongjian-zhuti"));
            }
        }

        // Only the active tab's grid is active. refreshButtons below reads that same grid.
        holder.GetComponent<Transform>("arrow_buttons").gameObject.SetActiveRecursively(isArrowPage);
        holder.GetComponent<Transform>("bow_buttons").gameObject.SetActiveRecursively(!isArrowPage);

        refreshButtons(currentType);

        UISprite bowRedPoint = holder.GetComponent<UISprite>("upgrade_tabs/upgrade_bow/upgrade_new");
        UISprite arrowRedPoint = holder.GetComponent<UISprite>("upgrade_tabs/upgrade_arrow/upgrade_new");
        bowRedPoint.enabled = ak_GameData.Instance.IsBowUpgradeAvailable();
        arrowRedPoint.enabled = ak_GameData.Instance.IsArrowUpgradeAvailable();
    }

    /// <summary>
    /// Redraws every button of one grid: highlight, separator, upgrade dot, lock and, for bows
    /// only, the equipped mark. The index again comes from the name suffix.
    /// </summary>
    private void refreshButtons(UpgradeType upgradeType)
    {
        string rootPath = upgradeType == UpgradeType.Arrow ? "arrow_buttons/Grid" : "bow_buttons/Grid";

        Transform root = GetHolderByName("WeaponPanel").GetComponent<Transform>(rootPath);

        for (int i = 0; i < root.transform.childCount; i++)
        {
            Transform btn = root.transform.GetChild(i);
            int index = int.Parse(btn.name.Substring(11));
            if (upgradeType == UpgradeType.Arrow)
            {
                seleceButton(btn, index == select_arrow_btn);
                // The separator line of the button just left of the selection is hidden. For
                // selection 2, button 1 loses its line. With selection 0, every line stays.
                bool isBeforeSelected = (select_arrow_btn != 0 && index == select_arrow_btn - 1);
                GetComponent<UISprite>(btn.gameObject, "upgrade_LINE").enabled = !isBeforeSelected;
            }
            else
            {
                seleceButton(btn, index == select_bow_btn);
                bool isBeforeSelected = (select_bow_btn != 0 && index == select_bow_btn - 1);
                GetComponent<UISprite>(btn.gameObject, "upgrade_LINE").enabled = !isBeforeSelected;
            }
            WeaponInfo weaponInfo = ak_GameData.Instance.GetWeaponInfo(getWeaponId(upgradeType, index));
            GetComponent<UISprite>(btn.gameObject, "upgrade_new").enabled = (weaponInfo.IsUpgradeAvailable());
            GetComponent<UISprite>(btn.gameObject, "upgrade_locked").enabled = (weaponInfo.locked);
            if (upgradeType == UpgradeType.Bow)
            {
                GetComponent<UISprite>(btn.gameObject, "upgrade_equiped").enabled = (weaponInfo.equipped);
            }
        }
    }

    /// <summary>
    /// Springs the scroll view so the selected button is in view. Values are read after 0.1 seconds
    /// so the layout is current. For example, with 6 buttons 100 wide and a start of -146, index 1
    /// targets -146 - 100 + 50 = -196 and index 3 targets -146 - 200 - 50 = -396.
    /// </summary>
    private void scrollEffect(bool isArrowPage)
    {
        Transform grid = null;
        UIScrollView sv = null;
        if (isArrowPage)
        {
            grid = GetHolderByName("WeaponPanel").GetComponent<Transform>("arrow_buttons/Grid");
            sv = GetHolderByName("WeaponPanel").GetComponent<UIScrollView>("arrow_buttons");
        }
        else
        {
            grid = GetHolderByName("WeaponPanel").GetComponent<Transform>("bow_buttons/Grid");
            sv = GetHolderByName("WeaponPanel").GetComponent<UIScrollView>("bow_buttons");
        }
        int curr_select_index = isArrowPage ? select_arrow_btn : select_bow_btn;
        int btn_count = grid.transform.childCount;
        Handler.Instance.HandleDelay((e) =>
        {
            // NGUI's baseClipRegion z is the clip width. It is used for the last buttons, so the
            // end of the list lines up with the view's right edge.
            var r = sv.panel.baseClipRegion;
            float btn_w = grid.transform.GetChild(0).GetComponent<UIWidget>().width;
            float curr_sv_pos = sv.transform.localPosition.x;
            float next_sv_pos = scrollviewStartPosX - curr_select_index * btn_w;
            // Index 0 keeps the plain start position with no half-button offset.
            if (curr_select_index != 0)
            {
                if (curr_select_index < btn_count - 3)
                {
                    next_sv_pos = next_sv_pos + btn_w / 2;
                }

                if (curr_select_index == btn_count - 3)
                {
                    next_sv_pos = scrollviewStartPosX - (btn_count - 4) * btn_w - btn_w / 2;
                }
                else if (curr_select_index > btn_count - 3)
                {
                    // For indices past btn_count - 3, a clip width of 400 with 6 buttons 100 wide
                    // gives -146 - (6 - 4) * 100 - 4 = -350.
                    next_sv_pos = scrollviewStartPosX - (btn_count - r.z / btn_w) * btn_w - 4;
                }
            }
            SpringPanel.Begin(sv.gameObject, new Vector3(next_sv_pos, sv.transform.localPosition.y), 9);
        }, 0.1f, false);
    }

    /// <summary>
    /// Right panel: shows the buy/unlock, equip and upgrade controls and the max level label
    /// according to lock state and level, then fills the stat rows for the active tab.
    /// </summary>
    private void resetRight()
    {
        string weaponId = getWeaponId(currentType);
        var weaponInfo = ak_GameData.Instance.GetWeaponInfo(weaponId);
        bool isArrowPage = currentType == UpgradeType.Arrow;
        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");

        Transform startUpgradeBtn = holder.GetComponent<Transform>("upgrade_right/upgrade_start");
        UILabel unlockLabel = holder.GetComponent<UILabel>("upgrade_right/upgrade_start/upgrade_unlock");
        // The buy/unlock block appears only for locked bows. It is activated before its "or" child
        // is hidden, so reactivating the parent cannot undo that.
        startUpgradeBtn.gameObject.SetActiveRecursively((!isArrowPage && weaponInfo.locked));
        // unlock_level 0 marks a weapon that is bought rather than unlocked by level.
        if (weaponInfo.unlock_level == 0)
        {
            unlockLabel.text = "BUY IT NOW";
            holder.GetComponent<UILabel>("upgrade_right/upgrade_start/upgrade_or").gameObject.SetActiveRecursively(false);
        }
        else
        {
            unlockLabel.text = string.Format("LV.{0} TO UNLOCK", weaponInfo.unlock_level);
        }

        Transform equipBtn = holder.GetComponent<Transform>("upgrade_right/upgrade_blue");
        if (!isArrowPage && !weaponInfo.locked)
        {
            equipBtn.gameObject.SetActiveRecursively(true);
            // Once equipped, the button turns grey with its collider off, so it cannot be clicked
            // again.
            string spriteName = weaponInfo.equipped ? "upgrade_grye" : "upgrade_blue";
            var btn = holder.GetComponent<UISprite>("upgrade_right/upgrade_blue/upgrade_blue");
            setButtonSprite(btn, spriteName);
            var equipLabel = holder.GetComponent<UILabel>("upgrade_right/upgrade_blue/upgrade_equip");
            equipLabel.text = weaponInfo.equipped ? "EQUIPED" : "EQUIP";
            equipLabel.color = weaponInfo.equipped ? Color.yellow : Color.white;
            btn.GetComponent<Collider>().enabled = !weaponInfo.equipped;
        }
        else
        {
            equipBtn.gameObject.SetActiveRecursively(false);
        }

        Transform upgradeBtn = holder.GetComponent<Transform>("upgrade_right/upgrade_upgrade");
        Transform maxLevelLabel = holder.GetComponent<Transform>("upgrade_right/upgrade_maxlevel");
        // These two conditions never hold at the same time for an unlocked weapon. A locked weapon
        // shows neither control.
        upgradeBtn.gameObject.SetActiveRecursively((!weaponInfo.locked && weaponInfo.level < weaponInfo.max_level));
        maxLevelLabel.gameObject.SetActiveRecursively((!weaponInfo.locked && weaponInfo.level == weaponInfo.max_level));
        // The cost and currency icon always come from the level after the current one, matching
        // what the upgrade click charges.
        if (weaponInfo.level < weaponInfo.max_level)
        {
            UpgradeConfig nextUpgradeConfig = ak_GameData.Instance.GetUpgradeInfo(weaponInfo.type, weaponInfo.level + 1);
            this.GetComponent<UILabel>(upgradeBtn.gameObject, "upgrade_num").text = nextUpgradeConfig.cost_amount.ToString();
            UISprite currencySprite = holder.GetComponent<UISprite>("upgrade_right/upgrade_upgrade/upgrade_money_icon");
            var currencyItem = ak_GameData.Instance.GetItemConfig(nextUpgradeConfig.cost_type);
            ak_NGUIResHelper.SetIcon(currencySprite, currencyItem.icon);
        }

        holder.GetComponent<Transform>("upgrade_right/arrowUpgrade_right").gameObject.SetActiveRecursively(isArrowPage);
        if (currentType == UpgradeType.Arrow)
        {
            resetArrowRight(weaponInfo);
        }
        else if (currentType == UpgradeType.Bow)
        {
            resetBowRight(weaponInfo);
        }
    }

    /// <summary>
    /// On the arrow page it reuses the bow rows: base_atk shows arrow_atk, the speed row shows the
    /// stat for this arrow with its own icon and caption, and the stability and convergent rows are
    /// hidden.
    /// </summary>
    private void resetArrowRight(WeaponInfo weaponInfo)
    {

        string arrowField0 = arrowFileds[0];
        var arrowField = arrowFileds[1 + select_arrow_btn];
        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");
        Transform top = holder.GetComponent<Transform>("upgrade_right/upgrade_paramenter_panel");
        setProperty(GetComponent<Transform>(top.gameObject, "upgrade_base_atk"), weaponInfo, arrowField0);
        setProperty(GetComponent<Transform>(top.gameObject, "upgrade_speed"), weaponInfo, arrowField);
        UISprite iconSprite = GetComponent<UISprite>(top.gameObject, "upgrade_speed/upgrade_bowspeed_icon");
        iconSprite.spriteName = arrowFiledIcon[1 + select_arrow_btn];

        UILabel iconLabel = GetComponent<UILabel>(top.gameObject, "upgrade_speed/upgrade_speed");
        iconLabel.text = arrowFiledName[1 + select_arrow_btn];

        UILabel badge = holder.GetComponent<UILabel>("upgrade_right/arrowUpgrade_right/arrowUpgrade_title");
        badge.text = string.Format("{0}", weaponInfo.name);
        UILabel info = holder.GetComponent<UILabel>("upgrade_right/arrowUpgrade_right/arrowUpgrade_info");
        info.text = weaponInfo.description;

        GetComponent<Transform>(top.gameObject, string.Format("upgrade_{0}", bowFileds[2])).gameObject.SetActiveRecursively(false);
        GetComponent<Transform>(top.gameObject, string.Format("upgrade_{0}", bowFileds[3])).gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Fills all four bow stat rows. Any row hidden by the arrow page is reactivated first, and the
    /// speed row's icon and caption are restored from the bow lists.
    /// </summary>
    private void resetBowRight(WeaponInfo weaponInfo)
    {
        ak_NGUIPrefabHolder holder = GetHolderByName("WeaponPanel");
        Transform top = holder.GetComponent<Transform>("upgrade_right/upgrade_paramenter_panel");

        for (int i = 0; i < bowFileds.Count; i++)
        {
            var fieldName = string.Format("upgrade_{0}", bowFileds[i]);
            Transform fieldRow = GetComponent<Transform>(top.gameObject, fieldName);
            if (!fieldRow.gameObject.active)
            {
                fieldRow.gameObject.SetActiveRecursively(true);
            }
            setProperty(fieldRow, weaponInfo, bowFileds[i]);

        }

        UISprite iconSprite = GetComponent<UISprite>(top.gameObject, "upgrade_speed/upgrade_bowspeed_icon");
        iconSprite.spriteName = bowFiledIcon[1];
        UILabel iconLabel = GetComponent<UILabel>(top.gameObject, "upgrade_speed/upgrade_speed");
        iconLabel.text = bowFileds[1].ToUpper();

        UISprite currencyIcon = holder.GetComponent<UISprite>("upgrade_right/upgrade_start/upgrade_start/upgrade_gold_icon");
        UILabel priceLabel = holder.GetComponent<UILabel>("upgrade_right/upgrade_start/upgrade_start/upgrade_num");
        // The price comes from the bow's own ItemConfig. Without an item entry, the previous price
        // text and icon stay.
        var item = ak_GameData.Instance.GetItemConfig(weaponInfo.id);
        if (item != null)
        {
            priceLabel.text = item.price2_count.ToString();
            var currency = ak_GameData.Instance.GetItemConfig(item.price2);
            ak_NGUIResHelper.SetIcon(currencyIcon, currency.icon);
        }
    }

    /// <summary>
    /// Fills one stat row by reading fieldName from three UpgradeConfigs, for the current, next and
    /// max level. Each is shown as text and as a bar fill of displayValue / propertyMaxDict. For
    /// example, speed 1.2 reads "120" and fills (120 - 70) / 140 = 0.36.
    /// </summary>
    private void setProperty(Transform root, WeaponInfo weaponInfo, string fieldName)
    {
        string prefix = "upgrade_";
        var curUpgradeConfig = ak_GameData.Instance.GetUpgradeInfo(ak_GameData.GetUpgradeId(weaponInfo));
        UILabel value = root.FindChild(prefix + "num").GetComponent<UILabel>();
        UISprite progress = GetComponent<UISprite>(root.gameObject, string.Format("{0}progress/{1}bowspeed_filled", prefix, prefix));
        float curValue = (float)ClassHelper.GetValue(curUpgradeConfig, fieldName);
        value.text = propertyFormat(fieldName, curValue);
        progress.fillAmount = displayValue(fieldName, curValue) / propertyMaxDict[fieldName];
        UILabel up_value = root.FindChild(prefix + "upnumber").GetComponent<UILabel>();
        UISprite up_progress = GetComponent<UISprite>(root.gameObject, string.Format("{0}progress/{1}bowspeed_lightfilled", prefix, prefix));
        // The next-level number, arrow icon and light bar are shown only for an unlocked weapon
        // below max_level, which is also when the next level config is read.
        bool isUpgradeAvailable = (!weaponInfo.locked) && (weaponInfo.level < weaponInfo.max_level);
        up_value.gameObject.SetActiveRecursively(isUpgradeAvailable);
        up_progress.gameObject.SetActiveRecursively(isUpgradeAvailable);
        UISprite upnumber_icon = GetComponent<UISprite>(root.gameObject, string.Format("{0}img_up", prefix));
        upnumber_icon.gameObject.SetActiveRecursively(isUpgradeAvailable);
        if (isUpgradeAvailable)
        {
            var nextUpgradeConfig = ak_GameData.Instance.GetUpgradeInfo(ak_GameData.GetUpgradeId(weaponInfo.type, weaponInfo.level + 1));
            curValue = (float)ClassHelper.GetValue(nextUpgradeConfig, fieldName);
            up_value.text = propertyFormat(fieldName, curValue);
            up_progress.fillAmount = displayValue(fieldName, curValue) / propertyMaxDict[fieldName];
        }

        // The faint bar shows how far the stat can reach at max_level, even when the weapon is
        // locked.
        var maxUpgradeConfig = ak_GameData.Instance.GetUpgradeInfo(weaponInfo.type, weaponInfo.max_level);
        curValue = (float)ClassHelper.GetValue(maxUpgradeConfig, fieldName);
        float maxFill = displayValue(fieldName, curValue) / propertyMaxDict[fieldName];
        GetComponent<UISprite>(root.gameObject, "upgrade_progress/upgrade_prop_max").fillAmount = maxFill;
    }

    /// <summary>
    /// Maps a raw stat onto the scale of its bar. Stability and convergent are inverted, so a
    /// smaller raw value gives a larger number: 0.5 gives 200 - 70 = 130 of 140. Fields with no
    /// case, such as arrow_atk and div_num, are used unchanged.
    /// </summary>
    private float displayValue(string fieldName, float value)
    {
        float retval = value;
        switch (fieldName)
        {
            case "base_atk":
                retval = (int)(value * 100 - 50);
                break;
            case "speed":
                retval = (int)(value * 100 - 70);
                break;
            case "stability":
                retval = (int)(1.0f / value * 100 - 70);
                break;
            case "convergent":
                retval = (int)(1.0f / value * 100 - 70);
                break;
            case "normal_crt":
                retval = 100 * value;
                break;
            case "ex_rng":
                retval = (int)(value * 10);
                break;
            default:
                break;
        }
        return retval;
    }

    /// <summary>
    /// Text for the same stats. It uses the same scaling as displayValue without the bar offsets:
    /// 0.25 normal_crt reads "25%" and 1.5 ex_rng reads "15".
    /// </summary>
    private string propertyFormat(string fieldName, float value)
    {
        string retval = value.ToString();
        switch (fieldName)
        {
            case "base_atk":
                retval = ((int)(value * 100)).ToString();
                break;
            case "speed":
                retval = ((int)(value * 100)).ToString();
                break;
            case "stability":
                retval = ((int)(1.0f / value * 100)).ToString();
                break;
            case "convergent":
                retval = ((int)(1.0f / value * 100)).ToString();
                break;
            case "normal_crt":
                retval = string.Format("{0}%", 100 * value);
                break;
            case "ex_rng":
                retval =  ((int)(value * 10)).ToString();
                break;
            default:
                break;
        }
        return retval;
    }

    /// <summary>
    /// Replays the right panel's anchor tween from its start each time the selection or tab
    /// changes.
    /// </summary>
    private IEnumerator selectWeaponEffectC()
    {
        GameObject descRoot = GetHolderByName("WeaponPanel").GetGameObject("upgrade_right");
        TweenAnchor ta = descRoot.GetComponent<TweenAnchor>();
        ta.ResetToBeginning();
        ta.enabled = true;
        ta.PlayForward();
        yield return new WaitForSeconds(ta.duration);
        yield return null;
    }

    /// <summary>
    /// Selected buttons get a grey name and their highlight background enabled.
    /// </summary>
    private void seleceButton(Transform btn, bool select)
    {
        GetComponent<UILabel>(btn.gameObject, "upgrade_bowname").color = select ? new Color(143 / 255.0f, 143 / 255.0f, 143 / 255.0f) : Color.white;
        GetComponent<UISprite>(btn.gameObject, "upgrade_bowblue/upgrade_bow1_bg").enabled = select;
    }


    /// <summary>
    /// Assigns the bow's material as the shared material of every renderer under body, which avoids
    /// a material copy for each renderer. A null body is skipped.
    /// </summary>
    public static void SetBowTex(WeaponInfo weaponInfo, Transform body)
    {
        if (body != null)
        {
            Material mat = ak_TextureFinder.Instance.GetBowMat(weaponInfo.material);
            Renderer[] renderers = body.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sharedMaterial = mat;
            }
        }
    }

    /// <summary>
    /// Picks the selection index of the active tab from currentType and forwards it.
    /// </summary>
    private string getWeaponId(UpgradeType upgradeType)
    {
        int curr_selelected_index = currentType == UpgradeType.Arrow ? select_arrow_btn : select_bow_btn;
        return getWeaponId(currentType, curr_selelected_index);
    }

    /// <summary>
    /// Builds "P_weapon_" plus a two-digit number, with arrows starting at 1 and bows at 5, chosen
    /// by currentType. Bow index 2 gives "P_weapon_07" and arrow index 0 gives "P_weapon_01".
    /// </summary>
    private string getWeaponId(UpgradeType upgradeType, int index)
    {
        int table_base = currentType == UpgradeType.Arrow ? 1 : 5;
        string weapondId = string.Format("P_weapon_{0}", (table_base + index).ToString("D2"));
        return weapondId;
    }

    private int calcPower()
    {
        WeaponInfo equipedBow = ak_GameData.Instance.GetEquipedBowInfo();
        return (int)ak_GameData.Instance.CalcPower(equipedBow);
    }

    /// <summary>
    /// Passes the equipped bow and the four arrows together with flags that mark the one entry
    /// under upgrade: the bow on the bow page, or the arrow matching select_arrow_btn on the arrow
    /// page.
    /// </summary>
    private int calcNextPower()
    {
        List<WeaponInfo> allWeaponInfos = new List<WeaponInfo>() { ak_GameData.Instance.GetEquipedBowInfo(), ak_GameData.Instance.GetWeaponInfo("P_weapon_01"),
        ak_GameData.Instance.GetWeaponInfo("P_weapon_02"), ak_GameData.Instance.GetWeaponInfo("P_weapon_03"), ak_GameData.Instance.GetWeaponInfo("P_weapon_04")};
        bool isArrowPage = currentType == UpgradeType.Arrow;
        List<bool> bInUpgrade = new List<bool>() { currentType == UpgradeType.Bow, 
                                                    (isArrowPage && select_arrow_btn == 0),
                                                    (isArrowPage && select_arrow_btn == 1),
                                                    (isArrowPage && select_arrow_btn == 2),
                                                    (isArrowPage && select_arrow_btn == 3),};
        return (int)ak_GameData.Instance.CalcPower(allWeaponInfos, bInUpgrade);
    }


    /// <summary>
    /// When this screen was entered from the loading state, going back leads to the menu state
    /// instead.
    /// </summary>
    public override jalriNor.UI.IUIState LastState
    {
        get
        {
            if (base.LastState is ak_LoadingState)
            {
                return SingletonScript<ak_NGUIManager>.Instance.GetState(typeof(ak_MenuState).Name);
            }
            return base.LastState;
        }
        set
        {
            base.LastState = value;
        }
    }
}
