/*
 * Shows a temporary message popup. Each Show call loads a new prefab instance and attaches it to
 * the camera. The instance then slides down, fades out and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class SystemMessage : MonoBehaviour
{
	public UILabel LabelMsg;

	public static void Show(string msg, float duration = 3f) 		//out duration 시간 동안
	{
		GameObject obj = ResourceManager.LoadByPath( "Ui/_Prefab/PopUpWindow/SystemMessage_Prefab" );
		UIUtil.AttachToCamera( obj );
		
		SystemMessage msgGui = obj.GetComponent<SystemMessage>();
		msgGui.Show_Internal(msg, duration);
	}
	
	void Show_Internal(string msg, float duration)
	{
		LabelMsg.text = msg;
		StartCoroutine( Hide(duration) );
	}
	
	IEnumerator Hide(float duration)
	{
		// The popup slides 50 units down over the full duration, fades over one more second, and
		// is then destroyed. The default 3 seconds gives a 4-second lifetime.
		TweenPosition.Begin( gameObject, duration, gameObject.transform.localPosition + new Vector3(0.0f, -50.0f, 0.0f) );
		
		yield return new WaitForSeconds( duration );
		TweenAlpha.Begin( gameObject, 1.0f, 0.0f, -1.0f, -1.0f );
		
		yield return new WaitForSeconds( 1.0f );		
		Destroy( gameObject );
	}
}
