/*
 * Shows one skill slot: a name label, an icon, and marks for default and locked states. A
 * skillType of -1 means an empty slot, and it records SkillType and SkillLevel as -1. Two
 * coroutines play delayed effects. One restarts a flash particle and tween. The other shows a
 * colored level-change label.
 */
using UnityEngine;
using System.Collections;
using Core;

public class SkillItemWidget : MonoBehaviour
{
	public UILabel LabelName;
	public SkillIconWidget IconWidget;
	public GameObject Empty;
	public GameObject DefaultMark;
	public GameObject LockMark;
	public TweenReset FlashTween;
	public ParticleReset FlashParticle;
	public GameObject lvUpEffect;
	public UILabel lvUpEffectLabel;

	public int SkillType { get; private set; }
	public int SkillLevel { get; private set; }

	
	/// <summary>
	/// Hides the name, icon, default mark and lock mark, shows the Empty object, and stores -1 for
	/// both the type and the level.
	/// </summary>
	public void SetEmpty()
	{
		Empty.SetActive( true );
		
		SkillType = -1;
		SkillLevel = -1;
		
		LabelName.gameObject.SetActive( false );
		IconWidget.gameObject.SetActive( false );
		DefaultMark.SetActive( false );
		LockMark.SetActive( false );

		if (lvUpEffect != null) {
			lvUpEffect.SetActive( false );
		}
	}
	
	public void Set( int skillType, int skillLevel, bool isLocked, bool isDefault )
	{
		// -1 is the empty-slot sentinel that SetEmpty also writes back.
		if( skillType == -1 ) 
		{
			SetEmpty();
			return;
		}

		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo( skillType );
		
		SkillType = skillType;
		SkillLevel = skillLevel;
		
		Empty.SetActive( false );	
		DefaultMark.SetActive( isDefault);
		// IconWidget.Set reactivates the icon object that SetEmpty hides.
		IconWidget.Set( SkillType );
		
		LabelName.gameObject.SetActive( true );
		LockMark.SetActive(isLocked);
		// Unlocked skills show "LV.{level} {name}". Locked skills show only the name.
		if (!isLocked)
		{
			LabelName.text = string.Format("LV.{0} {1}",
			                                       SkillLevel,
			                                       SkillDescTool.buildName( SkillType ));
		}
		else
		{
			LabelName.text = SkillDescTool.buildName( SkillType );
		}

		// Any level-up effect still showing from an earlier call is hidden whenever the slot is
		// set again.
		if (lvUpEffect != null) {
			lvUpEffect.SetActive( false );
		}
	}

	public void SetLock(bool isLocked)
	{
		LockMark.SetActive(isLocked);
	}

	public void PlayFlashEffect(float delay = 0f)
	{
		StartCoroutine( PlayFlashEffect_Internal( delay ));
	}

	IEnumerator PlayFlashEffect_Internal( float delay )
	{
		yield return new WaitForSeconds( delay );

		FlashParticle.Reset();
		FlashTween.Reset();
	}

	public void PlayLevelUpEffect(int delta, float delay = 0f)
	{
		if (lvUpEffect == null) {
			return;
		}

		// The effect is switched off now and turned back on only after the delay, so it
		// reactivates instead of staying visible.
		lvUpEffect.SetActive(false);

		StartCoroutine(PlayLevelUpEffect_Internal(delta, delay));
	}

	IEnumerator PlayLevelUpEffect_Internal( int delta, float delay )
	{
		yield return new WaitForSeconds( delay );

		string txt = string.Empty;
		string colorhex = string.Empty;
		// A positive delta shows "LV +delta" in the good-result color. For example, delta 2 gives
		// "LV +2". Zero or a negative delta shows a localized text in the bad-result color.
		if (delta > 0) {
			txt = string.Format("LV +{0}", delta);
			colorhex = ColorPack.GoodResultColorHex;
		} else {
			txt = Localizer.LT("code.skillitemwidget.cs.1");
			colorhex = ColorPack.BadResultColorHex;
		}
		// NGUI color markup: the text is wrapped as [hex]text[-].
		lvUpEffectLabel.text = string.Format("[{0}]{1}[-]", colorhex, txt);		
		lvUpEffect.SetActive(true);
	}
}
