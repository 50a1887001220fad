/*
 * Lets the player pick a monster for a training slot from a table, then returns to the training
 * center with the choice stored in that scene's param. On pre-load, the table takes the filter
 * from the select param. For the main slot it also gets an extra filter that answers true for
 * monsters whose race is missing or is an offering. The table is then loaded and sorted by the
 * saved property or by default, and it either selects the saved monster or shows the first page.
 * Selection and sort changes are written back to the list param, which is destroyed on leaving.
 */
using UnityEngine;

using Core;
using LitJson;

// 육성 센터 몬스터 선택 씬
public class SelectTraingMonsterScene : UnifiedSceneBase
{
	public MonsterTable monsterTable;                      // 몬스터 테이블
    public GameObject buttonSelect;						// 버튼 활성화
    public GameObject buttonNoAction;					// 버튼 비활성화

    private SelectTrainingMonsterType _selectType;  // 몬스터 선택 타입
    private SelectTrainingMonsterSceneParam_MonsterList monsterListParam = null;              // 선택된 몬스터 정보
	
	// SceneType
	public override SceneType SceneType { get { return SceneType.SelectTrainingMonster; } }
	
	// 인스턴스
	public static SelectTraingMonsterScene Instance
	{
		get
		{
			SelectTraingMonsterScene inst = (SelectTraingMonsterScene)FindObjectOfType( typeof( SelectTraingMonsterScene ) );
			return inst;
		}
	}
	
	// OnPreLoad
	protected override void OnPreLoad()
	{
        this.monsterListParam = SceneParam.Instance<SelectTrainingMonsterSceneParam_MonsterList>();
        SelectTrainingMonsterSceneParams param = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
        this._selectType = param.SelectType;
        
        // The handlers are detached during setup so that the loading, sorting and selecting below
        // do not write back into the list param. They are attached again at the end.
        this.monsterTable.OnSelected = null;
        this.monsterTable.OnSorted = null;
        this.monsterTable.Filter = param.Filter;

        if ( this._selectType == SelectTrainingMonsterType.MainMonster ) {
            this.monsterTable.ExFilter = delegate ( MonsterInfo info ) {
                MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( info.raceType );
                // Answers true for a monster with no race info or an offering race. This filter is
                // set only when choosing the main monster.
                if ( raceInfo == null || raceInfo.isOffering == true ) {
                    return true;
                }
                return false;
            };
        }
        else {
            this.monsterTable.ExFilter = null;
        }

        this.monsterTable.Load();
        
        // A non-empty saved property reapplies the last sort; otherwise the table's default sort
        // is used.
        if ( string.IsNullOrEmpty( this.monsterListParam.sortedProperty ) == false )
        {
            this.monsterTable.SortByOrder( this.monsterListParam.sortedProperty, this.monsterListParam.sortedOrder );
        }
        else {
            this.monsterTable.Sort();
        }
		
		// uimonstertable 과 연계하여 첫 페이지로 스크롤 및 시작 monster 선택
		if ( this.monsterListParam.selectedMonster != null )
        {
			this.monsterTable.SelectMonster( this.monsterListParam.selectedMonster );
		}
        else
        {
			this.monsterTable.MovePage( 0, true );
		}
		
		this.monsterTable.OnSelected = OnMonsterTableSelected;
		this.monsterTable.OnSorted = OnMonsterTableSorted;

        InvalidateButtonState();
	}
    
	// OnPostLoad
	protected override void OnPostLoad()
	{
	}

	// OnClose
	protected override void OnClose()
	{
	}

	private void OnMonsterTableSelected()
	{
		// Keeps the selection for the next visit and updates the buttons to match.
		this.monsterListParam.selectedMonster = this.monsterTable.GetSelectedMonsterInfo();
        InvalidateButtonState();
    }

	private void OnMonsterTableSorted()
	{
		this.monsterListParam.sortedProperty = this.monsterTable.CurrentSortProperty;
		this.monsterListParam.sortedOrder = this.monsterTable.CurrentSortOrder;
	}

    /// 씬 파라미터에 몬스터 정보를 넣고, 이전 씬으로 돌아간다
    private void SelectMonster()
    {
        MonsterInfo monsterInfo = this.monsterTable.GetSelectedMonsterInfo();
        // Nothing happens without a selection.
        if( monsterInfo == null ) {
            return;
        }
        
        SelectTrainingMonsterSceneParams selectMonsterParam = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
        // Clears the filter so the next opening starts without it.
        selectMonsterParam.Filter = null;

        SceneParam.Destroy( this.monsterListParam );

        TrainingCenterSceneParams trainingParam = SceneParam.Instance<TrainingCenterSceneParams>();
        // Choosing the main monster first clears every monster selected in the training param. The
        // new one is then stored in the slot for the current select type.
        if ( this._selectType == SelectTrainingMonsterType.MainMonster ) {
            trainingParam.UnselectAllMonsters();
        }
        trainingParam.SelectMonster( this._selectType, monsterInfo );
        
        SceneLoader.Instance.BackToPrev();
    }

    /// 씬 파라미터에 몬스터 정보를 해제 하지 않고, 이전 씬으로 돌아간다
    public void BackToTrainingCenter()
    {
        // Unlike SelectMonster, this leaves the training param's selection untouched. The null
        // reset ensures the list param is destroyed at most once.
        if ( this.monsterListParam != null ) {
            SceneParam.Destroy( this.monsterListParam );
            this.monsterListParam = null;
        }

        SelectTrainingMonsterSceneParams selectMonsterParam = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
        selectMonsterParam.Filter = null;

        TrainingCenterSceneParams trainingParam = SceneParam.Instance<TrainingCenterSceneParams>();
        SceneLoader.Instance.BackToPrev();
    }

    private void InvalidateButtonState()
    {
        // The select button shows only while a monster is selected; otherwise the no-action button
        // shows.
        if ( this.monsterTable.IsSelected() == true ) {
            this.buttonSelect.SetActive( true );
            this.buttonNoAction.SetActive( false );
        }
        else {
            this.buttonSelect.SetActive( false );
            this.buttonNoAction.SetActive( true );
        }
    }
}
