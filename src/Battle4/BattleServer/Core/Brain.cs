/*
 * Runs one monster's battle AI one tick at a time through think(). Each tick first applies poison
 * damage and ends berserk when its invoker is gone. It then gives the tick to the first of these
 * that claims it: frozen or stun, an already launched skill, fear runaway, an ongoing or new
 * retreat, or a pending power-up. Only after all of those does it call the subclass's doThink()
 * and then choose a target, move and launch. The chosen skill's mark type decides which nested
 * filter scores targets, and the winner is cached and rechecked on a timer. State callbacks and
 * onDamaged fill fields that think() reads later, and setBody must be called first because think()
 * dereferences _body without a null check.
 */
using System;

namespace Core {
    public abstract class Brain {
        /// <summary>
        /// HealTargetFilter rejects any target whose HP ratio is at or above this value, so a
        /// target at exactly 80 is not healed.
        /// </summary>
        public const int HealHpRatio = 80; // 체력 비율이 80 미만인 몹만 힐 시킴.
        public const int HealTargetWeightByHp = 15000;
        public const int BuffTargetWeightByRole = 200 * 32; 

        /// <summary>
        /// Set only through setBody; protected so subclass doThink() implementations can read and
        /// act on the controlled monster.
        /// </summary>
        protected Monster _body = null;
        /// <summary>
        /// Incremented each time Fear is added in onStateAdded and cleared only by onBattleBegin,
        /// so it counts fears across one battle.
        /// </summary>
        private int _fearAccumCnt = 0;
        /// <summary>
        /// (-1, -1) marks "no run yet". Once set, updateFear reuses this direction to pick the next
        /// destination after each arrival.
        /// </summary>
        private Vec2 _lastFearRunawayDir;
        /// <summary>
        /// The grid-aligned point the feared body is currently running to, computed by
        /// resetFearRunawayTarPos.
        /// </summary>
        private Vec2 _lastFearRunawayTarPos; 

        /// <summary>
        /// The poisoning fields are filled when Poisoning is added and zeroed when it is removed;
        /// updatePoisoning reads them every tick while the state lasts.
        /// </summary>
        private Monster _poisoningInvoker = null;
        private int _poisoningDamage = 0;
        /// <summary>
        /// Countdown in ticks to the next poison hit; starting at 0 makes the first hit land on the
        /// next tick.
        /// </summary>
        private int _poisoningDamageDelayTick = 0;

        /// <summary>
        /// The monster that caused Berserk. findSkillTarget returns it before any scan when the
        /// filter prefers aggro, and updateAnger ends Berserk once it dies or becomes invalid.
        /// </summary>
        private Monster _angerInvoker = null;

        /// <summary>
        /// True while a retreat toward an ally is in progress; updateFallback drives it and clears
        /// it when the retreat ends.
        /// </summary>
        private bool _isFallback = false;
        /// <summary>
        /// Throttles the HP check in fallback(), which runs again only after this counts down to
        /// zero.
        /// </summary>
        private int _fallbackCheckDelayTick = 0;

        /// <summary>
        /// A one-shot request set by useNewType() and consumed by newtype().
        /// </summary>
        private bool _useNewType = false;

        /// <summary>
        /// Countdown that limits how often a launched skill is re-validated; it is refilled from
        /// the battle parameters after each full check.
        /// </summary>
        private int _checkAndCancelLaunchedSkillDelayTick = 0;
        /// <summary>
        /// Cached skill target, kept across ticks by internalUpdateSkillTarget and cleared whenever
        /// a skill is selected or cancelled.
        /// </summary>
        private Monster _curSkillTarget = null;
        /// <summary>
        /// Ticks left before the cached target is compared with a fresh search.
        /// </summary>
        private int _changeSkillTargetDelayTick = 0;
        /// <summary>
        /// Counts hits taken; fallback() does nothing while this is zero, so a monster that was
        /// never hit never retreats.
        /// </summary>
        private int _damagedCount = 0;

        protected abstract void doThink();

        /// <summary>
        /// Sets the same defaults as onBattleBegin, except that _body stays null until setBody is
        /// called.
        /// </summary>
        protected Brain() {
            _body = null;
            _fearAccumCnt = 0;
            _lastFearRunawayDir = new Vec2(-1, -1);
            _lastFearRunawayTarPos = new Vec2(-1, -1);
            _poisoningInvoker = null;
            _poisoningDamage = 0;
            _poisoningDamageDelayTick = 0;
            _angerInvoker = null;
            _isFallback = false;
            _fallbackCheckDelayTick = 0;
            _useNewType = false;
            _curSkillTarget = null;
            // Starts with a full delay, so a skill launched right after creation is not
            // re-validated on its first ticks.
            _checkAndCancelLaunchedSkillDelayTick = Global.timeToTick(BalanceManager.getBattleParameter().checkAndCancelLaunchedSkillDelay);
            _changeSkillTargetDelayTick = 0;
            _damagedCount = 0;
        }

        public void setBody(Monster body) {
            _body = body;
        }

        public int getFearAccumCnt() {
            return _fearAccumCnt;
        }

        public Monster getCurSkillTarget() {
            return _curSkillTarget;
        }

        /// <summary>
        /// Resets every per-battle field to the constructor's values while keeping _body. Any new
        /// field must be reset here as well as in the constructor.
        /// </summary>
        public void onBattleBegin() {
            _fearAccumCnt = 0;
            _lastFearRunawayDir = new Vec2(-1, -1);
            _lastFearRunawayTarPos = new Vec2(-1, -1);
            _poisoningInvoker = null;
            _poisoningDamage = 0;
            _poisoningDamageDelayTick = 0;
            _angerInvoker = null;
            _isFallback = false;
            _fallbackCheckDelayTick = 0;
            _useNewType = false;
            _curSkillTarget = null;
            _checkAndCancelLaunchedSkillDelayTick = Global.timeToTick(BalanceManager.getBattleParameter().checkAndCancelLaunchedSkillDelay);
            _changeSkillTargetDelayTick = 0;
            _damagedCount = 0;

    }

