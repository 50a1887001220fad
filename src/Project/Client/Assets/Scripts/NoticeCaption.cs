/*
 * Shows one caption and then removes it. Show sets the text, plays a sound and starts a coroutine
 * that fades every direct child in, holds, fades them out and destroys the GameObject. Children
 * with a ParticleSystem are not tinted. TotalDuration is the full lifetime; with the default
 * fades, a 3-second message lasts 0.2 + 3 + 0.2 = 3.4 seconds.
 */
using System.Collections;
using UnityEngine;

public class NoticeCaption : MonoBehaviour
{
	#region ExposedInInspector

    public UILabel labelMsg;
	
    public float appearDuration = 0.2f;
    public Color appearColor = new Color(0.8862745f, 0.87058824f, 0.827451f, 1f);
	
    public float disappearDuration = 0.2f;
    public Color disappearColor = new Color(0.8862745f, 0.87058824f, 0.827451f, 0f);

	#endregion

    #region Property

    public float TotalDuration
    {
        get { return mDuration + appearDuration + disappearDuration; }
    }

    #endregion
	
	#region Method

    public void Show(string msg, float duration)
    {
        UISoundPack.Instance.PlaySound(UISoundType.Caption);

        // Stored so that TotalDuration includes the hold time.
        mDuration = duration;
        labelMsg.text = msg;
		
        StartCoroutine(Show_Internal(msg, duration));
    }

    IEnumerator Show_Internal(string msg, float duration)
    {   
        foreach (Transform child in transform)
        {
            Appear(child.gameObject);
        }
		
        // The fade-in is waited out first, so the hold time starts once the caption is fully
        // visible.
        yield return new WaitForSeconds(appearDuration);
		
        yield return new WaitForSeconds(duration);
		
        foreach (Transform child in transform)
        {
            Disappear(child.gameObject);
        }
		
        yield return new WaitForSeconds(disappearDuration);

        // The object is destroyed at the end, so each instance shows only one message.
        Destroy(gameObject);
    }

    void Appear(GameObject obj)
    {
        var particleComp = obj.GetComponent<ParticleSystem>();
        if (particleComp)
        {
            return;
        }

        TweenColor tw = TweenColor.Begin(obj, appearDuration, appearColor);
        // from is set so the fade starts fully transparent, whatever colour the object had.
        tw.from = disappearColor;
        tw.method = UITweener.Method.EaseInOut;
    }

    void Disappear(GameObject obj)
    {
        var particleComp = obj.GetComponent<ParticleSystem>();
        if (particleComp)
        {
            return;
        }

        TweenColor tw = TweenColor.Begin(obj, disappearDuration, disappearColor);
        tw.method = UITweener.Method.EaseInOut;
    }

	#endregion

    #region Member

    private float mDuration;

    #endregion
}
