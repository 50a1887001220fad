/*
 * A clickable button that opens the cash store on its configured view, or switches an open store
 * to that view, after closing the special store.
 */
using UnityEngine;

public class CashStoreWindowShow : MonoBehaviour
{
	public CashStoreWindow.ViewType viewType = CashStoreWindow.ViewType.Crystal;

	void OnClick()
	{
        if (SpecialStoreWindow.ActiveWindow != null)
            SpecialStoreWindow.Hide();

        if (CashStoreWindow.ActiveWindow == null)
		{
			CashStoreWindow.Show(delegate()
			{
			}, viewType);
		}
		else
		{
			// An already open store is reused, and only its item grid is rebuilt.
			CashStoreWindow.ActiveWindow.ChangeView(viewType, true);
		}
    }
}
