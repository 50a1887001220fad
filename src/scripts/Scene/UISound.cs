/*
 * Plays a UISoundPack sound when the object is enabled or clicked, whichever EventType selects.
 */
using UnityEngine;

public class UISound : MonoBehaviour 
{
	public enum UIEventType
	{
		Click,
		Enable
	}

	public UISoundType SoundType;
	public UIEventType EventType;

	void OnEnable()
	{
		if(EventType == UIEventType.Enable)
		{
			UISoundPack.Instance.PlaySound(SoundType, true, 1, 0f);
		}
	}

	void OnClick()
	{
		if(EventType == UIEventType.Click)
			UISoundPack.Instance.PlaySound(SoundType, false, 0, 0f);
	}
}
