/*
 * Keeps one UILabel showing a single InfoBar value, either as a number or as current/max. It
 * registers with InfoBar in Start and leaves in OnDestroy, and InfoBar calls OnValueChanged when a
 * tracked value changes or with Any. The handler reads the value from Session.Instance.teamInfo
 * and redraws only when it differs from the cached one.
 */
using UnityEngine;

public class InfoBarValueHandler : MonoBehaviour
{
    /// <summary>
    /// The value this label tracks; Any matches no case below, so the label is never written.
    /// </summary>
    public InfoBar.ValueType Type;
    private UILabel _label;
    /// <summary>
    /// Caches start at -1, the same marker used for a value with no maximum.
    /// </summary>
    private int _curValue = -1;
    private int _maxValue = -1;

    void Start()
    {
        InfoBar.AddValueHandler (this);
    }

    void OnDestroy()
    {
        InfoBar.RemoveValueHandler (this);
    }

    /// <summary>
    /// The label is fetched on the first call rather than in Start.
    /// </summary>
    public void OnValueChanged(InfoBar.ValueType type)
    {
        if (_label == null) {
            _label = GetComponent<UILabel>();
        }
        
        // Events for other values are ignored; Any always passes.
        if (type != Type && type != InfoBar.ValueType.Any) {
            return;
        }
        
        int newValue = -1;
        int newMaxValue = -1;
        
        // The VIP bonus is added only to the energy maximum, matching the InfoBar energy label.
        VipDetialsInfo info = VipDetialsData.Instance.FindCurVipDetialsInfo();
        switch (Type) {
        case InfoBar.ValueType.Energy:
            newValue = Session.Instance.teamInfo.curEnergy;
            newMaxValue = Session.Instance.teamInfo.getMaxEnergy();
            if (info != null) {
                newMaxValue += info.energyAdded;
            }
            break;
        
        case InfoBar.ValueType.Gold:
            newValue = Session.Instance.teamInfo.gold;
            break;
        
        case InfoBar.ValueType.Crystal:
            newValue = Session.Instance.teamInfo.crystal;
            break;
        
        case InfoBar.ValueType.HonorPoint:
            newValue = Session.Instance.teamInfo.honorPoint;
            newMaxValue = Session.Instance.teamInfo.getMaxHonorPoint();
            break;
        
        case InfoBar.ValueType.RemodelPoint:
            newValue = Session.Instance.teamInfo.curRemodelPoint;
            newMaxValue = Session.Instance.teamInfo.getMaxRemodelPoint();
            break;
        
        case InfoBar.ValueType.ColosseumCoin:
            newValue = Session.Instance.teamInfo.coloCoin;
            break;

        case InfoBar.ValueType.SurvivalCoin:
            newValue = Session.Instance.teamInfo.survCoin;
            break;

        case InfoBar.ValueType.GuildCoin:
            newValue = Session.Instance.teamInfo.guildCoin;
            break;
        }

        // Types without a maximum keep newMaxValue at -1, which picks the single-number form.
        if (newValue != _curValue || newMaxValue != _maxValue) {
            if (newMaxValue == -1) {
                SetValue (newValue);
            }
            else {
                SetValue (newValue, newMaxValue);
            }
        }
    }

    /// <summary>
    /// Leaves _maxValue untouched; it stays -1 for these types, so the max comparison above never
    /// triggers a redraw.
    /// </summary>
    private void SetValue(int val)
    {
        _label.text = val.ToString();
        _curValue = val;
    }

    private void SetValue(int cur, int max)
    {
        _label.text = string.Format ("{0}/{1}", cur, max);
        _curValue = cur;
        _maxValue = max;
    }
}
