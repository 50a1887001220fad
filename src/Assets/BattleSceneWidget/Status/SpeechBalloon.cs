/*
 * Shows a speech balloon that pops in with a scale tween, stays for a duration counted in battle
 * time, then shrinks away and deactivates. Each Show bumps an id, and a hide coroutine acts only
 * while its id is still current, so a newer message cancels the pending hide of an older one. A
 * balloon starts hidden: OnEnable switches it off again until Show has run.
 */
using UnityEngine;
using System.Collections;

public class SpeechBalloon : MonoBehaviour
{
	public UILabel labelMsg;
	public UISprite textBG;
	public UISprite wakeupBG;

    // 通常時カラー
    public Color oldColor;

	/// <summary>
	/// Incremented by each Show; each Hide coroutine compares its own copy against this value.
	/// </summary>
	private int _id						= 0;
	public float keepingTime			= 1.0f;
	
	public float hideWaitTime			= 0.3f;
	public float showDuration			= 0.3f;
	public UITweener.Method showMethod	= UITweener.Method.BounceIn;
	public Vector3 showFrom				= new Vector3(0f,0f,0f);
	public Vector3 showTo				= new Vector3(0.7f,0.7f,0.7f);
	
	public float hideDuration			= 0.3f;
	public UITweener.Method hideMethod	= UITweener.Method.BounceOut;
	public Vector3 hideFrom				= new Vector3(0.7f,0.7f,0.7f);
	public Vector3 hideTo				= new Vector3(0f,0f,0f);
	
	bool _hide							= true;
	
	public static GameObject Create(GameObject root, bool isPlayerTeam, bool reaction) {
		string path = string.Empty;
		// A reaction balloon takes precedence over the team choice, so the enemy prefab is used
		// only when neither flag is set.
		if (reaction) {
			path = "Ui/Combat/Balloon/SpeechBallon_ReAction_Prefab";
		} else if (isPlayerTeam) {
			path = "Ui/Combat/Balloon/SpeechBallon_Prefab";
		} else {
			path = "Ui/Combat/Balloon/SpeechBallon_Enemy_Prefab";
		}
		GameObject obj = NGUITools.AddChildInstance(root, Instantiate(Resources.Load(path)) as GameObject);
		return obj;
	}

	void OnEnable()
	{
		if (_hide) {
			this.gameObject.SetActive(false);
		}
	}

    void Show(string msg, float duration, bool isWakeUp = false)
	{
		// _hide is cleared before activation, so OnEnable does not immediately switch the balloon
		// off again.
		_hide = false;

        if(isWakeUp)
        {
            //覚醒
            labelMsg.color = Color.red;
			if(wakeupBG != null)	wakeupBG.gameObject.SetActive(true);
			if(textBG != null)	textBG.gameObject.SetActive(false);
		}
		else
		{
            //覚醒以外
            labelMsg.color = oldColor;
			if(wakeupBG != null)	wakeupBG.gameObject.SetActive(false);
			if(textBG != null)	textBG.gameObject.SetActive(true);
		}

        labelMsg.text			= msg;
		
		this.gameObject.SetActive(true);
		this.keepingTime = duration;
		
		// show
		var tweenIn = TweenScale.Begin(this.gameObject, showDuration, showTo);
		tweenIn.method = showMethod;
		tweenIn.from = showFrom;

		// delay hide
		StartCoroutine( Hide(++_id) );
	}
	
	IEnumerator Hide(int id)
	{
		while (id == _id)
		{
			// keeping time update
			float elapsedTime = 0.0f;
			// Time advances only while the battle is unpaused, and it is scaled by battle speed:
			// keepingTime 1.5 at timeScale 2 ends after about 0.75 seconds of frames.
			while (elapsedTime <= keepingTime)
			{
				if (BattleScene.Instance.paused == false)
				{
                    // 戦闘速度変更
                    elapsedTime += Time.deltaTime * BattleScene.Instance.timeScale;
                }
				yield return null;
			}
			
			if (id != _id)
			{
				yield break;
			}

			// 自分自身にアニメーションする
			TweenScale tweenOut		= TweenScale.Begin(this.gameObject, hideDuration, hideTo);
			tweenOut.method			= hideMethod;
			tweenOut.from 			= hideFrom;

			// Hideアニメ中少し待つ
			yield return new WaitForSeconds(hideDuration + 0.1f);

			// The wait before this check is hideDuration plus 0.1, which is 0.4 seconds by
			// default. A Show during that wait changes _id, so the balloon stays visible and only
			// the latest call may hide it.
			if (_id == id)
			{
				this.gameObject.SetActive(false);
				_hide = true;
			}
			// The outer loop exits after a single keep-and-hide pass.
			break;
		}
	}
	
	public void ShowCastMessage(Core.MonsterSkillType skillType, int skillMarkType, float duration = 1.5f)
	{
		string skillName = StringResourceManager.localize("SkillName_" + ((int)skillType).ToString());
		// Skill marks that pass checkType with 4 use the awakening style, with red text and the
		// awakening background instead of the normal one.
		if (Core.Global.checkType(skillMarkType, 4))
		{
			Show(skillName + "!", duration, true);
		}
		else
		{
			Show(skillName + "!", duration);
		}
	}
    /// <summary>
    /// 文字列のみのセリフを表示する。
    /// </summary>
    /// <param name="msg">/// 表示する文字列</param>
	public void ShowCastMessage(string msg)
	{
        // Plain messages also get an exclamation mark and a fixed duration of 1.5 seconds.
        Show(msg + "!", 1.5f);
    }
}
