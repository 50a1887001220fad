/*
 * Keeps one entry per scene type. Each scene prefab is instantiated under the manager on first
 * load and closed, or destroyed, when another scene takes over. At start only the base scene is
 * loaded. MoveTo blocks the UI, closes dialogs and closes a curtain; once the curtain has closed,
 * Switch closes every other active scene, loads the target, waits a frame, collects garbage,
 * removes the curtain and unblocks. The switching flag makes further MoveTo calls during a switch
 * do nothing.
 */
using UnityEngine;
using System.Collections;

// 통합 씬 매니저
public class UnifiedSceneManager : MonoBehaviour
{
    // 씬 인스턴스
    [System.Serializable]
    public class Scene
    {
        public SceneType Type;                  // 씬 타입
        public UnifiedSceneBase Prefab;         // 프리팹
        public UnifiedSceneBase Instance;       // 씬 인스턴스

        // 로딩
        public void Load()
        {
            if ( this.Instance == null ) {
                // Created on first load and kept for reuse unless the scene asks to be destroyed
                // when closed.
                this.Instance = UnityEngine.Object.Instantiate( this.Prefab ) as UnifiedSceneBase;
                if ( this.Instance != null ) {
                    this.Instance.transform.parent = UnifiedSceneManager.Instance.transform;
                }
            }
            if ( this.Instance != null ) {
                this.Instance.Load();
            }
        }

        // 닫기
        public void Close()
        {
            if ( this.Instance == null ) {
                return;
            }
            this.Instance.Close();
            if ( this.Instance.DestroySceneWhenClosed == true ) {
                // The object is destroyed after one second but the reference is dropped at once,
                // so the next Load creates a new instance.
                UnityEngine.Object.Destroy( this.Instance.gameObject, 1.0f );
                this.Instance = null;
            }
        }

        // 활성화 여부
        public bool IsActive()
        {
            if ( this.Instance != null ) {
                return this.Instance.gameObject.activeSelf;
            }
            return false;
        }
    }

    public SceneType BaseScene;                 // 기본 씬 타입
    public Scene[] Scenes;                      // 씬 목록
    
    private bool _switching = false;            // 전환중 여부

    // 인스턴스
    public static UnifiedSceneManager Instance
    {
        get
        {
            // Found by search on every access rather than cached.
            UnifiedSceneManager inst = FindObjectOfType(typeof(UnifiedSceneManager)) as UnifiedSceneManager;
            return inst;
        }
    }

    // 전환 중 여부
    public bool Switching
    {
        get { return this._switching; }
    }

    // 초기화
    private void Start()
    {
        foreach ( Scene scene in this.Scenes )
        {
            if ( scene.Type == this.BaseScene ) {
                scene.Load();
            }
            else {
                // Closing an entry with no instance returns at once, so only existing instances
                // are hidden at start.
                scene.Close();
            }
        }
    }

    /// 씬 전환
    public bool MoveTo( SceneType type, SceneLoader.ScenePreloadCallback preloadCallback = null )
    {
        // A request made during a switch returns true without doing anything, the same result as a
        // switch that starts.
        if ( _switching == true ) {
            return true;
        }

        foreach ( Scene scene in this.Scenes ) {
            if ( scene.Type == type ) {
                _switching = true;

                // 씬 전환 시작
                UIBlocker.Block();
                DialogWidget.Close();
                Curtain curtain = Curtain.Create();
                curtain.Close( delegate () {
                    if ( preloadCallback != null ) {
                        preloadCallback();
                    }
                    this.StartCoroutine( this.Switch( type, curtain ) );
                } );

                return true;
            }
        }

        // Returns false only when no entry has the requested type.
        return false;
    }

    // 씬 전환 코루틴
    private System.Collections.IEnumerator Switch( SceneType type, Curtain curtain )
    {
        Scene currentScene = null;
        foreach ( Scene scene in this.Scenes ) {
            if ( scene.Type == type ) {
                currentScene = scene;
                break;
            }
        }

        foreach ( Scene scene in this.Scenes )
        {
            // Only active scenes other than the target are closed.
            if ( scene.Type == type || scene.IsActive() == false ) {
                continue;
            }
            // 씬 닫기 수행
            scene.Close();
        }
        
        if ( currentScene != null ) {
            currentScene.Load();
        }

        // 한 프레임 대기
        yield return null;

        System.GC.Collect();

        // 커튼 Destroy
        try
        {
            // Any failure while removing the curtain is swallowed so that the blocker and flag
            // below are still reset.
            curtain.gameObject.SetActive( false );
            UnityEngine.Object.Destroy( curtain.gameObject );
        }
        catch ( System.Exception )
        {
        }

        // 씬 로딩 완료
        UIBlocker.Unblock();
        this._switching = false;
        // The loader is told of the change only after the switching flag is cleared.
        SceneLoader.Instance.RequestChangeScene( type );
        yield return null;
    }
}
