/*
 * Button for one tactics slot. It is active only when the current edit mode is among its
 * editModes, and clicking it loads its slot through TacticsScene.LoadTacticsWithPrompt.
 */
using UnityEngine;
using Core;
using LitJson;

/**
 * チーム編成シーンのスロット切り替えボタンWidget
 */
public class TacticsSlotWidget : MonoBehaviour {

	private UICheckbox checkBox;
	
	/// <summary>
	/// 編集モードのとき表示するエフェクト
	/// </summary>
	public GameObject editEffect;

	public enum TacticsUids
	{
		Main1Uid = 1,
		Main2Uid = 2,
		SurvivalUid = 50,
		RaidUid = 60,
		ColosseumAtkUid = 98,
		ColosseumDefUid = 99,
	}
	public TacticsUids tacticsUid;
	
	/// <summary>
	/// Inspectorから登録しておくと、編集モードのとき表示するようになる
	/// </summary>
	public TacticsEditModeType[] editModes;

	private void Start() {
		checkBox = GetComponent<UICheckbox>();

		if(CheckEditMode()){
			editEffect.SetActive(true);
		}
	}

	public void Set(GameObject radioButtonRoot, TeamTacticsInfo teamTactics){

		if(CheckEditMode()){
			// Lets TacticsScene refuse the checkbox change while a dirty formation has zero battle
			// power.
			checkBox.canStateChange = TacticsScene.Instance.CanChangeTacticsSlot;
		}
	}

	/**
	 * 作戦スロット押されたら
	 */
	private void OnClick() {
		// Clicking the slot that is already loaded does nothing.
		if( TacticsScene.Instance.CurrentTacticsUid == (int)tacticsUid ){
			return;	
		}
		TacticsScene.Instance.LoadTacticsWithPrompt((int)tacticsUid);
	}
	
	/// <summary>
	/// Returns true when the current EditMode matches any entry in editModes. An empty array gives
	/// false.
	/// </summary>
	public bool CheckEditMode() {
		for(int i=0; i< editModes.Length; i++){
			if(SceneParam.Instance<TacticsSceneParam>().EditMode == editModes[i]) {
				return true;
			}
		}
		return false;
	}
	
}
