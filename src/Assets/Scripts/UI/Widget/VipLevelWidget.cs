/*
 * Shows the team's VIP level and progress toward the next level. Every live instance is kept in a
 * static list, so the static Refresh can update them all after the VIP state changes.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;

public class VipLevelWidget : MonoBehaviour {

	/// <summary>
	/// Shared by all instances. Start adds an instance and OnDestroy removes it, so a widget that
	/// never started is not refreshed.
	/// </summary>
	private static List<VipLevelWidget> _instances = new List<VipLevelWidget>();

	public static void Refresh()
	{
		foreach (var instance in _instances)
		{
			// Only objects with activeSelf set are refreshed. Inactive ones are updated on their
			// next Invalidate.
			if (instance.gameObject.activeSelf)
			{
				instance.Invalidate();
			}
		}
	}

    public UILabel labelCurLevel;
    public UILabel labelNextLevel;
    public UISlider sliderExpRate;
    public GameObject nextLevel;

	void Start () {
		_instances.Add(this);
		Invalidate();		
	}

	void OnDestroy()
	{
		_instances.Remove(this);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Invalidate()
	{
		int curLevel = Session.Instance.teamInfo.vipLevel;
		int curExp = Session.Instance.teamInfo.vipExp;
		int divLevel =  BalanceManager.getTeamParameter().vipExpTableInfo.getMaxLevel();

		// At the table's maximum level, the next-level part hides and the slider shows full.
		// Otherwise, one format string renders both the current level and current+1, and the
		// slider takes getExpRate(curExp).
		if(divLevel == curLevel)
		{
			string result = Localizer.LT("code.viplevelwidget.cs.1");
			nextLevel.SetActive(false);
			labelCurLevel.text = string.Format(result, curLevel);
			sliderExpRate.sliderValue = 1.0f;
		}
		else
		{	string resultNext = Localizer.LT("code.viplevelwidget.cs.2");
			nextLevel.SetActive(true);
			labelCurLevel.text = string.Format(resultNext, curLevel);
			labelNextLevel.text = string.Format(resultNext, curLevel+1);
			sliderExpRate.sliderValue = BalanceManager.getTeamParameter().vipExpTableInfo.getExpRate(curExp);		
		}
	}

	/// <summary>
	/// Opens the VIP info window.
	/// </summary>
	void ShowInfo() {
		VipInfoWindow.Show();
	}
}
