/*
 * Drives the raid main screen. Show reads the raid state from RaidScene, sets the battle count
 * label, starts two countdown coroutines, picks the initial ranking tab from guild membership, and
 * shows the buttons and panels that match the raid state. Four Refresh methods fill the shared
 * guild or member list with server rankings and cache each response until Hide or the end of the
 * reward flow. DoGetRaidReward claims the member reward and then the guild reward in order,
 * waiting on popup callbacks before it reloads the raid scene.
 */
using UnityEngine;
using Core;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class RaidMainWidget : MonoBehaviour {
  public RaidBossStateWidget raidBossStateWidget;

  public UILabel labelBattleRemainCount;
  public UILabel labelResetBattleCountRemainedTime;

  public UILabel labelTotalCount;
  public UILabel labelRemainTime;

  public UICheckbox chkMemberRank;
  public UICheckbox chkGuildRank;
  public UICheckbox chkTopRank;
  public UICheckbox chkMyRank;

  public GameObject btnBattle;
  public GameObject btnNoGuild;
  public GameObject btnReward;

  public GameObject battleCountInfo;
  public GameObject effectReward;
  public GameObject hpInfo;
  public GameObject shieldInfo;

  public RaidMemberRankListWidget memberRankListWidget;
  public RaidGuildRankListWidget guildRankListWidget;

  /// <summary>
  /// Raw server responses for each ranking view. A non-null value is replayed through the handler
  /// instead of sending a new request, and ClearCache resets all three to null.
  /// </summary>
  LitJson.JsonData _cachedMyGuildRankListResponse;
  LitJson.JsonData _cachedTopGuildRankListResponse;
  LitJson.JsonData _cachedMemberRankListResponse;

  /// <summary>
  /// Row limits sent with the guild ranking requests: seven rows around the player's guild, and up
  /// to thirty rows from rank 1.
  /// </summary>
  int _myGuildRankListLimitCount = 7;
  int _topGuildRankListLimitCount = 30;


  public void Show() {
    gameObject.SetActive(true);
    // Stops any countdowns left running from an earlier Show, so repeated calls do not stack timer
    // loops.
    StopAllCoroutines();

    raidBossStateWidget.Set(RaidScene.Instance.Info);

    RaidStateInfo info = RaidScene.Instance.Info;

    RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(info.raidType);
    if (raidInfo != null) {
      labelBattleRemainCount.text = string.Format("{0}/{1}", RaidScene.Instance.Info.battleRemainCount, raidInfo.battleLimitCount);
    }

    // The coroutines are started by name so that DoGetRaidReward can stop them with
    // StopCoroutine(string), which in Unity only stops coroutines started by name.
    StartCoroutine("UpdateRemainTime");
    StartCoroutine("UpdateResetBattleCountRemainTime");

    // A player in a guild starts on their own guild's neighbourhood. A player without a guild
    // starts on the top guild list. Both startsChecked and isChecked are set, so the checkbox
    // state holds either way.
    if (!string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName)) {
      chkMemberRank.startsChecked = false;
      chkMemberRank.isChecked = false;
      chkGuildRank.startsChecked = true;
      chkGuildRank.isChecked = true;
      chkTopRank.startsChecked = false;
      chkTopRank.isChecked = false;
      chkMyRank.startsChecked = true;
      chkMyRank.isChecked = true;

      RefreshMyGuildRank();
    }
    else {
      chkMemberRank.startsChecked = false;
      chkMemberRank.isChecked = false;
      chkGuildRank.startsChecked = true;
      chkGuildRank.isChecked = true;
      chkTopRank.startsChecked = true;
      chkTopRank.isChecked = true;
      chkMyRank.startsChecked = false;
      chkMyRank.isChecked = false;

      RefreshTopGuildRank();
    }

    // Having no guild takes precedence over the raid state. Any state other than 2 or 3 hides all
    // three buttons.
    if (string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName)) {
      btnBattle.SetActive(false);
      btnNoGuild.SetActive(true);
      btnReward.SetActive(false);

      battleCountInfo.SetActive(false);
      effectReward.SetActive(false);
      hpInfo.SetActive(true);
      shieldInfo.SetActive(true);
    }
    else if (info.state == 2) {    // 레이드 가능 상태(열린 상태)
      btnBattle.SetActive(true);
      btnNoGuild.SetActive(false);
      btnReward.SetActive(false);

      battleCountInfo.SetActive(true);
      effectReward.SetActive(false);
      hpInfo.SetActive(true);
      shieldInfo.SetActive(true);
    }
    else if (info.state == 3) {    // 레이드 완료 상태(보상 받기)
      btnBattle.SetActive(false);
      btnNoGuild.SetActive(false);
      btnReward.SetActive(true);

      battleCountInfo.SetActive(false);
      effectReward.SetActive(true);
      hpInfo.SetActive(false);
      shieldInfo.SetActive(false);
    }
    else {
      btnBattle.SetActive(false);
      btnNoGuild.SetActive(false);
      btnReward.SetActive(false);

      battleCountInfo.SetActive(false);
      effectReward.SetActive(false);
      hpInfo.SetActive(true);
      shieldInfo.SetActive(true);
    }
  }

  /// <summary>
  /// Clearing the caches here makes the next Show fetch fresh rankings.
  /// </summary>
  public void Hide(bool force = false) {
    raidBossStateWidget.OnHide();

    gameObject.SetActive(false);

    ClearCache();
  }

  void ClearCache() {
    this._cachedMyGuildRankListResponse = null;
    this._cachedTopGuildRankListResponse = null;
    this._cachedMemberRankListResponse = null;
  }

  /// <summary>
  /// Updates the remaining-time label every second. The elapsed time since the last state change is
  /// subtracted from the keep time that belongs to the current state. In any state other than 2 or
  /// 3, the loop ends and leaves the label unchanged.
  /// </summary>
  IEnumerator UpdateRemainTime() {
    while (true) {
      RaidStateInfo info = RaidScene.Instance.Info;
      long diff = TimeUtil.GetCurrentServerTick() - info.lastStateUpdateTime;

      int keepTime       = 0;
      if (info.state == 2) {
        keepTime = BalanceManager.getStageTable().raidCommonInfo.openKeepTime;
      } else if (info.state == 3) {
        keepTime = BalanceManager.getStageTable().raidCommonInfo.completingKeepTime;
      } else {
        break;
      }

      // For example, a keep time of 3600 with 600 elapsed leaves 3000 for the formatter. At zero
      // or below, the label shows the expiry text, waits 30 seconds, asks RaidScene to refresh,
      // and stops.
      long remain      = keepTime - diff;
      if (remain <= 0) {
        labelRemainTime.text = Localizer.LT("code.raidmainwidget.cs.1");

        yield return new WaitForSeconds(30);

        RaidScene.Instance.Refresh();

        yield break;
      }
      else {
        if (info.state == 2) {
          labelRemainTime.text = string.Format("{0}", TimeUtil.GetRemainTimeString(remain, false));
        }
        else if (info.state == 3) {
          labelRemainTime.text = string.Format("{0}", TimeUtil.GetRemainTimeString(remain, false));
        }
      }

      yield return new WaitForSeconds(1);
    }
  }

  /// <summary>
  /// Counts down to the next battle-count reset, updating once per second. After the reset time
  /// passes, it waits 30 seconds, refreshes the scene once, and ends.
  /// </summary>
  IEnumerator UpdateResetBattleCountRemainTime() {
    while (true) {
      RaidStateInfo info = RaidScene.Instance.Info;
      long remain = info.nextBattleCountResetTime - TimeUtil.GetCurrentServerTick();
      if (remain <= 0) {
        labelResetBattleCountRemainedTime.text = Localizer.LT("code.raidmainwidget.cs.1");

        yield return new WaitForSeconds(30);

        RaidScene.Instance.Refresh();

        yield break;
      }
      else {
        labelResetBattleCountRemainedTime.text = string.Format("({0}후 초기화)", TimeUtil.GetRemainTimeString(remain, false));
      }

      yield return new WaitForSeconds(1);
    }
  }

  /// <summary>
  /// Copies the raid id, damage, points, and all five shield values into a fresh battle parameter
  /// object. It then hands the object to the client, which fetches a random seed and switches to
  /// the battle scene.
  /// </summary>
  void Battle() {
    RaidStateInfo info = RaidScene.Instance.Info;
    if (info == null) {
      return;
    }

    RaidBattleSceneParam param = SceneParam.NewInstance<RaidBattleSceneParam>();
    param.RaidUid                 = info.raidUid;

    param.StartInfo.raidType      = info.raidType;
    param.StartInfo.totalPoint    = info.totalPoint;
    param.StartInfo.totalDamage   = info.totalDamage;
    param.StartInfo.shield1       = info.shield1;
    param.StartInfo.shield2       = info.shield2;
    param.StartInfo.shield3       = info.shield3;
    param.StartInfo.shield4       = info.shield4;
    param.StartInfo.shield5       = info.shield5;

    GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param);
  }

  /// <summary>
  /// Shows the member list and hides the guild list. It fills the member list from the cached or
  /// requested participants ranking and scrolls to the player's own row.
  /// </summary>
  void RefreshMyMemberRank() {
    guildRankListWidget.gameObject.SetActive(false);

    memberRankListWidget.Clear();
    memberRankListWidget.gameObject.SetActive(true);

    RaidStateInfo info = RaidScene.Instance.Info;
    if (info == null) {
      return;
    }

    GameRequestCallback handler = ((ResponseType responseType, JsonData data) => {
      if (responseType == ResponseType.OK) {
        _cachedMemberRankListResponse = data;

        List<RaidMemberRankInfo> rankList = Serialize.deserializeListFromJson<RaidMemberRankInfo>(data["rankList"]);
        // Ranks follow the standard competition style: rows with equal points share the number of
        // the first row in the tie, and the counter still advances for each row. Points 500, 500,
        // 300 give ranks 1, 1, 3. Rows are assumed to arrive in descending point order.
        int repCurrRank = 1;
        int repCurrRankNo = -1;
        int repPrevPoint = -1;
        for (int i = 0; i < rankList.Count; ++i) {
          RaidMemberRankInfo item = rankList[i];
          if (repPrevPoint != item.point) {
            repCurrRankNo = repCurrRank;
            repPrevPoint = item.point;
          }
          item.rank = repCurrRankNo;
          repCurrRank++;
        }

        memberRankListWidget.Set(rankList, true);

        return true;
      }

      return false;
    });

    // A cached response is replayed by calling the handler directly with OK, so both paths run the
    // same parsing.
    if (_cachedMemberRankListResponse == null) {
      GameClient.Instance.GetRaidParticipantsRankList(info.raidUid, handler);
    }
    else {
      handler(ResponseType.OK, _cachedMemberRankListResponse);
    }
  }

  /// <summary>
  /// Uses the same request and cache as RefreshMyMemberRank. The only difference is that it does
  /// not scroll to the player's row.
  /// </summary>
  void RefreshTopMemberRank() {
    guildRankListWidget.gameObject.SetActive(false);

    memberRankListWidget.Clear();
    memberRankListWidget.gameObject.SetActive(true);

    RaidStateInfo info = RaidScene.Instance.Info;
    if (info == null) {
      return;
    }

    GameRequestCallback handler = ((ResponseType responseType, JsonData data) => {
      if (responseType == ResponseType.OK) {
        _cachedMemberRankListResponse = data;

        List<RaidMemberRankInfo> rankList = Serialize.deserializeListFromJson<RaidMemberRankInfo>(data["rankList"]);
        int repCurrRank = 1;
        int repCurrRankNo = -1;
        int repPrevPoint = -1;
        for (int i = 0; i < rankList.Count; ++i) {
          RaidMemberRankInfo item = rankList[i];
          if (repPrevPoint != item.point) {
            repCurrRankNo = repCurrRank;
            repPrevPoint = item.point;
          }
          item.rank = repCurrRankNo;
          repCurrRank++;
        }

        memberRankListWidget.Set(rankList, false);

        return true;
      }

      return false;
    });

    if (_cachedMemberRankListResponse == null) {
      GameClient.Instance.GetRaidParticipantsRankList(info.raidUid, handler);
    }
    else {
      handler(ResponseType.OK, _cachedMemberRankListResponse);
    }
  }

  /// <summary>
  /// Shows the guild list with a window of guilds around the player's guild. It also records the
  /// player's guild rank and member rank in the session.
  /// </summary>
  void RefreshMyGuildRank() {
    memberRankListWidget.gameObject.SetActive(false);

    guildRankListWidget.Clear();
    guildRankListWidget.gameObject.SetActive(true);

    RaidStateInfo info = RaidScene.Instance.Info;
    if (info == null) {
      return;
    }
    RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(info.raidType);
    if (raidInfo == null) {
      return;
    }

    GameRequestCallback handler = ((ResponseType responseType, JsonData data) => {
      if (responseType == ResponseType.OK) {
        _cachedMyGuildRankListResponse = data;

        int myGuildRankNo               = (int)data["myGuildRankNo"];
        int myMemberRankNo              = (int)data["myMemberRankNo"];
        List<RaidGuildRankInfo> rankList = Serialize.deserializeListFromJson<RaidGuildRankInfo>(data["rankList"]);
        int totalCount                  = (int)data["totalCount"];

        // A guild rank of 0 is stored as one place below the last ranked guild. For example, with
        // a totalCount of 40, rank 41 is stored.
        if (myGuildRankNo == 0) {
          Session.Instance.teamInfo.lastRaidGuildRank    = totalCount + 1;
        } else {
          Session.Instance.teamInfo.lastRaidGuildRank    = myGuildRankNo;
        }
        Session.Instance.teamInfo.lastRaidRank           = myMemberRankNo;

        labelTotalCount.text = string.Format(Localizer.LT("code.raidmainwidget.cs.3"), totalCount);

        // Finds the index of the player's guild in the returned window. If the guild is not
        // present, the offset stays 0 and numbering starts at myGuildRankNo.
        int rankOffset = 0;
        for (int i = 0; i < rankList.Count; ++i) {
          if (rankList[i].guildName != Session.Instance.teamInfo.joinGuildName) {
            continue;
          }

          rankOffset       = i;
          rankList[i].rank = myGuildRankNo;
          break;
        }

        // The first row's rank is the player's guild rank minus its index. For example, guild rank
        // 12 at index 3 starts numbering at 9. Tied rows then share a number, as in the member
        // ranking.
        int repCurrRank = myGuildRankNo -rankOffset;
        int repCurrRankNo = -1;
        int repPrevPoint = -1;
        for (int i = 0; i < rankList.Count; ++i) {
          RaidGuildRankInfo item = rankList[i];
          if (repPrevPoint != item.totalPoint) {
            repCurrRankNo = repCurrRank;
            repPrevPoint = item.totalPoint;
          }
          item.rank = repCurrRankNo;
          repCurrRank++;
        }

        guildRankListWidget.Set(rankList, raidInfo.type, true);

        return true;
      }

      return false;
    });

    if (_cachedMyGuildRankListResponse == null) {
      GameClient.Instance.GetMyRaidGuildRankList(info.raidUid, _myGuildRankListLimitCount, handler);
    }
    else {
      handler(ResponseType.OK, _cachedMyGuildRankListResponse);
    }
  }

  /// <summary>
  /// Fills the guild list from rank 1, with up to _topGuildRankListLimitCount rows. Numbering
  /// starts at 1, with ties sharing a number.
  /// </summary>
  void RefreshTopGuildRank() {

    memberRankListWidget.gameObject.SetActive(false);

    guildRankListWidget.Clear();
    guildRankListWidget.gameObject.SetActive(true);

    RaidStateInfo info = RaidScene.Instance.Info;
    if (info == null) {
      return;
    }
    RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(info.raidType);
    if (raidInfo == null) {
      return;
    }

    GameRequestCallback handler = ((ResponseType responseType, JsonData data) => {
      if (responseType == ResponseType.OK) {
        _cachedTopGuildRankListResponse = data;

        List<RaidGuildRankInfo> rankList = Serialize.deserializeListFromJson<RaidGuildRankInfo>(data["rankList"]);
        int repCurrRank = 1;
        int repCurrRankNo = -1;
        int repPrevPoint = -1;
        for (int i = 0; i < rankList.Count; ++i) {
          RaidGuildRankInfo item = rankList[i];
          if (repPrevPoint != item.totalPoint) {
            repCurrRankNo = repCurrRank;
            repPrevPoint = item.totalPoint;
          }
          item.rank = repCurrRankNo;
          repCurrRank++;
        }

        int totalCount = (int)data["totalCount"];
        labelTotalCount.text = string.Format(Localizer.LT("code.raidmainwidget.cs.3"), totalCount);

        guildRankListWidget.Set(rankList, raidInfo.type, false);

        return true;
      }

      return false;
    });

    if (_cachedTopGuildRankListResponse == null) {
      GameClient.Instance.GetTopRaidGuildRankList(info.raidUid, 1, _topGuildRankListLimitCount, handler);
    }
    else {
      handler(ResponseType.OK, _cachedTopGuildRankListResponse);
    }
  }

  /// <summary>
  /// Picks one of the four views from the checkboxes. The guild checkbox chooses guild or member
  /// rows, and the my-rank checkbox is tested before top-rank. If neither of those two is checked,
  /// nothing is refreshed.
  /// </summary>
  void RefreshRank() {
    if (chkGuildRank.isChecked) {
      if (chkMyRank.isChecked) {
        RefreshMyGuildRank();
      }
      else if (chkTopRank.isChecked) {
        RefreshTopGuildRank();
      }
    }
    else {
      if (chkMyRank.isChecked) {
        RefreshMyMemberRank();
      }
      else if (chkTopRank.isChecked) {
        RefreshTopMemberRank();
      }
    }
  }

  void GetRaidReward() {
    StartCoroutine(DoGetRaidReward());
  }

  /// <summary>
  /// Drops the ranking caches and reloads the raid state, ending the reward flow whatever its
  /// outcome.
  /// </summary>
  void DoneRaidReward() {
    ClearCache();
    
    RaidScene.Instance.Refresh();
  }

  /// <summary>
  /// Works out the gold and crystal gained by subtracting the session totals from the server's new
  /// totals, and then stores the new totals in the session.
  /// </summary>
  void GiveMemberRewardAndPopupResult(bool isRepulse, JsonData data, RaidRewardWindow.RaidRewardWindowCloseCallback callback) {
    // 골드와 크리스탈
    int newGold = (int)data["newGold"];
    int newCrystal = (int)data["newCrystal"];
    List<MonsterReward> eachMonsterRewards = MonsterReward.CreateList(data["monsterRewards"]);
    List<ItemSchema> itemRewards = Serialize.deserializeListFromJson<ItemSchema>(data["addedItems"].ToJson(false, true));
    int rndSeed = (int)data["seed"];

    // For example, a session gold of 1000 and a newGold of 1500 give a goldReward of 500.
    int goldReward = newGold - Session.Instance.teamInfo.gold;
    Session.Instance.teamInfo.gold = newGold;

    int crystalReward = newCrystal - Session.Instance.teamInfo.crystal;
    Session.Instance.teamInfo.crystal = newCrystal;

    string title = string.Empty;
    if (isRepulse) {
      title = Localizer.LT("code.raidmainwidget.cs.5");
    }
    else {
      title = Localizer.LT("code.raidmainwidget.cs.6");
    }

    if (goldReward > 0) {
      RaidRewardWindow.Show_Gold(title, goldReward, callback);
    }

    if (crystalReward > 0) {
      RaidRewardWindow.Show_Crystal(title, crystalReward, callback);
    }

    // When nothing was gained, the callback runs at once, so the waiting reward coroutine is not
    // left waiting on a popup.
    if (goldReward <= 0 && crystalReward <= 0) {
      callback();
    }

    InfoBar.Refresh();
  }

  /// <summary>
  /// With guild coins gained, the coin popup shows first, and closing it opens the guild score
  /// popup, which receives the callback. With no coins, the callback runs immediately and no score
  /// popup appears.
  /// </summary>
  void GiveGuildRewardAndPopupResult(JsonData data, RaidRewardWindow.RaidRewardWindowCloseCallback callback) {
    int newGuildCoin = (int)data["newGuildCoin"];
    int incGuildCoin = (int)data["incGuildCoin"];
    int guildScoreEarned = (int)data["guildScoreEarned"];

    string title = Localizer.LT("code.raidmainwidget.cs.7");
    if (incGuildCoin > 0) {
      RaidRewardWindow.Show_GuildCoin(title, incGuildCoin, 
        delegate() {
          RaidRewardWindow.Show_GuildScore(guildScoreEarned, callback);
        });
    }
    else {
      callback();
    }
  }

  /// <summary>
  /// Stops both countdowns and then claims rewards one after another. The member request must
  /// finish, or its popups close, before the guild request is sent. Each wait is a frame-by-frame
  /// poll on flags that the response callbacks set.
  /// </summary>
  IEnumerator DoGetRaidReward() {
    StopCoroutine("UpdateRemainTime");
    StopCoroutine("UpdateResetBattleCountRemainTime");

    RaidStateInfo info = RaidScene.Instance.Info;
    if (info == null) {
      DoneRaidReward();
      yield break;
    }

    // wait is cleared by a popup close callback or by a "nothing to claim" error. stop is set by
    // any other error, which ends the flow early through DoneRaidReward.
    bool wait = false;
    bool stop = false;

    int rewardCount = 0;

    // 멤버 보상을 받는다
    wait = true;
    GameClient.Instance.GetRaidMemberReward(info.raidUid, delegate(ResponseType responseType, JsonData data) {
      if (responseType == ResponseType.OK) {
        GiveMemberRewardAndPopupResult(false, data, delegate() {
          wait = false;
        });

        rewardCount++;
        return true;
      }
      else {
        string msg = GameClient.GetSpecifiedErrorMsg(responseType, data);
        // Having no reward, or having already claimed it, is not treated as failure: the flow
        // continues and rewardCount is not increased.
        switch (msg) {
          case "Raid_NoReward":
          case "Raid_AlreadyRewardCompleted":
            wait = false;
            return true;

          default:
            stop = true;
            return false;
        }
      }
    });

    // Spins one frame at a time until the member reward popups close or an error sets stop.
    while (wait && !stop) {
      yield return null;
    }

    if (stop) {
      DoneRaidReward();
      yield break;
    }

    // 길드 보상을 받는다
    wait = true;
    GameClient.Instance.GetRaidGuildReward(info.raidUid, delegate(ResponseType responseType, JsonData data) {
      if (responseType == ResponseType.OK) {
        GiveGuildRewardAndPopupResult(data, delegate() {
          wait = false;
        });

        rewardCount++;
        return true;
      }
      else {
        string msg = GameClient.GetSpecifiedErrorMsg(responseType, data);
        switch (msg) {
          case "Raid_NoReward":
          case "Raid_AlreadyRewardCompleted":
            wait = false;
            return true;

          default:
            stop = true;
            return false;
        }
      }
    });

    while (wait && !stop) {
      yield return null;
    }

    if (stop) {
      DoneRaidReward();
      yield break;
    }

    // rewardCount counts successful responses as soon as they arrive. If neither request
    // succeeded, a notice is shown and the scene reloads only after the notice is closed.
    if (rewardCount == 0) {
      NoticeWindow.Show(Localizer.LT("code.raidmainwidget.cs.8"), delegate() {
        DoneRaidReward();
      }, NoticeWindow.NoticeType.Error);
    }
    else {
      // 보상을 다 받았으므로 씬을 다시 로드한다.
      DoneRaidReward();
    }
  }

  /// <summary>
  /// Shows a fixed error notice and does nothing else.
  /// </summary>
  void ShowRewardInfo() {
    NoticeWindow.Show("暂未开启，敬请期待！", NoticeWindow.NoticeType.Error);
  }
}
