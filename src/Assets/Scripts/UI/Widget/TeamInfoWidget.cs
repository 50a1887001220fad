/*
 * Shows a team's level and name from a stored MonsterTeamScheme. When showPlayerTeamInfo is set,
 * it loads the session's own team each time it is enabled.
 */
using Core;
using UnityEngine;

public class TeamInfoWidget : MonoBehaviour
{
	public UILabel labelTeamLevel;
	public UILabel labelTeamName;

	public bool showPlayerTeamInfo;

	MonsterTeamScheme _teamScheme;

	void OnEnable()
	{
		if (showPlayerTeamInfo)
		{
			Set( Session.Instance.teamInfo );
		}
	}

	public void Set(MonsterTeamScheme scheme)
	{
		_teamScheme = scheme;
		Invalidate ();
	}

	/// <summary>
	/// _teamScheme must already be set by Set or OnEnable; Invalidate reads it unchecked.
	/// </summary>
	public void Invalidate()
	{
		if (labelTeamLevel != null) {
			labelTeamLevel.text = _teamScheme.level.ToString();
		}

		if (labelTeamName != null) {
			labelTeamName.text = TeamDescTool.BuildTeamName( _teamScheme._id, false );
		}
	}
}
