using UnityEngine;
using System.Collections;

// 통합 씬의 베이스 클래스
public abstract class UnifiedSceneBase : MonoBehaviour
{
	public abstract SceneType SceneType { get; }		// 씬 타입
    public SceneOpenEffect SceneOpenEffect;             // 씬 열기 이펙트
    public GameObject[] PostLoadActiveObjects;          // 씬 후처리로 활성화하는 게임오브젝트
    public GameObject[] PostLoadParticles;              // 씬 후처리로 작동시킬 파티클 게임오브젝트
    public bool DestroySceneWhenClosed = false;         // 열린 씬을 닫힐때 파괴할지 여부

	protected bool _curtainOpened = false;				// 커튼이 다 열렸는지 여부

	protected virtual void OnCurtainOpenAfter() { }		// 커튼이 다 열린 후에 호출됨

	// 로딩 프로세스
	public void Load()
	{
		// Reset on every load, so _curtainOpened is true only after this load's PostLoad has
		// finished.
		this._curtainOpened = false;
		this.PreLoad();
		// PreLoad activates the GameObject first. Unity cannot start a coroutine on an inactive
		// object.
		this.StartCoroutine( this.PostLoad() );
	}

    // 닫기 프로세스
    public void Close()
    {
        // OnClose runs before the shared stat graph cleanup and before deactivation, so subclasses
        // can still reach their widgets.
        this.OnClose();
        MonsterStatGraph.CleanupAll();

        if ( this.PostLoadActiveObjects != null ) {
            for ( int i = 0; i < this.PostLoadActiveObjects.Length; ++i ) {
                this.PostLoadActiveObjects[ i ].SetActive( false );
            }
        }

        if ( this.PostLoadParticles != null ) {
            foreach ( GameObject particle in this.PostLoadParticles ) {
                // Only particles that are still active are stopped and cleared.
                if ( particle.activeSelf == true ) {
                    particle.SetActive( false );
                    ParticleSystem system = particle.GetComponent< ParticleSystem >();
                    if ( system != null ) {
                        system.Stop();
                        system.Clear();
                    }
                }
            }
        }

        // Deactivating the object also stops any PostLoad coroutine that is still running.
        this.gameObject.SetActive( false );
    }

    /// 전 로딩 프로세스
    private void PreLoad()
    {
        this.gameObject.SetActive( true );
        if ( this.SceneOpenEffect != null ) {
            this.SceneOpenEffect.Play( SceneOpenEffect.StateType.Stay );
        }
        this.OnPreLoad();
    }

    /// 후 로딩 프로세스, 영역을 잡아먹으니 사용시 주의 요함
    private System.Collections.IEnumerator PostLoad()
    {
        // 렌더링이 끝난 후 처리되도록 한다
        yield return new WaitForEndOfFrame();

        if ( this.PostLoadActiveObjects != null ) {
            for ( int i = 0; i < this.PostLoadActiveObjects.Length; ++i ) {
                this.PostLoadActiveObjects[ i ].SetActive( true );
            }
        }

        // 파티클 추가가 필요한 경우
        if ( this.PostLoadParticles != null ) {
            foreach ( GameObject particle in this.PostLoadParticles ) {
                particle.SetActive( true );
                // Play is called only when the parent is active in the hierarchy.
                if ( particle.transform.parent.gameObject.activeInHierarchy == true ) {
                    ParticleSystem system = particle.GetComponent< ParticleSystem >();
                    if ( system != null ) {
                        system.Play();
                    }
                }
            }
        }

        // 씬 이펙트 시작
        if ( this.SceneOpenEffect != null ) {
            yield return new WaitForSeconds( 0.1f );
            this.SceneOpenEffect.Play( SceneOpenEffect.StateType.Open );
        }

        this.OnPostLoad();

        // Input is blocked for 0.5 s after OnPostLoad. _curtainOpened becomes true only after that
        // wait.
        UIBlocker.Block();
        yield return new WaitForSeconds( 0.5f );
        UIBlocker.Unblock();
        this._curtainOpened = true;

        this.OnCurtainOpenAfter();

        // 이벤트 체크
        GameEventManager.Instance.OnEnterScene( this.SceneType );
    }

    // 사전 로딩되었을 때
    protected abstract void OnPreLoad();

    // 사후 로딩되었을 때
    protected abstract void OnPostLoad();

    // 닫힐 때
    protected abstract void OnClose();
}
