/*
 * Base class for paged lists shown in NGUI grids. A subclass supplies items through CreatePageItem
 * and calls RefreshPage with the item count and the page size. RefreshPage binds the prev/next
 * buttons once and records each grid's panel position and clip range once, then rebuilds the
 * current page through MovePage. MovePage destroys the children of every grid and recreates, in
 * each grid, the slice of items for the clamped page, wiring button messages, drag panels and
 * checkbox grouping. _totalPage is treated as the last zero-based page index, so the label shows
 * it plus one.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PageControl : MonoBehaviour {
	public UIGrid[] ItemList;
	public UILabel LabelPageNo;
	public GameObject ButtonPrev;
	public GameObject ButtonNext;
	public string FunctionName;
	public GameObject MessageTarget;
	public GameObject Empty;
	public GameObject NoEmpty;
	public Vector3 ItemScale = Vector3.one;
	public bool SelectOnCreate;
	public bool MultiSelect;

	protected int _currentPage;
	protected int _totalPage;
	protected int _visibleItemCount;
	/// <summary>
	/// Number of items across all pages; it bounds the last index that MovePage creates.
	/// </summary>
	private int _totalItemCount;

	protected delegate void MovePageCallbakType(int pageNo);
	protected MovePageCallbakType OnBeforeMovePageCallback = null;
	protected MovePageCallbakType OnMovePageCallback = null;

	protected delegate void InvalidateCallbackType(GameObject obj);
	protected InvalidateCallbackType OnInvalidateCallback = null;

	/// <summary>
	/// Filled once per grid in InitPageControl and indexed like ItemList, so RefreshPage can scroll
	/// each list's panel back to where it started.
	/// </summary>
	private List<Vector3> _initialListPosList = new List<Vector3>();
	private List<Vector4> _initialClipRangeList = new List<Vector4>();

	private bool _initPageControl;

	protected abstract GameObject CreatePageItem(int listIndex, int itemIndex);
	
	public int CurrentPage
	{
		get { return _currentPage; }
	}
	
	public int TotalPage
	{
		get { return _totalPage; }
	}

	public int VisibleItemCount
	{
		get { return _visibleItemCount; }
	}

	private void InitPageControl()
	{
		if (_initPageControl) return;
		_initPageControl = true;
		
		if ( ButtonPrev != null ) {
			UIUtil.BindButtonMessage( ButtonPrev, gameObject, "MovePrevPage" );
		}
		
		if ( ButtonNext != null ) {
			UIUtil.BindButtonMessage( ButtonNext, gameObject, "MoveNextPage" );
		}

		for (int i = 0; i < ItemList.Length; i++) {
			UIPanel currentPanel = NGUITools.FindInParents<UIPanel>( ItemList[i].gameObject );
			_initialListPosList.Add( currentPanel.transform.localPosition );
			_initialClipRangeList.Add( currentPanel.clipRange );
		}
	}
	
	protected void RefreshPage(int itemCount, int visibleItemCount, bool resetTransform = true)
	{
		InitPageControl();

		_totalItemCount = itemCount;
		_visibleItemCount = visibleItemCount;
		_totalPage = UIUtil.CalcTotalPage( _totalItemCount, _visibleItemCount );
		
		// Rebuilds at the current page, which MovePage clamps into the new page range; this
		// happens before Empty and NoEmpty are toggled.
		MovePage(_currentPage);
		
		if (Empty != null) {
			Empty.SetActive( _totalItemCount == 0 );
		}
		if (NoEmpty != null) {
			NoEmpty.SetActive( _totalItemCount > 0 );
		}

		if (resetTransform) {
			for (int i = 0; i < ItemList.Length; i++) {
				// With zero items every grid is hidden while Empty is shown.
				ItemList[i].gameObject.SetActive( !(_totalItemCount == 0) );
				UIPanel currentPanel = NGUITools.FindInParents<UIPanel>( ItemList[i].gameObject );
				currentPanel.transform.localPosition = _initialListPosList[i];
				currentPanel.clipRange = _initialClipRangeList[i];
			}
		}
	}
	
	void MovePrevPage()
	{
		int targetPage = _currentPage - 1;
		// Stepping back from the first page wraps to the last page index.
		if (targetPage < 0) targetPage = _totalPage;
		
		MovePage( targetPage );
	}
	
	void MoveNextPage()
	{
		int targetPage = _currentPage + 1;
		// Stepping past the last page index wraps back to page 0.
		if (targetPage > _totalPage) targetPage = 0;
		
		MovePage( targetPage );
	}
	
	public void MovePage(int pageNo)
	{
		_currentPage = pageNo;
		// The before-callback receives the requested page number, before it is clamped below.
		if (OnBeforeMovePageCallback != null) OnBeforeMovePageCallback(_currentPage);

		foreach(UIGrid grid in ItemList) {
			foreach(Transform child in grid.transform) {
				// UICheckbox 에 버그가 있다. 비활성화 판정에서 자신이 Root 인 경우 선택해제 되지 않는 문제가 있다.
				UICheckbox checkBox = child.GetComponent<UICheckbox>();
				if (checkBox) {
					checkBox.radioButtonRoot = null;
					checkBox.isChecked = false;
				}
			}
			UnityHelper.DestroyAllChilds(grid.gameObject);
		}
		
		_currentPage = Mathf.Clamp(pageNo, 0, _totalPage);
		if (LabelPageNo != null) {
			LabelPageNo.text = (_currentPage + 1).ToString() + "/" + (_totalPage + 1).ToString();
		}

		// Example: page 2 with 10 items per page and 25 items gives first 20 and last 30, clamped
		// to 25, so five items are created in each grid.
		int first = _currentPage * _visibleItemCount;
		int last = first + _visibleItemCount;
		if (last > _totalItemCount) {
			last = _totalItemCount;
		}

		for (int i = 0; i < ItemList.Length; i++) {
			Transform gridTransform = ItemList[i].transform;
			bool selected = false;
			GameObject selectObj = null;

			// Every grid in ItemList gets the same index range; CreatePageItem tells the grids
			// apart by listIndex and may return null to skip an item.
			for (int itemIndex = first; itemIndex < last; itemIndex++) {
				GameObject obj = CreatePageItem(i, itemIndex);
				if (obj) {
					obj.transform.parent = gridTransform;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localRotation = Quaternion.identity;
					obj.transform.localScale = ItemScale;
					obj.layer = gridTransform.gameObject.layer;
					
					if (!string.IsNullOrEmpty(FunctionName)) {
						// Clicks are sent to MessageTarget, or to this object when none is set.
						UIUtil.BindButtonMessage(obj, MessageTarget == null ? gameObject : MessageTarget, FunctionName);
					}

					// Drag panel content 최신버전에는 누락되어 있다. ItemList 의 부모에 있는 컴포넌트로 설정한다.
					UIDragPanelContents contents = obj.GetComponent<UIDragPanelContents>();
					if (contents != null) {
						contents.draggablePanel = ItemList[i].transform.parent.GetComponent<UIDraggablePanel>();
					}
					
					UICheckbox checkBox = obj.GetComponent<UICheckbox>();
					if (checkBox != null) {
						// In multi-select mode each checkbox is independent and can be unchecked;
						// otherwise the grid acts as a radio group in which one item stays
						// checked.
						if (MultiSelect) {
							checkBox.radioButtonRoot = null;
							checkBox.optionCanBeNone = true;
						} else {
							checkBox.radioButtonRoot = ItemList[i].transform;
							checkBox.optionCanBeNone = false;
						}
						// With SelectOnCreate, only the first checkbox item of each grid is
						// checked.
						if (!selected && SelectOnCreate) {
							selected = true;
							checkBox.isChecked = true;
							selectObj = obj;
						}
					}
				}
			}

			ItemList[i].repositionNow = true;

			// 설정 자동 변경에 의한 콜백을 보내기 위한 처리이다.
			if (selectObj != null && !string.IsNullOrEmpty(FunctionName)) {
				if (MessageTarget != null) {
					MessageTarget.SendMessage(FunctionName, selectObj, SendMessageOptions.DontRequireReceiver);
				} else {
					gameObject.SendMessage(FunctionName, selectObj, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		if (OnMovePageCallback != null) OnMovePageCallback(_currentPage);
	}

	public void RepositionLists()
	{
		foreach(UIGrid grid in ItemList) {
			grid.repositionNow = true;
		}
	}

	protected void InvalidatePage()
	{
		// Passes each item currently in any grid to the callback without recreating items; does
		// nothing when no callback is set.
		if (OnInvalidateCallback == null) return;

		foreach(UIGrid grid in ItemList) {
			foreach(Transform child in grid.transform) {
				OnInvalidateCallback(child.gameObject);
			}
		}
	}
}
