/*
 * Shows the monsters won from a ten-pull draw. Load stores the reward uids and updates the
 * buttons. Go then starts Advance, which creates a card for each uid found in the team and sets
 * its model, selection callback and radio group. With skip off, Advance staggers the cards by
 * interval, each with a scale tween and a sound. Done turns true 0.3 seconds after the last card.
 * Tapping a card toggles _selectedIdx, which switches between the detail and no-detail buttons,
 * and ShowMonsterInfo opens the monster info scene for the selected uid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using UnityEngine;

public class MonsterRewardWidget : MonoBehaviour
{
	// Gotcha 10연차 result 메뉴 관련
	public GameObject nothing;
	public UIGrid grid;
	public GameObject monsterInfoPrefab;
	public float interval;
	public GameObject btnDetail;
	public GameObject btnNoDetail;

	/// <summary>
	/// -1 means nothing is selected; otherwise this holds the index a card passed back through
	/// OnSelect, which is its position in _monsterIds.
	/// </summary>
	private List<string> _monsterIds;
	private int _selectedIdx = -1;

	public bool Done { get; set; }
	
	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));
	}

	public void Load(List<string> ids)
	{
		_monsterIds = ids;
		InvalidateButtonState();
	}

    private IEnumerator Advance(bool skip)
    {
        // 보상으로 받은 몬스터가 있을 경우
        if (_monsterIds != null && _monsterIds.Count > 0)
        {
	        nothing.SetActive(false);

	        for (int i = 0; i < _monsterIds.Count; ++i)
	        {
		        string uid = _monsterIds[i];

				// 서버응답 보상목록에 존재하는 몬스터라면
				MonsterInfo info = Session.Instance.teamInfo.findMonster(uid);
		        // Uids missing from the team get no card, but i still advances, so the card
		        // indices stay equal to their list positions.
		        if (info == null)
		        {
			        continue;
		        }

		        GameObject monsterInfoObj = Instantiate(monsterInfoPrefab) as GameObject;
		        monsterInfoObj.transform.parent = grid.transform;
		        monsterInfoObj.transform.localPosition = Vector3.zero;
				monsterInfoObj.transform.localRotation = Quaternion.identity;
				monsterInfoObj.transform.localScale = Vector3.one;

				MonsterInfoWidget monsterInfoWidget = monsterInfoObj.GetComponent<MonsterInfoWidget>();
		        if (monsterInfoWidget != null)
		        {
			        monsterInfoWidget.Set(info, false);

			        // 건너뛰기 중에는 첫 번째 몬스터만 win 애니메이션을 온전히 재생한다.
			        if (skip && i != 0)
				        monsterInfoWidget.modelViewer.PlayAnimation(AnimationStateType.Win, false);
			        else
				        monsterInfoWidget.modelViewer.PlayAnimation(AnimationStateType.Win, true);
		        }

		        Gotcha10GridItemWidget gotchaMercWidget = monsterInfoObj.GetComponent<Gotcha10GridItemWidget>();
		        if (gotchaMercWidget != null)
		        {
			        // 상태 변경은 어차피 한번만 일어나고, 그 한번이전에 버튼을 뺏는 조행도 별로니까 그냥 true한다.
			        gotchaMercWidget.CanStateChange = () => { return true;	};
			        gotchaMercWidget.OnSelect = (idx, monsterInfo) =>
			        {
				        // Tapping the selected card again clears the selection, and tapping
				        // another card replaces it.
				        if (_selectedIdx == idx) _selectedIdx = -1;
				        else _selectedIdx = idx;
				        InvalidateButtonState();
			        };
			        
			        gotchaMercWidget.SetWithMonsterInfo(i, info);

			        if (!skip)
			        {
				        // Each card pops in from twice its size to normal scale over 0.1 seconds.
				        TweenScale tween = TweenScale.Begin(monsterInfoObj, 0.1f, Vector3.one);
				        tween.from = new Vector3(2.0f, 2.0f, 2.0f);
				        UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut1, false, 0, 0.1f);
			        }
		        }

				UICheckbox chkBtn = monsterInfoObj.GetComponent<UICheckbox>();
                if (chkBtn != null)
                {
					// Giving every card the grid as its radio root keeps at most one card checked
					// at a time.
					chkBtn.radioButtonRoot = grid.transform;
                }

				grid.repositionNow = true;
				
				// There is no wait after the last card: 10 uids with an interval of 0.5 take 4.5
				// seconds, followed by the final 0.3-second delay.
				if (!skip && i < _monsterIds.Count - 1)
					yield return new WaitForSeconds(interval);
			}
		}
		else
		{
			nothing.SetActive(true);
		}

        yield return new WaitForSeconds(0.3f);
        Done = true;
    }

    public void InvalidateButtonState()
    {
		// With no rewards both buttons are hidden; otherwise exactly one of them shows, depending
		// on whether a card is selected. Null button references are ignored.
		if (_monsterIds != null && _monsterIds.Count > 0)
		{
			if (_selectedIdx == -1)
            {
				if ( btnDetail != null )
					btnDetail.SetActive( false );

				if ( btnNoDetail != null )
					btnNoDetail.SetActive( true );
			}
			else
            {
				if ( btnDetail != null )
					btnDetail.SetActive( true );

				if ( btnNoDetail != null )
					btnNoDetail.SetActive( false );
			}
		}
		else
        {
			if ( btnDetail != null )
				btnDetail.SetActive( false );

			if ( btnNoDetail != null )
				btnNoDetail.SetActive( false );
		}
	}

    public void ShowMonsterInfo()
    {
        // The range check also rejects -1, so nothing happens when no card is selected.
        if (_selectedIdx >= 0 && _selectedIdx < _monsterIds.Count)
        {
			string uid = _monsterIds[_selectedIdx];
			MonsterInfo info = Session.Instance.teamInfo.findMonster(uid);

			if (info != null)
			{
				SceneParam.Instance<MonsterInfoSceneParams>().MonsterUid = uid;
				SceneLoader.Instance.Load(SceneType.MonsterInfo);
			}
		}
    }

}
