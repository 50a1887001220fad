/*
 * Pool-backed popup that shows a learned skill's icon, its name with level, and stats computed for
 * the given monster. Show takes an object from the global prefab pool, attaches and repositions
 * it, and Init stores the close callback. Close runs the callback when one is set and returns the
 * object to the pool instead of destroying it.
 */
using UnityEngine;
using Core;

public class SkillLearnResultWindow : MonoBehaviour
{
	public SkillIconWidget SkillIcon;
	public UILabel LabelSkillName;
	public UILabel LabelSkillDesc;

	private CloseCallback _callback;


	public static void Show(MonsterInfo monster, SkillSlotInfo skill, CloseCallback callback)
	{
		GameObject go = GlobalPrefabPool.Instance.Get("SkillLearnResultWindow");
		UIUtil.AttachToCamera(go);
		
		var pop = go.GetComponent<PopUpHelper>();
		if (pop != null) {
			pop.Reposition();
		}

		SkillLearnResultWindow window = go.GetComponent<SkillLearnResultWindow>();
		window.Init(monster, skill, callback);
	}

	public delegate void CloseCallback();

	void Init(MonsterInfo monster, SkillSlotInfo skill, CloseCallback callback)
	{
		_callback = callback;

		SkillIcon.Set(skill.skillType);
		// For example, a level 3 skill reads as its name followed by LV.3.
		LabelSkillName.text = string.Format("{0} LV.{1}", SkillDescTool.buildName(skill.skillType), skill.level);
		LabelSkillDesc.text = SkillDescTool.buildDyanmicStats(skill.skillType, monster, -1, true);
	}

	void Close()
	{
		if (_callback != null)
		{
			_callback();
		}

		GlobalPrefabPool.Instance.Pool(this.gameObject);
	}
}
