using System;
using System.Collections.Generic;


namespace Core
{
    // 논리로 쓰는 캐릭터
    [System.Serializable]
    public class Monster
    {
        private BattleWorld _battleWorld;               // battle world		
        private MonsterTeam _team;                      // monster team

        private MonsterInfo _info;                      // monster info
        private Protocol _protocol;                     // protocol
        private Brain _brain;							// brain

        // 체력이나 위치같은거
        private float _moveSpd; // 단위/초. cm단위.

        private int _mobId;                             // id
        private Vec2 _pos;								// 논리 현재 위치
        /// <summary>
        /// Recomputed from _pos in reset, warpTo and moveTo. setPos does not update it.
        /// </summary>
        private GridPos _gridPos;                       // 그리드 pos. pos에서 파생된거임
        private Vec2 _basePos;                          // 논리 베이스위치. 타겟 전후좌우 기준이된 위치(targetAllies,Enemies 할때)
        private GridPos _colliderPos;					// 논리 콜라이더 pos

        private int _actionDelayTick;					// 액션 딜레이 시간. 이동, 회피같은 액션을 한다던지. (ms)

        /// <summary>
        /// Any positive value makes canMove return false. update lowers it by one per tick, and
        /// addMovePenaltyDelayTick never lets it go below zero.
        /// </summary>
        private int _movePenaltyDelayTick;              // 추락, 넉백, 공중캡처시 이동금지값 (ms)
        private readonly MonsterAggroList _aggroList;    // 어그로
        private readonly Core.BattleHistory.PersonalRecord _record; // 내가 일으킨 모든 것.
        private readonly AttackerRecord _attackerRecord;    // 적 딜, 적 딜 피해 누적 정보
        private readonly SkillManager _skillManager;      // skill
        private readonly StateManager _stateManager;      // state
        
        private bool _didDead;							// 죽엇는지 나타내는 플래그

        private bool _didCombat;						// 전투 중이라는 플래그. 이건 몬스터가 죽어도 켜져있음. 베틀에서 제거 안됨.

        private bool _isAdventurer;						// 이성의 눈동자 몬스터인가?

        private int _newTypeIncRate;                    // 다각성 몬스터 변신할 때 증가한 스킬 위력. 버프/디버프 갱신할 때 사용하는 정보다.

        private bool _dynamicSpawn;                     // 중간 투입 몬스터인가?

        private bool _isDespawn;                        // 디스폰 됐나 안됐나. 잠수함용임.

        private bool _isDisappeared;                    // 안보이나? 잠수함 물속에 들어가있나?

        private bool _isProp;

		private int _curHp;
		private int _maxHp;

        private int _spawnKeepTick;                     // 등장 유지 시간

        private int _totalDamage;                       // 총 딜

        /// <summary>
        /// Fields start unset. setWorld must run before init, because init returns false without a
        /// world. A spawn keep tick of -1 means no timed despawn, since update only counts down
        /// positive values.
        /// </summary>
        public Monster()
        {
            _info = null;
            _mobId = -1;
            setCurHp(0);
            setMaxHp(0);
            _moveSpd = 0.0f;

            _pos = new Vec2(-1, -1);
            _battleWorld = null;
            _colliderPos = new GridPos(-1, -1);
            _actionDelayTick = 0;

            _movePenaltyDelayTick = 0;
            _brain = null;
            _protocol = null;
            _team = null;
            _didDead = false;
            _didCombat = false;
            _isAdventurer = false;
            _newTypeIncRate = 0;
            _dynamicSpawn = false;
            _isDespawn = false;
            _isDisappeared = false;
            _isProp = false;
            _aggroList = new MonsterAggroList();
            _record = new Core.BattleHistory.PersonalRecord();
            _attackerRecord = new AttackerRecord();
            _skillManager = new SkillManager();
            _stateManager = new StateManager();

            setSpawnKeepTick(-1);
            setTotalDamage(0);
        }
        
        /// <summary>
        /// Battle index set through setId; it stays -1 until assigned.
        /// </summary>
        public int getId()
        {
            return _mobId;
        }

        // getId는 battleIndex이다.
        public string getUid()
        {
            // Reads _info, so init must have run first.
            return _info._id;
        }

        public MonsterInfo getInfo()
        {
            return _info;
        }

        public Protocol getProtocol()
        {
            return _protocol;
        }

        public BattleWorld getWorld()
        {
            return _battleWorld;
        }

        public void setPos(Vec2 pos)
        {
            _pos = pos;
        }

        public Vec2 getPos()
        {
            return _pos;
        }

		public int getCurHp()
		{
            return _curHp;
		}

		public int getMaxHp()
		{
			return _maxHp;
		}

		public void setCurHp(int hp)
		{
            _curHp = hp;
		}

        public void setMaxHp(int hp)
       {
            _maxHp = hp;
       }

        public void setSpawnKeepTick(int val)
        {
            _spawnKeepTick = val;
        }

        public void setTotalDamage(int val)
        {
            _totalDamage = val;
        }

        public int getTotalDamage()
        {
            return _totalDamage;
        }

        public Core.BattleHistory.PersonalRecord getRecord()
        {
            return _record;
        }

        public Vec2 getBasePos()
        {
            return _basePos;
        }

        public GridPos getGridPos()
        {
            return _gridPos;
        }

        public GridPos getColliderPos()
        {
            return _colliderPos;
        }

        public MonsterAggroList getAggroList()
        {
            return _aggroList;
        }

        public int getActionDelayTick()
        {
            return _actionDelayTick;
        }

