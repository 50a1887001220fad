/*
 * Lists the team's monsters and shows the selected one in overview and detail widgets, with
 * checkboxes for leader and lock state. The list is built once on the first post-load and only
 * invalidated on later visits. A monster passed in the scene param is selected after the filter is
 * reset, and the param is then cleared so it applies only once. Buttons lead to training, compare,
 * leader, lock and dismiss actions. The server calls update the session on success and rerun
 * Invalidate, so the widgets and checkboxes follow the new state.
 */
using UnityEngine;

using Core;
using LitJson;

// 몬스터 리스트 씬
public class MonsterListScene : UnifiedSceneBase
{
	// 목록
	public MonsterListWidget	ListWidget		= null;

	// 상세 정보
	public MonsterDetailWidget	DetailWidget	= null;

	// 몬스터 요약 정보
	public MonsterOverviewWidget OverviewWidget	= null;

	// 필터 위젯
	public MonsterListFilterWidget	FilterWidget	= null;

	public UICheckbox			ChkSettingLeader	= null;
	public UICheckbox			ChkSettingLock		= null;

	// 인스턴스
	public static MonsterListScene Instance
	{
		get
		{
			// Searches the loaded objects on every access rather than caching the result.
			MonsterListScene inst = (MonsterListScene)FindObjectOfType( typeof( MonsterListScene ) );
			return inst;
		}
	}

	// 씬 타입
	public override SceneType SceneType { get { return SceneType.MonsterList; } }
	
	// 초기화 유무
	private bool _inited = false;
	
	// 씬 파라미터
	private MonsterListSceneParam	param;

    // Preload 
	protected override void OnPreLoad()
	{
        this.param = SceneParam.Instance<MonsterListSceneParam>();
	}

    // Postload
    protected override void OnPostLoad()
    {
        // The scene object is reused between visits, so the list and its selection listener are
        // set up only once. Adding the listener again would make each selection call
        // OnMonsterSelected twice.
        if(this._inited == false)
        {
            this.ListWidget.Set( Session.Instance.teamInfo.monsters, true );
            this.ListWidget.OnMonsterSelected.AddListener( this.OnMonsterSelected );
            this._inited = true;
        }
        else
        {
            this.ListWidget.Invalidate();
        }

        // Resetting the filter first lets the requested monster be shown before the list pages to
        // it and selects it. Clearing the param afterwards stops a later visit from selecting it
        // again.
        if ( param.selectedMonster != null )
        {
            FilterWidget.Reset();
            this.ListWidget.MovePageWithMonsterInfo( param.selectedMonster );
            this.ListWidget.Select( param.selectedMonster, true );
            param.selectedMonster = null;
        }

        this.Invalidate();

        GameEventManager.Instance.CheckAndRun();
    }

    // 선택
    private void OnMonsterSelected( MonsterInfo monsterInfo )
    {
        this.Invalidate();
    }

    // 갱신
    private void Invalidate()
    {
        this.OverviewWidget.Set( this.ListWidget.Selected );
        this.DetailWidget.Set( this.ListWidget.Selected );

		// The leader box is checked when the selected monster is not the current avatar, and the
		// lock box when it is not locked. Both the checked and starting states are set together.
		// Selected is dereferenced here, so a selection must exist.
		this.ChkSettingLeader.isChecked =
		this.ChkSettingLeader.startsChecked = ( Session.Instance.teamInfo.avatar.monsterUid != this.ListWidget.Selected._id );
		this.ChkSettingLock.isChecked =
		this.ChkSettingLock.startsChecked = ( this.ListWidget.Selected.isLocked == false );
    }

    // 닫기
	protected override void OnClose()
	{
        this.DetailWidget.statsGraph.Cleanup();
	}

    /// 이전 씬으로 돌아간다
    public void BackToPrev()
    {
        // Destroys this scene's param before going back so the next visit starts with a fresh one.
        SceneParam.Destroy( this.param );
        SceneLoader.Instance.BackToPrev( SceneType.Unknown );
    }

    // 육성 화면으로 이동
    private void OnTrainingPressed()
    {
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        param.MenuType = TrainingCenterMenuType.OldStrengthen;
        // Hands the selected monster to the training scene as its main monster through that
        // scene's param, before the load.
        param.SelectMonster( SelectTrainingMonsterType.MainMonster, this.ListWidget.Selected );
        SceneLoader.Instance.Load( SceneType.TrainingCenter );
    }

