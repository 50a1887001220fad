/*
 * Root of the bag scene: before load it checks the category tab named by a pending BagSceneParam,
 * or Material by default. It then resets that param so later entries start on Material again.
 * Instance searches the scene on each access.
 */
using UnityEngine;

public class BagScene : UnifiedSceneBase {
	public static BagScene Instance {
		get {
			BagScene instance = GameObject.FindObjectOfType(typeof(BagScene)) as BagScene;
			return instance;
		}
	}
	public override SceneType SceneType { get { return SceneType.Bag; } }

	protected override void OnPreLoad() {
		Init();
	}

	protected override void OnPostLoad() {
	}

	protected override void OnClose() {
	}

	public enum Category {
		Material,
		SoulStone,
		Rune,
		Max,
	}

	public UICheckbox[] menus;

	private bool _inited;

	private void Init() {
		if (_inited)
			return;

		Category initialCategory = Category.Material;
		BagSceneParam param = SceneParam.Find<BagSceneParam>();
		if (param != null) {
			initialCategory = param.initialCategory;
		}
		for (int i = 0; i < menus.Length; i++) {
			if (menus[i] == null)
				continue;
			// Tab index matches the Category ordinal, so Rune (2) checks menus[2]; null entries
			// are skipped.
			menus[i].isChecked = menus[i].startsChecked = i == (int)initialCategory;
		}

		if (param != null) {
			param.initialCategory = Category.Material;
		}
		_inited = true;
	}

	public void BackToPrev() {
		DestroySceneWhenClosed = true;
		SceneLoader.Instance.BackToPrev(SceneType.Unknown);
	}
}
