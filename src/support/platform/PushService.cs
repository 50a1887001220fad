/*
 * Calls static methods of an Android Java plugin class through Unity's AndroidJavaClass to get the
 * push provider name and registration id, returning an empty string whenever the plugin returns
 * null.
 */
using UnityEngine;

public class PushService {
	public static string GetPushServiceProviderName() {
		var adjustPluginClass = new AndroidJavaClass("net.galrario.gundo.plugins.Push");
		string providerName = adjustPluginClass.CallStatic<string>("jniGetProviderName");
		if(providerName == null) {
			providerName = string.Empty;
		}
		return providerName;
	}
	public static string GetRegId() {
		var adjustPluginClass = new AndroidJavaClass("net.galrario.gundo.plugins.Push");
		string result = adjustPluginClass.CallStatic<string>("jniGetRegId");
		
		if(result == null) {
			result = string.Empty;
		}
		return result;
	}
}
