/*
 * Plays out one skill use by a combatant in the battle view. Start must run first: it loads the
 * skill info that every later step reads, turns the invoker, and plays the taunt or cast animation
 * with its circle, balloon and sounds. AddFrame then takes each result event, keeps it in Frames
 * and spawns heal, cure, buff or debuff visuals, or starts a delayed hit, a projectile or a
 * reserved hit. Execute runs once after Start, plays the attack animation and, for bolt skills,
 * fires one magic bolt that carries the collected Frames after the invoker's skill time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Core;

[Serializable]
public class BattleEvent
{
    /// <summary>
    /// Set only when Start finds an invoker; Execute does nothing until it is true.
    /// </summary>
    private bool _started = false;
    /// <summary>
    /// Makes Execute run at most once per event.
    /// </summary>
    private bool _executed = false;

    public int Id;
    public Combatant Invoker;
    public int SkillMarkType;
    public int SkillType;
    public Vector3 TargetPos;
    /// <summary>
    /// Events accepted by AddFrame, with reflection, absorb and bloodsucking frames left out.
    /// FireMagicBolt hands this list to the bolt, so it holds the frames added before the bolt
    /// fires.
    /// </summary>
    public List<Core.Event> Frames = new List<Core.Event>();

    /// <summary>
    /// Direction from the invoker's center to TargetPos, set in Execute and used to orient zone
    /// explosions; an explosion spawned before Execute sees the zero vector.
    /// </summary>
    Vector3 _effectDir = Vector3.zero;

    /// <summary>
    /// Loaded in Start from the skill table; damageType, AddFrame, Execute and the coroutines all
    /// read it, so none of them may run before Start.
    /// </summary>
    SkillInfo _skillInfo;

    /// <summary>
    /// Damage type of the first damage op, or 63 when the skill has no damage ops.
    /// </summary>
    private int damageType
    {
        get
        {
            if (_skillInfo.damageOp.Count > 0)
            {
                return _skillInfo.damageOp[0].damageType;
            }

            return 63;
        }
    }

    bool isSkillMarkTypeSet(int checkVal)
    {
        return Global.isFlagSet(SkillMarkType, checkVal);
    }

    /// <summary>
    /// Returns before setting _started when the invoker is missing, which also leaves _skillInfo
    /// unset.
    /// </summary>
    public void Start()
    {
        if (!Invoker)
        {
            Debug.Log("invoker is null");
            return;
        }

        _started = true;

        _skillInfo = BalanceManager.getSkillTable().getInfo(SkillType);

        // 방패 발동
        if (SkillType == 1261)
        {
            Invoker.createShieldEffect();
        }

        // Skills with a non-zero trigger type only show a reaction balloon: no facing, animation,
        // circle or cast sound, and Execute skips them too.
        if (_skillInfo.header.triggerType != 0)
        {
            Invoker.combatantHud.SpeechBalloonForReaction.ShowCastMessage((MonsterSkillType)(SkillType), SkillMarkType, 1.5f);
            return;
        }

        // A zero TargetPos counts as no target, so the invoker keeps its current facing.
        if (TargetPos.magnitude > 0.0f)
        {
            Invoker.lookPos(TargetPos);
        }

        // Any of these four mark tests picks the taunt animation instead of the cast animation.
        if (isSkillMarkTypeSet(512) ||
            isSkillMarkTypeSet(1024) ||
            isSkillMarkTypeSet(2048) ||
            isSkillMarkTypeSet(16384)
            )
        {
            Invoker.appearance.ChangeAnimationState(AnimationStateType.Taunt, true);

            // 도발 버프일 때 특수 이펙트
            if (SkillType == 30022)
            {
                BattleEffectUtil.SpawnAllAnagerEffect(Invoker);
            }
        }
        else
        {
            Invoker.appearance.ChangeAnimationState(AnimationStateType.Cast, true);
        }

        if (MonsterSkillMarkType.canShowMagicCircle(SkillMarkType))
        {
            Invoker.createMagicCircle();
        }

        // The cast balloon, skill voice and cast sound go together and play only when the mark
        // type allows a cast message.
        if (MonsterSkillMarkType.canShowCastMessage(SkillMarkType))
        {
            Invoker.combatantHud.SpeechBalloon.ShowCastMessage((MonsterSkillType)(SkillType), SkillMarkType, 1.5f);
            BattleSoundTable.Instance.PlaySkillVoice(Invoker, false);
            BattleSoundTable.Instance.PlaySkillCastSound(Invoker, SkillMarkType, damageType);
        }
    }

    /// <summary>
    /// Called once per result event. The mark tests below are independent, so a skill with several
    /// marks spawns several effects for one frame; only the damage section at the end picks a
    /// single branch.
    /// </summary>
    public void AddFrame(Core.Event evt)
    {
        if (Invoker == null)
        {
            return;
        }

        // Reflection, absorb and bloodsucking frames are dropped before anything is stored or
        // shown.
        if (evt.frame.isReflection == true ||
            evt.frame.isAbsorb == true ||
            evt.frame.isBloodsucking == true)
        {
            return;
        }

        Frames.Add(evt);

        if (isSkillMarkTypeSet(16))
        {
            Combatant comb = BattleScene.Instance.world.FindCombatant(evt.target);
            if (comb != null)
            {
                // Applies the heal amount to the view-side current HP and shows the heal number.
                comb.combatantHp.Cur += evt.frame.healAmount;
                comb.combatantHud.ShowHeal(evt.frame.healAmount);

                // 전투 at 보물산 버프. 체력 회복 특수 이팩트
                if (SkillType == 30024)
                {
                    Combatant target = BattleScene.Instance.world.FindCombatant(evt.receiver);
                    if (target != null)
                    {
                        BattleEffectUtil.SpawnAllHealthEffect(comb);
                    }
                }
                else
                {
                    BattleEffectUtil.SpawnHealEffect(comb);
                }

                BattleSoundTable.Instance.PlayImpactHeal(comb);
            }
        }

        if (isSkillMarkTypeSet(256))
        {
            Combatant comb = BattleScene.Instance.world.FindCombatant(evt.target);
            if (comb != null)
            {
                BattleEffectUtil.SpawnCureEffect(comb);
            }
        }

        if (isSkillMarkTypeSet(64))
        {
            Combatant target = BattleScene.Instance.world.FindCombatant(evt.target);
            if (target != null)
            {
                BattleEffectUtil.SpawnDebuffEffect(target);
            }
        }

        if (isSkillMarkTypeSet(32))
        {
            Combatant target = BattleScene.Instance.world.FindCombatant(evt.target);
            if (target != null)
            {              
                // Three skill types have their own buff effect; every other buff mark uses the
                // generic one.
                if (SkillType == 30016)
                {
                    BattleEffectUtil.SpawnWuLiDunQiangBuffEffect(target);
                }
                else if (SkillType == 30018)
                {
                    BattleEffectUtil.SpawnMoFaDunQiangBuffEffect(target);
                }
                else if (SkillType == 30026)
                {
                    BattleEffectUtil.SpawnFangTanBuffEffect(target);
                }
                else
                {
                    BattleEffectUtil.SpawnBuffEffect(target);
                }
            }
        }
        
                
        if (isSkillMarkTypeSet(128))
        {
            Combatant target = BattleScene.Instance.world.FindCombatant(evt.target);
            if (target != null)
            {
                // For these two skills the explosion spawns at once, with no hit delay.
                if (SkillType == 30013 || SkillType == 30027)
                {
                    BattleScene.Instance.StartCoroutine(SpawnExplosion(0.0f));                    
                }                
            }
        }

        // 대상 체력에 영향이 있는 스킬만,
        if (!evt.frame.isBuff && 
            !evt.frame.isDebuff && 
            !evt.frame.isCurse && 
            !evt.frame.isBless)
        {
            // The three branches are tested in order and only the first match runs, so a mark type
            // that passes more than one test is handled by the earliest.
            if (isSkillMarkTypeSet(251658240))
            {
                Combatant target = BattleScene.Instance.world.FindCombatant(evt.target);
                if (target != null)
                {
                    if (evt.frame.lastHit)
                    {
                        BattleCamera.Instance.StartLastHit(Invoker, true);
                    }

                    // The hit waits for the invoker's attack time when mark 131072 is set, else
                    // its skill time; the explosion below uses the same delay so both land
                    // together.
                    float delay = 
                        Global.isFlagSet(SkillMarkType, 131072) ? 
                            Invoker.hitFrame.AttackTime : 
                            Invoker.hitFrame.SkillTime;

                    target.StartCoroutine(target.hit(delay, Invoker, evt));

                    // Default physical attacks spawn no explosion here. A suicide skill explodes
                    // only on the frame whose target is the invoker, so a suicide that lists three
                    // enemies and itself as targets shows one explosion, not four.
                    if (MonsterSkillMarkType.isDefaultPhysicalAtkSkillMarkType(_skillInfo.header.skillMarkType) == false)
                    {
                        bool showExplosion = true;

                        if( MonsterSkillTypeUtil.isSuicideSkill(_skillInfo.type) && Invoker != target )
                        {                            
                            showExplosion = false;
                        }

                        if (showExplosion)
                        {
                            BattleScene.Instance.StartCoroutine(SpawnExplosion(delay));
                        }
                    }
                }
            }
            else if (isSkillMarkTypeSet(268435456) ||
                     isSkillMarkTypeSet(536870912) )
            {
                Combatant target = BattleScene.Instance.world.FindCombatant(evt.target);
                if (target != null)
                {
                    Invoker.StartCoroutine(FireProjectile(Invoker.hitFrame.AttackTime, target, evt));
                }
            }
            else if (isSkillMarkTypeSet(1073741824))
            {
                Combatant target = BattleScene.Instance.world.FindCombatant(evt.target);
                if (target != null)
                {
                    target.reserveHits.Add(Id);

                    if (evt.frame.lastHit)
                    {
                        BattleCamera.Instance.StartLastHit(Invoker, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits the given delay when positive, then places the explosion by the skill's apply-target
    /// type. Single targets and destination zones center on TargetPos; self zones center on the
    /// invoker's position at that moment. Zone types also play an explosion sound, and any other
    /// apply-target type shows nothing.
    /// </summary>
    IEnumerator SpawnExplosion(float delay)
    {
        if (delay > 0.0f)
        {
            yield return BattleScene.Instance.StartCoroutine(BattleScene.Instance.Wait(delay));
        }

        switch ((MonsterSkillApplyTargetType)_skillInfo.header.applyTargetType)
        {
            case MonsterSkillApplyTargetType.SingleTarget:
                {                    
                    BattleEffectUtil.ShowSingleExplosionEffect(_skillInfo, damageType, TargetPos);
                }
                break;

            case MonsterSkillApplyTargetType.MultiTargetInCircleOfDest:
            case MonsterSkillApplyTargetType.MultiTargetInBoxOfDest:
            case MonsterSkillApplyTargetType.AllTarget:
            {
                BattleEffectUtil.ShowZoneExplosionEffect(_skillInfo, damageType, TargetPos, _effectDir);
                BattleSoundTable.Instance.PlayExplosionSound(damageType, TargetPos);
            }
            break;


            case MonsterSkillApplyTargetType.MultiTargetInCircleOfSelf:
            case MonsterSkillApplyTargetType.MultiTargetInBoxOfSelf:
            {
                Vector3 invokerPos = Invoker.cachedTransform.position;
                BattleEffectUtil.ShowZoneExplosionEffect(_skillInfo, damageType, invokerPos, _effectDir);                  
                BattleSoundTable.Instance.PlayExplosionSound(damageType, TargetPos);
            }
            break;
        }
    }


    /// <summary>
    /// Needs Start first and runs at most once; later calls return silently.
    /// </summary>
    public void Execute()
    {
        if (!_started)
        {
            Logger.Log("battle event isn't started");
            return;
        }

        if (_executed)
            return;

        _executed = true;


        // 이벤트 연출 타입이 스킬이 아니면 무시( always, passive ... )
        if (_skillInfo.header.triggerType != 0)
        {
            return;
        }                

        // Computed before the animation so any zone explosion spawned after this point uses the
        // real direction.
        _effectDir = TargetPos - Invoker.centerPos;

        // The animation comes from the first matching mark in this order; the magic circle is
        // removed afterwards even when none matches.
        if (isSkillMarkTypeSet(16))
        {
            Invoker.appearance.ChangeAnimationState(AnimationStateType.Skill, true);
        }
        else if (isSkillMarkTypeSet(32) ||
                isSkillMarkTypeSet(64))
        {
            Invoker.appearance.ChangeAnimationState(AnimationStateType.Taunt, true);

            BattleSoundTable.Instance.PlaySwishSound(Invoker);           
        }
        else if (isSkillMarkTypeSet(1073741824))
        {
            Invoker.lookPos(TargetPos);
            Invoker.appearance.ChangeAnimationState(AnimationStateType.Skill, true);
            // Bolt skills fire their bolt from here rather than from AddFrame, after the invoker's
            // skill time.
            Invoker.StartCoroutine(FireMagicBolt(Invoker.hitFrame.SkillTime));
            BattleSoundTable.Instance.PlaySwishSound(Invoker);    
            BattleSoundTable.Instance.PlayAttackVoice(Invoker.monsterInfo.raceType, Invoker.audio, false);
        }
        else if (isSkillMarkTypeSet(251658240))
        {
            Invoker.appearance.ChangeAnimationState(
                Global.isFlagSet(SkillMarkType, 131072) ? 
                    AnimationStateType.Magical :
                    AnimationStateType.Physical, 
                true);
            BattleSoundTable.Instance.PlaySwishSound(Invoker);
            BattleSoundTable.Instance.PlayAttackVoice(Invoker.monsterInfo.raceType, Invoker.audio, false);
        }
        else if (isSkillMarkTypeSet(268435456) ||
                 isSkillMarkTypeSet(536870912))
        {
            Invoker.appearance.ChangeAnimationState(AnimationStateType.Attack, true);
            BattleSoundTable.Instance.PlaySwishSound(Invoker);
            BattleSoundTable.Instance.PlayAttackVoice(Invoker.monsterInfo.raceType, Invoker.audio, false);
        }

        Invoker.destroyMagicCircle(false);
    }

    /// <summary>
    /// Waits first, so frames added during the wait are still in Frames. The first damage op's type
    /// picks the bolt prefab; a type not listed keeps None and nothing fires, as with a skill
    /// without damage ops or an empty pool.
    /// </summary>
    IEnumerator FireMagicBolt(float delay)
    {
        yield return BattleScene.Instance.StartCoroutine(BattleScene.Instance.Wait(delay));

        if (_skillInfo.damageOp.Count <= 0)
            yield break;

        BattleResource.KeyType key = BattleResource.KeyType.None;

        switch (_skillInfo.damageOp[0].damageType)
        {
            case 64:
                key = BattleResource.KeyType.CategoryBoltEffectBegin;

                // Within this damage type, skill 30014 has its own bolt; every other skill uses
                // the category's base bolt.
                if( SkillType == 30014)
                {
                    key = BattleResource.KeyType.DaHuoQiuBoltEffect;
                }
                else
                {
                    key = BattleResource.KeyType.CategoryBoltEffectBegin;
                }
                break;
            
            case 128:
                key = BattleResource.KeyType.IceBoltEffect;
                break;
            
            case 512:
                key = BattleResource.KeyType.PoisonBoltEffect;
                break;

            case 256:
                key = BattleResource.KeyType.LightningBoltEffect;
                break;

            case 1024:
                key = BattleResource.KeyType.HolyBoltEffect;
                break;

            case 2048:
                key = BattleResource.KeyType.DarkBoltEffect;
                break;
        }

        if( key == BattleResource.KeyType.None )
            yield break;

        GameObject projectile = BattleResourcePool.Instance.getAvailableInstance(key);
        
        if (projectile == null)
            yield break;

        ProjectileEffect script = projectile.GetComponent<ProjectileEffect>();
        // Unlike FireProjectile, the bolt gets the aim point and the whole Frames list instead of
        // one event.
        script.Fire(BattleScene.Instance.world, Invoker, TargetPos, Frames, damageType, _skillInfo);
        BattleCamera.Instance.OnFireProjectile(projectile.gameObject);        

        BattleSoundTable.Instance.PlayProjectileShotSound(Invoker, damageType);
    }

    /// <summary>
    /// The last-hit camera and the hit reservation happen at once, before the wait, so the target
    /// holds the reservation while the shot is pending. Then the mark type, the invoker's race and
    /// the skill type pick the prefab, and one projectile is fired for this single event.
    /// </summary>
    IEnumerator FireProjectile(float delay, Combatant target, Core.Event evt)
    {
        if (evt.frame.lastHit)
        {
            BattleCamera.Instance.StartLastHit(Invoker, false);
        }

        target.reserveHits.Add(Id);


        yield return BattleScene.Instance.StartCoroutine(BattleScene.Instance.Wait(delay));

        BattleResource.KeyType resourceKey;

        if (isSkillMarkTypeSet(268435456))
        {
            // These four race types shoot the flower projectile whatever the skill type.
            switch (Invoker.monsterInfo.raceType)
            {
                case 100200:
                case 100201:
                case 100202:
                case 100203:
                    {
                        resourceKey = BattleResource.KeyType.FlowerProjectile;
                    }
                    break;

                default:
                    {
                        if (SkillType == 30012)
                        {
                            resourceKey = BattleResource.KeyType.HuoJianBoltEffect;
                        }
                        else if (SkillType == 30015)
                        {
                            resourceKey = BattleResource.KeyType.NewType_DoubleShot_Physical_Range;
                        }
                        else
                        {
                            resourceKey = BattleResource.KeyType.CategoryProjectileBegin;
                        }
                    }
                    break;
            }            
        }
        else if( isSkillMarkTypeSet(536870912) )
        {
            if (SkillType == 30025)
            {
                resourceKey = BattleResource.KeyType.NewType_AimedShot_Physical_Range;
            }
            else
            {
                resourceKey = BattleResource.KeyType.BulletProjectile;
            }
        }
        else
        {
            resourceKey = BattleResource.KeyType.CategoryProjectileBegin;
        }
        
  
        GameObject projectile = BattleResourcePool.Instance.getAvailableInstance(resourceKey);

        // An empty pool ends the shot without firing anything.
        if (projectile == null)
            yield break;

        ProjectileEffect script = projectile.GetComponent<ProjectileEffect>();
        script.Fire(BattleScene.Instance.world, Invoker, evt, damageType, _skillInfo);
        BattleCamera.Instance.OnFireProjectile(projectile.gameObject);
    }
}
