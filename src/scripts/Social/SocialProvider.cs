/*
 * Base class for social backends. Its public request methods wrap protected On* overrides in
 * ProcessRequest, which shows a progress window until the override reports a result and then
 * passes that code to the caller. Subclasses supply behaviour by overriding the On* methods and
 * properties; the base versions do nothing and return empty defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class SocialProvider : MonoBehaviour {
	public delegate bool ResultCallback(int errorCode);
	private delegate void RequestDelegate(ResultCallback callback);

	private GameObject _progressWindow;

	#region Provider Properties
	public virtual string ProviderName {
		get { return string.Empty; }
	}

	public virtual SocialUser LocalUser {
		get { return null; }
	}

	public virtual List<SocialUser> Friends {
		get { return null; }
	}

	public virtual string AccessToken {
		get { return string.Empty; }
	}

	public virtual bool IsLoggedIn {
		get { return false; }
	}
	#endregion // Provider Properties

	/// <summary>
	/// The override must invoke the wrapped callback, or the progress window is never destroyed. If
	/// the caller's callback returns false for a non-Success code, a generic error notice is shown;
	/// returning true suppresses it. Only one window is tracked, so overlapping requests overwrite
	/// _progressWindow.
	/// </summary>
	private void ProcessRequest(RequestDelegate del, ResultCallback callback) {
		_progressWindow = ProgressWindow.ShowStandalone(Localizer.LT("code.socialprovider.cs.1"));
		del((errorCode) => {
			Object.Destroy(_progressWindow);
			_progressWindow = null;

			bool handled = callback(errorCode);
			if (!handled && errorCode != SocialErrorType.Success) {
				string message = string.Format(Localizer.LT("code.socialprovider.cs.2"));
				NoticeWindow.Show(message, null, NoticeWindow.NoticeType.Error);
			}
			return true;
		});
	}

	#region Provider Functions
	public void Init(ResultCallback callback) {
		ProcessRequest(OnInit, callback);
	}

	public void Register(ResultCallback callback) {
		ProcessRequest(OnRegister, callback);
	}

	/// <summary>
	/// Skips ProcessRequest: no progress window or notice is shown, and the override receives a
	/// null callback.
	/// </summary>
	public void Logout() {
		OnLogout(null);
	}

	public void Logout(ResultCallback callback) {
		ProcessRequest(OnLogout, callback);
	}

	public void Unregister(ResultCallback callback) {
		ProcessRequest(OnUnregister, callback);
	}

	public void LoadLocalUser(ResultCallback callback) {
		ProcessRequest(OnLoadLocalUser, callback);
	}

	public void LoadFriends(ResultCallback callback) {
		ProcessRequest(OnLoadFriends, callback);
	}

	public void SendMessage(string receiverId, string message, ResultCallback callback) {
		// The closure captures the receiver and message so the request fits the single-callback
		// RequestDelegate shape.
		RequestDelegate request = (cb) => {
			OnSendMessage(receiverId, message, cb);
		};
		ProcessRequest(request, callback);
	}
	#endregion // Provider Functions

	#region Overridables
	protected virtual void OnInit(ResultCallback callback) {
	}

	protected virtual void OnRegister(ResultCallback callback) {
	}

	protected virtual void OnLogout(ResultCallback callback) {
	}

	protected virtual void OnUnregister(ResultCallback callback) {
	}

	protected virtual void OnLoadLocalUser(ResultCallback callback) {
	}

	protected virtual void OnLoadFriends(ResultCallback callback) {
	}

	protected virtual void OnSendMessage(string receiverId, string message, ResultCallback callback) {
	}
	#endregion // Overridables
}
