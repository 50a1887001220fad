/*
 * Shows the VIP details window: the player's real VIP level and progress toward the next one at
 * the top, and below it the perks, rewards and claim button for a level the player can browse
 * between 1 and the number of entries in the VIP table. RefreshInfo redraws everything after Init,
 * each level change and each successful claim, and the claim sends the browsed level to the
 * server. The static ActiveWindow points at the open window until Close.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using LitJson;

public class VipDetailsWindow : MonoBehaviour
{
    public static VipDetailsWindow ActiveWindow;
    public ItemRewardWidget itemRewardWidget;

    
    public UILabel curVipLevel;

    public UISlider vipExpSlider;

    public UILabel nextLevel;

    public GameObject getRewardBtn;
    public GameObject getRewardBlinkBtn;
    public UILabel blinkLabel;

    public GameObject preLevelBtn;

    public GameObject nextLevelBtn;

    public UILabel rewardTitle;
    public UILabel descTitle;
    public UILabel descLabel;

    public UIGrid rewardGrid;
    public GameObject rewardPrefab;


    private List<VipDetialsInfo> vipInfoList;
    /// <summary>
    /// The level being browsed, kept between 1 and vipInfoList.Count; it may differ from the
    /// player's real level.
    /// </summary>
    private int curShowLevel = 1;

    public static void Show()
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Vip_Detials_Window");
        VipDetailsWindow vipDetialsWindow = go.GetComponent<VipDetailsWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        ActiveWindow = vipDetialsWindow;
        // Init runs with the window already under the UI camera and ActiveWindow set; PopUpHelper,
        // when present, positions it afterwards.
        vipDetialsWindow.Init();
        UIUtil.AttachToCamera(go);

        var helper = vipDetialsWindow.GetComponent<PopUpHelper>();
        if (helper != null)
        {
            helper.Reposition(null);
        }
    }

    void Init()
    {
        vipInfoList = VipDetialsData.Instance.VipInfoList;
        curShowLevel = Session.Instance.teamInfo.vipLevel;
        // VIP 0 is shown as level 1, the lowest level browsing allows.
        if (curShowLevel == 0)
        {
            curShowLevel = 1;
        }
        RefreshInfo();
    }

    void Close()
    {
        ActiveWindow = null;
        Destroy(gameObject);
    }

    void MoveToPrevLevel()
    {
        if(curShowLevel == 1)
        {
            return;
        }
        curShowLevel--;
        RefreshInfo();
    }

    void MoveToNestLevel()
    {
        // Treats the list's count as the highest level, so levels are expected to run from 1 to
        // Count.
        if(curShowLevel == vipInfoList.Count)
        {
            return;
        }
        curShowLevel++;
        RefreshInfo();
    }

    void RefreshInfo()
    {
        //经验标签等
        int curLevel = Session.Instance.teamInfo.vipLevel;
        // The header uses the player's real level and the entry after it, not curShowLevel, so it
        // stays the same while browsing.
        VipDetialsInfo nextInfo = VipDetialsData.Instance.FindVipDetialsInfo(curLevel + 1);
        curVipLevel.text = "VIP " + curLevel.ToString();
        if (nextInfo != null)
        {
            // Progress is current VIP exp over the next level's needExp, and the label shows the
            // exp still missing before the target level, e.g. 300 of 1000 gives 0.3 and "700"
            // ahead of "VIP 2".
            vipExpSlider.sliderValue = (float)Session.Instance.teamInfo.vipExp / (float)nextInfo.needExp;  //进度条
            string levelText = (nextInfo.needExp - Session.Instance.teamInfo.vipExp).ToString();
            levelText = levelText + "成为VIP " + nextInfo.vipLevel.ToString();
            nextLevel.text = levelText;
        }
        else
        {
            // At the highest level, with no next entry, the bar is full and the label is empty.
            vipExpSlider.sliderValue = 1f;

            nextLevel.text = string.Empty;
        }
        //内容
        VipDetialsInfo curInfo = VipDetialsData.Instance.FindVipDetialsInfo(curShowLevel);
        // Without an entry for the browsed level, titles and rewards keep their previous contents
        // and RefreshBtn leaves the buttons as they are.
        if (curInfo != null)
        {
            descTitle.text = string.Format("VIP {0}特权", curShowLevel);
            rewardTitle.text = string.Format("VIP {0}奖励", curShowLevel);
            descLabel.text = curInfo.desc;
            RefreshRewardItem(curInfo);
        }
        RefreshBtn(curLevel, curInfo);
    }

    void RefreshBtn(int curLevel, VipDetialsInfo info)
    {
        if(info != null)
        {
            // Checked in this order: a claimed reward wins over the level check, then a level
            // above the player's shows the requirement on the blink button, and only otherwise is
            // the claim button shown.
            if(Session.Instance.teamInfo.GetVipRewardState(info.vipLevel))
            {
                getRewardBlinkBtn.SetActive(true);
                blinkLabel.text = "奖励已领取";
                getRewardBtn.SetActive(false);
            }
            else if(curLevel < info.vipLevel)
            {
                getRewardBtn.SetActive(false);
                blinkLabel.text = string.Format("尚未达到VIP {0}", info.vipLevel);
                getRewardBlinkBtn.SetActive(true);
            }
            else
            {
                getRewardBtn.SetActive(true);
                getRewardBlinkBtn.SetActive(false);
            }
        }
    }

    void RefreshRewardItem(VipDetialsInfo info)
    {
        // Old entries are cleared first, and repositionNow asks the grid to lay out the new ones.
        UnityHelper.DestroyAllChilds(rewardGrid.gameObject);
        List<LoginActivityRewardItem> rewardList = CreateRewardList(info);
        int cnt = rewardList.Count;
        for(int i = 0; i < cnt; ++i)
        {
            GameObject go = Instantiate(rewardPrefab) as GameObject;
            go.transform.parent = rewardGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = 0.68f * Vector3.one;
            ActivityRewardWidget a = go.GetComponent<ActivityRewardWidget>();
            a.Set(rewardList[i]);
        }
        rewardGrid.repositionNow = true;
    }

    /// <summary>
    /// Builds rewards in a fixed order: items, monsters, then crystal, energy, gold and clear
    /// cards; those four amounts are added only when above zero and carry no rewardId.
    /// </summary>
    List<LoginActivityRewardItem> CreateRewardList(VipDetialsInfo info)
    {
        List<LoginActivityRewardItem> list = new List<LoginActivityRewardItem>();
        VipRewardInfo rewardInfo = info.vipRewardList;
        //列表 VIP奖励 策划现在暂时只有物品 怪物 钻石 体力 金币 扫荡券
        List<VipItemReward> itemList = rewardInfo.itemRewards;
        int cnt = itemList.Count;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                LoginActivityRewardItem node = new LoginActivityRewardItem();

                node.rewardType = "item";
                node.rewardId = itemList[i].itemType;
                node.rewardNum = itemList[i].itemNum;
                list.Add(node);
            }
        }

        List<VipMonsterReward> monsterList = rewardInfo.monsterRewards;
        cnt = monsterList.Count;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                LoginActivityRewardItem node = new LoginActivityRewardItem();
                node.rewardType = "monster";
                node.rewardId = monsterList[i].raceType;
                MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(node.rewardId);
                if(raceInfo != null)
                {
                    // For monsters rewardNum holds the race's grade rather than a count, and keeps
                    // its default when the race is not found.
                    node.rewardNum = raceInfo.grade;
                }
                list.Add(node);
            }
        }

        if (rewardInfo.crystal > 0)
        {
            LoginActivityRewardItem crystal = new LoginActivityRewardItem();
            crystal.rewardType = "crystal";
            crystal.rewardNum = rewardInfo.crystal;
            list.Add(crystal);
        }

        if (rewardInfo.energy > 0)
        {
            LoginActivityRewardItem energy = new LoginActivityRewardItem();
            energy.rewardType = "energy";
            energy.rewardNum = rewardInfo.energy;
            list.Add(energy);
        }

        if (rewardInfo.gold > 0)
        {
            LoginActivityRewardItem gold = new LoginActivityRewardItem();
            gold.rewardType = "gold";
            gold.rewardNum = rewardInfo.gold;
            list.Add(gold);
        }

        if (rewardInfo.clearCard > 0)
        {
            LoginActivityRewardItem clearCard = new LoginActivityRewardItem();
            clearCard.rewardType = "clearCard";
            clearCard.rewardNum = rewardInfo.clearCard;
            list.Add(clearCard);
        }

        return list;
    }

    /// <summary>
    /// Claims the reward for the browsed level; on an OK response it marks that level claimed
    /// locally, redraws, and shows a notice that the reward was sent to the mailbox; the callback
    /// returns true only for OK.
    /// </summary>
    public void GetVipLevelReward()
    {
        GameClient.Instance.ReceiveVipLevelReward(curShowLevel, delegate(ResponseType responseType, JsonData data)
        {
            if (responseType == ResponseType.OK)
            {
                Session.Instance.teamInfo.UpdateVipRewardState(curShowLevel, true);
                RefreshInfo();
                NoticeWindow.Show("奖励已发送到您的邮箱中", NoticeWindow.NoticeType.Error);
                return true;
            }
            return false;
        }
        );
    }
}
