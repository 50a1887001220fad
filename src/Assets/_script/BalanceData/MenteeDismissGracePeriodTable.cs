/*
 * Balance entry holding a maxLevel bound and its gracePeriod value.
 */
namespace Core
{
    public class MenteeDismissGracePeriodInfo
    {
        public MenteeDismissGracePeriodInfo ()
        {
        }
        
        public int maxLevel;
        public int gracePeriod;
    }
}