        public void onMarchEnd() {
        }
        /// <summary>
        /// Feeds only the fallback() gate; nothing in this class ever decrements the count.
        /// </summary>
        public void onDamaged(Monster attacker) {
        _damagedCount++;
        }
        public void onActionDelayReset() {
        }

    
        /// <summary>
        /// The invoker is dereferenced for Fear, so callers must pass a non-null invoker for that
        /// state; other states store it or ignore it.
        /// </summary>
        public void onStateAdded(int type, Monster invoker) {
            switch (type) {
                case Const.eMonsterState.WaitForDestroy:
                    // Destruction cancels the selected skill unless that skill is marked
                    // NotCancelByDestroyState. With no skill selected nothing is cancelled.
                    if (_body.getSelectedSkill() != null && _body.getSelectedSkill().checkSkillMarkType(Const.eSkillMarkType.NotCancelByDestroyState) == false) {
                        cancelSkill();
                    }
                    break;
                case Const.eMonsterState.Frozen:
                    cancelSkill();
                    // Frozen and Stun cancel the skill and re-add the body to the world's
                    // colliders, the same call updateWaiting makes on every idle tick.
                    this._body.getWorld().addCollider(this._body);
                    break;
                case Const.eMonsterState.Stun:
                    cancelSkill();
                    this._body.getWorld().addCollider(this._body);
                    break;
                case Const.eMonsterState.Escape:
                    cancelSkill();
                    // Escape drops every aggro entry, so the monster holds no grudge when the
                    // state ends.
                    _body.getAggroList().removeAll();
                    break;
                case Const.eMonsterState.Berserk:
                    cancelSkill();
                    _body.getAggroList().removeAll();
                    // Aggro is cleared and the invoker stored, so targeting under Berserk comes
                    // from the invoker and not from earlier aggro.
                    _angerInvoker = invoker;
                    break;
                case Const.eMonsterState.Fear:
                    cancelSkill();
                    // The direction points from the invoker to the body, so the body runs away.
                    // For example, body (10,10) and invoker (4,10) give dir (6,0), so it flees
                    // toward +x.
                    Vec2 dir = _body.getPos() - invoker.getPos();
                    resetFearRunawayTarPos(dir);
                    _fearAccumCnt++;
                    break;
                case Const.eMonsterState.Poisoning:
                    _poisoningInvoker = invoker;
                    // The damage per hit is computed once, from the body's info at the moment the
                    // state is added, and stays fixed until the state is removed.
                    _poisoningDamage = BalanceManager.getBattleParameter().calcPoisoningDamage(_body.getInfo());
                    // With 0, the first updatePoisoning decrement takes the counter to -1, so
                    // damage lands on the very next tick.
                    _poisoningDamageDelayTick = 0;
                    break;
            }
        }

        /// <summary>
        /// Only Berserk and Poisoning have cleanup. Escape is a no-op, and Fear, Frozen and Stun
        /// fall through with no case, so the fear direction and destination keep their last values.
        /// </summary>
        public void onStateRemoved(int type) {
            switch (type) {
                case Const.eMonsterState.Escape:
                    break;
                case Const.eMonsterState.Berserk:
                    // Clears the aggro built up while berserk, so the monster does not keep
                    // chasing the invoker on hatred alone.
                    _body.getAggroList().removeAll();
                    _angerInvoker = null;
                    break;
                case Const.eMonsterState.Poisoning:
                    _poisoningInvoker = null;
                    _poisoningDamage = 0;
                    _poisoningDamageDelayTick = 0;
                    break;
            }
        }

        /// <summary>
        /// Uses a pending useNewType() request. If mana is available it runs the new-type skill,
        /// applies a percent buff to every ability, marks the record and the state, and sends a
        /// frame to the client. Returning true ends this tick of think().
        /// </summary>
        private bool newtype() {
            // While the boost state is already active, the method returns before the flag is
            // cleared, so the request stays pending and is retried once NewTypeInc ends.
            if (_body.checkState(Const.eMonsterState.NewTypeInc) == true) {
                return false;
            }

            if (_useNewType == false) {
                return false;
            }

            // The flag is cleared before the mana check, so a request that fails for lack of mana
            // is used up and not retried.
            _useNewType = false;

            if (_body.getTeam().useManaByNewType() == false) {
                return false;
            }

            _body.executeNewTypeSkill();

            // A single rate is computed and saved on the body, then applied as a percent modifier
            // to each ability index from ABILITY_BEGIN through ABILITY_END inclusive.
            int newTypeIncRate = BalanceManager.getBattleParameter().calcNewTypeAbilityIncRate(_body.getInfo());
            _body.saveNewTypeIncRate(newTypeIncRate);

            // The team parameter newTypeTick is passed both as the buff id and as the last
            // argument of addState.
            int newTypeId = BalanceManager.getTeamParameter().newTypeTick;
            for (int i = ConstG.ABILITY_BEGIN; i <= ConstG.ABILITY_END; i++) {
                _body.getInfo().addBuffDebuff(i, newTypeIncRate, ConstG.OP_TYPE_PERCENT, newTypeId, 0, true);
            }

            _body.getRecord().isNewtype = true;

            _body.addState(-1, Const.eMonsterState.NewTypeInc, _body, newTypeId);

            Frame frame = Frame.create(-1, _body, _body, 0);
            frame.defender = _body;
            frame.updateBuffDebuff = true;
            frame.newTypeIncRate = newTypeIncRate;
            // Copies the body's current buff/debuff list into the frame by ref, so the client
            // receives the whole list after the boost.
            _body.getInfo().getMutableBuffDebuffList(ref frame.buffDebuffs);

            _body.getProtocol().onMonsterAddBattleFrame(frame);

            return true;
        }

        /// <summary>
        /// Runs every tick, even while frozen or stunned, so Berserk ends as soon as its invoker
        /// dies, becomes invalid, or was never recorded.
        /// </summary>
        private void updateAnger() {
            if (_body.checkState(Const.eMonsterState.Berserk) == true) {
                if (_angerInvoker == null || _angerInvoker.isDead() == true || _angerInvoker.isInvalidTarget() == true) {
                    _angerInvoker = null;
                    _body.removeState(Const.eMonsterState.Berserk);
                }
            }
        }

