using UnityEngine;

// ModelPool 에서 꺼낸 모델. 다 쓰면 Pool() 로 원래 풀에 돌려준다.
public class PooledModel : MonoBehaviour {

    public ModelPool.Resource Parent;
    public Vector3 OriginalScale;

    public void Pool() {

        Parent.Pool(gameObject);

    }
}
