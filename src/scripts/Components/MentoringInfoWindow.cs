/*
 * The mentor settings popup shows graduate counts, the accept-mentee and recommend-list options,
 * and the introduction message. Show loads and attaches the prefab, then Invalidate fills every
 * control from Session.teamInfo. Each toggle reads the new value and reverts the control to the
 * session value, then sends a request; turning an option off asks for confirmation first. Only a
 * successful response changes the session, and Invalidate then redraws, so the controls show the
 * confirmed state.
 */
using UnityEngine;
using LitJson;
using Core;


public class MentoringInfoWindow : MonoBehaviour
{
	public UILabel LabelTotalGraduates;
	public UILabel LabelMonthlyGraduates;
	public UILabel LabelHelp;
	public UIInput InputIntroduceMsg;
	public UICheckbox CheckBoxAcceptMentee;
	public UICheckbox CheckBoxRegisterRecommendMentorList;

	public static void Show()
	{
		GameObject resource = ResourceManager.LoadByPath("Ui/_Prefab/Friend/MentoringInfoWindow_Prefab");
		UIUtil.AttachToCamera(resource);

		resource.GetComponent<MentoringInfoWindow>().Invalidate();
	}

	private void Invalidate()
	{
		LabelTotalGraduates.text = Session.Instance.teamInfo.totalGraduates.ToString();
		LabelMonthlyGraduates.text = Session.Instance.teamInfo.monthlyGraduates.ToString();
		CheckBoxAcceptMentee.isChecked = Session.Instance.teamInfo.acceptMentee;
		CheckBoxRegisterRecommendMentorList.isChecked = Session.Instance.teamInfo.registerRecommendMentorList;
		InputIntroduceMsg.text = Session.Instance.teamInfo.introduceMsg;
		LabelHelp.text = string.Format(Localizer.LT("code.mentoringinfowindow.cs.4"), BalanceManager.getTeamParameter().mentorSystemInfo.menteeGraduateLevel);

		// The recommend-list option is visible only while mentees are accepted.
		if (Session.Instance.teamInfo.acceptMentee)
			CheckBoxRegisterRecommendMentorList.gameObject.SetActive(true);
		else
			CheckBoxRegisterRecommendMentorList.gameObject.SetActive(false);
	}

	private void EditIntroduceMsg()
	{
		string msg = InputIntroduceMsg.text;
		// An unchanged message sends no request.
		if (msg == Session.Instance.teamInfo.introduceMsg)
			return;

		for (int i = 0; i < msg.Length; ++i)
		{
			char c = msg[i];

			// Every character must have a glyph in the input label's bitmap font. The first
			// missing one shows an error and aborts.
			if (InputIntroduceMsg.label.font.bmFont.GetGlyph(c) == null)
			{
				NoticeWindow.Show(Localizer.LT("code.createteamnamewidget.cs.1"), NoticeWindow.NoticeType.Error);
				return;
			}
		}

		MessageWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.1"),
			delegate(MessageWindowResultType result)
			{
				if (result != MessageWindowResultType.OK)
				{
					// Cancelling restores the input text from the session.
					Invalidate();
					return;
				}

				GameClient.Instance.SetIntroduceMsg(msg,
					delegate(ResponseType responseType, JsonData response)
					{
						if (responseType == ResponseType.OK)
						{
							NoticeWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.5"), NoticeWindow.NoticeType.Error);
							Session.Instance.teamInfo.introduceMsg = msg;
						}
						else
						{
							NoticeWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.6"), NoticeWindow.NoticeType.Error);
						}
						// Runs on failure too, so a rejected message is replaced by the previously
						// saved one.
						Invalidate();
						return true;
					}
				);
			}
		);

	}

	private void ToggleAcceptMentee()
	{
		bool accept = CheckBoxAcceptMentee.isChecked;
		// Reverted right away; only a successful response stores accept, and Invalidate then
		// redraws the checkbox.
		CheckBoxAcceptMentee.isChecked = Session.Instance.teamInfo.acceptMentee;
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				NoticeWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.7"), NoticeWindow.NoticeType.Error);
				Session.Instance.teamInfo.acceptMentee = accept;
			}
			else
			{
				NoticeWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.8"), NoticeWindow.NoticeType.Error);
			}
			Invalidate();
			return true;
		};

		if (accept)
		{
			GameClient.Instance.SetAcceptMentee(accept, callback);
		}
		else
		{
			// Disabling is confirmed first, with a message that includes minMentorLevel.
			// Cancelling sends nothing and leaves the checkbox at the session value.
			string message = string.Format(Localizer.LT("code.mentoringinfowindow.cs.2"), BalanceManager.getTeamParameter().mentorSystemInfo.minMentorLevel);

			MessageWindow.Show(message,
				delegate(MessageWindowResultType result)
				{
					if (result != MessageWindowResultType.OK)
						return;

					GameClient.Instance.SetAcceptMentee(accept, callback);
				}
			);
		}
	}

	private void ToggleRegisterRecommendMentorList()
	{
		bool value = CheckBoxRegisterRecommendMentorList.isChecked;
		// Same revert-then-confirm pattern as ToggleAcceptMentee, applied to the
		// recommended-mentor list setting.
		CheckBoxRegisterRecommendMentorList.isChecked = Session.Instance.teamInfo.registerRecommendMentorList;
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if(responseType == ResponseType.OK)
			{
				NoticeWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.9"), NoticeWindow.NoticeType.Error);
				Session.Instance.teamInfo.registerRecommendMentorList = value;
			}
			else
			{
				NoticeWindow.Show(Localizer.LT("code.mentoringinfowindow.cs.10"), NoticeWindow.NoticeType.Error);
			}
			Invalidate();
			return true;
		};

		if(value)
		{
			GameClient.Instance.SetRegisterRecommendMentorList(value, callback);
		}
		else
		{
			// Disabling asks for confirmation first, and cancelling keeps the current session
			// value.
			string message = string.Format(Localizer.LT("code.mentoringinfowindow.cs.3"), BalanceManager.getTeamParameter().mentorSystemInfo.minMentorLevel);

			MessageWindow.Show(message,
				delegate(MessageWindowResultType result)
				{
					if (result != MessageWindowResultType.OK)
						return;

					GameClient.Instance.SetRegisterRecommendMentorList(value, callback);
				}
			);
		}
	}

	private void Close()
	{
		Destroy(gameObject);
	}
}