        /// <summary>
        /// While poisoned, counts down and on reaching zero deals one damage-over-time hit, then
        /// refills the delay from the battle parameters. The bool result is ignored by think(), so
        /// poison never consumes a tick.
        /// </summary>
        private bool updatePoisoning() {
            if (_body.checkState(Const.eMonsterState.Poisoning) == true) {
                _poisoningDamageDelayTick -= 1;
                if (_poisoningDamageDelayTick <= 0) {
                    // The same value is passed as both the damage and the reduced damage, and the
                    // frame reports it as both damage and realDamage.
                    int reduceDamage = _poisoningDamage;
                    int damage = reduceDamage;

                    // A hit lands only when HP exceeds damage + 1, so poison can never kill. For
                    // example, with damage 50, HP 52 drops to 2, while HP 51 skips the hit because
                    // 51 > 51 is false. The delay below is still refilled.
                    if (_body.getCurHp() > damage + 1) {
                        _body.decreaseHp(_poisoningInvoker, false, Const.eDamageType.Dot, damage, reduceDamage, true);

                        Frame frame = Frame.create(-1, _body, _body, 0);
                        frame.damageToShield = false;
                        frame.damageType = Const.eDamageType.Dot;
                        frame.damage = damage;
                        frame.realDamage = damage;
                        frame.flag |= Const.eFrameFlag.Poisoning;

                        _body.getProtocol().onMonsterAddBattleFrame(frame);
                    }

                    _poisoningDamageDelayTick = Global.timeToTick(BalanceManager.getBattleParameter().poisoningDamageDelay);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A true result makes think() stop before skills, movement or retreat, so a frozen body
        /// only takes poison and berserk updates.
        /// </summary>
        private bool updateFrozen() {
            if (_body.checkState(Const.eMonsterState.Frozen) == true) {
                return true;
            }
            return false;
        }

        private bool updateStun() {
            if (_body.checkState(Const.eMonsterState.Stun) == true) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks a destination fearRunawayMaxDist along dir. If that spot collides, the nearest
        /// free grid-aligned point between the body and the spot is used instead, and if none
        /// exists the body's current position becomes the destination. A free spot is snapped to
        /// the grid. The direction is stored in every branch.
        /// </summary>
        private void resetFearRunawayTarPos(Vec2 dir) {
            Vec2 tarPos = _body.getTargetPosTo(dir, BalanceManager.getBattleParameter().fearRunawayMaxDist);
            if (_body.getWorld().isCollide(tarPos, _body.getId()) == true) {
                if (_body.getWorld().getNearestNotCollideAlignPos(_body.getPos(), tarPos, ref tarPos, _body.getWorld().getCellSize(), _body.getId()) == false) {
                    _lastFearRunawayDir = dir;
                    _lastFearRunawayTarPos = _body.getPos();
                }
                else {
                    _lastFearRunawayDir = dir;
                    _lastFearRunawayTarPos = tarPos;
                }
            }
            else {
                tarPos = _body.getWorld().alignToGridPos(tarPos);
                _lastFearRunawayDir = dir;
                _lastFearRunawayTarPos = tarPos;
            }
        }

        /// <summary>
        /// While feared, moves toward the stored destination. When moveTo returns true a new
        /// destination is computed from the same direction, so the body keeps fleeing on one
        /// heading. The tick is consumed whether or not it arrived.
        /// </summary>
        private bool updateFear() {
            if (_body.checkState(Const.eMonsterState.Fear) == true) {
                if (_body.moveTo(_lastFearRunawayTarPos) == true) {
                    resetFearRunawayTarPos(_lastFearRunawayDir);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a retreat only when all of these hold: the body has been hit, no retreat is
        /// running, the throttle has expired, the body is not a Boss, and HP is at or below its
        /// step's threshold. Returning true ends the tick after sending FallBackStart.
        /// </summary>
        private bool fallback() {
            if (_damagedCount <= 0) {
                return false;
            }

            if (_isFallback == true) {
                return false;
            }

            if (_fallbackCheckDelayTick > 0) {
                _fallbackCheckDelayTick -= 1;
                return false;
            }

            int aggressionStep = _body.getInfo().getTacticsAggressionStep();
            if (aggressionStep == Const.eMonsterTacticsAggressionStep.Boss) {
                return false;
            }

            // The aggression step indexes the per-step threshold array directly, so every non-Boss
            // step must be a valid index. With a threshold of 30, an HP ratio of exactly 30
            // already qualifies.
            int fallbackHpRatio = BalanceManager.getBattleParameter().aggressionFallbackHpRatioPerStep[aggressionStep];
            if (_body.getCurHpRatio() <= fallbackHpRatio) {
                // A healer is preferred, but if the nearest healer is the body itself, the nearest
                // ally is used instead.
                Monster friend = _body.findNearestHealer();
                if (friend == null || friend == _body) {
                    friend = _body.findNearestAlly();
                }

                bool existNearFriend = false;
                if (friend != null) {
                    int cellSize = _body.getWorld().getCellSize();
                    Vec2 friendPos = friend.getPos();
                    Vec2 myPos = _body.getPos();
                    Vec2 targetPos = _body.getWorld().alignToGridPos(myPos);
                    // 1.5 cells in integer arithmetic. For example, cellSize 40 gives 40 + 20 =
                    // 60.
                    int nearFriendDist = cellSize + cellSize / 2;

                    // existNearFriend becomes true when the friend is outside 1.5 cells of the
                    // body's grid-aligned position, so a retreat starts only when there is
                    // distance to close. A friend already close by, or no friend at all, returns
                    // false.
                    if (_body.isTargetPosInDist(targetPos, friendPos, 0, nearFriendDist) == false) {
                        existNearFriend = true;
                    }
                }

                // The throttle is refilled whenever the HP check passes, whether or not a retreat
                // starts, so the next attempt waits the full fallbackCheckDelay.
                _fallbackCheckDelayTick = Global.timeToTick(BalanceManager.getBattleParameter().fallbackCheckDelay);
                if (existNearFriend == false) {
                    return false;
                }

                _isFallback = true;

                Frame frame = Frame.create(-1, _body, _body, 0);
                frame.flag |= Const.eFrameFlag.FallBackStart;
                _body.getProtocol().onMonsterAddBattleFrame(frame);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Drives an active retreat each tick. It returns true while still moving and ends the
        /// retreat on arrival, or at once when there is no friend or no free spot. Unlike
        /// fallback(), a healer that is the body itself is not replaced by an ally here.
        /// </summary>
        private bool updateFallback() {
            if (_isFallback == false) {
                return false;
            }

            Monster friend = _body.findNearestHealer();
            if (friend == null) {
                friend = _body.findNearestAlly();
            }

            bool existNearFriend = false;
            if (friend != null) {
                int cellSize = _body.getWorld().getCellSize();
                Vec2 friendPos = friend.getPos();
                Vec2 myPos = _body.getPos();
                Vec2 targetPos = _body.getWorld().alignToGridPos(myPos);
                int nearFriendDist = cellSize + cellSize / 2;
                bool canUpdateTargetPos = true;
                Vec2 newTargetPos = Vec2.Zero;

                // If the body is not overlapping anything and its aligned cell is already within
                // 1.5 cells of the friend, it simply settles on that cell. Otherwise it looks for
                // the nearest free aligned cell between itself and the friend.
                if (_body.getWorld().isCollide(_body) == false && _body.isTargetPosInDist(targetPos, friendPos, 0, nearFriendDist) == true) {
                    newTargetPos = targetPos;
                }
                else {
                    if (_body.getWorld().getNearestNotCollideAlignPos(myPos, friendPos, ref newTargetPos, cellSize, _body.getId()) == false) {
                        canUpdateTargetPos = false;
                    }
                }

                if (canUpdateTargetPos == true) {
                    // moveTo returning false means the body has not arrived, so the retreat stays
                    // active and the next tick continues it.
                    if (_body.moveTo(newTargetPos) == false) {
                        return true;
                    }
                    existNearFriend = true;
                }
            }

            // From here the retreat is over: the flag is cleared, FallBackEnd is sent and aggro is
            // wiped, whether the body arrived or found no friend or spot.
            _isFallback = false;

            Frame frame = Frame.create(-1, _body, _body, 0);
            frame.flag |= Const.eFrameFlag.FallBackEnd;
            _body.getProtocol().onMonsterAddBattleFrame(frame);

            _body.getAggroList().removeAll();

            if (existNearFriend == true) {
                // If the body still overlaps something on arrival, the tick is consumed and the
                // movement penalty and collider registration are skipped.
                if (_body.getWorld().isCollide(_body) == true) {
                    return true;
                }

                // A successful arrival adds a movement penalty delay and registers the body as a
                // collider, then returns false so think() continues with the remaining steps this
                // same tick.
                _body.addMovePenaltyDelayTick(Global.timeToTick(BalanceManager.getBattleParameter().fallbackAfterMovePenaltyDelay));
                _body.getWorld().addCollider(_body);
            }

            return false;
        }

        /// <summary>
        /// Called on every tick where the body acts but does not move (action delay, no target), so
        /// the world keeps it registered at its current spot.
        /// </summary>
        private void updateWaiting() {
            _body.getWorld().addCollider(_body);
        }

        /// <summary>
        /// Re-validates a skill that is already launched, at most once per
        /// checkAndCancelLaunchedSkillDelay. It cancels the skill when the target is dead or
        /// invalid, when a ranged skill's target has left range, or when a shout or self-target
        /// heal's target is already healthy enough.
        /// </summary>
        private void checkAndCancelLaunchedSkill() {
            if (_body.isSkillLaunched() == false) {
                return;
            }

            if (_body.getSelectedSkill() == null) {
                return;
            }

            // 발사됬지만 캔슬시킬수 있게, 몹끼리 공격방향 보고서 뒤로 획 돌아서 공격하는 문제를 회피하기 위해 이걸 넣음.
            if (_checkAndCancelLaunchedSkillDelayTick > 0) {
                _checkAndCancelLaunchedSkillDelayTick -= 1;
                return;
            }

            // With no launch target the method returns before the delay is refilled, so the check
            // repeats on every tick until a target exists.
            if (_body.getLaunchSkillTarget() == null) {
                return;
            }

            Monster target = _body.getLaunchSkillTarget();
            SkillInfo skillInfo = _body.getSelectedSkill().getInfo();
            if (skillInfo == null) {
                return;
            }
            // Extra range slack by search type: FAR_FIND allows 2.5 cells and NEAR_FIND allows
            // half a cell. For example, with cellSize 40 and maxDist 80, a far skill stays valid
            // up to 80 + 100 = 180 and a near skill up to 80 + 20 = 100. Other skills get no
            // slack.
            int cellSize = _body.getWorld().getCellSize();
            int existFriendDist = 0;
            if ((skillInfo.header.skillMarkType & ConstG.SKILL_MARK_TYPE_FAR_FIND) != 0) {
                existFriendDist = cellSize * 2 + cellSize / 2;
            }
            else if ((skillInfo.header.skillMarkType & ConstG.SKILL_MARK_TYPE_NEAR_FIND) != 0) {
                existFriendDist = cellSize / 2;
            }

            bool cancelLaunchedSkill = false;
            if (target.isDead() == true || target.isInvalidTarget() == true) {
                cancelLaunchedSkill = true;
            }
            else if ((skillInfo.header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) == 0 && (skillInfo.header.skillMarkType & ConstG.SKILL_MARK_TYPE_SELF_TARGET) == 0) {
                if (_body.isTargetInDist(_body.getPos(), target, 0, skillInfo.header.maxDist + existFriendDist) == false) {
                    cancelLaunchedSkill = true;
                }
            }
            else if (_body.getSelectedSkill().checkSkillMarkType(Const.eSkillMarkType.Heal) == true) {
                if (target.getCurHpRatio() >= Const.eMonster.NotHealHpRatio1) {
                    cancelLaunchedSkill = true;
                }
            }

            if (cancelLaunchedSkill) {
                cancelSkill();
            }
            // The delay is refilled after every full check, whether or not the skill was
            // cancelled.
            _checkAndCancelLaunchedSkillDelayTick = Global.timeToTick(BalanceManager.getBattleParameter().checkAndCancelLaunchedSkillDelay);
        }

        /// <summary>
        /// After a possible cancel, a skill that is still launched holds the body: it waits out the
        /// action delay and then executes. Either way the tick is consumed, so movement and new
        /// selection wait until the skill resolves.
        /// </summary>
        private bool waitForLaunchedSkill() {
            checkAndCancelLaunchedSkill();

            if (_body.isSkillLaunched() == true) {
                if (_body.getActionDelayTick() > 0) {
                    return true;
                }
                _body.executeSkill();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Step order sets priority. Poison and anger always run first. Frozen or stun then blocks
        /// everything else, and a launched skill blocks fear, retreat and new selection. Fear comes
        /// before retreat, and the power-up request is checked before the action delay.
        /// </summary>
        public void think() {
            updatePoisoning();
            updateAnger();

            if (updateFrozen() == true) {
                return;
            }

            if (updateStun() == true) {
                return;
            }

            if (waitForLaunchedSkill() == true) {
                return;
            }

            if (updateFear() == true) {
                return;
            }

            if (updateFallback() == true) {
                return;
            }

            if (fallback() == true) {
                return;
            }

            if (newtype() == true) {
                return;
            }

            // Action delay still pending: the body only re-registers as a collider and skips skill
            // selection.
            if (_body.getActionDelayTick() > 0) {
                updateWaiting();
                return;
            }
            // Subclasses are expected to select a skill here, typically via selectSkill, which
            // clears the cached target.
            doThink();

            Monster target = updateSkillTarget(_body.getSelectedSkill());
            // With no valid target, or a buff/debuff that checkSelectSkill judges pointless, the
            // selection is dropped and the body idles this tick.
            if (target == null || checkSelectSkill(_body.getSelectedSkill()) == false) {
                cancelSkill();
                updateWaiting();
                return;
            }
            // The skill launches only on the tick moveTo reports arrival at the in-range position.
            // Earlier ticks only move the body.
            if (moveForSkill(_body.getSelectedSkill(), target) == true) {
                _body.launchSkill(target);
            }
        }

        /// <summary>
        /// Clears the cached target so the new skill searches from scratch, then delegates to the
        /// body with a checker that holds a back-reference to this brain. checkAnd is passed
        /// through unchanged.
        /// </summary>
        protected bool selectSkill(int skillMarkType, bool checkAnd = false) {
            BrainSkillChecker checker = new BrainSkillChecker();
            checker.brain = this;

            _curSkillTarget = null;

            if (_body.selectSkill(skillMarkType, checkAnd, checker) == false) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cancels any launched skill, drops the selection and clears the cached target. Every
        /// state-driven interruption in this class goes through here.
        /// </summary>
        protected void cancelSkill() {
            if (_body.isSkillLaunched() == true) {
                _body.cancelLaunchedSkill();
                _curSkillTarget = null;
            }
            _body.unselectSkill();
            _curSkillTarget = null;
        }

        /// <summary>
        /// Self-target skills return the body, or null if the filter rejects it. Filters that
        /// prefer aggro return the berserk invoker at once. Otherwise the world is scanned, and
        /// each candidate that passes the shared checks is scored by the filter against a running
        /// best.
        /// </summary>
        private Monster findSkillTarget(Skill skill, bool fromEnemy, SkillTargetFilter filter) {
            if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SELF_TARGET) != 0) {
                if (filter.isInvalidTarget(skill, _body)) {
                    return null;
                }
                return _body;
            }

            // The invoker is returned without the filter's validity check. updateAnger, which runs
            // earlier in the same tick, has already cleared it if it died or became invalid.
            if ( filter.isPriorAggro() && _angerInvoker != null && _body.checkState(Const.eMonsterState.Berserk)) {
                return _angerInvoker;
            }

            // The running best starts at each filter's initial values and is captured by the
            // delegate, so filter.selectTarget's ref updates carry from one candidate to the next.
            // For example, DamageTargetFilter starts at 999999999, so the first valid candidate is
            // always closer.
            int target1CompareParam = filter.getCompareParamIntialVal();
            int target1CompareSubParam = filter.getCompareParamSubIntialVal();

            Monster found = _body.getWorld().findMonster(_body, fromEnemy, false, delegate(Monster target) {
                if (target.isDead() || target.isInvalidTarget()) {
                    return false;
                }

                if (filter.isInvalidTarget(skill, target)) {
                    return false;
                }

                // Candidates whose role or race does not match the skill's apply limits are
                // skipped before scoring.
                if ( MonsterRoleTypeUtil.isCompatible((MonsterRoleType)target.getInfo().roleType, (MonsterRoleType)skill.getInfo().header.applyLimitRoleType) == false ) {
                    return false;
                }

                if ( MonsterRaceTypeUtil.isCompatible(target.getInfo().raceType, skill.getInfo().header.applyLimitRaceType) == false ) {
                    return false;
                }

                return filter.selectTarget(skill, target, ref target1CompareParam, ref target1CompareSubParam);
            });

            if (found != null) {
                return found;
            }
            return null;
        }

        /// <summary>
        /// Keeps the cached target for about 1500 ms. The target is dropped when it dies, becomes
        /// invalid or fails the filter; a fresh search then runs and the timer restarts. When the
        /// timer expires it searches again but switches only to a target closer by more than one
        /// cell, then restarts the timer.
        /// </summary>
        private bool internalUpdateSkillTarget(Skill skill, bool fromEnemy, SkillTargetFilter filter) {
            if (_curSkillTarget != null) {
                if (_curSkillTarget.isDead() || _curSkillTarget.isInvalidTarget()) {
                    _curSkillTarget = null;
                }
                else if (filter.isInvalidTarget(skill, _curSkillTarget) == true) {
                    _curSkillTarget = null;
                }
            }

            if (_curSkillTarget == null) {
                _curSkillTarget = findSkillTarget(skill, fromEnemy, filter);
                _changeSkillTargetDelayTick = Global.timeToTick(1500); // 캐시값을 가지고 있는 시간.
            }
            else if (_changeSkillTargetDelayTick > 0) {
                _changeSkillTargetDelayTick -= 1;
                if (_changeSkillTargetDelayTick <= 0) {
                    Monster target = findSkillTarget(skill, fromEnemy, filter);
                    if (target != null && target != _curSkillTarget) {
                        float curTargetDist = _body.getPos().getDist(_curSkillTarget.getPos());
                        float newTargetDist = _body.getPos().getDist(target.getPos());
                        int cellSize = _body.getWorld().getCellSize();

                        // The switch compares distance only, not the filter's score. With cellSize
                        // 40 and a current target at 150, a new target at 100 wins because 150 >
                        // 140, but one at 115 does not because 150 > 155 is false.
                        if (curTargetDist > newTargetDist + cellSize) {
                            _curSkillTarget = target;
                        }
                    }
                    _changeSkillTargetDelayTick = Global.timeToTick(1500);
                }
            }

            return (_curSkillTarget != null);
        }

        /// <summary>
        /// Rejects a Buff or DeBuff skill when every one of its ops is judged pointless. Ops of
        /// other ability types are never counted, so any such op keeps the skill usable, while a
        /// buff or debuff skill with an empty op list is rejected because 0 == 0.
        /// </summary>
        public bool checkSelectSkill(Skill skill) {
            if (skill == null) {
                return false;
            }

            int cellSize = _body.getWorld().getCellSize();
            if (skill.checkSkillMarkType(Const.eSkillMarkType.Buff)) {
                int alreadyBuffedCnt = 0;
                SkillInfo skillInfo = skill.getInfo();
                for (int i = 0; i < skillInfo.buffOp.Count; i++) {
                    MonsterAbilityType type = (MonsterAbilityType)skillInfo.buffOp[i].abilityType;
                    if (type == MonsterAbilityType.MoveSpdRate) {
                        // A move-speed op counts as pointless when a monster found with the enemy
                        // flag set, other than the body, is within 1.5 cells. The debuff branch
                        // applies the same test.
                        if (findMobInNear(true, true, cellSize + cellSize / 2)) {
                            alreadyBuffedCnt++;
                        }
                    }

                    if (type == MonsterAbilityType.AllMagicDamReflectRate || type == MonsterAbilityType.AllMagicDamAbsorbRate || type == MonsterAbilityType.AllMagicResRate) {
                        // A magic-defense buff op counts as pointless when no monster found with
                        // the enemy flag set deals magic damage, either by default or through a
                        // skill. The debuff branch searches with the flag cleared.
                        if (findMobAsDamageType(true, true, Const.eDamageType.All_Magic) == false) {
                            alreadyBuffedCnt++;
                        }
                    }

                    if (type == MonsterAbilityType.AllPhysicalDamReflectRate || type == MonsterAbilityType.AllPhysicalDamAbsorbRate || type == MonsterAbilityType.AllPhysicalDefRate) {
                        if (findMobAsDamageType(true, true, Const.eDamageType.All_Physical) == false) {
                            alreadyBuffedCnt++;
                        }
                    }
                }

                if (alreadyBuffedCnt == skillInfo.buffOp.Count) {
                    return false;
                }
            }

            if (skill.checkSkillMarkType(Const.eSkillMarkType.DeBuff)) {
                int alreadyDebuffedCnt = 0;
                SkillInfo skillInfo = skill.getInfo();
                for (int i = 0; i < skillInfo.debuffOp.Count; i++) {
                    MonsterAbilityType type = (MonsterAbilityType)skillInfo.debuffOp[i].abilityType;
                    if (type == MonsterAbilityType.MoveSpdRate) {
                        if (findMobInNear(true, true, cellSize + cellSize / 2)) {
                            alreadyDebuffedCnt++;
                        }
                    }

                    if (type == MonsterAbilityType.AllMagicDamReflectRate || type == MonsterAbilityType.AllMagicDamAbsorbRate || type == MonsterAbilityType.AllMagicResRate) {
                        if (findMobAsDamageType(false, false, Const.eDamageType.All_Magic) == false) {
                            alreadyDebuffedCnt++;
                        }
                    }
                    
                    if (type == MonsterAbilityType.AllPhysicalDamReflectRate || type == MonsterAbilityType.AllPhysicalDamAbsorbRate || type == MonsterAbilityType.AllPhysicalDefRate) {
                        if (findMobAsDamageType(false, false, Const.eDamageType.All_Physical) == false) {
                            alreadyDebuffedCnt++;
                        }
                    }
                }

                if (alreadyDebuffedCnt == skillInfo.debuffOp.Count) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when any living, valid monster on the chosen side matches damageType as a bitmask,
        /// either in its default damage type or in one of its skills. The body itself can be
        /// excluded with skipSelf.
        /// </summary>
        private bool findMobAsDamageType(bool enemy, bool skipSelf, int damageType) {
            Monster found = _body.getWorld().findMonster(_body, enemy, true, delegate(Monster target) {
                if (skipSelf && target == _body) {
                    return false;
                }

                if (target.isDead() || target.isInvalidTarget()) {
                    return false;
                }

                if ((target.getInfo().getDefaultDamageType() & damageType) != 0) {
                    return true;
                }

                if (target.getInfo().hasSkillAsDamageType(damageType) == true) {
                    return true;
                }

                return false;
            });

            return (found != null);
        }

        /// <summary>
        /// True when any living, valid monster on the chosen side, optionally excluding the body,
        /// lies within dist of the body.
        /// </summary>
        private bool findMobInNear(bool enemy, bool skipSelf, int dist) {
            Monster found = _body.getWorld().findMonster(_body, enemy, true, delegate(Monster target) {
                if (skipSelf && target == _body) {
                    return false;
                }

                if (target.isDead() || target.isInvalidTarget()) {
                    return false;
                }

                if (_body.isTargetInDist(_body.getPos(), target, 0, dist) == true) {
                    return true;
                }

                return false;
            });

            return (found != null);
        }

        /// <summary>
        /// Picks the filter by the first matching mark in this order: Heal, Buff, DeBuff, Bless,
        /// Curse, Damage, then any Anger mark. Heal, Buff and Bless search with fromEnemy false;
        /// the others search with it true. A skill with none of these marks leaves the cached
        /// target unchanged and returns it.
        /// </summary>
        public Monster updateSkillTarget(Skill skill) {
            if (skill == null) {
                return null;
            }

            if (skill.checkSkillMarkType(Const.eSkillMarkType.Heal)) {
                HealTargetFilter heal = new HealTargetFilter(_body);
                internalUpdateSkillTarget(skill, false, heal);
            }
            else if (skill.checkSkillMarkType(Const.eSkillMarkType.Buff)) {
                BuffTargetFilter buff = new BuffTargetFilter(_body);
                internalUpdateSkillTarget(skill, false, buff); 
            }
            else if (skill.checkSkillMarkType(Const.eSkillMarkType.DeBuff)) {
                DebuffTargetFilter debuff = new DebuffTargetFilter(_body);
                internalUpdateSkillTarget(skill, true, debuff);
            }
            else if (skill.checkSkillMarkType(Const.eSkillMarkType.Bless)) {
                BlessTargetFilter bless = new BlessTargetFilter(_body);
                internalUpdateSkillTarget(skill, false, bless);
            }
            else if (skill.checkSkillMarkType(Const.eSkillMarkType.Curse)) {
                CurseTargetFilter curse = new CurseTargetFilter(_body);
                internalUpdateSkillTarget(skill, true, curse);
            }
            else if (skill.checkSkillMarkType(Const.eSkillMarkType.Damage)) {
                DamageTargetFilter damage = new DamageTargetFilter(_body);
                internalUpdateSkillTarget(skill, true, damage);
            }
            else if (skill.checkSkillMarkType(Const.eSkillMarkType.Anger1) || skill.checkSkillMarkType(Const.eSkillMarkType.Anger2) || skill.checkSkillMarkType(Const.eSkillMarkType.Anger3) || skill.checkSkillMarkType(Const.eSkillMarkType.Anger4)) {
                AngerTargetFilter anger = new AngerTargetFilter(_body);
                internalUpdateSkillTarget(skill, true, anger);
            }
            return _curSkillTarget;
        }

        /// <summary>
        /// Chooses the movement check by the skill's shape and fills outTarNearPos with the spot to
        /// move to. Self-targeting, a maxDist of 999 and shout skills use the self check; NEAR_FIND
        /// and FAR_FIND use range checks against the target. A skill with none of these returns
        /// false and so cannot be used.
        /// </summary>
        private bool canMoveForSkill(Skill skill, Monster target, ref Vec2 outTarNearPos) {
        if (skill == null) {
                return false;
            }

            if (_body == target) {
                return _body.canMoveForSelf(ref outTarNearPos);
            }

            int minDist = skill.getInfo().header.minDist;
            int maxDist = skill.getInfo().header.maxDist;
            int skillMarkType = skill.getInfo().header.skillMarkType;

            if (maxDist == 999 || (skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                return _body.canMoveForSelf(ref outTarNearPos);
            }

            if ((skillMarkType & ConstG.SKILL_MARK_TYPE_NEAR_FIND) != 0) {
                return _body.canMoveForShortDistSkill(target, maxDist, ref outTarNearPos);
            }

            if ((skillMarkType & ConstG.SKILL_MARK_TYPE_FAR_FIND) != 0) {
                return _body.canMoveForLongDistSkill(target.getPos(), minDist, maxDist, ref outTarNearPos);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when a spot exists and moveTo reports arrival there; think() uses that
        /// true result as the signal to launch.
        /// </summary>
        private bool moveForSkill(Skill skill, Monster target) {
            Vec2 targetNearPos = Vec2.Zero;
            if (canMoveForSkill(skill, target, ref targetNearPos) == false) {
                return false;
            }

            if (_body.moveTo(targetNearPos) == true) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the pending request. It is used on a later think() tick, or kept while the boost is
        /// already active.
        /// </summary>
        public void useNewType() {
            _useNewType = true;
        }

        public bool isFallback() {
            return _isFallback;
        }

        /// <summary>
        /// Picks the candidate with the lowest HP ratio. The strict &lt; keeps the first candidate
        /// found on ties.
        /// </summary>
        private class HealTargetFilter : SkillTargetFilter
        {
            public HealTargetFilter(Monster body)
            {
                _body = body;
            }
            public override bool selectTarget(Skill skill, Monster target, ref int minHpRatio, ref int reserve) {
                int hpRatio = target.getCurHpRatio();
                if (hpRatio < minHpRatio) {
                    minHpRatio = hpRatio;
                    return true;
                }
                return false;
            }


            // 필터 규칙
            // 체력이 80% 미만이여야 함.
            // 거리 계산을 했을 때 현재 위치에서 힐 스킬의 사정거리 내에 들어와 있어야 함.
            public override bool isInvalidTarget(Skill skill, Monster target) {
                if (target.getCurHp() == 99999999) {
                    return true;
                }
                if (target.getCurHpRatio() >= Brain.HealHpRatio) {
                    return true;
                }

                // Shout heals skip both range checks below, so any ally under the HP ratio
                // qualifies.
                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }

                // When the first heal op does not scale from max HP, the target must already be in
                // range from the current position. Otherwise only the movement check below
                // applies.
                if ((skill.getInfo().healOp.Count > 0) && skill.getInfo().healOp[0].calcAmount.refAbility1 != ConstG.HEAL_REF_ABILITY_MAX_HP && _body.canLaunchSkillToTargetInCurPos(skill, target) == false) {
                    return true;
                }

                Vec2 myTargetPos = Vec2.Zero;
                if (_body.getBrain().canMoveForSkill(skill, target, ref myTargetPos) == false) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Highest buff priority wins, and ties go to the higher battle power. Both running values
        /// start at -1, so the first valid candidate always wins. For example, priorities 200 and
        /// 200 with powers 500 and 800 make the second candidate the final pick.
        /// </summary>
        private class BuffTargetFilter : SkillTargetFilter
        {
            public BuffTargetFilter(Monster body)
            {
                _body = body;
            }

            public override int getCompareParamIntialVal() {
                return -1;
            }

            public override int getCompareParamSubIntialVal() {
                return -1;
            }

            public override bool selectTarget(Skill skill, Monster target, ref int maxBuffPriority, ref int maxBattlePower) {
                int targetBattlePower = BalanceManager.getBattleParameter().calcMonsterBattlePower(target.getInfo());
                int buffPriority = BalanceManager.getBattleParameter().calcBuffPriortyPoint(target.getInfo().getBattleType());
                if (skill.hasMagicBuffDebuff() == true) {
                    // For skills carrying a magic buff/debuff, Magician, Shielder and Special
                    // targets get their priority replaced with 200.
                    if (target.getInfo().roleType == (int)MonsterRoleType.Magician 
                        || target.getInfo().roleType == (int)MonsterRoleType.Shielder
                        || target.getInfo().roleType == (int)MonsterRoleType.Special) {
                        buffPriority = 200;
                    }
                }

                bool isSelect = false;
                if (buffPriority > maxBuffPriority) {
                    isSelect = true;
                }

                if (buffPriority == maxBuffPriority && targetBattlePower > maxBattlePower) {
                    isSelect = true;
                }

                if (isSelect) {
                    maxBuffPriority = buffPriority;
                    maxBattlePower = targetBattlePower;
                    return true;
                }

                return false;
            }

            public override bool isInvalidTarget(Skill skill, Monster target) {
                // The body can buff itself only when the skill's apply target type is MYSELF or
                // PARTY.
                if (skill.getInfo().header.applyTargetType != ConstG.TARGET_TYPE_MYSELF && skill.getInfo().header.applyTargetType != ConstG.TARGET_TYPE_PARTY && target == _body) {
                    return true;
                }

                if (skill.canApplyBuffDebuff(_body, target) == false) {
                    return true;
                }

                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }

                // Non-shout buffs are limited to targets reachable from the current position; this
                // filter never asks the body to move.
                if (_body.canLaunchSkillToTargetInCurPos(skill, target) == false) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same priority-then-power ranking as BuffTargetFilter, but without the role override.
        /// </summary>
        private class DebuffTargetFilter : SkillTargetFilter
        {
            public DebuffTargetFilter(Monster body)
            {
                _body = body;
            }

            public override int getCompareParamIntialVal() {
                return -1;
            }

            public override int getCompareParamSubIntialVal() {
                return -1;
            }

            public override bool selectTarget(Skill skill, Monster target, ref int maxDebuffPriority, ref int maxBattlePower) {
                int targetBattlePower = BalanceManager.getBattleParameter().calcMonsterBattlePower(target.getInfo());
                int debuffPriority = BalanceManager.getBattleParameter().calcDebuffPriortyPoint(target.getInfo().getBattleType());

                bool isSelect = false;
                if (debuffPriority > maxDebuffPriority) {
                    isSelect = true;
                }

                if (debuffPriority == maxDebuffPriority && targetBattlePower > maxBattlePower) {
                    isSelect = true;
                }

                if (isSelect) {
                    maxDebuffPriority = debuffPriority;
                    maxBattlePower = targetBattlePower;
                    return true;
                }

                return false;
            }


            // 필터 규칙
            // 대상이 공포 상태가 아니어야 함.
            // 버프/디버프 스킬의 첫번째 버프/디버프를 통해 효과 발동 가능 여부를 계산 했을 때 이미 적용되어 있지 않아야 함.
            // 거리 계산을 했을 때 현재 위치에서 버프/디버프 스킬의 사정거리 내에 들어와 있어야 함.
            public override bool isInvalidTarget(Skill skill, Monster target) {
                
                
                // Feared targets are skipped, as the existing rules note, so debuffs go to
                // monsters that are still fighting.
                if (target.checkState(Const.eMonsterState.Fear)) {
                    return true;
                }
                if (skill.canApplyBuffDebuff(_body, target) == false) {
                    return true;
                }

                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }

                if (_body.canLaunchSkillToTargetInCurPos(skill, target) == false) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Highest battle power wins, starting from -1. Only the first compare value is overridden
        /// here.
        /// </summary>
        private class BlessTargetFilter : SkillTargetFilter
        {

            public BlessTargetFilter(Monster body)
            {
                _body = body;
            }

       

            public override int getCompareParamIntialVal() {
                return -1;
            }

            public override bool selectTarget(Skill skill, Monster target, ref int maxBattlePower, ref int reserve) {
                int targetBattlePower = BalanceManager.getBattleParameter().calcMonsterBattlePower(target.getInfo());
                if (targetBattlePower > maxBattlePower) {
                    maxBattlePower = targetBattlePower;
                    return true;
                }

                return false;
            }

            public override bool isInvalidTarget(Skill skill, Monster target) {
                if (skill.canApplyBless(_body, target) == false) {
                    return true;
                }

                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }

                if (_body.canLaunchSkillToTargetInCurPos(skill, target) == false) {
                    return true;
                }

                return false;
            }

        }

        /// <summary>
        /// Same battle-power ranking as BlessTargetFilter; feared targets are excluded.
        /// </summary>
        private class CurseTargetFilter : SkillTargetFilter
        {
            public CurseTargetFilter(Monster body)
            {
                _body = body;
            }
            public override int getCompareParamIntialVal() {
                return -1;
            }

            public override bool selectTarget(Skill skill, Monster target, ref int maxBattlePower, ref int reserve) {
                int targetBattlePower = BalanceManager.getBattleParameter().calcMonsterBattlePower(target.getInfo());
                if (targetBattlePower > maxBattlePower) {
                    maxBattlePower = targetBattlePower;
                    return true;
                }

                return false;
            }

            public override bool isInvalidTarget(Skill skill, Monster target) {
                if (target.checkState(Const.eMonsterState.Fear)) {
                    return true;
                }
                if (skill.canApplyCurse(_body, target) == false) {
                    return true;
                }

                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }
               
                if (_body.canLaunchSkillToTargetInCurPos(skill, target) == false) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Each candidate is passed to the battle parameters' attack-priority rule along with its
        /// distance, the current best's battle type and distance, and the body's tactics step. The
        /// best distance starts at 999999999 and the best battle type at -1.
        /// </summary>
        private class DamageTargetFilter : SkillTargetFilter
        {
            public DamageTargetFilter(Monster body)
            {
                _body = body;
            }
            public override int getCompareParamIntialVal() {
                return 999999999;
            }

            public override int getCompareParamSubIntialVal() {
                return -1;
            }
            public override bool selectTarget(Skill skill, Monster target, ref int minDist, ref int reserve) {
                float targetDist = _body.getPos().getDist(target.getPos());
                int curBattleType = target.getInfo().getBattleType();

                bool isSelect = BalanceManager.getBattleParameter().shouldChangeTargetByAttackPriority(curBattleType, targetDist, reserve, minDist, _body.getInfo().getTacticsAttackPriorityStep());
                if(isSelect){
                    // The distance is truncated to int before it is stored as the running minimum.
                    minDist = (int)targetDist;
                    reserve = curBattleType;
                    return true;
                }
                
                return false;
            }
            
            public override bool isInvalidTarget(Skill skill, Monster target) {
                // A feared target out of range from the current position is rejected only when
                // some non-feared monster exists in the same search. If every candidate is feared,
                // feared targets stay eligible.
                if (target.checkState(Const.eMonsterState.Fear) && _body.canLaunchSkillToTargetInCurPos(skill, target) == false) {
                    Monster validTarget = _body.getWorld().findMonster(_body,
                        true,
                        true,
                        enemy => enemy.checkState(Const.eMonsterState.Fear) == false
                    );

                    if (validTarget != null) {
                        return true;
                    }
                }

                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }

                Vec2 myTargetPos = Vec2.Zero;
                if (_body.getBrain().canMoveForSkill(skill, target, ref myTargetPos) == false) {
                    // 이동할 장소가 없으면 타겟에서 제외.
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returning true makes findSkillTarget hand back the berserk invoker before any scan
            /// when this filter is used.
            /// </summary>
            public override bool isPriorAggro() {
                return true;
            }
        }
        // Anger의 경우.
        private class AngerTargetFilter : SkillTargetFilter
        {
            /// <summary>
            /// Ranks candidates with the same attack-priority rule and starting values as
            /// DamageTargetFilter, but rejects them by different rules.
            /// </summary>
            public AngerTargetFilter(Monster body)
            {
                _body = body;
            }
            public override int getCompareParamIntialVal() {
                return 999999999;
            }

            public override int getCompareParamSubIntialVal() {
                return -1;
            }
            public override bool selectTarget(Skill skill, Monster target, ref int minDist, ref int reserve) {
                float targetDist = _body.getPos().getDist(target.getPos());
                int curBattleType = target.getInfo().getBattleType();

                bool isSelect = BalanceManager.getBattleParameter().shouldChangeTargetByAttackPriority(curBattleType, targetDist, reserve, minDist, _body.getInfo().getTacticsAttackPriorityStep());
                if(isSelect){
                    minDist = (int)targetDist;
                    reserve = curBattleType;
                    return true;
                }
                return false;
            }
            
            /// <summary>
            /// anger는 공포 상태가 아닌 몬스터를 때림.
            /// </summary>
            public override bool isInvalidTarget(Skill skill, Monster target) {
                if (target.checkState(Const.eMonsterState.Fear)) {
                    return true;
                }

                // Monsters whose top aggro is already this body, or whose current skill target is
                // this body, are skipped, so anger goes to monsters not yet engaged with it.
                if (target.getAggroList().getHighestAggroMob() == _body){
                    return true;
                }

                if (skill.canApplyCurse(_body, target) == false) {
                    return true;
                }

                if (target.getCurSkillTarget() == _body) {
                    return true;
                }

                // Role gates by variant. Anger1 rejects Archer, Melee, Magician, Shielder, Special
                // and Knight. Anger2 keeps only Archer, Knight and Melee. Anger3 keeps only
                // Magician, Buffer, Debuffer, Shielder and Special. Anger4 rejects Buffer and
                // Debuffer.
                if (skill.checkSkillMarkType(Const.eSkillMarkType.Anger1)) {
                    int roleType = target.getInfo().roleType;
                    if ( roleType == (int)MonsterRoleType.Archer || roleType == (int)MonsterRoleType.Melee || roleType == (int)MonsterRoleType.Magician || roleType == (int)MonsterRoleType.Shielder || roleType == (int)MonsterRoleType.Special || roleType == (int)MonsterRoleType.Knight) {
                        return true;
                    }
                }
                else if (skill.checkSkillMarkType(Const.eSkillMarkType.Anger2)) {
                    int roleType = target.getInfo().roleType;
                    if ( roleType != (int)MonsterRoleType.Archer && roleType != (int)MonsterRoleType.Knight && roleType != (int)MonsterRoleType.Melee) {
                        return true;
                    }
                }
                else if (skill.checkSkillMarkType(Const.eSkillMarkType.Anger3)) {
                    int roleType = target.getInfo().roleType;
                    if ( roleType != (int)MonsterRoleType.Magician && roleType != (int)MonsterRoleType.Buffer && roleType != (int)MonsterRoleType.Debuffer && roleType != (int)MonsterRoleType.Shielder && roleType != (int)MonsterRoleType.Special) {
                        return true;
                    }
                }
                else if (skill.checkSkillMarkType(Const.eSkillMarkType.Anger4)) {
                    int roleType = target.getInfo().roleType;
                    if ( roleType == (int)MonsterRoleType.Buffer || roleType == (int)MonsterRoleType.Debuffer) {
                        return true;
                    }
                }

                if ((skill.getInfo().header.skillMarkType & ConstG.SKILL_MARK_TYPE_SHOUT) != 0) {
                    return false;
                }

                Vec2 myTargetPos = Vec2.Zero;
                // Non-shout anger skills also need a reachable casting position, the same as
                // damage skills.
                if (_body.getBrain().canMoveForSkill(skill, target, ref myTargetPos) == false) {
                    return true;
                }

                return false;
            }
        }
    }
}
