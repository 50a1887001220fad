/*
 * Shows a pooled yes/no popup and reports the choice through a MessageWindowCallback. Each static
 * Show takes an object from GlobalPrefabPool, attaches it to the camera, repositions it through
 * PopUpHelper when one is present, and calls ShowWindow. ShowWindow stores the callback, fills the
 * title, message, optional sub message and note, and binds the two buttons. Clicking a button
 * calls Yes or No, which invoke the stored callback and hand the object back to the pool. The
 * window is returned so callers can still change its title or block the Yes button.
 */
using UnityEngine;

public class MessageWindow : MonoBehaviour
{
    private MessageWindowCallback callback;

    public static MessageWindow Show(string msg, MessageWindowCallback callback)
    {
        // Defaults to playing the popup sound.
        return Show(msg, callback, true);
    }

    /// <summary>
    /// Variant with a note line; it always plays the popup sound.
    /// </summary>
    public static MessageWindow Show(string msg, string note, MessageWindowCallback callback)
    {
        GameObject prefab = GlobalPrefabPool.Instance.Get("MessageWindow_Prefab");
		UIUtil.AttachToCamera(prefab);

		PopUpHelper popUpHelper = prefab.GetComponent<PopUpHelper>();
		if (popUpHelper != null)
			popUpHelper.Reposition(null);

		MessageWindow messageWindow = prefab.GetComponent<MessageWindow>();
        messageWindow.ShowWindow(msg, string.Empty, note, callback, true);

        return messageWindow;
    }

    public static MessageWindow Show(string msg, MessageWindowCallback callback, bool playPopupSound)
    {
		GameObject prefab = GlobalPrefabPool.Instance.Get("MessageWindow_Prefab");
		UIUtil.AttachToCamera(prefab);

		PopUpHelper popUpHelper = prefab.GetComponent<PopUpHelper>();
		if (popUpHelper != null)
			popUpHelper.Reposition(null);

		MessageWindow messageWindow = prefab.GetComponent<MessageWindow>();
        messageWindow.ShowWindow(msg, string.Empty, string.Empty, callback, playPopupSound);

        return messageWindow;
    }

    /// <summary>
    /// Uses a different prefab, whose Label_Success child receives subMsg when it is non-empty.
    /// </summary>
    public static MessageWindow ShowWithSubMessage(string msg, string subMsg, MessageWindowCallback callback, bool playPopupSound = true)
    {
		GameObject prefab = GlobalPrefabPool.Instance.Get("SuccessWindow_Prefab");
		UIUtil.AttachToCamera(prefab);

		PopUpHelper popUpHelper = prefab.GetComponent<PopUpHelper>();
		if (popUpHelper != null)
			popUpHelper.Reposition(null);

		MessageWindow messageWindow = prefab.GetComponent<MessageWindow>();
        messageWindow.ShowWindow(msg, subMsg, string.Empty, callback, playPopupSound);

        return messageWindow;
    }

    private void ShowWindow(string msg, string subMsg, string note, MessageWindowCallback cb, bool playPopupSound)
    {
		if (playPopupSound)
			UISoundPack.Instance.PlaySound(UISoundType.Popup);
		
        // Only one callback is held, so calling ShowWindow again on the same object replaces it.
        callback = cb;

		SetTitle(Localizer.LT("code.messagewindow.cs.1"));
        SetMessage(msg);
        if (!string.IsNullOrEmpty(subMsg))
        {
            GameObject gameLable = UnityHelper.FindChild(gameObject, "Label_Success");
            if (gameLable != null)
                gameLable.GetComponent<UILabel>().text = subMsg;
        }

        // The note label is set on every call: it is shown with the text when note is non-empty
        // and hidden otherwise, so no earlier note stays visible.
        GameObject noteObj = UnityHelper.FindChild(gameObject, "Label_Note");
        if (noteObj != null)
        {
            if (!string.IsNullOrEmpty(note))
            {
                noteObj.SetActive(true);
                noteObj.GetComponent<UILabel>().text = note;
            }
            else
            {
                noteObj.SetActive(false);
            }
        }

        GameObject buttonYes = UnityHelper.FindChild(gameObject, "MessageWindow_Button_Yes");
        GameObject buttonNo = UnityHelper.FindChild(gameObject, "MessageWindow_Button_No");
        // UIButtonMessage is added only when missing and is then retargeted to this window; NGUI
        // sends the message by name, which is how the private Yes is reached.
        UIButtonMessage msgYes = buttonYes.GetComponent<UIButtonMessage>();
        if (msgYes == null)
            msgYes = buttonYes.AddComponent<UIButtonMessage>();
        msgYes.target = gameObject;
        msgYes.functionName = "Yes";
        UIButtonMessage msgNo = buttonNo.GetComponent<UIButtonMessage>();
        if (msgNo == null)
            msgNo = buttonNo.AddComponent<UIButtonMessage>();
        msgNo.target = gameObject;
        msgNo.functionName = "No";
        
        // Notice GameEvent
        GameEventManager.Instance.OnShowMessageWindow();
    }

    private void Yes()
    {
        // callback is invoked without a null check, so every Show needs a non-null callback.
        callback(MessageWindowResultType.Yes);
        GlobalPrefabPool.Instance.Pool(gameObject);
    }

    public void No()
    {
        callback(MessageWindowResultType.No);
        GlobalPrefabPool.Instance.Pool(gameObject);
    }
	
	public void SetTitle(string title, float scale = 1.0f)
	{
		var title_label = UnityHelper.FindChild(gameObject, "Label_Title").GetComponent<UILabel>();
        title_label.text = title;
        // The label scale is 50 times scale on x and y, so the default 1.0 gives 50 and 0.8 gives
        // 40.
        title_label.transform.localScale = new Vector3( 50 * scale, 50 * scale, 1.0f );
	}

    public void SetMessage(string msg)
    {
        var contents = UnityHelper.FindChild(gameObject, "Label_Content").GetComponent<UILabel>();
        contents.text = msg;
    }

    public void BlockYesButton()
    {
        GameObject buttonYes = UnityHelper.FindChild(gameObject, "MessageWindow_Button_Yes");
        // Disabling the BoxCollider stops the button from receiving clicks until UnblockYesButton
        // enables it again.
        buttonYes.GetComponent<BoxCollider>().enabled = false;
    }

    public void UnblockYesButton()
    {
        GameObject buttonYes = UnityHelper.FindChild(gameObject, "MessageWindow_Button_Yes");
        buttonYes.GetComponent<BoxCollider>().enabled = true;
    }
}
