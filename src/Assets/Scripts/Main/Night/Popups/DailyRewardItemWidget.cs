/*
 * Fills one daily-reward cell: it writes the day number, picks a single reward icon and caption
 * from the reward fields, and switches on the "today" and "already received" effects.
 * PlayStampAnimation is the live counterpart of the received state. It starts a coroutine that
 * hides the today effect, plays a sound and the received effect, and waits until that effect's
 * particles finish. It then invokes the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using UnityEngine;
using Vectrosity;

public class DailyRewardItemWidget : MonoBehaviour 
{
	public UILabel labelDay;
	public UILabel labelName;
	public GameObject[] iconRewards;
	public GameObject effectToday;
	public GameObject effectGet;
	
	public DailyRewardItemWidget() {
	}

	public void Set(Core.DailyRewardInfo info, bool today, bool get) {
		if(labelDay != null) {
			labelDay.text = info.day.ToString();
		}
		
		if(labelName != null) {
			// The defaults stand when no reward field matches: icon slot 0 and an empty caption.
			int index = 0;
			string name = string.Empty;
			
			// select icon index for reward
			if (info.reward.energy > 0) 	{
				index = 0;
				name = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.1"), info.reward.energy);
			}
			
			if (info.reward.fastPlay > 0) {
				index = 9;
				name = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.3"), info.reward.fastPlay);
			}
			
			if (info.reward.gold > 0) 		{
				index = 2;
				name = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.4"), info.reward.gold);
			}
			
			if (info.reward.crystal > 0) 	{
				index = 3;
				name = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.5"), info.reward.crystal);
			}
			
			
			if (info.reward.honorPoint > 0) 	{
				index = 4;
				name = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.6"), info.reward.honorPoint);
			}
			
			// The checks run in sequence and each match overwrites index and name, so the last
			// matching field wins; e.g. gold 100 with itemType 5 shows the item icon and item
			// name, not gold.
			if (info.reward.itemType != -1) {
				if (ItemTypeUtil.isTreasure(info.reward.itemType)) {
					index = 6;
				} else {
					index = 5;
				}
				name = ItemDescTool.BuildName(info.reward.itemType, 0);
			}
			
			if (info.reward.monsterGrade != -1) {
				// Grades 0 and 1 share icon 7 and higher grades use icon 8; the caption shows
				// grade + 1, so grade 2 reads as 3.
				if (info.reward.monsterGrade <= 1) {
					index = 7;
				} else {
					index = 8;
				}
				name = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.7"), info.reward.monsterGrade + 1);
			}
			
			labelName.text = name;
			
			// iconRewards needs at least 10 entries because index can reach 9; a null slot simply
			// shows no icon.
			if (iconRewards[index] != null) {
				iconRewards[index].SetActive(true);
			}
		}
		
		// Set only ever activates objects and never deactivates them, so calling it twice on one
		// widget leaves earlier icons and effects visible.
		if (effectToday != null && today) {
			effectToday.SetActive(true);
		}

		if (effectGet != null && get) {
			effectGet.SetActive(true);
			// show effect without animation
			TweenScale ts = effectGet.GetComponent<TweenScale>();
			if (ts != null) {
				// A zero duration makes the tween jump straight to its target scale ts.to.
				TweenScale.Begin(effectGet, 0.0f, ts.to);
			}

			// Passing true includes inactive children; stopping every particle system leaves a
			// past day's stamp visible without replaying its burst.
			ParticleSystem[] particles = effectGet.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem particle in particles) {
				particle.Stop();
			}
		}
	}

	public delegate void PlayStampAnimationCallback();

	public void PlayStampAnimation(PlayStampAnimationCallback callback) {
		StartCoroutine(PlayStampAnimationCoroutine(callback));
	}

	IEnumerator PlayStampAnimationCoroutine(PlayStampAnimationCallback callback) {
	
		if (effectToday != null) {
			effectToday.SetActive(false);
		}
		if (effectGet != null) {
			UISoundPack.Instance.PlaySound(UISoundType.DailyReward);
			effectGet.SetActive(true);

			yield return null; // wait next frame

			// Polling begins one frame after activation, so the newly enabled particle systems
			// have had a frame to start; the loop then yields each frame until none reports
			// IsAlive.
			ParticleSystem[] particleSystems = effectGet.GetComponentsInChildren<ParticleSystem> (true);
			while (true) {
				bool stillAlive = false;
				foreach (var particleSystem in particleSystems) {
					if (particleSystem.IsAlive()) {
						stillAlive = true;
						break;
					}
				}

				if (stillAlive) {
					yield return null;
				} else {
					break;
				}
			}
		}

		// With no effectGet the callback runs at once; callback must be non-null.
		callback();
	}

}
