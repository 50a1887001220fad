/*
 * Popup that shows a message text. Show loads the prefab, attaches it to the camera, resets its
 * transform, sets the message, records the static instance and returns the window. Close calls the
 * stored callback, clears the instance and destroys the window.
 */
using UnityEngine;
using Core;

public class AnnouncementWindow : MonoBehaviour
{
    private static AnnouncementWindow instance;

    public UILabel labelTitle;
    public UILabel labelMsg;

    private AnnouncementWindowCallback resultCallback;

    public static AnnouncementWindow Instance
    {
        get { return instance; }
    }

    public static AnnouncementWindow Show(string msg, AnnouncementWindowCallback callback)
    {
        GameObject gameObj = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/NoticeDetail_Prefab");
        AnnouncementWindow window = gameObj.GetComponent<AnnouncementWindow>();

        UIUtil.AttachToCamera(gameObj);
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localScale = Vector3.one;

        window.ShowWindow(msg, callback);

        return window;
    }

    void ShowWindow(string msg, AnnouncementWindowCallback cb)
    {
        resultCallback = cb;

        labelMsg.text = msg;

        instance = this;
    }
    public void Close()
    {
        // The callback runs first; if it throws, the instance stays set and the window is not
        // destroyed.
        resultCallback();

        instance = null;
        DestroyObject(gameObject);
    }
}
