/*
 * Lets the player write a message to a named team and sends it through GameClient after local
 * checks. Show loads the window prefab onto the UI camera and can prefill the recipient. Start
 * then registers the component as the static instance, which Close clears before destroying the
 * object. Send stops if any character has no glyph in the input label's bitmap font, then requires
 * both fields to be non-empty, and only then calls GameClient.SendMessage. The window closes only
 * on an OK response.
 */
using System;
using System.Text;
using LitJson;
using UnityEngine;


public class MessageWriteWindow : MonoBehaviour {
    static MessageWriteWindow _instance;
    public UIInput InputTeamName;
    public UIInput InputMessage;


    public MessageWriteWindow() {
    }


    public static MessageWriteWindow Instance {
        get { return _instance; }
    }

    public static void Show() {
        var prefab = ResourceManager.LoadByPath("Ui/_Prefab/Mail/MessageWriteWindow_Prefab");
        UIUtil.AttachToCamera(prefab);
    }


    public static void Show(string teamName) {
        var prefab = ResourceManager.LoadByPath("Ui/_Prefab/Mail/MessageWriteWindow_Prefab");
        UIUtil.AttachToCamera(prefab);
        MessageWriteWindow wind = prefab.GetComponent<MessageWriteWindow>();
        wind.InputTeamName.text = teamName;
    }


    void Start() {
        _instance = this;
    }


    void Send() {
        string teamName = this.InputTeamName.text;
        StringBuilder message = new StringBuilder(this.InputMessage.text);

        // Every character is checked against the font, so one character outside the font's set
        // blocks the whole message.
        for(int i = 0; i < message.Length; ++i) {
            Char c = message[i];
            if(this.InputMessage.label.font.bmFont.GetGlyph(c) == null) {
                NoticeWindow.Show(Localizer.LT("code.createteamnamewidget.cs.1"), NoticeWindow.NoticeType.Error);
                return;
            }
        }

    
        // The glyph check runs first, so an empty message passes it without any work and is caught
        // by the check below.
        if(string.IsNullOrEmpty(teamName)) {
            NoticeWindow.Show(Localizer.LT("code.messagewritewindow.cs.1"), NoticeWindow.NoticeType.Error);
            return;
        }
        else if(string.IsNullOrEmpty(message.ToString())) {
            NoticeWindow.Show(Localizer.LT("code.messagewritewindow.cs.2"), NoticeWindow.NoticeType.Error);
            return;
        }

        // OK shows a notice and closes the window, and BadRequest shows a notice but keeps the
        // window open. Both return true, while any other response returns false and leaves the
        // window open.
        GameClient.Instance.SendMessage(teamName, message.ToString(), delegate(ResponseType responseType, JsonData response) {
            if(responseType == ResponseType.OK) {
                NoticeWindow.Show(Localizer.LT("code.messagewritewindow.cs.3"), NoticeWindow.NoticeType.Info);
                this.Close();
                return true;
            }
            else if(responseType == ResponseType.BadRequest) {
                NoticeWindow.Show(Localizer.LT("code.messagewritewindow.cs.4"), NoticeWindow.NoticeType.Info);
                return true;
            }

            return false;
        });
    }

    void Cancel() {
        Close();
    }

    /// <summary>
    /// The static instance is cleared before destruction, so Instance does not refer to a destroyed
    /// window.
    /// </summary>
    public void Close() {
        _instance = null;
        Destroy(gameObject);
    }
}