        public float getMoveSpeed()
        {
            return _moveSpd;
        }

        public Brain getBrain()
        {
            return _brain;
        }

        public bool isAdventurer()
        {
            return _isAdventurer;
        }

        public bool isDespawn()
        {
            return _isDespawn;
        }

        public bool isDynamicSpawn()
        {
            return _dynamicSpawn;
        }

        public bool isDisappeared()
        {
            return _isDisappeared;
        }

        // 타겟이 될 수 있냐
        public bool isInvalidTarget()
        {
            // Dead monsters are not covered here; callers check isDead separately.
            return isDespawn() || isDisappeared();
        }

        public bool isProp()
        {
            return _isProp;
        }

        public bool didCombat()
        {
            return _didCombat;
        }

        // 다각성 상태 변신할 때 증가한 스킬 위력 저장. 버프/디버프 시간 갱신할 때 증가한 스킬 위력으로 갱신해줌.
        public void saveNewTypeIncRate(int rate)
        {
            _newTypeIncRate = rate;
        }

        public int getNewTypeIncRate()
        {
            return _newTypeIncRate;
        }

		public bool init(MonsterInfo info)
		{
			// Nothing else is set when the world is missing.
			if (_battleWorld == null)
			{
				return false;
			}
			_info = info;

			_skillManager.init(this);
			_stateManager.init(this);

            _brain = BrainCreator.create(this);

			// 체력 셋팅
			setMaxHp(_info.getMaxHp());

			// 체력은 클라에서 정하는게 아님. 서버에 있음 fixedCurHp가 있을 경우만 수정해줘야 한다.
            if (_info.getFixedCurHp() > 0)
			{
                // A fixed HP of exactly 99999999 is stored without clamping, and decreaseHp never
                // lowers an HP of that value.
                if (_info.getFixedCurHp() != 99999999)
                {
                    // Clamped to max HP and kept at least 1. With max 500, a fixed HP of 800 gives
                    // 500 and 300 gives 300.
                    setCurHp(System.Math.Min(getMaxHp(), _info.getFixedCurHp()));
                    if (getCurHp() <= 0)
                    {
                        // 고정체력 몬스터 체력 0 이하는 container에서 걸러지기 때문에 생기는 일은 거의 없긴한데.. 혹시 모르니.. 처리해두자.
                        setCurHp(1);
                    }
                    if (getCurHp() >= getMaxHp())
                    {
                        setCurHp(getMaxHp());
                    }
                }
                else
                {
                    //더미.
                    setCurHp(_info.getFixedCurHp());
                }
			}
			else
			{
				// Without a positive fixed HP, the monster starts at full HP.
				setCurHp(getMaxHp());
				if (getCurHp() <= 0)
				{
					setCurHp(1);
				}
				if (getCurHp() >= getMaxHp())
				{
					setCurHp(getMaxHp());
				}
			}

			// isProp stays false when the race has no entry.
			MonsterRaceInfo monsterRaceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_info.raceType);
			if (monsterRaceInfo != null)
			{
				_isProp = monsterRaceInfo.isProp;
			}

            return true;
        }

		// 베틀 처음 시작할 때, 또는 리셋(잠수함) 할 때 초기화
        public void reset()
		{
            // 위치 지정.
            // 몬스터 모두 생성 했고 팀 정보가 완성되지 않은 상태일 때 해야함.
            Vec2 initialPos = _battleWorld.getInitialPos(getTeamIdx(), getTeamFlag(), _info.getTacticsPos());
            // Needs _team and _info already set, because getTeamIdx, getTeamFlag and getTacticsPos
            // read them.
            setPos(initialPos);
            _gridPos = _battleWorld.convertToGridPos(_pos);

            // 다시 시작하는 것 
            // eg 잠수함 리셋
            _stateManager.clearAll();       // 상태 제거
            // Buff recalculation runs after states are cleared.
            _info.applyAndCalcAll(_team.getTeamInfo(), true, true, true, true, true);     // 버프 계산
            _skillManager.init(this);       // 스킬 제거
            _aggroList.removeAll();         // 어그로 제거
            // The brain restarts after the skill manager has been re-initialised.
            _brain.onBattleBegin();         // 행동 다시시작
            _newTypeIncRate = 0;
            _moveSpd = 0.0f;

            // HP, _isDespawn and _didDead are left unchanged by reset.
            _actionDelayTick = 0;           // 딜레이 제거
            _movePenaltyDelayTick = 0;      // 이동금지값 제거
            _battleWorld.removeCollider(this); // 잠수함 들어가있던 그리드 index컨테이너에서 뺌.
        }

		public void onDead(Monster killer)
		{
            // A null killer still cancels the launched skill and notifies the world.
            if (killer != null)
            {
                // Kill credit is recorded before the skill is cancelled and the world is told.
                _attackerRecord.onDead(killer);		// 킬러 기록
                killer.getRecord().kill++;
            }
			_skillManager.cancelLaunchedSkill();
			_battleWorld.onDead(this);
		}

        public void onMarchEnd()
        {
            // Taken before the brain and MarchEnd reactions run, so they see the position where
            // the march ended.
            _basePos = _pos;		// 근거리 타게팅에 사용
            _brain.onMarchEnd();
            selectAndExecuteReactionSkill((int)TM_SkillTriggerType.MarchEnd, null, 0);
        }

        public bool selectAndExecuteReactionSkill(int triggerType, Monster invoker, int damageType)
        {
            return _skillManager.selectAndExecuteReactionSkill(triggerType, invoker, damageType);
        }

