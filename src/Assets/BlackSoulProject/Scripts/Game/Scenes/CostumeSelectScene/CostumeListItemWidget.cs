/*
 * Keeps one costume row in step with saved and session state: each refresh shows the wearing mark,
 * the lock mark and the localized name for the row's costume number.
 */
using UnityEngine;

public class CostumeListItemWidget : MonoBehaviour {
    public UILabel LabelName;
    public GameObject LockMark;
    public GameObject NewMark;
    public GameObject WearingMark;

    public int Type { get; private set; }
    
    /// <summary>
    /// Stores the costume number and redraws at once, so the row is never shown with the previous
    /// number's marks.
    /// </summary>
    public void Set(int type) {
        Type = type;

        Invalidate();
    }
    /// <summary>
    /// NewMark is always hidden here; LockMark is shown when the session team has not unlocked this
    /// costume.
    /// </summary>
    public void Invalidate() {
        LockMark.SetActive(false);
        NewMark.SetActive(false);
        WearingMark.SetActive(LocalSaveData.CostumeType == Type);

        LockMark.SetActive(Session.Instance.teamInfo.isUnlockCostume(Type) == false);
        LabelName.text = StringResourceManager.localize(string.Format("CostumeName_{0}", Type));
    }
}
