/*
 * Holds fixed settings for a one-wave game event battle on the forest stage that returns to the
 * world map. Only PresetName varies and is set by the caller; CreateHandler attaches the event
 * handler to a new GameObject.
 */
using UnityEngine;

public class GameEventBattleSceneParam : BattleSceneParam
{
    public string					PresetName;
    public override Core.BattleType	battleType		{ get { return Core.BattleType.GameEvent; } }
    public override SceneType	    nextScene		{ get { return SceneType.WorldMap; } }
    public override bool 		    isBossStage	    { get { return false; } }
    public override int				curWave			{ get { return 1; } }
    public override int				maxWave			{ get { return 1; } }

    public override BattleWorldHandler CreateHandler()
    {
        return new GameObject("GameEventBattleWordHandler").AddComponent<GameEventBattleWordHandler>();
    }
    public override Core.CoopModeType coopMode		{ get{ return Core.CoopModeType.Single; } } 
    /// <summary>
    /// Returns -1 where most params in this folder return 0 or a table value; continueReqCrystal
    /// below does the same, and how -1 is read is up to the code consuming these values.
    /// </summary>
    public override int 		decEnergyAmount { get { return -1; } }

    public override BattleStageType stageType   { get {  return BattleStageType.Forest; } }
    public override int     continueReqCrystal  { get { return -1; } }
    public override bool    isContinuable       { get { return false; } }
    public override bool    canUseFastMode      { get { return false; } }
    /// <summary>
    /// Fast play is reported off and the empty setter ignores any attempt to turn it on.
    /// </summary>
    public override bool    hasFastPlay         { get { return false; } set {} }
}
