/*
 * Lets the player pick a starting team. Show fills the first member widget with a generated team
 * of type 1 and preselects it. Confirm unloads every member widget, passes the chosen type and
 * team to the caller's callback and then hides the picker.
 */
using UnityEngine;

public class SelectStartMemberWidget : MonoBehaviour {


	public StartMemberWidget[] MemberWidget;
	
	private StartMemberWidget _selectedMember;

	private SelectMemberCallbackType _callback;
	
	public delegate void SelectMemberCallbackType(int type, Core.MonsterTeamInfo teamInfo);
	
	public void Show(SelectMemberCallbackType callback)
	{
		gameObject.SetActive(true);
		_callback = callback;
		Set ( 1, Core.Sandbox.generateInitialTeam(1), MemberWidget[0] );
		Select( MemberWidget[0].gameObject );
	}

	void Set(int type, Core.MonsterTeamInfo info, StartMemberWidget widget)
	{
		widget.Set (type, info);
	}

	void Select(GameObject obj)
	{
		UICheckbox checkBox = obj.GetComponent<UICheckbox>();
		// Checks the chosen widget's checkbox, then shows only that widget's Comment object.
		checkBox.Set(true, false);

		_selectedMember = obj.GetComponent<StartMemberWidget>();

		for (int i = 0; i < MemberWidget.Length; i++) {
			if (MemberWidget[i] == _selectedMember) {
				MemberWidget[i].Comment.SetActive(true);
			} else {
				MemberWidget[i].Comment.SetActive(false);
			}
		}
	}

	void Confirm()
	{
		// With nothing selected, an error is shown and the window stays open.
		if (!_selectedMember) {
			NoticeWindow.Show( Localizer.LT("code.selectstartmemberwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}

		for (int i = 0; i < MemberWidget.Length; i++) {
			MemberWidget[i].Unload();
		}

		_callback( _selectedMember.Type, _selectedMember.TeamInfo );

		gameObject.SetActive(false);
	}
}
