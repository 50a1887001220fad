/*
 * Builds a text summary of a cash store event's gifts and period from a schedule entry and shows
 * it in a popup. Show loads the prefab, attaches it to the camera, resets its transform and calls
 * ShowWindow, which assembles the message and the warning label and registers the static instance.
 * Close calls the caller's callback, clears the instance and destroys the window.
 */
using System;
using Core;
using UnityEngine;
using System.Text;

public class CashStoreEventInfoWindow : MonoBehaviour
{
    private static CashStoreEventInfoWindow instance;

    public UILabel labelMsg;
    public UILabel labelWarning;

    private CashStoreEventInfoWindowCallback resultCallback;

    public static CashStoreEventInfoWindow Instance
    {
        get { return instance; }
    }

    public static void Show(ServiceEventScheduleSchema eventInfo, CashStoreEventInfoWindowCallback callback)
    {
        GameObject gameObj = ResourceManager.LoadByPath("Ui/_Prefab/Shop/ShopEventInfo_Prefab");
        CashStoreEventInfoWindow window = gameObj.GetComponent<CashStoreEventInfoWindow>();

        UIUtil.AttachToCamera(gameObj);
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localScale = Vector3.one;

        window.ShowWindow(eventInfo, callback);
    }

    void ShowWindow(ServiceEventScheduleSchema eventInfo, CashStoreEventInfoWindowCallback callback)
    {
        resultCallback = callback;

        // The message is a heading line, one line per gift that is present, a blank line, a period
        // heading, then the start and end lines.
        StringBuilder sb = new StringBuilder();

        sb.AppendLine(Localizer.LT("code.cashstoreeventinfowindow.cs.1") );

        // A race type of -1 means no specific monster gift; a grade of -1 falls back to the race's
        // own grade. Grades are shown plus one, so a stored grade 2 prints as 3.
        if ( eventInfo.data.giftMonsterRaceType != -1 )
        {
            MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( eventInfo.data.giftMonsterRaceType );
            int grade = eventInfo.data.giftMonsterGrade;
            if ( grade == -1 )
            {
                grade = raceInfo.grade;
            }

            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.2"), grade+1, MonsterDescTool.BuildRaceName( eventInfo.data.giftMonsterRaceType, false ) );
            sb.AppendLine();
        }
        else if ( eventInfo.data.giftMonsterGrade >= 0 )
        {
            sb.AppendFormat( Localizer.LT("code.cashstoreeventinfowindow.cs.3"), eventInfo.data.giftMonsterGrade+1 );
            sb.AppendLine();
        }

        // Both bounds must be 0 or more; each is shown plus one, so 0 to 2 prints as 1 to 3.
        if (eventInfo.data.giftMonsterGotchaGradeMin >= 0 && eventInfo.data.giftMonsterGotchaGradeMax >= 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.4"), eventInfo.data.giftMonsterGotchaGradeMin + 1, eventInfo.data.giftMonsterGotchaGradeMax + 1, eventInfo.data.giftMonsterGotchaNum);
            sb.AppendLine();
        }

        // Needs both an item type other than -1 and a positive count.
        if (eventInfo.data.giftItemType != -1 && eventInfo.data.giftItemNum > 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.5"), ItemDescTool.BuildName(eventInfo.data.giftItemType, 1, false), eventInfo.data.giftItemNum);
            sb.AppendLine();
        }

        // A "double" event replaces the crystal line, so giftCrystal is not shown for that event
        // type.
        if (eventInfo.data.iapEventType == "double")
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.20"));
            sb.AppendLine();
        }
        else if (eventInfo.data.giftCrystal > 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.6"), eventInfo.data.giftCrystal);
            sb.AppendLine();
        }

        if ( eventInfo.data.giftGold > 0 )
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.7"), eventInfo.data.giftGold);
            sb.AppendLine();
        }

        if (eventInfo.data.giftHonorPoint > 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.8"), eventInfo.data.giftHonorPoint);
            sb.AppendLine();
        }

        if (eventInfo.data.giftEnergy > 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.9"), eventInfo.data.giftEnergy);
            sb.AppendLine();
        }

        if (eventInfo.data.giftFastPlay > 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.11"), eventInfo.data.giftFastPlay);
            sb.AppendLine();
        }

        if (eventInfo.data.giftFastGold > 0)
        {
            // The value is scaled by 60*60*1000, so 3 becomes 10,800,000 milliseconds; the L
            // suffixes keep the product in long so it cannot overflow int.
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.12"), Util.GetMultiplierString(eventInfo.data.giftFastGoldRate), TimeUtil.GetRemainTimeString(eventInfo.data.giftFastGold * 60L * 60L * 1000L, false));
            sb.AppendLine();
        }

        if (eventInfo.data.giftFastMExp > 0)
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.13"), Util.GetMultiplierString(eventInfo.data.giftFastMExpRate), TimeUtil.GetRemainTimeString(eventInfo.data.giftFastMExp * 60L * 60L * 1000L, false));
            sb.AppendLine();
        }

        if ( eventInfo.data.giftFastMDrop > 0 )
        {
            sb.AppendFormat(Localizer.LT("code.cashstoreeventinfowindow.cs.14"), Util.GetMultiplierString(eventInfo.data.giftFastMDropRate), TimeUtil.GetRemainTimeString(eventInfo.data.giftFastMDrop * 60L * 60L * 1000L, false));
            sb.AppendLine();
        }

        sb.AppendLine();
        sb.AppendLine(Localizer.LT("code.cashstoreeventinfowindow.cs.15"));

        System.DateTime startDate = TimeUtil.ConvertToDateTime( eventInfo.startDate );
        System.DateTime endDate = TimeUtil.ConvertToDateTime( eventInfo.endDate );

        string periodStrStart = string.Format(Localizer.LT("code.cashstoreeventinfowindow.cs.16"),
            startDate.Year, startDate.Month, startDate.Day, startDate.Hour);

        // The end hour rounds up when minutes are present: 17:30 prints as 18, and 23:30 prints
        // hour 24 on the same day.
        string periodStrEnd = string.Format(Localizer.LT("code.cashstoreeventinfowindow.cs.17"),
            endDate.Year, endDate.Month, endDate.Day, endDate.Hour + ((endDate.Minute > 0) ? 1 : 0));

        sb.Append( periodStrStart );
        sb.AppendLine();
        sb.Append( periodStrEnd  );

        labelMsg.text = sb.ToString();

        // Any limit other than 99999 is printed in the warning; exactly 99999 shows a fixed text
        // instead.
        if ( eventInfo.data.iapEventLimitPerTeam != 99999 )
        {
            labelWarning.text = string.Format(Localizer.LT("code.cashstoreeventinfowindow.cs.18") , eventInfo.data.iapEventLimitPerTeam );
        }
        else
        {
            labelWarning.text = Localizer.LT("code.cashstoreeventinfowindow.cs.19");
        }

        instance = this;
    }

    public void Close()
    {
        // The callback runs before the instance is cleared and the window destroyed.
        resultCallback();

        instance = null;
        DestroyObject(gameObject);
    }
}
