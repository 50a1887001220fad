/*
 * Shows up to three world-map banners for an active stage bonus event (gold, monster experience,
 * monster drop) and refreshes them once a second. Awake hides every banner, and OnEnable starts a
 * coroutine that repeatedly calls InvalidateRemainedTime. That method keeps only unexpired events
 * whose first stage ID passes Core.StageID.IsForAreaID. It takes the first of these, shows each
 * banner only when its bonus is positive, and then asks the grid to lay out again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapXEvent : MonoBehaviour {
	/// <summary>
	/// Groups the root object and labels of one banner; toggling root shows or hides the whole
	/// banner.
	/// </summary>
	[System.Serializable]
	public class ItemConfig {
		public GameObject root;
		public UILabel	  labelAreaName;
		public UILabel    labelName;
		public UILabel    labelRemainedTime;
	}

	public ItemConfig fastGold;
	public ItemConfig fastMExp;
	public ItemConfig fastMDrop;

	public UIGrid grid;

	/// <summary>
	/// Starting hidden keeps banners invisible until the first refresh decides which ones apply.
	/// </summary>
	void Awake() {
		fastGold.root.SetActive(false);
		fastMExp.root.SetActive(false);
		fastMDrop.root.SetActive(false);
	}

	void OnEnable() {
		StartCoroutine(Invalidate());
	}
	
	IEnumerator Invalidate() {

		// Defers the first refresh by one frame; after that, remaining times update every second.
		yield return null;

		while(true) {
			InvalidateRemainedTime();

			yield return new WaitForSeconds(1.0f);
		}
	}

	void InvalidateRemainedTime() {
		List<ServiceEventScheduleSchema> stageEventList = StageEventManager.Instance.StageEventList;

		List<ServiceEventScheduleSchema> eventList = new List<ServiceEventScheduleSchema>();
		foreach(ServiceEventScheduleSchema item in stageEventList) {
			if(ServiceEventUtil.GetTimeRemained(item) <= 0)
				continue;

			// Events with an empty stage list are skipped, and only their first stage ID is
			// checked.
			if(item.data.stageIdList.Count > 0) {
				int stageId = item.data.stageIdList[0];
				if(Core.StageID.IsForAreaID(stageId) == true) {
					eventList.Add(item);
				}
			}
		}

		if(eventList.Count <= 0) {
			fastGold.root.SetActive(false);
			fastMExp.root.SetActive(false);
			fastMDrop.root.SetActive(false);
			return;
		}


		// Only the first qualifying event is shown, even if several are active.
		ServiceEventScheduleSchema schema = eventList[0];

		int areaId = Core.StageID.ToAreaID(schema.data.stageIdList[0]);
		string areaName = StringResourceManager.localize(string.Format("AreaName_{0}", areaId), false);

		long timeRemained = ServiceEventUtil.GetTimeRemained(schema);

		// Each banner is decided on its own: a gold bonus of 2 with zero experience and drop
		// bonuses shows only the gold banner.
		if(schema == null || timeRemained <= 0 || schema.data.stageBonusGold <= 0) {
			fastGold.root.SetActive(false);
		}
		else {
			fastGold.root.SetActive(true);
			fastGold.labelAreaName.text = areaName;
			fastGold.labelName.text = string.Format(Localizer.LT("code.use2xitemwidget.cs.1"), Util.GetMultiplierString(schema.data.stageBonusGold));
			fastGold.labelRemainedTime.text = TimeUtil.GetRemainTimeString(timeRemained, false) + Localizer.LT("code.use2xitemwidget.cs.2");
		}

		if(schema == null || timeRemained <= 0 || schema.data.stageBonusMonsterExp <= 0) {
			fastMExp.root.SetActive(false);
		}
		else {
			fastMExp.root.SetActive(true);
			fastMExp.labelAreaName.text = areaName;
			fastMExp.labelName.text = string.Format(Localizer.LT("code.use2xitemwidget.cs.3"), Util.GetMultiplierString(schema.data.stageBonusMonsterExp));
			fastMExp.labelRemainedTime.text = TimeUtil.GetRemainTimeString(timeRemained, false) + Localizer.LT("code.use2xitemwidget.cs.2");
		}

		if(schema == null || timeRemained <= 0 || schema.data.stageBonusMonsterDrop <= 0) {
			fastMDrop.root.SetActive(false);
		}
		else {
			fastMDrop.root.SetActive(true);
			fastMDrop.labelAreaName.text = areaName;
			fastMDrop.labelName.text = string.Format(Localizer.LT("code.use2xitemwidget.cs.5"),
				Util.GetMultiplierString(schema.data.stageBonusMonsterDrop)
				);
			fastMDrop.labelRemainedTime.text = TimeUtil.GetRemainTimeString(timeRemained, false) + Localizer.LT("code.use2xitemwidget.cs.2");
		}

		// Showing or hiding banners changes which children occupy the grid, so it is flagged to
		// reposition them.
		grid.repositionNow = true;
	}
}
