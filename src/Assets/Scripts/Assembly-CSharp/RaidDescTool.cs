/*
 * Derives raid display values from the stage table's raid entry: the boss's race name, how many
 * times the boss has been repulsed, and how much damage is left before the next repulse. An
 * unknown raid type gives an empty name or 0.
 */
using Core;

public static class RaidDescTool
{
    public static string buildName(int raidType)
    {
        RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(raidType);
        if (raidInfo == null)
        {
            return string.Empty;
        }
        
        return MonsterDescTool.BuildRaceName(raidInfo.bossInfo.mobType);
    }

    public static int getRepulseCount(int raidType, int totalDamage)
    {
        RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(raidType);
        if (raidInfo == null)
        {
            return 0;
        }
        
        // Integer division counts whole repulses; with a repulse threshold of 1000 and 2500 total
        // damage, this gives 2.
        int repulseCount = totalDamage / raidInfo.bossRepulseDamage;
        return repulseCount;
    }

    public static int getCurRepulseHp(int raidType, int totalDamage)
    {
        RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(raidType);
        if (raidInfo == null)
        {
            return 0;
        }
        
        int repulseRemainderDamage = totalDamage % raidInfo.bossRepulseDamage;
        // Damage still needed for the next repulse. With a threshold of 1000 and 2500 damage, it
        // is 500; at an exact multiple such as 2000, it is the full 1000.
        int curRepulseHp = raidInfo.bossRepulseDamage - repulseRemainderDamage;
        return curRepulseHp;
    }
}
