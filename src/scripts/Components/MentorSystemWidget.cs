/*
 * The mentor system panel combines the mentor and mentee widgets with action buttons for the
 * selected entry. OnEnable routes mentee item clicks to Select, refreshes from the server, and
 * opens the find-mentor window if the scene params ask for it. Invalidate(true) writes the
 * server's mentor data into Session.teamInfo before refreshing the child widgets.
 * Invalidate(false) refreshes only from the session. Visit, Remove and SendMessage act on the
 * current selection, and Select decides which buttons appear.
 */
using UnityEngine;
using System;
using LitJson;
using Core;


public class MentorSystemWidget : MonoBehaviour
{
	public MentorInfoWidget MentorInfo;
	public MenteeInfoWidget MenteeInfo;
	public UICheckbox CheckBoxTacticsOpenLevel;
	public GameObject ButtonRemove;
	public GameObject ButtonChangeMentor;
	public GameObject ButtonSendMessage;
	public GameObject ButtionVisit;
	/// <summary>
	/// A null value means nothing is selected, and every action button is hidden.
	/// </summary>
	private FriendItemWidget _selectedItem = null;

	private void OnEnable()
	{
		MenteeInfo.OnCreateMenteeItem = delegate(GameObject obj)
		{
			// Each mentee item's button message calls this widget's Select method.
			UIButtonMessage buttonMessage = obj.GetComponent<UIButtonMessage>() as UIButtonMessage;
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "Select";
		};

		Invalidate(true);

		FriendSceneParam sceneParam = SceneParam.Instance<FriendSceneParam>();
		if (sceneParam.ReservedShowFindMentorWindow)
			Find();
	}

	private void Invalidate(bool syncServer)
	{
		// The checkbox always mirrors the session value, never the pending user change.
		CheckBoxTacticsOpenLevel.isChecked = Session.Instance.teamInfo.tacticsOpenLevel == 1 ? true : false;

		if (syncServer)
		{
			GameClient.Instance.GetMentorSystemInfo(
				delegate(ResponseType responseType, JsonData response)
				{
					if (responseType == ResponseType.OK)
					{
						// Missing keys fall back to empty strings, so a team with neither mentor
						// nor supervisor shows the NotExist state.
						Session.Instance.teamInfo.mentor = response.OptString("mentor", string.Empty);
						Session.Instance.teamInfo.supervisor = response.OptString("supervisor", string.Empty);
						Session.Instance.teamInfo.monthlyGraduates = response.OptInt("monthlyGraduates");
						Session.Instance.teamInfo.totalGraduates = response.OptInt("totalGraduates");
						// The mentee list is rebuilt from scratch. A response with no menteeList
						// leaves it empty.
						Session.Instance.teamInfo.menteeList.Clear();
						if (response.Contains("menteeList"))
						{
							JsonData menteeList = response["menteeList"];
							for (int i = 0; i < menteeList.Count; ++i)
								Session.Instance.teamInfo.menteeList.Add(Serialize.deserializeFromJson<MenteeSchema>(menteeList[i]));
						}

						MentorInfo.Invalidate();
						MenteeInfo.Invalidate();
						// Clears the selection after every refresh, hiding all action buttons
						// until the user picks again.
						Select(null);
						return true;
					}

					return false;
				}
			);
		}
		else
		{
			MentorInfo.Invalidate();
			MenteeInfo.Invalidate();
			Select(null);
		}
	}

