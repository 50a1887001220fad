/*
 * Runs the pub screen: it plays the music, shows the menu page chosen in the scene param and asks
 * the server for ten-draw info to display the guaranteed grade. Selecting a menu toggles the
 * checkbox and page with the matching index and writes the choice back to the param, so a return
 * visit reopens the same page. The sell table's selection and sort are stored in the param.
 * OnSelect decides between the sell button and a disabled button with a reason. The ten-draw entry
 * works only after the info request has succeeded.
 */
using UnityEngine;

using Core;
using LitJson;

// 여관 씬
public class PubScene : UnifiedSceneBase
{
    /// <summary>
    /// Cached on the first successful lookup in Instance.
    /// </summary>
    private static PubScene _instance = null;

	public UICheckbox[] Menu;							// 메뉴
	public GameObject[] MenuContext;					// 메뉴 페이지
	public MonsterTable SellTable;						// 판매할 몬스터 테이블
	public UILabel LabelSellPrice;						// 판매 가격
	public AudioClip music;								// 음악
    public GameObject ButtonAction;						// 버튼 활성화
    public GameObject ButtonNoAction;					// 버튼 비활성화
    public UILabel LabelNoActionReason;					// 버튼 비활성화 이유
    public GameObject FixedGradeRoot;
    public GameObject FixedGradeStar;
    public UILabel LabelFixedGrade;
    
	private PubSceneParams _param;									// 씬 파라미터

	private Core.MonsterRouletteInfo _lastRouletteInfo = null;		// 마지막 가챠 정보

	private bool _init	= false;

	public static PubScene Instance
	{
		get
		{
            // Returns the cached scene; FindObjectOfType runs again only while nothing is cached.
            if ( _instance != null ) {
                return _instance;
            }

            _instance = (PubScene)FindObjectOfType( typeof(PubScene) );
		
            return _instance;
		}
	}

	// Init
	private void Init()
	{
		// Guards against repeated setup; the only work done is setting the flag.
		if ( _init == true ) {
			return;
		}
		_init = true;
	}

	// SceneType
	public override SceneType SceneType { get { return SceneType.Pub; } }

	// OnPreLoad
	protected override void OnPreLoad()
	{
		Init();
		_param = SceneParam.Instance<PubSceneParams>();
		
		SoundPlayer.Instance.PlayMusic( music, true );
		this.SelectMenu( _param.menuType );

        // The grade display stays hidden until the info request succeeds.
        this.FixedGradeRoot.SetActive(false);
        this.RequestGotcha10Info();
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
		_param.selectedMonster = this.SellTable.GetSelectedMonsterInfo();
	}

	private void OnMonsterTableSorted()
	{
		_param.sortedProperty = this.SellTable.CurrentSortProperty;
		_param.sortedOrder = this.SellTable.CurrentSortOrder;
	}

	// 신규 가챠 정보 요청, 최저 등급 보장이 남아있는지 항상 체크해 주어야 한다
	private void RequestGotcha10Info()
	{
		GameClient.Instance.GetGotcha10Info(
			delegate ( ResponseType responseType, JsonData data )
			{
				if ( responseType == ResponseType.OK )
				{
					// Stored for DoGotcha10. The first unit decides the grade that is shown.
					this._lastRouletteInfo = Serialize.deserializeFromJson< MonsterRouletteInfo >( data[ "lastRouletteInfo" ].ToJson( false, true ) );

					int grade = this._lastRouletteInfo.units[ 0 ].grade;
					// A grade of -1 is replaced by the grade of the unit's race when that race is
					// found; otherwise -1 stays.
					if ( grade == -1 ) {
						MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this._lastRouletteInfo.units[ 0 ].raceType );
						if ( raceInfo != null ) {
							grade = raceInfo.grade;
						}
					}
					this.FixedGradeRoot.SetActive(true);
					MonsterDescTool.SetGrade(grade, this.FixedGradeStar);
					// The shown grade is one above the stored value, e.g. a stored grade of 2
					// appears as 3.
					this.LabelFixedGrade.text = string.Format( Localizer.LT("code.pubscene.cs.5"), grade + 1 );
					
					return true;
				}
				else
				{
					// Clearing the info makes DoGotcha10 do nothing until a later request
					// succeeds.
					this._lastRouletteInfo = null;
					return false;
				}
			}
		);
	}

	// 10회 연속 가챠 실행
	private void DoGotcha10()
	{
		// Without info from a successful request there is nothing to pass to the ten-draw scene.
		if ( this._lastRouletteInfo == null ) {
			return;
		}
		
		Gotcha10SceneParams param = SceneParam.Instance< Gotcha10SceneParams >();
		param.lastRouletteInfo = this._lastRouletteInfo;
		SceneLoader.Instance.Load( SceneType.Gotcha10 );
	}
	
	// 크리스탈로 가챠 들어가기
	private void DoGotchaByCrystal() {
		// Both gotcha entries fetch the param and load the same scene without setting anything on
		// the param.
		GotchaSceneParams param = SceneParam.Instance< GotchaSceneParams >();
        SceneLoader.Instance.Load( SceneType.Gotcha );
    }

	// 명예 포인트로 가챠 들어가기
	private void DoGotchaByHonorPoint() {
		GotchaSceneParams param = SceneParam.Instance< GotchaSceneParams >();
        SceneLoader.Instance.Load( SceneType.Gotcha );
    }

    /// Recruit 버튼 이벤트
    private void SelectRecruit()
    {
        SelectMenu( PubMenuType.Recruit );
    }

    /// Sell 버튼 이벤트
    private void SelectSell()
    {
        SelectMenu( PubMenuType.Sell );
    }

	// 메뉴 선택
	private void SelectMenu( PubMenuType menuType )
	{
		// Loops over MenuContext's length and indexes Menu with the same index, so Menu needs at
		// least that many entries. The enum value serves as the page index.
		for ( int i = 0; i < this.MenuContext.Length; ++i ) {
			if ( i == (int)menuType ) {
				this.Menu[ i ].isChecked = true;
				this.MenuContext[ i ].SetActive( true );
			}
			else {
				this.Menu[ i ].isChecked = false;
				this.MenuContext[ i ].SetActive( false );
			}
		}
		
		// Saved so OnPreLoad reopens this page on the next visit.
		SceneParam.Instance< PubSceneParams >().menuType = menuType;
	}
	
	private void OnSelect()
	{
		if ( this.SellTable.IsSelected() == true )
		{
			bool active = false;
			MonsterInfo monsterInfo = Session.Instance.teamInfo.findMonster( this.SellTable.GetSelectedMonsterUid() );
			// A monster that is in tactics or is the avatar shows the disabled button with its
			// reason. Any other monster shows its price with the sell button active.
			if ( Session.Instance.teamInfo.isInTactics( monsterInfo._id ) == true )
			{
				active = true;
				this.LabelNoActionReason.text = Localizer.LT("code.pubscene.cs.1");
			}
            else if ( Session.Instance.teamInfo.avatar.monsterUid == monsterInfo._id )
            {
                active = true;
                this.LabelNoActionReason.text = Localizer.LT("code.pubscene.cs.2");
            }
			else {
				this.LabelSellPrice.text = monsterInfo.getPrice().ToString();
			}
			this.ButtonAction.SetActive( !active );
			this.ButtonNoAction.SetActive( active );
		}
		else
		{
			// With nothing selected, only the disabled button shows, with its reason.
			this.ButtonAction.SetActive( false );
			this.ButtonNoAction.SetActive( true );
			this.LabelNoActionReason.text = Localizer.LT("code.pubscene.cs.3");
		}
	}
}
