/*
 * Holds one monster skill's runtime state and runs its effects in battle. init loads the skill's
 * static data from the balance table. A tick loop is expected to call update to count down the
 * reuse and use-limit timers; canUse reads them, and useCompleted restarts them after each use.
 * The can* checks let a caller test in advance whether a buff, debuff, bless or curse would take
 * on a target. execute sends every configured operation to each target, building one battle Frame
 * per operation kind and passing it to the protocol, while the private proc* methods change HP,
 * states, buffs and positions on the monsters.
 */
using System;
using System.Collections.Generic;
using Global = Core.Global;

namespace Core
{
    /// <summary>
    /// Until init runs, _skillInfo is null, so most checks return false and the effect methods
    /// return early; isOverMaxUseCount instead reports true.
    /// </summary>
    public class Skill
    {
        int _skillType;
        int _skillLevel;
        SkillInfo _skillInfo;
        /// <summary>
        /// Ticks left before the skill may be used again; update lowers it by one per call until it
        /// reaches 0.
        /// </summary>
        int _reuseDelayTick;
        /// <summary>
        /// Uses since the last reset; update sets it back to 0 when the reset timer runs out, and
        /// init also clears it.
        /// </summary>
        int _useCount;
        /// <summary>
        /// Use-limit lock: 0 means unlocked, a positive value is the ticks until the use count
        /// resets, and -1 means locked with no timed reset, which only init clears.
        /// </summary>
        int _maxUseCountResetDelayTick;

        public Skill()
        {
            _skillType = 0;
            _skillLevel = 1;
            _skillInfo = null;
            _reuseDelayTick = 0;
            _useCount = 0;
            _maxUseCountResetDelayTick = 0;
        }

        /// <summary>
        /// May return null when init has not run or the table had no entry for the skill type.
        /// </summary>
        public SkillInfo getInfo()
        {
            return _skillInfo;
        }

        public int getSkillType()
        {
            return _skillType;
        }

        public int getSkillLevel()
        {
            return _skillLevel;
        }

        /// <summary>
        /// Resets both timers and the use count, so calling init again on a skill that is locked
        /// gives a fresh, usable skill.
        /// </summary>
        public void init(int skillType, int skillLevel)
        {
            _skillType = skillType;
            _skillLevel = skillLevel;
            // The info is looked up by skill type only, so the skill level does not change it;
            // level is applied later inside the op calc calls.
            _skillInfo = BalanceManager.getSkillTable().getInfo(skillType);
            _reuseDelayTick = 0;
            _useCount = 0;
            _maxUseCountResetDelayTick = 0;
        }

        /// <summary>
        /// Meant to run once per tick. A lock of -1 fails the &gt; 0 test, so it never counts down
        /// here.
        /// </summary>
        public void update()
        {
            if (_reuseDelayTick > 0)
            {
                --_reuseDelayTick;
            }

            // Example: a value of 3 becomes 0 after three update calls, and the use count is
            // cleared on that third call, so canUse passes again.
            if (_maxUseCountResetDelayTick > 0)
            {
                --_maxUseCountResetDelayTick;
                if (_maxUseCountResetDelayTick == 0)
                {
                    _useCount = 0;
                }
            }
        }

