/*
 * On click, shows a dialog with the localized text for its key and ignores the answer; nothing
 * happens when the key is null or empty.
 */
using UnityEngine;

public class LockUITarget : MonoBehaviour {
	public Core.UnlockType type;
	public string localstringkey;
	
	public void OnClick() {
		ShowLockedDialog();
	}
	
	void ShowLockedDialog() {
		
		if(string.IsNullOrEmpty(localstringkey)) {
			return;	
		}
		
		string localized = StringResourceManager.localize(localstringkey);
		DialogWidget dialog = DialogWidget.Show();
		dialog.Begin(localized, yes => {return;});
	}
}
