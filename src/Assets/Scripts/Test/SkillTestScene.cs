/*
 * Test harness that spawns two monster units facing each other and plays one configurable skill
 * from the first onto the second. createTestMobUnits builds the units and a speech balloon;
 * onAttack shows a cast message and an optional charge effect, then doAttack picks a melee or
 * projectile path from the attack-type flags. Both paths end in showAreaEffect and showHitEffect.
 * removeEffect destroys each instantiated effect after its own lifetime. The two units and the
 * balloon are held in fields that every step reads, so createTestMobUnits must run before any
 * attack.
 */
using UnityEngine;
using System.Collections;

using Core;
using System.Linq;

using System.Collections.Generic;

public class SkillTestScene : MonoBehaviour
{
	public MonsterRaceType m_raceType1 = MonsterRaceType.GoldImp;
	public Core.MonsterRaceType m_raceType2;
	public AnimationStateType m_attackAnim = AnimationStateType.Attack;
	/// <summary>
	/// Tested as bit flags in doAttack; when several are set, the first match in the order Normal,
	/// Bow, Gun, Magic picks the path.
	/// </summary>
	public AttackType m_attackType = AttackType.Magic;
	public Vector3 m_waitingEffectOffset = new Vector3(0, 0, 0);	
	public GameObject m_hitEffect;
	/// <summary>
	/// Seconds between the cast and the attack; above zero it also plays the cast animation and
	/// shows m_waitingEffect for that long.
	/// </summary>
	public float m_waitingTime;
	public GameObject m_waitingEffect;
	public SkillAreaType m_areaType = SkillAreaType.Circle_S;
	public Vector3 m_areaEffectOffset = new Vector3(0, 0, 0);	
	public GameObject m_areaEffect;
	public float m_areaEffectGap = 2f;
	public float m_circleAreaPerAngle = 45f;

	public Vector3 m_speechBallonOffset = new Vector3(0, 0, 0);
	public SpeechBalloon m_speechBalloon;


	private List<Vector2> m_areaSizeList;

	

	private MonsterInfo m_unit1_mobInfo;
	
	private TestMobUnit m_unit1;
	private TestMobUnit m_unit2;

