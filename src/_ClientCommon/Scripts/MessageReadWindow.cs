/*
 * Shows one mail's sender and message in a popup. Show loads the prefab and calls Set; Delete
 * passes the mail to MailScene.ConfirmMail with true and then closes.
 */
using Core;
using LitJson;
using UnityEngine;

public class MessageReadWindow : MonoBehaviour
{
	private static MessageReadWindow _instance;
	public static MessageReadWindow Instance
	{
		get{ return _instance; }
	}
	
	public UILabel LabelSender;
	public UILabel LabelMessage;

	private MailSchema _mail;

	public static void Show(MailSchema mail)
	{
		GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/Mail/MessageReadWindow_Prefab");
		UIUtil.AttachToCamera(prefab);
		prefab.GetComponent<MessageReadWindow>().Set(mail);
	}
	
	private void Start()
	{
		// Instance is assigned in Start rather than in Set, and Close clears it.
		_instance = this;
	}

	public void Set(MailSchema mail)
	{
		_mail = mail;
		LabelSender.text = MailDescTool.BuildSender(_mail);
		LabelMessage.text = MailDescTool.BuildMessage(_mail);
	}
	
	private void Delete()
	{
		MailScene.Instance.ConfirmMail(_mail, true);
		Close();
	}

	public void Close()
	{
		_instance = null;
		Destroy(gameObject);
	}
}
