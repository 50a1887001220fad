/*
 * Drives the multi-draw summon result screen. OnPreLoad runs Init once per scene-params instance.
 * Init wires the slot widget's spawn and open callbacks, clears every grid cell and reads the last
 * roulette result. As the slot widget spawns monsters, OnSpawn fills and checks the matching cell.
 * After the draw, picking a cell asks the slot widget to change to that monster. BackToPrev sets a
 * flag and destroys the params, so OnClose also clears the slot widget and model viewer.
 */
using UnityEngine;
using Core;


public class Gotcha10Scene : UnifiedSceneBase
{
	/// <summary>
	/// Cached on first access by searching the loaded scene objects.
	/// </summary>
	private static Gotcha10Scene _instance = null;

	public Gotcha10SlotWidget GotchaSlotWidget;
	public Gotcha10GridItemWidget[] GridItemWidgets;
	public GameObject SpecifiedMonsterRoot;
	public GameObject RandomMonsterRoot;
	public GameObject MonsterGrade;
	public MonsterInfoWidget LastMonsterInfo;
	public UILabel LabelLastMonsterDesc;
	public UILabel LabelGotchaDesc;
	public GameObject RetryButton;
	public GameObject PreviewButton;

	private MonsterRouletteInfo _lastRouletteInfo;
	/// <summary>
	/// Read live by every grid cell's CanStateChange closure, so cells accept toggles and selection
	/// only while this is true.
	/// </summary>
	private bool _gotchaDone = false;
	/// <summary>
	/// Tells OnClose that the user is leaving through BackToPrev, which is the only case where it
	/// tears down the slot widget and model viewer.
	/// </summary>
	private bool _backToPrev = false;

	public static Gotcha10Scene Instance
	{
		get
		{
			if (_instance != null) return _instance;

			_instance = (Gotcha10Scene)FindObjectOfType(typeof(Gotcha10Scene));
			return _instance;
		}
	}

	public override SceneType SceneType
	{
		get { return SceneType.Gotcha10; }
	}

	protected override void OnPreLoad()
	{
		Gotcha10SceneParams sceneParam = SceneParam.Instance<Gotcha10SceneParams>();
		// The inited flag on the shared params keeps Init from running again while the same params
		// instance exists. BackToPrev destroys that instance.
		if (sceneParam.inited)
			return;

		Init();
		sceneParam.inited = true;
	}

	protected override void OnPostLoad()
	{
	}

	protected override void OnClose()
	{
		if (_backToPrev)
		{
			GotchaSlotWidget.Invalidate();
			if (LastMonsterInfo.modelViewer != null)
			{
				LastMonsterInfo.modelViewer.Cleanup();
			}
		}
	}

	private void Init()
	{
		GotchaSlotWidget.OnSpawn = OnSpawn;
		GotchaSlotWidget.OnOpen = OnOpen;
		GotchaSlotWidget.Invalidate();

		for (int i = 0; i < GridItemWidgets.Length; ++i)
		{
			Gotcha10GridItemWidget item = GridItemWidgets[i];
			// The closure reads the field at call time, so later changes to _gotchaDone take
			// effect without rewiring.
			item.CanStateChange = delegate()
			{
				return _gotchaDone;
			};
			item.OnSelect = OnSelectMerc;

			// Passing null blanks the cell with an INVALID_VALUE race until OnSpawn fills it.
			item.Set(i, null);

			UICheckbox checkBox = item.GetComponent<UICheckbox>();
			checkBox.startsChecked = false;
			checkBox.isChecked = false;
		}

		Gotcha10SceneParams sceneParam = SceneParam.Instance<Gotcha10SceneParams>();
		_lastRouletteInfo = sceneParam.lastRouletteInfo;

		// Only the first unit is read. A grade above -1 means a grade-only draw; otherwise the
		// race is fixed and its grade comes from the race table.
		int grade = _lastRouletteInfo.units[0].grade;
		int raceType = _lastRouletteInfo.units[0].raceType;

		GotchaSlotWidget.LabelCost.text = _lastRouletteInfo.price.ToString();

		if (grade > -1)
		{
			SpecifiedMonsterRoot.SetActive(false);
			RandomMonsterRoot.SetActive(true);
			PreviewButton.SetActive(false);

			// Grades are stored zero-based and shown one-based: for example, grade 2 is displayed
			// as 3.
			LabelLastMonsterDesc.text = string.Format(Localizer.LT("code.gotcha10scene.cs.3"), grade + 1);
		}
		else
		{
			SpecifiedMonsterRoot.SetActive(true);
			RandomMonsterRoot.SetActive(false);
			PreviewButton.SetActive(true);

			MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
			grade = raceInfo.grade;

			LastMonsterInfo.Set(raceType, 1);
		}

		MonsterDescTool.SetGrade(grade, MonsterGrade);
		LabelGotchaDesc.text = string.Format(Localizer.LT("code.gotcha10scene.cs.2"), grade + 1);

		RetryButton.SetActive(false);

		_gotchaDone = false;
		_backToPrev = false;
	}