		public void onBattleEnd()
		{
		}

		// 회복하고 실제 회복된 양 리턴해줌.
		// (회복력이 240인데 최대 체력까지 20 남았으면 리턴 20)
		public int increaseHp(Monster invoker, int amount, bool doReaction)
		{
            int hp = getCurHp() + amount;
            if (hp <= getMaxHp())
            {
                setCurHp(hp);
            }
            else
            {
                amount -= (hp - getMaxHp());
                setCurHp(getMaxHp());
            }


			return amount;
		}

        // 쉴드가 데미지를 받는 케이스
        // 발동 성공 여부
        public bool decreaseShieldHp(Monster attacker, int damageType, int damage)
        {
            bool ret = false;

            //쉴드가 닳게 된다.
            for (int i = 0; i < _info.getShields().Count; i++)
            {
                // 부서진 쉴드는 계산하지 않는다.
                if (_info.getShields()[i].hp <= 0)
                {
                    continue;
                }

                // 약공 효과 속성이 받은 속성과 동일할 때 쉴드 체력 깎음.
                if ((_info.getShields()[i].weakDmgType & damageType) != 0)
                {
                    // True when at least one intact shield matched, even if the hit breaks it.
                    ret = true;
                    _info.getShields()[i].hp = System.Math.Max(0, _info.getShields()[i].hp - damage);

                }
            }

            return ret;

        }
        
		// 체력 감소. 실제 깎인 체력 리턴.
        public int decreaseHp(Monster attacker, bool isDefaultAttack, int damageType, int amount, int orgAmount, bool doReaction) 
        {
			// A zero or negative amount returns before any record, brain call or reaction.
			if (amount <= 0)
			{
				return 0;
			}

            int damage = amount;

			// An HP of exactly 99999999 is never lowered, but the records below still count the
			// damage.
			if (getCurHp() != 99999999)
			{
				setCurHp(getCurHp() - amount);
				if (getCurHp() < 0)
				{
					// Damage is clipped to the HP that was left. HP 30 hit for 50 ends at 0 and
					// reports 30.
					damage += getCurHp();
					setCurHp(0);
				}
			}

            if (attacker != null)
            {
                attacker.getRecord().damage += damage;
                if (isDefaultAttack == true)
                {
                    attacker.getRecord().defaultDamage += damage;
                }
                _record.hitedCount += 1;
                _attackerRecord.onDamaged(attacker, amount);
            }

            setTotalDamage(getTotalDamage() + damage);

            _record.harm += damage;
            _record.harmNoDef += damage;        // 처음 받은 데미지라는 의미. 실드계산 안하고 데미지 그대로 저장.

			// The brain is told even when attacker is null.
			_brain.onDamaged(attacker);

            if (doReaction == true)
            {
                // A dead monster only tries the Killed trigger, and Damaged runs only for a
                // survivor. So a dead monster with no Killed skill gets no reaction.
                if (isDead() == true && selectAndExecuteReactionSkill((int)TM_SkillTriggerType.Killed, attacker, damageType) == true)
                {
                    // 스킬 실행 됐으면 끝
                }
                else if (isDead() == false)
                {
                    selectAndExecuteReactionSkill((int)TM_SkillTriggerType.Damaged, attacker, damageType);
                }
            }
            
            // onDead runs whether or not doReaction is set.
            if (isDead())
            {
                onDead(attacker);
                return damage;
            }

			return damage;
		}

        
  		// 체력 비율. 0~100%
  		public int getCurHpRatio()
        {
			return getCurHp() * 100 / getMaxHp();
        }

        public bool isDead()
        {
            // Only HP at or below zero counts as dead.
            if (getCurHp() <= 0)
            {
                return true;
            }
            return false;
        }

		// 공격 수증가
		public void recordAttack(bool isDefaultAttack)
		{
			_record.attackCount++;
			if (isDefaultAttack == true)
			{
				_record.defaultAttackCount++;
			}
		}

		public void recordHeal(int healAmount)
		{
			_record.healAmount += healAmount;
			_record.healCount++;
		}

        public void recordBuff()
        {
            _record.buffCount++;
        }

        public void recordDebuff()
        {
            _record.debuffCount++;
        }

        public void recordBless()
        {
            _record.blessCount++;
        }

        public void recordCurse()
        {
            _record.curseCount++;
        }

        /// <summary>
        /// outDamage changes only on a critical hit; on a miss it keeps the caller's value.
        /// </summary>
        public bool applyCritical(ref int outDamage)
        {
            // 크리 확률이 모자라면 실패
            if(!checkChance(BalanceManager.getBattleParameter().calcCriticalChance(_info)))
            {
                return false;
            }

            // 크리티컬 데미지 계산
            outDamage = BalanceManager.getBattleParameter().calcCriticalDamage(_info, outDamage);

            // 크리 적중
            _record.criticalCount++;

            return true;
        }

        public bool applyEvade(Monster attacker)
        {
            // 넉백, 속박은 회피 못함
            bool ccState = checkState((int)BM_MonsterStateType.KnockBack) || checkState((int)BM_MonsterStateType.Bind);
            // No random number is drawn while knocked back or bound, so the shared world random
            // sequence differs from the path that rolls.
            if (ccState == true)
            {
                return false;   // 회피 실패
            }

            // Reads the attacker's info, so attacker must not be null here.
            int evadeChance = BalanceManager.getBattleParameter().calcEvadeChance(attacker.getInfo(), _info);

            // 회피 확률이 모자라면 실패
            if (!checkChance(evadeChance))
            {
                return false;
            }

            // 회피 성공
            selectAndExecuteReactionSkill((int)TM_SkillTriggerType.EvadeSuccess, attacker, 0);

            // 회피 몇 번 했는지 기록
            _record.evadeCount++;

            return true;
        }

