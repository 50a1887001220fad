/*
 * Shows a count badge whose children appear only for a positive number. On enable it reloads its
 * number from the session according to its type, while Custom badges are left for callers to Set.
 */
using UnityEngine;
using System;

public class BadgeWidget : MonoBehaviour
{
    public enum BadgeType : int
    {
        Custom      = 0,
        Mail        = 1,
        Achievement = 2,
        DailyQuest = 3,
    }

    public UILabel		labelNumber;

    public BadgeType    type;

    //
    // Implementation
    //
    public void Set(int number)
    {
        if (labelNumber != null)
        {
            labelNumber.text = number.ToString();
        }

        // Zero or negative hides every direct child. For example, Set(0) hides them and Set(3)
        // shows them with "3".
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(number > 0);
        }
    }

    void OnEnable()
    {
        switch (type)
        {
            case BadgeType.Custom:
                break;

            case BadgeType.Mail:
                Set(Session.Instance.teamInfo.mailList.Count);
                break;

            case BadgeType.Achievement:
                // Achievement badges add both pending counts, so 2 achievements and 1 daily quest
                // show 3.
                int count = Session.Instance.teamInfo.getWaitForCompletedAchievementCount() 
                   + Session.Instance.teamInfo.getWaitForCompleteDailyQuestCount();
                Set(count);
                break;

            case BadgeType.DailyQuest:
                Set(Session.Instance.teamInfo.getNotCompletedDailyQuestCount());
                break;
        }
    }
}
