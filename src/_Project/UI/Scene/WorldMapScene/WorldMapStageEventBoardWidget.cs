/*
 * Shows a board that cycles through stages that have running stage events. A coroutine, started on
 * each enable, rebuilds the unique stage list every cycleInterval seconds and sorts it by id
 * descending. It advances _currentStageId to the next entry in that list, wrapping around, and
 * fills the label from that stage's event. The board root is hidden whenever there are no events
 * or no stages qualify.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class WorldMapStageEventBoardWidget : MonoBehaviour {

	public GameObject root;
	public float cycleInterval;
	public UILabel labelMessage;

	/// <summary>
	/// -1 means no stage has been chosen yet; the value carries over between enables, so the cycle
	/// resumes where it left off.
	/// </summary>
	private int _currentStageId = -1;

	void OnEnable() {
		root.SetActive(false);
		// Unity stops coroutines when the object is deactivated, so each enable starts a fresh
		// loop.
		StartCoroutine(UpdateStageEventState());
	}

	private IEnumerator UpdateStageEventState()
	{
		while(true)
		{
		List<ServiceEventScheduleSchema> eventList = StageEventManager.Instance.StageEventList;
		if (eventList.Count > 0) {
			root.SetActive(true);
			List<int> stageList = new List<int>();
			foreach (var eventInfo in eventList) {
				foreach (var stageId in eventInfo.data.stageIdList) {
					// A stage is skipped only when its event does not open stages, the team cannot
					// enter it and it is not an area id; any one of those keeps it.
					if (!eventInfo.data.doesOpenStage && !Session.Instance.teamInfo.canEnterLevel(stageId, 0) && !Core.StageID.IsForAreaID(stageId))
						continue;
					if (stageList.Contains(stageId) == false) {
						stageList.Add(stageId);
					}
				}
			}

			if (stageList.Count > 0) {
				stageList.Sort((int a, int b) => {
					return b - a;
				});

				if (_currentStageId == -1) {
					if (stageList.Count > 0) {
						_currentStageId = stageList [0];
					}
				} else {
					int idx = stageList.IndexOf (_currentStageId);
					if (idx == -1) {
						// If the current stage has dropped out of the list, the board restarts
						// from the highest id.
						_currentStageId = stageList [0];
					} else {
						// cycle
						++idx;
						// Example: list [30, 20, 10] with current 10 at index 2 gives 3 % 3 = 0,
						// so the next stage is 30.
						idx = idx % stageList.Count;
						_currentStageId = stageList [idx];
					}
				}

				// compose 
				long remainedTime = 0;
				ServiceEventScheduleSchema currentEventInfo = StageEventManager.Instance.GetStageEventInfoByStageId(_currentStageId, out remainedTime, -1);
				if (currentEventInfo != null)	{
					labelMessage.text = ServiceEventDescTool.BuildStageBonusTextForBoard (currentEventInfo, _currentStageId);
				} else {
					labelMessage.text = Localizer.LT("code.worldmapstageeventboardwidget.cs.1");
				}
			} else {
			root.SetActive(false);
			}
		} else {
			root.SetActive(false);
		}
		yield return new WaitForSeconds(cycleInterval);
		}
	}

	private void GoToEventStage()
	{
		// Area ids focus the whole area, except 999990, which is not focused; other ids focus
		// their map point if one is found.
		if (Core.StageID.IsForAreaID (_currentStageId)) {
			if (_currentStageId != 999990) {
				WorldMapScene.Instance.FocusToArea (Core.StageID.ToAreaID (_currentStageId), true);
			}
		} else {
			WorldMapPointWidget point = WorldMapScene.Instance.FindPointByStageId(_currentStageId);
			if (point != null) {
				WorldMapScene.Instance.Focus(point, true);
			}
		}
	}
}
