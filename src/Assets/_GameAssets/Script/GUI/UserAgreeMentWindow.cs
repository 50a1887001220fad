/*
 * Login agreement window that reports the player's choice through a callback. Show loads the
 * prefab, attaches it to the camera and calls ShowWindow, which stores the callback and the static
 * instance. Ok and Cancel both go through Close, which passes true or false, clears instance and
 * destroys the window.
 */
using UnityEngine;

public class UserAgreeMentWindow : MonoBehaviour
{
    private static UserAgreeMentWindow instance;
    
    private UserAgreeMentWindowCallback resultCallback;
    
    public static UserAgreeMentWindow Instance
    {
        get {
            return instance;
        }
    }
    
    public static void Show(UserAgreeMentWindowCallback callback)
    {
        GameObject windowObj = ResourceManager.LoadByPath("Ui/_Prefab/Login/UserAgreeMentWindow");
        UserAgreeMentWindow window = windowObj.GetComponent<UserAgreeMentWindow>();
        UIUtil.AttachToCamera(windowObj);
        windowObj.transform.localPosition = Vector3.zero;
        windowObj.transform.localScale = Vector3.one;
        window.ShowWindow(callback);
    }
    
    public void ShowWindow(UserAgreeMentWindowCallback callback)
    {
        this.resultCallback = callback;
        instance = this;
    }
    
    public void Ok()
    {
        Close(true);
    }
    
    public void Cancel()
    {
        Close(false);
    }
    /// <summary>
    /// Calls the stored callback directly, so ShowWindow must already have run with a non-null
    /// callback.
    /// </summary>
    public void Close(bool yes)
    {
        this.resultCallback(yes);
        instance = null;
        DestroyObject(this.gameObject);
    }
}
