/*
 * Fills one row of the colosseum battle record list from a record schema. It shows how long ago
 * the battle happened, both team names, the result and the score change. Every label is tinted
 * green for a win or red for a loss.
 */
using UnityEngine;

public class ColosseumRecordItem : MonoBehaviour {
    public UILabel timeText;
    public UILabel playerName1;
    public UILabel playerName2;
    public UILabel resultText;
    public UILabel scoreText;


    public UILabel vsText;

    public void Set(ColosseumBattleRecordSchema recordInfo)
    {
        // Elapsed ticks since the battle are the current server tick minus the record's battle
        // time. TimeUtil formats them, and a localized suffix follows.
        long time = TimeUtil.GetCurrentServerTick() - recordInfo.battleTime;

        timeText.text = TimeUtil.GetRemainTimeString(time, true) + Localizer.LT( "code.frienditemwidget.cs.4");
        playerName1.text = recordInfo.attackTeamName;
        playerName2.text = recordInfo.defendTeamName;
        if(recordInfo.isWin == true)
        {
            resultText.text = "胜利";
            scoreText.text = "+" + recordInfo.battleScore + "分";
            timeText.color = Color.green;
            playerName1.color = Color.green;
            playerName2.color = Color.green;
            resultText.color = Color.green;
            scoreText.color = Color.green;
            vsText.color = Color.green;
        }
        else
        {
            resultText.text = "失败";
            // A lost battle can still carry a positive score, so '+' is prefixed only above zero;
            // zero and negative scores (e.g. -5) print as they are.
            if (recordInfo.battleScore > 0)
            {
                scoreText.text = "+" + recordInfo.battleScore + "分";
            }
            else
            {
                scoreText.text = recordInfo.battleScore + "分";
            }
            timeText.color = Color.red;
            playerName1.color = Color.red;
            playerName2.color = Color.red;
            resultText.color = Color.red;
            scoreText.color = Color.red;
            vsText.color = Color.red;
        }

    }
}
