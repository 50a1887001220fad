/*
 * Lists the active timed boost items for gold, monster experience and monster drops, each with its
 * rate and remaining time. The list is recomputed on Awake and every frame from
 * Session.Instance.teamInfo. Visible entries are packed into the anchors positions in a fixed
 * order. Checking an entry's checkbox calls OnChange, which opens a description of that boost.
 * CloseDesc hides the description and unchecks all three.
 */
using UnityEngine;
using Core;
using System;
using System.Text;

public class Use2XItemWidget : MonoBehaviour
{
	[Serializable]
	public class ItemConfig
	{
		public GameObject root;
		public UILabel labelName;
		public UILabel labelRemainedTime;
	}

	public ItemConfig fastGold;
	public ItemConfig fastMExp;
	public ItemConfig fastMDrop;
	public GameObject[] anchors;

	public GameObject descWidget;
	public UILabel labelDesc;
	
	void Awake ()
	{
		InvalidateRemainedTime();
	}

	void OnEnable()
	{
		// Every enable starts with the description closed and no entry checked.
		CloseDesc();
	}

	void Update ()
	{
		// Remaining times are rebuilt every frame, so the countdown text stays current.
		InvalidateRemainedTime();
	}

	void InvalidateRemainedTime()
	{
		long curTime = TimeUtil.GetCurrentServerTick();
		
		// Visible entries take anchors in the order gold, exp, drop. With gold expired and the
		// other two active, exp goes to anchors[0] and drop to anchors[1]. anchors needs one slot
		// per boost that can be active at once.
		int count = 0;
		
		long fastGoldExpireTime = Session.Instance.teamInfo.fastGoldExpireTime;
		// An entry hides only once its expire tick is below the current server tick. An equal tick
		// still shows it.
		if (fastGoldExpireTime < curTime) {
			fastGold.root.SetActive(false);
		} else {
			fastGold.root.SetActive(true);
			fastGold.labelName.text = string.Format(Localizer.LT("code.use2xitemwidget.cs.1"), Util.GetMultiplierString( Session.Instance.teamInfo.fastGoldRate ));
			// Remaining time is the tick difference passed to TimeUtil.GetRemainTimeString,
			// followed by a shared localized suffix.
			fastGold.labelRemainedTime.text = TimeUtil.GetRemainTimeString(fastGoldExpireTime - curTime, false) + Localizer.LT("code.use2xitemwidget.cs.2");
			fastGold.root.transform.localPosition = anchors[count++].transform.localPosition;
		}
		
		long fastMExpExpireTime = Session.Instance.teamInfo.fastMExpExpireTime;
		if (fastMExpExpireTime < curTime) {
			fastMExp.root.SetActive(false);
		} else {
			fastMExp.root.SetActive(true);
			fastMExp.labelName.text = string.Format(Localizer.LT("code.use2xitemwidget.cs.3"), Util.GetMultiplierString( Session.Instance.teamInfo.fastMExpRate ));
			fastMExp.labelRemainedTime.text = TimeUtil.GetRemainTimeString(fastMExpExpireTime - curTime, false) + Localizer.LT("code.use2xitemwidget.cs.2");
			fastMExp.root.transform.localPosition = anchors[count++].transform.localPosition;
		}
		
		long fastMDropExpireTime = Session.Instance.teamInfo.fastMDropExpireTime;
		if (fastMDropExpireTime < curTime) {
			fastMDrop.root.SetActive(false);
		} else {
			fastMDrop.root.SetActive(true);
			fastMDrop.labelName.text = string.Format(Localizer.LT("code.use2xitemwidget.cs.5"), Util.GetMultiplierString( Session.Instance.teamInfo.fastMDropRate ));
			fastMDrop.labelRemainedTime.text = TimeUtil.GetRemainTimeString(fastMDropExpireTime - curTime, false) + Localizer.LT("code.use2xitemwidget.cs.2");
			fastMDrop.root.transform.localPosition = anchors[count++].transform.localPosition;
		}
	}

	/// <summary>
	/// The first checked entry in the order gold, exp, drop decides the description. If none is
	/// checked, the panel closes.
	/// </summary>
	void OnChange()
	{
		if ( fastGold.root.GetComponent<UICheckbox>().isChecked )
		{
			descWidget.SetActive(true);
			labelDesc.text = BuildDesc(0, Session.Instance.teamInfo.fastGoldRate, Session.Instance.teamInfo.fastGoldType);
		}
		else if ( fastMExp.root.GetComponent<UICheckbox>().isChecked )
		{
			descWidget.SetActive(true);
			labelDesc.text = BuildDesc(1, Session.Instance.teamInfo.fastMExpRate, Session.Instance.teamInfo.fastMExpType);
		}
		else if ( fastMDrop.root.GetComponent<UICheckbox>().isChecked )
		{
			descWidget.SetActive(true);
			labelDesc.text = BuildDesc(2, Session.Instance.teamInfo.fastMDropRate, Session.Instance.teamInfo.fastMDropType);
		}
		else
		{
			CloseDesc();
		}
	}

	/// <summary>
	/// The effect index 0, 1 or 2 picks the header line, and any other value gets no header. The
	/// text follows with a blank line, a label, the comma-separated types from the type flags,
	/// another blank line and a red notice.
	/// </summary>
	string BuildDesc(int effect, int rate, int type)
	{
		StringBuilder sb = new StringBuilder ();
		if (effect == 0) {
			sb.Append(Localizer.LT("code.use2xitemwidget.cs.7"));
		} else if (effect == 1) {
			sb.Append(Localizer.LT("code.use2xitemwidget.cs.8"));
		} else if (effect == 2) {
			sb.Append(Localizer.LT("code.use2xitemwidget.cs.9"));
		}
		sb.AppendLine ();
		sb.AppendLine ();

		sb.Append (Localizer.LT("code.use2xitemwidget.cs.10"));
		sb.AppendLine ();
		sb.Append (FastItemTypeFlag.CommaSeperatedString(type, false));
		sb.AppendLine ();
		sb.AppendLine ();

		// NGUI color markup: [FF0000] starts red text and [-] ends it.
		sb.Append ("[FF0000]");
		sb.Append ("- 모험 이벤트 효과와 중복 적용 되지 않습니다.");
		sb.Append ("[-]");
		return sb.ToString();
	}

	void CloseDesc()
	{
		descWidget.SetActive(false);
		fastGold.root.GetComponent<UICheckbox>().isChecked = false;
		fastMExp.root.GetComponent<UICheckbox>().isChecked = false;
		fastMDrop.root.GetComponent<UICheckbox>().isChecked = false;
	}
}
