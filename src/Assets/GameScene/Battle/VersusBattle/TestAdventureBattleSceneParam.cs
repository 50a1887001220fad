/*
 * Inherits every adventure battle setting from AdventureBattleSceneParam and changes only the
 * battle type, the return to the test group scene, the fast mode flag and the handler it creates.
 */
using UnityEngine;
using Core;

public class TestAdventureBattleSceneParam : AdventureBattleSceneParam
{
    
    public override Core.BattleType		battleType		{ get { return Core.BattleType.TestAdventure; } }
    public override SceneType	        nextScene		{ get { return SceneType.TestGroupBegin; } }
    public override bool    canUseFastMode      { get { return true; } }

    public override BattleWorldHandler CreateHandler()
    {
        return new UnityEngine.GameObject("TestAdventureBattleWorldHandler").AddComponent<TestAdventureBattleWorldHandler>();
    }

}
