/*
 * Displays one survival record row: a round number and its score as text.
 */
using UnityEngine;
using Core;

public class SurvivalRecordItemWidget : MonoBehaviour {

	public UILabel LabelRound;
	public UILabel LabelScore;

	public void Set(int round, int score) {
		LabelRound.text = round.ToString();
		LabelScore.text = score.ToString();
	}
}
