/*
 * Describes a one-wave world boss battle on the world boss stage that returns to the world boss
 * scene. WorldBossUid and WorldBossType are filled by the caller, and the type picks the
 * balance-table entry that sets the energy cost; continues and fast mode are not offered.
 */
using UnityEngine;
using Core;
public class WorldBossBattleSceneParam : BattleSceneParam
{
    public string			WorldBossUid;
    public int              WorldBossType;
    public override int				curWave			{ get { return 1; } }
    public override int				maxWave			{ get { return 1; } }
    public override Core.BattleType		battleType		{ get { return Core.BattleType.WorldBoss; } }
    public override SceneType	nextScene		{ get { return SceneType.WorldBoss; } }
    public override bool 		isBossStage	{ get { return true; } }
    public override CoopModeType	coopMode		{ get{ return CoopModeType.Single; } }
    /// <summary>
    /// Looked up by WorldBossType on each read; a type with no table entry yields 0 energy rather
    /// than throwing.
    /// </summary>
    public override int 		decEnergyAmount { get { var worldBoss = BalanceManager.getStageTable().findWorldBoss(WorldBossType); return worldBoss == null ? 0 : worldBoss.decEnergyAmount; } }
    public override BattleStageType stageType   { get {  return BattleStageType.WorldBoss; } }
    public override int     continueReqCrystal  { get { return 0; } }
    public override bool    isContinuable       { get { return false; } }
    public override bool    canUseFastMode      { get { return false; } }
    /// <summary>
    /// Fast play is reported off, and the empty setter ignores any assignment.
    /// </summary>
    public override bool    hasFastPlay         { get { return false; } set {} }

    public override BattleWorldHandler CreateHandler()
    {
        return new UnityEngine.GameObject("WorldBossBattleWorldHandler").AddComponent<WorldBossBattleWorldHandler>();
    }
}
