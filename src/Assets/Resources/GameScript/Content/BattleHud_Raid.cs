/*
 * Drives the raid battle HUD. Each enable slides the panel in from above, fills in the player team
 * name and one slot per helper in the battle parameters, and starts two coroutines. Advance reads
 * raid points, damage and remaining ticks from the world proxy once a second, while the score
 * widgets, the repulse widget and a smoothed remaining-time gauge redraw every frame.
 * UpdateTimeOutCoolTime refreshes the timeout count and cooldown labels each second. Timeout
 * checks pause, winner, cooldown and count, and asks for confirmation with the world paused; on
 * OK, ScheduleTimeOut counts down and then loads the Tactics scene in member-shift mode.
 */
using UnityEngine;
using System;
using System.Collections;
using Core;

public class BattleHud_Raid : MonoBehaviour
{
	public GameObject			timeoutRoot;
	
	public UISlider				remainTimeGauge;
	public UILabel				labelRemainTime;
	public UILabel				labelTeamName;
	public UILabel				labelNumTimeout;
	public UILabel				labelTimeoutCoolTime;
	
	public BattleScoreWidget	curPointWidget;
	public BattleScoreWidget	totalPointWidget;
	public UILabel[]			helperInfos;
	
	/// <summary>
	/// Runs on every enable, so the slide tween and both coroutines are started again each time.
	/// </summary>
	void OnEnable()
	{		
		timeoutRoot.SetActive(true);
		
		// The target keeps the current height and moves x to 0; the from value set next overrides
		// the start, so the panel drops from y=900 to its current y over 0.5 s.
		TweenPosition tectTween = TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, transform.localPosition.y , 0));
		tectTween.from = new Vector3(transform.localPosition.x, 900, transform.localPosition.z);
		tectTween.method = UITweener.Method.EaseInOut;
		
		labelTeamName.text = TeamDescTool.BuildTeamName(Session.Instance.TeamName, false);
		
		// Every helper slot is hidden first, so slots left from an earlier enable are cleared
		// before the loop shows one slot per current helper.
		Array.ForEach(helperInfos, val =>
		{
			val.transform.parent.gameObject.SetActive(false);
		});
		
		var index = 0;
		foreach ( var helperInfo in BattleScene.Instance.param.monsterHelperList )
		{
			// The slot's parent object is what gets shown; the label only carries the team name.
			helperInfos[index].transform.parent.gameObject.SetActive(true);
			helperInfos[index].text = TeamDescTool.BuildTeamName(helperInfo.MonsterInfo.teamName, false);
			++index;
		}
				
		StartCoroutine(Advance());
		StartCoroutine(UpdateTimeOutCoolTime());
	}
	
	/// <summary>
	/// Exits without drawing if the raid type has no stage-table entry or the world has no raid
	/// boss; otherwise it loops once per frame until the coroutine is stopped.
	/// </summary>
	IEnumerator Advance()
	{
		RaidBattleSceneParam param = SceneParam.Instance<RaidBattleSceneParam>();
		Core.RaidInfo raidInfo = Core.BalanceManager.getStageTable().findRaid(param.StartInfo.raidType);
		if (raidInfo == null)			
			yield break;
			
		var boss = BattleScene.Instance.world.findRaidBoss();
		if (boss == null)
			yield break;
			
		// Starting at zero makes the first frame fetch proxy values at once; after that they
		// refresh once a second, and the widgets redraw every frame from the cached values.
		float refreshDelay = 0;
		int totalTime = Global.tickToTime(BattleScene.Instance.world.limitTick);
		
		float lastRatio = -1;
		int lastRemainTime = -1;
		float remainTimeGaugeVel = 0;
		
		int curPoint = 0;
		int curDamage = 0;
		int remainTick = 0;
		
		// A ping-pong alpha tween on the gauge foreground, created disabled; it only blinks while
		// the boss has disappeared.
		TweenAlpha tweenRemainTimeGauge = TweenAlpha.Begin(remainTimeGauge.foreground.gameObject, 0.8f, 0);
		tweenRemainTimeGauge.method 	= UITweener.Method.EaseInOut;
		tweenRemainTimeGauge.style		= UITweener.Style.PingPong;
		tweenRemainTimeGauge.enabled 	= false; 
		
		while (true)
		{
			refreshDelay -= Time.deltaTime;
			if (refreshDelay <= 0)
			{
				curPoint = BattleScene.Instance.world.proxy.getRaidPoint();
				curDamage = BattleScene.Instance.world.proxy.getRaidDamage();
				remainTick = BattleScene.Instance.world.proxy.getRaidRemainTick();
				
				refreshDelay = 1.0f;
			}
			
			BattlePlayer.Instance.RaidStateWidget.SetRepulseState(curDamage,false);
			BattlePlayer.Instance.RaidStateWidget.UpdateShields();
			// The displayed total adds this battle's points to the total carried in the start
			// info.
			int totalPoint = (int)param.StartInfo.totalPoint + curPoint;
			
			curPointWidget.SetScore(curPoint);
			totalPointWidget.SetScore(totalPoint);
			
			// While the boss has disappeared, the gauge blinks and the time label keeps its last
			// value.
			if (boss.isDisappeared)
			{
				tweenRemainTimeGauge.enabled = true;
				tweenRemainTimeGauge.from = 1;
				tweenRemainTimeGauge.to = 0;
			}
			else
			{
					tweenRemainTimeGauge.enabled = false;
					tweenRemainTimeGauge.alpha = 1;
					
					// Elapsed time is the limit minus the remaining ticks, converted. For example,
					// a total of 300000 and an elapsed 180000 give a target ratio of 1 -
					// 180000/300000 = 0.4.
					int accumTime = Global.tickToTime(BattleScene.Instance.world.limitTick - remainTick);
					float ratio = 1.0f - (float)accumTime / (float)(totalTime);
					// SmoothDamp eases from the slider's current value toward the target over
					// about 0.5 s, so the once-a-second proxy refresh does not make the gauge
					// jump.
					ratio = Mathf.SmoothDamp(remainTimeGauge.sliderValue, ratio, ref remainTimeGaugeVel, 0.5f);
					if (ratio != lastRatio) 
					{
						lastRatio = ratio;
						remainTimeGauge.sliderValue = ratio;
					}
					
					int remainTime = totalTime - accumTime;					
					if (remainTime < 0)
						remainTime = 0;
					
					if (lastRemainTime != remainTime)
					{
						lastRemainTime = remainTime;
						// Integer division by 1000 drops the fraction (59999 shows as 59), and the
						// text is rebuilt only when the raw remaining time changes.
						labelRemainTime.text = string.Format(Localizer.LT("code.battlehud_raid.cs.3"), remainTime / 1000);
					}
					
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Each early return leaves the world running: if it is already paused, once a winning team is
	/// set (-1 means none), when the proxy reports no timeout state, during cooldown (shown in
	/// seconds) or with no timeouts left.
	/// </summary>
	void Timeout()
	{
        if (BattleScene.Instance.world.pause) {
            return;
        }

		// 승리팀 체크
		if(BattleScene.Instance.world.proxy.getWinTeamFlag() != -1)
		{
			return;
		}
		
		int timeOutCoolTime = 0;
		int curNumTimeOut = 0;
		int maxNumTimeOut = 0;
		
		if(BattleScene.Instance.world.proxy.getTimeoutState(ref timeOutCoolTime, ref curNumTimeOut, ref maxNumTimeOut) == false)
		{
			return;
		}
		
		if(timeOutCoolTime > 0)
		{
			NoticeCaptionManager.Instance.Show(string.Format(Localizer.LT("code.battlehud_raid.cs.4"), timeOutCoolTime / 1000), 1f);
			return;
		}
		
		if(curNumTimeOut <= 0)
		{
			NoticeCaptionManager.Instance.Show(Localizer.LT("code.battlehud_raid.cs.5"), 1f);
			return;
		}
		
		// 일단 멈추고
		BattleScene.Instance.world.pause = true;
        // The world stays paused while the dialog is open. OK starts a 3-second countdown with the
        // pause kept on; any other result unpauses.
        MessageWindow.Show(string.Format(Localizer.LT("code.battlehud_raid.cs.6"), curNumTimeOut, maxNumTimeOut), (result) => {
            if (result == MessageWindowResultType.OK) {
				StartCoroutine(ScheduleTimeOut(3.0f));                
            }
            else {
                BattleScene.Instance.world.pause = false;
            }
        }
		);    
	}
	
	/// <summary>
	/// Shows a caption for each whole second left, then waits out the fraction. With 3.0 it shows
	/// 3, 2 and 1, one second apart, then waits 0 s; with 2.5 it shows 2 and 1, then waits 0.5 s.
	/// </summary>
	IEnumerator ScheduleTimeOut(float delay)
	{
		while (true)
		{
			if (delay >= 1.0f)
			{
				NoticeCaptionManager.Instance.Show(string.Format(Localizer.LT("code.battlehud_raid.cs.7"), (int)delay), 1f);
				--delay;
				yield return new WaitForSeconds(1f);
			}
			else
			{
				yield return new WaitForSeconds(delay);
				break;
			}
		}
		
		//  강제 팀관리으로 넘어감.
		if(BattleScene.Instance.world.proxy.getWinTeamFlag() != -1)
		{
			yield break;
		}
		
		// Reached only if no winner was decided during the countdown. Combatant positions are
		// saved before the Tactics scene loads in shift-member mode, and the shifted-monster list
		// starts empty.
		BattleScene.Instance.param.saveCombatantPositions();
					
		TacticsSceneParam param = SceneParam.Instance<TacticsSceneParam>();
		param.EditMode = TacticsEditModeType.ShiftMember;
		BattleScene.Instance.param.shiftedMonsterUids.Clear();
		
		SceneLoader.Instance.Load(SceneType.Tactics);
	}
	
	/// <summary>
	/// Polls once a second whether or not Timeout is ever used; when the proxy reports no timeout
	/// state, both labels keep their previous text.
	/// </summary>
	IEnumerator UpdateTimeOutCoolTime()
	{
		while(true)
		{
			int timeOutCoolTime = 0;
			int curNumTimeOut = 0;
			int maxNumTimeOut = 0;
			
			if(BattleScene.Instance.world.proxy.getTimeoutState(ref timeOutCoolTime, ref curNumTimeOut, ref maxNumTimeOut))
			{
				labelNumTimeout.text = string.Format(Localizer.LT("code.battlehud_raid.cs.8"), curNumTimeOut, maxNumTimeOut);
			
				if(timeOutCoolTime > 0)
				{
					labelTimeoutCoolTime.text = string.Format(Localizer.LT("code.battlehud_raid.cs.9"), timeOutCoolTime / 1000);
				}
				else
				{
					labelTimeoutCoolTime.text = Localizer.LT("code.battlehud_raid.cs.10");
				}
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
}
