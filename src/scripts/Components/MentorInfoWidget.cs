/*
 * Shows the mentor panel in one of three states, chosen from session data. With a mentor name
 * present, it shows the Exist state and fetches that mentor's friend info. With only a supervisor,
 * it shows Graduated; otherwise it shows NotExist.
 */
using UnityEngine;
using System;
using LitJson;
using Core;


public class MentorInfoWidget : MonoBehaviour
{
	public enum StateType
	{
		NotExist,
		Exist,
		OverLimitLevel,
		Graduated,
		Max
	}

	/// <summary>
	/// Indexed by StateType value; SetState loops up to Max, so this needs at least four entries.
	/// </summary>
	public GameObject[] States;
	public FriendItemWidget Mentor;
	public UILabel LabelNoMentor;

	public void Invalidate()
	{
		LabelNoMentor.text = string.Format(Localizer.LT("code.mentorinfowidget.cs.1"));

		if (!String.IsNullOrEmpty(Session.Instance.teamInfo.mentor))
		{
			SetState(StateType.Exist);
			GameClient.Instance.FindFriendInfo(Session.Instance.teamInfo.mentor,
				delegate(ResponseType responseType, JsonData response)
				{
					if (responseType == ResponseType.OK)
					{
						FriendSchema mentorInfo = Serialize.deserializeFromJson<FriendSchema>(response["friendInfo"]);
						Mentor.Set(mentorInfo);
					}
					else
					{
						// On a failed lookup, null is passed so the mentor item is cleared instead
						// of showing stale data.
						Mentor.Set((FriendSchema)null);
					}
					return true;
				}
			);

		}
		else if (!String.IsNullOrEmpty(Session.Instance.teamInfo.supervisor))
		{
			SetState(StateType.Graduated);
		}
		else
		{
			SetState(StateType.NotExist);
		}
	}

	private void SetState(StateType state)
	{
		// The chosen state is turned on first, then all others are turned off. SetActive is called
		// only where the current state differs.
		if (!States[(int)state].activeSelf)
			States[(int)state].SetActive(true);

		for (int i = 0; i < (int)StateType.Max; ++i)
		{
			if (i != (int)state && States[i].activeSelf)
				States[i].SetActive(false);
		}
	}

	private void ShowIntroduceMsg()
	{
		// Works only after a successful mentor lookup has filled FriendInfo.
		if (Mentor.FriendInfo != null)
		{
			IntroduceMsgWindow.Show(Mentor.FriendInfo.introduceMsg);
		}
	}
}
