/// <summary>
/// 친구 야영지 화면의 SceneParameter 클래스
/// </summary>
public class FriendCampSceneParam : SceneParam
{
    public string TeamName;                                             // 방문할 팀 이름
    public TeamInfoTacticsType TacticsType = TeamInfoTacticsType.Main;  // 보여줄 진형
}
