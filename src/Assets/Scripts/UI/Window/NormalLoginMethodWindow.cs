/*
 * Asks the player to choose between creating an account and logging in to an existing one, then
 * opens the matching window. Show loads the prefab, resets its local position and scale after
 * attaching it to the camera, and ShowWindow stores the result callback and the static instance.
 * Ok hides this window instead of destroying it while the next window is open. That window's
 * completion delegate calls Close, which passes the cancelled flag to the stored callback and
 * destroys the object.
 */
using LitJson;
using BrivoRix.Unity3d;
using UnityEngine;


public class NormalLoginMethodWindow : MonoBehaviour {
    static NormalLoginMethodWindow instance;

    public UICheckbox chkCreateAccount;
    public UICheckbox chkLoginAccount;
    NormalLoginMethodWindowCallback resultCallback;


    public static NormalLoginMethodWindow Instance {
        get { return instance; }
    }


    public static void Show(NormalLoginMethodWindowCallback callback) {
        var prefab = ResourceManager.LoadByPath("Ui/_Prefab/Login/Login_TypeSelect_Prefab");
        var window = prefab.GetComponent<NormalLoginMethodWindow>();

        UIUtil.AttachToCamera(prefab);
        // Position and scale are reset after attaching, so the window sits at the parent's origin
        // at unit scale.
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;

        window.ShowWindow(callback);
    }



    void ShowWindow(NormalLoginMethodWindowCallback cb) {
        this.resultCallback = cb;
        instance = this;
    }


    void Ok() {
        // Create-account is checked first and goes ahead only when the server limit check returns
        // OK. On any other response the window stays visible and the delegate returns false.
        if(this.chkCreateAccount.isChecked) {
            GameClient.Instance.CheckCreateAccountLimit(delegate(ResponseType responseType, JsonData data) {
                if(responseType == ResponseType.OK) {
                    this.gameObject.SetActive(false);

                    CreateAccountWindow.Show(delegate(bool cancelled) {
                        this.Close(cancelled);
                    });
                    return true;
                }
                return false;
            });
        }
        else if(this.chkLoginAccount.isChecked) {
            this.gameObject.SetActive(false);

            LoginAccountWindow.Show(delegate(bool cancelled) {
                this.Close(cancelled);
            });
        }
        else {
            // If neither checkbox is checked, an error notice is shown and the window stays open.
            NoticeWindow.Show(Localizer.LT("code.normalloginmethodwindow.cs.1"), NoticeWindow.NoticeType.Error);
        }
    }


    public void Cancel() {
        this.Close(true);
    }

    /// <summary>
    /// The callback runs before instance is cleared, so Instance still refers to this window while
    /// the callback runs. Cancel reports cancelled as true.
    /// </summary>
    void Close(bool cancelled) {
        this.resultCallback(cancelled);
        instance = null;
        Destroy(this.gameObject);
    }
}
