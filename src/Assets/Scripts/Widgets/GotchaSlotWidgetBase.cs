/*
 * Holds the scene-assigned references and draw state shared by every gotcha slot, and leaves
 * Invalidate for each slot to override. The scene reads IsProcessing to keep draws from
 * overlapping. It calls HideModel and ShowModel to keep a revealed model while the scene is closed
 * and show it again on return, restarting its Win animation.
 */
using System.Collections;
using UnityEngine;

public class GotchaSlotWidgetBase : MonoBehaviour
{
    public delegate void OpenCallbackType();
    public delegate void SelectCallbackType(GotchaSlotWidgetBase widget);

    public GameObject Barrel;
    public GameObject BarrelDestroyEffect;
    public GameObject ButtonOpen;
    public GameObject ButtonReopen;
    public UILabel LabelCost;

    public GameObject timeReminder;
    public UILabel timeReminderLabel;

    public MonsterInfoWidget InfoWidget;

    public MonsterDetailWidget MonsterDetailWidget;

    public SelectCallbackType OnSelect;
    public OpenCallbackType OnOpen;

    #region Member Variables

    /// <summary>
    /// Set by a slot while its draw is in flight; exposed to the scene through IsProcessing.
    /// </summary>
    protected bool _processing = false;
    protected Appearance _appearance;
    protected bool isFree = false;
    protected IEnumerator updateCoroutine;

    #endregion
    public bool IsProcessing
    {
        get { return _processing; }
    }

    #region Methods

    public virtual void Invalidate()
    {

    }

    public void HideModel()
    {
        if (_appearance != null)
        {
            _appearance.gameObject.SetActive(false);
        }
    }

    public void ShowModel()
    {
        if (_appearance != null)
        {
            _appearance.gameObject.SetActive(true);
            _appearance.ChangeAnimationState(AnimationStateType.Win, true);
        }
    }

    #endregion
}
