/*
 * Exposes one label field, labelAmt, and has no behavior of its own.
 */
using UnityEngine;

public class UseEnergyWidget : MonoBehaviour {

    public UILabel labelAmt;
}
