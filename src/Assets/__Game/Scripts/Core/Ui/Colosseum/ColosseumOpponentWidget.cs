/*
 * Shows one colosseum opponent and keeps its info for later reading through Info. Set first clears
 * any model already in the viewer, then fills the level, name, power and grade from the given
 * info. A 3D model is loaded only when the info carries an avatar. Cleanup releases the viewer's
 * model.
 */
using UnityEngine;

public class ColosseumOpponentWidget : MonoBehaviour {
    public UILabel labelLevel;
    public UILabel labelName;
    public UILabel labelBattlePower;
    public GameObject goColosseumGrade;
    public ModelViewer modelViewer;

    private ColosseumOpponentInfo _opponentInfo;
    public ColosseumOpponentInfo Info { get { return _opponentInfo; } }

    public void Set(ColosseumOpponentInfo opponentInfo) {
        if(modelViewer != null) {
            modelViewer.Cleanup();
        }

        _opponentInfo = opponentInfo;
        labelLevel.text = _opponentInfo.level.ToString();
        labelName.text = _opponentInfo.name;
        labelBattlePower.text = _opponentInfo.power.ToString();
        ColosseumScene.SetColosseumGrade(_opponentInfo.grade, goColosseumGrade);

        // -1 means no avatar: when avatar is null, raceType stays -1 and no model is loaded, so
        // the viewer stays empty after the cleanup above.
        int raceType = -1;
        int grade = -1;
        if(_opponentInfo.avatar != null) {
            raceType = _opponentInfo.avatar.raceType;
            grade = _opponentInfo.avatar.grade;
        }

        if(raceType != -1) {
            modelViewer.LoadByRaceType(raceType, grade);
        }
    }

    public void Cleanup() {
        if(modelViewer != null) {
            modelViewer.Cleanup();
        }
    }
}
