/*
 * Stores a skill slot's skill type and level in obscured ints behind plain int properties. A new
 * slot has type -1, meaning no skill to change, and level 0.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Core
{
    [Serializable]
    public class SkillSlotInfo : ICloneable
    {
        private ObscuredInt _skillType;           // 변경할 스킬 / 없다면 -1로 처리.
        private ObscuredInt _level;               // 스킬 레벨

        public SkillSlotInfo()
        {
            _skillType = -1;
            _level = 0;
        }

        public int skillType
        {
            get { return _skillType; }
            set { _skillType = value; }
        }
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }

        /// <summary>
        /// Returns a new slot with the same type and level, set through the properties.
        /// </summary>
        public object Clone()
        {
            SkillSlotInfo archive = new SkillSlotInfo
            {
                skillType = this.skillType,
                level = this.level,
            };
            return archive;
        }
    }
}
