using UnityEngine;

// Like UIButtonMessage, but calls a bound action instead of sending a message (see UIUtil.BindButtonMessage).
public class UIButtonMessage2 : MonoBehaviour
{
    public System.Action<GameObject> action;

    void OnClick()
    {
        if (enabled && action != null)
            action(gameObject);
    }
}
