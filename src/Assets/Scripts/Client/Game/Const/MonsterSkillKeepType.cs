/*
 * Plain int constants 0, 1 and 2 instead of enum values.
 */
namespace Core
{
    public static class MonsterSkillKeepType
    {
        public const int OnTime = 0;
        public const int OnAttack = 1;
        public const int OnBeAttacked = 2;
    }
}
