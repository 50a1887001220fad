/*
 * Shows the result of one monster strengthen attempt. Load fills the name, level, strengthen
 * level, grade stars and 3D model from a MonsterInfo, and hides the panels that do not fit the
 * outcome held in `success`. Show then turns on the widget, lowers the music, plays the child
 * particle systems and starts a coroutine that switches the model to a win or fail animation with
 * its sound. The caller sets `success` before calling Load and Show, and can later reveal panels
 * through the Show* methods.
 */
using UnityEngine;
using System.Collections;
using Core;
using System.Collections.Generic;

public class MonsterStrengthenResultWidget : MonsterTrainingResultWidgetBase {
	public ModelViewer			viewerMonster;
	public UILabel				labelName;
	public UILabel				labelLevel;
	public GameObject			ratingStars;
	public GameObject			effect;
	
	public GameObject			battlePowerInfo;
	public UILabel				labelBattlePower;
	public GameObject			strengthenInfo;
	public UILabel				labelStrengthenLevel;
	public StrengthenFailExpWidget failExpWidget;

	/// <summary>
	/// Read by both Load and Show, so set it before either call. When true, Load hides the battle
	/// power and strengthen panels. When false, it hides the fail-exp widget.
	/// </summary>
	public bool success = false;

	private MonsterInfo			_monsterInfo;
	
	public override MonsterInfo MonsterInfo {
		get {
			return _monsterInfo;
		}
	}

	public override void Cleanup() {
		viewerMonster.Cleanup();
	}
	
	public override void Show() {
		gameObject.SetActive(true);

		// If Load has not run yet, Show only activates the object and skips the animation, sound
		// and effects.
		if (_monsterInfo == null) {
			return;
		}
		
		viewerMonster.PlayAnimation(AnimationStateType.Idle, true);
		
		StartCoroutine(PlayAnimation(success));
		
		// Passes 0.1 with the length of the clip that PlayAnimation will play, so the music stays
		// low while that outcome sound is heard.
		SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength((! success) ? UISoundType.TrainingFail : UISoundType.TrainingSuccess));
		ParticleSystem[] componentsInChildren = this.effect.GetComponentsInChildren<ParticleSystem>();
		this.effect.SetActive(true);
		ParticleSystem[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++) {
			ParticleSystem particleSystem = array[i];
			particleSystem.Play();
		}
	}
	
	private IEnumerator PlayAnimation(bool success) {
		// The model holds the idle loop started in Show for 0.4 s before the outcome animation
		// replaces it.
		yield return new WaitForSeconds(0.4f);

		if (success) {
			viewerMonster.PlayAnimation(AnimationStateType.Win, true);

			UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
		}
		else {
			viewerMonster.PlayAnimation(AnimationStateType.Fail, true);

			UISoundPack.Instance.PlaySound(UISoundType.TrainingFail);
		}
	}
	
	public void Load(MonsterInfo info) {
		_monsterInfo = info;
		
		viewerMonster.Load(_monsterInfo);
		
		labelName.text = MonsterDescTool.BuildNameWithStrengthenLevel(_monsterInfo);
		labelLevel.text = string.Format("LV.{0}", _monsterInfo.level);
		labelStrengthenLevel.text = "+" + _monsterInfo.strengthenLevel.ToString();
		MonsterDescTool.SetGrade(info, ratingStars);

		if (success) {
			battlePowerInfo.SetActive(false);
			strengthenInfo.SetActive(false);
		}
		else {
			failExpWidget.gameObject.SetActive(false);
		}
	}

	public void ShowStrengthenLevel() {
		strengthenInfo.SetActive(true);
	}

	public void ShowStrengthenFailExp() {
		failExpWidget.gameObject.SetActive(true);
		failExpWidget.Set(_monsterInfo.strengthenFailExp);
	}
	
	public void ShowBattlePowerGrowInfo(int prev, int current) {
		battlePowerInfo.SetActive(true);
		
		var inc = current - prev;
		
		labelBattlePower.gameObject.SetActive(true);
		// For example, prev 1200 and current 1350 give "1200 > 1350 [00FF00](+150)[-]". The
		// bracket tags are NGUI colour markup that draws the +150 in green.
		labelBattlePower.text = string.Format("{0} > {1} [00FF00](+{2})[-]", prev, current, inc);
	}
	
	private void GoToMonsterInfo() {
        // The target monster id is written into the scene parameter object before the scene load,
        // so the MonsterInfo scene can read it.
        MonsterInfoSceneParams param = SceneParam.Instance<MonsterInfoSceneParams>();
        param.MonsterUid = _monsterInfo._id;
        
        SceneLoader.Instance.Load(SceneType.MonsterInfo);
	}
}