        /// <summary>
        /// A maxUseCount of 0 means no limit. With maxUseCount 3, use counts 0 to 2 return false
        /// and 3 or more return true. This check reads only the count, while canUse reads only the
        /// timers.
        /// </summary>
        public bool isOverMaxUseCount()
        {
            if (_skillInfo == null)
            {
                return true;
            }
            int maxUseCount = _skillInfo.header.maxUseCount;
            if (maxUseCount == 0)
            {
                return false;
            }
            if (_useCount < maxUseCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes only when the reuse delay has run out and no use-limit lock is active, whether
        /// the lock is timed (positive) or has no timed reset (-1).
        /// </summary>
        public bool canUse()
        {
            if (_reuseDelayTick > 0)
            {
                return false;
            }
            if (_maxUseCountResetDelayTick == -1 || _maxUseCountResetDelayTick > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Call after each use. It restarts the reuse delay from the header's reuseDelay, converted
        /// to ticks, and counts the use. On reaching maxUseCount it sets the lock.
        /// </summary>
        public void useCompleted()
        {
            if (_skillInfo == null)
            {
                return;
            }

            _reuseDelayTick = Global.timeToTick(_skillInfo.header.reuseDelay);
            ++_useCount;

            int maxUseCount = _skillInfo.header.maxUseCount;
            if (maxUseCount == 0)
            {
                return;
            }

            // Example: maxUseCount 2 and maxUseCountResetDelay 0. After the second use the lock
            // becomes -1, and canUse stays false until init. With a non-zero reset delay, the lock
            // instead lasts that many ticks.
            if (_useCount >= maxUseCount)
            {
                if (_skillInfo.header.maxUseCountResetDelay == 0)
                {
                    _maxUseCountResetDelayTick = -1;
                }
                else
                {
                    _maxUseCountResetDelayTick = Global.timeToTick(_skillInfo.header.maxUseCountResetDelay);
                }
            }
        }

        /// <summary>
        /// type is a bit mask and matches if it shares any bit with the skill's mark flags.
        /// Example: if the skill's flags hold the Physical bit, passing Physical combined with any
        /// other bit returns true.
        /// </summary>
        public bool checkSkillMarkType(int type)
        {
            if (_skillInfo == null)
            {
                return false;
            }

            if ((_skillInfo.header.skillMarkType & type) != (int)SkillMarkType.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks through the buff list and then the debuff list, and returns true as soon as either
        /// holds an all-magic damage-rate or magic-resist-ignore ability.
        /// </summary>
        public bool hasMagicBuffDebuff()
        {
            for (int i = 0; i < _skillInfo.buffOp.Count; ++i)
            {
                SkillBuffOpInfo skillBuffOpInfo = _skillInfo.buffOp[i];
                MonsterAbilityType abilityType = (MonsterAbilityType)(skillBuffOpInfo.abilityType);
                if (abilityType == MonsterAbilityType.AllMagicDamRate || abilityType == MonsterAbilityType.AllMagicResIgnoreRate)
                {
                    return true;
                }
            }
            for (int i = 0; i < _skillInfo.debuffOp.Count; ++i)
            {
                SkillDebuffOpInfo skillDebuffOpInfo = _skillInfo.debuffOp[i];
                MonsterAbilityType abilityType = (MonsterAbilityType)(skillDebuffOpInfo.abilityType);
                if (abilityType == MonsterAbilityType.AllMagicDamRate || abilityType == MonsterAbilityType.AllMagicResIgnoreRate)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each buff and debuff op, calc works out the ability type, value and chance from the
        /// caster's stats and the skill level, and the target's info decides whether it would
        /// accept them. Tick time and the condition outputs are not used here. The result is true
        /// if at least one op would apply.
        /// </summary>
        public bool canApplyBuffDebuff(Monster self, Monster target)
        {
            if (_skillInfo == null)
            {
                return false;
            }

            int applyCount = 0;

            for (int i = 0; i < _skillInfo.buffOp.Count; ++i)
            {
                SkillBuffOpInfo skillBuffOpInfo = _skillInfo.buffOp[i];

                int outBuffAbilityType = 0;
                int outApplyChance = 0;
                int outAbilityValue = 0;
                int outTickTime = 0;
                int outConditionMin = 0;
                skillBuffOpInfo.calc(self.getInfo(), _skillLevel, out outBuffAbilityType, out outApplyChance, out outAbilityValue, out outTickTime, out outConditionMin);

                bool isApply = target.getInfo().canApplyBuffDebuff(outBuffAbilityType, outAbilityValue, outApplyChance);
                if (isApply)
                {
                    ++applyCount;
                }
            }

            for (int i = 0; i < _skillInfo.debuffOp.Count; ++i)
            {
                SkillDebuffOpInfo skillDebuffOpInfo = _skillInfo.debuffOp[i];

                int outDebuffAbilityType = 0;
                int outApplyChance = 0;
                int outAbilityValue = 0;
                int outTickTime = 0;
                int outConditionMax = 0;
                skillDebuffOpInfo.calc(self.getInfo(), _skillLevel, out outDebuffAbilityType, out outApplyChance, out outAbilityValue, out outTickTime, out outConditionMax);
                bool isApply = target.getInfo().canApplyBuffDebuff(outDebuffAbilityType, outAbilityValue, outApplyChance);
                if (isApply)
                {
                    ++applyCount;
                }
            }

            if (applyCount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the target currently has at least one of the abnormal states that the bless
        /// ops cure. A skill with no bless ops returns false.
        /// </summary>
        public bool canApplyBless(Monster self, Monster target)
        {
            if (_skillInfo == null)
            {
                return false;
            }

            for (int i = 0; i < _skillInfo.blessOp.Count; ++i)
            {
                SkillBlessOpInfo skillBlessOpInfo = _skillInfo.blessOp[i];

                bool hasMatchedState = target.checkState(skillBlessOpInfo.abnormalStateType);
                if (hasMatchedState)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// True when the target could take at least one of the abnormal states the curse ops
        /// inflict, as reported by target.canAddState.
        /// </summary>
        public bool canApplyCurse(Monster self, Monster target)
        {
            if (_skillInfo == null)
            {
                return false;
            }

            for (int i = 0; i < _skillInfo.curseOp.Count; ++i)
            {
                SkillCurseOpInfo skillCurseOpInfo = _skillInfo.curseOp[i];

                bool canAddState = target.canAddState(skillCurseOpInfo.abnormalStateType);
                if (canAddState)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// applyToSub swaps every op list for its sub counterpart. invoker is used only by the warp
        /// and summon ops.
        /// </summary>
        public void execute(int eventId, Monster invoker, Monster self, List<Monster> targetMobs, bool applyToSub)
        {
            if (_skillInfo == null)
            {
                return;
            }

            List<SkillSelfDamageOpInfo> skillSelfDamageOp = _skillInfo.selfDamageOp;
            List<SkillDamageOpInfo> skillDamageOp = _skillInfo.damageOp;
            List<SkillHealOpInfo> skillHealOp = _skillInfo.healOp;
            List<SkillCurseOpInfo> skillCurseOp = _skillInfo.curseOp;
            List<SkillBuffOpInfo> skillBuffOp = _skillInfo.buffOp;
            List<SkillDebuffOpInfo> skillDebuffOp = _skillInfo.debuffOp;
            List<SkillBlessOpInfo> skillBlessOp = _skillInfo.blessOp;
            List<SkillWarpOpInfo> skillWarpOp = _skillInfo.warpOp;
            List<SkillSummonOpInfo> skillSummonOp = _skillInfo.summonOp;

            if (applyToSub)
            {
                skillSelfDamageOp = _skillInfo.subSelfDamageOp;
                skillDamageOp = _skillInfo.subDamageOp;
                skillHealOp = _skillInfo.subHealOp;
                skillCurseOp = _skillInfo.subCurseOp;
                skillBuffOp = _skillInfo.subBuffOp;
                skillDebuffOp = _skillInfo.subDebuffOp;
                skillBlessOp = _skillInfo.subBlessOp;
                skillWarpOp = _skillInfo.subWarpOp;
                skillSummonOp = _skillInfo.subSummonOp;
            }

            // Each target gets its own set of frames, built in a fixed order: self-damage, damage,
            // heal, curse, bless, buff, debuff, warp, summon. Self-damage, damage, heal, warp and
            // summon use only the first entry of their list, while curse, bless, buff and debuff
            // process the whole list. Each frame is finished before it is sent to self's protocol.
            for (int i = 0; i < targetMobs.Count; ++i)
            {
                Monster targetMob = targetMobs[i];
                // Self-damage sits inside the target loop, so a skill hitting three targets
                // damages self three times.
                if (skillSelfDamageOp.Count > 0)
                {
                    Frame skillSelfDamageFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procSelfDamageOp(skillSelfDamageFrame, self, targetMob, skillSelfDamageOp[0]);
                    self.getProtocol().onMonsterAddBattleFrame(skillSelfDamageFrame);
                }
                if (skillDamageOp.Count > 0)
                {
                    Frame skillDamageFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procDamageOp(skillDamageFrame, self, targetMob, skillDamageOp[0]);
                    self.getProtocol().onMonsterAddBattleFrame(skillDamageFrame);
                }
                if (skillHealOp.Count > 0)
                {
                    Frame skillHealFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procHealOp(skillHealFrame, self, targetMob, skillHealOp[0]);
                    self.getProtocol().onMonsterAddBattleFrame(skillHealFrame);
                }
                if (skillCurseOp.Count > 0)
                {
                    Frame skillCurseFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procCurseOp(skillCurseFrame, self, targetMob, skillCurseOp);
                    self.getProtocol().onMonsterAddBattleFrame(skillCurseFrame);
                }
                if (skillBlessOp.Count > 0)
                {
                    Frame skillBlessFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procBlessOp(skillBlessFrame, self, targetMob, skillBlessOp);
                    self.getProtocol().onMonsterAddBattleFrame(skillBlessFrame);
                }
                if (skillBuffOp.Count > 0)
                {
                    Frame skillBuffFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procBuffOp(skillBuffFrame, self, targetMob, skillBuffOp);
                    self.getProtocol().onMonsterAddBattleFrame(skillBuffFrame);
                }
                if (skillDebuffOp.Count > 0)
                {
                    Frame skillDebuffFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procDebuffOp(skillDebuffFrame, self, targetMob, skillDebuffOp);
                    self.getProtocol().onMonsterAddBattleFrame(skillDebuffFrame);
                }
                if (skillWarpOp.Count > 0)
                {
                    Frame warpFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procWarpOp(warpFrame, invoker, self, targetMob, skillWarpOp[0]);
                    self.getProtocol().onMonsterAddBattleFrame(warpFrame);
                }
                if (skillSummonOp.Count > 0)
                {
                    Frame summonFrame = Frame.create(eventId, self, targetMob, _skillType);
                    procSummonOp(summonFrame, invoker, self, targetMob, skillSummonOp[0]);
                    self.getProtocol().onMonsterAddBattleFrame(summonFrame);
                }
            }
        }

        /// <summary>
        /// Event ids passed to warpTo so each kind of warp can be told apart.
        /// </summary>
        enum EventType
        {
            WarpTeleport = 12,
            WarpPush = 13,
            WarpPull = 14,
        }

        /// <summary>
        /// Each bless op rolls on its own cure chance. On success the state is removed from the
        /// target and the cure is counted, and the frame gets CureApplied if anything was cured.
        /// </summary>
        void procBlessOp(Frame frame, Monster self, Monster target, List<SkillBlessOpInfo> blessOpInfoVec)
        {
            if (_skillInfo == null)
            {
                return;
            }

            int cureCount = 0;

            for (int i = 0; i < blessOpInfoVec.Count; ++i)
            {
                var opInfo = blessOpInfoVec[i];


                int outAbnormalStateType = 0;
                int outCureChance = 0;

                opInfo.calc(self.getInfo(), _skillLevel, out outAbnormalStateType, out outCureChance);

                // The roll succeeds when the random draw is at most outCureChance. The chance is
                // used as calc returns it, with no clamping here.
                if (self.getWorld().getRandom().Next(0, 100) <= outCureChance)
                {
                    target.removeState(outAbnormalStateType);
                    ++cureCount;
                }
            }

            if (cureCount > 0)
            {
                frame.setFlag((int)FrameFlag.CureApplied);
            }
        }

        /// <summary>
        /// For each curse op, the base chance comes from calc. It is then adjusted by the caster's
        /// success ability and the target's defence abilities for that state, clamped to 0 to 100,
        /// and rolled. The frame gets CurseApplied if target.addState accepted at least one state.
        /// </summary>
        void procCurseOp(Frame frame, Monster self, Monster target, List<SkillCurseOpInfo> curseOpInfoVec)
        {
            if (_skillInfo == null)
            {
                return;
            }

            int applyCount = 0;

            for (int i = 0; i < curseOpInfoVec.Count; ++i)
            {
                var opInfo = curseOpInfoVec[i];

                int outAbnormalStateType = 0;
                int outApplyChance = 0;
                int outTickTime = 0;

                opInfo.calc(self.getInfo(), _skillLevel, out outAbnormalStateType, out outApplyChance, out outTickTime);

                // Example for Stun: a base of 30, plus StunSucChance 10, minus StunDefChance 15,
                // minus AllAbnormalStateDefChance 5, gives 20. Anger skips the all-states defence,
                // and state types not listed here use the base chance unchanged.
                switch ((EAbnormalState)outAbnormalStateType)
                {
                    case EAbnormalState.Blind:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.BlindSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.BlindDefChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AllAbnormalStateDefChance);
                        break;
                    case EAbnormalState.Fear:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.FearSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.FearDefChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AllAbnormalStateDefChance);
                        break;
                    case EAbnormalState.Frore:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.FrozenSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.FrozenDefChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AllAbnormalStateDefChance);
                        break;
                    case EAbnormalState.Poisoning:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.PoisoningSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.PoisoningDefChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AllAbnormalStateDefChance);
                        break;
                    case EAbnormalState.Stun:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.StunSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.StunDefChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AllAbnormalStateDefChance);
                        break;
                    case EAbnormalState.Silence:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.SilenceSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.SilenceDefChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AllAbnormalStateDefChance);
                        break;
                    case EAbnormalState.Anger:
                        outApplyChance += self.getInfo().getAbility(MonsterAbilityType.AngerSucChance);
                        outApplyChance -= target.getInfo().getAbility(MonsterAbilityType.AngerDefChance);
                        break;
                    default:
                        break;
                }

                outApplyChance = Math.Max(outApplyChance, 0);
                outApplyChance = Math.Min(100, outApplyChance);
                // Unlike the bless roll, a chance clamped to 0 can never succeed because of the >
                // 0 test.
                if (outApplyChance > 0 && self.getWorld().getRandom().Next(0, 100) <= outApplyChance)
                {
                    // addState receives the duration converted to ticks. The applyCount increases
                    // only when addState returns true, so a state the target refuses does not
                    // count.
                    int tickTimeTick = Global.timeToTick(outTickTime);
                    // 저주 적용
                    if (target.addState(frame.eventId, outAbnormalStateType, self, tickTimeTick))
                    {
                        if (outAbnormalStateType == 1)
                        {
                            // This extra entry passes outTickTime as calc returned it, not the
                            // tick-converted value given to addState.
                            target.getInfo().addBuffDebuff(47, BalanceManager.getBattleParameter().blindAccuracyDebuffPt, 1, outTickTime, 0, false);
                        }
                        ++applyCount;
                    }
                }
            }

            if (applyCount > 0)
            {
                frame.setFlag((int)FrameFlag.CurseApplied);
            }
        }

        /// <summary>
        /// Applying the debuffs is handed to the target's info, which returns how many took effect.
        /// Only then is the debuff recorded for self, and the frame copies the target's whole
        /// buff/debuff list and newTypeIncRate so that the receiver can refresh them.
        /// </summary>
        void procDebuffOp(Frame frame, Monster self, Monster target, List<SkillDebuffOpInfo> debuffOpInfoVec)
        {
            if (_skillInfo == null)
            {
                return;
            }

            int countAppliedBD = target.getInfo().applySkillDebuffOp(self.getInfo(), _skillLevel, debuffOpInfoVec);
            if (countAppliedBD > 0)
            {
                self.recordDebuff();

                frame.updateBuffDebuff = true;
                frame.newTypeIncRate = target.getNewTypeIncRate();
                target.getInfo().getMutableBuffDebuffList(ref frame.buffDebuffs);
                frame.setFlag((int)FrameFlag.DebuffApplied);
            }
        }

        /// <summary>
        /// Same flow as procDebuffOp, but it applies buff ops, records a buff, and sets
        /// BuffApplied.
        /// </summary>
        void procBuffOp(Frame frame, Monster self, Monster target, List<SkillBuffOpInfo> buffOpInfoVec)
        {
            if (_skillInfo == null)
            {
                return;
            }

            int countAppliedBD = target.getInfo().applySkillBuffOp(self.getInfo(), _skillLevel, buffOpInfoVec);
            if (countAppliedBD > 0)
            {
                self.recordBuff();

                frame.updateBuffDebuff = true;
                frame.newTypeIncRate = target.getNewTypeIncRate();
                target.getInfo().getMutableBuffDebuffList(ref frame.buffDebuffs);
                frame.setFlag((int)FrameFlag.BuffApplied);
            }
        }

        /// <summary>
        /// calc receives the target's max HP along with the caster's info and level. The frame and
        /// the heal record both take the value returned by target.increaseHp, not the raw
        /// calculated amount.
        /// </summary>
        void procHealOp(Frame frame, Monster self, Monster target, SkillHealOpInfo skillHealOpInfo)
        {
            if (_skillInfo == null)
            {
                return;
            }
            
            int healType = 0;
            int healAmount = 0;
            skillHealOpInfo.calc(self.getInfo(), _skillLevel, target.getMaxHp(), out healType, out healAmount);
            healAmount = target.increaseHp(self, healAmount, true);
            
            frame.skillType = _skillType;
            frame.healAmount = healAmount;
            
            self.recordHeal(healAmount);
        }

        /// <summary>
        /// frame.skillType is set before dispatch, so even an unknown warpType, which does nothing,
        /// still yields a frame tagged with this skill.
        /// </summary>
        void procWarpOp(Frame frame, Monster invoker, Monster self, Monster target, SkillWarpOpInfo skillWarpOpInfo)
        {
            if (_skillInfo == null)
            {
                return;
            }

            frame.skillType = _skillType;

            switch (skillWarpOpInfo.warpType)
            {
                case (int)MonsterWarpType.SelfTeleport:
                    procTeleport(frame, invoker, self, target, skillWarpOpInfo);
                    break;
                case (int)MonsterWarpType.Push:
                    procPush(frame, invoker, self, target, skillWarpOpInfo);
                    break;
                case (int)MonsterWarpType.Pull:
                    procPull(frame, invoker, self, target, skillWarpOpInfo);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves self away from the invoker by the op's dist. The search tries up to five
        /// directions, turning 60 degrees each time, which covers 0 to 240 degrees from the
        /// starting direction.
        /// </summary>
        void procTeleport(Frame frame, Monster invoker, Monster self, Monster target, SkillWarpOpInfo skillWarpOpInfo)
        {
            Vec2 posSelf = self.getPos();
            Vec2 posInvoker = invoker.getPos();

            Vec2 dir = posSelf - posInvoker;
            dir.normalize();

            Vec2 orgDir = dir;
            int radius = self.getWorld().getCellSize();
            Vec2 warpPos = Vec2.Zero;
            bool found = false;

            // A direction is accepted if the full-distance point lies in the world. Otherwise the
            // point is clipped to the world edge, and it is still accepted if the clipped point is
            // more than two cell sizes from self. Example: with cell size 10, a clipped point 25
            // away is taken, while one 15 away leads to the next turn.
            for (int i = 0; i < 5; ++i)
            {
                // 거리에 해당하는 워프 위치를 먼저 획득
                warpPos = posSelf + dir * skillWarpOpInfo.dist;

                // 월드내에 있으면 다 좌표 획득 종료
                if (self.getWorld().isValidPosInWorld(warpPos))
                {
                    found = true;
                    break;
                }
                else
                {
                    // 실제 가는 방향에 벽이 있으면 어쩔수없이 warpPos는 벽에서 클리핑된 좌표가 된 상태
                    self.getWorld().clipPosInWorld(ref warpPos);
                    float distToWall = (posSelf - warpPos).getLength();
                    if (distToWall > (radius * 2))
                    {
                        // 벽과의 위치 차이가 반지름의 2배 이상이면 그 위치로 이동
                        found = true;
                        break;
                    }
                    // 60도씩 돌리고 방향에 해당하는 위치에 갈 만한 곳이 있는지 검사 필요
                    dir.rotate(60f);
                }
            }

            // As a fallback, the same five directions are tried again at a short step of two cell
            // sizes.
            if (found == false)
            {
                dir = orgDir;
                for (int i = 0; i < 5; ++i)
                {
                    warpPos = posSelf + dir * (radius * 2);

                    if (self.getWorld().isValidPosInWorld(warpPos))
                    {
                        found = true;
                        break;
                    }
                    dir.rotate(60f);
                }
            }

            if (found == false)
            {
                // 워프 스킬 쓰는 몹 기준으로 반경 radius*2 이내에 Cell이 없으면 이동 실패
                return;
            }

            Vec2 resultPos = Vec2.Zero;
            // Looks for the nearest aligned spot between the old and new positions that does not
            // collide, ignoring self's own id. If none is found, the raw warpPos is used.
            if (!self.getWorld().getNearestNotCollideAlignPos(posSelf, warpPos, ref resultPos, radius, self.getId()))
            {
                resultPos = warpPos;
            }

            self.warpTo((int)EventType.WarpTeleport, resultPos);
            // Self is registered again as a collider at its new position, and the invoker drops
            // self from its aggro list, so after teleporting self is no longer on the invoker's
            // aggro list.
            self.getWorld().addCollider(self);

            invoker.getAggroList().removeAggroMob(self);
        }

        /// <summary>
        /// The monster that moves is reference, never warpObject. reference is pushed further along
        /// the line from warpObject through itself, starting from its own position.
        /// </summary>
        void procPush(Frame frame, Monster invoker, Monster self, Monster target, SkillWarpOpInfo skillWarpOpInfo)
        {
            Monster warpObject = null;
            Monster reference = null;
            // Any other targetType leaves both null and returns without a move.
            switch ((MonsterWarpTargetType)skillWarpOpInfo.targetType)
            {
                case MonsterWarpTargetType.Target:
                    warpObject = self;
                    reference = target;
                    break;
                case MonsterWarpTargetType.Invoker:
                    warpObject = self;
                    reference = invoker;
                    break;
                case MonsterWarpTargetType.Self:
                    warpObject = invoker;
                    reference = self;
                    break;
            }

            if (reference == null || warpObject == null)
            {
                return;
            }

            Vec2 posSelf = warpObject.getPos();
            Vec2 posReference = reference.getPos();

            Vec2 dir = posReference - posSelf;
            dir.normalize();

            int radius = self.getWorld().getCellSize();
            // Example: warpObject at (0,0), reference at (3,0), dist 5: dir is (1,0) and warpPos
            // is (8,0). A point outside the world is clipped to the world edge before the
            // collision search.
            Vec2 warpPos = posReference + dir * skillWarpOpInfo.dist;
            if (!warpObject.getWorld().isValidPosInWorld(warpPos))
            {
                warpObject.getWorld().clipPosInWorld(ref warpPos);
            }
            
            Vec2 resultPos = Vec2.Zero;
            if (!reference.getWorld().getNearestNotCollideAlignPos(posReference, warpPos, ref resultPos, radius, reference.getId()))
            {
                resultPos = warpPos;
            }

            // After moving, reference is registered again as a collider, loses any skill it had
            // launched, and takes a move penalty when movePenaltyDelay is positive.
            reference.warpTo((int)EventType.WarpPush, resultPos);
            reference.getWorld().addCollider(reference);
            reference.cancelLaunchedSkill();
            
            if (skillWarpOpInfo.movePenaltyDelay > 0)
            {
                reference.addMovePenaltyDelayTick(Global.timeToTick(skillWarpOpInfo.movePenaltyDelay));
            }
        }

        /// <summary>
        /// Mirror of procPush: reference moves from its own position toward warpObject by dist, and
        /// it can pass beyond warpObject if dist is larger than the gap between them.
        /// </summary>
        void procPull(Frame frame, Monster invoker, Monster self, Monster target, SkillWarpOpInfo skillWarpOpInfo)
        {
            Monster warpObject = null;
            Monster reference = null;
            switch ((MonsterWarpTargetType)skillWarpOpInfo.targetType)
            {
                case MonsterWarpTargetType.Target:
                    warpObject = self;
                    reference = target;
                    break;
                case MonsterWarpTargetType.Invoker:
                    warpObject = self;
                    reference = invoker;
                    break;
                case MonsterWarpTargetType.Self:
                    warpObject = invoker;
                    reference = self;
                    break;
            }

            if (reference == null || warpObject == null)
            {
                return;
            }

            Vec2 posSelf = warpObject.getPos();
            Vec2 posReference = reference.getPos();

            // Example: warpObject at (0,0), reference at (8,0), dist 5: warpPos is (3,0). With
            // dist 10 it would be (-2,0).
            Vec2 dir = posSelf - posReference;
            dir.normalize();

            int radius = self.getWorld().getCellSize();
            Vec2 warpPos = posReference + dir * skillWarpOpInfo.dist;
            if (!self.getWorld().isValidPosInWorld(warpPos))
            {
                self.getWorld().clipPosInWorld(ref warpPos);
            }

            Vec2 resultPos = Vec2.Zero;

            if (!reference.getWorld().getNearestNotCollideAlignPos(posReference, warpPos, ref resultPos, radius, reference.getId()))
            {
                resultPos = warpPos;
            }

            reference.warpTo((int)EventType.WarpPull, resultPos);
            reference.getWorld().addCollider(reference);
            reference.cancelLaunchedSkill();
            
            if (skillWarpOpInfo.movePenaltyDelay > 0)
            {
                reference.addMovePenaltyDelayTick(Global.timeToTick(skillWarpOpInfo.movePenaltyDelay));
            }
        }

        /// <summary>
        /// Damages the caster itself. When findMonster returns null, the damage is capped so that 1
        /// HP remains. Otherwise the op's calc decides it, and a calc result of -1 means current HP
        /// plus 1, which is lethal.
        /// </summary>
        void procSelfDamageOp(Frame frame, Monster self, Monster target, SkillSelfDamageOpInfo skillSelfDamageOpInfo)
        {
            if (_skillInfo == null)
            {
                return;
            }

            frame.skillType = _skillType;

            Monster shield = self.getWorld().findMonster(self, true, true, t => true);

            int damage = 0;
            if (shield == null)
            {
                // 스킬에서 살리는 수단이 없을 경우
                damage = self.getCurHp() - 1;
            }
            else
            {
                // 스킬에서 살리는 수단이 있을 경우
                skillSelfDamageOpInfo.calc(self.getInfo(), _skillLevel, out damage);

                if (damage == -1)
                {
                    // 가진 HP로 죽으므로 데미지 부여 후 죽여야함
                    damage = self.getCurHp() + 1;
                }
            }

            // Shield에 닿지 않는 데미지이므로 false
            int realDamage = self.decreaseHp(null, false, 0, damage, damage, false);

            frame.damage = damage;
            // The damage type combines every damage-kind flag at once.
            frame.damageType = (int)(DamageType.Normal | DamageType.Phy | DamageType.Magic | DamageType.Dot | DamageType.Pure);
            frame.realDamage = realDamage;
            frame.damageToShield = false;
            frame.targetIsDead = self.isDead();
        }

        /// <summary>
        /// On evasion, only the TargetEvaded flag is set. Otherwise the damage goes through these
        /// steps in order: a random value between calcMinDamage's result and the calculated damage,
        /// then an optional critical, then defence reduction (which also decides the strong and
        /// weak flags), then reflect and absorb, and finally procDamage.
        /// </summary>
        void procDamageOp(Frame frame, Monster self, Monster target, SkillDamageOpInfo skillDamageOpInfo)
        {
            if (_skillInfo == null)
            {
                return;
            }

            frame.skillType = _skillType;

            if (target.applyEvade(self))
            {
                frame.setFlag((int)FrameFlag.TargetEvaded);
            }
            else
            {
                int damageAbilityType = -1;
                int orgCalcedDamage = 0; // 원래 계산된 데미지
                skillDamageOpInfo.calc(self.getInfo(), _skillLevel, out damageAbilityType, out orgCalcedDamage);

                int newCalcedDamage = BalanceManager.getBattleParameter().calcMinDamage(self.getInfo(), orgCalcedDamage);
                
                newCalcedDamage = self.getWorld().getRandom().Next(newCalcedDamage, orgCalcedDamage);

                bool criticalApplied = false;
                if (skillDamageOpInfo.applyCritical)
                {
                    criticalApplied = self.applyCritical(ref newCalcedDamage);
                }
                
                if (criticalApplied == true)
                {
                    frame.setFlag((int)FrameFlag.CriticalApplied);
                }
                
                // orgDamage keeps the damage after the critical but before defence. procDamage
                // uses it for the shield and as a separate input to decreaseHp.
                int orgDamage = newCalcedDamage;
                // 약점, 강점 데미지는 무조건 약,강 속성으로 지정하지 않고, 
                // 적의 방어력에 의한 확률로 결정되어야하므로 이쪽으로 옮김                        
                bool isStrongDmg = false;
                bool isWeakDmg = false;
                newCalcedDamage = BalanceManager.getBattleParameter().calcReducedDamageByDef(skillDamageOpInfo.calcDamage.refAbility1, self.getInfo(), target.getInfo(), damageAbilityType, newCalcedDamage, ref isStrongDmg, ref isWeakDmg);

                bool doReaction = true;

                int reflectDamage = BalanceManager.getBattleParameter().calcReflectDamage(self.getInfo(), target.getInfo(), damageAbilityType, newCalcedDamage);
                // When reflect or absorb applies, a negative post-defence damage is raised to 1
                // and the defender's reaction is suppressed. The same rule is repeated for absorb.
                if (reflectDamage > 0)
                {
                    if (newCalcedDamage < 0)
                    {
                        newCalcedDamage = 1;
                    }
                    doReaction = false;
                }

                int absorbDamage = BalanceManager.getBattleParameter().calcAbsorbDamage(self.getInfo(), target.getInfo(), damageAbilityType, newCalcedDamage);
                if (absorbDamage > 0)
                {
                    if (newCalcedDamage < 0)
                    {
                        newCalcedDamage = 1;
                    }
                    doReaction = false;
                }

                int realDamage = procDamage(frame, self, target, damageAbilityType, newCalcedDamage, orgDamage, isStrongDmg, isWeakDmg, doReaction);

                // Lifesteal is a ratio of the HP damage actually dealt. When the shield took the
                // hit, procDamage returns 0 and nothing is healed. A separate heal frame, exempt
                // from the distance check, is sent only if self actually gained HP.
                if (skillDamageOpInfo.bloodsuckingRate > 0)
                {
                    int bloodsuckingDamage = Global.MultRatio(realDamage, skillDamageOpInfo.bloodsuckingRate);
                    if (bloodsuckingDamage > 0)
                    {
                        int increasedHp = self.increaseHp(target, bloodsuckingDamage, false);
                        if (increasedHp > 0)
                        {
                            Frame bloodsuckFrame = Frame.create(frame.eventId, self, target, 0);
                            bloodsuckFrame.setFlag((int)FrameFlag.IgnoreDistanceCheck);
                            bloodsuckFrame.healAmount = increasedHp;
                            self.getProtocol().onMonsterAddBattleFrame(bloodsuckFrame);
                        }
                    }
                }

                // The reaction frame is sent only while the target is alive and still valid.
                // Reflect damage goes through procDamage with attacker and defender swapped, and
                // with no strong or weak flags. Absorb heals the target by absorbDamage and puts
                // the healed amount in the frame.
                if ((reflectDamage > 0 || absorbDamage > 0) &&
                    target.isDead() == false &&
                    target.isInvalidTarget() == false)
                {
                    Frame reactionFrame = Frame.create(frame.eventId, self, target, 0);
                    if (reflectDamage > 0)
                    {
                        reactionFrame.setFlag((int)FrameFlag.ReflectApplied);
                        int orgDmg2 = reflectDamage;
                        bool isStrongDmg2 = false;
                        bool isWeakDmg2 = false;

                        procDamage(reactionFrame, target, self, damageAbilityType, reflectDamage, orgDmg2, isStrongDmg2, isWeakDmg2, false);
                    }
                    if (absorbDamage > 0)
                    {
                        reactionFrame.setFlag((int)FrameFlag.AbsorbApplied);
                        reactionFrame.healAmount = (target.increaseHp(target, absorbDamage, false));
                    }
                    self.getProtocol().onMonsterAddBattleFrame(reactionFrame);
                }
            }

            // recordAttack runs whether or not the target evaded.
            bool isPhysicalSkill = ((_skillInfo.header.skillMarkType & (int)SkillMarkType.Physical) != (int)SkillMarkType.None);
            self.recordAttack(isPhysicalSkill);
        }

        /// <summary>
        /// The shield is tried first with orgDmg. If decreaseShieldHp returns true, the frame shows
        /// the full orgDmg hitting the shield and the method returns 0. Otherwise HP is lowered
        /// only when dmg is positive.
        /// </summary>
        int procDamage(Frame frame, Monster attacker, Monster defender, int dmgType, int dmg, 
            int orgDmg, bool isStrongDmg, bool isWeakDmg, bool doReaction)
        {
            if (_skillInfo == null)
            {
                return 0;
            }

            int realDamage = 0;
            if (orgDmg > 0 && defender.decreaseShieldHp(attacker, dmgType, orgDmg))
            {
                frame.damage = orgDmg;
                frame.damageType = dmgType;
                frame.realDamage = orgDmg;

                frame.damageToShield = true;
                frame.targetIsDead = false;
            }
            else
            {
                if (dmg > 0)
                {
                    // Whether the shield is usable depends on the Physical bit of
                    // frame.skillMarkType, not the skill header. The value of that field is set
                    // outside this method.
                    bool shieldAvailable = ((frame.skillMarkType & (int)SkillMarkType.Physical) != (int)SkillMarkType.None);
                    realDamage = defender.decreaseHp(attacker, shieldAvailable, dmgType, dmg, orgDmg, doReaction);
                }

                // 무적 시간에 만드는 투명 보호막 제거
                defender.updateBuffDebuff((int)BuffDebuffType.Damaged);

                // The flags are checked in order, so NonDamage wins over StrongDamage, which wins
                // over WeakDamage. At most one of them is set.
                if (dmg <= 0)
                {
                    frame.setFlag((int)FrameFlag.NonDamage);
                }
                else if (isStrongDmg == true)
                {
                    frame.setFlag((int)FrameFlag.StrongDamage);
                }
                else if (isWeakDmg == true)
                {
                    frame.setFlag((int)FrameFlag.WeakDamage);
                }

                frame.damage = dmg;
                frame.damageType = dmgType;
                frame.realDamage = realDamage;
                frame.damageToShield = false;
                frame.targetIsDead = defender.isDead();
            }
            return realDamage;
        }

        /// <summary>
        /// Calls summonMember amount times with self as the summoner, using the invoker's world. An
        /// amount of 0 or less summons nothing, and the frame is left unchanged.
        /// </summary>
        void procSummonOp(Frame frame, Monster invoker, Monster self, Monster target, SkillSummonOpInfo skillSummonOpInfo)
        {
            for (int i = 0; i < skillSummonOpInfo.amount; ++i)
            {
                invoker.getWorld().summonMember(self, skillSummonOpInfo.raceType, skillSummonOpInfo.grade,
                    skillSummonOpInfo.level, skillSummonOpInfo.keepTime);
            }
        }
    }
}
