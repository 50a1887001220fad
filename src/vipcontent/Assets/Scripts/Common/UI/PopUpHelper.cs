using UnityEngine;

// 팝업 창을 이미 떠 있는 다른 팝업들보다 앞(카메라 쪽)에 놓는다
public class PopUpHelper : MonoBehaviour
{
    public enum Order
    {
        Normal,
        Progress,   // 진행 창: 항상 맨 앞, 떠 있는 동안 뒤로가기 버튼을 막는다
    }

    public Order order = Order.Normal;
    public float depthGap = 10.0f;      // 팝업 사이의 z 간격

    // target이 없으면 이 팝업을, 있으면 target(팝업 안에 나중에 붙인 오브젝트)을 앞으로 놓는다
    public void Reposition(GameObject target = null)
    {
        Transform trans = (target != null) ? target.transform : this.transform;

        float frontZ = float.MaxValue;
        PopUpHelper[] helpers = FindObjectsOfType<PopUpHelper>();
        foreach (PopUpHelper helper in helpers)
        {
            if ((helper == this && target == null) || helper.order > this.order || !helper.gameObject.activeInHierarchy)
            {
                continue;
            }
            frontZ = Mathf.Min(frontZ, helper.transform.position.z);
        }
        if (frontZ == float.MaxValue)
        {
            return;     // 앞에 놓을 팝업이 없다
        }

        Vector3 pos = trans.position;
        pos.z = frontZ - depthGap;
        trans.position = pos;
    }
}
