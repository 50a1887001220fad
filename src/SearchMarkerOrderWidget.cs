/*
 * Maps a stage id to its index in searchMarkerOrder.
 */
using UnityEngine;

public class SearchMarkerOrderWidget : MonoBehaviour {

	public int[] searchMarkerOrder;

	public int GetSerachMarkerOrder(int stageId)
	{
		for(int i = 0; i < searchMarkerOrder.Length; ++i) {
			if (searchMarkerOrder[i] == stageId) {
				return i;
			}
		}

		// Unlisted ids below 100000 give 0; larger unlisted ids return themselves.
		if (stageId < 100000) {
			return 0;
		}

		return stageId;
	}
}
