/*
 * Paged list with two tabs: recommendation achievements with their reward state, and the
 * recommenders stored in the session team info. Start either restores the recommenders tab from
 * the scene parameters saved by Visit, or opens the rewards tab and requests page 0 from the
 * server. Before each page move the widget list is cleared and the page is requested again.
 * CreatePageItem builds items for the current mode, and later the server reply or the page move
 * rewrites the recommender widgets from _curPageRecommenders. Invalidate refreshes the header
 * labels from the session.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class RecommendListWidget : PageControl {

	public readonly int VisibleCount = 4;
	public UILabel labelRecommendCode;
	public GameObject recommendBtn;
	public GameObject recommendee;
	public UILabel recommendeeName;
	public GameObject noRecommender;
	public GameObject recommenderBlock;
	public GameObject friendBtns;
	public UICheckbox checkReward;
	public UICheckbox checkRecommenders;
	public GameObject rewardWidgetPrefab;
	public GameObject recommenderWidgetPrefab;
	public GameObject recommendWindowPrefab;
	public GameObject infoWindowPrefab;
	public UILabel recommenderNum;
	/// <summary>
	/// Number of characters a recommend code must have; RecommendWindow checks its input against
	/// it.
	/// </summary>
	public const int accountcodeLength = 16;

	/// <summary>
	/// Set by clicking a recommender item and read by Visit and SendMessage; cleared on each page
	/// move.
	/// </summary>
	private FriendItemWidget _selectedItem;
	private ListMode _listMode;
	/// <summary>
	/// Widgets created for the current recommenders page, in creation order, so widget i is filled
	/// from _curPageRecommenders[i].
	/// </summary>
	private List<FriendItemWidget> _recommenderWidgets = new List<FriendItemWidget>();
	private List<AchievementSchema> _achievements = new List<AchievementSchema>();
	/// <summary>
	/// Detailed entries for the current page from the server; Visit stores them in the scene
	/// parameters and Start restores them on return.
	/// </summary>
	private List<RecommenderSchema> _curPageRecommenders = new List<RecommenderSchema>();

	private List<RecommenderDBSchema> recommenderList { get { return Session.Instance.teamInfo.recommenderList; } }

	private enum ListMode {
		Rewards,
		Recommenders
	};

	/// <summary>
	/// The achievements list is rebuilt first because RefreshPage sizes the pages from its count.
	/// </summary>
	private void ShowRewards() {
		GetRecommendAchievements();
		checkReward.isChecked = true;
		checkRecommenders.isChecked = false;
		_listMode = ListMode.Rewards;
		friendBtns.SetActive(false);

		noRecommender.SetActive(false);
		recommenderBlock.SetActive(true);

		RefreshPage(_achievements.Count, VisibleCount, true);
	}

	private void ShowRecommenders() {
		checkReward.isChecked = false;
		checkRecommenders.isChecked = true;
		_listMode = ListMode.Recommenders;
		friendBtns.SetActive(true);

		noRecommender.SetActive(recommenderList.Count == 0);
		recommenderBlock.SetActive(recommenderList.Count != 0);

		RefreshPage(recommenderList.Count, VisibleCount, true);
	}

	private void ShowRecommendWindow() {
		GameObject window = (GameObject)Instantiate(recommendWindowPrefab);
		window.transform.parent = transform;
		window.transform.localScale = Vector3.one;
		window.transform.localPosition = Vector3.zero;
	}

	void Start() {
		OnBeforeMovePageCallback += new MovePageCallbakType(OnBeforeMovePage);
		OnMovePageCallback += new MovePageCallbakType(OnMovePage);

		// When returning from a visit, the page number and cached entries saved by Visit are
		// reused, and the flag is cleared so the next opening starts on the rewards tab.
		FriendSceneParam prevParam = SceneParam.Instance<FriendSceneParam>();
		if (prevParam.ReservedShowRecommenders) {
			ShowRecommenders();
			MovePage(prevParam.recommenderPage);
			_curPageRecommenders = prevParam.CachedRecommenderInfos;
			prevParam.ReservedShowRecommenders = false;
		} else {
			ShowRewards();						// 로딩하면서 업적도 받아옴
			GetRecommendInfo (0);				// 출력된 페이지 컨텐츠도 받아옴
		}


		Invalidate();
	}

	private void Invalidate() {
		labelRecommendCode.text = Session.Instance.UserId;

		if (string.IsNullOrEmpty(Session.Instance.teamInfo.recommendee)) {
			recommendBtn.SetActive(true);
			recommendee.SetActive(false);
		} else {
			recommendBtn.SetActive(false);
			recommendee.SetActive(true);
			recommendeeName.text = Session.Instance.teamInfo.recommendee;
		}

		// 소환된 친구 수
		recommenderNum.text = string.Format ("{0}/{1}", Session.Instance.teamInfo.recommenderList.Count, BalanceManager.getTeamParameter().maxBeRecommendedNum);
	}

	/// <summary>
	/// Keeps the four task types below, using the player's own progress record when one exists and
	/// otherwise a fresh record holding only the id, so every matching achievement is listed.
	/// </summary>
	private void GetRecommendAchievements() {
		AchievementTable achTable = BalanceManager.getAchievementTable();
		_achievements.Clear();

		// 몬스터를 소환해준 관리자에게 보상
		foreach (var ach in achTable.infoMap) {
			AchievementInfo achInfo = ach.Value; 
			if (achInfo.taskType == 6 ||	// 도전 승리
			    achInfo.taskType == 7 || 	// 도전 획득 골드
			    achInfo.taskType == 600 || 	// 소환된 몬스터의 착용 장비 스코어
			    achInfo.taskType == 601) {	// 소환된 녀석의 텐닝 횟수
				AchievementSchema ach2 = Session.Instance.teamInfo.achievement.Find(a => a.achievementId == achInfo.id);
				if (ach2 == null) ach2 = new AchievementSchema { achievementId = achInfo.id };
				_achievements.Add(ach2);
			}
		}
	}

	/// <summary>
	/// The reply may carry three optional arrays, each handled only when present. The full
	/// recommender list replaces the session copy, and the page entries replace
	/// _curPageRecommenders and refresh the widgets. Achievement updates are applied to the
	/// session, then Invalidate refreshes the header.
	/// </summary>
	private void GetRecommendInfo(int page) {
		// 멘토/도제관리 정보를 가져온다.
		GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData response) {
			if (responseType == ResponseType.OK) {
				// JsonData로 추출
				LitJson.JsonData dataList = response.OptArray("recommenderList", null);
				if (dataList != null) {
					string jsonStr = dataList.ToJson();
					List<RecommenderDBSchema> recommenders = Serialize.deserializeListFromJson<RecommenderDBSchema>(jsonStr);
					Session.Instance.UpdateRecommenderList(recommenders);
				}	

				LitJson.JsonData dataList2 = response.OptArray("recommenderInfoList", null);
				if (dataList2 != null) {
					_curPageRecommenders.Clear();
					string jsonStr = dataList2.ToJson();
					List<RecommenderSchema> recommenders = Serialize.deserializeListFromJson<RecommenderSchema>(jsonStr);
					if (recommenders != null) {
						for (int i = 0; i < recommenders.Count; i++) {
							var item = recommenders[i];
							_curPageRecommenders.Add (item);
						}
						RefreshRecommendersWidget();
					}

				}

				// 2. 업적을 처리한 결과를 가져옴
				LitJson.JsonData list3 = response.OptArray("achievement", null);

				if (list3 != null) {
					string jsonStr = list3.ToJson();							// JsonData를 Json string으로 변환
					List<AchievementSchema> updatedAchievements = Serialize.deserializeListFromJson<AchievementSchema>(jsonStr); // Json 문자열로 리스트 오브젝트 생성
					Session.Instance.ApplyUpdatedAchievements(updatedAchievements); // 보상 받은 업적을 반영한다.
				}

				Invalidate();
				return true;
			}
			return false;
		};

		GameClient.Instance.GetRecommendInfo(page, callback);

	}

	/// <summary>
	/// Walks the created widgets in order, filling each from the entry at the same index and hiding
	/// widgets past the end; e.g. four widgets and two entries leave the last two hidden.
	/// </summary>
	private void RefreshRecommendersWidget() {
		int i = -1;
		foreach (FriendItemWidget item in _recommenderWidgets)	{
			i++;
			if (i >= _curPageRecommenders.Count) {
				item.gameObject.SetActive(false);
			} else {
				RecommenderSchema rec = _curPageRecommenders[i];
				item.Set(rec);
				item.gameObject.SetActive(true);
			}
		}
		
		// 목록 리포지션
		ItemList[0].Reposition();
	}

	/// <summary>
	/// Clearing here lets CreatePageItem collect the widgets of the new page; the request answers
	/// later and refreshes them when it arrives.
	/// </summary>
	void OnBeforeMovePage(int pageNo) {
		_recommenderWidgets.Clear ();
		GetRecommendInfo(pageNo);
	}

	void OnMovePage(int pageNo) {
		// 1. 순서에 맞게 불러옴
		_selectedItem = null;
		RefreshRecommendersWidget();
	}

	/// <summary>
	/// Recommender items start with only the name and level from the session list and are refilled
	/// when the page reply arrives. Each item sends its click to SelectRecommender or ShowInfo on
	/// this object.
	/// </summary>
	protected override GameObject CreatePageItem(int listIndex, int itemIndex) {
		if (_listMode == ListMode.Recommenders) {
			GameObject obj = (GameObject)Instantiate(recommenderWidgetPrefab);
			FriendItemWidget widget = obj.GetComponent<FriendItemWidget>();

			RecommenderDBSchema schema = recommenderList[itemIndex];
			RecommenderSchema fSchema = new RecommenderSchema(){ name = schema.name, level = schema.level };
			widget.Set(fSchema);

			_recommenderWidgets.Add(widget);

			UIButtonMessage btnMsg = obj.AddComponent<UIButtonMessage>();
			btnMsg.functionName = "SelectRecommender";
			btnMsg.target = gameObject;

			return obj;

		} else {
			AchievementSchema schema = _achievements[itemIndex];
			
			GameObject obj = (GameObject)Instantiate(rewardWidgetPrefab);

			AchievementWidget widget = obj.GetComponent<AchievementWidget>();
			// A result of -98 selects the waiting display, -99 the completed one, and any other
			// value the in-progress one.
			if (schema.result == -98) {//ResultCode.ACHIEVEMENT_RESULT_WAIT_FOR_COMPLETE)
				widget.SetWaitForComplete(schema);
			} else if (schema.result == -99) {
				widget.SetCompleted(schema);
			} else {
				widget.SetInProgress(schema);
			}

			UIButtonMessage btnMsg = obj.AddComponent<UIButtonMessage>();
			btnMsg.functionName = "ShowInfo";
			btnMsg.target = gameObject;
			return obj;
		}
	}

	void ShowInfo(GameObject obj) {
		AchievementSchema schema = obj.GetComponent<AchievementWidget>().Achievement;
		// An achievement id missing from the table opens no window.
		AchievementInfo info = BalanceManager.getAchievementTable().find(schema.achievementId);
		if (info == null) return;

		GameObject go = (GameObject)Instantiate(infoWindowPrefab);
		if (go != null) {
			AchievementInfoWidget widget = go.GetComponent<AchievementInfoWidget>();
			widget.Set(schema, false);
			UIUtil.AttachToCamera(go);
		}
	}

	void SelectRecommender(GameObject obj) {
		FriendItemWidget item = obj.GetComponent<FriendItemWidget>();
		if (item == null)
			return;

		_selectedItem = item;
	}

	void Visit() {
		if (_selectedItem == null)
			return;

		// An entry carrying the dummy team name is refused with an error notice instead of loading
		// a camp.
		if (_selectedItem.TeamName == FriendSchema.dummyName) {
			NoticeWindow.Show(Localizer.LT("code.findmentorwindowex.cs.5"), NoticeWindow.NoticeType.Error);	// 없는 유저
			return;
		}

		// State saved here lets Start reopen the recommenders tab on the same page with the same
		// entries after returning from the camp scene.
		FriendSceneParam prevParam = SceneParam.Instance<FriendSceneParam>();
		prevParam.LastMenu = FriendScene.Instance.CurrentMenu;
		prevParam.ReservedShowRecommenders = true;
		prevParam.recommenderPage = CurrentPage;
		prevParam.CachedRecommenderInfos = _curPageRecommenders;

		FriendCampSceneParam param = SceneParam.Instance<FriendCampSceneParam>();
		param.TeamName = _selectedItem.TeamName;
		param.TacticsType = TeamInfoTacticsType.Main;
		SceneLoader.Instance.Load(SceneType.FriendCamp);
	}

	void SendMessage() {
		if (_selectedItem == null)
			return;

		MessageWriteWindow.Show(_selectedItem.FriendInfo.name);
	}
}
