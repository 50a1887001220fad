/*
 * Shows the guild's gold total and its record table. Enabling resets the label to 0 and fetches
 * the gold box from the server, storing it on GuildScene's guild info before the table reads it.
 * Deposit opens a deposit window for members with a role, and a successful deposit fetches the box
 * again.
 */
using UnityEngine;
using LitJson;
using Core;

public class GuildGoldBoxWidget : MonoBehaviour {
	
	public GameObject depositWindowPrefab;
	public UILabel labelGold;
	public GuildGoldBoxRecordTable recordTable;
	
	private void OnEnable()
	{
		labelGold.text = "0";
		Refresh();
	}
	
	private void Refresh()
	{
		if( GuildScene.Instance.GuildInfo == null ) return;
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if( responseType == ResponseType.OK ) {
				GuildGoldBoxSchema goldBox = Serialize.deserializeFromJson<GuildGoldBoxSchema>(response["goldBox"]);
				
				// Must be stored before recordTable.Refresh, which reads the gold box from
				// GuildScene rather than from this callback.
				GuildScene.Instance.GuildInfo.goldBox = goldBox;
				
				recordTable.Refresh();
				labelGold.text = GuildScene.Instance.GuildInfo.goldBox.gold.ToString();
				return true;
			}
			return false;
		};
		
		GameClient.Instance.GetGuildGoldBoxInfo( callback );
	}
	
	private void Deposit()
	{
		if (GuildScene.Instance.GuildRoleType == GuildRoleType.None){
			NoticeWindow.Show( Localizer.LT("code.guildgoldboxwidget.cs.1"), NoticeWindow.NoticeType.Error );
			
			return;
		}
	
		GuildGoldDepositWindow window = UIUtil.AttachToCamera<GuildGoldDepositWindow>( depositWindowPrefab );
		window.onDepositSuccess = OnDepositSuccss;
	}
	
	private void OnDepositSuccss( int gold )
	{
		Refresh();
	}
	
}