        public void appear() // sub
        {
            // Only a disappeared monster reappears. reset then puts it back at its initial
            // position and clears states, skills and aggro.
            if (isDisappeared() == false)
            {
                return;
            }
            _isDisappeared = false;
            reset();

            // appear time 로그 남기기
            getProtocol().onMonsterAppear(this);
        }
        
        public void disappear() // sub
        {
            // Repeated calls send no second protocol event.
            if (isDisappeared() == true)
            {
                return;
            }
            _isDisappeared = true;

            // disappear time 로그 남기기
            getProtocol().onMonsterDisappear(this);

        }

        // 가장 어그로 높은 적 포랜지
        public Monster getHighestAggroEnemy(ref int outAggroPt)
        {
            Monster mob = null;
            while (true)
            {
                // Each invalid entry is removed before retrying, so the loop ends once a live,
                // non-despawned monster is found or the list is empty. Disappeared monsters are
                // not filtered here, unlike findNearestEnemy.
                mob = _aggroList.getHighestAggroMob(outAggroPt);
                if (mob == null)
                {
                    // 어그로할 대상이 없음
                    return null;
                }

                // 죽거나 디스폰된 것
                if (mob.isDead() == false && mob.isDespawn() == false)
                {
                    break;
                }

                // 유효하지 않은 놈은 제거
                _aggroList.removeAggroMob(mob);
            }
            return mob;
        }

        // 가장 가까운 적 포랜지.
        // idFilter : 죽은놈이랑 제일 가까워서 계속 죽은놈 반환됨..
        public Monster findNearestEnemy(ref List<int> idFilter)
        {
            Monster mob = null;
            while (true)
            {
                // Rejected ids are added to the caller's idFilter, so they stay excluded after
                // this returns.
                mob = _battleWorld.getNearestEnemy(this, 9999, idFilter);
                
                // 없으면 종료
                if (mob == null)
                {
                    return null;
                }

                // 유효하지 않은 놈이 아니면 종료
                if (mob.isDead() == false && mob.isInvalidTarget() == false)
                {
                    break;
                }

                // 유효하지 않은 놈은 제거
                idFilter.Add(mob._mobId);
            }
            return mob;
        }

        // 가장 가까운 아군 포랜지. 죽은놈도 포함됨.
        public Monster findNearestAlly()
        {
            return _team.findNearestAlly(this);
        }
        
        // 가장 가까운 힐러 포랜지.
        public Monster findNearestHealer()
        {
            return _team.findNearestHealer(_pos);
        }
        
  		// frame actions
        public void update()
        {
            // 전투에 참가했음
            if (_didCombat == false)
            {
                // Set before the dead and despawn check, so a monster counts as in combat after
                // its first update even if it is already dead.
                _didCombat = true;
            }

            // 논리적으로 없다고 보는 몬스터면 하지말자
            if (isDespawn() || isDead() || isDisappeared())
            {
                return;
            }

            // 등장 유지 시간 감소
            if (_spawnKeepTick > 0)
            {
                // A keep tick of 3 despawns on the third update, and that update does nothing
                // else.
                int tick = _spawnKeepTick - 1;
                setSpawnKeepTick(tick);
                if (tick <= 0)
                {
                    _isDespawn = true;  // 유지시간 끝나서 디스폰됨.
                    return;
                }
            }

            // Move speed is recalculated every tick before any movement.
            refreshMoveSpd();

            // 액션 딜레이 감소
            _actionDelayTick--;
            // Once the delay reaches zero, onActionDelayReset fires on every later update until a
            // delay is added again. This is because the counter drops below zero each tick before
            // it is clamped.
            if (_actionDelayTick <= 0)
            {
                _actionDelayTick = 0;
                _brain.onActionDelayReset();
            }

            // 이동 딜레이 감소
            _movePenaltyDelayTick--;
            if (_movePenaltyDelayTick <= 0)
            {
                _movePenaltyDelayTick = 0;
            }

            // 행군
            if (_team.getMarchState() == MarchState.Marching)
            {
                // Marching aims 100 units ahead on x: forward for team flag 0 and backward for
                // flag 1. moveTo caps each step at one tick's distance. Any other flag leaves the
                // target on the current position.
                Vec2 dir = _pos;
                if (getTeamFlag() == 0)
                {
                    dir.x += 100;
                }
                else if (getTeamFlag() == 1)
                {
                    dir.x -= 100;
                }
                moveTo(dir);
            }
            else if (_team.getMarchState() == MarchState.Waiting)
            {
                // 대기 상태
            }
            else
            {
                // Buff timers, skills, states and the brain run only when the team is neither
                // marching nor waiting.
                updateBuffDebuffByTime();   // 상태 시간 감소
                _skillManager.update();       // 스킬 처리
                _stateManager.update();
                _brain.think();                 // 행동
            }
        }

  		private bool updateBuffDebuffByTime()
  		{
            // A frame is sent only when the info reports a change. It carries _newTypeIncRate so
            // refreshed buffs keep the boosted power.
            if (_info.updateBuffDebuffByTime() == true)
            {
                // 논리 프레임 생성
                Frame frame = Frame.create(-1, this, this, (int)TM_SkillTriggerType.None);
                frame.defender = this;
                frame.updateBuffDebuff = true;
                frame.newTypeIncRate = _newTypeIncRate;
                getInfo().getMutableBuffDebuffList(ref frame.buffDebuffs);

                // 프레임에 추가
                getProtocol().onMonsterAddBattleFrame(frame);
                return true;
            }
            return false;
  		}

