using UnityEngine;
using System.Collections.Generic;

// 씬 로더: 씬 이동과 지나온 씬 기록을 관리한다
public class SceneLoader : MonoBehaviour
{
    public delegate void ScenePreloadCallback();

    private static SceneLoader _instance;

    private List<SceneType> _prevScenes = new List<SceneType>();    // 지나온 씬 (마지막이 바로 이전 씬)
    private SceneType _currentSceneType = SceneType.Unknown;        // 현재 씬
    private SceneType _prevSceneType = SceneType.Unknown;           // 마지막으로 떠나온 씬
    private bool _loading = false;                                  // 씬 전환중 여부

    // 인스턴스
    public static SceneLoader Instance
    {
        get
        {
            if ( _instance == null ) {
                _instance = new GameObject( "SceneLoader" ).AddComponent< SceneLoader >();
            }
            return _instance;
        }
    }

    // 현재 씬 타입
    public SceneType CurrentSceneType
    {
        get
        {
            if ( this._currentSceneType == SceneType.Unknown ) {
                // 아직 씬 이동이 없었다면 유니티 씬의 기본 씬
                UnifiedSceneManager manager = UnifiedSceneManager.Instance;
                if ( manager != null ) {
                    return manager.BaseScene;
                }
            }
            return this._currentSceneType;
        }
    }

    // 이전 씬 타입
    public SceneType PrevSceneType
    {
        get { return this._prevSceneType; }
    }

    // 전환중 여부
    public bool Loading
    {
        get { return this._loading; }
    }

    private void Awake()
    {
        DontDestroyOnLoad( this.gameObject );
    }

    // 인스턴스 생성용
    public void DoNothing()
    {
    }

    // 씬 이동
    public void Load( SceneType type, ScenePreloadCallback preloadCallback = null )
    {
        if ( type == SceneType.Prev ) {
            this.BackToPrev( SceneType.Unknown, preloadCallback );
            return;
        }

        SceneType current = this.CurrentSceneType;
        this.MoveTo( type, preloadCallback, delegate () {
            if ( type == SceneType.Login || type == SceneType.Camp ) {
                // 로그인과 야영지는 기록의 시작점
                this._prevScenes.Clear();
            }
            else if ( this._prevScenes.Contains( type ) ) {
                // 이미 지나온 씬이면 그 씬까지 되돌린다
                this.TruncateTo( type );
            }
            else if ( type != current ) {
                this._prevScenes.Add( current );
            }
        } );
    }

    // 이전 씬으로 (type이 지정되면 기록에서 그 씬까지 되돌아간다)
    public void BackToPrev( SceneType type = SceneType.Unknown )
    {
        this.BackToPrev( type, null );
    }

    private void BackToPrev( SceneType type, ScenePreloadCallback preloadCallback )
    {
        if ( type == SceneType.Unknown ) {
            if ( this._prevScenes.Count == 0 ) {
                this.Load( SceneType.Camp, preloadCallback );
                return;
            }
            type = this._prevScenes[ this._prevScenes.Count - 1 ];
        }
        else if ( this._prevScenes.Contains( type ) == false ) {
            this.Load( type, preloadCallback );
            return;
        }

        this.MoveTo( type, preloadCallback, delegate () {
            this.TruncateTo( type );
        } );
    }

    // 지나온 씬 중에 type이 있는지
    public bool CheckPrevScenes( SceneType type )
    {
        return this._prevScenes.Contains( type );
    }

    // 씬 전환이 끝났음을 서버에 알린다 (UnifiedSceneManager에서 호출)
    public void RequestChangeScene( SceneType type )
    {
        this._loading = false;

        if ( Session.Instance.teamInfo == null ) {
            return;
        }
        GameClient.Instance.ChangeScene( type.ToString(), delegate ( ResponseType responseType, LitJson.JsonData data ) {
            return true;
        } );
    }

    // UI 입력 막기 (UIBlocker에서 호출)
    public void Block()
    {
        this.SetInputEnabled( false );
    }

    // UI 입력 풀기
    public void Unblock()
    {
        this.SetInputEnabled( true );
    }

    private void SetInputEnabled( bool enable )
    {
        Camera camera = UICamera.mainCamera;
        if ( camera == null ) {
            return;
        }
        UICamera uiCamera = camera.GetComponent< UICamera >();
        if ( uiCamera != null ) {
            uiCamera.enabled = enable;
        }
    }

    // 기록에서 type 이후를 지운다 (type 포함)
    private void TruncateTo( SceneType type )
    {
        int index = this._prevScenes.LastIndexOf( type );
        if ( index >= 0 ) {
            this._prevScenes.RemoveRange( index, this._prevScenes.Count - index );
        }
    }

    // 실제 씬 전환. 커튼이 닫힌 뒤 기록을 갱신한다
    private void MoveTo( SceneType type, ScenePreloadCallback preloadCallback, ScenePreloadCallback updateHistory )
    {
        ScenePreloadCallback onSwitch = delegate () {
            updateHistory();
            this._prevSceneType = this.CurrentSceneType;
            this._currentSceneType = type;
            if ( preloadCallback != null ) {
                preloadCallback();
            }
        };

        UnifiedSceneManager manager = UnifiedSceneManager.Instance;
        if ( manager != null ) {
            if ( manager.Switching ) {
                return;
            }
            if ( manager.MoveTo( type, onSwitch ) ) {
                this._loading = true;
                return;
            }
        }

        // 통합 씬에 없는 씬은 유니티 씬으로 로딩
        onSwitch();
        Application.LoadLevel( type.ToString() );
        this.RequestChangeScene( type );
    }
}
