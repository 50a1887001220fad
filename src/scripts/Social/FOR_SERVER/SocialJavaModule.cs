/*
 * Connects the social provider API to static methods of an Android Java class. Each request stores
 * its caller's callback and calls a Java method. A matching public ...Done method later receives a
 * JSON string, maps its resultCode to a SocialErrorType value and fires the stored callback. Every
 * callback, including replies known at once, is delivered through a 0.1 s coroutine on
 * SocialManager.instance. Register, load and send report NotInitialized until Init has succeeded.
 * Loaded user data is cached in localUser and friends for the read-only properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Core;

public class SocialJavaModule : SocialProvider {
	private SocialUser localUser;
	private List<SocialUser> friends;
	
	/// <summary>
	/// Created on first use by Jc and then reused; every Java call in this class goes through it.
	/// </summary>
	private AndroidJavaClass jc;
	private AndroidJavaClass Jc {
		get {
			if (jc == null) {
				jc = new AndroidJavaClass("net.galrario.gundo.plugins.Social");
			}
			
			return jc;
		}
	}
	
	/// <summary>
	/// Gates every request except Init and is never reset, not even by logout.
	/// </summary>
	private bool isInit = false;
	
	#region Provider Properties
	public override string ProviderName {
		get {
			return Jc.CallStatic<string>("jniGetProviderName");	
		}
	}
	
	public override string AccessToken {
		get {
			return Jc.CallStatic<string>("jniGetAccessToken");
		}
	}
	
	public override SocialUser LocalUser {
		get {
			return localUser;
		}
	}
	
	public override List<SocialUser> Friends {
		get {
			return friends;
		}
	}
	
	public override bool IsLoggedIn {
		get {
			return Jc.CallStatic<bool>("jniIsLoggedIn");
		}
	}
	#endregion // Provider Properties

	/// <summary>
	/// Defers the callback so callers always get their result on a later frame, even when it is
	/// known at once; SocialManager.instance hosts the coroutine.
	/// </summary>
	private void DelayedCallback(ResultCallback callback, int errorCode) {
		SocialManager.instance.StartCoroutine(DelayedCallbackCoroutine(callback, errorCode));
	}

	private IEnumerator DelayedCallbackCoroutine(ResultCallback callback, int errorCode) {
		yield return new WaitForSeconds(0.1f);
		callback(errorCode);
	}
	
	#region Provider Functions
	protected override void OnInit(ResultCallback callback) {
		if (isInit) {
			DelayedCallback(callback, SocialErrorType.Success);
			return;
		}
		
		bool supported = Jc.CallStatic<bool>("jniIsSupported");
		if (!supported) {
			DelayedCallback(callback, SocialErrorType.Failed);
			return;
		}

		// isInit flips only when this delayed callback runs, so a second OnInit within those 0.1 s
		// repeats the jniIsSupported check.
		DelayedCallback((errCode) => {
			isInit = true;
			return callback(errCode);
		}, SocialErrorType.Success);
	}
	
	/// <summary>
	/// Only one register request can be pending; a second call before OnRegisterDone overwrites the
	/// first callback, which then never fires.
	/// </summary>
	ResultCallback registerCallback;
	protected override void OnRegister(ResultCallback callback) {
		if (!isInit) {
			DelayedCallback(callback, SocialErrorType.NotInitialized);
			return;
		}
		
		if (IsLoggedIn) {
			DelayedCallback(callback, SocialErrorType.Success);
		} else {
			registerCallback = callback;
            Jc.CallStatic("jniRegister");
		}
	}
	
	#region Callback from Java
	/// <summary>
	/// A missing resultCode defaults to -1 and so reports Failed. A Java success with no logged-in
	/// session afterwards is reported as UserCancelledAction, e.g. {"resultCode":0} while
	/// jniIsLoggedIn is false gives -3.
	/// </summary>
	public void OnRegisterDone(string arg) {
		JsonData jsonObj = JsonMapper.ToObject(arg);
		int resultCode = jsonObj.OptInt("resultCode", -1);
		if (resultCode != SocialErrorType.Success) {
			DelayedCallback(registerCallback, SocialErrorType.Failed);
		} else {
			if (!IsLoggedIn) {
				DelayedCallback(registerCallback, SocialErrorType.UserCancelledAction);
			} else {
				DelayedCallback(registerCallback, SocialErrorType.Success);
			}
		}
		
		// Cleared after scheduling; the coroutine has already captured the callback, so clearing
		// this does not cancel it.
		registerCallback = null;
	}
	#endregion // Callback from Java
	
	protected override void OnLogout(ResultCallback callback) {
		if (!isInit) {
			DelayedCallback(callback, SocialErrorType.NotInitialized);
			return;
		}
		
		// Already being logged out counts as Success without calling Java; after jniLogout,
		// Success is reported without waiting for any Java reply.
		if (!IsLoggedIn) {
			DelayedCallback(callback, SocialErrorType.Success);
		} else {
			Jc.CallStatic("jniLogout");
			if (callback != null) {
				DelayedCallback(callback, SocialErrorType.Success);
			}
		}
	}
	
	/// <summary>
	/// Missing name, pictureUrl or installed fall back to empty or false, but a missing or empty id
	/// makes the whole result null.
	/// </summary>
	private SocialUser CreateSocialUserFromJsonObject(JsonData jsonData) {
		string userId = jsonData.Contains("id") ? jsonData.GetString("id") : string.Empty;
		string nickname = jsonData.Contains("name") ? jsonData.GetString("name") : string.Empty;
		string pictureUrl = jsonData.Contains("pictureUrl") ? jsonData.GetString("pictureUrl") : string.Empty;
		bool installed = jsonData.Contains("installed") ? jsonData.GetBool("installed") : false;

		if (string.IsNullOrEmpty(userId)) {
			return null;
		}
		
		return new SocialUser (userId, nickname, pictureUrl, installed);
	}

	ResultCallback loadLocalUserCallback;
	protected override void OnLoadLocalUser(ResultCallback callback) {
		if (!isInit) {
			DelayedCallback(callback, SocialErrorType.NotInitialized);
			return;
		}
		
		loadLocalUserCallback = callback;
		Jc.CallStatic("jniLoadLocalUser");
	}
	
	#region Callback from Java
	public void OnLoadLocalUserDone(string arg) {
		JsonData jsonObj = JsonMapper.ToObject(arg);
		int resultCode = jsonObj.OptInt("resultCode", -1);
		
		if (resultCode != SocialErrorType.Success) {
			DelayedCallback(loadLocalUserCallback, SocialErrorType.Failed);
		} else {
			// localUser is replaced only when this entry parses with an id; on any failure the
			// previously loaded user stays.
			JsonData localUserObj = jsonObj.OptObject("localUser", null);
			if (localUserObj != null) {
				SocialUser parsedUser = CreateSocialUserFromJsonObject(localUserObj);
				if (parsedUser != null) {
					localUser = parsedUser;
					DelayedCallback(loadLocalUserCallback, SocialErrorType.Success);
				} else {
					DelayedCallback(loadLocalUserCallback, SocialErrorType.Failed);
				}
			} else {
				DelayedCallback(loadLocalUserCallback, SocialErrorType.Failed);
			}
		}
		
		loadLocalUserCallback = null;
	}
	#endregion // Callback from Java

	ResultCallback loadFriendsCallback;
	protected override void OnLoadFriends(ResultCallback callback) {
		if (!isInit) {
			DelayedCallback(callback, SocialErrorType.NotInitialized);
			return;
		}
		
		loadFriendsCallback = callback;
		Jc.CallStatic("jniLoadFriends");
	}
	
	#region Callback from Java
	public void OnLoadFriendsDone(string arg) {
		JsonData jsonObj = JsonMapper.ToObject(arg);
		int resultCode = jsonObj.OptInt("resultCode", -1);
		if (resultCode != SocialErrorType.Success) {
			DelayedCallback(loadFriendsCallback, SocialErrorType.Failed);
		} else {
			JsonData friendsObj = jsonObj.OptArray("friends", null);
			if (friendsObj != null) {
				List<SocialUser> parsedFriends = new List<SocialUser>();
				// Null array elements are skipped, but an element without an id still adds a null
				// SocialUser, so readers of Friends must allow null entries.
				for (int i = 0; i < friendsObj.Count; i++) {
					JsonData friendObj = friendsObj[i];
					if (friendObj != null) {
						SocialUser user = CreateSocialUserFromJsonObject(friendObj);
						parsedFriends.Add(user);
					}
				}
					
				// The list is replaced wholesale, never merged; a failed load leaves the previous
				// list in place.
				friends = parsedFriends;
				DelayedCallback(loadFriendsCallback, SocialErrorType.Success);
			} else {
				DelayedCallback(loadFriendsCallback, SocialErrorType.Failed);
			}
		}
		
		loadFriendsCallback = null;
	}
	#endregion // Callback from Java

	ResultCallback sendMessageCallback;
	protected override void OnSendMessage(string receiverId, string message, ResultCallback callback) {
		if (!isInit) {
			DelayedCallback(callback, SocialErrorType.NotInitialized);
			return;
		}
		
		sendMessageCallback = callback;
		// The arguments go straight to Java; the reply arrives in OnSendMessageDone, which maps
		// any non-zero code to Failed.
		Jc.CallStatic("jniSendMessage", receiverId, message);
	}
	
	#region Callback from Java
	public void OnSendMessageDone(string arg) {
		JsonData jsonObj = JsonMapper.ToObject(arg);
		int resultCode = jsonObj.OptInt("resultCode", -1);
		if (resultCode != SocialErrorType.Success) {
			DelayedCallback(sendMessageCallback, SocialErrorType.Failed);
		} else {
			DelayedCallback(sendMessageCallback, SocialErrorType.Success);
		}
		
		sendMessageCallback = null;
	}
	#endregion // Callback from Java
	#endregion // Provider Functions
}
