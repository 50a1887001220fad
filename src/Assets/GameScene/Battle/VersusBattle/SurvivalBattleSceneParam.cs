/*
 * Carries the state of a multi-wave survival run: a base random seed, round, magic attribute type
 * and current wave index, set by the caller between waves. curWave turns the zero-based index into
 * a one-based number, and maxWave is read from the balance table, so the wave count follows the
 * data. Fast mode is offered, no continue is allowed, no energy is spent, and the battle returns
 * to the survival scene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Core;

public class SurvivalBattleSceneParam : BattleSceneParam
{
    public string		SurvivalUid;
    /// <summary>
    /// Each value is kept as ObscuredInt, and the public properties below convert implicitly so
    /// callers use plain ints.
    /// </summary>
    ObscuredInt 		_baseRandSeed = 0;
    ObscuredInt			_round = 0;
    ObscuredInt         _magicAttrType = 0;
    ObscuredInt			_waveIdx = 0;

    public int		BaseRandSeed	{ get { return _baseRandSeed; } set { _baseRandSeed = value; } }
    public int		Round			{ get { return _round; } set { _round = value; } }
    public int      MagicAttrType   { get { return _magicAttrType; } set { _magicAttrType = value; } }
    public int		WaveIdx			{ get { return _waveIdx; } set { _waveIdx = value; } }

    /// <summary>
    /// WaveIdx 0 shows as wave 1; with a table maxWave of 5, WaveIdx 4 gives curWave 5, the final
    /// wave.
    /// </summary>
    public override int				curWave			{ get { return WaveIdx+1; } }
    /// <summary>
    /// Read from the stage table on every access rather than stored, so it reflects the currently
    /// loaded balance data.
    /// </summary>
    public override int				maxWave			{ get { return BalanceManager.getStageTable().survivalInfo.maxWave; } }
    public override Core.BattleType		battleType		{ get { return Core.BattleType.Survival; } }
    public override bool    canUseFastMode      { get { return true; } }
    public override Core.CoopModeType		coopMode		{ get{ return Core.CoopModeType.Single; } }
    public override BattleWorldHandler CreateHandler()
    {
        return new UnityEngine.GameObject("SurvivalBattleWorldHandler").AddComponent<SurvivalBattleWorldHandler>();
    }
    public override int 		decEnergyAmount { get { return 0; } }
    public override bool hasFastPlay	{ get { return true; } set {} }
    public override bool isBossStage	{ get { return false; } }
    public override int continueReqCrystal	{ get { return 0; } }
    public override bool isContinuable	{ get { return false; } }
    public override SceneType	nextScene	{ get { return SceneType.Survival; } }
    public override BattleStageType stageType	{ get {  return BattleStageType.Survival; } }
}
