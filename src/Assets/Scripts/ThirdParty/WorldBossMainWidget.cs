/*
 * Fills the world-boss panel from WorldBossScene.Instance.Info: name, limits, energy cost, the
 * player's surrounding ranking, and buttons chosen by state. In state 2 it offers battle while
 * battles remain, and in state 3 it offers the reward. A per-second coroutine counts down the time
 * left in the current state. The boss model is spawned under bossHolder after a one-second delay
 * and destroyed in Hide. Claiming the reward sets gold and crystal from the server totals, applies
 * monster and item rewards, and opens reward windows whose close handlers reload the scene data
 * through WorldBossScene.Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using LitJson;
using UnityEngine;

public class WorldBossMainWidget : MonoBehaviour
{
    public GameObject rewardInfoWindowPrefab;
    public WorldBossRankListWidget rankListWidget;
    public GameObject noRankList;
    public UILabel labelName;
    public UILabel labelTotalCount;
    public UILabel labelBattleLimitCount;
    public UILabel labelRemainTime;
    public UILabel labelDecEnergy;
    public GameObject buttonReward;
    public GameObject buttonNoBattle;
    public GameObject buttonBattle;

    public GameObject rewardReady;

    public Transform bossHolder;
    Appearance mBoss;

    /// <summary>
    /// Sent as the limit with the my-rank request, and also used as the reach each way when
    /// renumbering rows around the player.
    /// </summary>
    private int myRankListLimitCount = 5;

    public void Show()
    {
        gameObject.SetActive(true);
        rewardReady.SetActive(false);

        WorldBossStateInfo worldBossInfo = WorldBossScene.Instance.Info;
        // The display name is looked up under the key MonsterRace_ followed by the boss type
        // number.
        labelName.text = StringResourceManager.localize(string.Format("MonsterRace_{0}", (object)worldBossInfo.bossType));

        labelBattleLimitCount.text = string.Format("{0}회", worldBossInfo.battleLimitCount);

        // The energy cost comes from the stage-table entry for this boss type and is shown with a
        // minus sign.
        int decEnergyValue = BalanceManager.getStageTable().findWorldBoss(worldBossInfo.bossType).decEnergyAmount;
        labelDecEnergy.text = string.Format("-{0}", decEnergyValue);

        ShowMyRank();

        // States other than 2 and 3 leave the buttons and the countdown as they were; the boss
        // model is still created below.
        if (worldBossInfo.state == 2)
        {
            if (worldBossInfo.battleRemainCount > 0)
            {
                buttonBattle.SetActive(true);
                buttonNoBattle.SetActive(false);
            }
            else
            {
                buttonBattle.SetActive(false);
                buttonNoBattle.SetActive(true);
            }

            buttonReward.SetActive(false);

            // Stopping all coroutines first keeps one countdown on repeated Show calls, and also
            // cancels a CreateBoss still waiting from an earlier Show.
            StopAllCoroutines();
            StartCoroutine(UpdateRemainTime());
        }
        else if (worldBossInfo.state == 3)
        {
            rewardReady.SetActive(true);

            buttonReward.SetActive(true);
            buttonBattle.SetActive(false);
            buttonNoBattle.SetActive(false);

            StopAllCoroutines();
            StartCoroutine(UpdateRemainTime());
        }

        StartCoroutine(CreateBoss());
    }

    /// <summary>
    /// Waits one second, then spawns the boss appearance for the current type at the holder's
    /// origin.
    /// </summary>
    IEnumerator CreateBoss()
    {
        yield return new WaitForSeconds(1.0f);
        WorldBossStateInfo worldBossInfo = WorldBossScene.Instance.Info;
        mBoss = Appearance.Create(worldBossInfo.bossType, 0);
        mBoss.transform.parent = bossHolder;
        mBoss.transform.localPosition = Vector3.zero;
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (mBoss != null)
        {
            Destroy(mBoss.gameObject);
        }
    }

    IEnumerator UpdateRemainTime()
    {
        while (true)
        {
            WorldBossStateInfo worldBossInfo = WorldBossScene.Instance.Info;
            // Elapsed time since the server's last state change is set against the keep time of
            // the current state, e.g. a keep time of 3600 and a diff of 600 leaves 3000 to
            // display.
            long diff = TimeUtil.GetCurrentServerTick() - worldBossInfo.lastStateUpdateTime;

            int keepTime = 0;
            if (worldBossInfo.state == 2)
            {
                keepTime = BalanceManager.getStageTable().worldBossCommonInfo.emergingKeepTime;
            }
            else if (worldBossInfo.state == 3)
            {
                keepTime = BalanceManager.getStageTable().worldBossCommonInfo.completingKeepTime;
            }
            else
            {
                // 상태가 발생(2) 또는 완료(3) 상태가 아니라면 해당 코루틴 종료
                yield break;
            }

            long remain = keepTime - diff;
            // At zero or below the loop ends and leaves the last text in place; no refresh is
            // requested here.
            if (remain <= 0)
            {
                break;
            }
            if (worldBossInfo.state == 2)
            {
                labelRemainTime.text = string.Format("종료까지 {0}", TimeUtil.GetRemainTimeString(remain, false));
            }
            else if (worldBossInfo.state == 3)
            {
                labelRemainTime.text = string.Format("보상 마감까지 {0}", TimeUtil.GetRemainTimeString(remain, false));
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void ShowMyRank()
    {
        GameRequestCallback cb = new GameRequestCallback((ResponseType responseType, JsonData response) =>
        {
            if (responseType == ResponseType.OK)
            {
                List<WorldBossRankInfo> rankList = Serialize.deserializeListFromJson<WorldBossRankInfo>(response["rankList"]);
                int myScore = (int)response["myScore"];
                int myRank = (int)response["myRankNo"];
                int totalCount = (int)response["totalCount"];

                // myRankListLimitCount 만큼 자기 랭킹을 포함한 리스트를 보여준다
                int myRankIdx = 0;
                // Finds the player's row by team name and gives it the server's rank; if no row
                // matches, index 0 is used as the centre.
                for (int i = 0; i < rankList.Count; ++i)
                {
                    if (rankList[i].teamName == Session.Instance.TeamName)
                    {
                        myRankIdx = i;
                        rankList[i].rank = myRank;
                        break;
                    }
                }
                // Rows are numbered outward from the centre, e.g. myRank 12 at index 2 gives index
                // 1 rank 11, index 0 rank 10, index 3 rank 13 and so on, up to five steps each
                // way; rows beyond that keep their deserialized rank.
                for (int i = 1; i <= myRankListLimitCount; ++i)
                {
                    int idx1 = myRankIdx - i;
                    int idx2 = myRankIdx + i;
                    if (idx1 >= 0 && idx1 < rankList.Count)
                    {
                        rankList[idx1].rank = myRank - i;
                    }
                    if (idx2 >= 0 && idx2 < rankList.Count)
                    {
                        rankList[idx2].rank = myRank + i;
                    }
                }

                // The total is written before the empty check, so it shows even when there are no
                // rows.
                labelTotalCount.text = string.Format("총 {0}팀 참여중", totalCount);
                if (rankList.Count == 0)
                {
                    noRankList.SetActive(true);
                    rankListWidget.gameObject.SetActive(false);
                }
                else
                {
                    rankListWidget.gameObject.SetActive(true);
                    rankListWidget.Load(rankList);
                    noRankList.SetActive(false);
                }

                return true;
            }
            else
            {
                return false;
            }
        });
        GameClient.Instance.GetMyWorldBossRankList(WorldBossScene.Instance.Info.bossUid, myRankListLimitCount, cb);
    }

    private void ShowTopRank()
    {
        GameRequestCallback cb = new GameRequestCallback((ResponseType responseType, JsonData response) =>
        {
            if (responseType == ResponseType.OK)
            {
                List<WorldBossRankInfo> rankList = Serialize.deserializeListFromJson<WorldBossRankInfo>(response["rankList"]);
                // Ranks follow the reply order starting at 1, so the server's ordering decides
                // placement.
                for (int i = 0; i < rankList.Count; ++i)
                {
                    rankList[i].rank = i + 1;
                }

                if (rankList.Count == 0)
                {
                    noRankList.SetActive(true);
                    rankListWidget.gameObject.SetActive(false);
                }
                else
                {
                    rankListWidget.gameObject.SetActive(true);
                    rankListWidget.Load(rankList);
                    noRankList.SetActive(false);
                }
                
                return true;
            }
            else
            {
                return false;
            }
        });
        GameClient.Instance.GetTopWorldBossRankList(WorldBossScene.Instance.Info.bossUid, cb);
    }

    private void Battle()
    {
        // The battle parameters carry the boss uid and type, and are passed to
        // GetBattleRandSeedAndGoToBattleScene with no callback.
        WorldBossBattleSceneParam param = SceneParam.NewInstance<WorldBossBattleSceneParam>();
        param.WorldBossUid = WorldBossScene.Instance.Info.bossUid;
        param.WorldBossType = WorldBossScene.Instance.Info.bossType;
        GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param, null);
    }

    private void ShowRewardInfo()
    {
        // Attaches a new reward-info window to the camera and fills it for the current boss type.
        WorldBossRewardInfoWindow obj = UIUtil.AttachToCamera<WorldBossRewardInfoWindow>(rewardInfoWindowPrefab);
        obj.Show(WorldBossScene.Instance.Info.bossType);
    }

    private void GetReward()
    {
        GameClient.Instance.GetWorldBossReward(WorldBossScene.Instance.Info.bossUid,
            new GameRequestCallback((ResponseType responseType, JsonData response) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        int newGold = (int)response["newGold"];
                        int newCrystal = (int)response["newCrystal"];
                        List<MonsterReward> monsterRewards = MonsterReward.CreateList(response["monsterRewards"]);
                        List<Core.ItemSchema> addedItems = Serialize.deserializeListFromJson<Core.ItemSchema>(response["addedItems"].ToJson(false, true));
                        int seed = (int)response["seed"];

                        // Gains are the new server totals minus the cached ones, taken before
                        // overwriting, e.g. cached 1000 and newGold 1500 gives 500; a zero or
                        // negative difference opens no window.
                        int acquiredGold = newGold - Session.Instance.teamInfo.gold;
                        Session.Instance.teamInfo.gold = newGold;

                        int acquiredCrystal = newCrystal - Session.Instance.teamInfo.crystal;
                        Session.Instance.teamInfo.crystal = newCrystal;

                        // Each reward kind that is present opens its own window, and each window's
                        // close handler calls Refresh.
                        if (acquiredGold > 0)
                        {
                            RewardWindow.Show_Gold(acquiredGold, () =>
                            {
                                // 리워드 정보를 다시 업데이트 해야 하므로 씬을 리로드
                                WorldBossScene.Instance.Refresh();
                            });
                        }
                        if (acquiredCrystal > 0)
                        {
                            RewardWindow.Show_Crystal(acquiredCrystal, () =>
                                {
                                    // 리워드 정보를 다시 업데이트 해야 하므로 씬을 리로드
                                    WorldBossScene.Instance.Refresh();
                                });
                        }
                        if (monsterRewards.Count > 0)
                        {
                            List<string> idList = new List<string>();
                            // applyMonsterRewards fills idList; the first id is then looked up to
                            // show that monster.
                            Session.Instance.applyMonsterRewards(seed, monsterRewards, idList);

                            RewardWindow.Show_Monster(Session.Instance.teamInfo.findMonster(idList[0]), () =>
                            {
                                // 리워드 정보를 다시 업데이트 해야 하므로 씬을 리로드
                                WorldBossScene.Instance.Refresh();
                            });
                        }
                        if (addedItems.Count > 0)
                        {
                            // The list is replaced by the result of applyItemRewards before its
                            // first entry is shown.
                            addedItems = Session.Instance.applyItemRewards(addedItems);

                            RewardWindow.Show_Item(addedItems[0].itemType, addedItems[0].numItems, addedItems[0].randSeed, () =>
                            {
                                // 리워드 정보를 다시 업데이트 해야 하므로 씬을 리로드
                                WorldBossScene.Instance.Refresh();
                            });
                        }
                        // The top bar is redrawn after gold and crystal have changed in the
                        // session.
                        InfoBar.Refresh();
                        
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }));
    }
}
