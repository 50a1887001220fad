/*
 * Holds the tactics scene's shared settings; Clear resets only EditMode, to Main.
 */
using LitJson;

using Core;

public class TacticsSceneParam : SceneParam {

	public TacticsEditModeType EditMode;
	public MonsterTeamScheme teamScheme;
	public MonsterInfo LastEditMonster;

	public bool IsSeeingMonsterInfo = false;


	public void Clear() {
		EditMode = TacticsEditModeType.Main;
	}

}
