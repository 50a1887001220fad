/*
 * Shows a set buff on one label. A coroutine refreshes it every two seconds, writing the
 * description or name inside a color tag, or localized fallback text when no buff is set.
 */
using UnityEngine;
using System.Collections;

using Core;

public class SetBuffInfoWidget : MonoBehaviour
{
	public MonsterSetBuffInfo _setBuff;
	
	public UILabel LabelName;

	private bool showname = false;

	void Start()
	{
		StartCoroutine(Toggle());
	}
	
	IEnumerator Toggle()
	{
		while (true)
		{
			Invalidate();
			yield return new WaitForSeconds(2.0f);
		}
	}
	
	void Invalidate()
	{
		if (_setBuff == null)
		{
			LabelName.text = Localizer.LT("code.setbuffinfowidget.cs.1");
		}
		else
		{
			if (showname)
			{
				LabelName.text = string.Format("[d402ce]{0}[-]", SetBuffDescTool.BuildName(_setBuff));
			}
			else
			{
				LabelName.text = string.Format("[d402ce]{0}[-]", SetBuffDescTool.BuildDesc(_setBuff, false));
			}
		}
	}
	
	public void Set(int setBuffId)
	{
		// Looks up the buff by id in the balance tables and redraws the label at once, without
		// waiting for the timer.
		_setBuff = BalanceManager.getMonsterParameter().findSetBuff(setBuffId);
		Invalidate();
	}
}
