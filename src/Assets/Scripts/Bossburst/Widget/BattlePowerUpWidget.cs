/*
 * Shows how a monster's battle power changed across some operation. Before must be called first:
 * it snapshots the monster and its current power and hides the widget. After compares the new
 * power with that snapshot and sets up the gain or loss labels, or a fail label when asked. It can
 * play a short win or fail animation on the model viewer and starts counting from the old power to
 * the new one. It then drops the monster, so a second After does nothing until Before runs again.
 */
using System.Collections;
using Core;
using UnityEngine;

public class BattlePowerUpWidget : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelValue;
    public UILabel labelFail;
    public CountingWidget countingTarget;
    public float countingDuration = 0.5f;
    public ModelViewer monsterViewer;
    public bool playAnimation;

    private MonsterInfo _monsterInfo;
    private int _battlePower;

    public void Before(MonsterInfo monsterInfo)
    {
        this._monsterInfo = monsterInfo;
        this._battlePower = monsterInfo.getBattlePower();
        this.gameObject.SetActive(false);
    }

    public void After(bool showFailWhenNoDelta = false)
    {
        if (this._monsterInfo == null)
        {
            return;
        }

        bool isPowerUp = false, isPowerDown = false;

        // A positive delta shows the gain in the good-result color and a negative one the loss in
        // the bad-result color; 1200 before and 1150 after gives -50. A zero delta leaves the
        // widget hidden unless showFailWhenNoDelta is set.
        int power = this._monsterInfo.getBattlePower() - this._battlePower;
        if (power > 0)
        {
            this.labelName.text = string.Format(Localizer.LT("code.battlepowerupwidget.cs.1"), ColorPack.GoodResultColorHex);
            this.labelValue.text = string.Format(Localizer.LT("code.battlepowerupwidget.cs.2"), ColorPack.GoodResultColorHex, power);
            this.gameObject.SetActive(true);
            this.labelName.gameObject.SetActive(true);
            this.labelValue.gameObject.SetActive(true);
            if (this.labelFail != null)
            {
                this.labelFail.gameObject.SetActive(false);
            }
            isPowerUp = true;
        }
        else if (power < 0)
        {
            this.labelName.text = string.Format(Localizer.LT("code.battlepowerupwidget.cs.1"), ColorPack.BadResultColorHex);
            this.labelValue.text = string.Format(Localizer.LT("code.battlepowerupwidget.cs.4"), ColorPack.BadResultColorHex, power);
            this.gameObject.SetActive(true);
            this.labelName.gameObject.SetActive(true);
            this.labelValue.gameObject.SetActive(true);
            if (this.labelFail != null)
            {
                this.labelFail.gameObject.SetActive(false);
            }
            isPowerDown = true;
        }
        else if (showFailWhenNoDelta)
        {
            this.gameObject.SetActive(true);
            this.labelName.gameObject.SetActive(false);
            this.labelValue.gameObject.SetActive(false);
            if (this.labelFail != null)
            {
                this.labelFail.text = string.Format(Localizer.LT("code.battlepowerupwidget.cs.5"), ColorPack.BadResultColorHex);
                this.labelFail.gameObject.SetActive(true);
            }
            // No change with showFailWhenNoDelta is treated as a loss, so the fail animation
            // plays.
            isPowerDown = true;
        }

        if (isPowerUp)
        {
            if (this.monsterViewer != null && this.playAnimation)
            {
                // Stopping earlier coroutines keeps a previous PlayAnimationOneTime from switching
                // the model back to Idle partway through the new animation.
                this.StopAllCoroutines();
                this.StartCoroutine(this.PlayAnimationOneTime(AnimationStateType.Win));
            }
        }
        else if (isPowerDown)
        {
            if (this.monsterViewer != null && this.playAnimation)
            {
                this.StopAllCoroutines();
                this.StartCoroutine(this.PlayAnimationOneTime(AnimationStateType.Fail));
            }
        }

        // Counting runs only when a branch above activated the widget. A zero delta without the
        // fail option skips it.
        if (this.gameObject.activeSelf)
        {
            this.countingTarget.BeginCounting(this._battlePower, this._monsterInfo.getBattlePower(),
                this.countingDuration);
        }

        this._monsterInfo = null;
    }

    /// <summary>
    /// Plays the given state, then returns the model to Idle after half a second.
    /// </summary>
    private IEnumerator PlayAnimationOneTime(AnimationStateType state)
    {
        this.monsterViewer.PlayAnimation(state, true);
        yield return new WaitForSeconds(0.5f);
        this.monsterViewer.PlayAnimation(AnimationStateType.Idle, true);
    }
}
