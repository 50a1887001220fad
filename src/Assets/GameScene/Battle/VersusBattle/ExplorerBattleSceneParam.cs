/*
 * Describes a one-wave explorer-mode battle for a single map node; NodeId picks the node schema
 * from the session's team explorer data, and that schema supplies the preset id and, through its
 * map type, the stage scenery. The other settings are fixed: no energy cost, no continue or paid
 * continue, fast mode not offered, fast play reported on, and the battle returns to the explorer
 * scene. CreateHandler builds the handler object that runs the fight.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Core;

public class ExplorerBattleSceneParam : BattleSceneParam
{
    /// <summary>
    /// Kept as ObscuredInt; the NodeId property converts to and from int implicitly, so callers
    /// only see a plain int.
    /// </summary>
    ObscuredInt	_nodeId = 0;
    public int		NodeId			{ get { return _nodeId; } set { _nodeId = value; } }
    public int		presetId		{ get { return MapNode.presetId; } }
    /// <summary>
    /// Looked up again on every read and never cached, so NodeId must be set before presetId or
    /// stageType are read, and a change to NodeId or to the session's explorer data shows up on the
    /// next read.
    /// </summary>
    public Core.ExplorerModeMapNodeSchema  MapNode { get { return Session.Instance.teamInfo.explorerMode.getNode(NodeId); } }
    public override int	curWave			{ get { return 1; } }
    public override int	maxWave			{ get { return 1; } }
    public override BattleType	battleType		{ get { return BattleType.Explorer; } }
    public override SceneType	nextScene		{ get { return SceneType.Explorer; } }
    public override bool 		isBossStage	{ get { return false; } }
    public override CoopModeType coopMode		{ get { return CoopModeType.Single; } }
    public override int 		decEnergyAmount { get { return 0; } }
    public override BattleStageType stageType
    {
        get
        {
            // The stored map type is cast to MapType and matched to the stage of the same theme,
            // e.g. Prison gives BattleStageType.Prison; any value not listed, including a newly
            // added map type, falls to the default and renders as Desert.
            switch ((MapType)MapNode.mapType)
            {
                case MapType.DesertIsland:      return BattleStageType.Desert;
                case MapType.JungleForest:      return BattleStageType.Forest;
                case MapType.VolcanoIsland:     return BattleStageType.Volcano;
                case MapType.IceIsland:         return BattleStageType.IceLand;
                case MapType.SpecialDungeon:    return BattleStageType.SpecialDungeon;
                case MapType.SpecialDungeon2:   return BattleStageType.SpecialDungeon2;
                case MapType.Prison:            return BattleStageType.Prison;
                case MapType.AncientIsland:     return BattleStageType.Ancient;
                case MapType.BlackSmith:        return BattleStageType.BlackSmith;
                case MapType.Castle:            return BattleStageType.Castle;
                case MapType.Cave:              return BattleStageType.Cave;
                case MapType.CliffTemple:       return BattleStageType.CliffTemple;
                case MapType.Club:              return BattleStageType.Club;
                case MapType.Colosseum:         return BattleStageType.Colosseum;
                case MapType.Market:            return BattleStageType.Market;
                case MapType.Marsh:             return BattleStageType.Marsh;
                default:                        return BattleStageType.Desert;
            }
        }
    }
    public override int     continueReqCrystal  { get {  return 0; } }
    public override bool    isContinuable       { get { return false; } }
    public override bool    canUseFastMode      { get { return false; } }
    /// <summary>
    /// The setter discards what it is given, so assigning false has no effect and the getter keeps
    /// returning true.
    /// </summary>
    public override bool    hasFastPlay         { get { return true; } set {} }

    public override BattleWorldHandler CreateHandler()
    {
        // Each call creates a new GameObject named for the handler, so calling it twice yields two
        // handlers.
        return new GameObject("ExplorerBattleWorldHandler").AddComponent<ExplorerBattleWorldHandler>();
    }
}
