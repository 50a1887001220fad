/*
 * Two negative integer constants naming achievement result codes for waiting and completed.
 */
namespace Core
{
    public static class AchievementResultType
    {
        public const int WaitForComplete = -98;
        public const int Completed = -99;
    }
}
