/*
 * Start joins the Live chat server online under a random observer team name and opens the chat
 * window.
 */
using System;
using UnityEngine;

public class MonitoringTool : MonoBehaviour
{
    void Start()
    {
        // The int overload of Range excludes its maximum, so the number runs from 0 to 999.
        string teamName = string.Format("옵저버 #{0}", UnityEngine.Random.Range(0, 1000));            

        ChatClient.Instance.EnableChat = false;
        Session.CurrentServerName = "Live";
        Session.Instance.OfflineMode = false;
        Session.Instance.teamInfo = new MonsterTeamScheme();
        Session.Instance.teamInfo._id = teamName;
        ChatClient.Instance.StartConnect();
        ChatWindow.Show();
    }
}
