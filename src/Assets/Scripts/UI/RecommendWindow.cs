/*
 * Lets the player enter another team's recommend code, look up that team's name, and register that
 * team as their recommendee. GetTeamNameByRecommendCode checks the code length and that the code
 * is not the player's own, then asks the server for the team name. Only a successful lookup sets
 * _authenticated, which Recommend requires. After confirmation and a successful request, the
 * session and the parent widget are updated, the player is offered a friend request, and the
 * window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class RecommendWindow : MonoBehaviour {
	public UIInput inputRecommendCode;
	public UILabel labelTeamName;
	public UILabel labelDesc;
	public UILabel labelNotice;
	
	private bool _authenticated = false;

	/// <summary>
	/// A null or empty string shows the notice label in place of the description; any other text is
	/// shown in the description label.
	/// </summary>
	private void ShowWarning(string str) {
		if (string.IsNullOrEmpty(str)) {
			labelNotice.gameObject.SetActive(true);
			labelDesc.gameObject.SetActive(false);
		} else {
			labelDesc.text = str;
			labelDesc.gameObject.SetActive(true);
			labelNotice.gameObject.SetActive(false);
		}
	}

	private void GetTeamNameByRecommendCode() {
		ShowWarning(null);
		if (inputRecommendCode.text.Length != RecommendListWidget.accountcodeLength) {
			ShowWarning(string.Format(Localizer.LT("code.recommendwindow.cs.1"), RecommendListWidget.accountcodeLength));
			return;
		}
		
		// Compares the input with the session user id minus its first two characters, while the
		// lookup below prepends the platform account prefix to the input.
		if (inputRecommendCode.text == Session.Instance.UserId.Substring(2)) {
			NoticeWindow.Show(string.Format(Localizer.LT("code.recommendwindow.cs.5")), NoticeWindow.NoticeType.Info);
			return;
		}
		
		labelDesc.text = string.Empty;
		
		GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData response) {
			if (responseType == ResponseType.OK) {
				labelTeamName.text = (string)response["teamName"];
				_authenticated = true;
				return true;
			}
			
			NoticeWindow.Show(string.Format(Localizer.LT("code.recommendwindow.cs.2")), NoticeWindow.NoticeType.Info);
			return false;
		};
		
		string code = PlatformUtil.GetAccountIdPrefix() + inputRecommendCode.text;
		GameClient.Instance.GetTeamInfoByRecommendCode(code, callback);
	}
	
	private void Close() {
		Destroy(this.gameObject);
	}
	
	private void Recommend() {
		DoRecommend(labelTeamName.text);
	}
	
	private void DoRecommend(string teamName) {
		// Without a successful lookup no recommend request is sent.
		if (!_authenticated) {
			NoticeWindow.Show(string.Format(Localizer.LT("code.recommendwindow.cs.6")), NoticeWindow.NoticeType.Info);
			return;
		}
		
		string msg = string.Format(Localizer.LT("code.recommendwindow.cs.3"), teamName);
		MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Yes) {
				GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData response) {
					if (responseType == ResponseType.OK) {
						// 1. 완료된 업적목록을 반영함
						LitJson.JsonData list = response.OptArray("updatedAchievements", null);
						if (list != null) {
							string jsonStr = list.ToJson();							// JsonData를 Json string으로 변환
							List<Core.AchievementSchema> updatedAchievements = Serialize.deserializeListFromJson<Core.AchievementSchema>(jsonStr); // Json 문자열로 리스트 오브젝트 생성
							Session.Instance.ApplyUpdatedAchievements(updatedAchievements); // 보상 받은 업적을 반영한다.
						}
						
						Session.Instance.teamInfo.recommendee = teamName;
						ShowAddFriendMsgBox(teamName);
						// SendMessage calls the parent's Invalidate and ShowRewards by name, so
						// the window must sit under an object that has them, as
						// RecommendListWidget.ShowRecommendWindow arranges.
						transform.parent.SendMessage("Invalidate");			// 부모창 갱신
						transform.parent.SendMessage("ShowRewards");		// 부모창 갱신 - 컨텐츠 갱신
						Close();
						
						return true;
					}        
					return false;
				};
				
				GameClient.Instance.RecommendFriend(teamName, callback);
			}
		});
	}

	/// <summary>
	/// Uses only the team name, so it keeps working after Close destroys the window; a Yes sends a
	/// friend request and shows a notice on success.
	/// </summary>
	private static void ShowAddFriendMsgBox(string teamName) {
		string msg = string.Format(Localizer.LT("code.recommendwindow.cs.4"), teamName);
		MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Yes) {
				GameRequestCallback cb =delegate(ResponseType responseType, LitJson.JsonData response) {
					if (responseType == ResponseType.OK) {
						NoticeWindow.Show(Localizer.LT("code.friendlistwidget.cs.1"), NoticeWindow.NoticeType.Info);
						return true;
					} else
						return false;
				};
				
				GameClient.Instance.RequestFriend(teamName, cb);
			} 
		});
	}
}