	private void OnBeforeOpen()
	{
		_gotchaDone = true;

		for (int i = 0; i < GridItemWidgets.Length; ++i)
		{
			Gotcha10GridItemWidget item = GridItemWidgets[i];
			UICheckbox checkBox = item.GetComponent<UICheckbox>();
			checkBox.isChecked = false;
		}
	}

	private void OnOpen()
	{
		RetryButton.SetActive(true);
	}

	private void OnSpawn(int idx, MonsterInfo monsterInfo)
	{
		// idx indexes GridItemWidgets directly, so it must be below the array length.
		Gotcha10GridItemWidget item = GridItemWidgets[idx];
		MonsterRaceInfo monsterRaceInfo = BalanceManager.getMonsterParameter().findRaceInfo(monsterInfo.raceType);
		item.Set(idx, monsterRaceInfo);

		UICheckbox checkBox = item.GetComponent<UICheckbox>();
		checkBox.isChecked = true;

		// Index 9 is handled as the last spawn. It swaps the random placeholder for the drawn
		// monster's model.
		if (idx == 9)
		{
			SpecifiedMonsterRoot.SetActive(true);
			RandomMonsterRoot.SetActive(false); 
			LastMonsterInfo.Set(monsterRaceInfo.type, 1);
		}
	}

	public void OnSelectMerc(int idx, MonsterInfo info)
	{
		// The monster info is ignored; only the cell index reaches the slot widget.
		GotchaSlotWidget.ChangeMonster(idx);
	}

	public void BackToPrev()
	{
		// Set before loading the previous scene so that OnClose sees it.
		_backToPrev = true;

		Gotcha10SceneParams sceneParam = SceneParam.Instance<Gotcha10SceneParams>();
		SceneParam.Destroy(sceneParam);

		SceneLoader.Instance.BackToPrev();
	}

	private void ShowLastMonsterInfo()
	{
		// Only draws of a fixed race have a single monster to preview; grade-only draws return
		// here.
		if (_lastRouletteInfo.units[0].grade > -1)
			return;

		int raceType = _lastRouletteInfo.units[0].raceType;
		MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
		int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(raceInfo.grade);

		// The preview is generated at the race's max level, the same way the grid cell builds its
		// MonsterInfo.
		MonsterInfo info = Sandbox.generatorMonsterEx(GameDefine.INVALID_VALUE, raceType, maxLevel);
		info.maxLevel = maxLevel;

		MonsterInfoSceneParams sceneParam = SceneParam.NewInstance<MonsterInfoSceneParams>();
		sceneParam.MonsterInfo = info;

		SceneLoader.Instance.Load(SceneType.MonsterInfo, null);
	}

	private void Retry()
	{
		for (int i = 0; i < GridItemWidgets.Length; ++i)
		{
			Gotcha10GridItemWidget item = GridItemWidgets[i];
			UICheckbox checkBox = item.GetComponent<UICheckbox>();
			checkBox.isChecked = false;
		}

		// Init runs again after the cells are unchecked. It resets the cells, labels and flags and
		// hides the retry button.
		Init();
	}
}
