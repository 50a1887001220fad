/*
 * Fills a loading-style tip panel. RefreshTip picks a random localized tip and a random race to
 * show by name and paused model. SetProgress moves the slider, and Start shows the model viewer.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

public class TipWidget : MonoBehaviour
{
	/// <summary>
	/// Static, so the race list is built once and shared by every instance. It is built only after
	/// the monster parameters are available.
	/// </summary>
	static List<MonsterRaceInfo> _raceInfos = null;

	public UILabel labelTip;
	public ModelViewer MonsterViewer;
	public UILabel MonsterName;
	public float MinimumShowTime;
	public UISlider ProgressSlider;

	int _tipNum = 0;

	public void RefreshTip()
	{
		// The tip count is parsed from the localized "Tip_Num" once per instance and then reused.
		// Any text int.Parse rejects throws here.
		if (_tipNum == 0) {
			var result = StringResourceManager.localize( "Tip_Num", false );
			_tipNum = int.Parse(result);
		}

		if (labelTip != null) {
			var no = Random.Range( 0, _tipNum - 1 );
			// The tip key uses a three-digit index. For example, no = 7 reads "Tip_007".
			labelTip.text = StringResourceManager.localize( string.Format( "Tip_{0:D3}", no ), false );
		}

		if (_raceInfos == null && BalanceManager.getMonsterParameter() != null)			// Parameter의 RaceInfo가 있어야 동작함. (몬스터 정보))
		{
			_raceInfos = new List<MonsterRaceInfo>();
			foreach (var raceInfo in BalanceManager.getMonsterParameter().raceInfoMap )
			{
				var key = raceInfo.Key;
				var value = raceInfo.Value;

				// Only races that are collectable and of grade 4 are candidates.
				if (value.collectable && value.grade == 4)
				{
					_raceInfos.Add( value );
				}
			}
		}

		// With no candidates, the viewer and name stay as they were.
		if (_raceInfos != null && _raceInfos.Count > 0)
		{
			// 1. 해당 Raiceinfo로 Toolip을 설정하고
			var raceInfo = _raceInfos[ Random.Range( 0, _raceInfos.Count )];
			if ( MonsterViewer != null )
			{
				MonsterViewer.LoadByRaceType( raceInfo.type, raceInfo.grade );
				MonsterViewer.PauseAnimation();
				// The viewer is loaded paused and left inactive. Start is the step that turns it
				// on.
				MonsterViewer.gameObject.SetActive(false);
			}

			if (MonsterName != null)
			{
				MonsterName.text = MonsterDescTool.BuildRaceName( raceInfo.type, false );
			}
		}
	}

	public void SetProgress(float value)
	{
		if (ProgressSlider != null)
		{
			ProgressSlider.sliderValue = value;
		}
	}

	void Start ()
	{
		if ( MonsterViewer != null )
		{
			MonsterViewer.gameObject.SetActive(true);
		}
	}
}
