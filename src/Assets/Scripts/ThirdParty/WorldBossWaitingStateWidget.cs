/*
 * Counts down the waiting phase once per second, using the state's last update time and the
 * table's waiting keep time, then replaces the countdown with a fixed message.
 */
using System.Collections;
using UnityEngine;

public class WorldBossWaitingStateWidget : MonoBehaviour
{
    public UILabel labelRemainTime;

    public void Show()
    {
        gameObject.SetActive(true);

        // Restarting here keeps a single countdown across repeated Show calls.
        StopAllCoroutines();
        StartCoroutine(UpdateRemainTime());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    IEnumerator UpdateRemainTime()
    {
        while (true)
        {
            long diff = TimeUtil.GetCurrentServerTick() - WorldBossScene.Instance.Info.lastStateUpdateTime;
            long remain = Core.BalanceManager.getStageTable().worldBossCommonInfo.waitingKeepTime - diff;
            if (remain <= 0)
            {
                break;
            }
            labelRemainTime.text = TimeUtil.GetRemainTimeString(remain, false);

            yield return new WaitForSeconds(1.0f);
        }
        labelRemainTime.text = "잠시 후에 월드 보스가 출현합니다.";
    }
}
