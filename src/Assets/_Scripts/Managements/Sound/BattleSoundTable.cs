/*
 * Plays battle sound effects and creature voices from clip groups assigned in the inspector,
 * reached through a lazily loaded singleton that survives scene loads. Each Play entry point maps
 * a combat event, element, role, target material or race to one SoundGroup or VoicePack. Effect
 * sounds then go through the shared Play path, while voices hand a random clip straight to
 * SoundPlayer. Play starts the Play_Internal coroutine, which holds a slot in currentPlayCount for
 * the clip's length, so CheckPriority can cap overlapping clips of each priority against
 * maxPlayCount. Explosion sounds borrow positioned AudioSources from a pool and return them when
 * their clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;

public class BattleSoundTable : MonoBehaviour
{
	#region Static Instance Member

	/// <summary>
	/// Cached singleton; stays null until the first Instance read.
	/// </summary>
	private static BattleSoundTable _instance;
	/// <summary>
	/// On first access, loads the object at the path Sound/BattleSoundTable through ResourceManager
	/// and keeps its BattleSoundTable component, so every inspector field below comes from that
	/// loaded object. Later reads return the cached reference.
	/// </summary>
	public static BattleSoundTable Instance {
		get {
			if (_instance != null) {
				return _instance;
			}
			_instance = ResourceManager.LoadByPath("Sound/BattleSoundTable").GetComponent<BattleSoundTable>();
			_instance.name = "BattleSoundTable";
			return _instance;
		}
	}

	#endregion

	#region Inspector Field

	//hit impact
	public BattleSoundTable.SoundGroup impactCritical;
	/// <summary>
	/// Impact groups; PlayImpactSound chooses among them in this order: element, then attacker
	/// role, then target material.
	/// </summary>
	public BattleSoundTable.SoundGroup impactMiss;
	public BattleSoundTable.SoundGroup impactArrow;
	public BattleSoundTable.SoundGroup impactMagic;
	public BattleSoundTable.SoundGroup impactBone;
	public BattleSoundTable.SoundGroup impactFlesh;
	public BattleSoundTable.SoundGroup impactHeavyFlesh;
	public BattleSoundTable.SoundGroup impactMetal;
	public BattleSoundTable.SoundGroup impactWood;
	public BattleSoundTable.SoundGroup impactCloth;
	public BattleSoundTable.SoundGroup impactStone;
	public BattleSoundTable.SoundGroup impactWeakDamage;
	public BattleSoundTable.SoundGroup impactBullet;
	public BattleSoundTable.SoundGroup impactStun;
	public BattleSoundTable.SoundGroup impactOneshotOneKill;
	
	//cast and impact
	public BattleSoundTable.SoundGroup castCommon;
	
	public BattleSoundTable.SoundGroup castHeal;
	public BattleSoundTable.SoundGroup impactHeal;
	
	/// <summary>
	/// Each element has cast, shot, impact and zone-impact groups. They are chosen by
	/// PlaySkillCastSound, PlayProjectileShotSound, PlayImpactSound and PlayExplosionSound
	/// respectively.
	/// </summary>
	public BattleSoundTable.SoundGroup castFireMagic;
	public BattleSoundTable.SoundGroup impactFireMagic;
	public BattleSoundTable.SoundGroup shotFireMagic;
	public BattleSoundTable.SoundGroup zoneImpactFireMagic;
	
	public BattleSoundTable.SoundGroup castLightningMagic;	
	public BattleSoundTable.SoundGroup impactLightningMagic;	
	public BattleSoundTable.SoundGroup shotLightningMagic;	
	public BattleSoundTable.SoundGroup zoneImpactLightningMagic;
	
	public BattleSoundTable.SoundGroup castIceMagic;
	public BattleSoundTable.SoundGroup shotIceMagic;
	public BattleSoundTable.SoundGroup impactIceMagic;
	public BattleSoundTable.SoundGroup zoneImpactIceMagic;
	public BattleSoundTable.SoundGroup freeze;
	
	public BattleSoundTable.SoundGroup castPoisonMagic;
	public BattleSoundTable.SoundGroup shotPoisonMagic;
	public BattleSoundTable.SoundGroup impactPoisonMagic;
	public BattleSoundTable.SoundGroup poisoning;
	public BattleSoundTable.SoundGroup zoneImpactPoisonMagic;
	
	public BattleSoundTable.SoundGroup castHolyMagic;
	public BattleSoundTable.SoundGroup shotHolyMagic;
	public BattleSoundTable.SoundGroup impactHolyMagic;
	public BattleSoundTable.SoundGroup zoneImpactHolyMagic;	
	
	public BattleSoundTable.SoundGroup castDarkMagic;	
	public BattleSoundTable.SoundGroup shotDarkMagic;	
	public BattleSoundTable.SoundGroup impactDarkMagic;
	public BattleSoundTable.SoundGroup zoneImpactDarkMagic;
	
	//Monster 사운드
	public BattleSoundTable.SoundGroup impactPunch;
	/// <summary>
	/// Attack swings keyed by monster role in PlaySwishSound; several roles can share one group.
	/// </summary>
	public BattleSoundTable.SoundGroup swishArcher;
	public BattleSoundTable.SoundGroup swishAssassin;
	public BattleSoundTable.SoundGroup swishDefender;
	public BattleSoundTable.SoundGroup swishWarrior;
	public BattleSoundTable.SoundGroup swishSniper;
	public BattleSoundTable.SoundGroup swishWizard;
	public BattleSoundTable.SoundGroup swishFighter;
	
	public BattleSoundTable.SoundGroup wildMonsterDie;
	public BattleSoundTable.SoundGroup tombstone;
	public BattleSoundTable.SoundGroup newType;
	public BattleSoundTable.SoundGroup spawn;

	public AudioClip lastHit;

	//voice
	public BattleSoundTable.VoicePack voiceGoblin;
	public BattleSoundTable.VoicePack voiceYeti;
	public BattleSoundTable.VoicePack voiceWoodman;
	public BattleSoundTable.VoicePack voiceWolf;
	public BattleSoundTable.VoicePack voiceSkeleton;
	public BattleSoundTable.VoicePack voicePenguin;
	public BattleSoundTable.VoicePack voiceOgre;
	public BattleSoundTable.VoicePack voiceNymph;
	public BattleSoundTable.VoicePack voiceMullock;
	public BattleSoundTable.VoicePack voiceMaskTribe;
	public BattleSoundTable.VoicePack voiceLizardman;
	public BattleSoundTable.VoicePack voiceLion;
	public BattleSoundTable.VoicePack voiceCat;
	public BattleSoundTable.VoicePack voiceGiraffe;
	public BattleSoundTable.VoicePack voiceMonkey;
	public BattleSoundTable.VoicePack voiceElFemale;
	public BattleSoundTable.VoicePack voiceElMale;
	public BattleSoundTable.VoicePack voiceTurtle;
	public BattleSoundTable.VoicePack voicePanda;
	public BattleSoundTable.VoicePack voiceMinotaur;
	public BattleSoundTable.VoicePack voiceVineFemale;
	public BattleSoundTable.VoicePack voiceVineMale;
	public BattleSoundTable.VoicePack voiceFennecFox;
	public BattleSoundTable.VoicePack voiceClbe;
	public BattleSoundTable.VoicePack voiceLive;
	public BattleSoundTable.VoicePack voiceCrusader;
	public BattleSoundTable.VoicePack voicePig;			
	
	public BattleSoundTable.VoicePack voiceAlkro;
	public BattleSoundTable.VoicePack voiceBoar;
	public BattleSoundTable.VoicePack voiceCrflower;
	public BattleSoundTable.VoicePack voiceMalabu;
	public BattleSoundTable.VoicePack voiceBigBrotherMalabu;
	public BattleSoundTable.VoicePack voiceBunkenFly;
	public BattleSoundTable.VoicePack voiceSpirit;
	public BattleSoundTable.VoicePack voiceCutmill;
	public BattleSoundTable.VoicePack voiceGurkha;
	public BattleSoundTable.VoicePack voiceLucho;
	public BattleSoundTable.VoicePack voiceMula;
	public BattleSoundTable.VoicePack voiceNakWyvern;
	public BattleSoundTable.VoicePack voiceSalamander;
	public BattleSoundTable.VoicePack voiceSan;
	public BattleSoundTable.VoicePack voiceSkeller;
	public BattleSoundTable.VoicePack voiceWildMonkey;
	public BattleSoundTable.VoicePack voiceJuraki;
	public BattleSoundTable.VoicePack voiceKingVine;
	public BattleSoundTable.VoicePack voiceDevilOgre;
	public BattleSoundTable.VoicePack voiceDevilCow;
	public BattleSoundTable.VoicePack voiceGremlin;
	public BattleSoundTable.VoicePack voiceOwl;
	public BattleSoundTable.VoicePack voiceSlime;
	public BattleSoundTable.VoicePack voiceQueenSlime;
	public BattleSoundTable.VoicePack voiceBurtren;
	public BattleSoundTable.VoicePack voiceGolem;

	/// <summary>
	/// Per-voice-type chances in percent, read by every voice method that rolls before playing.
	/// </summary>
	public BattleSoundTable.VoicePlayConfig voicePlayConfig;
	
	/// <summary>
	/// Upper limit of simultaneously playing clips per priority, indexed by (int)SoundPriority; the
	/// array size comes from the Max sentinel, which gives one slot each for High, Medium and Low.
	/// </summary>
	public int[] maxPlayCount = new int[(int)SoundPriority.Max];
	/// <summary>
	/// Live count of clips per priority. Play_Internal raises it at start and lowers it after
	/// clip.length seconds, so it only balances if every coroutine runs to completion.
	/// </summary>
	public int[] currentPlayCount = new int[(int)SoundPriority.Max];
	
	// multi sound source for explosion
	private Stack<AudioSource> _explosionSoundSource = new Stack<AudioSource>();
	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Gives the table's own object an AudioSource when it starts.
	/// </summary>
	void Start ()
	{
		gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Keeps the table, with its counters and pooled explosion sources, alive across scene loads.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	#endregion
	
	/// <summary>
	/// Returns immediately. A call made through Instance still runs the getter, so the table gets
	/// loaded.
	/// </summary>
	public void DoNothing() { return; }
	
	#region Play
		
	/// <summary>
	/// Plays the projectile-launch sound for an element on the attacker's audio source. Values of
	/// damageType that match no element leave group null and return false without playing anything.
	/// </summary>
	public bool PlayProjectileShotSound(Combatant attacker, int damageType)
	{
		SoundGroup group = null;
        switch (damageType)
		{
		case ActiveSkillMarkTableInfo.Element.Fire:
			group = shotFireMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Lightning:
			group = shotLightningMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Ice:
			group = shotIceMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Holy:
			group = shotHolyMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Dark:
			group = shotDarkMagic;
			break;			
		case ActiveSkillMarkTableInfo.Element.Poison:
			group = shotPoisonMagic;
			break;
		}
		
		// The early priority check skips starting a coroutine when that priority is already at its
		// limit.
		if (group != null && CheckPriority(group.priority))
		{
			return Play(group, attacker.audio);
		}	
			
		return false;
	}
	
	public bool PlayImpactHeal(Combatant target)
	{
		if (impactHeal != null && CheckPriority(impactHeal.priority))
		{
			return Play(impactHeal, target.audio);
		}
		
		return false;
	}

	/// <summary>
	/// Picks one impact group for a hit on the target and plays it at the target. A Fighter landing
	/// a physical hit also gets an extra punch sound first, and that extra result does not affect
	/// the return value.
	/// </summary>
	public bool PlayImpactSound(Combatant target, Combatant attacker, int damageType)
	{
		// damageType is compared here against DamageType.Physical and below against Element
		// constants, so one int carries either kind of value.
		if ((MonsterRoleType)attacker.monsterInfo.roleType == MonsterRoleType.Fighter && damageType == ActiveSkillMarkTableInfo.DamageType.Physical)
		{
			if (impactPunch != null && CheckPriority(impactPunch.priority))
				Play(impactPunch, target.audio);
		}
	
		SoundGroup group = null;
		switch (damageType)
		{
		case ActiveSkillMarkTableInfo.Element.Fire:
			group = impactFireMagic;		
			break;
		case ActiveSkillMarkTableInfo.Element.Ice:
			group = impactIceMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Lightning:
			group = impactLightningMagic;
			break;	
		case ActiveSkillMarkTableInfo.Element.Poison:
			group = impactPoisonMagic;
			break;			
		case ActiveSkillMarkTableInfo.Element.Holy:
			group = impactHolyMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Dark:
			group = impactDarkMagic;
			break;			
		}
		
		// Falls back to a role-based impact only when no element matched. For example, a Sniper's
		// non-elemental hit on a Metal target gives impactBullet, not impactMetal.
		if (group == null && attacker.monsterInfo != null)
		{
			switch ((MonsterRoleType)attacker.monsterInfo.roleType)
			{
			case MonsterRoleType.Sniper:
				group = impactBullet;
				break;
			case MonsterRoleType.Archer:
			case MonsterRoleType.NewArcher:
				group = impactArrow;
				break;
			}
		}
		
		// Last fallback is the target's surface material. If none of the listed materials matches,
		// group stays null and the method returns false.
		if (group == null && target.modelInfo != null)
		{
			switch (target.modelInfo.Material)
			{
			case ModelInfo.MaterialType.Bone:
				group = impactBone;
				break;
			case ModelInfo.MaterialType.Flesh:
				group = impactFlesh;
				break;		
			case ModelInfo.MaterialType.HeavyFlesh:
				group = impactHeavyFlesh;
				break;
			case ModelInfo.MaterialType.Metal:
				group = impactMetal;
				break;
			case ModelInfo.MaterialType.Wood:
				group = impactWood;
				break;
			case ModelInfo.MaterialType.Cloth:
				group = impactCloth;
				break;
			case ModelInfo.MaterialType.Stone:
				group = impactStone;
				break;
			}
		}
		
		if (group != null && CheckPriority(group.priority))
		{
			return Play(group, target.audio);
		}
		
		return false;
	}

	/// <summary>
	/// Maps the combatant's role to a swing sound and plays it on that combatant. Roles not listed
	/// produce no sound and return false.
	/// </summary>
	public bool PlaySwishSound(Combatant combatant)
	{
		SoundGroup swish = null;

		switch ((MonsterRoleType)combatant.monsterInfo.roleType)
		{
		case MonsterRoleType.Warrior:
		case MonsterRoleType.StickMan:
		case MonsterRoleType.SwordMan:
		case MonsterRoleType.NewWarrior:
		case MonsterRoleType.BigSwordMan:
		case MonsterRoleType.ShortSwordMan:
		case MonsterRoleType.NewSwordMan:
			swish = swishWarrior;
			break;
		case MonsterRoleType.Defender:
		case MonsterRoleType.NewDefender:
			swish = swishDefender;
			break;
		case MonsterRoleType.Archer:
		case MonsterRoleType.NewArcher:
			swish = swishArcher;
			break;
		case MonsterRoleType.Sniper:
			swish = swishSniper;
			break;
		case MonsterRoleType.Assassin:
			swish = swishAssassin;
			break;
		case MonsterRoleType.Wizard:
		case MonsterRoleType.WizardImp:
		case MonsterRoleType.WhipMan:
			swish = swishWizard;
			break;
		case MonsterRoleType.Fighter:
			swish = swishFighter;
			break;
		}		
		
		if (swish != null && CheckPriority(swish.priority))
		{
			return Play(swish, combatant.audio);
		}
		return false;
	}

	/// <summary>
	/// Null combatant returns false. Otherwise the &amp;&amp; short-circuit skips Play when
	/// impactCritical's priority is full, and the result is true only if a clip was started. The
	/// single-group methods below follow the same pattern.
	/// </summary>
	public bool PlayCriticalSound(Combatant combatant)
	{
		if (combatant == null)
			return false;
		
		return (CheckPriority(impactCritical.priority) && Play(impactCritical, combatant.audio));
	}

	public bool PlayOneShotOneKillSound(Combatant combatant)
	{
		if (combatant == null)
			return false;

		return (CheckPriority(impactOneshotOneKill.priority) && Play(impactOneshotOneKill, combatant.audio));
	}

	public bool PlayStunSound(Combatant combatant)
	{
		if (combatant == null)
			return false;

		return (CheckPriority(impactStun.priority) && Play(impactStun, combatant.audio));
	}

	public bool PlayMissSound(Combatant combatant)
	{
		if (combatant == null)
			return false;

		return (CheckPriority(impactMiss.priority) && Play(impactMiss, combatant.audio));
	}
	
	/// <summary>
	/// Chooses a cast sound from the skill's mark flags and element, falling back to castCommon.
	/// </summary>
	public bool PlaySkillCastSound(Combatant combatant, int skillMarkType, int damageType)
	{
		if (combatant == null)
			return false;

		SoundGroup group = null;
		
		// The healing flag is tested first, so a skill flagged both healing and damage gets
		// castHeal.
		if (Global.isFlagSet(skillMarkType, ActiveSkillMarkTableInfo.SkillMarkType.EffectMark_HealingLine))
		{
			group = castHeal;
		} else if (Global.isFlagSet(skillMarkType, ActiveSkillMarkTableInfo.SkillMarkType.EffectMark_DamageLine))
		{			
			switch (damageType)
			{
			case ActiveSkillMarkTableInfo.Element.Fire:
				group = castFireMagic;
				break;
			case ActiveSkillMarkTableInfo.Element.Lightning:
				group = castLightningMagic;
				break;
			case ActiveSkillMarkTableInfo.Element.Dark:
				group = castDarkMagic;
				break;
			case ActiveSkillMarkTableInfo.Element.Holy:
				group = castHolyMagic;
				break;
			case ActiveSkillMarkTableInfo.Element.Ice:
				group = castIceMagic;
				break;
			case ActiveSkillMarkTableInfo.Element.Poison:
				group = castPoisonMagic;
				break;
			}
		}
		// Covers damage lines with an unmatched element and skills with neither flag. After this,
		// group can be null only if castCommon itself is unassigned.
		if (group == null)
			group = castCommon;

		if (group != null)
		{
			return (CheckPriority(group.priority) && Play(group, combatant.audio));
		}
		
		return false;
	}

	public bool PlayWeakDamageSound(Combatant combatant)
	{
		if (combatant == null)
			return false;

		return (CheckPriority(impactWeakDamage.priority) && Play(impactWeakDamage, combatant.audio));
	}

	public bool PlayWildMonsterDie(Combatant combatant)
	{
		if (combatant == null)
			return false;

		return (CheckPriority(wildMonsterDie.priority) && Play(wildMonsterDie, combatant.audio));
	}

	public bool PlayPoisoningSound(Combatant combatant)
	{
		if (combatant == null)
			return false;
		
		return (CheckPriority(poisoning.priority) && Play(poisoning, combatant.audio));
	}
	
	public bool PlayFreezeSound(Combatant combatant)
	{
		if (combatant == null)
			return false;
		
		return (CheckPriority(freeze.priority) && Play(freeze, combatant.audio));
	}
	
	/// <summary>
	/// Reuses impactIceMagic, so frozen and ice-impact sounds share that group's clips and priority
	/// slot.
	/// </summary>
	public bool PlayFrozenSound(Combatant combatant)
	{
		if (combatant == null)
			return false;
		
		return (CheckPriority(impactIceMagic.priority) && Play(impactIceMagic, combatant.audio));
	}

	public bool PlaySpawnSound(Combatant combatant)
	{
		if(combatant == null)
			return false;

		return (CheckPriority(spawn.priority) && Play(spawn, combatant.audio));
	}
	#endregion

	#region Play Voice

	/// <summary>
	/// Random.Range(0, 100) yields 0 to 99, so values 0 to 50 (51 of 100) play a forced attack
	/// voice. The other 49 play an appear voice with no delay.
	/// </summary>
	public void PlayRandomVoice(int raceType, AudioSource source)
	{
		int rand = Random.Range(0, 100);
		if (rand <= 50)
		{
			PlayAttackVoice(raceType, source, true);
		}
		else
		{
			PlayAppearVoice(raceType, source, 0.0f);
		}
	}

	/// <summary>
	/// Voices skip CheckPriority and currentPlayCount entirely; they are limited only by the
	/// probability roll. Success means SoundPlayer.PlaySfx returned a non-null value.
	/// </summary>
	public bool PlayAttackVoice(int raceType, AudioSource source, bool force = false)
	{
		// The clip plays when the roll is at most the configured chance. With attackProb 30, rolls
		// 0 to 30 pass, which is 31 of 100. force bypasses the roll but none of the checks after
		// it.
		if(Random.Range(0, 100) > voicePlayConfig.GetProb(VoiceType.Attack))
			if (!force)
				return false;

		// A null pack (race unmatched) or an empty clip array ends the call with false before any
		// index is drawn.
		VoicePack pack = GetVoicePack(raceType);
		if (pack == null)
			return false;
	
		if (pack.attack.Length <= 0)
			return false;

		int index = Random.Range(0, pack.attack.Length);
		AudioClip clip = pack.attack[index];
		return SoundPlayer.Instance.PlaySfx(clip, source) != null;
	}

	/// <summary>
	/// Die voices have no force option. With dieProb 90, 91 of 100 rolls pass, and during a
	/// Survival battle the halved 45 lets 46 pass.
	/// </summary>
	public bool PlayDieVoice(Combatant combatant)
	{
		if(combatant == null)
			return false;

		if(Random.Range(0, 100) > voicePlayConfig.GetProb(VoiceType.Die))
			return false;

		VoicePack pack = GetVoicePack(combatant.monsterInfo.raceType);
		if(pack == null)
			return false;
		
		if(pack.die.Length <= 0)
			return false;

		int index = Random.Range(0, pack.die.Length);
		AudioClip clip = pack.die[index];
		return SoundPlayer.Instance.PlaySfx(clip, combatant.audio) != null;
	}

	public bool PlayDamageVoice(Combatant combatant, bool force = false)
	{
		if (combatant == null)
		{
			return false;
		}

		if (Random.Range(0, 100) > voicePlayConfig.GetProb(VoiceType.Damage))
		{
			if (!force)
				return false;
		}

		VoicePack pack = GetVoicePack(combatant.monsterInfo.raceType);
		if (pack == null)
			return false;

		if (pack.damage.Length <= 0)
			return false;

		int index = Random.Range(0, pack.damage.Length);
		AudioClip clip = pack.damage[index];
		return SoundPlayer.Instance.PlaySfx(clip, combatant.audio) != null;
	}

	/// <summary>
	/// Victory and appear voices play without a probability roll whenever the race has clips.
	/// </summary>
	public bool PlayVictoryVoice(int raceType, AudioSource source)
	{
		VoicePack pack = GetVoicePack(raceType);
		if (pack == null)
			return false;
	
		if (pack.victory.Length <= 0)
			return false;

		int index = Random.Range(0, pack.victory.Length);
		AudioClip clip = pack.victory[index];
		return SoundPlayer.Instance.PlaySfx(clip, source) != null;
	}
	
	public bool PlayAppearVoice(int raceType, AudioSource source, float delay = 0.0f)
	{
		VoicePack pack = GetVoicePack(raceType);
		if (pack == null)
			return false;
	
		if (pack.appear.Length <= 0)
			return false;

		int index = Random.Range(0, pack.appear.Length);
		AudioClip clip = pack.appear[index];
		// delay is forwarded to SoundPlayer.PlaySfx; the other voice calls use its default.
		return SoundPlayer.Instance.PlaySfx(clip, source, delay) != null;
	}

	public bool PlaySkillVoice(Combatant combatant, bool force = false)
	{
		if (combatant == null)
		{
			return false;
		}

		if (Random.Range(0, 100) > voicePlayConfig.GetProb(VoiceType.Skill))
		{
			if (!force)
				return false;
		}

		VoicePack pack = GetVoicePack(combatant.monsterInfo.raceType);
		if (pack == null)
			return false;

		if (pack.skill.Length <= 0)
			return false;

		int index = Random.Range(0, pack.skill.Length);
		AudioClip clip = pack.skill [index];
		return SoundPlayer.Instance.PlaySfx(clip, combatant.audio) != null;
	}

	#endregion

	/// <summary>
	/// Plays an element's zone-impact sound at a world position rather than on a combatant, using a
	/// pooled AudioSource.
	/// </summary>
	public bool PlayExplosionSound(int damageType, Vector3 pos)
	{
		SoundGroup group = null;
		switch(damageType)
		{
		case ActiveSkillMarkTableInfo.Element.Lightning:
			group = zoneImpactLightningMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Holy:
			group = zoneImpactHolyMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Dark:
			group = zoneImpactDarkMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Fire:
			group = zoneImpactFireMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Poison:
			group = zoneImpactPoisonMagic;
			break;
		case ActiveSkillMarkTableInfo.Element.Ice:
			group = zoneImpactIceMagic;
			break;
		}

		// Elements without a zone group return before touching the pool.
		if (group == null)
		{
			return false;
		}

		// The pool is refilled only when empty, so each time all sources are busy it grows by five
		// more, and those are never destroyed.
		if (_explosionSoundSource.Count == 0)
		{
			for (int i = 0; i < 5; ++i )
			{
				GameObject go = new GameObject();
				go.name = "ExplosionSound";
				go.AddComponent<AudioSource>();
				go.transform.parent = transform;
				go.transform.position = Vector3.zero;

				// BattleScene 에 세팅된 값들 복사
				go.audio.dopplerLevel = BattleScene.Instance.audio.dopplerLevel;
				go.audio.rolloffMode = BattleScene.Instance.audio.rolloffMode;
				go.audio.maxDistance = BattleScene.Instance.audio.maxDistance;
				go.audio.minDistance = BattleScene.Instance.audio.minDistance;

				Object.DontDestroyOnLoad(go);

				_explosionSoundSource.Push(go.audio);
			}
		}

		AudioSource source = _explosionSoundSource.Pop();
		source.transform.position = pos;
		// The callback returns the source to the pool when the clip finishes. Play_Internal also
		// calls it immediately when the priority slot is full, so the source comes back either
		// way.
		bool played = Play(group, source, delegate() {
			_explosionSoundSource.Push(source);
		});
		// When Play refuses (no clips or a null clip) no callback will ever run, so the source is
		// pushed back here instead.
		if (!played)
			_explosionSoundSource.Push(source);
		return played;
	}
	
	#region Private

	/// <summary>
	/// Picks a uniformly random clip from the group and starts it in a coroutine. Random.Range
	/// excludes the upper bound, so with three clips the index is 0, 1 or 2. A new SoundGroup holds
	/// one null slot, so it returns false until a clip is assigned.
	/// </summary>
	public bool Play(SoundGroup group, AudioSource source, PlayCallback callback = null)
	{
		if (group.clips.Length == 0)
		{
			return false;
		}
		
		int index = Random.Range(0, group.clips.Length);
		AudioClip clip = group.clips[index];
		if (clip == null)
		{
			return false;
		}
		
		// Returns true once the coroutine starts, even if Play_Internal then finds the priority
		// full and plays nothing.
		StartCoroutine(Play_Internal(clip, source, group.priority, group.volume, callback));
		
		return true;
	}

	/// <summary>
	/// Runs synchronously up to the yield, so the priority check and count increment happen within
	/// the Play call.
	/// </summary>
	IEnumerator Play_Internal(AudioClip clip, AudioSource source, SoundPriority priority, float volume, PlayCallback callback = null)
	{
		if (CheckPriority(priority))
		{
			currentPlayCount[(int)priority]++;
			SoundPlayer.Instance.PlaySfx(clip, source);
			
			// The slot stays taken for the clip's nominal length, whatever happens to the audio
			// source meanwhile.
			yield return new WaitForSeconds(clip.length);
			
			currentPlayCount[(int)priority]--;

			if (callback != null)
				callback();			
		}
		else if (callback != null)
			callback();
	}
	
	/// <summary>
	/// True while fewer clips of this priority are counted than its limit. For example, with a Low
	/// limit of 2 and two Low clips playing, a third is refused.
	/// </summary>
	private bool CheckPriority(SoundPriority priority)
	{		
		return currentPlayCount[(int)priority] < maxPlayCount[(int)priority];
	}

	/// <summary>
	/// Maps a race to its voice pack. Wild, raid and world-boss races are matched by enum name and
	/// never reach the numeric ranges. An unmatched race returns null, and the callers treat that
	/// as nothing to play.
	/// </summary>
	private VoicePack GetVoicePack(int raceType)
	{		
		if (MonsterRaceTypeUtil.IsWildMob(raceType) || MonsterRaceTypeUtil.IsRaidMob(raceType) || MonsterRaceTypeUtil.IsWorldBoss(raceType))
		{
			switch ((MonsterRaceType) raceType)
			{
			case MonsterRaceType.LittleMalabu:
			case MonsterRaceType.BigShoulderMalabu:
			case MonsterRaceType.DotMalabu:
			case MonsterRaceType.IceMalabu:
			case MonsterRaceType.SkullMalabu:
				return voiceMalabu;
			case MonsterRaceType.BigBrotherMalabu:
				return voiceBigBrotherMalabu;
			case MonsterRaceType.LittleGurkha:
			case MonsterRaceType.CaptainGurkha:
			case MonsterRaceType.FlyGurkha:
			case MonsterRaceType.IceGurkha:
			case MonsterRaceType.DarkGurkha:
				return voiceGurkha;
			case MonsterRaceType.KrakFlower:
			case MonsterRaceType.DesertKrakFlower:
			case MonsterRaceType.IceKrakFlower:
			case MonsterRaceType.DarkKrakFlower:
				return voiceCrflower; 
			case MonsterRaceType.TreasureLucho:
			case MonsterRaceType.RedHoodLucho:
			case MonsterRaceType.DesertLucho:
			case MonsterRaceType.NoviceLucho:
			case MonsterRaceType.DarkLucho:
			case MonsterRaceType.IceLucho:
				return voiceLucho;
			case MonsterRaceType.MildAlkro:
			case MonsterRaceType.BigHornAlkro:
			case MonsterRaceType.IceAlkro:
			case MonsterRaceType.PoisonAlkro:
			case MonsterRaceType.DarkAlkro:
				return voiceAlkro;
			case MonsterRaceType.PoisonSan:
			case MonsterRaceType.FireSan:
			case MonsterRaceType.IceSan:
			case MonsterRaceType.DarkSan:
			case MonsterRaceType.DarkHighSan:
			case MonsterRaceType.HolySan:
			case MonsterRaceType.HolyHighSan:
			case MonsterRaceType.IceHighSan:
				return voiceSan;
			case MonsterRaceType.BukenFly:
			case MonsterRaceType.FireBukenFly:
			case MonsterRaceType.PoisonBukenFly:
			case MonsterRaceType.LightningBukenFly:
			case MonsterRaceType.IceBukenFly:
				return voiceBunkenFly;
			case MonsterRaceType.LittleBoar:
			case MonsterRaceType.IceBoar:
			case MonsterRaceType.MammothBoar:
			case MonsterRaceType.LightningBoar:
			case MonsterRaceType.PassionBoar:
				return voiceBoar;
			case MonsterRaceType.IceMula:
			case MonsterRaceType.DesertMula:
			case MonsterRaceType.LightningMula:
			case MonsterRaceType.FireMula:
				return voiceMula;
			case MonsterRaceType.NakWyvern:
			case MonsterRaceType.FireNakWyvern:
			case MonsterRaceType.LightningNakWyvern:
			case MonsterRaceType.IceNakWyvern:
			case MonsterRaceType.PoisonNakWyvern:
				return voiceNakWyvern;			
			case MonsterRaceType.FireSpirit:
			case MonsterRaceType.PureFireSpirit:
			case MonsterRaceType.IceSpirit:
			case MonsterRaceType.DarkSpirit:
			case MonsterRaceType.PoisonSpirit:
			case MonsterRaceType.PureLightningSpirit:
			case MonsterRaceType.HolySpirit:
				return voiceSpirit;		
			case MonsterRaceType.Cutmill:
			case MonsterRaceType.FireCutmill:
			case MonsterRaceType.ThunderCutmill:
			case MonsterRaceType.IceCutmill:
			case MonsterRaceType.CapCutmill:
				return voiceCutmill;
			case MonsterRaceType.FireSalamander:
			case MonsterRaceType.PowerSalamander:
			case MonsterRaceType.ThunderSalamander:
			case MonsterRaceType.FireCapSalamander:
			case MonsterRaceType.IceSalamander:
				return voiceSalamander;
			case MonsterRaceType.IceWildMonkey:
			case MonsterRaceType.IceCapWildMonkey:
			case MonsterRaceType.OldWildMonkey:
			case MonsterRaceType.GloveWildMonkey:
			case MonsterRaceType.FireWildMonkey:
			case MonsterRaceType.PoisonWildMonkey:
				return voiceWildMonkey;
			case MonsterRaceType.FollowerJuraKi:
			case MonsterRaceType.CaptainJuraki:
			case MonsterRaceType.IronJuraki:
			case MonsterRaceType.MaskJuraki:
			case MonsterRaceType.HolyJuraki:
			case MonsterRaceType.CapHolyJuraki:
			case MonsterRaceType.SkullJuraki:
				return voiceJuraki;
			case MonsterRaceType.Skeller:
			case MonsterRaceType.LordSkeller:
				return voiceSkeller;
			case MonsterRaceType.DevilOgre:
			case MonsterRaceType.AncientOgre:
				return voiceDevilOgre;
			case MonsterRaceType.KingVine:
				return voiceKingVine;
			case MonsterRaceType.NoviceSlime:
			case MonsterRaceType.IceSlime:
			case MonsterRaceType.FireSlime:
			case MonsterRaceType.PoisonSlime:
			case MonsterRaceType.LightningSlime:
			case MonsterRaceType.GuardianSlime:
				return voiceSlime;
			case MonsterRaceType.QueenSlime:
				return voiceQueenSlime;
			case MonsterRaceType.DarkDevilCow:
			case MonsterRaceType.LightningDevilCow:
			case MonsterRaceType.FireDevilCow:
			case MonsterRaceType.HolyDevilCow:
			case MonsterRaceType.IceDevilCow:
			case MonsterRaceType.PoisonDevilCow:
				return voiceDevilCow;
			case MonsterRaceType.DarkGremlin:
			case MonsterRaceType.LightningGremlin:
			case MonsterRaceType.FireGremlin:
			case MonsterRaceType.HolyGremlin:
			case MonsterRaceType.IceGremlin:
			case MonsterRaceType.PoisonGremlin:
				return voiceGremlin;
			// Arikan races share the Alkro voice pack.
			case MonsterRaceType.DarkArikan:
			case MonsterRaceType.LightningArikan:
			case MonsterRaceType.FireArikan:
			case MonsterRaceType.HolyArikan:
			case MonsterRaceType.IceArikan:
			case MonsterRaceType.PoisonArikan:
				return voiceAlkro;
			case MonsterRaceType.Burtren:
				return voiceBurtren;
			case MonsterRaceType.Golem:
				return voiceGolem;
			}
		}
		else
		{
			// Other races are matched by numeric range, testing in this order and returning on the
			// first hit.
			if (raceType >= 0 && raceType <= 6)
				return voiceGoblin;
			if (raceType >= 99 && raceType <= 106)
				return voiceMaskTribe;
			if (raceType >= 199 && raceType <= 205)
				return voiceWoodman;
			if (raceType >= 299 && raceType <= 305)
				return voiceLizardman;
			if (raceType >= 399 && raceType <= 405)
				return voiceOgre;
			if (raceType >= 499 && raceType <= 505)
				return voiceNymph;
			if (raceType >= 599 && raceType <= 605)
				return voiceSkeleton;
			if (raceType >= 699 && raceType <= 705)
				return voiceLion;
			if (raceType >= 799 && raceType <= 805)
				return voiceWolf;
			// Inside this range, 906 and 907 take the Clbe pack and the rest take Cat. For
			// example, 903 gets voiceCat.
			if (raceType >= 899 && raceType <= 909)
			{				
				if (raceType == 906 || raceType == 907)
					return voiceClbe;

				return voiceCat;
			}
			if (raceType >= 999 && raceType <= 1006)
				return voiceGiraffe;
			if (raceType >= 1099 && raceType <= 1105)
				return voicePenguin;
			if (raceType >= 1199 && raceType <= 1205)
				return voiceMullock;
			if (raceType >= 1299 && raceType <= 1305)
				return voiceYeti;
			if (raceType >= 1399 && raceType <= 1405)
				return voiceMonkey;
			if (raceType >= 1499 && raceType <= 1512)
				return voiceElFemale;
			if (raceType >= 2099 && raceType <= 2110)
				return voiceElMale;
			if (raceType >= 1599 && raceType <= 1605)
				return voicePanda;
			if (raceType >= 1699 && raceType <= 1705)
				return voiceTurtle;
			if (raceType >= 1799 && raceType <= 1805)
				return voiceMinotaur;
			if (raceType >= 1899 && raceType <= 1905)
				return voiceVineFemale;
			if (raceType >= 1999 && raceType <= 2005)
				return voiceVineMale;
			if (raceType >= 2199 && raceType <= 2205)
				return voiceFennecFox;
			if (raceType == 2300)
				return voiceClbe;
			if (raceType == 2301)
				return voiceLive;
			if (raceType == 2302)
				return voiceElFemale;
			if (raceType >= 2399 && raceType <= 2401)
			{
				return voiceOwl;
			}
			if (raceType == 2303 || raceType == 2304)
			{
				return voiceCrusader;
			}
			// Only 2499 and 2501 are matched here; 2500 falls through to null.
			if (raceType == 2499 || raceType == 2501)
			{
				return voicePig;
			}
		}
		return null;
	}
	#endregion

	#region Inner Type

	[System.Serializable]
	public class MaxPlayCount
	{
		public int highPriority;
		public int midPriority;
		public int lowPriority;
	}
	
	/// <summary>
	/// Completion hook passed through Play to Play_Internal. It runs after the clip's length, or at
	/// once if the priority is full.
	/// </summary>
	public delegate void PlayCallback();

	/// <summary>
	/// Max is not a real priority; it sizes the per-priority count arrays.
	/// </summary>
	public enum SoundPriority
	{
		High,
		Medium,
		Low,
		Max
	}
	
	/// <summary>
	/// A set of interchangeable clips that share one priority slot and one volume value.
	/// </summary>
	[System.Serializable]
	public class SoundGroup
	{
		public SoundPriority priority;
		public float volume = 1.0f;
		/// <summary>
		/// Starts as a single null element, which Play rejects until a clip is assigned.
		/// </summary>
		public AudioClip[] clips = new AudioClip[1];
	}
	
	/// <summary>
	/// Clip lists per voice situation; each voice method draws one entry at random from its list.
	/// </summary>
	[System.Serializable]
	public class VoicePack
	{
		public AudioClip[] appear;
		public AudioClip[] attack;
		public AudioClip[] die;
		public AudioClip[] damage;
		public AudioClip[] skill;
		public AudioClip[] victory;
	}

	public enum VoiceType
	{
		Skill,
		Attack,
		Damage,
		Die,
	}

	[System.Serializable]
	public class VoicePlayConfig
	{
		public int skillProb = 40;
		public int attackProb = 30;
		public int damageProb = 25;
		public int dieProb = 90;

		/// <summary>
		/// Returns the percentage for a voice type. In a battle scene whose parameters say Survival
		/// it is halved with integer division, so damageProb 25 becomes 12.
		/// </summary>
		public int GetProb(VoiceType type)
		{
			int prob = 0;
			switch(type)
			{
			case VoiceType.Attack:
				prob = attackProb;
				break;
			case VoiceType.Damage:
				prob = damageProb;
				break;
			case VoiceType.Die:
				prob = dieProb;
				break;
			case VoiceType.Skill:
				prob = skillProb;
				break;
			}

			if(SceneLoader.Instance.CurrentSceneType == SceneType.Battle)
			{
				BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
				if(param != null && param.battleType == BattleType.Survival)
				{
					prob /= 2;
				}
			}

			return prob;
		}
	}
	#endregion
}