        public bool updateBuffDebuff(int keepType)
        {
            // Same frame as the timed update, but triggered for a single keep type.
            if (_info.updateBuffDebuff(keepType) == true)
            {
                // 논리 프레임 생성
                Frame frame = Frame.create(-1, this, this, (int)TM_SkillTriggerType.None);
                frame.defender = this;
                frame.updateBuffDebuff = true;
                frame.newTypeIncRate = _newTypeIncRate;
                getInfo().getMutableBuffDebuffList(ref frame.buffDebuffs);

                // 프레임에 추가
                getProtocol().onMonsterAddBattleFrame(frame);
                return true;
            }
            return false;
        }
        
        public void dead()
        {
            // 연산 안하기 위해..
            if (_didDead == true)
            {
                // Only the first call removes the collider and sends onMonsterDie.
                // setDidDead(false) allows it to run again.
                return;
            }
            _didDead = true;
            _battleWorld.removeCollider(this);

            _protocol.onMonsterDie(this);
        }
        
        public MonsterTeam getTeam()
        {
            if (_team != null)
            {
                return _team;
            }
            return null;
        }

        public void setProtocol(Protocol val)
        {
            _protocol = val;
        }
        
        // 확률 체크.
        public bool checkChance(int val)
        {
            // Next(0, 100) returns 0 to 99, so val is a percent. 30 passes on 30 of 100 values, 0
            // or less never passes and 100 or more always passes.
            if (getWorld().getRandom().Next(0, 100) < val)
            {
                return true;
            }
            return false;
        }

        // 적군이냐?
        public bool isEnemy(Monster target)
        {
            // Only team flags are compared, so any team sharing the flag counts as allied, and so
            // does the monster itself.
            if (getTeam().getTeamFlag() == target.getTeam().getTeamFlag())
            {
                return false;
            }
            return true;
        }

        // 적군이니?
        public bool isEnemyTeam(MonsterTeam team)
        {
            if (getTeam().getTeamFlag() == team.getTeamFlag())
            {
                return false;
            }
            return true;
        }

        // 현재 위치 체크만 해줌
        public bool canLaunchSkillToTargetInCurPos(Skill skill, Monster target)
        {
            // Only the upper range is checked; minDist 0 disables the lower bound.
            if (this.isTargetInDist(this.getPos(), target, 0, skill.getInfo().header.maxDist))
            {
                // 딱히 시야 체크 없음 일단 항상 치도록.
                return true;
            }
            return false; 
        }

        // 몬스터가 움직일 수 있냐? 날라감, 이동 페널티, 속박 이런것도 있음 
        public bool canMove()
        {
            // 이속이 없으면 움직일 수 없다.
            if (_info.getDefaultMoveSpeed() < 0)
            {
                // Only a negative default speed blocks here; zero passes this check.
                return false;
            }
            
            // 속박, 넉백, 이동페널티
            if (checkState((int)BM_MonsterStateType.Bind) || checkState((int)BM_MonsterStateType.KnockBack) || _movePenaltyDelayTick > 0)
            {
                return false;
            }
            
            return true;
        }

        // 현재 방향으로 자신의 콜라이더와 밀리는 일이 없는위치 리턴.
        // 밀리는 위치가 없다면 현재 위치 리턴.
        // 이동 못해도 false 반환함.
        public bool canMoveForSelf(ref Vec2 outTarNearPos)
        {
            Vec2 myPos = this.getPos();

            // 내 위치에서 현재 위치에서 알맞은 인덱스 위치.
            Vec2 alignPos = getWorld().alignToGridPos(myPos);
            // Set first so it already holds the aligned position when no move is needed.
            outTarNearPos = alignPos;

            // 현재 위치 검사
            bool isMyPosCollide = getWorld().isCollide(this);
            if(isMyPosCollide == true)
            {
                // 현재 위치가 겹쳐 있으면 이동해야 한다. 겹치지 않도록 근처 위치 찾아서 목적지 정함.
                if (!getWorld().getNearestNotCollideAlignPos(myPos, alignPos, ref outTarNearPos, getWorld().getCellSize(), getId()))
                {
                    // The second try doubles the search distance before giving up.
                    if (!getWorld().getNearestNotCollideAlignPos(myPos, alignPos, ref outTarNearPos, getWorld().getCellSize() * 2, getId()))
                    {
                        return false;
                    }
                    // 찾았다.
                }
            }
            else
            {
                // 밀리는 곳 아님
					outTarNearPos = alignPos;
            }
            
            return true;
        }

		// 몬스터 대상으로 쓰는 숏 케이스
		// outTarNearPos : 스킬 사용해야 하는 쪽으로 이동할 근접 위치
		public bool canMoveForShortDistSkill(Monster target, int maxDist, ref Vec2 outTarNearPos)
        {
			Vec2 myPos = this.getPos();

            // 내 위치에서 현재 위치에서 알맞은 인덱스 위치.
            Vec2 alignPos = getWorld().alignToGridPos(myPos);

            // Staying put needs both no overlap and the target within maxDist of the aligned
            // position. Otherwise the search runs around the target, not around this monster.
            if (getWorld().isCollide(this) == false && isTargetInDist(alignPos, target, 0, maxDist) == true)
			{
				// 현재 위치랑 사거리가 유효하면 밀리는 것만 확인
				outTarNearPos = alignPos;
			}
			else
			{
                // 피격자 위치 기준 현재 위치에 제일 가까운 가능한 위치 
                if (getWorld().getNearestNotCollideAlignPos(myPos, target.getPos(), ref outTarNearPos, getWorld().getCellSize(), getId()) == false)
				{
					// 찾지 못함..
					return false;
				}
			}
			return true;
        }

