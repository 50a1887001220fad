/*
 * Animates the battle rank as a row of star icons, one per rank point, added into a grid either
 * all at once or one by one with per-star sounds and a closing voice clip. BattleRewardWidget
 * calls Go and polls Done to move on to the next reward stage.
 */
using Core;
using static Core.Sandbox;
using static Core.Reward;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BattleRankWidget : MonoBehaviour
{
	public bool Done { get; private set; }
	
	public GameObject Prefab;
	public UIGrid StartList;	
	
	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));
	}
	
	/// <summary>
	/// When not skipping, the waits add up to 0.5 s, plus 0.2 s per star, plus 0.3 s and 0.5 s, so
	/// rank 3 takes 2.3 s. A rank below 3 also starts game event 6 before Done is raised.
	/// </summary>
	private IEnumerator Advance(bool skip)
	{
		var param = SceneParam.Find<BattleReportSceneParams>();
		if(param == null) yield break;
	
		var rank = param.battleRank;
		if(skip) {
			StartList.repositionNow = true;
			for(int i = 0; i < rank; ++i) {
				NGUITools.AddChild(StartList.gameObject, Prefab);
			}
		}
		else {
			yield return new WaitForSeconds(0.5f);
				
			for(int i = 0; i < rank; ++i) {
				yield return new WaitForSeconds(0.2f);
				StartList.repositionNow = true;
				NGUITools.AddChild(StartList.gameObject, Prefab);
				
				if(i == 0) {
					UISoundPack.Instance.PlaySound(UISoundType.ResultStar1);
				}
				else if(i == 1) {
					UISoundPack.Instance.PlaySound(UISoundType.ResultStar2);
				}
				else if(i == 2) {
					UISoundPack.Instance.PlaySound(UISoundType.ResultStar3);
				}
			}
			
			yield return new WaitForSeconds(0.3f);
			
			if(rank == 3) {
				SoundPlayer.Instance.PlaySfx(new string[] { "Sound/Sfx/Ui/UI_Voice_Perfect", "Sound/Sfx/Ui/UI_Voice_Exccellent" });
			}
			else if(rank == 2) {
				SoundPlayer.Instance.PlaySfx(new string[] { "Sound/Sfx/Ui/UI_Voice_Good" });
			}
			else if(rank == 1) {
				SoundPlayer.Instance.PlaySfx("Sound/Sfx/Ui/UI_Voice_Normal", false, 1);
			}
			
			yield return new WaitForSeconds(0.5f);
		}
		
		if (rank < 3)
		{
			GameEventManager.Instance.StartEvent(6);
		}
		Done = true;
	}
}