	// Use this for initialization
	void Start()
	{
		// Index 0 is a zero size; the rest are width/height pairs passed through
		// Coordinate.toClientSize, the last five with zero height.
		m_areaSizeList = new List<Vector2>();
		m_areaSizeList.Add(new Vector2());
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(50), Coordinate.toClientSize(30)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(80), Coordinate.toClientSize(30)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(120), Coordinate.toClientSize(30)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(30), Coordinate.toClientSize(50)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(30), Coordinate.toClientSize(80)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(30), Coordinate.toClientSize(120)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(30), Coordinate.toClientSize(0)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(40), Coordinate.toClientSize(0)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(55), Coordinate.toClientSize(0)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(75), Coordinate.toClientSize(0)));
		m_areaSizeList.Add(new Vector2(Coordinate.toClientSize(100), Coordinate.toClientSize(0)));


		createTestMobUnits();
		
		
	}
	
	/// <summary>
	/// Destroying the previous units first lets a reset replace them instead of stacking new ones.
	/// Both monsters are generated from seed 10 at level 1; unit1 sits at x = -3 turned +90° about
	/// Y and unit2 at x = 3 turned -90°, so they face each other along X.
	/// </summary>
	private void createTestMobUnits()
	{
		if(m_unit1 != null)
		{
			Destroy(m_unit1.gameObject);
		}
		
		if(m_unit2 != null)
		{
			Destroy(m_unit2.gameObject);
		}
		
		m_unit1_mobInfo = Sandbox.generatorMonsterEx(10, (int)m_raceType1, 1, 0);
		
		m_unit1 = TestMobUnit.Create(m_unit1_mobInfo, new Vector3(-3f, 0f, 0f));
		m_unit1.cachedTransform.Rotate(new Vector3(0, 1, 0), 90f);
		m_unit1.name = "unit1";
		

		MonsterInfo m_mobInfo = Sandbox.generatorMonsterEx(10, (int)m_raceType2, 1, 0);
		
		m_unit2 = TestMobUnit.Create(m_mobInfo, new Vector3(3f, 0f, 0f));
		m_unit2.cachedTransform.Rotate(new Vector3(0, 1, 0), -90f);
		m_unit2.name = "unit2";
		
		// The balloon lives under an empty container added to HUDRoot; the container carries
		// UIFollowTarget so the balloon tracks unit1 on screen 0.5 above it, while the balloon
		// itself starts hidden.
		GameObject speechBallonWidget = new GameObject();
		
		NGUITools.AddChildInstance(HUDRoot.Instance, speechBallonWidget);
		GameObject balloonObj = SpeechBalloon.Create(speechBallonWidget, true, false);
		balloonObj.transform.position = Vector3.zero;
		balloonObj.SetActive(false);
		
		m_speechBalloon = balloonObj.GetComponent<SpeechBalloon>();
		
		UIFollowTarget followTarget = speechBallonWidget.AddComponent<UIFollowTarget>();
		followTarget.heightOffset = 0.5f;
		followTarget.zDepth = 00f;
		followTarget.target = m_unit1.transform;
		followTarget.uiCamera = UICamera.mainCamera.camera;
	}



	/// <summary>
	/// The cast animation and waiting effect play only when there is a wait; the attack itself is
	/// always deferred to doAttack.
	/// </summary>
	private void onAttack()
	{
		if(m_waitingTime > 0f)
		{
			m_unit1.appearance.ChangeAnimationState(AnimationStateType.Cast, true);
			showWaitingEffect();
		}

		// The offset is applied to the balloon's local position inside the following container.
		m_speechBalloon.gameObject.transform.localPosition = m_speechBallonOffset;
		m_speechBalloon.ShowCastMessage("화려한 칼놀림");
		StartCoroutine(doAttack());
	}
	
	private IEnumerator doAttack()
	{
		// Waits out the cast time before swapping to the attack animation.
		yield return new WaitForSeconds(m_waitingTime);
		
		m_unit1.appearance.ChangeAnimationState(m_attackAnim, true);

		// Melee shows the area and hit effects at once; ranged types fly a pooled projectile first
		// and show them when it arrives.
		if((m_attackType & AttackType.Normal) != 0)
		{
			showAreaEffect();
			showHitEffect();
		}
		else if((m_attackType & AttackType.Bow) != 0)
		{
			StartCoroutine(fireEffect(BattleResource.KeyType.CategoryProjectileBegin));
		}
		else if((m_attackType & AttackType.Gun) != 0)
		{
			StartCoroutine(fireEffect(BattleResource.KeyType.BulletProjectile));
		}
		else if((m_attackType & AttackType.Magic) != 0)
		{
			StartCoroutine(fireEffect(BattleResource.KeyType.LightningBoltEffect));
		}
		

	}

	private void onReset()
	{
		createTestMobUnits();
	}
	
	/// <summary>
	/// After a 0.5 s delay, a pooled effect becomes a projectile from unit1 to unit2, and waiting
	/// its duration makes the area and hit effects fire as it lands. For the units 6 apart that is
	/// 6 / 30 = 0.2 s.
	/// </summary>
	private IEnumerator fireEffect(BattleResource.KeyType key)
	{
		yield return new WaitForSeconds(0.5f);
		
		GameObject effect = BattleResourcePool.Instance.getAvailableInstance(key);
		TestProjectileEffect projectile = effect.AddComponent<TestProjectileEffect>();
		projectile.Set(m_unit1.cachedTransform.position, m_unit2.cachedTransform.position);
		
		yield return new WaitForSeconds(projectile.duration);
		
		showAreaEffect();
		showHitEffect();

	}



	private void showAreaEffect() 
	{
		if(m_areaEffect == null)
		{
			return;
		}
		
		if(m_areaType == SkillAreaType.None)
		{
			return;
		}



		// Sizes are written as multiples of 1000, e.g. BoxLong_S gives 80000 by 40000; Circle_S
		// sets only a width of 60000, and any other type passes 0 by 0.
		int width = 0;
		int height = 0;

		if(m_areaType == SkillAreaType.BoxLong_S)
		{
			width = 80 * 1000;
			height = 40 * 1000;
		}
		else if(m_areaType == SkillAreaType.BoxWide_S)
		{
			width = 40 * 1000;
			height = 100 * 1000;
		}
		else if(m_areaType == SkillAreaType.Circle_S)
		{
			width = 60 * 1000;
		}



		Vector3 myPos = m_unit1.cachedTransform.position;
		Vector3 targetPos = m_unit2.cachedTransform.position;
	
		// showAreaEffect_internal is passed as the callback that receives a position and an effect
		// name.
		BattleEffectUtil.Show(myPos, targetPos, width, height, "none", showAreaEffect_internal);
	}

	private void showAreaEffect_internal(Vector3 pos, string eftName)
	{
		if(m_areaEffect == null)
		{
			return;
		}
		// Instantiated with no parent, so the localPosition set below is the world position.
		GameObject effect = (GameObject)Instantiate(m_areaEffect, new Vector3(0, 0, 0), new Quaternion());
		effect.transform.localPosition = pos + m_areaEffectOffset;
		// Tilts the effect -90° about X; the waiting and hit effects use the same turn.
		effect.transform.Rotate(new Vector3(270, 0, 0));
		
		// A duration of 0 makes removeEffect read the effect's own lifetime.
		StartCoroutine(removeEffect(effect, 0));
	}

	private void showWaitingEffect()
	{
		if(m_waitingEffect == null)
		{
			return;
		}
		
		GameObject effect = (GameObject)Instantiate(m_waitingEffect, new Vector3(0, 0, 0), new Quaternion());
		effect.transform.localPosition = m_unit1.transform.position + m_waitingEffectOffset;
		effect.transform.Rotate(new Vector3(270, 0, 0));
		
		// Kept alive for exactly the wait, so it disappears as the attack animation starts.
		StartCoroutine(removeEffect(effect, m_waitingTime));
	}
	
	private void showHitEffect()
	{
		if(m_hitEffect == null)
		{
			return;
		}
		
		GameObject effect = (GameObject)Instantiate(m_hitEffect, new Vector3(0, 0, 0), new Quaternion());
		// Placed on unit2 with no offset.
		effect.transform.localPosition = m_unit2.transform.position;
		effect.transform.Rotate(new Vector3(270, 0, 0));
		
		StartCoroutine(removeEffect(effect, 0));
	}
	
	/// <summary>
	/// A duration of 0 means the effect's own length: PoolingEffect.lifeTime when that component
	/// exists, otherwise the duration of the first ParticleSystem found on it or its children. Any
	/// other value is used as given before the instance is destroyed.
	/// </summary>
	private IEnumerator removeEffect(GameObject effect, float dur)
	{
		if(dur == 0f)
		{
			PoolingEffect attr = effect.GetComponent<PoolingEffect>();
			if(attr != null)
			{
				dur = attr.lifeTime;
			}
			else
			{
				ParticleSystem particle = effect.GetComponentInChildren<ParticleSystem>();
				dur = particle.duration;
			}
		}
		yield return new WaitForSeconds(dur);
		
		Destroy(effect);
	}

	// Update is called once per frame
	void Update()
	{	
	}
}