		// 몬스터 대상이 아닌 롱 케이스
		// 몬스터 원하는 지역으로 이동해서 광역기 치는거.
		public bool canMoveForLongDistSkill(Vec2 tarPos, int minDist, int maxDist, ref Vec2 outTarNearPos)
		{
			Vec2 myPos = this.getPos();
            // 내 위치에서 현재 위치에서 알맞은 인덱스 위치.
            Vec2 alignPos = getWorld().alignToGridPos(myPos);

			if (getWorld().isCollide(this) == false && 
				isTargetPosInDist(alignPos, tarPos, 0, maxDist) == true)
				// 현재 위치랑 사거리가 유효하면 밀리는 것만 확인
			{
				outTarNearPos = alignPos;
			}
			else
			{
				// 방문 가능 후보지 모두 나열
				Vec2 offDir = getPos() - tarPos;
				offDir.normalize();
				// Candidates sit at half of maxDist from tarPos on this monster's side, one
				// straight and one turned 45 degrees each way. With maxDist 400 they are 200 units
				// out.
				int offDist = maxDist / 2;

				Vec2 dir0 = offDir;
				dir0.rotate(-45);
				Vec2 dir2 = offDir;
				dir2.rotate(45);

				Vec2 dest0 = tarPos + offDir * offDist;
				Vec2 dest1 = tarPos + dir0 * offDist;
				Vec2 dest2 = tarPos + dir2 * offDist;

				List<Vec2> toCheckPosList = new List<Vec2>();
				toCheckPosList.Add(dest0);
				toCheckPosList.Add(dest1);
				toCheckPosList.Add(dest2);

				// 방문 가능 후보지 중 어디가 가장 여유 공간이 뚫려있는지 확인
				int numMobNearContainer = 99999;
				int selectedIdx = -1;

				// A candidate with no free spot nearby is skipped. The rest are scored by how many
				// monsters are within 80 units.
				for (int i = 0; i < toCheckPosList.Count; i++)
				{
					if(_battleWorld.isCollide(toCheckPosList[i], getId()) == true)
					{
						// 밀리는 것은 확인함.
						Vec2 outPos = Vec2.Zero;
						if (getWorld().getNearestNotCollideAlignPos(myPos, toCheckPosList[i], ref outPos, getWorld().getCellSize(), getId()) == false)
						{
							// 위치조차 찾지 못함.
							continue;
						}
						toCheckPosList[i] = outPos;
					}

					// 시전 후보지 근처에 몬스터 많이 모여있으면 시전 위치가 아니다.
					// 계속 체크. 가장 적게 모여 있는 위치가 시전 위치로 적합.
					// 후보지가 모두 밀리는 위치에 겹쳐있으면 아래 for문이 지나갔을 때 selectedIdx가 -1임.
					int num = getWorld().getCountOfMonsterInRange(this, toCheckPosList[i], 80);
					// Strict less-than keeps the earlier candidate on a tie, so the straight-line
					// spot wins ties.
					if (num < numMobNearContainer)
					{
						numMobNearContainer = num;
						selectedIdx = i;
					}
				}

				if (selectedIdx == -1)
				{
					// 못찾음. 실패
					return false;
				}
				outTarNearPos = getWorld().alignToGridPos(toCheckPosList[selectedIdx]);
			}
			return true;
		}

        // 스턴, 속박여부 체크 안하고 무조건 이동.
        // eventType : EventType 값. -1이면 워프 이벤트 프로토콜 날리지 않음.
        public bool warpTo(int eventType, Vec2 tarPos)
		{
			// A NaN target leaves the position untouched and reports not reached.
			if (tarPos.HasNaN())
			{
				// 방어코드. 워프 금지!
				return false;
			}
            
   			Vec2 newPos = tarPos;

            // 유효한 위치에 있지 않으면 가능한 위치 중 가장 가까운 곳으로 이동.
            _battleWorld.clipPosInWorld(ref newPos);

			Vec2 dir = newPos - _pos;
			float dist = dir.getLength();
			
			bool isReached = false;

            int alignThreshold = 10;    // 이 거리 안이면 도착으로 봄
			// Within 10 units nothing moves and no warp event is sent.
			if (dist <= alignThreshold)
			{
				isReached = true;
			}
			else
			{
				// The collider is cleared and the monster is moved regardless of who stands at
				// newPos. isReached is true for every target that is not NaN.
				_battleWorld.removeCollider(this);
				_pos = newPos;
				isReached = true;

                // 몬스터 박차고 이동 했음.
                if (eventType != -1)
                {
                    _protocol.onMonsterWarp(eventType, this, newPos);
                }
			}

			GridPos newGridPos = _battleWorld.convertToGridPos(_pos);
			if (_gridPos.x != newGridPos.x ||
				_gridPos.y != newGridPos.y)
			{
				_gridPos = newGridPos;
			}
			
			return isReached;
        }

