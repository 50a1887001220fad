/*
 * Holds a range label and a reward label, with no behaviour.
 */
using UnityEngine;

public class RaidRewardInfoItem : MonoBehaviour {
  public UILabel labelRange;
  public UILabel labelReward;
}
