/*
 * Scene that shows one monster and offers actions on it. OnPostLoad picks the monster from
 * MonsterInfoSceneParams: a MonsterInfo passed directly (read-only), the team avatar when no uid
 * is given, or a battle helper or team member found by uid, falling back to the avatar. Set stores
 * the monster, seeks the team iterator to it and refreshes every widget. It then plays an attack
 * animation and voice, and writes the uid back into the params. Prev/next, sell, lock, avatar and
 * training-center actions either re-enter Set or load another scene. Server callbacks change local
 * session state only on an OK response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using LitJson;

public class MonsterInfoScene : UnifiedSceneBase
{
    /// <summary>
    /// Lazily filled by Instance. A null search result is not stored, so later reads search again.
    /// </summary>
    private static MonsterInfoScene _instance = null;

	//왼쪽
	public MonsterInfoWidget monsterInfoWidget;
	public MonsterDetailInfoWidget detailInfoWidget;
	public SkillEquipWidget skillEquipWidget;
	public ItemEquipWidget itemEquipWidget;
	public GameObject[] hideWhenDeepSceneDepth = null;
	
	//오른쪽
	public GameObject ReadOnlyModeMark;

	public UICheckbox chkIsLocked;
	public UILabel labelLockState;
	public GameObject maxLevelAchieved;

	MonsterInfo _monsterInfo;
	
	mgMonsterTeamIterator _iterator;
	
	bool _readOnlyMode;
	
	public override SceneType SceneType {
	    get { return SceneType.MonsterInfo; }
	}
	
	//For use in other scene
	public static void Move(string monsterUid) {
		// OnPostLoad reads this uid when the scene finishes loading.
		SceneParam.Instance<MonsterInfoSceneParams>().MonsterUid = monsterUid;
		SceneLoader.Instance.Load(SceneType.MonsterInfo, null);
	}

	public static MonsterInfoScene Instance {
        get {
            if (_instance != null) {
                return _instance;
            }
            _instance = (MonsterInfoScene)FindObjectOfType(typeof(MonsterInfoScene));
            return _instance;
        }
    }

	protected override void OnPreLoad() {
	}

	/// <summary>
	/// The order matters: the read-only flag and iterator are set before Set, which seeks the
	/// iterator.
	/// </summary>
	protected override void OnPostLoad() {
		_readOnlyMode = false;
		
		MonsterInfoSceneParams param = SceneParam.Instance<MonsterInfoSceneParams>();

		_iterator = Session.Instance.teamInfo.getIterator();

		MonsterInfo monsterInfo = null;

		if (param.MonsterInfo != null) {
			//스레드 사이즈 때문에 민감한 정보를 몬스터 유이디로 대체하지 못하고 직접 담아서 보내는 경우
			monsterInfo = param.MonsterInfo;
			// Cleared after use so a later load that carries only a uid does not show this object
			// again.
			param.MonsterInfo = null;
			_readOnlyMode = true;
		} else if(string.IsNullOrEmpty(param.MonsterUid)) {
			//메뉴창에서 대표 몬스터 보기를 누른 경우
			monsterInfo = Session.Instance.teamInfo.getAvatar();
		} else {
			BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();

			// Battle helpers are looked up in the battle params first; otherwise the uid is looked
			// up in the team.
			if ((battleParam != null) && battleParam.isHelper(param.MonsterUid)) {
				monsterInfo = battleParam.getMonsterHelperInfo(param.MonsterUid).MonsterInfo;
			} else {
				monsterInfo = Session.Instance.teamInfo.findMonster(param.MonsterUid);
			}

			// A uid found in neither place falls back to the avatar.
			if (monsterInfo == null) {
				monsterInfo = Session.Instance.teamInfo.getAvatar();
			}
		}

		// The read-only mark is shown both for a directly passed monster and for entry from a deep
		// scene chain.
		if (_readOnlyMode || IsInDeepSceneDepth()) {
			ReadOnlyModeMark.SetActive(true);
		} else {
			ReadOnlyModeMark.SetActive(false);
		}

		//깊은 곳에서 진입한 경우 특정 요소들 감추기
		foreach(GameObject obj in hideWhenDeepSceneDepth) {
			if (_readOnlyMode || IsInDeepSceneDepth()) {
				if (hideWhenDeepSceneDepth != null) {
					obj.SetActive(false);
					continue;
				}
			}

			obj.SetActive(true);
		}

		Set(monsterInfo);	
	}

	/// <summary>
	/// Releases the loaded model and stat graph and clears the team leader mark.
	/// </summary>
	protected override void OnClose() {
		monsterInfoWidget.teamLeaderMark.SetActive(false);
		monsterInfoWidget.modelViewer.Cleanup();
		detailInfoWidget.statGraph.Cleanup();
	}

	/// <summary>
	/// True when any listed scene, including this scene itself, is among the previous scenes. A
	/// previous battle counts only once its params report that the battle has started.
	/// </summary>
	bool IsInDeepSceneDepth() {
		if (SceneLoader.Instance.CheckPrevScenes(SceneType.BlackSmith)
		    || SceneLoader.Instance.CheckPrevScenes(SceneType.TrainingCenter)
				|| SceneLoader.Instance.CheckPrevScenes(SceneType.SkillLearn)
				|| SceneLoader.Instance.CheckPrevScenes(SceneType.BattleReport)
				|| SceneLoader.Instance.CheckPrevScenes(SceneType.MonsterInfo)
				|| SceneLoader.Instance.CheckPrevScenes(SceneType.Pub)
				|| SceneLoader.Instance.CheckPrevScenes(SceneType.FriendCamp)) {
			return true;
		}

		if (SceneLoader.Instance.CheckPrevScenes(SceneType.Battle)) {	//전투씬에서 리포트 보기를 누른 상황
			BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();
			if ((battleParam != null) && battleParam.isStarted) {	//전투가 시작되었다면
				return true;
			}
		}

		return false;
	}

	void Set(MonsterInfo info) {
		// A null monster, as returned by the iterator after the last monster is sold or stepped
		// past, sends the player to Camp.
		if (info == null) {
			SceneLoader.Instance.Load(SceneType.Camp, null);
			return;
		}

		_monsterInfo = info;	

		// Seeking keeps MovePrev/MoveNext stepping from the shown monster.
		_iterator.Seek(_monsterInfo);
		Refresh();

		// Adds an AudioSource on first use so the voice has a source; Stop cuts the previous
		// monster's voice.
		if (audio == null) {
			gameObject.AddComponent<AudioSource>();
		}

		audio.Stop();

		StartCoroutine(PlayAttackAnimation(_monsterInfo));

		// Writing the uid back lets a later return to this scene reopen the same monster.
		SceneParam.Instance<MonsterInfoSceneParams>().MonsterUid = _monsterInfo._id;

		if (maxLevelAchieved != null) {
			// The max-level badge shows only when this race has a max-level achievement and the
			// team has completed it.
			AchievementInfo achi = BalanceManager.getAchievementTable().findMaxLevel(_monsterInfo.raceType);
			if (achi != null) {
				maxLevelAchieved.SetActive(Session.Instance.teamInfo.isCompletedAchievement(achi.id));
			} else {
				maxLevelAchieved.SetActive(false);
			}
		}

		chkIsLocked.isChecked = _monsterInfo.isLocked;
	}

	/// <summary>
	/// Shared by Set and LockMonster so the lock text and all widgets stay in step with
	/// _monsterInfo.
	/// </summary>
	void Refresh() {
		monsterInfoWidget.Set(_monsterInfo, false);
		if (_monsterInfo.isLocked) {
			labelLockState.text = Localizer.LT("code.monsterinfoscene.cs.1");
		} else {
			labelLockState.text = Localizer.LT("code.monsterinfoscene.cs.2");
		}
		detailInfoWidget.Refresh(_monsterInfo);
		skillEquipWidget.Set(_monsterInfo);
		itemEquipWidget.Set(_monsterInfo);
	
		StartCoroutine(RestrictWithinBounds());
	}

	/// <summary>
	/// Yielding one frame lets this frame's widget changes take effect before the detail panel is
	/// clamped back inside its bounds.
	/// </summary>
	IEnumerator RestrictWithinBounds() {
		yield return null;


		UIDraggablePanel draggablePanel = detailInfoWidget.GetComponentInChildren<UIDraggablePanel>();
		if (draggablePanel != null) {
			draggablePanel.RestrictWithinBounds(false);
		}
	}
	
	/// <summary>
	/// Waits 0.4 s, plays the attack animation, then waits 2 s more and plays the race voice. Both
	/// identity checks stop a stale coroutine when the user has moved to another monster in the
	/// meantime.
	/// </summary>
	IEnumerator PlayAttackAnimation(MonsterInfo info) {
		yield return new WaitForSeconds(.4f);

		if (info != this._monsterInfo) {
			yield break;
		}

		monsterInfoWidget.modelViewer.PlayAnimation(AnimationStateType.Attack, true);

		yield return new WaitForSeconds(2f);

		if (info != this._monsterInfo) {
			yield break;
		}

		MonsterSoundPack.Instance.PlayVoice(_monsterInfo.raceType, audio);
	}

	void MovePrev() {
		Set(_iterator.MovePrev());
	}

	void MoveNext() {
		Set(_iterator.MoveNext());
	}

	/// <summary>
	/// Each of the three training-center entries refuses a monster that isOffering with an error
	/// notice. Otherwise it preselects the monster as main monster for one menu and loads the
	/// scene.
	/// </summary>
	void SelectEquipItem() {
		if (_monsterInfo.isOffering()) {
			NoticeWindow.Show(Localizer.LT("code.monsterinfoscene.cs.8"), NoticeWindow.NoticeType.Error);
			return;
		}

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = TrainingCenterMenuType.BlackSmith;
		param.SelectMonster(SelectTrainingMonsterType.MainMonster, _monsterInfo);
		SceneLoader.Instance.Load(SceneType.TrainingCenter, null);
	}

	void SelectLearnSkill() {
		if (_monsterInfo.isOffering()) {
			NoticeWindow.Show(Localizer.LT("code.monsterinfoscene.cs.9"), NoticeWindow.NoticeType.Error);
			return;
		}

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = TrainingCenterMenuType.SkillLearn;
		param.SelectMonster(SelectTrainingMonsterType.MainMonster, _monsterInfo);
		SceneLoader.Instance.Load(SceneType.TrainingCenter, null);
	}
	
	void SelectTrainingCenter(){
		if (_monsterInfo.isOffering()) {
			NoticeWindow.Show(Localizer.LT("code.monsterinfoscene.cs.10"), NoticeWindow.NoticeType.Error);
			return;
		}

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		param.MenuType = TrainingCenterMenuType.OldStrengthen;
		param.SelectMonster(SelectTrainingMonsterType.MainMonster, _monsterInfo);
		SceneLoader.Instance.Load(SceneType.TrainingCenter, null);
	}

	void SetAvatar() {
		// On OK the session avatar is replaced from the response's "avatar" field and the info
		// widget is invalidated.
		GameRequestCallback callback = delegate ( ResponseType responseType, JsonData response ) {
			if (responseType == ResponseType.OK) {
				Session.Instance.teamInfo.avatar = Serialize.deserializeFromJson<AvatarSchema>(response["avatar"]);
				monsterInfoWidget.Invalidate();
				return true;
			}

			return false;
		};

		GameClient.Instance.SetAvatar(_monsterInfo._id, callback);
	}

	void LockMonster() {
		// Requests the opposite of the current lock state. Local state and labels change only
		// after the server answers OK.
		bool isLock = _monsterInfo.isLocked ? false : true;
		GameClient.Instance.LockMonster(_monsterInfo._id, isLock, delegate( ResponseType responseType, JsonData response ) {
			if (responseType == ResponseType.OK) {
				_monsterInfo.isLocked = isLock;
				this.Refresh();
				return true;
			}

			return false;
		});
	}

	void Compare() {
		SceneParam.Instance<MonsterCompareSceneParams>().monsterUid = _monsterInfo._id;
		SceneLoader.Instance.Load(SceneType.MonsterCompare, null);
	}

	void BackToPrev() {
		SceneLoader.Instance.Load(SceneType.Prev, null);
	}
	
	/// <summary>
	/// Selling first clears the monster from any tactics, then needs two confirmations before the
	/// server call. On OK it removes the monster and sets gold from "newGold". It then rebuilds the
	/// iterator and shows its current monster, or Camp if none remains.
	/// </summary>
	void Sell() {
		CheckTactics(delegate {
			// The displayed price is computed from the monster's grade and level.
			string desc = string.Format(Localizer.LT("code.monsterinfoscene.cs.3"), MonsterDescTool.getName(_monsterInfo), BalanceManager.getMonsterParameter().calcSellGoldPrice(_monsterInfo.grade, _monsterInfo.level));
			
			//첫번째 메시지 윈도우
			MessageWindow.Show(desc, delegate(MessageWindowResultType result) {
				if (result == MessageWindowResultType.OK) {
					//두번째 메시지 윈도우
					MessageWindow.Show(Localizer.LT("code.monsterinfoscene.cs.4"), delegate(MessageWindowResultType result2) {
						if (result2 == MessageWindowResultType.OK) {
							GameClient.Instance.SellMonster(_monsterInfo._id, delegate(ResponseType responseType, JsonData response) {
								if (responseType == ResponseType.OK) {
									UISoundPack.Instance.PlaySound(UISoundType.Sell);
									Session.Instance.teamInfo.removeMonster(_monsterInfo._id);
									int newGold = (int) response["newGold"];
									Session.Instance.teamInfo.gold = newGold;
									InfoBar.Refresh();
									this._iterator.Invalidate();
									Set(this._iterator.Current());
									return true;
								}

								return false;
							});
						}
					});
				}
			});
			
		});
	}
	
	public delegate void CheckTacticsSuccssCallback();

	/// <summary>
	/// Runs callback at once when the monster is in no tactics. Otherwise it gathers every tactics
	/// containing it and asks for confirmation. On OK it removes the monster and resets buffs in
	/// each, then runs callback after the tactics-change coroutine. Cancelling never runs callback,
	/// which aborts the caller's action.
	/// </summary>
	void CheckTactics(CheckTacticsSuccssCallback callback){
		if (Session.Instance.teamInfo.isInTactics (_monsterInfo._id)) {
			List<TeamTacticsInfo> changeTacticsList = new List<TeamTacticsInfo>();
			for(int i = 0; i < Session.Instance.teamInfo.tacticsList.Count; i++) {
				TeamTacticsInfo tactics = Session.Instance.teamInfo.tacticsList[i];
				
				if (tactics.find(_monsterInfo._id) != null) {
					changeTacticsList.Add(tactics);
				}
			}

			string noticeMessage = string.Format(Localizer.LT("code.monsterinfoscene.cs.7"), MonsterDescTool.getName(_monsterInfo));
			
			MessageWindow.Show(noticeMessage, 
			                   delegate(MessageWindowResultType result) {
				if (result != MessageWindowResultType.OK) {
					return;
				}

				for(int i = 0; i < changeTacticsList.Count; i++) {
					TeamTacticsInfo tactics = changeTacticsList[i];
					tactics.remove(_monsterInfo._id);
					FormationGrid.ResetSetBuff(Session.Instance.teamInfo, tactics);
				}

				StartCoroutine(MonsterConsumeAlert.StartChangeTeamTacticList(changeTacticsList, delegate { callback(); }));
			}, false
			);
		} else {
			callback();
		}
	}
}
