/*
 * Badge shown over a selected guild member: Set fills the team name and battle power labels and
 * shows only the role icon whose name matches the member's role.
 */
using UnityEngine;
using Core;

public class GuildCampMemberBadgeWidget : MonoBehaviour {
	public UILabel LabelTeamName;
	public UILabel LabelBattlePower;
	public GameObject[] Icons;
	
	private GuildMemberInfo _info;
	private bool _init;

	public GuildMemberInfo Info { get { return _info; } }
	
	#region Function
	private void Init() {
		// The guard keeps icons from being passed to AddIsolateChild again on every later Set.
		if( _init ) return;
		_init = true;
		
		System.Array.ForEach( Icons, delegate( GameObject icon ) {
			GetComponent<UIFollowTarget>().AddIsolateChild( icon );
		});
	}
	
	public void Set( GuildMemberInfo info ) {
		Init();
		_info = info;
		LabelTeamName.text = TeamDescTool.BuildTeamName( info.teamName, false );
		LabelBattlePower.text = string.Format( Localizer.LT("code.guildcampmemberbadgewidget.cs.1"), info.teamBattlePower );
		
		System.Array.ForEach( Icons, delegate( GameObject icon ) {
			// Case-insensitive match against the GuildRoleType name; a roleType with no named enum
			// value prints as a number, so every icon is hidden.
			if( string.Compare( icon.name, ((GuildRoleType)info.roleType).ToString(), true ) == 0 ) {
				icon.SetActive(true);
			}
			else {
				icon.SetActive(false);
			}
		});
	}
	#endregion
}
