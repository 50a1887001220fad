/*
 * Opens a help popup whose text is four localized paragraphs separated by blank lines. The static
 * instance is set when the popup is filled and cleared when it closes.
 */
using UnityEngine;
using System.Text;

public class ChatHelpWindow : MonoBehaviour
{
	private static ChatHelpWindow instance = null;
	public UILabel labelMsg = null;

	public static ChatHelpWindow Instance
	{
		get { return instance; }
	}
	
	public static ChatHelpWindow Show()
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/ChatHelpWindow_Prefab");

		ChatHelpWindow window = go.GetComponent<ChatHelpWindow>();
		UIUtil.AttachToCamera(go);
		
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		window.ShowWindow();
		// The window is returned so callers can keep a reference; ChatWindow.ShowHelp ignores it.
		return window;
	}
	
	void ShowWindow()
	{
		// AppendLine after each paragraph plus an empty AppendLine leaves one blank line between
		// paragraphs and two line breaks at the end.
		StringBuilder str = new StringBuilder();
		str.AppendLine(Localizer.LT("code.chathelpwindow.cs.1"));
		str.AppendLine();
		str.AppendLine(Localizer.LT("code.chathelpwindow.cs.2"));
		str.AppendLine();
		str.AppendLine(Localizer.LT("code.chathelpwindow.cs.3"));
		str.AppendLine();
		str.AppendLine(Localizer.LT("code.chathelpwindow.cs.4"));
		str.AppendLine();

		labelMsg.text = str.ToString();
		instance = this;
	}
	
	public void Close()
	{
		instance = null;
		DestroyObject(gameObject);
	}
}
