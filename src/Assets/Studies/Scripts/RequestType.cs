public enum RequestType
{
	/// <summary>
	/// Unknown is 0, the default; numbering is implicit, each member one above the last, so
	/// inserting or removing one renumbers every later request.
	/// </summary>
	Unknown = 0,
	/// <summary>
	/// LoginExchangeKey is 1 and GetServerList 2.
	/// </summary>
	LoginExchangeKey, // 로그인을 위해 서버와 키 교환
	GetServerList,	// 월드 보고 들어가야할 서버 리스트
	GetServerStatus,	// 서버 혼잡도
	GetBalanceData,	// 밸런스 정보
	CheckCreateAccountLimit,	// 계정 생성 제한 체크
	/// <summary>
	/// The in-game check is its own value, 6, next to CheckCreateAccountLimit at 5.
	/// </summary>
	CheckCreateAccountLimitInGame,	// 계정 생성 제한 체크
	VerifyAccount,	// 계정 점유 조사
	CreateAccount,	// 계정 생성
	DeleteAccount,	// 계정 삭제
	LoginAccount,	// 일반 계정으로 로그인
	ChangeAccountPassword,	// 계정 비밀번호 변경
	/// <summary>
	/// CreateTeam is 12.
	/// </summary>
	CreateTeam,	// 팀 생성
	RemoveTeam,	// 팀 삭제
	EnterTeam,	// 팀 입장
	LeaveTeam,	// 팀 탈퇴
	ChangeScene,	// Scene가 변경되었음을 알림.
	GetAccountIdPwByTeamName,	// 강제 퇴장으로 접속 끊겼을때. ID와 PW를 얻음.
	DuplicateAccount,	// 계정 복제
	GetAccountInfoWithUniAccount, // 유니/페북 계정이 연결된 팀이름과 token을 가져오기
	BindUniAccount,	// 유니 계정 연결
	GetTeamNamesForFacebookIds,	// Facebook ID 배열을 서버에 보내서 FBID를 가지고 있는 사람들의 팀 ID 요청하기
	InviteFacebookFriend, // 보낸 사람 팀 ID, 받는 사람 팀 ID, 추가 아이템으로 Mail 보내기
	ChangeTeamTactics,	// 진열 바뀜
	SelectMainTactics,	// 메인 진열 선택
	SelectColosseumTactics, // 내전 진열 선택
	SetTacticsOpenLevel,	// 틱틱 오픈 레벨
	GetGotcha10Info,	// 뽑기 10 정보 요청
	Gotcha10,		// 몬스터 10 뽑기 뽑기
	GotchaMonster,	// 뽑기 실행
	SellMonster, // 몬스터 팔기
	GetGoldGotchaInfo,	// 골드뽑기 정보 얻기
	GoldGotcha,	// 골드로 뽑기
	GoldGotcha10,	// 골드로 10 뽑기
	GetBattleRandSeed,	// 배틀 시드 얻기
	/// <summary>
	/// StartAdventureBattle is 35 and EndAdventureBattle 36.
	/// </summary>
	StartAdventureBattle, // 모험 전투 시작
	EndAdventureBattle,	// 모험 전투 종료
	LeaveAdventureBattle, // 모험 전투 이탈
	ContinueBattle,	//이어하기
	UseClearCard, // 클리어 카드 사용
	RefreshBattleCount,	// 이어하기 횟수 새로고침
	/// <summary>
	/// The explorer requests take 41, 42 and 43; ResetExplorerMode sits apart at 209.
	/// </summary>
	StartExplorerBattle,
	EndExplorerBattle,
	NextExplorerTurn,
	LearnSkill,	// 스킬 배우기
	DeleteSkill, // 스킬 지우기
	EvolutionMonster, // 진화 요청
	StrengthenMonster,	// 강화 요청
	StrengthenMonsterWithMonster, // 강화 요청(몬스터 재료)
	MixMonster,	// 몬스터 합성
	RebornMonster, // 환생
	TranscendMonster, // 초월
	/// <summary>
	/// The reshape requests run 52 to 55: enter, confirm, cancel, update point.
	/// </summary>
	ReshapeMonster,	// 풀다이브 돌입(리셰이프)
	ConfirmReshapeMonster,	// 리셰이프 성공(강화 수치 확정)
	CancelReshapeMonster,	// 리셰이프 실패
	UpdateReshapePoint,	// 리셰이프 도중 포인트 갱신 요청
	PromoteMonster,	// 승급 요청
	/// <summary>
	/// CompleteAchievement is 57 here but 10 in GameEventRequireEventType; each enum numbers on its
	/// own.
	/// </summary>
	CompleteAchievement,	// 업적 보상 받기
	CompleteDailyQuest,	// 일일 퀘스트 보상 받기
	RefreshDailyQuest,
	GetColosseumInfo,	// 콜로세움 휘하 정보 얻기
	FindColosseumOpponents,	// 내전 상대 리스트 콘세 포인트 차이순으로 받기
	GetTopColosseumRankList,	// 콜로세움 탑 100 랭킹 얻기
	/// <summary>
	/// StartColosseumBattle is 63.
	/// </summary>
	StartColosseumBattle, // 콜로세움 전투 시작
	EndColosseumBattle,	// 콜로세움 전투 종료
	SetAvatar, // 아바타 설정
	GetRaidInfo, // 레이드 현황 정보 요청
	GetMyRaidGuildRankList, // 레이드 나의 길드 랭킹 요청
	GetTopRaidGuildRankList, // 레이드 Top 30 길드 랭킹 요청
	GetRaidParticipantsRankList, // 레이드 참가자 랭킹 요청
	GetRaidHelperList, // 도우미 리스트 요청
	/// <summary>
	/// StartRaidBattle is 71.
	/// </summary>
	StartRaidBattle, // 전투 개시
	EndRaidBattle, // 전투 종료
	GetRaidMemberReward,	// 레이드 참가자 보수 요청
	GetRaidGuildReward,	// 레이드 보상 수령 요청
	GetFriendInfoList,	// 받은/보낸 우정 요청 목록 받기
	RequestFriend,	// 친구 요청
	FindFriendInfo,	// 특정 팀 정보 받기
	FindFriendsInfo,	// 특정 팀들 정보 받기
    RemoveFriend,   // 팀 삭제
	SellItem,		// 아이템 팔기
	BuyItem,		// 아이템 사기
	UseItem,		// 아이템 쓰기
	UseSoulStone,	// 영혼석 쓰기
	CraftAndEquipItem,	// 아이템 제조 및 장착
	SalvageCraftedItem,	// 아이템 재활용
	EquipRune,	// 룬 장착
	UnequipRune,	// 룬 해제
	CraftRune,	//룬 제조
	GetMaterialShopInfos,	// 재료상점 목록 읽기
	RefreshMaterialShop,	// 재료창 갱신
	OpenMaterialShopSlot,	// 재료창 슬롯 개방
	ConfirmMail,		// 우편 확인
	GetMailCount,	// 안 읽은 우편 중 Confirm을 받지 않은 개수
	GetMailList,	// 우편 리스트 받기
	SendMessage,	// 메시지를 보냄.
	RechargeEnergy,	// 에너지 충전하기
	RechargeGold,	// 골드 충전하기
    RemodelMonster,	// 리모델링
	UpgradeTeamSkill,	// 팀 스킬 업그레이드
	StartTask,	//길드 임무 시작
	CancelTask,	//길드 임무 중단
	CompleteTask,	//길드 임무 완료
	ClearEvent,		// 이벤트 클리어
	GuildGetJoinGuildName,	// 가입한 길드의 마크 및 이름 받기
	/// <summary>
	/// Guild requests run from GuildCreate at 105 to GuildGetBasicInfo at 125.
	/// </summary>
	GuildCreate,	// 길드 생성
	GuildDestroy,	// 길드 해산
	GuildUnlockMark,	// 길드 크기 확장
	GuildChangeMark,	// 길드 마크 변경
	GuildChangeNotice,	// 길드 공지 변경
	GuildChangeJoinOption,	// 길드 가입 옵션 변경
	GuildChangeMemberRoleType,	// 길드 멤버 직무 변경
	GuildRequestJoin,	// 길드 가입 신청
	GuildCancelRequestJoin,	// 길드 가입 신청 취소
	GuildAcceptJoin,	// 길드 가입 수락
	GuildRefuseJoin,	// 길드 가입 거부
	GuildDropOut,	// 길드원 추방
	GuildLeave,	// 길드 탈퇴
	GuildDepositGold,	// 길드 기여도 납부
	GuildUpgradeSkill,	// 길드 스킬 업그레이드
	GuildInviteToGuild,	// 길드 초대
	GuildGetList,	// 길드 리스트 받기
	GuildGetMemberInfos,	// 길드원 정보 받기
	GuildGetMemberRequesterInfos,	// 길드 가입 요청자 목록 받기
	GuildGetGoldBoxInfo,	// 길드 기여도 박스 정보 받기
	GuildGetBasicInfo,	// 길드 기초 정보 받기
	GetMyGuildRankList,	// 길드 나의 길드 랭킹 요청
	GetTopGuildRankList,	// 길드 Top 30 랭킹 요청
	GetWorldBossInfo,	// 보스 몬스터에 관한 정보 요청
	GetMyWorldBossRankList,	// 보스 몬스터에 대한 개인 랭킹 정보 요청
	GetTopWorldBossRankList,	// 보스 몬스터 대한 Top 30 랭킹 요청
	GetWorldBossReward,	// 보스 몬스터에 대한 보수 요청
	/// <summary>
	/// StartWorldBossBattle is 132.
	/// </summary>
	StartWorldBossBattle,	// 보스 몬스터에 대한 전투 시작 요청
	EndWorldBossBattle,	// 보스 몬스터에 대한 전투 종료 요청
	GetTeamInfoForBattle,	// 특정 팀의 정보만 가지고 옴.
	GetMonsterInfoForBattle,	// 특정 몬스터의 팀 내 정보만 가지고 옴.
	GetHelperList,	// 도우미 리스트 요청
	GetHelpHonorPointReward,	// 도우미에게서 명예 포인트 얻기
	GetDailyReward,  // 데일리 보상 정보
	GetNoticeMessageList, // 공지사항 정보
	GetEventImageUrlList, // 이벤트 이미지 동적 로딩을 위해 파일명 요청하기
	GetStageEventList, // 스테이지 이벤트 목록 요청하기
	GetIapEventList, // IAP 이벤트 목록 요청하기
	GetSpecialSalesList,	// 스페셜 판매 상품 목록 얻기
	ParticipateLoginGiftEvent, // 출석 이벤트 요청하기
	CheckIapEventLimit,	// 아이템 보상을 받을 수 있는지 확
	UseCoupon,	// 쿠폰 사용
	SetPushActive,	// 푸쉬 꺼줌
	SetPhoneNumber,	// 전화번호 입력
	GotchaEventMonster,	// 이벤트 몬스터 뉴비 확인하기
	GotchaEventItem,	// 이벤트 아이템 뉴비 확
	GetRecommendInfo,	// 추천인 팀 정보 요청
	GetTeamInfoByRecommendCode,	// 추천인 인증
	RecommendFriend,	// 추천인 등일 완료
	CompleteGameEvent,	// 바로 보상 이벤트 완료 서버에 알림
	GetCashStoreItemList,	// 캐쉬 상점에서 팔 목록 요청
	BuyEnergyWithCrystal,	// 체력 회복(1개) 이후 이펙트 처리
	BuyFastPlayWithCrystal,	// 3배속 자동 전투 이후 이펙트 처리
	BuyFastGoldWithCrystal,	// 골드 획득 2배 이후 이펙트 처리
	BuyFastMExpWithCrystal,	// 몬스터 경험치 획득 2배 이후 이펙트
	BuyFastMDropWithCrystal,	// 몬스터 획득 2배 이후 이펙트
	BuyGoldWithCrystal,		// 크리스탈로 골드 구매
	BuyBlueprintWithGold,		// 황금으로 룬 설계도 구매
	/// <summary>
	/// Cash purchases: BuyCrystalWithCash is 163, GenerateOrderNumber 165, BuyCrystalWithUniCash
	/// 166.
	/// </summary>
	BuyCrystalWithCash,		// 돈으로 결정 구매
	BuyMonthCardWithCash,		// 캐쉬로 월정액 구매
	GenerateOrderNumber,	// 결제 전 주문번호 생성
	BuyCrystalWithUniCash,	// 유니로 크리스탈 구매
	BuyMonthCardWithUniCash,	// 유니로 월정액 구매
	HasAlreadyPurchasedMonthCard, // 월별 카드를 이미 샀는지 체크
	GetGuildStoreItemList,	// 길드 상점에서 팔 목록 요청
	BuyProductWithGuildCoin,	// 길드 코인으로 아이템 사기
	GetSurvivalInfo,								// 서바이벌 리더보드 현황 정보 요청
	/// <summary>
	/// StartSurvivalBattle is 172.
	/// </summary>
	StartSurvivalBattle,		// 전투 개시
	EndSurvivalBattle,			// 전투 종료
	GetSurvivalReward,		// 서바이벌 보수 요청
	GetMySurvivalRankList,		// 서바이벌 나의 랭킹 요청
	GetTopSurvivalRankList,	// 서바이벌 Top 30 랭킹 요청
	GetRecommendMentorList, // 멘토 추천 받기		
	GetMentorSystemInfo,	// S-4-3 서버통신(멘토 데이터 받기)
	RequestMentoring,		// S-4-3 서버통신(멘토 신청)
	DismissMentee,		// S-4-3 서버통신(멘티 해고)
	ChangeMentor,		// S-4-3 서버통신(멘토 옮기기)
	SetIntroduceMsg,		// S-4-3 자기소개 수정
	SetAcceptMentee,		// S-4-4 멘토링 자동승인 여부
	SetRegisterRecommendMentorList,	// S-4-4 멘토 등록 여부
	LockMonster, 			//S-6 몬스터 잠금
	UpdateBattlePower,	// 배틀파워 갱신
	GetStageRewardInfo,	// 달성 스테이지 보수 정보 얻기
	CompleteStageReward,	// 달성 스테이지 보수 받을래
	MixedMonster,	//재료 몬스터들 뽑기 섞어
	/// <summary>
	/// CheatLevelUp is 190.
	/// </summary>
	CheatLevelUp,	//cheat 레벨업
	GetDailyRouletteInfo, // 출석체크 보수 받기
	PickDailyRouletteItem, // 데일리 룰렛 실행
	GetStoreInfos, 			// 상점목록 받기
	BuyStoreProduct, 			// 상점상품 구매
	RefreshStore, 			// 상점갱신 (초기화 비용 지불)
	GetVipGift,				// VIP 선물 받기
	ReceiveVipLevelReward,		// VIP 배지 레벨 보상
	UpdateMonsterCollectionsAchievements,	// 몬스터 도감 업뎃해라
	GetRankingList,	// 랭킹 보기
	/// <summary>
	/// getCustomServiceToken keeps a lowercase first letter; Enum.Parse without ignoreCase must
	/// match it exactly.
	/// </summary>
	getCustomServiceToken, // 고객센터 토큰(jsonWebToken, jwt) 받아오기'	
	GetAllActivityEntry,			//인연이벤트의 모든 것!
	GetActivityDetailInfo,			//인연이벤트의 디테일한 모든 것!'	
	ReceiveLoginReward,			//인연이벤트의 출석이벤트 보상 받기
	ReceiveSignInReward,			//인연이벤트의 누적 출석 이벤트 보상 받기
	ReceiveLimitTimeActivity,		//인연이벤트의 랩업! (누적 접속이벤트) 보상 받기
	GetMonthCardReward,				// 월정액
	GetColosseumBattleRecord,	// 내전 전투 기록 가져오기
	GetTipsInfo,						//팁 가져오기
	/// <summary>
	/// ResetExplorerMode is 209, the last value.
	/// </summary>
	ResetExplorerMode,				// reset the explorer map
}
