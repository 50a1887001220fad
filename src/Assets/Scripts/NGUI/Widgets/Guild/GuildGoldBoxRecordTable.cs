/*
 * Pages the gold box's record list five entries at a time into two parallel grids, with the time
 * in one and the change plus team name in the other. Refresh recomputes the page count and shows
 * the first page; the previous and next moves wrap from the last page to the first and back.
 */
using UnityEngine;

public class GuildGoldBoxRecordTable : MonoBehaviour {

	public GameObject keyPrefab;
	public GameObject contentPrefab;
	public UIGrid gridKey;
	public UIGrid gridContent;
	public UILabel labelPageNo;
	public GameObject empty;
	
	private int mCurrentPage;
	private int mTotalPage;
	private int mItemCountPerPage = 5;
	
	public void Refresh()
	{
		GuildGoldBoxSchema goldBox = GuildScene.Instance.GuildInfo.goldBox;
		
		// mTotalPage holds the last page index, not the page count: 12 records give 12/5 = 2
		// (pages 0..2), 10 records give 2 then 1 (pages 0..1), and 0 records give -1, clamped to 0
		// so one empty page still shows.
		mTotalPage = goldBox.recordList.Count / mItemCountPerPage;
		if(goldBox.recordList.Count % mItemCountPerPage == 0){
			mTotalPage--;
		}
		mTotalPage = mTotalPage < 0 ? 0 : mTotalPage;
		MovePage(0);
	}
	
	 void MovePage(int pageNo) 
	{
		UnityHelper.DestroyAllChilds(gridKey.gameObject);
		UnityHelper.DestroyAllChilds(gridContent.gameObject);
		gridKey.repositionNow = true;
		gridContent.repositionNow = true;
		
		// Old rows are destroyed first; the label is one-based, so index 2 with last index 2 reads
		// 3/3.
		mCurrentPage = Mathf.Clamp(pageNo,0,mTotalPage);
		labelPageNo.text = (mCurrentPage + 1) + "/" + (mTotalPage + 1);
		
		int idx = mCurrentPage * mItemCountPerPage;
		int maxIdx = idx + mItemCountPerPage;
		GuildGoldBoxSchema goldBox = GuildScene.Instance.GuildInfo.goldBox;
		// The last page may be short: with 12 records, page 2 shows indices 10 and 11.
		maxIdx = maxIdx > goldBox.recordList.Count ? goldBox.recordList.Count : maxIdx;
		for(;idx < maxIdx;idx++){
			GameObject keyInstance = NGUITools.AddChild(gridKey.gameObject,keyPrefab);
			GameObject contentInstance = NGUITools.AddChild(gridContent.gameObject,contentPrefab);
			UnityHelper.FindChild(keyInstance, "Label_Time").GetComponent<UILabel>().text = TimeUtil.ConvertToTimeString(goldBox.recordList[idx].recDate);
			UnityHelper.FindChild(contentInstance, "Label_Change").GetComponent<UILabel>().text = goldBox.recordList[idx].change.ToString();
			UnityHelper.FindChild(contentInstance, "Label_TeamName").GetComponent<UILabel>().text = goldBox.recordList[idx].teamName;
		}
		
	}
	
	private void MovePrevPage()
	{
		mCurrentPage--;
		if(mCurrentPage < 0){
			mCurrentPage = mTotalPage;
		}
		MovePage(mCurrentPage);
	}
	
	private void MoveNextPage()
	{
		mCurrentPage++;
		if(mCurrentPage > mTotalPage){
			mCurrentPage = 0;
		}
		MovePage(mCurrentPage);
	}
}