    // 비교 화면으로 이동
    private void OnComparePressed()
    {
        MonsterCompareSceneParams param = SceneParam.Instance<MonsterCompareSceneParams>();
        // The compare scene reads this uid in its post-load to choose its left-side monster.
        param.monsterUid = this.ListWidget.Selected._id;

        SceneLoader.Instance.Load( SceneType.MonsterCompare );
    }

	private void OnLeaderPressed()
	{
		GameClient.Instance.SetAvatar(
				  this.ListWidget.Selected._id
				, delegate( ResponseType responseType, JsonData response )
				{
					if( responseType != ResponseType.OK )
					{
						return false;
					}

					// On success, the session avatar is replaced with the one in the response
					// before the checkboxes are refreshed. Any other response returns false and
					// leaves the session untouched.
					Session.Instance.teamInfo.avatar = Serialize.deserializeFromJson< AvatarSchema >( response[ "avatar" ] );
					this.Invalidate();

					return true;
				}
		);
	}

	private void OnLockPressed()
	{
		// The new lock state is fixed before the request but written to the monster only when the
		// server answers OK.
		bool locked = !this.ListWidget.Selected.isLocked;

		GameClient.Instance.LockMonster(
				  this.ListWidget.Selected._id
				, locked
				, delegate( ResponseType responseType, JsonData response )
				{
					if( responseType != ResponseType.OK )
					{
						return false;
					}

					this.ListWidget.Selected.isLocked = locked;
					this.Invalidate();

					return true;
				}
		);
	}

    private void OnDismissPressed()
    {
        MonsterInfo monsterInfo = this.ListWidget.Selected;
        if ( monsterInfo == null ) {
            return;
        }

        // PreCheck can stop the dismissal before any prompt is shown.
        if ( MonsterConsumeAlert.PreCheck( this, monsterInfo ) == false ) {
            return;
        }

        // The message carries the monster's name and a sell price computed from its grade and
        // level.
        string alertMessage = string.Format( Localizer.LT("code.monsterinfoscene.cs.3"), MonsterDescTool.getName( monsterInfo ), Core.BalanceManager.getMonsterParameter().calcSellGoldPrice( monsterInfo.grade, monsterInfo.level ) );

        MonsterConsumeAlert.AskConsume(
            this
            , monsterInfo
            , alertMessage
            , delegate ( bool result )
            {
                if ( result == true )
                {
                    // A second confirmation follows when AskConsume reports true, and only OK on
                    // it sends the sell request.
                    MessageWindow.Show( Localizer.LT("code.monsterinfoscene.cs.4"), delegate ( MessageWindowResultType result2 )
                    {
                        if ( result2 == MessageWindowResultType.OK ) {
                            GameClient.Instance.SellMonster( monsterInfo._id, delegate ( ResponseType responseType, JsonData response )
                            {
                                if ( responseType == ResponseType.OK )
                                {
                                    UISoundPack.Instance.PlaySound( UISoundType.Sell );
                                    // After a sale, the monster leaves the session, gold is set to
                                    // the server's newGold, the list is rebuilt and the first team
                                    // monster is selected. This needs the team to still hold at
                                    // least one monster.
                                    Session.Instance.teamInfo.removeMonster( monsterInfo._id );

                                    int newGold = (int)response["newGold"];
                                    Session.Instance.teamInfo.gold = newGold;

                                    InfoBar.Refresh();

                                    ListWidget.Set( Session.Instance.teamInfo.monsters, true );
                                    ListWidget.Select( Session.Instance.teamInfo.monsters[ 0 ], true );
                                    Invalidate();

                                    return true;
                                }

                                return false;
                            } );
                        }
                    } );
                }
            }
        );
    }

	private void OnSalvagePressed()
	{
		// Salvage only shows an error notice.
		NoticeWindow.Show( Localizer.LT("code.guildstorewindow.cs.1") , NoticeWindow.NoticeType.Error );
	}

    private void OnFilterPressed()
    {
        // Opens the filter by activating its object.
        this.FilterWidget.gameObject.SetActive( true );
    }
}
