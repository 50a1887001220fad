/*
 * Lets the player move gold from their team into the guild. The typed amount is parsed, confirmed
 * in a message window, then sent to the server. On success the team's gold is set from the reply,
 * the info bar and the opener's onDepositSuccess callback are run, and the window closes itself.
 */
using UnityEngine;
using System;
using LitJson;

public class GuildGoldDepositWindow : MonoBehaviour {

	public delegate void Delegate_DepositSuccss( int gold );
	
	private static GuildGoldDepositWindow instance;
	public static GuildGoldDepositWindow Instance {
		get { return instance; }
	}
	
	public UILabel labelGold;
	public UIInput inputDepositGold;
	
	public Delegate_DepositSuccss onDepositSuccess;

	void Start () {
		labelGold.text = Session.Instance.teamInfo.gold.ToString();
		instance = this;
	}
	
	private void Deposit()
	{
		int gold = 0;
		try {
			// Convert.ToInt32 throws on non-numeric text, empty text or values beyond int range;
			// those cases, and amounts of zero or less, end the deposit with no message.
			gold = Convert.ToInt32(inputDepositGold.text);
			if(gold <= 0){
				return;
			}
		} catch {
			return;
		}
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if ( responseType == ResponseType.OK ) {
				int newGold = (int)response["newGold"];
				Session.Instance.teamInfo.gold = newGold;
				InfoBar.Refresh();
				onDepositSuccess( gold );
				
				Close();
				NoticeWindow.Show( Localizer.LT("code.guildgolddepositwindow.cs.1"), NoticeWindow.NoticeType.Info );
				return true;
			}
			return false;
		};
		
		MessageWindowCallback msgCallback = delegate(MessageWindowResultType result) {
			if(result == MessageWindowResultType.Ok){
				GameClient.Instance.GuildDepositGold(gold,callback);
			}
		};
		
		MessageWindow.Show( string.Format( Localizer.LT("code.guildgolddepositwindow.cs.2"), gold ), msgCallback );
	}
	
	public void Close()
	{
		instance = null;
		Destroy( gameObject );
	}
}
