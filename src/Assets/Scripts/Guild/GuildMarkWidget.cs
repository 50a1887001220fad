/*
 * Draws one guild mark sprite with optional lock, current-mark and unlock-effect children, each
 * touched only when assigned. Set fixes the mark number, which also becomes the object's name, and
 * hides the unlock effect. Unlock later removes the lock and shows that effect.
 */
using UnityEngine;

public class GuildMarkWidget : MonoBehaviour
{
	public UISprite			sprite;
	public GameObject		isLock;
	public GameObject		isCurrent;
	public GameObject		unlockEffect;
	
	private int				mMarkType;
	public int MarkType {
		get { return mMarkType; }
	}
	
	private bool			mIsUnlock;
	public bool IsUnlock {
		get { return mIsUnlock; }
	}
	
	private bool			mIsCurrent;
	public bool IsCurrent {
		get { return mIsCurrent; }
	}
	
	
	public void Set(int markType, bool isUnlock, bool current)
	{
		gameObject.name = markType.ToString();
		
		mMarkType = markType;
		// The number is padded to two digits, so mark 3 uses sprite "GuildMark_03".
		sprite.spriteName = "GuildMark_" + markType.ToString("00");
		
		mIsUnlock = isUnlock;
		mIsCurrent = current;
		if (isLock != null)
		{
			if (mIsUnlock)
			{
				isLock.SetActive(false);
			}
			else
			{
				isLock.SetActive(true);
			}
		}
		if (isCurrent != null)
		{
			if (mIsCurrent)
			{
				isCurrent.SetActive(true);
			}
			else
			{
				isCurrent.SetActive(false);
			}
		}
		if (unlockEffect != null)
		{
			unlockEffect.SetActive(false);
		}
	}
	
	public void Unlock()
	{
		mIsUnlock = true;
		if (isLock != null)
		{
			if (mIsUnlock)
			{
				isLock.SetActive(false);
			}
			else
			{
				isLock.SetActive(true);
			}
		}
		if (unlockEffect != null)
		{
			unlockEffect.SetActive(true);
		}
	}
}
