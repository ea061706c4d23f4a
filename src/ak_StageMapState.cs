/*
 * Drives the stage-selection screen: six reusable stage cards are built once in Init and refilled
 * by Reset for the chapter stored in ak_Global.Instance.CurrentChapterId. OnClick reacts to the
 * arrows, cards and start buttons by changing that global chapter, the selected card index and
 * currConfig, then refreshing the view. Card clicks redraw the description panel through
 * setMissionDesc. Chapter arrows run a slide-out, Reset, pop-in coroutine guarded by
 * pageSwitching. Stage launch goes through the static StageStart, which the warning dialog also
 * calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Cs.States;
using jalriNor.Unity.Scenes;
using jalriNor.Unity;
using System;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Cs.Utils;
using jalriNor.Unity.Assets;
using jalriNor.Cs.Events;
using jalriNor.UI;

public class ak_StageMapState : ak_NGUIPanelState {
	/// <summary>
	/// Number of card objects created in Init; it must match the number of entries in
	/// level_btn_anchors.
	/// </summary>
	private const int MAX_STAGE_BTN_NUM = 6;

	private int MIN_CHAPTER_ID = 1;
	private int MAX_CHAPTER_ID = 1;

	// 当前选中的（选中区动画与描述）
	private StageConfig currConfig;
	private String selectedStageId = string.Empty;
	/// <summary>
	/// Zero-based index of the highlighted card inside the current chapter, or -1 before anything
	/// has been chosen.
	/// </summary>
	private int currentSelect = -1;
	/// <summary>
	/// Player power divided by the selected stage's required power, as computed by setMissionDesc;
	/// 1 or more means enough power.
	/// </summary>
	private float currPowerLever = 1;
	
	// 关卡按钮
	private GameObject[] stageButtons;
	
	private List<StageConfig> allStages;
	
	//按钮绑定说明表位置与关卡
    private List<Vector2> level_btn_anchors = new List<Vector2> {
        new Vector2(0.15f,0.73f),
        new Vector2(0.5f, 0.73f),
        new Vector2(0.85f,0.73f),
        new Vector2(0.15f,0.25f),
        new Vector2(0.5f, 0.25f),
        new Vector2(0.85f,0.25f),
    };
    private const float first_row_level_btn_x = 0.2839506f;

	private bool chapterClear = true;
	
	/// <summary>
	/// Durations in seconds of the slide-out and pop-in phases of the chapter switch animation.
	/// </summary>
	private static readonly float hideTime = 0.2f;
	private static readonly float popTime = 0.15f;
	/// <summary>
	/// True while the chapter switch coroutine runs; arrow clicks are ignored until it clears.
	/// </summary>
	private bool pageSwitching;

	/// <summary>
	/// Runs once to build the holders and the card pool; Reset later fills the cards, so nothing
	/// here depends on the current chapter.
	/// </summary>
	public override void Init() {
		this.allStages = ak_GameData.Instance.GetStages();
		this.MAX_CHAPTER_ID = ak_GameData.Instance.MAX_CHAPTER_ID;

		ak_NGUIPrefabHolder panel = new ak_NGUIPrefabHolder("StageMapPanel");
		AddHolder(new ak_TopbarHolder("common_topbar",false));
		AddHolder(panel);

		stageButtons = new GameObject[MAX_STAGE_BTN_NUM];
		GameObject buttonTemplate = Resources.Load("Prefabs/UI/level_card") as GameObject;
		Transform cardsContainer = GetHolderByName("StageMapPanel").GetComponent<Transform>("level_level/level_container");

		for (int i = 1; i <= MAX_STAGE_BTN_NUM; i++) {
			GameObject card = MonoBehaviour.Instantiate(buttonTemplate) as GameObject;
			// The name "level_buttonN" is one-based and is parsed back by OnClick to find the
			// stage index, so the prefix length must not change.
			card.name = string.Format("level_button{0}", i);
			card.transform.parent = cardsContainer;

			card.GetComponent<UIStretch>().container = cardsContainer.gameObject;
			card.GetComponent<UIAnchor>().container = cardsContainer.gameObject;
            card.GetComponent<UIAnchor>().relativeOffset = level_btn_anchors[i - 1];

			stageButtons[i - 1] = card;

			// Every clickable child of a card, including its background, routes to OnClick, which
			// tells them apart by object name.
			foreach (NGUIClick click in card.GetComponentsInChildren<NGUIClick>()) {
				click.onClick += OnClick;
			}
		}
	}

	public override void OnClick(GameObject go, object obj) {
		// Ignores clicks while another UI state, such as a dialog, is on top of this one.
		if (DoodleLegion.Instance.UICurrent () != this) {
			return;
		}
		var currChapter = ak_Global.Instance.CurrentChapterId; //chapter1,chapter2,chapter3...
		// The chapter id is "chapter" plus a number, so Substring(7) yields the number; for
		// "CHAPTER3" that is 3.
		int chapterNum = int.Parse (currChapter.Substring (7));
		string name = go.name;
		switch (name) {
		case "level_chapterSelect_before":
		case "level_chapterSelect_after":
			int direction = name.Equals("level_chapterSelect_before") ? -1 : 1;
			// Going back from the first chapter, forward from the last one, or clicking during an
			// animation does nothing.
			if (pageSwitching || 
			   (direction == -1 && chapterNum == MIN_CHAPTER_ID) ||
			   (direction == 1 && chapterNum == MAX_CHAPTER_ID))
			    break;
			    
			chapterNum += direction;
			if (chapterNum < MIN_CHAPTER_ID) chapterNum = MIN_CHAPTER_ID;
			if (chapterNum > MAX_CHAPTER_ID) chapterNum = MAX_CHAPTER_ID;
			// The global chapter is changed before the animation starts because its Reset call
			// reads this id to refill the cards.
			ak_Global.Instance.CurrentChapterId = string.Format("chapter{0}", chapterNum).ToUpper();
			
			// The slide direction is opposite to the arrow: "before" slides the old page right
			// (+1) and "after" slides it left (-1).
			swithChapterEffect(name.Equals("level_chapterSelect_before") ? 1 : -1);
			SoundManager.Instance.PlayEffect("system_page", true);
			break;
		case "level_bg":
			// The clicked background sits two levels under the card root, whose name carries the
			// card number.
			Transform cardTransform = go.transform.parent.parent;
			// "level_button" is 12 characters long, so for "level_button4" the index is 4, which
			// selects stages[3].
			int stageIndex = int.Parse(cardTransform.name.Substring(12));
			
			List<StageConfig> stages = ak_GameData.Instance.GetChapterStages(currChapter);
			currConfig = stages[stageIndex - 1];

            // The highlight is moved rather than added, so the previously selected card is
            // switched back to its normal background first.
            if (currentSelect != -1 && currConfig.chapter_id.Equals(currChapter)) {
				setCardSelect(stageButtons[currentSelect], false);
			}

			currentSelect = stageIndex - 1;
			setCardSelect(stageButtons[currentSelect], true);
			setMissionDesc(currConfig);
            // Replays the description panel's slide-in each time a card is chosen.
            Handler.Instance.StartCoroutine(changeLevelEffectC());
			
			SoundManager.Instance.PlayEffect("system_button", false);
			break;
		case "level_yellow":
			if (StageStart(currConfig)) {
				SoundManager.Instance.PlayEffect("system_pressStart", false);
			}
			break;
		case "level_red":
			// If the count of item04 is below the stage's energy cost, the energy dialog opens.
			// Otherwise the warning dialog opens and receives this stage.
			if (ak_GameData.Instance.GetItemConfig("item04").count < currConfig.energy_count) {
				DoodleLegion.Instance.UINext<ak_EnergyDialog>();
			} else {
				DoodleLegion.Instance.UINext<ak_WarningDialog>(currConfig);
			}
			break;
		case "level_green":
            DoodleLegion.Instance.UINext<ak_WeaponUpgradeState>();

			SoundManager.Instance.PlayEffect("system_button", false);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// This shared launcher returns false and changes nothing when the config is null or the stage
	/// is not open.
	/// </summary>
	public static bool StageStart(StageConfig config) {
		if (config == null) return false;
		if (!ak_GameData.Instance.StageOpened(config)) return false;

		// 能量不够
		if (!ak_GameData.Instance.UseEnergy(config.energy_count)) {
			DoodleLegion.Instance.UINext<ak_EnergyDialog>();
			return false;
		}
		
		ak_Global.Instance.CurrentChapterId = config.chapter_id;
		ak_Global.Instance.CurrentStageId = config.id;
		
		var playSceneName = config.level_file;
		// The loading state is pushed before the async load so that it covers the transition to
		// "PlayingScene", which receives the level file through its scene parameter.
		DoodleLegion.Instance.UINext<ak_LoadingState>();
		
		SceneManager.Instance.SetSceneParam("PlayingScene", new MySceneParam(playSceneName));
		DoodleLegion.Instance.SceneLoadAsync("PlayingScene", "LoadingScene", null);
		
		return true;
	}

	public override void HideAds () {
		DoodlePlatform.HideFeatureview ();
	}

	public override void ShowAds () {
		DoodlePlatform.ShowFeatureviewRect (DoodlePlatform.LAND_BOTTOM_LEFT);
	}

	/// <summary>
	/// A call with no messages is a fresh entry and may pick a default stage and turn on the blur.
	/// The chapter switch calls Reset(false), whose single message skips that part and only redraws
	/// the chapter.
	/// </summary>
	public override void Reset(params object[] messages) {

		base.Reset(messages);
		string id = string.Empty;
		
		MainSceneParam param = SceneManager.Instance.GetSceneParam(SceneManager.Instance.GetCurrentSceneName()) as MainSceneParam;
		// A stage id that was just cleared is passed back through the main scene's parameter. The
		// parameter is then set to null so the clear animation plays only once.
		if (param != null && param.NextState == "stagemap") {
			id = param.CurrentCleared;
			SceneManager.Instance.SetSceneParam(SceneManager.Instance.GetCurrentSceneName(), null);
		}
		
		((ak_TopbarHolder)GetHolderByName("common_topbar")).ResetView ();

		ak_NGUIPrefabHolder holder = GetHolderByName("StageMapPanel");
		
		if (messages.Length == 0) {
			// On first entry the highest stage from GetMaxStage becomes the selection, and its
			// position within its chapter becomes currentSelect.
			if (currConfig == null) {
				currConfig = ak_GameData.Instance.GetMaxStage();

				ak_Global.Instance.CurrentChapterId = currConfig.chapter_id;
				List<StageConfig> stages = ak_GameData.Instance.GetChapterStages(currConfig.chapter_id);
				for (int i = 0; i < stages.Count; i++) {
					if (stages[i].id.Equals(currConfig.id)) {
						currentSelect = i;
						break;
					}
				}
			}
			ak_DisplaySceneCamreRot.Instance.rotate = false;
			ak_DisplaySceneCamreRot.Instance.GetComponentInChildren<SimpleBlurEffect>().enabled = true;
			SimpleBlurEffect.setBlurActive(true);
		}

		string chapter = ak_Global.Instance.CurrentChapterId;
		List<StageConfig> stagesByChapter = ak_GameData.Instance.GetChapterStages(chapter);

		// 部分部件状态的初始化
		holder.GetComponent<UILabel>("level_level/level_chapter/level_chapter99").text = chapter.ToUpper();

		//当前章节总星数UI
		int allStarNum = 0;
		chapterClear = true;
		for (int i = 0; i < stagesByChapter.Count; i++) {
			// calcStarCount keeps only the low three bits, so a star_completed of 13 (binary 1101)
			// adds 2 stars.
			allStarNum += calcStarCount(stagesByChapter[i].star_completed);
			if (!stagesByChapter[i].StageCleared()) {
				chapterClear = false;
			}
		}

		string allStarText = string.Format("x{0}", allStarNum);
		holder.GetComponent<UILabel>("level_level/level_chapter/level_allstar/level_allstar_num").text = allStarText;

		// Whether the chapter is open depends only on its first stage. A locked chapter hides
		// every card and shows the lock overlay.
		bool chpterOpen = stageOpened(stagesByChapter[0]); //章节是否开启
		
		// 各关卡按钮UI
		for (int i = 0; i < stagesByChapter.Count; i++) {
			if (chpterOpen) {
				initStageButton(stageButtons[i], stagesByChapter[i], i, stageOpened(stagesByChapter[i]));
				if (!string.IsNullOrEmpty(id) && id == stagesByChapter[i].id) {
					// The card of the stage just cleared replays its "level_clear" scale tween.
					// Its sprite stays hidden for 0.3 seconds and then reappears.
					TweenScale ts = GetComponent<TweenScale>(stageButtons[i], "level_clear");
					ts.ResetToBeginning();
					ts.enabled = true;
					ts.GetComponent<UISprite>().enabled = false;
					

					Handler.Instance.HandleDelay(message => {
					    ts.GetComponent<UISprite>().enabled = true;
					}, 0.3f, true);
					
				}
			} else {
				stageButtons[i].SetActiveRecursively(false);
			}
		}

		// Cards past the chapter's stage count stay from a previous chapter and have to be hidden.
		for (int i = stagesByChapter.Count; i < stageButtons.Length; i++) {
			stageButtons[i].SetActiveRecursively(false);
		}

		// 上一章节过关提示

		holder.GetComponent<Transform>("level_level/level_container/level_chapter_lock").gameObject.SetActiveRecursively(!chpterOpen);

		// The lock tip names the previous chapter, so for chapter 3 it asks for chapter 2 to be
		// cleared.
		int currChapterIndex = int.Parse(chapter.Substring(7));
		holder.GetComponent<UILabel>("level_level/level_container/level_chapter_lock/lock_tip")
			  .text = string.Format("UNLOCK UNTILL CHAPTER {0} \nCLEARED", currChapterIndex - 1);

		//章节切换箭头的显示
		holder.GetComponent<UISprite>("level_level/level_chapterSelect/level_chapterSelect_before").enabled =
			!(currChapterIndex == MIN_CHAPTER_ID);
		// Each arrow and its text are hidden at the matching end of the chapter range.
		holder.GetComponent<UISprite>("level_level/level_chapterSelect/level_chapterSelect_after").enabled =
			!(currChapterIndex == MAX_CHAPTER_ID);
		holder.GetComponent<UISprite>("level_level/level_chapterSelect/level_chapterSelect_before_tex").enabled =
			!(currChapterIndex == MIN_CHAPTER_ID);
		holder.GetComponent<UISprite>("level_level/level_chapterSelect/level_chapterSelect_after_tex").enabled =
			!(currChapterIndex == MAX_CHAPTER_ID);
		
		setMissionDesc(currConfig);

		//New Player tutorial
		AkTutorialManager.Instance.StartTutorial<StageMap1>(null);
		
	}
	
	
	// helper
	private int calcStarCount(int starNum) {
		int cnt = 0;
		starNum &= 7;
		while (starNum != 0) {
			starNum &= (starNum - 1);
			cnt++;
		}
		return cnt;
	}
	
	/// <summary>
	/// Refills a pooled card for one stage. A locked stage keeps its title but hides the
	/// "level_level" detail branch.
	/// </summary>
	public void initStageButton(GameObject btn, StageConfig config, int btnIndex, bool open = true) {
		if (btn == null) {
			return;
		}

		btn.SetActiveRecursively(true);

		// 关卡名称
		UILabel titleLabel = GetComponent<UILabel>(btn, "level_title");
		titleLabel.text = config.name;

		// 隐藏详细信息
		GetComponent<Transform>(btn, "level_level").gameObject.SetActiveRecursively(open);

		// 选中
		bool selected = open && currentSelect == btnIndex && currConfig.chapter_id.Equals(config.chapter_id);
		setCardSelect(btn, selected);
		
		// 是否通过
		int star = config.star_completed;
		// Bits 0 to 2 of star_completed turn the three star icons on or off.
		for (int i = 0; i < 3; i++) {
			string path = string.Format("level_level/level_star_level{0}/level_star_level", i + 1);
			UIWidget w = GetComponent<UIWidget>(btn, path);
			GameObject starLevel = w.gameObject;
			starLevel.SetActiveRecursively(((star >> i) & 1) != 0);
		}
		
		// Bit 3 of star_completed marks the stage as cleared. When IsFullStar holds, the clear
		// badge uses the "clear2" sprite.
		bool cleared = ((config.star_completed >> 3) & 1) != 0;
		var clear = GetComponent<UISprite>(btn, "level_clear");
		clear.gameObject.SetActiveRecursively(cleared);
		if (StageConfig.IsFullStar(config.star_completed)) {
			GetComponent<UISprite>(btn, "level_clear").spriteName = "clear2";
		}
		else {
			GetComponent<UISprite>(btn, "level_clear").spriteName = "clear";
		}

		// 关卡图片
		setLevelPic(btn, config);
	}

	/// <summary>
	/// Selection swaps two sprites: the normal background is hidden while the "level_select" frame
	/// is shown.
	/// </summary>
	private void setCardSelect(GameObject card, bool selected) {
		GetComponent<UISprite>(card, "level_level/level_bg").enabled = !selected;
        GetComponent<UISprite>(card, "level_levelselect/level_select").enabled = selected;
    }
	
	/// <summary>
	/// The first matching block name in this order picks the pictures. If none matches, the sprites
	/// left from the card's previous stage remain.
	/// </summary>
	private void setLevelPic(GameObject btn, StageConfig config) {
		if (config.stage_blocks.Contains("scene-g1")) {
            GetComponent<UISprite>(btn, "level_level/level_pic").spriteName = "level_pic1";
			GetComponent<UISprite>(btn, "level_levellock/level_pic2").spriteName = "level_pic2";
		} else if (config.stage_blocks.Contains("scene-g4")) {
			GetComponent<UISprite>(btn, "level_level/level_pic").spriteName = "level_pic5";
			GetComponent<UISprite>(btn, "level_levellock/level_pic2").spriteName = "level_pic6";
		} else if (config.stage_blocks.Contains("scene-g5")) {
			GetComponent<UISprite>(btn, "level_level/level_pic").spriteName = "level_pic7";
			GetComponent<UISprite>(btn, "level_levellock/level_pic2").spriteName = "level_pic8";
		} else if (config.stage_blocks.Contains("scene-g2")) {
			GetComponent<UISprite>(btn, "level_level/level_pic").spriteName = "level_pic3";
			GetComponent<UISprite>(btn, "level_levellock/level_pic2").spriteName = "level_pic4";
		}
	}

	// 右侧剧情描述信息
	private void setMissionDesc(StageConfig config) {
		GameObject descRoot = GetHolderByName("StageMapPanel").GetComponent<UIWidget>("level_missionmessage_panel").gameObject;

		// 关卡名称
        String currChapter = currConfig.chapter_id;
        int chapterNum = int.Parse(currChapter.Substring(7));
        // The title is "chapter-card name", using currConfig's chapter and currentSelect. Chapter
        // 2 with currentSelect 3 gives "2-4 name".
        string title = String.Format("{0}-{1} {2}", chapterNum, currentSelect + 1, config.name);
		GetComponent<UILabel>(descRoot, "level_missioninfo/level_mission_title").text = title;

		//关卡描述
		GetComponent<UILabel>(descRoot, "level_missioninfo/level_detial").text = config.description;

		string[] starConds = config.star_conds.Split(',');
		
		// The i-th comma-separated condition fills row i + 1. A row whose star bit i is already
		// set is dimmed to alpha 0.55 and shows the "star_level" icon.
		for (int i = 0; i < starConds.Length; i++) {
			StarCondConfig cond = ak_GameData.Instance.GetStarCond(starConds[i]);
			const string starCondPathFormat = "level_missioninfo/level_mission{0}/level_info{1}";

			string starCondPath = string.Format(starCondPathFormat, i + 1, i + 1);
			UILabel label = GetComponent<UILabel>(descRoot, starCondPath);
			
			if (cond == null) {
				label.text = "XXX : star cond is NULL";
			}
			else {
				label.text = cond.ui_description;
				Color col = label.color;
				if ((config.star_completed & (1 << i)) != 0) {
					col.a = 0.55f;
				} else {
					col.a = 1.0f;
				}
				label.color = col;
				
				const string starIconPathFormat = "level_missioninfo/level_mission{0}/level_star_icon2";
				string starIconPath = string.Format(starIconPathFormat, i + 1);
				UISprite star = GetComponent<UISprite>(descRoot, starIconPath);
				string iconName = ((config.star_completed & (1 << i)) != 0) ? "star_level" : "star_icon2";
				if (!star.spriteName.Equals(iconName)) {
					star.spriteName = iconName;
				}
			}
		}

		// Among the base rewards, item01 fills the money label and item03 fills the EXP label. Ids
		// with no reward config are skipped.
		string[] baseRewardIds = config.reward_base.Split(',');
		for (int i = 0; i < baseRewardIds.Length; i++) {
			var reward = ak_GameData.Instance.GetRewardConfig(baseRewardIds[i]);
			if (reward == null) {
				continue;
			}
			var item = ak_GameData.Instance.GetItemConfig(reward.reward_type);
			if (item.id.Equals("item01")) {
				GetComponent<UILabel>(descRoot, "level_reword/level_silverreword/level_money/level_numberm")
					.text = string.Format("x{0}", reward.count);
			} else if (item.id.Equals("item03")) {
				GetComponent<UILabel>(descRoot, "level_reword/level_silverreword/level_exp/level_numbere")
					.text = string.Format("EXP x{0}", reward.count);
			}
		}

		// Among the extra rewards, only item02 updates the gold label.
		string[] exRewardIds = config.reward_ex.Split(',');
		for (int i = 0; i < exRewardIds.Length; i++) {
			var reward = ak_GameData.Instance.GetRewardConfig(exRewardIds[i]);
			if (reward == null) continue;
			var item = ak_GameData.Instance.GetItemConfig(reward.reward_type);
			if (item.id.Equals("item02")) {
				GetComponent<UILabel>(descRoot, "level_reword/level_goldreword/level_gold/level_numberg").text =
					string.Format("x{0}", reward.count);
			} 
		}

		// The extra-reward "getting" marker appears only when all three star bits of currConfig
		// are set.
		bool allCleared = (currConfig.star_completed & 0x7) == 0x7;
		var getting = GetComponent<UISprite>(descRoot, "level_reword/level_goldreword/level_getting");
		getting.gameObject.SetActiveRecursively(allCleared);

		int currPower = GameContext.Instance.GetKvPref<int>("player_power");
		int requiredPower = config.power;
		// The power ratio picks the button tier. With power 850 and a requirement of 1000, the
		// ratio is 0.85, so the danger tier is used and the label reads "[9c8c35]850[-]/1000".
		currPowerLever = 1.0f * currPower / requiredPower;

		ak_NGUIPrefabHolder holder = GetHolderByName("StageMapPanel");
		UILabel powerNeededLabel = GetComponent<UILabel>(descRoot, "level_powerNeeded/level_number");
		powerNeededLabel.text = string.Format("{0}/{1}", currPower, requiredPower);

		UILabel startLabel = holder.GetComponent<UILabel>("level_missionmessage_panel/level_bunnon/level_start_label");
		UILabel costLabel = holder.GetComponent<UILabel>("level_missionmessage_panel/level_bunnon/level_energy_cost");
		costLabel.text = "-" + config.energy_count;

		// The bracketed hex codes are NGUI color tags, and "[-]" ends the colored part.
		string colorString = "[ff0000]";
		if (currPowerLever >= 1) {
			colorString = "[7cd500]";
			startLabel.color = new Color(0.192f, 0.137f, 0.0f);
			startLabel.text = "START!";
			costLabel.color = new Color(0.192f, 0.137f, 0.0f);
			startLabel.enabled = true;
			startLabel.GetComponent<UIAnchor>().relativeOffset = new Vector2 (0.35f, 0.5f);
			startLabel.GetComponent<UIAnchor>().enabled = true;
			holder.GetGameObject("level_missionmessage_panel/level_bunnon/level_danger_start").SetActiveRecursively(false);
			holder.GetGameObject("level_missionmessage_panel/level_bunnon/level_energy_cost").SetActiveRecursively(true);
		}else if (currPowerLever >= 0.8f) {
			colorString = "[9c8c35]";
			costLabel.color = Color.white;
			startLabel.enabled = false; 
			holder.GetGameObject("level_missionmessage_panel/level_bunnon/level_danger_start").SetActiveRecursively(true);
			holder.GetGameObject("level_missionmessage_panel/level_bunnon/level_energy_cost").SetActiveRecursively(true);
		}else {
			colorString = "[ff0000]";
			startLabel.color = Color.white;
			startLabel.text = "UPGRADE";
			startLabel.enabled = true;
			startLabel.GetComponent<UIAnchor>().relativeOffset = new Vector2 (0.5f, 0.5f);
			startLabel.GetComponent<UIAnchor>().enabled = true;
			holder.GetGameObject("level_missionmessage_panel/level_bunnon/level_danger_start").SetActiveRecursively(false);
			holder.GetGameObject("level_missionmessage_panel/level_bunnon/level_energy_cost").SetActiveRecursively(false);
		}
		powerNeededLabel.color = Color.white;
		powerNeededLabel.text = string.Format("{0}{1}[-]/{2}", colorString, currPower, requiredPower);
		// Exactly one of the start, danger and upgrade groups is active, using the same thresholds
		// of 1 and 0.8.
		holder.GetComponent<UIWidget>("level_missionmessage_panel/level_bunnon/level_start").gameObject.SetActiveRecursively(currPowerLever >= 1);
		holder.GetComponent<UIWidget>("level_missionmessage_panel/level_bunnon/level_dangers").gameObject.SetActiveRecursively(currPowerLever < 1 && currPowerLever >= 0.8f);
		holder.GetComponent<UIWidget>("level_missionmessage_panel/level_bunnon/level_upgrade").gameObject.SetActiveRecursively(currPowerLever < 0.8f);
	}

	private IEnumerator changeLevelEffectC() {
		//右侧关卡描述界面
		GameObject descRoot = GetHolderByName("StageMapPanel").GetGameObject("level_missionmessage_panel");

		TweenAnchor ta = descRoot.GetComponent<TweenAnchor>();
		// Resetting to the beginning lets the tween replay from the start even if it is still
		// running.
		ta.ResetToBeginning();
		ta.enabled = true;
		ta.PlayForward();
		
		yield return new WaitForSeconds(ta.duration);
		yield return null;
	}

	private bool stageOpened(StageConfig stage) {
		return ak_GameData.Instance.StageOpened(stage);
	}

	#region page effect 
	/// <summary>
	///侧滑动画实现，先从原始位置移开并消失，然后从另一侧移动到原始位置并显示
	/// </summary>
	private void swithChapterEffect(int direction) {
		if (pageSwitching)
			return;
		Handler.Instance.StartCoroutine(swithChapterEffectC(direction));
	}	
	
	/// <summary>
	/// The sequence is: slide and fade the old page out, wait, rebuild it for the new chapter, put
	/// the container back at its rest anchor, then scale and fade it in. The 0.02-second margins
	/// let each tween finish before the next step.
	/// </summary>
	private IEnumerator swithChapterEffectC(int direction) {
		pageSwitching = true;
		hideLast(direction);
		yield return new WaitForSeconds(hideTime + 0.02f);
		Reset(false);
		yield return null;

		// The hide tween moved the container sideways, so its anchor is set back to (0.5, 0.42),
		// the same point used in hideLast.
		GetHolderByName("StageMapPanel").GetComponent<UIAnchor>("level_level/level_container").relativeOffset.x = 0.5f;
		GetHolderByName("StageMapPanel").GetComponent<UIAnchor>("level_level/level_container").relativeOffset.y = 0.42f;
		yield return null;
		popCurrent();
		yield return new WaitForSeconds(popTime + 0.02f);

		pageSwitching = false;
	}

	private void hideLast(int direction) {
		Transform mainRoot = GetHolderByName("StageMapPanel").GetComponent<Transform>("level_level/level_container");
		
		TweenAnchor anchorTween = TweenAnchor.Begin<TweenAnchor>(mainRoot.gameObject, hideTime);
		anchorTween.from = new Vector2(0.5f, 0.42f); // NOTE: This is hard-coded right now.
		// The page moves a tenth of the width in the given direction. For +1 it goes from x 0.5 to
		// 0.6 while fading out.
		anchorTween.to = new Vector2(0.5f + direction * 0.1f, 0.42f);

		TweenAlpha alphaTween = TweenAlpha.Begin<TweenAlpha>(mainRoot.gameObject, hideTime);
		alphaTween.from = 1;
		alphaTween.to = 0;
	}

	private void popCurrent() {
		Transform mainRoot = GetHolderByName("StageMapPanel").GetComponent<Transform>("level_level/level_container");

		// The refilled page grows from half size to full size while fading in.
		TweenScale mainScaleTween = TweenScale.Begin<TweenScale>(mainRoot.gameObject, popTime);
		mainScaleTween.from = 0.5f * Vector3.one;
		mainScaleTween.to = Vector3.one;

		TweenAlpha mainAlphaTween = TweenAlpha.Begin<TweenAlpha>(mainRoot.gameObject, popTime);
		mainAlphaTween.from = 0;
		mainAlphaTween.to = 1;
	}

	#endregion

	public override IUIState LastState {
		get{
			// Going back from this screen always leads to the menu state. The setter still stores
			// the value in the base, but this getter ignores it.
			return SingletonScript<ak_NGUIManager>.Instance.GetState(typeof(ak_MenuState).Name);
		}
		set {
			base.LastState = value;
		}
	}
}
