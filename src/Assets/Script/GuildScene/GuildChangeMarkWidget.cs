/*
 * Presents a paged grid of every GuildDefaultMarkType so the guild master can unlock and apply
 * marks. OnEnable hides the surrounding menus, installs a back handler on GuildScene that hides
 * this widget behind a curtain, and asks PageControl to build the pages; CreatePageItem and
 * OnInvalidateItem set each mark's unlocked and current flags from GuildScene's guild info. Select
 * records the chosen mark and toggles the paired unlock and change buttons. ChangeMark and
 * UnlockMark are master-only server requests that update guild info on success and then refresh
 * the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using LitJson;

public class GuildChangeMarkWidget : PageControl
{
	public GameObject menu;
	public GameObject menuContext;
	
	public GameObject markPrefab;
	public UILabel labelUnlockCost;
	public GameObject[] buttonUnlock;
	public GameObject[] buttonChange;
	
	GuildMarkWidget mSelectedItem;
	
	GuildDefaultMarkType[] mMarks;
	
	void OnEnable()
	{
		// The enum values are read once and kept; itemIndex in CreatePageItem indexes this array.
		if (mMarks == null)
		{
			mMarks = (GuildDefaultMarkType[])System.Enum.GetValues(typeof(GuildDefaultMarkType));
		}
		
		menu.SetActive(false);
		menuContext.SetActive(false);
		
		// The handler clears itself before running, so a repeated back press does nothing; hiding
		// the widget fires OnDisable, which brings the menus back.
		GuildScene.Instance.backToPrev = delegate()
		{
			GuildScene.Instance.backToPrev = null;
			
			Curtain curtain = Curtain.Create();
			curtain.CloseAndOpen(delegate() {
				gameObject.SetActive(false);
			});
		};
		
		OnMovePageCallback = OnMovePage;
		OnInvalidateCallback = OnInvalidateItem;
		RefreshPage(mMarks.Length, 24, true);
	}
	
	void OnDisable()
	{
		menu.SetActive(true);
		menuContext.SetActive(true);
	}
	
	void ChangeMark()
	{
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildchangemarkwidget.cs.1"), NoticeWindow.NoticeType.Error);
				
			return;
		}
			
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData result) {
			if (responseType != ResponseType.OK)
				return false;
			
			// The mark type is read before the page is invalidated so the reselect after the
			// refresh targets the mark just applied.
			int currMarkType = mSelectedItem.MarkType;
			
			GuildScene.Instance.GuildInfo.markType = mSelectedItem.MarkType;
			UISoundPack.Instance.PlaySound(UISoundType.HeroSelect);
	
			// refresh
			InvalidatePage();
			
			SelectWithMarkType(currMarkType);
			
			return true;
		};
		
		GameClient.Instance.ChangeMark(mSelectedItem.MarkType, callback);
	}
	
	void UnlockMark()
	{
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildchangemarkwidget.cs.1"), NoticeWindow.NoticeType.Error);
				
			return;
		}
			
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData result) {
			if (responseType != ResponseType.OK)
				return false;	

			int currMarkType = mSelectedItem.MarkType;
			
			GuildScene.Instance.GuildInfo.unlockGuildMarkTypes.Add(mSelectedItem.MarkType);

			// The server's crystal total replaces the session value rather than the cost being
			// subtracted locally.
			int newCrystal = (int)result["newCrystal"];
			Session.Instance.teamInfo.crystal = newCrystal;
			InfoBar.Refresh();

			// refresh
			mSelectedItem.Unlock();
			Select(mSelectedItem.gameObject);
			
			UISoundPack.Instance.PlaySound(UISoundType.Reward);		

			return true;
		};
			

		// The unlock request is sent only after the player answers Yes.
		MessageWindow.Show(Localizer.LT("code.guildchangemarkwidget.cs.3"), delegate(MessageWindowResultType result) {
			if (result != MessageWindowResultType.Yes)
				return;			
		
			GameClient.Instance.UnlockMark(mSelectedItem.MarkType, callback);
		});
	}
	
	void SelectWithMarkType(int markType)
	{
		StartCoroutine(DelayedSelectWithMarkType(markType));
	}
	
	/// <summary>
	/// Waits one frame so refreshed page items exist, then searches children including inactive
	/// ones; the first widget with the mark type is checked and selected, and if none matches the
	/// selection is cleared.
	/// </summary>
	IEnumerator DelayedSelectWithMarkType(int markType)
	{
		yield return null;
		
		GuildMarkWidget[] widgets = GetComponentsInChildren<GuildMarkWidget>(true);		
		foreach (GuildMarkWidget widget in widgets)
		{
			if (widget.MarkType == markType)
			{
				widget.GetComponent<UICheckbox>().isChecked = true;
				Select(widget.gameObject);
				
				yield break;
			}
		}
		
		Select(null);
	}
	
	/// <summary>
	/// With a locked mark, unlock button 0 and change button 1 are shown and the cost label reads
	/// e.g. "-100"; with an unlocked mark the pairs swap; with no selection, index 1 of both pairs
	/// is shown.
	/// </summary>
	void Select(GameObject obj)
	{
		if (obj == null)
		{
			mSelectedItem = null;
		}
		else
		{
			mSelectedItem = obj.GetComponent<GuildMarkWidget>();
		}
		
		if (mSelectedItem != null)
		{
			if (!mSelectedItem.IsUnlock)
			{
				buttonUnlock[0].SetActive(true);
				buttonUnlock[1].SetActive(false);
				buttonChange[0].SetActive(false);
				buttonChange[1].SetActive(true);
				
				int cost = BalanceManager.getTeamParameter().getGuildMarkUnlockCrystal(mSelectedItem.MarkType);
				labelUnlockCost.text = "-" + cost.ToString();
			}
			else
			{
				buttonUnlock[0].SetActive(false);
				buttonUnlock[1].SetActive(true);
				buttonChange[0].SetActive(true);
				buttonChange[1].SetActive(false);
			}
		}
		else
		{
			buttonUnlock[0].SetActive(false);
			buttonUnlock[1].SetActive(true);
			buttonChange[0].SetActive(false);
			buttonChange[1].SetActive(true);
		}
	}
	
	protected override GameObject CreatePageItem (int listIndex, int itemIndex)
	{		
		GameObject obj = Instantiate(markPrefab) as GameObject;
		
		if (obj == null)
			return null;

		// The item index maps straight to the enum value at that position in mMarks.
		GuildDefaultMarkType markType = mMarks[itemIndex];
		
		GuildMarkWidget widget = obj.GetComponent<GuildMarkWidget>();
		widget.Set((int)markType, GuildScene.Instance.GuildInfo.unlockGuildMarkTypes.Contains((int)markType), (int)markType == GuildScene.Instance.GuildInfo.markType);
					
		return obj;
	}
	
	void OnInvalidateItem(GameObject obj)
	{
		GuildMarkWidget widget = obj.GetComponent<GuildMarkWidget>();
				
		int markType = widget.MarkType;
		
		widget.Set(markType, GuildScene.Instance.GuildInfo.unlockGuildMarkTypes.Contains(markType), markType == GuildScene.Instance.GuildInfo.markType);
	}
	
	/// <summary>
	/// Any page change clears the selection, because the previously selected item may no longer be
	/// on screen.
	/// </summary>
	void OnMovePage (int pageNo)
	{
		Select(null);
	}
}
