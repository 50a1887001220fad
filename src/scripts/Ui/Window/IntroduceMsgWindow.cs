/*
 * Popup showing one message text: Show creates it from a prefab and fills the label, and Close
 * destroys it.
 */
using UnityEngine;

public class IntroduceMsgWindow : MonoBehaviour
{
    public UILabel LabelMsg;

    private static IntroduceMsgWindow _instance;
    public static IntroduceMsgWindow Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void Show(string msg)
    {
        GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Friend/IntroduceMsgWindow_Prefab");
        UIUtil.AttachToCamera(obj);
        // The text is set right after the prefab is created and attached to the camera.
        obj.GetComponent<IntroduceMsgWindow>().Set(msg);
    }

    void Start()
    {
        _instance = null;
    }

    void Set(string msg)
    {
        this.LabelMsg.text = msg;
    }

    public void Close()
    {
        _instance = null;
        GameObject.Destroy(gameObject);
    }
}
