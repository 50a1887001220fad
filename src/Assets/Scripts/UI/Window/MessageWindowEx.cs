/*
 * Shows a reusable yes/no confirmation popup taken from GlobalPrefabPool, fills in its title,
 * message and icon, and sends the two button clicks back to a MessageWindowCallback supplied by
 * the caller. Show takes the pooled object, attaches it to the UI camera, lets any PopUpHelper
 * reposition it, and then calls ShowWindow. ShowWindow stores the callback and wires each button's
 * UIButtonMessage to the Yes or No method by name. Yes and No both call the stored callback first
 * and then return the object to the pool, so ShowWindow must have run before either click arrives.
 */
using UnityEngine;

public class MessageWindowEx : MonoBehaviour {

    MessageWindowCallback callback;

    public MessageWindowEx() {
    }


    /// <summary>
    /// Forwards with the popup sound turned on. The default icon "Icon_Energy" is one of the two
    /// names that SetIconType gives a fixed scale.
    /// </summary>
    public static MessageWindowEx Show(string msg, MessageWindowCallback callback, string iconType = "Icon_Energy") {
        return Show(msg, callback, true, iconType);
    }

    public static MessageWindowEx Show(string msg, MessageWindowCallback callback, bool playPopupSound, string iconType) {
        // The object comes from a pool, so its labels can still hold values from an earlier
        // showing. ShowWindow resets the callback, title, message, icon and note every time, but
        // it writes Label_Success only when subMsg is non-empty.
        GameObject prefab = GlobalPrefabPool.Instance.Get("MessageWindowEx_Prefab");
        UIUtil.AttachToCamera(prefab);
        PopUpHelper popUpHelper = prefab.GetComponent<PopUpHelper>();
        if(popUpHelper != null) {
            popUpHelper.Reposition(null);
        }
        MessageWindowEx window = prefab.GetComponent<MessageWindowEx>();
        // This overload passes an empty sub-message and an empty note, so Label_Note ends up
        // deactivated.
        window.ShowWindow(msg, string.Empty, string.Empty, callback, playPopupSound, iconType);
        return window;
    }

    void ShowWindow(string msg, string subMsg, string note, MessageWindowCallback cb , bool playPopupSound, string iconType) {

        if(playPopupSound) {
            UISoundPack.Instance.PlaySound(UISoundType.Popup, false, 0, 0);
        }

        callback = cb;
        this.SetTitle(Localizer.LT("code.messagewindow.cs.1"), 1);
        this.SetMessage(msg);
        this.SetIconType(iconType);

        if(!string.IsNullOrEmpty(subMsg)) {
            var obj = UnityHelper.FindChild(gameObject, "Label_Success");
            if(obj != null) {
                var label = obj.GetComponent<UILabel>();
                label.text = subMsg;
            }
        }

        // The note label is shown only for a non-empty note and is deactivated otherwise, so a
        // note from an earlier pooled use does not stay visible.
        var labelNote = UnityHelper.FindChild(gameObject, "Label_Note");
        if(labelNote != null) {
            if(!string.IsNullOrEmpty(note)) {
                labelNote.SetActive(true);
                labelNote.GetComponent<UILabel>().text = note;
            }
            else {
                labelNote.SetActive(false);
            }
        }


        var yes_button = UnityHelper.FindChild(gameObject, "MessageWindow_Button_Yes");
        var no_button = UnityHelper.FindChild(gameObject, "MessageWindow_Button_No");

        // The UIButtonMessage is added only if it is missing and is retargeted on every show, so
        // repeated pooled showings reuse one component per button. Clicks call "Yes" or "No" on
        // this object by method name, so renaming those methods breaks the buttons.
        UIButtonMessage yes_buttonMessage = yes_button.GetComponent<UIButtonMessage>();
        if(yes_buttonMessage == null) {
            yes_buttonMessage = yes_button.AddComponent<UIButtonMessage>();
        }
        yes_buttonMessage.target = gameObject;
        yes_buttonMessage.functionName = "Yes";

        UIButtonMessage no_buttonMessage = no_button.GetComponent<UIButtonMessage>();
        if(no_buttonMessage == null) {
            no_buttonMessage = no_button.AddComponent<UIButtonMessage>();
        }
        no_buttonMessage.target = gameObject;
        no_buttonMessage.functionName = "No";

        GameEventManager.Instance.OnShowMessageWindow();
    }

    /// <summary>
    /// This is private but is reached through UIButtonMessage's call by name. The callback must be
    /// non-null, and it runs before the object goes back to the pool.
    /// </summary>
    void Yes() {
        this.callback(MessageWindowResultType.Yes);
        GlobalPrefabPool.Instance.Pool(this.gameObject);
    }

    public void No() {
        this.callback(MessageWindowResultType.No);
        GlobalPrefabPool.Instance.Pool(this.gameObject);
    }

    public void SetTitle(string title, float scale = 1) {
        var label = UnityHelper.FindChild(gameObject, "Label_Title").GetComponent<UILabel>();
        label.text = title;
        // The label scale is 50 times the factor: scale 1 gives 50x50, and scale 1.2 gives 60x60.
        // z stays 1.
        label.transform.localScale = new Vector3(50 * scale, 50 * scale, 1);

    }

    public void SetMessage(string msg) {
        var label = UnityHelper.FindChild(gameObject, "Label_Content").GetComponent<UILabel>();
        label.text = msg;
    }

    public void SetIconType(string iconType) {
        UISprite sprite = UnityHelper.FindChild(gameObject, "IconType").GetComponent<UISprite>();
        sprite.spriteName = iconType;
        // Only these two icon names get a fixed size, 32x40 or 51x40. Any other name keeps
        // whatever scale the sprite already had, which may be left from a previous pooled use.
        if(iconType == "Icon_Energy") {
            sprite.gameObject.transform.localScale = new Vector3(32, 40, 1);
        } else if(iconType == "Common_Coin") {
            sprite.gameObject.transform.localScale = new Vector3(51, 40, 1);
        }
    }

    /// <summary>
    /// Disabling the BoxCollider stops clicks without hiding the button. UnblockYesButton turns the
    /// collider back on.
    /// </summary>
    public void BlockYesButton() {
        var yesButton = UnityHelper.FindChild(this.gameObject, "Button_Yes");
        yesButton.GetComponent<BoxCollider>().enabled = false;
    }

    public void UnblockYesButton() {
        var yesButton = UnityHelper.FindChild(this.gameObject, "Button_Yes");
        yesButton.GetComponent<BoxCollider>().enabled = true;
    }
}