		// 스턴, 속박여부 체크 후 이동.
		// 최대한 필드 밖으로 나가지 못하도록 벽측으로 이동한다.
		public bool moveTo(Vec2 tarPos) // main
        {
			if (tarPos.HasNaN())
			{
				// 방어코드. 이동 금지!
				return false;
			}
            
   			Vec2 newPos = tarPos;

            // 보정
            _battleWorld.clipPosInWorld(ref newPos);

			Vec2 dir = newPos - _pos;
			float dist = dir.getLength();
			
			bool isReached = false;

            int alignThreshold = 10;    // 이 거리 안이면 도착으로 봄
			// Arrival within 10 units skips canMove, so a bound monster already at the target
			// still reports reached.
			if (dist <= alignThreshold)
			{
				isReached = true;
			}
			else
			{
				// 이동 가능?
				if (canMove() == false)
				{
                    return false;
				}

                // 밀림 체크 없음

				// 단위 먼 프레임보다 더 먼 거리를 가려거든 한 프레임 만의 이동만 한다.
				float speed;
				 // Every marching member uses the team average speed.
				 if (_battleWorld.isMarching())
	  			{
	  				speed = getTeam().getMoveSpeedAvr();
	  			}
                else if (getWorld().getMoveSpeedMultiplier() > 0.0f)
                {
                    // The cast drops the fraction: speed 101 with multiplier 1.5 gives 151, not
                    // 151.5.
                    speed = (int)(_moveSpd * getWorld().getMoveSpeedMultiplier());
                }
	  			else
	  			{
	  				speed = _moveSpd;
	  			}

				// Zero or negative speed fails before the step is computed. Speed is in units per
				// second, so 300 allows 300 * 0.033 = 9.9 units per tick.
				if (speed <= 0.0f)
				{
					return false;
				}
	  			
                // 한 틱에 움직일 수 있는 거리
                float moveOneTickMax = speed * 0.033f;

                // 단위 거리보다 먼 거리 요청이면 단위 거리만 감.
                if (dist <= moveOneTickMax)
                {
                    _pos = newPos;
                    isReached = true;
			    }
			    else
			    {
                    // 단위 거리만큼은 이동하도록.
                    {
                        dir.normalize();
                        dir *= moveOneTickMax;
                        _pos += dir;
                        _battleWorld.removeCollider(this);  // 겹치는게 논리적으로 허용되는 값인지 체크함.
                    }
                }

				if (_pos.HasNaN())
				{
					// *** 방어코드 ***

					/***
					 * 비정상 상황. 
					 * 잠수함 등장 위치가 다른 몬스터랑 겹치면 밀림을 피하기 위해서 정상 초기화 위치가 아닌곳으로
					 * 잡혀질 수도 있음. 이런 상황에서 NaN이 발생하기도 함.
					 * 이건 배틀 고정 데이타를 잘 관리해야 함.
					 ***/
					return true;
				}

                // onMonsterMove receives the requested target, not the position reached this tick.
                _protocol.onMonsterMove(this, newPos);
            }

			GridPos newGridPos = _battleWorld.convertToGridPos(_pos);
			if (_gridPos.x != newGridPos.x ||
				_gridPos.y != newGridPos.y)
			{
				_gridPos = newGridPos;
			}
			
			return isReached;
        }
        
        // 이동속도.
        private void refreshMoveSpd()
        {
            _moveSpd = BalanceManager.getBattleParameter().calcMoveSpeed(_info);
		}
		
		// basePos주어진 테스트용. 이동경로상 얼마만큼의 거리에 있는지
        public bool isTargetPosInDist(Vec2 basePos, Vec2 targetPos, int minDist, int maxDist)
        {
            // A zero or negative bound disables that side, so minDist 0 with maxDist 0 accepts any
            // distance.
            float dist = basePos.getDist(targetPos);
            
			if (minDist > 0 && dist < minDist)
			{
				return false;
			}
			if (maxDist > 0 && dist > maxDist)
			{
				return false;
			}
			return true;
        }

		// target 이동경로상 얼마만큼의 거리에 있는지
		public bool isTargetInDist(Vec2 basePos, Monster target, int minDist, int maxDist)
        {
			return isTargetPosInDist(basePos, target.getPos(), minDist, maxDist);
        }

		// 방향 dir로 갈 수 있는 가장 최대 거리의 위치.
		// wall 검사 후 리턴.
		public Vec2 getTargetPosTo(Vec2 dir, int len)
        {
			// Up to six directions are tried, turning 50 degrees after each invalid one (0 to 250
			// degrees). After the sixth miss, the last position is clipped into the world.
			dir.normalize();

			int num = 0;
			
			Vec2 targetPos;
			while(true)
			{
				targetPos = dir * len;
				targetPos += getPos();
				
				// 얼라인 후 방어
                targetPos = getWorld().alignToGridPos(targetPos);

				if (getWorld().isValidPosInWorld(targetPos))
				{
					break;
				}
				num++;

				if (num >= 6)
				{
					// 땅끝임. 이동 못함.
				    getWorld().clipPosInWorld(ref targetPos);
				    // 얼라인 후 방어
                    targetPos = getWorld().alignToGridPos(targetPos);
                    break;
				}
				// 유효한 방향을 찾아서 리턴.
				dir.rotate(50);
			}

			return targetPos;
        }
        
        public int getTeamIdx()
        {
            return getTeam().getTeamIndex();
        }

        public int getTeamFlag()
        {
            return getTeam().getTeamFlag();
        }

        public Monster getCurSkillTarget()
        {
            return getBrain().getCurSkillTarget();
        }

        public bool checkState(int type)
        {
            return _stateManager.checkState(type);
        }
        
