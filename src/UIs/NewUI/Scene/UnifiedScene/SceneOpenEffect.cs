using UnityEngine;

// 씬이 열릴 때의 연출 (UnifiedSceneBase에서 사용)
public class SceneOpenEffect : MonoBehaviour
{
    public enum StateType
    {
        Stay,       // 열리기 전 대기 상태
        Open,       // 열림 연출
    }

    public string StayAnimation = "SceneOpen_Stay";
    public string OpenAnimation = "SceneOpen_Open";

    public void Play( StateType type )
    {
        this.gameObject.SetActive( true );
        this.animation.Play( type == StateType.Stay ? this.StayAnimation : this.OpenAnimation );
    }
}
