/*
 * Shows the result of a monster training. Load fills the model viewer, name, level label and grade
 * stars from one monster record. Show then reveals the widget and plays the win animation, the
 * success sound and the particle effect.
 */
using UnityEngine;

public class MonsterTrainingResultWidget : MonsterTrainingResultWidgetBase
{
	public ModelViewer	viewerMonster;
	public UILabel		labelName;
	public UILabel		labelLevel;
	public GameObject	ratingStars;
	public GameObject	effect;

	private Core.MonsterInfo _monsterInfo;


	public override Core.MonsterInfo MonsterInfo
	{
		get { return this._monsterInfo; }
	}

	public override void Cleanup()
	{
		viewerMonster.Cleanup();
	}

	public override void Show()
	{
		gameObject.SetActive(true);

		// Without a prior Load, the widget is only made visible, with no animation, sound or
		// effect.
		if (this._monsterInfo == null)
		{
			return;
		}

		// 表示状態に遷移して、音+エフェクトを流す.
		viewerMonster.PlayAnimation(AnimationStateType.Win, true);
		UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
		// Music drops to 0.1 of its volume for the length of the success sound.
		SoundPlayer.Instance.SetMusicVolumeRate(0.1f,
		                                        UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));
		ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
		effect.SetActive(true);
		foreach(var particle in particles) {
			particle.Play();
		}
	}


	public void Load(Core.MonsterInfo info)
	{
		this._monsterInfo = info;
		viewerMonster.Load(_monsterInfo);
		labelName.text = MonsterDescTool.getName(this._monsterInfo);
		labelLevel.text = string.Format("LV.{0}", this._monsterInfo.level);
		MonsterDescTool.SetGrade(info, ratingStars);
	}

	private void GoToMonsterInfo()
	{
		var sceneParams =  SceneParam.Instance<MonsterInfoSceneParams>();
		sceneParams.MonsterUid = this._monsterInfo._id;
		SceneLoader.Instance.Load(SceneType.MonsterInfo);
	}

}
