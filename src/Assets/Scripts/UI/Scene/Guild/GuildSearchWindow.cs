/*
 * Shows a dialog with the allowed guild name length range from the balance parameters and hands
 * the typed name to the callback passed to Show. Find copies the input text before Close, so
 * closing any other way passes an empty name.
 */
using UnityEngine;

public class GuildSearchWindow : MonoBehaviour
{
	public UILabel labelGuildNameLength;
	public UIInput inputGuildName;
	
	private GuildSearchWindowCallback _callback;
	private string _guildName = string.Empty; 

	private static GuildSearchWindow instance;
	public static GuildSearchWindow Instance { get { return instance; } }
	
	public static void Show(GuildSearchWindowCallback callback)
	{
		var resource = ResourceManager.LoadByPath("Ui/_Prefab/_Guild/GuildSearchWindow");
		var window = resource.GetComponent<GuildSearchWindow>();
		window._callback = callback;
		
		UIUtil.AttachToCamera(resource);
	}
	
	private void Start()
	{
		labelGuildNameLength.text = string.Format(Localizer.LT("code.guildsearchwindow.cs.1"), Core.BalanceManager.getTeamParameter().guildInfo.minGuildNameLength, Core.BalanceManager.getTeamParameter().guildInfo.maxGuildNameLength);
		instance = this;
	}

	private void Find()
	{
		_guildName = inputGuildName.text;
		Close();
	}
	
	public void Close()
	{
		_callback(_guildName);
		// Clearing instance before destroying means Instance no longer returns this window.
		instance = null;
		Object.Destroy(gameObject);
	}
}