	private void Visit()
	{
		if (_selectedItem == null)
			return;

		// Dummy entries cannot be visited.
		if (_selectedItem.FriendInfo.isDummy)
		{
			NoticeWindow.Show(Localizer.LT("code.mentorsystemwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}

		MessageWindow.Show(Localizer.LT("code.mentorsystemwidget.cs.2"),
			delegate(MessageWindowResultType result)
			{
				if (result != MessageWindowResultType.OK)
					return;

				FriendSceneParam friendSceneParam = SceneParam.Instance<FriendSceneParam>();
				// Stores the current friend menu before switching scenes.
				friendSceneParam.LastMenu = (FriendScene.Instance as FriendScene).CurrentMenu;
				FriendCampSceneParam friendCampSceneParam = SceneParam.Instance<FriendCampSceneParam>();
				friendCampSceneParam.TeamName = _selectedItem.TeamName;
				friendCampSceneParam.TacticsType = TeamInfoTacticsType.Main;
				SceneLoader.Instance.Load(SceneType.FriendCamp, null);
			}
		);
	}

	private void Remove()
	{
		if (_selectedItem == null)
			return;

		// Only entries other than the current mentor can be dismissed. The grace period comes from
		// the mentee's level and is formatted from ticks into days and hours.
		if (_selectedItem.TeamName != Session.Instance.teamInfo.mentor)
		{
			string message = string.Format(
				Localizer.LT("code.mentorsystemwidget.cs.3"),
				_selectedItem.TeamName,
				TimeUtil.TickToDayAndHour((long)BalanceManager.getTeamParameter().mentorSystemInfo.getMenteeDismissGracePeriod(_selectedItem.FriendInfo.level))
			);

			MessageWindow.Show(message,
				delegate(MessageWindowResultType result)
				{
					if (result == MessageWindowResultType.OK)
					{
						GameClient.Instance.DismissMentee(_selectedItem.TeamName,
							delegate(ResponseType responseType, JsonData response)
							{
								if (responseType == ResponseType.OK)
								{
									// The local list is updated without refetching, then the
									// widgets redraw from the session.
									Session.Instance.teamInfo.removeMentee(_selectedItem.TeamName);
									Invalidate(false);
									return true;
								}

								return false;
							}
						);
					}
				}
			);
		}
	}

	private void SendMessage()
	{
		if (_selectedItem == null)
			return;

		if (_selectedItem.FriendInfo.isDummy)
		{
			NoticeWindow.Show(Localizer.LT("code.mentorsystemwidget.cs.4"), NoticeWindow.NoticeType.Error);
			return;
		}

		MessageWriteWindow.Show(_selectedItem.FriendInfo.name);
	}

	private void Select(GameObject obj)
	{
		if (_selectedItem != null)
			_selectedItem.GetComponent<UICheckbox>().isChecked = false;

		if (obj == null)
		{
			_selectedItem = null;
		}
		else
		{
			_selectedItem = obj.GetComponent<FriendItemWidget>();
		}

		if(_selectedItem != null)
		{
			_selectedItem.GetComponent<UICheckbox>().isChecked = true;

			// Button rules: the supervisor gets message and visit; the mentor also gets
			// change-mentor, but only when the mentor is a dummy; anyone else, which here means a
			// mentee, also gets remove.
			if(Session.Instance.teamInfo.supervisor == _selectedItem.FriendInfo.name)
			{
				ButtonRemove.SetActive(false);
				ButtonSendMessage.SetActive(true);
				ButtionVisit.SetActive(true);
				ButtonChangeMentor.SetActive(false);
			}
			else if (Session.Instance.teamInfo.mentor == _selectedItem.FriendInfo.name)
			{
				ButtonRemove.SetActive(false);
				ButtonSendMessage.SetActive(true);
				ButtionVisit.SetActive(true);
				if (_selectedItem.FriendInfo.isDummy)
					ButtonChangeMentor.SetActive(true);
				else
					ButtonChangeMentor.SetActive(false);
			}
			else
			{
				ButtonRemove.SetActive(true);
				ButtonSendMessage.SetActive(true);
				ButtionVisit.SetActive(true);
				ButtonChangeMentor.SetActive(false);
			}
		}
		else
		{
			ButtonRemove.SetActive(false);
			ButtonChangeMentor.SetActive(false);
			ButtonSendMessage.SetActive(false);
			ButtionVisit.SetActive(false);
		}
	}

	private void ShowMenteeLevelUpRewardInfo()
	{
		MenteeLevelUpRewardInfoWindow.Show();
	}

	private void ToggleTacticsOpenLevel()
	{
		// The requested level is read before the checkbox is reverted. The callback stores it in
		// the session on success, and Invalidate(false) then re-syncs the checkbox.
		int level = CheckBoxTacticsOpenLevel.isChecked ? 1 : 0;
		// Cancel checked state.
		CheckBoxTacticsOpenLevel.isChecked = Session.Instance.teamInfo.tacticsOpenLevel == 1 ? true : false;

		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				Session.Instance.teamInfo.tacticsOpenLevel = level;
				Invalidate(false);
				// The success and failure notices both use the Error notice type.
				NoticeWindow.Show(Localizer.LT("code.mentorsystemwidget.cs.5"), NoticeWindow.NoticeType.Error);
			}
			else
			{
				NoticeWindow.Show(Localizer.LT("code.mentorsystemwidget.cs.6"), NoticeWindow.NoticeType.Error);
			}

			return true;
		};

		// Turning the option on requires confirmation; turning it off is sent directly.
		if (level == 1)
		{
			string message = Localizer.LT("code.mentorsystemwidget.cs.7");

			MessageWindow.Show(message,
				delegate(MessageWindowResultType result)
				{
					if (result != MessageWindowResultType.OK)
						return;

					GameClient.Instance.SetTacticsOpenLevel(level, callback);
				}
			);
		}
		else
		{
			GameClient.Instance.SetTacticsOpenLevel(level, callback);
		}
	}

	private void Find()
	{
		FindMentorWindowEx.Show(delegate(bool select)
		{
			// Refetches from the server only when the find window reports that a mentor was
			// chosen.
			if (select)
				Invalidate(true);
		});
	}
}
