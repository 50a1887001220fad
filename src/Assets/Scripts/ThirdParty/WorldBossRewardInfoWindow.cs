/*
 * Builds the reward text for a boss type from the stage table: one block per rank range, pairing
 * range i with reward preset i, all written to a single label. An unknown boss type returns early
 * and leaves the label unchanged.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using Core;

public class WorldBossRewardInfoWindow : MonoBehaviour
{
    public UILabel labelDesc;

    public void Show(int bossType)
    {
        WorldBossInfo worldBossInfo = BalanceManager.getStageTable().findWorldBoss(bossType);
        if (worldBossInfo == null)
        {
            return;
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < worldBossInfo.rewardRankRange.Count; ++i)
        {
            Tuple2 range = worldBossInfo.rewardRankRange[i];
            
            // 1 : 순위
            // 2 : %
            if (range.y == 1)
            {
                // When range.y is 1 the range is a place, and place 1 prints alone while any other
                // x prints as that place or below; any other y prints x as a percentage.
                if (range.x == 1)
                {
                    sb.AppendFormat("{0}위\n", range.x);
                }
                else
                {
                    sb.AppendFormat("{0}위 이하\n", range.x);
                }
            }
            else
            {
                sb.AppendFormat("{0}% 이내\n", range.x);
            }

            // A range with no matching preset gets a no-reward line.
            if (i >= worldBossInfo.rewards.Count)
            {
                sb.Append("보상 없음\n\n");
            }
            else
            {
                RewardPresetInfo rewardPresetInfo = worldBossInfo.rewards[i];

                // Only the first positive amount among gold, crystal and honor points is listed;
                // the bracketed hex codes are NGUI colour tags around the amount.
                if (rewardPresetInfo.gold > 0)
                {
                    sb.AppendFormat("[FFDB00]{0}[-] 골드\n", rewardPresetInfo.gold);
                }
                else if (rewardPresetInfo.crystal > 0)
                {
                    sb.AppendFormat("[8B008B]{0}[-] 크리스탈\n", rewardPresetInfo.crystal);
                }
                else if (rewardPresetInfo.honorpoint > 0)
                {
                    sb.AppendFormat("[78de00]{0}[-] 명예 포인트\n", rewardPresetInfo.honorpoint);
                }

                // Every item line is named with a count of 1.
                foreach (ItemRewardInfo itemInfo in rewardPresetInfo.items)
                {
                    sb.AppendFormat("{0}\n", ItemDescTool.BuildName(itemInfo.itemType, 1, true));
                }

                sb.Append("\n");
            }
        }

        labelDesc.text = sb.ToString();
    }
    
    private void Close()
    {
        Destroy(gameObject);
    }
}
