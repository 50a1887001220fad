/*
 * Describes a one-wave raid boss battle fought with a raid helper on the cave stage, returning to
 * the raid scene. RaidUid and StartInfo are filled by the caller; StartInfo.raidType selects the
 * balance-table raid entry, which sets the energy cost.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Core;
public class RaidBattleSceneParam : BattleSceneParam
{
    public string			        RaidUid = string.Empty;
    /// <summary>
    /// Created up front so RaidInfo can read raidType without a null check even before the caller
    /// fills it in.
    /// </summary>
    public RaidStartInfo            StartInfo = new RaidStartInfo();
    public override int				curWave			{ get { return 1; } }
    public override int				maxWave			{ get { return 1; } }
    public override BattleType	    battleType		{ get { return BattleType.Raid; } }
    public override SceneType	    nextScene		{ get { return SceneType.Raid; } }

    public override bool 		    isBossStage	    { get { return true; } }
    /// <summary>
    /// The only coop mode among these params that is not Single.
    /// </summary>
    public override CoopModeType	coopMode		{ get { return CoopModeType.WithRaidHelper; } }
    /// <summary>
    /// Queried from the balance stage table on each read, so the result follows StartInfo.raidType
    /// and may be null when no raid matches.
    /// </summary>
    public Core.RaidInfo            RaidInfo        { get { return Core.BalanceManager.getStageTable().findRaid(StartInfo.raidType); } }
    /// <summary>
    /// Reads RaidInfo twice, giving two table lookups; a raid type with no entry costs 0 energy
    /// instead of throwing.
    /// </summary>
    public override int 		    decEnergyAmount { get { return RaidInfo == null ? 0 : RaidInfo.decEnergyAmount; } }
    public override BattleStageType stageType   { get {  return BattleStageType.Cave; } }
    public override int     continueReqCrystal  { get { return 0; } }
    public override bool    isContinuable       { get { return false; } }
    public override bool    canUseFastMode      { get { return true; } }
    public override bool    hasFastPlay         { get { return true; } set {} }

    public override BattleWorldHandler CreateHandler()
    {
        return new UnityEngine.GameObject("RaidBattleWorldHandler").AddComponent<RaidBattleWorldHandler>();
    }
}
