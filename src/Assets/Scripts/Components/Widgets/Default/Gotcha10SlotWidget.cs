/*
 * Runs a ten-monster draw in one slot. Select sends the current roulette info to the server and
 * stores the returned monsters both in the session team and in _monsterInfos. ProcessGotcha then
 * reveals them one by one over the barrel. Each reveal goes through SpawnMonster, which swaps the
 * 3D model, fills the info widgets and ticks the matching grid item. Afterwards grid items call
 * OnSelectMerc, which routes to ChangeMonster to bring any drawn monster back on screen.
 * Invalidate must run before a new draw, because it clears the list, the model and the grid and
 * rewires each grid item's callbacks.
 */
using Core;
/// <summary>
/// 10회 뽑기
/// </summary>
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gotcha10SlotWidget : GotchaSlotWidgetBase
{
    /// <summary>
    /// Receives the draw index (0 for the first monster) and its info right after each model is
    /// created in SpawnMonster.
    /// </summary>
    public delegate void SpawnCallbackType(int idx, MonsterInfo monsterInfo);

    public GameObject RareInfo;

    /// <summary>
    /// 뽑기 결과 UI 루트
    /// </summary>
    public GameObject ResultWidgetRoot;

    /// <summary>
    /// 뽑기 결과 그리드 목록
    /// </summary>
    public Gotcha10GridItemWidget[] GridItemWidgets;

    /// <summary>
    /// 몬스터 생성 후 콜백이다
    /// 몬스터 종류에 따라 파티클 같은 것을 연계시킬때 사용한다
    /// </summary>
    public SpawnCallbackType OnSpawn;

    /// <summary>
    /// Index of the monster last shown. It is -1 after Invalidate or a successful response, then
    /// takes each index as ProcessGotcha reveals it and any index ChangeMonster accepts.
    /// </summary>
    private int _selectedIdx = -1;

    /// <summary>
    /// Filled in server order by Select. ChangeMonster and ProcessGotcha index into it, so its
    /// count bounds the valid indices.
    /// </summary>
    private List<MonsterInfo> _monsterInfos = new List<MonsterInfo>();

    /// <summary>
    /// The ten draws' roulette: the ten-draw scene's own when the widget is in it, else the gotcha scene's
    /// </summary>
    private MonsterRouletteInfo LastRouletteInfo
    {
        get
        {
            // Looked up on every read, so the source follows where the widget sits in the
            // hierarchy at that moment.
            if (NGUITools.FindInParents<Gotcha10Scene>(gameObject) != null)
            {
                return SceneParam.Instance<Gotcha10SceneParams>().lastRouletteInfo;
            }
            return GotchaScene.Instance.LastRouletteInfo;
        }
    }

    #region Implements GotchaSlotWidgetBase

    /// <summary>
    /// Resets the slot to its unopened state. Turning off the barrel's TweenScale matters because
    /// ShakeBarrel leaves a ping-pong tween enabled, which would otherwise start pulsing again once
    /// the barrel is shown.
    /// </summary>
    public override void Invalidate()
    {
        SetPrice();

        Barrel.SetActive(true);
        InfoWidget.gameObject.SetActive(false);

        var tween = Barrel.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.enabled = false;
        }

        ButtonOpen.SetActive(true);
        ButtonReopen.SetActive(false);

        _processing = false;

        if (_appearance != null)
        {
            Destroy(_appearance.gameObject);
            _appearance = null;
        }

        // 초기화
        _monsterInfos.Clear();
        _selectedIdx = -1;

        // 리셋
        RareInfo.SetActive(true);

        ResultWidgetRoot.SetActive(false);

        // Each grid item is rebound on every reset: it always allows state changes, routes clicks
        // to OnSelectMerc, and is emptied with a null monster and unchecked.
        for (int i = 0; i < GridItemWidgets.Length; i++)
        {
            var item = GridItemWidgets[i];

            item.CanStateChange = () =>
            {
                return true;
            };

            item.OnSelect = OnSelectMerc;

            item.Set(i, null);

            item.GetComponent<UICheckbox>().startsChecked = false;
            item.GetComponent<UICheckbox>().isChecked = false;
        }
    }

    void SetPrice()
    {
        int price = 0;
        if (LastRouletteInfo != null)
        {
            price = LastRouletteInfo.price;
        }

        // With a price of 3000 the label reads -3,000, since N0 adds group separators per the
        // current culture. With no roulette info yet it reads 0.
        LabelCost.text = (-price).ToString("N0");
    }

    /// <summary>
    /// Ignored while a draw is in flight. Invalidate runs first and itself clears _processing, so
    /// the flag is raised only after it. The blocker stays up until the server answers.
    /// </summary>
    private void Select()
    {
        if (_processing)
        {
            return;
        }   // if

        Invalidate();

        _processing = true;
        UIBlocker.Block();

        // Lets the owning scene reset the other slots before the request goes out.
        if (OnSelect != null)
        {
            OnSelect(this);
        }

        // The callback lifts the blocker on any response. Only on OK does it update the team and
        // start the reveal, returning true; other responses return false.
        GameClient.Instance.Gotcha10(Serialize.serializeToJson(LastRouletteInfo), (responseType, response) =>
        {
            _processing = false;
            UIBlocker.Unblock();

            if (responseType == ResponseType.OK)
            {
                // 성공적으로 끝나면 선택 값을 초기화
                _selectedIdx = -1;

                // refresh common info
                int newCrystal = (int)response["newCrystal"];
                Session.Instance.teamInfo.crystal = newCrystal;

                InfoBar.Refresh();

                // 몬스터 생성
                _monsterInfos.Clear();
                var monsters = response["monsters"];
                for (int i = 0; i < monsters.Count; ++i)
                {
                    string monsterJson = monsters[i].ToJson(false, true);
                    MonsterInfo monsterInfo = Serialize.deserializeFromJson<MonsterInfo>(monsterJson);
                    monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
                    monsterInfo.isNew = true;
                    // Each monster is kept locally for the reveal and also added to the session's
                    // team.
                    _monsterInfos.Add(monsterInfo);
                    Session.Instance.teamInfo.addMonster(monsterInfo, true);
                }

                StartCoroutine(ProcessGotcha());

                // rewardInfo is optional in the response; when it is absent nothing extra is
                // applied.
                Reward.RewardInfo rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
                if (rewardInfo != null)
                {
                    Session.Instance.applyBattleReward(rewardInfo);
                }

                return true;
            }

            return false;
        }
        );    // request
    }

    /// <summary>
    /// Reveals each drawn monster in turn with a one-second pause, under a blocker that lifts only
    /// after the last one. Ten monsters take 1.5 s of barrel shaking plus 10 × 1 s, about 11.5 s,
    /// before OnOpen fires.
    /// </summary>
    private IEnumerator ProcessGotcha()
    {
        UIBlocker.Block();

        RareInfo.SetActive(false);

        // 다 사용했으니 다시 여닫을 수 없도록
        ButtonOpen.SetActive(false);
        ButtonReopen.SetActive(true);

        for (int i = 0; i < _monsterInfos.Count; ++i)
        {
            MonsterInfo monsterInfo = _monsterInfos[i];

            // Only the first reveal shakes and breaks the barrel. Later ones replay the break
            // effect and remove the previous model before spawning the next.
            if (i == 0)
            {
                SoundPlayer.Instance.FadeMusic(0.2f, 1);
                UISoundPack.Instance.PlaySound(UISoundType.RecruitStart);

                StartCoroutine(ShakeBarrel(1.5f));

                yield return new WaitForSeconds(1.5f);

                Barrel.SetActive(false);

                // 최대한 즉시 발동하기 위해 무조건 한번 끈다
                BarrelDestroyEffect.SetActive(false);
                BarrelDestroyEffect.SetActive(true);

                UISoundPack.Instance.PlaySound(UISoundType.BarrelBreak, true, 1);
            }
            else
            {
                // 새로 생성하기 전에 파괴한다
                if (_appearance != null)
                {
                    // 최대한 즉시 발동하기 위해 무조건 한번 끈다
                    BarrelDestroyEffect.SetActive(false);
                    BarrelDestroyEffect.SetActive(true);

                    UISoundPack.Instance.PlaySound(UISoundType.BarrelBreak);

                    Destroy(_appearance.gameObject);
                    _appearance = null;
                }

                InfoWidget.gameObject.SetActive(false);
            }

            SpawnMonster(i, monsterInfo);

            ResultWidgetRoot.SetActive(true);

            GotchaScene.PlayGotchaSound(monsterInfo.grade);
            SoundPlayer.Instance.FadeMusic(SoundPlayer.Instance.MusicVolume, 2);

            // Gotcha 4성 이상
            if (monsterInfo.grade >= 3)
            {
                // Grade is zero-based, so grade 3 is announced as 4 stars, matching the 4-star
                // sound in PlayGotchaSound.
                ChatClient.Instance.Brag(string.Format(Localizer.LT("code.gotchaslotwidget.cs.1"),
                    Session.Instance.teamInfo._id, monsterInfo.grade + 1, MonsterDescTool.getName(monsterInfo)));
            }

            // Keeps the selection on the monster currently on screen as the reveal advances.
            _selectedIdx = i;

            yield return new WaitForSeconds(1.0f);
        }

        // 마지막이니 파티클은 꺼준다
        BarrelDestroyEffect.SetActive(false);

        UIBlocker.Unblock();

        if (OnOpen != null)
        {
            OnOpen();
        }
    }

    /// <summary>
    /// Pulses the barrel between its current scale and 0.9 every 0.05 s for duration seconds, then
    /// restores the saved scale. The tween itself stays enabled until Invalidate turns it off.
    /// </summary>
    private IEnumerator ShakeBarrel(float duration)
    {
        var orgScale = Barrel.transform.localScale;
        var shake = TweenScale.Begin(Barrel, 0.05f, new Vector3(0.9f, 0.9f, 0.9f));
        shake.enabled = true;
        shake.style = UITweener.Style.PingPong;
        shake.method = UITweener.Method.EaseInOut;
        shake.duration = 0.05f;
        shake.from = Barrel.transform.localScale;

        yield return new WaitForSeconds(duration);

        // 원상 복구
        Barrel.transform.localScale = orgScale;
    }

    /// <summary>
    /// Shows one drawn monster. It fills the info and detail widgets, replaces any existing model
    /// with a fresh one at the barrel's position and fires OnSpawn. It then fills and checks the
    /// grid item at idx, so idx must be within GridItemWidgets.
    /// </summary>
    private void SpawnMonster(int idx, MonsterInfo monsterInfo)
    {
        InfoWidget.gameObject.SetActive(true);
        InfoWidget.Set(monsterInfo, false);
        MonsterDetailWidget.Set(monsterInfo);

        if (_appearance != null)
        {
            Destroy(_appearance.gameObject);
            _appearance = null;
        }

        // @important setParent() 를 지원하지 않는다
        _appearance = Appearance.Create(monsterInfo);
        // Detached to the scene root so the model is placed in world space at the barrel, turned
        // 170 degrees about Y and enlarged to 1.5 times its created scale.
        _appearance.transform.parent = null;
        _appearance.transform.position = Barrel.transform.position;
        _appearance.transform.rotation = Quaternion.Euler(0, 170, 0);
        _appearance.transform.localScale *= 1.5f;
        _appearance.ChangeAnimationState(AnimationStateType.Win, true);

        // 마지막 아이템일 경우에만 대사를 내보낸다
        if (idx == 9)
        {
            MonsterSoundPack.Instance.PlayVoice(_appearance.RaceType);
        }

        if (OnSpawn != null)
        {
            OnSpawn(idx, monsterInfo);
        }

        // 생성할때 마지막에 체크도 해준다
        var widget = GridItemWidgets[idx];
        widget.SetWithMonsterInfo(idx, monsterInfo);

        var checkbox = widget.GetComponent<UICheckbox>();
        checkbox.isChecked = true;
    }

    /// <summary>
    /// Redisplays an already drawn monster. Out-of-range indices are ignored, including any call
    /// made before a draw fills the list.
    /// </summary>
    public void ChangeMonster(int idx)
    {
        if (idx < 0 || idx >= _monsterInfos.Count)
        {
            return;
        }   // if

        _selectedIdx = idx;

        // Stops a voice still waiting from an earlier change, so rapid selection leaves at most
        // one pending. The string form is needed because PlayVoice is started by name.
        StopCoroutine("PlayVoice");

        MonsterInfo monsterInfo = _monsterInfos[idx];

        InfoWidget.gameObject.SetActive(true);
        InfoWidget.Set(monsterInfo, false);

        if (_appearance != null)
        {
            Destroy(_appearance.gameObject);
            _appearance = null;
        }

        // @important setParent() 를 지원하지 않는다
        _appearance = Appearance.Create(monsterInfo);
        _appearance.transform.parent = null;
        _appearance.transform.position = Barrel.transform.position;
        _appearance.transform.rotation = Quaternion.Euler(0, 170, 0);
        _appearance.transform.localScale *= 1.5f;
        _appearance.ChangeAnimationState(AnimationStateType.Win, true);

        // The callback returns early only once playCount is below zero. So the victory sound plays
        // on two Win starts (1 becomes 0, then 0 becomes -1) and stops after that.
        int playCount = 1;
        _appearance.StartAnimationCallback = (param) =>
        {
            if (playCount < 0)
            {
                return;
            }

            if (param == "Win")
            {
                --playCount;
                MonsterSoundPack.Instance.PlayVictorySound(_appearance.CachedAnimator);
            }
        };

        StartCoroutine("PlayVoice", _appearance.RaceType);
    }

    /// <summary>
    /// Waits 1.5 s, then voices whatever model is present at that moment, and skips if the model
    /// has been removed.
    /// </summary>
    private IEnumerator PlayVoice(int raceType)
    {
        yield return new WaitForSeconds(1.5f);

        if (_appearance != null)
        {
            MonsterSoundPack.Instance.PlayVoice(_appearance.RaceType);
        }
    }

    /// <summary>
    /// Grid item callback: switches the displayed model and fills the detail widget with the
    /// clicked item's info.
    /// </summary>
    public void OnSelectMerc(int idx, MonsterInfo info)
    {
        ChangeMonster(idx);
        MonsterDetailWidget.Set(info);
    }

    #endregion
}
