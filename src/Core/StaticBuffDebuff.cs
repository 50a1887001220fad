namespace Core
{
    public class StaticBuffDebuff
    {
        public int point;
        public int percent;

        public StaticBuffDebuff(int pt, int ptc)
        {
            this.point = pt;
            this.percent = ptc;
        }
    }

    /// <summary>
    /// A base value with MaxNumBuffDebuffSlot buff slots and as many debuff slots. Each slot holds
    /// a flat (valType 1) or percent (valType 2) value and its remaining ticks. One extra new-type
    /// entry sits outside the slots.
    /// </summary>
    public class MutableBuffDebuff
    {
        /// <summary>
        /// Sizes the slot arrays at construction and bounds every loop over them. Changing it after
        /// an instance exists desyncs the two.
        /// </summary>
        public static int MaxNumBuffDebuffSlot = 2;

        private class Unit
        {
            public int val;
            public int valType;
            public int keepTick;
            public int keepType;

            public Unit()
            {
                reset();
            }

            public void reset()
            {
                val = 0;
                valType = 1;    // default ValueType 1(상수적으로 증감시킴).
                keepTick = 0;
                keepType = 0;
            }
        }

        private int _staticVal = 0;
        private int _pureIncDecVal = 0;
        private Unit[] _buff = new Unit[MaxNumBuffDebuffSlot];
        private Unit[] _debuff = new Unit[MaxNumBuffDebuffSlot];

        // 신규로 추가된 버프/디버프는 기존의 버프/디버프 개수에 계산하지 않고 계산식에 직접 사용.
        private Unit _newType = new Unit();

        public MutableBuffDebuff(int staticVal)
        {
            _staticVal = staticVal;
            _pureIncDecVal = 0;

            for (int i = 0; i < _buff.Length; i++)
                _buff[i] = new Unit();
            for (int i = 0; i < _debuff.Length; i++)
                _debuff[i] = new Unit();
        }

        public void reset()
        {
            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                _buff[i].reset();
                _debuff[i].reset();
            }
            _newType.reset();
        }

        /// <summary>
        /// 새로운 버프 또는 디버프를 추가한다. (주의: 이미 모두 차서 추가할 수 없으면 false 리턴)
        /// </summary>
        /// <param name="val">효과 값</param>
        /// <param name="valType">효과 적용 타입 (0:고정 부스트, 1:상수적으로 증감, 2:지속적으로 증감)</param>
        /// <param name="keepTime">마력 count (keepTime 단위가 틱이 아니라 초일 경우 유의!)</param>
        /// <param name="keepType">마력 count 타입 (0:초단위-초가 지나면 감소, 1:게임틱-게임틱마다 감소)</param>
        /// <param name="isNewType">신규로 추가된 버프/디버프는 기존의 버프/디버프 개수에 계산하지 않고 계산식에 직접 사용한다를 true로 한다.</param>
        public bool add(int val, int valType, int keepTime, int keepType, bool isNewType = false)
        {
            // The new-type entry is simply overwritten and never competes for a slot. keepTick -1
            // keeps updateAndRemove from expiring it.
            if (isNewType)
            {
                _newType.val = val;
                _newType.valType = valType;
                _newType.keepTick = -1; // -1:무한버프
                _newType.keepType = keepType;
                return true;
            }

            bool isBuff = true;
            int keepTick = -1;
            if (keepType == 0)
            {
                // 초 단위
                if (keepTime != -1)
                {
                    // Seconds become ticks, with at least one tick so a short effect still lasts.
                    // -1 stays -1, meaning it never expires.
                    keepTick = Global.timeToTick(keepTime);
                    if (keepTick <= 0)
                        keepTick = 1;
                }
            }
            else
            {
                // 게임틱 단위
                keepTick = keepTime;
            }
            // Negative values go to the debuff slots, and zero or positive values go to the buff
            // slots.
            if (val < 0)
                isBuff = false;

            // A slot is replaced only by a stronger effect. If no slot is weaker, the add is
            // refused.
            int idx = canChange(isBuff, val, valType);
            if (idx != -1)
            {
                Unit b;
                if (isBuff)
                    b = _buff[idx];
                else
                    b = _debuff[idx];

                b.val = val;
                b.valType = valType;
                b.keepTick = keepTick;
                b.keepType = keepType;

                return true;
            }

            return false;
        }

        /// <summary>
        /// 전투에서 한 턴이 지났을 때 동작시킴. 버프 또는 디버프의 keepTime을 감소시킨다. (버프 또는 디버프가 하나라도 초기화되었으면 true를 리턴한다.)
        /// </summary>
        /// <param name="keepType">0: 초단위 감소, 1: 게임틱 단위로 감소</param>
        public bool updateAndRemove(int keepType)
        {
            int removeCnt = 0;
            removeCnt += updateAndRemove(_buff, keepType);
            removeCnt += updateAndRemove(_debuff, keepType);

            return removeCnt > 0 ? true : false;
        }

        /// <summary>
        /// 버프로 인해 증가하는 값과 디버프로 인해 감소하는 값을 계산한다.
        /// </summary>
        public int calc(int staticVal = -1)
        {
            // Only valType 1 and 2 enter the sums, so a valType 0 slot adds nothing here.
            int pureIncDecVal = 0;
            int percentBuff = 0;
            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                Unit b = _buff[i];
                if (b.valType == 2)
                    percentBuff += b.val;
                else if (b.valType == 1)
                    pureIncDecVal += b.val;
            }
            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                Unit b = _debuff[i];
                if (b.valType == 2)
                    percentBuff += b.val;
                else if (b.valType == 1)
                    pureIncDecVal += b.val;
            }

            // A staticVal of -1 or less keeps the stored base.
            if (staticVal > -1)
                _staticVal = staticVal;

            int result = _staticVal;
            // Stored before the new-type entry is folded in, so getPureIncDecValue leaves it out.
            _pureIncDecVal = pureIncDecVal;
            _pureIncDecVal += Global.MultRatio(result, percentBuff);

            // 신규 버프/디버프는 기존의 버프/디버프 개수에 계산하지 않고 계산식에 사용.
            // 즉, 최대 버프 슬롯만큼 기존 버프를 먹이고 난 후에 추가로 계산된다.
            if (_newType.val != 0)
            {
                if (_newType.valType == 2)
                    percentBuff += _newType.val;
                else if (_newType.valType == 1)
                    pureIncDecVal += _newType.val;
            }

            // Result is the base plus all flat values plus Global.MultRatio(base, summed
            // percents). Percentages all apply to the base and do not compound.
            int factor = pureIncDecVal;
            factor += Global.MultRatio(result, percentBuff);
            result += factor;

            return result;
        }

        public bool hasBuff()
        {
            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                Unit b = _buff[i];
                if (b.val != 0)
                    return true;
            }
            return false;
        }

        public bool hasDebuff()
        {
            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                Unit b = _debuff[i];
                if (b.val != 0)
                    return true;
            }
            return false;
        }

        public int getPureIncDecValue()
        {
            return _pureIncDecVal;
        }

        public bool canChangeBuff(int val, int valType)
        {
            if (canChange(true, val, valType) != -1)
                return true;
            return false;
        }

        public bool canChangeDebuff(int val, int valType)
        {
            if (canChange(false, val, valType) != -1)
                return true;
            return false;
        }

        public bool canChangeBuffDebuff(int val, int valType)
        {
            // A val of 0 is checked against the debuff slots here.
            if (val > 0)
                return canChangeBuff(val, valType);
            else
                return canChangeDebuff(val, valType);
        }

        /// <summary>
        /// 버프 또는 디버프로 현재 값을 변경할 수 있는지 확인한다.
        /// 최대로 추가할 수 없으면 -1 리턴.
        /// </summary>
        /// <param name="isBuff">추가하고자 하는 것이 버프인지 디버프인지</param>
        /// <param name="val">효과 값</param>
        /// <param name="valType">효과 적용 타입 (0:고정 부스트, 1:상수적으로 증감, 2:지속적으로 증감)</param>
        private int canChange(bool isBuff, int val, int valType)
        {
            // Percent effects are turned into absolute amounts against the base, so flat and
            // percent effects compare on one scale.
            int a = val;
            if (valType == 2)
                a = Global.MultRatio(_staticVal, val);

            int replaceIdx = -1;
            // For buffs, track the weakest slot below the new value, starting from a large bound;
            // debuffs mirror this. Empty slots count as 0 and so fill first.
            int b = -999999;
            if (isBuff)
                b = 999999;

            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                Unit v;
                if (isBuff)
                    v = _buff[i];
                else
                    v = _debuff[i];

                int x = v.val;
                if (v.valType == 2)
                    x = Global.MultRatio(_staticVal, v.val);

                if (isBuff)
                {
                    // x: 현재 슬롯의 값, a: 추가하려는 값, b: 현재 슬롯과 비교한 최소값
                    // x가 a보다 작고 b보다 작은 경우, 최소값을 갱신하고 슬롯 번호를 넣는다.
                    if (x < a && x < b)
                    {
                        replaceIdx = i;
                        b = x;
                    }
                }
                else
                {
                    // x: 현재 슬롯의 값, a: 추가하려는 값, b: 현재 슬롯과 비교한 최대값
                    // x가 a보다 큰 경우 b와 비교한다.
                    if (x > a && x > b)
                    {
                        replaceIdx = i;
                        b = x;
                    }
                }
            }

            return replaceIdx;
        }

        private int updateAndRemove(Unit[] units, int keepType)
        {
            int removeCnt = 0;
            for (int i = 0; i < MaxNumBuffDebuffSlot; i++)
            {
                Unit u = units[i];
                // Only entries of the given keepType with time left count down. Entries at -1 or 0
                // are left alone.
                if (u.keepType == keepType && u.keepTick > 0)
                {
                    u.keepTick--;
                    // An expired slot is reset to empty, so it is the first to be refilled.
                    if (u.keepTick == 0)
                    {
                        u.reset();
                        removeCnt++;
                    }
                }
            }

            return removeCnt;
        }

        public void removeNewType()
        {
            _newType.reset();
        }
    }
}
