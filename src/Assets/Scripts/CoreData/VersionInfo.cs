/*
 * Holds the balance data version as an int, stored in an anti-cheat ObscuredInt.
 */
namespace Core
{
    using CodeStage.AntiCheat.ObscuredTypes;

    public class VersionInfo : BalanceData
    {
        ObscuredInt _version;
        public int version
        {
            get { return (int)_version; }
            set { _version = value;}
        }
    }
}
