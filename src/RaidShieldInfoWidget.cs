/*
 * Shows a detail panel for one raid monster shield. Show copies the shield data and name from a
 * RaidShieldWidget and builds the text from the damage reduction, the weak damage type and the HP.
 * When a positive remaining time is given, it adds a regen line. updateShield keeps the HP line
 * current while a fight runs. It relies on the _info that Show has set.
 */
using UnityEngine;
using System.Collections;
using Core;

public class RaidShieldInfoWidget : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelDesc;
	public Color valueColor;
	//-------------------------------
	private MonsterShield _info;
	//-------------------------------
	public MonsterShield Info
	{
		get { return _info; }
	}
	//-------------------------------
	public void Show(RaidShieldWidget infoWidget, int curHp, long remained = 0)
	{
		gameObject.SetActive(true);

		_info = infoWidget.Info;
		labelName.text = infoWidget.labelName.text;
		var sb = buildBasicDesc();
		sb.Append(buildHp(curHp, _info.hp));
		if (0 < remained)
		{
			sb.AppendLine();
			sb.Append(buildRegenTime(remained));
		}
		labelDesc.text = sb.ToString();
	}
	//-------------------------------
	public IEnumerator updateShield(Combatant monster)
	{
		int curShield = -1;
		while (true)
		{
			var shield = monster.proxy.getShield(_info.getIndex());;
			if (shield.hp != curShield)
			{
				curShield = shield.hp;
				var builder = buildBasicDesc();
				builder.Append(buildHp(curShield, _info.hp));
				labelDesc.text = builder.ToString();
			}
			yield return new WaitForSeconds(1);
		}
	}
	//-------------------------------
	//-------------------------------
	//-------------------------------
	private System.Text.StringBuilder buildBasicDesc()
	{
		var builder = new System.Text.StringBuilder();
		builder.AppendFormat(Localizer.LT("code.raidshieldinfowidget.cs.1"), UIUtil.ColorToHex(valueColor), _info.dmgDecRate);
		builder.AppendFormat(Localizer.LT("code.raidshieldinfowidget.cs.2"), UIUtil.ColorToHex(valueColor), StringResourceManager.localize(string.Format("DamageType_{0}", (DamageEnumType)_info.weakDmgType)));
		return builder;
	}
	//-------------------------------
	private string buildHp(int cur, int max)
	{
		return string.Format(Localizer.LT("code.raidshieldinfowidget.cs.3"), UIUtil.ColorToHex(valueColor), cur, max);
	}
	//-------------------------------
	private string buildRegenTime(long remained)
	{
		return string.Format(Localizer.LT("code.raidshieldinfowidget.cs.4"), UIUtil.ColorToHex(valueColor), TimeUtil.GetRemainTimeString(remained));
	}
}
