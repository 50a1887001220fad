/*
 * Writes a reward amount into a label as a plain count, a localized day count or a time span.
 */
using UnityEngine;

public class RewardWidget_Amount : MonoBehaviour
{
    public UILabel labelAmt;
    public UILabel labelDesc;
    
    public void Set(int amt)
    {
        this.labelAmt.text = "+" + amt.ToString();
    }
    
    public void SetDays(int amt)
    {
        this.labelAmt.text = string.Format(Localizer.LT("code.rewardwidget_amount.cs.1"), amt);
    }
    
    public void SetHours(int amt)
    {
        // Hours become milliseconds in long arithmetic, e.g. 2 hours is 7,200,000.
        this.labelAmt.text = "+" + TimeUtil.GetRemainTimeString(amt*60L*60L*1000L);
    }
}