        public bool canAddState(int type)
        {
            return _stateManager.canAddState(type);
        }

        public MonsterState getState(int type)
        {
            return _stateManager.getState(type);
        }

        public bool addState(int eventId, int type, Monster invoker, int keepTick)
        {
            return _stateManager.addState(eventId, type, invoker, keepTick);            
        }
        
        public void removeState(int type)
        {
            _stateManager.removeState(type);
        }

		public bool isSkillLaunched()
		{
			return _skillManager.isSkillLaunched();
		}
		
		public bool hasSelectedSkill()
		{
			return _skillManager.hasSelectedSkill();
		}

		public Skill getSelectedSkill()
		{
			return _skillManager.getSelectedSkill();
		}
		
		// 스킬 selected 하지 않고 본인 스킬을 찾음
		public Skill findSkill(int markType)
		{
			return _skillManager.findSkill(markType);
		}

		// markType(TM_SkillSetType)
		// checker(Skill) 리턴값
		//     null 이면 패스
		//     (int)TM_SelectCheckerResultType.Pass, 패스
		//     (int)TM_SelectCheckerResultType.Select, 선택
		//     기타, 암것도 안함
		public bool selectSkill(int markType, bool checkAnd, SkillManager.SkillSelectChecker checker = null)
		{
			return _skillManager.selectSkill(markType, checkAnd, checker);
		}

		public void unselectSkill()
		{
			_skillManager.unselectSkill();
		}

		// 타겟을 치는 스킬을 사용하라고 지시함.
		public bool launchSkill(Monster target)
		{
			return _skillManager.launchSkill(target);
		}

        // 딜레이 체크하고 skillHandler에서 넘어온 동작 수행.
        public bool executeSkill()
        {
            return _skillManager.executeSkill();
        }
        
        public void cancelLaunchedSkill()
        {
            _skillManager.cancelLaunchedSkill();
        }

        public Monster getLaunchSkillTarget()
        {
            return _skillManager.getLaunchSkillTarget();
        }
        
          // 프로토콜에서 몇번째 선택했느냐.
        public int getCurEventId()
        {
            return _skillManager.getCurEventId();
        }

        public bool isOverMaxUseCount(int markType)
        {
            return _skillManager.isOverMaxUseCount(markType);
        }

		// 액션딜레이 체크
        public void addActionDelayTick(int val)
        {
            // Negative values shorten the delay but never below zero: 30 plus -50 gives 0.
            _actionDelayTick += val;
            if (_actionDelayTick < 0)
            {
                _actionDelayTick = 0;
            }
        }

        // 이동페널티딜레이 체크
        public void addMovePenaltyDelayTick(int val)
        {
            _movePenaltyDelayTick += val;
            if (_movePenaltyDelayTick < 0)
            {
                _movePenaltyDelayTick = 0;
            }
        }

        public void setColliderPos(GridPos val)
        {
            _colliderPos = val;
        }

        public void setTeam(MonsterTeam val)
        {
            _team = val;
        }

        public void setId(int val)
        {
            _mobId = val;
        }

        public void setWorld(BattleWorld val)
        {
            _battleWorld = val;
        }

		// 이성 마수용. 씨앗용. 씨앗은 실제로는 id도 받고 팀도 받는 이성마수로 쓰일거임. 이성마수는 5명 모두 있을 때만 NewType.
        public void setAdventurer(bool val)
        {
            _isAdventurer = val;
        }

        public void setDynamicSpawn(bool val)
        {
            _dynamicSpawn = val;
        }

        public void setDidDead(bool val)
        {
            _didDead = val;
        }

        public bool canUseNewType()
        {
            MonsterTeam team = getTeam();
            if (isDead())
            {
                return false;
            }
            // The same mana test as hasEnoughManaToUseNewType, followed by state and brain checks.
            if (team.getMana() < team.getManaToUseNewType())
            {
                return false;
            }
            if (checkState((int)(BM_MonsterStateType.FocusCancel | BM_MonsterStateType.KnockBack | BM_MonsterStateType.Freeze
                | BM_MonsterStateType.Stun | BM_MonsterStateType.Bind)))
            {
                // 시전 취소, 넉백, 빙결, 기절, 속박 중이면 사용 불가
                return false;
            }
            if (getBrain().isFallback())
            {
                // 폴백 중이면 사용 불가
                return false;
            }
            if (checkState((int)BM_MonsterStateType.NewType))
            {
                // 이미 NewType 상태면 사용 불가.
                return false;
            }
            return true;
        }

        public bool hasEnoughManaToUseNewType()
        {
            MonsterTeam team = getTeam();
            if (team.getMana() < team.getManaToUseNewType())
            {
                return false;
            }
            return true;
        }

        public void executeNewTypeSkill()
        {
            _skillManager.executeNewTypeSkill();
        }

        public int getNewTypeSkillLevel()
        {
            return _skillManager.getNewTypeSkillLevel();
        }

        public void removeNewType()
        {
            removeState((int)BM_MonsterStateType.NewType);

            // Clears every level from None through Lv8 inclusive.
            for (int skillLevel = (int)TM_Level.None; skillLevel <= (int)TM_Level.Lv8; skillLevel++)
            {
                getInfo().removeNewType(skillLevel);
            }
        }

        public SkillManager getSkillManger()
        {
            return _skillManager;
        }

        public class NearSpace
        {
            public int index;
            public int mobId;

            public NearSpace()
            {
                // -1 marks no index and no monster.
                index = -1;
                mobId = -1;
            }
        }
    }

}
