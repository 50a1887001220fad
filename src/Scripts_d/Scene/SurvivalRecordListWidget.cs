/*
 * Rebuilds the record grid from the scene's records, numbering rounds back from the current round.
 * For example, round 5 with three records labels them 5, 4 and 3.
 */
using UnityEngine;
using Core;
using LitJson;

public class SurvivalRecordListWidget : MonoBehaviour {
	
	public GameObject ItemPrefab;
	public UIGrid RecordList;
	
	public void Invalidate() {
		RecordList.repositionNow = true;
		UnityHelper.DestroyAllChilds(RecordList.gameObject);
		
		for (int i = 0; i < SurvivalScene.Instance.Info.records.Count; ++i) {
			int record = SurvivalScene.Instance.Info.records[i];
			GameObject childRecordObject = NGUITools.AddChild(RecordList.gameObject, ItemPrefab);
			
			SurvivalRecordItemWidget widget = childRecordObject.GetComponent<SurvivalRecordItemWidget>();
			widget.Set(SurvivalScene.Instance.Info.round - i, record);
		}
	}
}
