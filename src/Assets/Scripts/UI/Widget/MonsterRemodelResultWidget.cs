/*
 * Previews the next remodel step for a monster. A clone gets its remodel level raised by one,
 * capped at the maximum for its promotion grade, and is recalculated to compare battle power.
 * Below the cap, the new power is shown in good, bad or white color. At the cap, a max marker
 * appears with a message for either the last promotion grade or the next remodel level and next
 * grade.
 */
using Core;
using UnityEngine;

public class MonsterRemodelResultWidget : MonoBehaviour
{
	public GameObject confirmEffect;
	public GameObject battlePowerInfo;

	public UILabel oldBattlePower;
	public UILabel newBattlePower;
	public UILabel maxRemodelMessage;
	public GameObject battlePointMax;

	/// <summary>
	/// Plays the confirm effect once: every child particle system is set not to loop before it
	/// plays.
	/// </summary>
	public void OnConfirm()
	{
		confirmEffect.SetActive(true);
		var particleSystems = confirmEffect.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem particles in particleSystems)
		{
			particles.loop = false;
			particles.Play();
		}
	}

	public void Set(MonsterInfo info)
	{
		if(info == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		int remodelMax = BalanceManager.getMonsterParameter().getMaxRemodelLevel(info.promotionGrade);

		gameObject.SetActive(true);
		// 새로운 remodelLevel로 battlePower 계산.
		MonsterInfo testMonInfo = (MonsterInfo)info.Clone();
		// e.g. remodel level 3 with a max of 5 previews level 4, while level 5 previews 5 again.
		testMonInfo.remodelLevel = info.remodelLevel < remodelMax ? info.remodelLevel+1 : remodelMax ;
		testMonInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);

		if (info.remodelLevel < remodelMax)
		{
			battlePointMax.SetActive(false);
			battlePowerInfo.SetActive(true);

			int prePower = info.getBattlePower();
			int postPower = testMonInfo.getBattlePower();
			oldBattlePower.text = prePower.ToString();
			Color32 color = Color.white;
			if(postPower > prePower)
			{
				color = ColorPack.GoodResultColor;
			}
			else if (postPower < prePower)
			{
				color = ColorPack.BadResultColor;
			}

			newBattlePower.text = string.Format("[{0}]{1}", ColorPack.ColorToHex(color), testMonInfo.getBattlePower().ToString());
		}
		else
		{
			battlePointMax.SetActive(true);
			battlePowerInfo.SetActive(false);

			if(maxRemodelMessage != null)
			{
				if(info.promotionGrade >= BalanceManager.getMonsterParameter().getMaxPromotionGrade())
				{
					maxRemodelMessage.text = Localizer.LT("code.monsterremodelresultwidget.cs.3");
				}
				else maxRemodelMessage.text
					= string.Format(Localizer.LT("code.monsterremodelresultwidget.cs.4"), 
						info.remodelLevel + 1, 
						PromotionGrade.getGradeText(info.promotionGrade + 1));
			}
		}
	}
}
