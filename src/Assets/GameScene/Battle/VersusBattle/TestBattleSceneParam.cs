/*
 * Gives fixed settings for a one-wave test battle on the colosseum stage that returns to the test
 * group scene, with fast mode and fast play both on. CreateHandler attaches the test handler to a
 * new GameObject.
 */
using UnityEngine;
using Core;

public class TestBattleSceneParam : BattleSceneParam {

    public override Core.BattleType		battleType		{ get { return Core.BattleType.Test; } }
    public override SceneType	nextScene		{ get { return SceneType.TestGroupBegin; } }

    public override BattleWorldHandler CreateHandler()
    {
        return new UnityEngine.GameObject("TestBattleWorldHandler").AddComponent<TestBattleWorldHandler>();
    }    
    public override int				curWave			{ get { return 1; } }
    public override int				maxWave			{ get { return 1; } }

    public override bool 		isBossStage	    { get { return false; } }
    public override Core.CoopModeType coopMode		{ get{ return Core.CoopModeType.Single; } }
    public override BattleStageType stageType   { get {  return BattleStageType.Colosseum; } }
    /// <summary>
    /// A fixed cost of 1, unlike the other params here, which use 0, -1 or a value from the balance
    /// table.
    /// </summary>
    public override int 		decEnergyAmount { get { return 1; } }
    public override int     continueReqCrystal  { get { return 0; } }
    public override bool    isContinuable       { get { return false; } }
    public override bool    canUseFastMode      { get { return true; } }
    /// <summary>
    /// The setter is empty, so fast play cannot be switched off through this property.
    /// </summary>
    public override bool    hasFastPlay         { get { return true; } set {} }
}
