/*
 * Popup that shows a new account's id and password and reports the user's answer. Show loads the
 * prefab, attaches it to the camera, resets its position and scale, then fills the labels and
 * registers the static instance. Ok and Cancel both go through Close, which passes true or false
 * to the callback, clears the instance and destroys the window.
 */
using Core;
using UnityEngine;
using LitJson;


public class AccountConfirmWindow : MonoBehaviour
{
    private static AccountConfirmWindow instance;

    public UILabel labelId;
    public UILabel labelPw;

    private AccountConfirmWindowCallback resultCallback;

    public static AccountConfirmWindow Instance
    {
        get { return instance; }
    }

    public static void Show(string id, string pw, AccountConfirmWindowCallback callback)
    {
        GameObject gameObj = ResourceManager.LoadByPath("Ui/_Prefab/Login/Login_CreateID_Confirm_Prefab");
        AccountConfirmWindow window = gameObj.GetComponent<AccountConfirmWindow>();

        UIUtil.AttachToCamera(gameObj);
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localScale = Vector3.one;
        
        window.ShowWindow(id, pw, callback);
    }

    void ShowWindow(string id, string pw, AccountConfirmWindowCallback cb)
    {
        resultCallback = cb;
        
        labelId.text = id;
        labelPw.text = pw;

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

    void Close(bool yes)
    {
        // The callback runs before cleanup, so a null callback throws and leaves the window and
        // instance in place.
        resultCallback(yes);
        
        instance = null;
        DestroyObject(gameObject);
    }
}
