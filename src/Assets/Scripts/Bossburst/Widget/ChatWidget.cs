/*
 * Runs the HUD chat bar. Every instance registers itself in a static list, and the static AddMsg
 * sends each incoming chat log to every active instance, which shows it briefly and then fades it
 * out. AddMsg also tracks the latest ban notice, which replaces the chat window with an
 * announcement until an unban arrives. Each instance can also show a frame-rate readout: Update
 * samples it every frame and it is printed every half second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatWidget : MonoBehaviour
{
    public UIPanel chatBarPanel;
    public UILabel labelRecentChatMsg;
    public UISprite chatMsgBg;

    public UILabel labelFps;
    public FpsInfo Fps = new FpsInfo();

    /// <summary>
    /// Filled in Start and emptied in OnDestroy. AddMsg skips instances whose objects are inactive
    /// in the hierarchy.
    /// </summary>
    public static List<ChatWidget> _widgets = new List<ChatWidget>();

    void Start()
    {
        ChatWidget._widgets.Add(this);
    }

    void OnDestroy()
    {
        ChatWidget._widgets.Remove(this);
    }

    /// <summary>
    /// Most recent Ban log, shared by all instances and cleared by an Unban log. While it is set,
    /// ToggleChatWindow shows the ban announcement instead of opening the chat window.
    /// </summary>
    static ChatLog banLog = null;

    void OnEnable()
    {
        // The fps label appears in debug builds or when the option is on. Each time the widget is
        // enabled, the chat bar starts hidden and fully transparent.
        if (Debug.isDebugBuild == true || Option.ShowFps == true)
        {
            this.labelFps.gameObject.SetActive(true);
            this.StartCoroutine(this.UpdateFps());
        }
        else
        {
            this.labelFps.gameObject.SetActive(false);
        }
        this.chatBarPanel.alpha = 0;
        this.chatBarPanel.gameObject.SetActive(false);
    }

    private IEnumerator UpdateFps()
    {
        while (true)
        {
            // Accum sums timeScale/deltaTime each frame, so dividing by Frames gives the average
            // rate since the last print. For example, 30 frames summing to 1500 gives 50, shown in
            // green. Values below 20 show red and below 30 yellow.
            float fps = this.Fps.Accum / this.Fps.Frames;
            string sFps = fps.ToString("f" + Mathf.Clamp(this.Fps.Decimal, 0, 10));

            this.Fps.Accum = 0;
            this.Fps.Frames = 0;

            string color;
            if (fps < 20)
                color = "[FF0000]"; //Red
            else if (fps < 30)
                color = "[FFD800]"; //Yellow
            else
                color = "[00FF00]"; //Green

            this.labelFps.text = string.Format("fps:{0}{1}", color, sFps);
            yield return new WaitForSeconds(0.5f);
        }
    }

    void Update()
    {
        this.Fps.Accum += Time.timeScale / Time.deltaTime;
        this.Fps.Frames++;
    }

    private void SetRecentMsg(ChatLog log, bool newMsg)
    {
        string msg = log.BuildMsg(false, true);
        if (string.IsNullOrEmpty(msg) == true)
            return;

        this.labelRecentChatMsg.text = msg;
        this.chatBarPanel.gameObject.SetActive(true);

        if (newMsg == true)
        {
            // Restarting the hide coroutine by name resets its timer, so a burst of messages keeps
            // the bar visible until five seconds after the last one.
            this.StopCoroutine("HideRecentMsg");
            TweenAlpha.Begin(this.chatBarPanel.gameObject, 1, 1, -1, -1);
            this.StartCoroutine("HideRecentMsg");
        }
        else
        {
            this.labelRecentChatMsg.alpha = 0;
        }
    }

    private IEnumerator HideRecentMsg()
    {
        // Waits one frame so relativeSize reflects the new text. The background is then widened to
        // the label's width plus one label x-scale of padding.
        yield return null;
        Vector3 scale = this.chatMsgBg.transform.localScale;
        scale.x = this.labelRecentChatMsg.relativeSize.x * this.labelRecentChatMsg.transform.localScale.x +
                  this.labelRecentChatMsg.transform.localScale.x;
        this.chatMsgBg.transform.localScale = scale;

        yield return new WaitForSeconds(5);
        TweenAlpha.Begin(this.chatBarPanel.gameObject, 1, 0, -1, -1);
        yield return new WaitForSeconds(1);

        this.chatBarPanel.gameObject.SetActive(false);
    }

    public static void AddMsg(ChatLog log)
    {
        for (int i = 0; i < _widgets.Count; ++i)
        {
            if (_widgets[i].gameObject.activeInHierarchy == true)
            {
                _widgets[i].AddMsg_Internal(log);
            }
        }

        // A ban hides an open chat window and shows the announcement instead. Ban logs are never
        // passed to the chat window, while every other type is.
        if (log.Type == ChatType.Ban)
        {
            banLog = log;
            if (ChatWindow.Instance != null)
            {
                ChatWindow.Instance.Hide();
                ShowBanLog();
            }
        }
        else if (log.Type == ChatType.Unban)
        {
            banLog = null;
        }

        if (ChatWindow.Instance != null && log.Type != ChatType.Ban)
        {
            ChatWindow.Instance.AddMsg(log);
        }
    }

    private void AddMsg_Internal(ChatLog log)
    {
        string msg = log.BuildMsg(false, true);
        if (string.IsNullOrEmpty(msg) == false)
        {
            this.SetRecentMsg(log, true);
        }
    }

    private void ToggleRecentMsg()
    {
        bool bActive = this.labelRecentChatMsg.transform.gameObject.activeSelf;
        this.labelRecentChatMsg.transform.gameObject.SetActive(!bActive);
    }

    private void ToggleChatWindow()
    {
        if (ChatWindow.Instance != null)
        {
            ChatWindow.Instance.Hide();
        }
        else if (banLog != null)
        {
            ChatWidget.ShowBanLog();
        }
        else
        {
            ChatWindow.Show();
        }
    }

    static void ShowBanLog()
    {
        string contents = string.Format(Localizer.LT("code.chatwidget.cs.1"), TimeUtil.ConvertToTimeString(banLog.TimeStamp),
            banLog.Msg);
        AnnouncementWindow.Show(contents, delegate() { });
    }

    [Serializable]
    public class FpsInfo
    {
        public float Accum;
        public int Frames;
        public int Decimal = 1;
    }
}
