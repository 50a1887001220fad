/*
 * Shows one category of the session's mail list in pages of three. Refresh filters the mails into
 * a local list and computes the last page index. MovePage rebuilds the grid children for the
 * current page. Prev and Next wrap around at both ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;

public class MailListWidget : MonoBehaviour
{
	public GameObject mailItemPrefab;
	public UIGrid list;

	public UILabel labelPageNo;

	public GameObject	exist;
	public GameObject   empty;

	int mItemCountPerPage = 3;
	int mCurrentPage = 0;
	int mTotalPage = 0;

	MailCategoryType mType;
	List<MailSchema> mMailList = new List<MailSchema>();

	public void Load(MailCategoryType type)
	{
		mType = type;
		Refresh();
	}

	public void Refresh()
	{
		mMailList.Clear();
	    foreach (MailSchema mail in Session.Instance.teamInfo.mailList)
	    {
			if (mail.categoryType != mType)
				continue;
			mMailList.Add(mail);
	    }
		// mTotalPage is the last zero-based page index, not a count: 7 mails gives 7/3 = 2 with
		// remainder 1, label "1/3"; 6 mails gives 2 - 1 = 1; 0 mails gives -1, raised to 0.
		mTotalPage = mMailList.Count / mItemCountPerPage;
		if (mMailList.Count % mItemCountPerPage == 0)
			--mTotalPage;
		if (mTotalPage < 0)
			mTotalPage = 0;
		
		// The current page survives refreshes and is clamped in MovePage; e.g. with 4 mails on
		// page 1, removing one drops the last index to 0 and shows page 0.
		MovePage(mCurrentPage);

		if (0 < mMailList.Count)
		{
			exist.SetActive(true);
			empty.SetActive(false);
		}
		else
		{
			exist.SetActive(false);
			empty.SetActive(true);
		}
	}
	
	void MovePrev()
	{
		--mCurrentPage;
		if (mCurrentPage < 0)
			mCurrentPage = mTotalPage;
		MovePage(mCurrentPage);
	}

	void MoveNext()
	{
		++mCurrentPage;
		if (mCurrentPage > mTotalPage)
			mCurrentPage = 0;

		MovePage(mCurrentPage);
	}

	void MovePage(int pageNo)
	{
		UnityHelper.DestroyAllChilds(list.gameObject);

		mCurrentPage = Mathf.Clamp(pageNo, 0, mTotalPage);

		labelPageNo.text = (mCurrentPage + 1) + "/" + (mTotalPage + 1);

		int beginIndex = mCurrentPage * mItemCountPerPage;
		int endIndex = beginIndex + mItemCountPerPage;
		if (endIndex > mMailList.Count)
			endIndex = mMailList.Count;

		for (int i = beginIndex; i < endIndex; ++i)
		{
			GameObject go = NGUITools.AddChild(list.gameObject, mailItemPrefab);
			MailItemWidget item = go.GetComponent<MailItemWidget>();
			item.Set(mMailList[i]);
		}

		list.repositionNow = true;
	}
}
