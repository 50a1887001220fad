/*
 * Shows a popup with a Facebook button and a close button, both wired at runtime to call this
 * component's Login and Close by name. The caller's callback runs when the popup is closed.
 */
using UnityEngine;

public class FacebookLoginWindow : MonoBehaviour {

    private static FacebookLoginWindow instance;
    private FacebookLoginWindowCallback callback;

    public static FacebookLoginWindow Instance { get { return instance; } }

    /// <summary>
    /// Loads the prefab, attaches it to the UI camera and resets its position and scale so it sits
    /// centred at unit size, then wires it up.
    /// </summary>
    public static void Show( FacebookLoginWindowCallback callback )
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/Facebook_Login_Prefab");
        FacebookLoginWindow window = go.GetComponent<FacebookLoginWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        window.ShowWindow( callback );
    }

    void ShowWindow( FacebookLoginWindowCallback cb )
    {
        callback = cb;
        
        // FindChild locates the buttons by name, so renaming either object in the prefab leaves
        // its lookup here returning nothing.
        GameObject goFace = UnityHelper.FindChild( this.gameObject, "FaceBook" );
        GameObject goButton = UnityHelper.FindChild( this.gameObject, "Button" );

        // UIButtonMessage calls the method named in functionName on the target by name, so these
        // strings must match the method names below.
        UIButtonMessage btnFace = goFace.AddComponent<UIButtonMessage>();
        btnFace.target = this.gameObject;
        btnFace.functionName = "Login";

        UIButtonMessage btnClose = goButton.AddComponent<UIButtonMessage>();
        btnClose.target = this.gameObject;
        btnClose.functionName = "Close";

        instance = this;
    }

    private void Login()
    {
    }

    public void Close()
    {
        // The callback runs before the object is destroyed, so it can still reach this window
        // through Instance.
        callback();
        instance = null;
        Destroy( this.gameObject );
    }

}
