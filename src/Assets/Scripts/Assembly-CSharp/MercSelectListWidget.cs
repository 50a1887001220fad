/*
 * Shows a paged list of the player's monsters for picking material monsters to spend on one main
 * monster, in one of several modes taken from the scene parameter: strengthen (new or old),
 * evolution, transcend or promotion. Init must run first: it copies the team's monsters, shows the
 * panel for the mode and points the shared _context at that panel's widgets. For promotion it also
 * builds a table of how many monsters of each race type are required, then filters and sorts the
 * list, and sorting rebuilds the page. Each tap goes through Select, which edits _selection and
 * calls InvalidateSelectionIdx to recompute cached results, labels and buttons. DoIt checks gold,
 * asks for confirmation and hands the selection back through the scene parameter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core;

/// <summary>
/// Pages hold 6 items each; both RefreshPage and ShowAndGetNameByRaceType use that count.
/// </summary>
public class MercSelectListWidget : PageControl
{
	/// <summary>
	/// Inspector-wired widgets of the evolution panel; Init copies them into _context when the mode
	/// is Evolution, with grade objects in place of level labels.
	/// </summary>
	[Serializable]
	public class EvolutionDesc
	{
		public GameObject root;
		public UILabel labelCurExp;
		public UILabel labelGainExp;
		public UISlider sliderCurExp;
		public UISlider sliderNewExp;
		public GameObject gradeCur;
		public GameObject gradeNew;
		public UILabel labelCount;
		public UILabel labelPrice;
		public GameObject buttonAction;
		public GameObject buttonNoAction;
		public MonsterInfoWidget mainMonsterInfo;
	}

	/// <summary>
	/// Inspector-wired widgets of the strengthen panel, used for both Strengthen and OldStrengthen.
	/// </summary>
	[Serializable]
	public class StrengthenDesc
	{
		public GameObject root;
		public UILabel labelCurExp;
		public UILabel labelGainExp;
		public UISlider sliderCurExp;
		public UISlider sliderNewExp;
		public UILabel labelCurLevel;
		public UILabel labelNewLevel;
		public UILabel labelCount;
		public UILabel labelPrice;
		public GameObject buttonAction;
		public GameObject buttonNoAction;
		public MonsterInfoWidget mainMonsterInfo;
	}
	
	/// <summary>
	/// Inspector-wired widgets of the transcend panel; Init maps its max-level labels into the
	/// context's level slots.
	/// </summary>
	[Serializable]
	public class TranscendDesc
	{
		public GameObject root;
		public UILabel labelCurExp;
		public UILabel labelGainExp;
		public UISlider sliderCurExp;
		public UISlider sliderNewExp;
		public UILabel labelCurMaxLevel;
		public UILabel labelNewMaxLevel;
		public UILabel labelCount;
		public UILabel labelPrice;
		public GameObject buttonAction;
		public GameObject buttonNoAction;
		public MonsterInfoWidget mainMonsterInfo;
	}

	/// <summary>
	/// Inspector-wired widgets of the promotion panel, which has no exp widgets but adds a grid of
	/// required-race widgets built from necessaryMercItemPrefab.
	/// </summary>
	[Serializable]
	public class PromotionDesc
	{
		public GameObject root;
		public UILabel labelCount;
		public UIGrid necessaryMercGrid;
		public GameObject necessaryMercItemPrefab;
		
		// promotion desc
		public PromotionGrade before;
		public PromotionGrade after;
		public UILabel labelPrice;
		public GameObject buttonAction;
		public GameObject buttonNoAction;
		public MonsterInfoWidget mainMonsterInfo;
	}

	/// <summary>
	/// Widgets of whichever panel is active. Fields a mode leaves unset are skipped by the null
	/// checks in InvalidateSelectionIdx, but labelCount, labelPrice and both buttons are used
	/// unchecked, so every mode must set them.
	/// </summary>
	private class CurrentDescContext
	{
		public UILabel labelCurExp;
		public UILabel labelGainExp;
		public UISlider sliderCurExp;
		public UISlider sliderNewExp;
		public UILabel labelCurLevel;
		public UILabel labelNewLevel;
		public GameObject curGrade;
		public GameObject newGrade;
		public UILabel labelCount;
		public UILabel labelPrice;
		public GameObject buttonAction;
		public GameObject buttonNoAction;
		public PromotionGrade curPromotion;
		public PromotionGrade newPromotion;
	}

	public EvolutionDesc evolutionDesc;
	public StrengthenDesc strengthenDesc;	
	public TranscendDesc trenscendDesc;
	public PromotionDesc promotionDesc;
	public GameObject itemPrefab;
	public GameObject sortSelectWindow;
	
	/// <summary>
	/// -1 means no sort has been applied yet; SortItems compares the requested type with this to
	/// decide between a fresh sort and a reversal.
	/// </summary>
	private int currentSortType = -1;
	private bool isReverseSort = false;
	/// <summary>
	/// Filtered, sorted copy of the team's monsters; CreatePageItem and ShowAndGetNameByRaceType
	/// index into it.
	/// </summary>
	private List<MonsterInfo> _monsters;
	/// <summary>
	/// Ordered picks; a monster's position here is the selection index drawn on its list item.
	/// </summary>
	private List<MonsterInfo> _selection;
	private MercSelectSceneParam _param;
	
	/// <summary>
	/// Results of simulating the strengthen feed, written only by CacheResultInfo in the strengthen
	/// modes and read by the getters below.
	/// </summary>
	private int _cachedNewLevel;
	private int _cachedNewExp;
	private int _cachedIncExp;
	private int _cachedTotalPrice;

    /// <summary>
    /// Race type to number of monsters of that race needed for the next promotion grade; empty
    /// outside promotion mode.
    /// </summary>
    private Dictionary<int, int> necessaryMonsters = new Dictionary<int, int>();
    /// <summary>
    /// Built by enumerating necessaryMonsters, and InvalidateSelectionIdx pairs each widget with
    /// the entry at the same position of a new enumeration of the same unchanged dictionary.
    /// </summary>
    private List<NecessaryMercItem> necessaryMonsterWidgets = new List<NecessaryMercItem>();
    /// <summary>
    /// Position in _selection of the most recent monster that raised a confirmation prompt; the
    /// prompt's callback removes this position when the answer is not Ok.
    /// </summary>
    private int upgradeMosterIdx = -1;
	private CurrentDescContext _context = new CurrentDescContext();	
	/// <summary>
	/// Subscribes to the sort window's event; if the window has no MonsterSortWidget, sorting can
	/// only happen through Init.
	/// </summary>
	private void Awake()
	{
		MonsterSortWidget sortWidget = sortSelectWindow.GetComponent<MonsterSortWidget>();
		if (sortWidget != null)
		{
			sortWidget.onSortTypeChanged.AddListener(OnSortTypeChanged);
		}
	}

	/// <summary>
	/// Must run before any other member, since _param and _selection are set here.
	/// </summary>
	public void Init()
	{
		// Reset so the SortByGrade at the end starts a fresh descending sort instead of toggling a
		// previous one.
		currentSortType = -1;

		_param = SceneParam.Instance<MercSelectSceneParam>();

		// A new list is made so the RemoveAll and Sort calls below do not reorder or shrink the
		// session's own list; the monster objects are shared.
		_monsters = new List<MonsterInfo>(Session.Instance.teamInfo.monsters);
		_selection = new List<MonsterInfo>();

		// Hide all four panels and their buttons first; only the one for the current mode is
		// turned on below, and InvalidateSelectionIdx later shows exactly one of the two buttons.
		strengthenDesc.root.SetActive(false);
		strengthenDesc.buttonAction.SetActive(false);
		strengthenDesc.buttonNoAction.SetActive(false);
		evolutionDesc.root.SetActive(false);
		evolutionDesc.buttonAction.SetActive(false);
		evolutionDesc.buttonNoAction.SetActive(false);
		trenscendDesc.root.SetActive(false);
		trenscendDesc.buttonAction.SetActive(false);
		trenscendDesc.buttonNoAction.SetActive(false);
        promotionDesc.root.SetActive(false);
		promotionDesc.buttonAction.SetActive(false);
		promotionDesc.buttonNoAction.SetActive(false);
 
        // Widgets left over from an earlier Init are destroyed before the lists are cleared, so
        // repeated calls do not stack grid entries.
        foreach (NecessaryMercItem body in necessaryMonsterWidgets)
        {
            body.gameObject.SetActive(false);
            Destroy(body.gameObject);
        }

        necessaryMonsters.Clear();
        necessaryMonsterWidgets.Clear();

		// Both strengthen modes share one panel and show level labels, not grade objects.
		if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			strengthenDesc.root.SetActive(true);
			
			strengthenDesc.mainMonsterInfo.Set(_param.mainMonster, false);
			
			_context.labelCurExp= strengthenDesc.labelCurExp;
			_context.labelGainExp = strengthenDesc.labelGainExp;
			_context.sliderCurExp = strengthenDesc.sliderCurExp;
			_context.sliderNewExp = strengthenDesc.sliderNewExp;
			_context.labelCurLevel = strengthenDesc.labelCurLevel;
			_context.labelNewLevel = strengthenDesc.labelNewLevel;
			_context.labelCount = strengthenDesc.labelCount;
			_context.labelPrice = strengthenDesc.labelPrice;
			_context.buttonAction = strengthenDesc.buttonAction;
			_context.buttonNoAction = strengthenDesc.buttonNoAction;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			// Evolution shows grade objects; the level label slots stay as they were.
			evolutionDesc.root.SetActive(true);
			
			evolutionDesc.mainMonsterInfo.Set(_param.mainMonster, false);
			
			_context.labelCurExp= evolutionDesc.labelCurExp;
			_context.labelGainExp = evolutionDesc.labelGainExp;
			_context.sliderCurExp = evolutionDesc.sliderCurExp;
			_context.sliderNewExp = evolutionDesc.sliderNewExp;
			_context.curGrade = evolutionDesc.gradeCur;
			_context.newGrade = evolutionDesc.gradeNew;
			_context.labelCount = evolutionDesc.labelCount;
			_context.labelPrice = evolutionDesc.labelPrice;
			_context.buttonAction = evolutionDesc.buttonAction;
			_context.buttonNoAction = evolutionDesc.buttonNoAction;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			// The transcend panel reuses the level slots for current and new max level.
			trenscendDesc.root.SetActive(true);

			trenscendDesc.mainMonsterInfo.Set(_param.mainMonster, false);		

			_context.labelCurExp = trenscendDesc.labelCurExp;
			_context.labelGainExp = trenscendDesc.labelGainExp;
			_context.sliderCurExp = trenscendDesc.sliderCurExp;
			_context.sliderNewExp = trenscendDesc.sliderNewExp;
			_context.labelCurLevel = trenscendDesc.labelCurMaxLevel;
			_context.labelNewLevel = trenscendDesc.labelNewMaxLevel;
			_context.labelCount = trenscendDesc.labelCount;
			_context.labelPrice = trenscendDesc.labelPrice;
			_context.buttonAction = trenscendDesc.buttonAction;
			_context.buttonNoAction = trenscendDesc.buttonNoAction;			
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
		{
			// Promotion has no exp widgets; its before and after grade widgets are driven by
			// GetCurrentValue and GetNewValue.
			promotionDesc.root.SetActive(true);

			promotionDesc.mainMonsterInfo.Set(_param.mainMonster, false);		
            
			_context.curPromotion = promotionDesc.before;
			_context.newPromotion = promotionDesc.after;
			_context.labelCount = promotionDesc.labelCount;
			_context.labelPrice = promotionDesc.labelPrice;
			_context.buttonAction = promotionDesc.buttonAction;
			_context.buttonNoAction = promotionDesc.buttonNoAction;			

            necessaryMonsters = new Dictionary<int, int>();
            // Materials for the grade after the current one; a material whose check fails for the
            // main monster is skipped entirely.
            PromoteInfo nextGradePromotionInfo = BalanceManager.getMonsterParameter().getPromotionInfo(_param.mainMonster.promotionGrade + 1);
            foreach (PromoteMaterial pm in nextGradePromotionInfo.materials)
            {
                if (pm.check(_param.mainMonster) == false)
                    continue;

                foreach (PromotionMaterialElement iter in pm.materials)
                {
                    // A negative race type means this element asks for no monster.
                    int necessaryRaceType = iter.getMonster(_param.mainMonster);
                    if (necessaryRaceType < 0)
                        continue;

                    // Counts add up across materials: two elements each needing 1 of race 7 end as
                    // necessaryMonsters[7] == 2.
                    int necessaryNum = necessaryMonsters.Get(necessaryRaceType, 0);
                    necessaryMonsters.Set(necessaryRaceType, necessaryNum + iter.num);
                }
            }
            foreach (var iter in necessaryMonsters)
            {
                // One widget per required race, starting at 0 selected out of the needed count.
                GameObject obj = Instantiate(promotionDesc.necessaryMercItemPrefab) as GameObject;
                obj.transform.parent = promotionDesc.necessaryMercGrid.transform;
                obj.transform.localScale = Vector3.one;
                NecessaryMercItem item = obj.GetComponent<NecessaryMercItem>();
                item.Set(iter.Key, 0, iter.Value);
                necessaryMonsterWidgets.Add(item);
            }
            // Lay out the grid once all the new children are parented to it.
            promotionDesc.necessaryMercGrid.Reposition();
		}
		
		// Filtering must follow the promotion table, because promotion filtering keeps only races
		// in necessaryMonsters. The sort then rebuilds the page, which also refreshes labels and
		// buttons.
		FilterByMercSelectType();
        SortByGrade();
	}
	
	/// <summary>
	/// Returns the monster's position in _selection by IndexOf, or -1 if it is not selected or Init
	/// has not run.
	/// </summary>
	private int GetSelectionIdx(MonsterInfo monster)
	{
		if (_selection == null)
			return -1;
		
		return _selection.IndexOf(monster);
	}

	/// <summary>
	/// itemIndex is a position in _monsters; passing the selection index lets items rebuilt on page
	/// changes keep their selection mark.
	/// </summary>
	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		MonsterInfo monster = _monsters[itemIndex];
		
		GameObject item = Instantiate(itemPrefab) as GameObject;
		item.name = monster._id;

		item.GetComponent<MercSelectListItemWidget>().Set(monster, GetSelectionIdx(monster));

		return item;
	}

	/// <summary>
	/// Toggles the tapped item's monster in _selection. Adding runs the checks in order: capacity,
	/// lock, membership in a tactics team, being the avatar monster and, in promotion, the race
	/// quota. The first failure shows an error and stops.
	/// </summary>
	private void Select(GameObject obj)
	{
		if (obj == null)
			return;
		MercSelectListItemWidget widget = obj.GetComponent<MercSelectListItemWidget>();
		if (widget == null)
			return;

		if (GetSelectionIdx(widget.Monster) == -1)
		{
			// Example in strengthen: the limit is 5, but once the simulated level reaches max
			// level the limit equals the current count, so nothing more can be added.
			if (_selection.Count >= GetMaxSelectionCount())
			{
				NoticeWindow.Show(Localizer.LT("code.mercselectlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
				return;
			}
			if (widget.Monster.isLocked)
			{
				NoticeWindow.Show(Localizer.LT("code.mercselectlistwidget.cs.2"), NoticeWindow.NoticeType.Error);
				return;
			}

			if (Session.Instance.teamInfo.isInTactics(widget.Monster._id))
			{
				NoticeWindow.Show(Localizer.LT("code.mercselectlistwidget.cs.8"), NoticeWindow.NoticeType.Error);
				return;
			}
			
			if (Session.Instance.teamInfo.avatar.monsterUid == widget.Monster._id)
			{
				NoticeWindow.Show(Localizer.LT("code.mercselectlistwidget.cs.4"), NoticeWindow.NoticeType.Error);
				return;
			}

            if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
            {
                // Refuses a race whose quota is already met: with 2 of race 7 needed and 2
                // selected, a third is rejected.
                int necessaryNum = necessaryMonsters.Get(widget.Monster.raceType, 0);
                int selectedNum = _selection.Sum(mon => mon.raceType == widget.Monster.raceType ? 1 : 0);

                if (selectedNum >= necessaryNum)
                {
                    NoticeWindow.Show(Localizer.LT("code.mercselectlistwidget.cs.13"), NoticeWindow.NoticeType.Error);
                    return;
                }
            }

			// The monster is added before any confirmation; a non-Ok answer removes it again.
			_selection.Add(widget.Monster);	

            // Sums skill count and the item levels of equipped slots (itemType above -1). Example:
            // 1 skill plus a level 3 weapon gives 4, which triggers the first warning.
            int setValue = widget.Monster.exSkills.Count 
                + ((widget.Monster.equipAcc.itemType > -1) ? widget.Monster.equipAcc.itemLevel : 0)
                + ((widget.Monster.equipArmor.itemType > -1) ? widget.Monster.equipArmor.itemLevel : 0)
                + ((widget.Monster.equipWeapon.itemType > -1) ? widget.Monster.equipWeapon.itemLevel : 0);

            // Only the first matching warning is shown, in this order: skills or equipment,
            // remodel level, promotion grade, raised max level.
            if (setValue > 0)
            {
                // Index remembered for the callback; it refers to a position in _selection, not to
                // the monster itself.
                upgradeMosterIdx = GetSelectionIdx(widget.Monster);

                string message = Localizer.LT("code.mercselectlistwidget.cs.9");
                MessageWindowCallback callback = delegate(MessageWindowResultType result)
                {
                    // Ok keeps the monster; any other answer removes it and redraws.
                    if ((result != MessageWindowResultType.Ok)
                        && (upgradeMosterIdx > -1))
                    {
                        // clear
                        _selection.RemoveAt(upgradeMosterIdx);
                        InvalidateSelectionIdx();
                    }

                };
                MessageWindow.Show(message, callback);
            }
            else if (widget.Monster.remodelLevel > 1)
            {
                // Same pattern as above for monsters with a remodel level above 1, whose level is
                // shown in the message.
                upgradeMosterIdx = GetSelectionIdx(widget.Monster);

                string message = string.Format(Localizer.LT("code.mercselectlistwidget.cs.10"), widget.Monster.remodelLevel);
                MessageWindowCallback callback = delegate(MessageWindowResultType result)
                {
                    if ((result != MessageWindowResultType.Ok)
                        && (upgradeMosterIdx > -1))
                    {
                        // clear
                        _selection.RemoveAt(upgradeMosterIdx);
                        InvalidateSelectionIdx();
                    }

                };
                MessageWindow.Show(message, callback);
            }
            else if (widget.Monster.promotionGrade > 0)
            {
                // Same pattern for promoted monsters, with the grade text in the message.
                upgradeMosterIdx = GetSelectionIdx(widget.Monster);

                string message = string.Format(Localizer.LT("code.mercselectlistwidget.cs.13"), PromotionGrade.getGradeText(widget.Monster.promotionGrade));
                MessageWindowCallback callback = delegate(MessageWindowResultType result)
                {
                    if ((result != MessageWindowResultType.Ok)
                        && (upgradeMosterIdx > -1))
                    {
                        // clear
                        _selection.RemoveAt(upgradeMosterIdx);
                        InvalidateSelectionIdx();
                    }

                };
                MessageWindow.Show(message, callback);
            }
            else if (widget.Monster.maxLevel > BalanceManager.getMonsterParameter().getMaxMonsterLevel(widget.Monster.grade))
            {
                // A max level above the normal cap for the monster's grade marks a transcended
                // monster, which gets the same confirmation pattern.
                upgradeMosterIdx = GetSelectionIdx(widget.Monster);

                string message = Localizer.LT("code.mercselectlistwidget.cs.12");
                MessageWindowCallback callback = delegate(MessageWindowResultType result)
                {
                    if ((result != MessageWindowResultType.Ok)
                        && (upgradeMosterIdx > -1))
                    {
                        // clear
                        _selection.RemoveAt(upgradeMosterIdx);
                        InvalidateSelectionIdx();
                    }

                };
                MessageWindow.Show(message, callback);
            }
		}
		else
		{
			// Deselecting shifts every later pick down by one, so their shown indexes change too.
			_selection.Remove(widget.Monster);		
		}
		
		// Runs right away, before any prompt is answered, so the monster shows as selected while
		// the prompt is open.
		InvalidateSelectionIdx();
	}

	/// <summary>
	/// Redraws selection marks on the item widgets currently under this object, then recomputes
	/// cached results, picks the action button and fills every exp, level, grade, count and price
	/// widget the active context has.
	/// </summary>
	private void InvalidateSelectionIdx()
	{
		MercSelectListItemWidget[] widgets = GetComponentsInChildren<MercSelectListItemWidget>();
		if (widgets == null)
			return;

		foreach (MercSelectListItemWidget widget in widgets)
		{
			int selectionIdx = GetSelectionIdx(widget.Monster);
			widget.SetSelectionIdx(selectionIdx);
		}
		
		// Caches must be refreshed before the getters below read them.
		CacheResultInfo();
		
		// At least one pick is needed, and in promotion every race count must be met: with {7: 2}
		// needed and 1 selected, the no-action button is shown.
		bool selectable = _selection.Count > 0;
        if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
        {
            foreach (var iter in necessaryMonsters)
            {
                int selectedNum = _selection.Sum(mon => (mon.raceType == iter.Key) ? 1 : 0);
                if (selectedNum < iter.Value)
                    selectable = false; // can not select.
            }
        }

		if (selectable)
		{
			_context.buttonAction.SetActive(true);
			_context.buttonNoAction.SetActive(false);
		}
		else
		{
			_context.buttonAction.SetActive(false);
			_context.buttonNoAction.SetActive(true);
		}
		
	
		int curExp = GetCurrentExp();
		int gainExp = GetGainExp();
		int maxExp = GetMaxExp();

		if (_context.labelCurExp != null)
		{
			_context.labelCurExp.text = string.Format("{0}/{1}", curExp, maxExp);
		}
		if (_context.labelGainExp != null)
		{
			_context.labelGainExp.text = string.Format("+{0}", gainExp);
		}
		
		if (_context.sliderCurExp != null)
		{
			// Fraction of the current level's exp: 30 of 120 gives 0.25.
			_context.sliderCurExp.sliderValue = (float)curExp / (float)maxExp;
		}
		
		// The gain bar appears only when exp would be gained; (cur + gain) / max can exceed 1 when
		// the gain passes the current level's max.
		if (_context.sliderNewExp)
		{
			if (gainExp > 0)
			{
				_context.sliderNewExp.gameObject.SetActive(true);
				_context.sliderNewExp.sliderValue = (float)(curExp + gainExp) / (float)maxExp;
			}
			else
				_context.sliderNewExp.gameObject.SetActive(false);
		}
		
		// What "LV." shows depends on the mode: level for strengthen, max level for transcend.
		if (_context.labelCurLevel != null)
		{
			_context.labelCurLevel.text = string.Format("LV.{0}", GetCurrentValue());
		}
		
		if (_context.labelNewLevel != null)
		{
			_context.labelNewLevel.text = string.Format("LV.{0}", GetNewValue());
		}
		
		if (_context.curGrade != null)
		{
			MonsterDescTool.SetGrade(GetCurrentValue(), _context.curGrade);
		}
		
		if (_context.newGrade != null)
		{
			MonsterDescTool.SetGrade(GetNewValue(), _context.newGrade);
		}

		if (_context.curPromotion != null)
		{
			_context.curPromotion.Set(GetCurrentValue());
		}
		
		if (_context.newPromotion != null)
		{
			_context.newPromotion.Set(GetNewValue());
		}
		
		// Shown as picks over the current limit, for example 2/5.
		_context.labelCount.text = string.Format("{0}/{1}", _selection.Count, GetMaxSelectionCount());
        // Gold to be spent, written with a leading minus sign.
        _context.labelPrice.text = string.Format("-{0}", CalculatePrice());

        // Updates each required-race widget with the number of picks of that race; nothing happens
        // outside promotion, where the table is empty.
        int index = 0;
        foreach (var iter in necessaryMonsters)
        {
            int selectedNum = _selection.Sum(mon => mon.raceType == iter.Key ? 1 : 0);
            NecessaryMercItem widget = necessaryMonsterWidgets[index];
            widget.Set(iter.Key, selectedNum, iter.Value);
            ++index;
        }
	}

	/// <summary>
	/// Rebuilds the page for the current list with 6 items per page, then redraws selection state
	/// on the new items.
	/// </summary>
	private void RefreshPage()
	{
		RefreshPage(_monsters.Count, 6, true);
		InvalidateSelectionIdx();
	}
	
	/// <summary>
	/// Strengthen modes only: feeds the picks to the main monster one by one in selection order,
	/// each step starting from the level and exp the previous step produced, so level-ups and the
	/// max level cap are applied along the way. Other modes leave the cached values untouched.
	/// </summary>
	private void CacheResultInfo()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			int newLevel = _param.mainMonster.level;
			int newExp = _param.mainMonster.exp;
			int totalGainedExp = 0;
			int totalPrice = 0;
				
			foreach (MonsterInfo monster in _selection)
			{
                // Base exp this material gives, before level-up handling by the reward
                // calculation.
                int baseExpVal = this.calcStrengthenGainExp(monster.grade, monster.raceType, monster.level);

				Core.Reward.RewardInfo reward = new Core.Reward.RewardInfo();
                // Computes the outcome of one feed from the simulated level and exp; the first
                // entry of monsterExps holds the main monster's result.
                Core.Reward.createStrengthenExtResultInfo(null, string.Empty, _param.mainMonster.grade, newLevel, _param.mainMonster.maxLevel, newExp, baseExpVal, 0, ref reward);
				
                int price = this.calcStrengthenCost(monster.grade);
					
				Core.Reward.ExpInfo exp = reward.monsterExps[0];
				newLevel = exp.newLevel;
				newExp = exp.newExp;
				
				totalGainedExp += exp.gainExp;
				totalPrice += price;
			}
				
			// With no picks these equal the main monster's own level and exp, with 0 gain and 0
			// price.
			_cachedNewLevel = newLevel;
			_cachedNewExp = newExp;
			_cachedIncExp = totalGainedExp;
			_cachedTotalPrice = totalPrice;
		}
	}

	/// <summary>
	/// Exp a material gives by grade, race and level; a grade outside the table gives 0. A
	/// non-offering monster gives basicValue + (level - 1) * lvParameter, for example 100 + 4 * 10
	/// = 140 at level 5. Among offering monsters, strengthen mobs give double (280), and the rest
	/// give 0.
	/// </summary>
	public int calcStrengthenGainExp(int grade, int raceType, int level)
	{
            if (grade < 0 || grade >= StrengthDataManager.GetInstance().GradeInfoList.Count)
                return 0;

            StrengthGradeInfo gradeInfo = StrengthDataManager.GetInstance().FindGradeInfo(grade);
 
            // normal
            if (MonsterRaceTypeUtil.IsOfferingMob(raceType) == false)
                return gradeInfo.basicValue + (level - 1) * gradeInfo.lvParameter;
            else if (MonsterRaceTypeUtil.IsStrengthenMob(raceType) == true)
                return 2 * (gradeInfo.basicValue + (level - 1) * gradeInfo.lvParameter);
            else
                return 0;
	}

    /// <summary>
    /// Gold for one material of this grade, or 0 if the grade has no entry.
    /// </summary>
    public int calcStrengthenCost(int grade)
	{
		StrengthGradeInfo gradeInfo = StrengthDataManager.GetInstance().FindGradeInfo(grade);
            if (gradeInfo != null)
                return gradeInfo.needGold;
 
		return 0;
	}

	/// <summary>
	/// Per mode: strengthen allows 5 until the simulated level hits max level, then freezes at the
	/// current count; evolution allows 5 until cached exp reaches 100; transcend allows 0;
	/// promotion allows the sum of required counts, so {7: 2, 9: 1} gives 3.
	/// </summary>
	private int GetMaxSelectionCount()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			if (_cachedNewLevel == _param.mainMonster.maxLevel)
				return _selection.Count;
			return 5;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			if (_cachedNewExp >= 100)
				return _selection.Count;
			return 5;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			return 0;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
		{
            int sum = 0;
            foreach (var iter in necessaryMonsters)
            {
                sum += iter.Value;
            }
            return sum;
        }
		return 0;
	}
	
	/// <summary>
	/// Strengthen and evolution return the cached total. Transcend charges the per-material cost
	/// for the main monster's max level times the number of picks. Promotion charges the next
	/// grade's flat gold, whatever is picked.
	/// </summary>
	private int CalculatePrice()
	{
		if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			return _cachedTotalPrice;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			return _cachedTotalPrice;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			MonsterTranscendCostInfo transCost = BalanceManager.getMonsterParameter().getTranscendCostInfo(_param.mainMonster.maxLevel);
			return _selection.Count * transCost.costGold;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
		{
			PromoteInfo info = BalanceManager.getMonsterParameter().getPromotionInfo(_param.mainMonster.promotionGrade + 1);
            return info.gold;
		}
		return 0;
	}
	
	/// <summary>
	/// The "before" value per mode: level, grade, max level or promotion grade.
	/// </summary>
	private int GetCurrentValue()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			return _param.mainMonster.level;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			return _param.mainMonster.grade;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			return _param.mainMonster.maxLevel;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
		{
			return _param.mainMonster.promotionGrade;
		}
		return 0;
	}

	/// <summary>
	/// The "after" value: simulated level for strengthen, next grade for evolution and promotion,
	/// and 0 for transcend.
	/// </summary>
	private int GetNewValue()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			return _cachedNewLevel;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			return _param.mainMonster.grade + 1;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			return 0;	
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
		{
			return _param.mainMonster.promotionGrade + 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Exp toward the next level in strengthen, evolution exp in evolution, and 0 in the other
	/// modes.
	/// </summary>
	private int GetCurrentExp()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			return _param.mainMonster.exp;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			return _param.mainMonster.evolutionExp;
		}
		return 0;		
	}
	
	/// <summary>
	/// Both exp modes return the cached gain, which only CacheResultInfo writes, and only in
	/// strengthen modes.
	/// </summary>
	private int GetGainExp()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			return _cachedIncExp;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			return _cachedIncExp;
		}
		return 0;
	}
	
	/// <summary>
	/// Strengthen uses the exp needed at the main monster's level; evolution and transcend use a
	/// fixed 100, and promotion returns 0.
	/// </summary>
	private int GetMaxExp()
	{
        if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			return BalanceManager.getMonsterParameter().calcMaxExp(_param.mainMonster.level);
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			return 100;
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			return 100;
		}
		return 0;		
	}
	
	/// <summary>
	/// Drops the main monster from every mode. Strengthen also drops evolution mobs, and promotion
	/// keeps only races listed in necessaryMonsters.
	/// </summary>
	private void FilterByMercSelectType()
	{         
		_monsters.RemoveAll(mon => _param.mainMonster._id == mon._id);
        
		if(_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{  
			_monsters.RemoveAll(mon => MonsterRaceTypeUtil.IsEvolutionMob(mon.raceType));
		}
		else if(_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
		}
        else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
        {
            _monsters.RemoveAll(mon => {
                if (mon._id == _param.mainMonster._id) return true;
                return !necessaryMonsters.ContainsKey(mon.raceType);
            });
        }
	}

	/// <summary>
	/// Sort types not listed here are ignored.
	/// </summary>
	private void OnSortTypeChanged(MonsterSortWidget.SortType sortType)
	{
		if (sortType == MonsterSortWidget.SortType.Grade)
		{
			SortByGrade();
		}
		else if (sortType == MonsterSortWidget.SortType.Level)
		{
			SortByLevel();
		}
		else if (sortType == MonsterSortWidget.SortType.BattlePower)
		{
			SortByBattlePower();
		}
		else if (sortType == MonsterSortWidget.SortType.MagicAttr)
		{
			SortByMagicAttr();
		}
	}

	private void SortByGrade()
	{
		// Comparisons are b minus a, so the first sort of a type is descending.
		SortItems((a, b) => { return b.grade - a.grade; }, (int)MonsterSortWidget.SortType.Grade);
	}
	
	private void SortByLevel()
	{
		SortItems((a, b) => { return b.level - a.level; }, (int)MonsterSortWidget.SortType.Level);
	}
	
	private void SortByBattlePower()
	{
		SortItems((a, b) => { return b.getBattlePower() - a.getBattlePower(); }, (int)MonsterSortWidget.SortType.BattlePower);
	}
	
	private void SortByMagicAttr()
	{
		SortItems((a, b) => { return b.getMagicAttrType() - a.getMagicAttrType(); }, (int)MonsterSortWidget.SortType.MagicAttr);
	}

	/// <summary>
	/// Choosing the same type again flips the order, and a new type starts descending again: Grade,
	/// Grade gives ascending grade, then Level gives descending level.
	/// </summary>
	private void SortItems(Comparison<MonsterInfo> comp, int sortType)
	{
		if (sortType != currentSortType)
		{
			currentSortType = sortType;
			isReverseSort = false;
		}
		else
		{
			isReverseSort = !isReverseSort;
		}
		
		// List.Sort is not stable, so monsters with equal keys may change order between sorts.
		if (isReverseSort == false)
			_monsters.Sort((a, b) => { return comp(a, b); });
		else
			_monsters.Sort((a, b) => { return comp(b, a); });
		
		// The page must be rebuilt because item positions in _monsters changed.
		RefreshPage();
	}
	
	
	private void ShowSortSelectWindow()
	{
		sortSelectWindow.SetActive(true);
	}
	
	private void HideSortSelectWindow()
	{
		sortSelectWindow.SetActive(false);
	}	
	
	/// <summary>
	/// Collects each tactics entry that contains any selected monster, without duplicates.
	/// </summary>
	private List<TeamTacticsInfo> CollectChangeTacticsList()
	{
		List<TeamTacticsInfo> changeTacticsList = new List<TeamTacticsInfo>();
		
		foreach (MonsterInfo monster in _selection)
		{
			if (Session.Instance.teamInfo.isInTactics(monster._id))
			{
				foreach (TeamTacticsInfo tacticsInfo in Session.Instance.teamInfo.tacticsList)
				{
					if (tacticsInfo.find(monster._id) != null && changeTacticsList.Contains(tacticsInfo) == false)
						changeTacticsList.Add(tacticsInfo);
				}
			}
		}
		
		return changeTacticsList;
	}
	
	/// <summary>
	/// Checks gold first; a shortfall goes to the client's NotEnoughGold error handling. The
	/// confirmation text depends on the mode. If any pick is in a tactics team, a notice with an
	/// empty callback is shown and nothing is committed. Otherwise Ok writes the selection to the
	/// scene parameter and returns to the previous scene.
	/// </summary>
	private void DoIt()
	{
		int price = CalculatePrice();

		if (Session.Instance.teamInfo.gold < price)
		{
			GameClient.Instance.ForceHandleSpecifiedError("NotEnoughGold", string.Empty);
			return;
		}
		
		string message = string.Empty;
		
		if (_param.selectType == MercSelectSceneParam.SelectType.Strengthen || _param.selectType == MercSelectSceneParam.SelectType.OldStrengthen)
		{
			message = Localizer.LT("code.mercselectlistwidget.cs.5");
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Evolution)
		{
			message = Localizer.LT("code.mercselectlistwidget.cs.6");
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Transcend)
		{
			message = Localizer.LT("code.mercselectlistwidget.cs.7");
		}
		else if (_param.selectType == MercSelectSceneParam.SelectType.Promotion)
		{
			message = Localizer.LT("code.mercselectlistwidget.cs.14");
		}

		List<TeamTacticsInfo> changeTacticsList = CollectChangeTacticsList();
			
		if (changeTacticsList.Count > 0)
		{
			message = Localizer.LT("code.mercselectlistwidget.cs.8");
			
			MessageWindow.Show(message, delegate(MessageWindowResultType result) {
				
			});
		}
		else
		{
			MessageWindow.Show(message, delegate(MessageWindowResultType result) {
				if (result == MessageWindowResultType.Ok)
				{
					// The list itself is handed over, not a copy.
					_param.selection = _selection;
					SceneLoader.Instance.BackToPrev(SceneType.Unknown);
				}
			});		
		}
	}

	/// <summary>
	/// Finds the first monster of the race in the current sort order, moves to its page (index 13
	/// gives page 2, with 6 items per page) and returns its id, or null when none is listed.
	/// </summary>
	public string ShowAndGetNameByRaceType(int raceType)
	{
		// 몹을 검색 
		int idx = _monsters.FindIndex(m => (m.raceType == raceType));
		// 못찾으면 걍 리턴
		if (idx == -1)
			return null;
		
		// 몹이 있는 페이지
		MovePage(idx/6);

		return _monsters[idx]._id;
	}
}
