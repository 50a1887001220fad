/*
 * Shows a window for changing the guild's join type and required level. Show loads and attaches
 * the prefab and records it as the static instance. Start fills the controls from the current
 * guild info. Confirm sends the choice to the server and, on success, writes it back locally,
 * closes the window and reports it through onChangeGuildJoinOption. Close clears the static
 * instance.
 */
using Core;
using LitJson;
using System;
using UnityEngine;

public class ChangeGuildJoinOptionWindow : MonoBehaviour
{
    public delegate void Delegate_OnChangeGuildJoinOption(int joinType, int joinReqLevel);
    public Delegate_OnChangeGuildJoinOption onChangeGuildJoinOption;

    private static ChangeGuildJoinOptionWindow instance;

    public static ChangeGuildJoinOptionWindow Instance
    {
        get { return instance; }
    }

    // Components.
    public UIInput inputReqJoinLevel;
    public UICheckbox joinOption_Public;
    public UICheckbox joinOption_Private;

    public static ChangeGuildJoinOptionWindow Show()
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/_Guild/ChangeGuildJoinOptionWindow");
        ChangeGuildJoinOptionWindow script = go.GetComponent<ChangeGuildJoinOptionWindow>();

        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        script.ShowWindow();

        return script;
    }

    void ShowWindow()
    {
        instance = this;
    }

    void Start()
    {
        inputReqJoinLevel.text = GuildScene.Instance.GuildInfo.joinReqLevel.ToString();

        // joinType 1 checks Public; any other value checks Private.
        if (GuildScene.Instance.GuildInfo.joinType == 1)
        {
            joinOption_Public.isChecked = true;
        }
        else
        {
            joinOption_Private.isChecked = true;
        }
    }


    void Confirm()
    {
        // Only the guild master may change options; anyone else gets an error and nothing is sent.
        if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
        {
            NoticeWindow.Show(Localizer.LT("code.changeguildjoinoptionwindow.cs.1"), NoticeWindow.NoticeType.Error);
            return;
        }

        // Stays 0 if neither checkbox is checked.
        int joinType = 0;

        if (joinOption_Public.isChecked)
        {
            joinType = 1;
        }
        else if (joinOption_Private.isChecked)
        {
            joinType = 2;
        }

        int joinReqLevel = GuildScene.Instance.GuildInfo.joinReqLevel;

        // If Convert.ToInt32 fails on the text, including on overflow, the current required level
        // is kept.
        try
        {
            joinReqLevel = Convert.ToInt32(inputReqJoinLevel.text);
        }
        catch (Exception)
        {
        }

        GameRequestCallback cb = new GameRequestCallback((responseType, response) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        GuildScene.Instance.GuildInfo.joinType = joinType;
                        GuildScene.Instance.GuildInfo.joinReqLevel = joinReqLevel;

                        Close();

                        // Still runs after Close because Unity's Destroy takes effect at the end
                        // of the frame, not immediately.
                        onChangeGuildJoinOption(joinType, joinReqLevel);

                        return true;
                    }
                    return false;
                });

        GameClient.Instance.ChangeJoinOption(joinType, joinReqLevel, cb);
    }

    /// <summary>
    /// Normalises the typed level: unparsable text becomes 1 and the result is clamped to
    /// 1..maxLevel. So 0 gives 1, and a value above maxLevel gives maxLevel.
    /// </summary>
    void ChangeLevel()
    {
        int level = 1;

        string str = inputReqJoinLevel.text;

        try
        {
            if (!int.TryParse(str, out level))
            {
                level = 1;
            }
        }
        catch (Exception)
        {
            level = 1;
        }

        level = Mathf.Clamp(level, 1, BalanceManager.getTeamParameter().maxLevel);

        inputReqJoinLevel.text = level.ToString();
    }

    public void Close()
    {
        instance = null;
        UnityEngine.Object.Destroy(gameObject);
    }
}
