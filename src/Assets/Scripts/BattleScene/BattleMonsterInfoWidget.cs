/*
 * Info panel for one combatant, showing monster details, an HP line and a list of buff and debuff
 * lines. Awake turns the child rows of infoList into a pool of labels. Each refresh hands these
 * labels out through a queue in buff-list order until the pool runs out. Show starts a per-frame
 * coroutine that compares the combatant's HP and buffs with cached copies and rebuilds only when
 * they differ. Deactivating the object in Hide stops that coroutine. The panel can also point the
 * battle camera's close view at the shown combatant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core;


public class BattleMonsterInfoWidget : MonoBehaviour
{
	public MonsterInfoWidget monsterInfo;
	public GameObject infoList;

	public UILabel labelHP;

	public GameObject buttonClose;
	public float[] closeButtonPosY = new float[2];

	private Combatant _combatant;
	private int _lastHp = -1;
	private List<Tuple2> _lastBuffDebuffs = new List<Tuple2>();

	private List<UILabel> _labelInfos = new List<UILabel>();
	private Queue<UILabel> _emptyInfos = new Queue<UILabel>();

	private bool _closeView = false;

	void Awake()
	{
		for (int i = 0; i < infoList.transform.childCount; ++i)
		{
			var trObj = infoList.transform.GetChild(i);
			var tps = trObj.GetComponentsInChildren<TweenPosition>(true);
			foreach (var tp in tps)
			{
				// Rows tween in one after another, 0.05 s apart. The y of both tween ends is
				// pinned to the row's own height, so each row keeps its vertical place.
				tp.delay = i * 0.05f;
				tp.from.y = trObj.localPosition.y;
				tp.to.y = trObj.localPosition.y;
			}

			var label = trObj.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = string.Empty;
				_labelInfos.Add(label);
			}
		}
	}
		
	public void Show(Combatant combatant)
	{
		gameObject.SetActive(true);
		_combatant = combatant;
		// Reapplies the current close-view flag so the camera follows the newly shown combatant.
		SetCloseView(_closeView);

		if (_combatant != null)
		{
			bool showSkillDetailFirst = false;
			// On the enemy side (team flag 1), the panel opens on skill details in Adventure,
			// Survival, Raid and WorldBoss battles.
			if (combatant.teamFlag == 1)
			{
				switch (BattleScene.Instance.param.battleType)
				{
				case Core.BattleType.Adventure:
				case Core.BattleType.Survival:
                case Core.BattleType.Raid:
                case Core.BattleType.WorldBoss:
					showSkillDetailFirst = true;
					break;
				}
			}

			monsterInfo.Set(_combatant.monsterInfo, showSkillDetailFirst);
		}

		// Initialize Info labels -------
		_emptyInfos.Clear();
		foreach (var label in _labelInfos)
		{
			_emptyInfos.Enqueue(label);
		}

		RefreshInfo();
		StartCoroutine(Advance());
		UISoundPack.Instance.PlaySound(UISoundType.BattleInfoOpen);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		SetCloseView(false);
	}

	private void RefreshInfo()
	{
		_emptyInfos.Clear();
		foreach (var label in _labelInfos)
		{
			label.text = string.Empty;
			_emptyInfos.Enqueue(label);
		}

		// HP
		RefreshHPInfo();

		// Advance compares against this cached copy. It includes LinkSkill entries, even though
		// those get no label.
		_lastBuffDebuffs.Clear();
		foreach (var adjust in _combatant.buffDebuffs)
		{
			_lastBuffDebuffs.Add(adjust);
		}

		// effective list
		for (int i = 0; i < _lastBuffDebuffs.Count; ++i)
		{
			// Entries beyond the number of rows are dropped without notice.
			if (_emptyInfos.Count == 0)
				break;

			int type = _lastBuffDebuffs[i].x;
			int amount = _lastBuffDebuffs[i].y;
	
			if (type == (int)MonsterAbilityStepType.LinkSkill)
				continue;

			string typeDesc = StringResourceManager.localize("Ability_" + ((MonsterAbilityStepType)_lastBuffDebuffs[i].x).ToString());
			string upOrDown = StringResourceManager.localize(amount > 0 ? "AbilityUp" : "AbilityDown");
			string amountDesc = string.Empty;
			// Example: amount 15 gives "+15%", or "+15" for a non-percent ability, and -20 gives
			// "-20%".
			if (amount > 0)
				amountDesc = "+" + amount;
			else
				amountDesc = "-" + System.Math.Abs(amount);

			if (MonsterAbilityTypeUtil.isNonPercentAbility(type) == false)
			{
				amountDesc += "%";
			}

			string desc = string.Format("{0}{1} {2}", typeDesc, upOrDown, amountDesc);

			var label = _emptyInfos.Dequeue();
			label.text = desc;
		}

		// The close button moves to the first y when the buff list is empty and to the second y
		// otherwise.
		if (_lastBuffDebuffs.Count == 0)
		{
			AdjustPositionY(buttonClose, closeButtonPosY[0]);
		}
		else
		{
			AdjustPositionY(buttonClose, closeButtonPosY[1]);
		}
	}

	private void RefreshHPInfo()
	{
		if (labelHP != null)
		{
			// 필드보스 HP 감추기
			int hp = (int)_combatant.combatantHp.Appear;
			int maxHp = (int)_combatant.combatantHp.Max;

			// Raid monsters show a fixed text instead of numbers. A non-raid combatant at 0 HP or
			// below shows a separate text.
			if (_combatant.isRaidMonster)
			{
				labelHP.text = Localizer.LT("code.battlemonsterinfowidget.cs.5");
			}
			else if (hp > 0)
			{
				labelHP.text = string.Format(Localizer.LT("code.battlemonsterinfowidget.cs.1"), hp.ToString(),
					maxHp.ToString());
			}
			else
			{
				labelHP.text = Localizer.LT("code.battlemonsterinfowidget.cs.2");
			}
		}
	}

	private IEnumerator Advance()
	{
		while (true)
		{
			if (_combatant != null)
			{
				int curHp = (int)_combatant.combatantHp.Appear;
				// _lastHp starts at -1, so the first pass normally refreshes the HP line.
				if (_lastHp != curHp)
				{
					RefreshHPInfo();
					_lastHp = curHp;
				}

				bool change = false;
				// A different count, or a differing type or amount at the same index, counts as a
				// change and triggers a full rebuild.
				if (_lastBuffDebuffs.Count != _combatant.buffDebuffs.Count)
				{
					change = true;
				}
				else
				{
					for (int i = 0; i < _lastBuffDebuffs.Count; i++)
					{
						if (_lastBuffDebuffs[i].x != _combatant.buffDebuffs[i].x ||
						    _lastBuffDebuffs[i].y != _combatant.buffDebuffs[i].y)
						{
							change = true;
						}
					}
				}

				if (change)
				{
					RefreshInfo();
				}
			}

			yield return null;
		}
	}

	private void ToggleCloseView()
	{
		SetCloseView(!_closeView);
	}

	private void SetCloseView(bool val)
	{
		_closeView = val;
		if (val)
		{
			BattleCamera.Instance.CloseViewTarget = _combatant;
		}
		else
		{
			BattleCamera.Instance.CloseViewTarget = null;
		}
	}

	private static void AdjustPositionY(GameObject obj, float y)
	{
		Vector3 tweenPos = obj.transform.localPosition;
		tweenPos.y = y;

		// Slides to the new y over 0.1 s with ease-in-out, keeping x and z.
		TweenPosition tw = TweenPosition.Begin(obj.gameObject, 0.1f, tweenPos);
		tw.method = UITweener.Method.EaseInOut;
	}
}
