/*
 * Shows the grade of a mix result: a label with grade + 1 and the star display. Grade 0 or less
 * hides the whole grade block.
 */
using UnityEngine;

public class MonsterMixResultWidget : MonoBehaviour {
	public GameObject GradeInfo;
    public GameObject GradeStars;
	public UILabel LabelGrade;

	public void Invalidate(int grade) {
		if(grade > 0) {
			GradeInfo.SetActive(true);
			LabelGrade.text = string.Format(Localizer.LT("code.monstermixresultwidget.cs.1"), (grade+1));
            MonsterDescTool.SetGrade(grade, GradeStars);
		} else {
			GradeInfo.SetActive(false);
		}
	}
}
