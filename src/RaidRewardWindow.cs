/*
 * Pops up a pooled window that shows one raid reward, either gold, crystal, guild coin or guild
 * score. Each Show_ method calls Create, fills and reveals one reward widget, and for the three
 * currencies plays a matching sound. Create takes the object from the global prefab pool, so Reset
 * first hides all four widgets that an earlier use may have left on. Particles start only after
 * the scale-in tween finishes. Close stops them, returns the object to the pool and then runs the
 * stored callback.
 */
using UnityEngine;
using System.Collections;
using Core;

/// <summary>
/// 레이드 보상 보여줌
/// </summary>
public class RaidRewardWindow : MonoBehaviour
{
	public delegate void RaidRewardWindowCloseCallback();

	//--------------------------
	public RewardWidget_Amount goldReward; // 골드 보상
	public UILabel goldRewardTitle; // 골드 보상 타이틀
	public RewardWidget_Amount crystalReward; // 캐시 보상
	public UILabel crystalRewardTitle; // 캐시 보상 타이틀
	public RewardWidget_Amount guildCoinReward; // 길드 코인 보상
	public UILabel guildCoinRewardTitle; // 길드 코인 보상 타이틀
	public RewardWidget_Amount guildScoreReward; // 길드 점수 보상
	public GameObject[] Particles;
	//--------------------------
	private RaidRewardWindowCloseCallback _callback = null;
	//--------------------------
	private static RaidRewardWindow instance;
	//--------------------------
	public static RaidRewardWindow Instance
	{
		get
		{
			return instance;
		}
	}
	//--------------------------
	public static void Show_Gold(string title, int amt, RaidRewardWindowCloseCallback callback)
	{
		RaidRewardWindow window = Create(callback);
		window.goldRewardTitle.text = title;
		window.goldReward.Set(amt);

		window.goldReward.gameObject.SetActive(true);

		// The last argument is half the length of the Reward sound that Create has already
		// started.
		UISoundPack.Instance.PlaySound(UISoundType.CommonGold, false, 0, UISoundPack.Instance.GetLength(UISoundType.Reward) * 0.5f);
	}
	//--------------------------
	public static void Show_Crystal(string title, int amt, RaidRewardWindowCloseCallback callback)
	{
		RaidRewardWindow window = Create(callback);
		window.crystalRewardTitle.text = title;
		window.crystalReward.Set(amt);

		window.crystalReward.gameObject.SetActive(true);

		UISoundPack.Instance.PlaySound(UISoundType.CommonCrystal, false, 0, UISoundPack.Instance.GetLength(UISoundType.Reward) * 0.5f);
	}
	//--------------------------
	public static void Show_GuildCoin(string title, int amt, RaidRewardWindowCloseCallback callback)
	{
		RaidRewardWindow window = Create(callback);
        window.guildCoinRewardTitle.text = title;
		window.guildCoinReward.Set(amt);

        window.guildCoinReward.gameObject.SetActive(true);

		UISoundPack.Instance.PlaySound(UISoundType.CommonGold, false, 0, UISoundPack.Instance.GetLength(UISoundType.Reward) * 0.5f);
	}
	//--------------------------
	public static void Show_GuildScore(int amt, RaidRewardWindowCloseCallback callback)
	{
		RaidRewardWindow window = Create(callback);
		window.guildScoreReward.Set(amt);

		window.guildScoreReward.gameObject.SetActive(true);
	}
	//--------------------------
	private static RaidRewardWindow Create(RaidRewardWindowCloseCallback callback)
	{
		GameObject go = GlobalPrefabPool.Instance.Get("RaidRewardWindow");
		UIUtil.AttachToCamera(go);

		PopUpHelper popup = go.GetComponent<PopUpHelper>();
		if (popup != null)
			popup.Reposition();

		UISoundPack.Instance.PlaySound(UISoundType.Reward);

		RaidRewardWindow window = go.GetComponent<RaidRewardWindow>();
		window.Reset();
		window.StartCoroutine(window.ShowParticle());
		window._callback = callback;
		instance = window;

		return window;
	}
	//--------------------------
	private void Reset()
	{
		goldReward.gameObject.SetActive(false);
		crystalReward.gameObject.SetActive(false);
		guildCoinReward.gameObject.SetActive(false);
		guildScoreReward.gameObject.SetActive(false);
	}
	//--------------------------
	private IEnumerator ShowParticle()
	{
		yield return null;
		TweenScale tween = GetComponent<TweenScale>();
		if (tween != null)
		{
			while (tween.enabled)
				yield return null;
		}

		foreach (GameObject particle in Particles)
		{
			particle.SetActive(true);
			ParticleSystem particleSystem = particle.GetComponent<ParticleSystem>();
			if (particleSystem != null)
				particleSystem.Play();
		}
	}
	//--------------------------
	public void Close()
	{
		foreach (GameObject particle in Particles)
		{
			particle.SetActive(false);
			ParticleSystem particleSystem = particle.GetComponent<ParticleSystem>();
			if (particleSystem != null)
			{
				particleSystem.Stop();
				particleSystem.Clear();
			}
		}

		instance = null;
		GlobalPrefabPool.Instance.Pool(gameObject);

		if (_callback != null)
			_callback();
	}
	//--------------------------
}
