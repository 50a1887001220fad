/*
 * Runs a single-monster draw that becomes free once a server-side cooldown has passed. While
 * enabled, a coroutine rechecks the cooldown every second through RefreshFreeGotcha, which sets
 * isFree and switches the cost label between the crystal price and a free text. Select either asks
 * the server for a draw or, in achievement mode, completes the achievement and reveals the monster
 * it granted. Both paths end in ProcessGotcha and SpawnMonster, which shake and break the barrel
 * and show the model. Opened stays true after a reveal until Invalidate.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GotchaSlotWidget : GotchaSlotWidgetBase
{
    #region Member Variables

    private Core.MonsterInfo _monsterInfo;

    /// <summary>
    /// True from a reveal until Invalidate. While it is set, RefreshFreeGotcha hides the countdown
    /// and never reports the draw as free.
    /// </summary>
    private bool Opened = false;

    #endregion

    void OnEnable()
    {
        StartFreeGotchaCoroutine();
    }

    /// <summary>
    /// Stops any earlier polling before starting a new one, so re-enabling never leaves two loops
    /// running. Without a countdown object nothing is polled.
    /// </summary>
    void StartFreeGotchaCoroutine()
    {
        if(timeReminder != null)
        {
            if(updateCoroutine != null)
            {
                StopCoroutine(updateCoroutine);
            }   // if

            updateCoroutine = UpdateRemainTime();
            StartCoroutine(updateCoroutine);
        }   // if
    }

    #region Implements GotchaSlotWidgetBase

    /// <summary>
    /// isFree is cleared before RefreshFreeGotcha, so the free state is set again only if the
    /// cooldown has really elapsed. The refresh may also overwrite the price that SetPrice just
    /// wrote.
    /// </summary>
    public override void Invalidate()
    {
        isFree = false;

        SetPrice();
        RefreshFreeGotcha();

        InfoWidget.gameObject.SetActive(false);

        Barrel.SetActive(true);

        var tween = Barrel.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.enabled = false;
        }

        ButtonOpen.SetActive(true);
        ButtonReopen.SetActive(false);

        Opened = false;

        _processing = false;

        MonsterDetailWidget.gameObject.SetActive(false);

        if (_appearance != null)
        {
            Destroy(_appearance.gameObject);
            _appearance = null;
        }

    }

    /// <summary>
    /// Polls once a second and stops as soon as the draw is free or no countdown applies. While
    /// opened or in achievement mode it keeps polling.
    /// </summary>
    IEnumerator UpdateRemainTime()
    {
        while(true)
        {
            if(RefreshFreeGotcha() == true)
            {
                yield break;
            }   // if

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Returns true when polling can stop. Example: with a delay of 600 and 200 elapsed since the
    /// last free draw, remain is 400, the draw stays paid and the label shows the formatted 400.
    /// Once elapsed reaches 600, remain hits 0 and the draw turns free. The delay is read from the
    /// free roulette's price field, in the same units as the server tick.
    /// </summary>
    public bool RefreshFreeGotcha()
    {
        if(timeReminder == null)
        {
            return true;
        }   // if

        if(GotchaScene.Instance.AchivementGotchaId != -1 || Opened == true)
        {
            timeReminder.SetActive(false);

            if(GotchaScene.Instance.AchivementGotchaId != -1)
            {
                LabelCost.text = Localizer.LT("code.gotchaslotwidget.cs.3");
            }   // if

            return false;
        }

        long current = TimeUtil.GetCurrentServerTick();
        long lastFreeCrystalGotchaTime = Session.Instance.teamInfo.lastFreeCrystalGotchaTime;
        int gotcha_delay_time = Core.BalanceManager.getMonsterParameter().freeCrystalRouletteInfo.price;

        // A delay of zero or less hides the countdown and stops polling without touching isFree.
        if(gotcha_delay_time <= 0)
        {
            timeReminder.SetActive(false);
            return true;
        }   // if

        timeReminder.SetActive(true);

        long delta = current - lastFreeCrystalGotchaTime;
        long remain = gotcha_delay_time - delta;

        if (remain <= 0)
        {
            SetFreeGotcha(true);
            return true;
        }
        else
        {
            SetFreeGotcha(false);
            timeReminderLabel.text = string.Format(Localizer.LT("code.gotchaslotwidget.cs.2"), TimeUtil.GetRemainTimeString(remain));
            return false;
        }   // if
    }

    /// <summary>
    /// Keeps isFree, the countdown visibility and the cost label in step with each other.
    /// </summary>
    void SetFreeGotcha(bool val)
    {
        isFree = val;
        timeReminder.SetActive(!val);

        if(val == true)
        {
            LabelCost.text = Localizer.LT("code.gotchaslotwidget.cs.3");
        }
        else
        {
            SetPrice();
        }   // if
    }

    void SetPrice()
    {
        // Shows the paid price with a leading minus sign and no group separators, so 500 becomes
        // -500.
        LabelCost.text = string.Format("-{0}", Core.BalanceManager.getMonsterParameter().crystalRangeRouletteInfo.price);
    }

    /// <summary>
    /// In achievement mode no slot may start while any slot is processing; otherwise only this
    /// slot's own flag blocks repeats. Invalidate clears _processing, so the flag is set only
    /// afterwards.
    /// </summary>
    private void Select()
    {
        if (GotchaScene.Instance.AchivementGotchaId != -1)
        {
            if (GotchaScene.Instance.AnyProcessingSlot() == true)
            {
                return;
            }
        }

        if (_processing)
        {
            return;
        }

        Invalidate();

        _processing = true;

        if (OnSelect != null)
        {
            OnSelect(this);
        }

        if (GotchaScene.Instance.AchivementGotchaId == -1)
        {
            // The type sent depends on isFree, so the free draw is requested only when
            // RefreshFreeGotcha has marked it available.
            int gotchaType = GetSendGotchaType();

            GameClient.Instance.GotchaMonster(gotchaType, (responseType, response) =>
            {
                _processing = false;

                if (responseType == ResponseType.OK)
                {
                    Opened = true;

                    // refresh common info
                    int newCrystal = (int)response["newCrystal"];
                    int newHonorPoint = (int)response["newHonorPoint"];
                    long newLastFreeHonorGotchaTime = (long)response["newLastFreeHonorGotchaTime"];
                    // The new free timestamps from the server are what RefreshFreeGotcha uses to
                    // compute the next cooldown.
                    long newLastFreeCrystalGotchaTime = (long)response["newLastFreeCrystalGotchaTime"];

                    Session.Instance.teamInfo.crystal = newCrystal;
                    Session.Instance.teamInfo.honorPoint = newHonorPoint;
                    Session.Instance.teamInfo.lastFreeHonorGotchaTime = newLastFreeHonorGotchaTime;
                    Session.Instance.teamInfo.lastFreeCrystalGotchaTime = newLastFreeCrystalGotchaTime;

                    InfoBar.Refresh();

                    string monsterJson = response["monster"].ToJson(false, true);
                    Core.MonsterInfo monsterInfo = Serialize.deserializeFromJson<Core.MonsterInfo>(monsterJson);
                    monsterInfo.applyAndCalcAll(Core.MonsterInfoApplyAndCalcType.All);
                    _monsterInfo = monsterInfo;
                    _monsterInfo.isNew = true;

                    Session.Instance.teamInfo.addMonster(monsterInfo, true);

                    StartCoroutine(ProcessGotcha());

                    Core.Reward.RewardInfo rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
                    if (rewardInfo != null)
                    {
                        Session.Instance.applyBattleReward(rewardInfo);
                    }

                    // Opened is already set, so this refresh hides the countdown and leaves the
                    // paid price on the label.
                    SetPrice();
                    RefreshFreeGotcha();

                    return true;
                }

                return false;
            }
            );    // request
        }
        else
        {
            // Achievement path: no gotcha request is sent. The completion callback takes the
            // monster it granted to be the last entry in the team's monster list.
            int achievementId = GotchaScene.Instance.AchivementGotchaId;
            Core.AchievementSchema info = Session.Instance.teamInfo.findAchievement(achievementId);

            AchievementListWidget.DoCompleteAchievement(this, achievementId, false, () =>
            {
                Core.MonsterInfo monsterInfo = Session.Instance.teamInfo.monsters[Session.Instance.teamInfo.monsters.Count - 1];
                _monsterInfo = monsterInfo;
                _monsterInfo.isNew = true;

                info.result = -99;

                Opened = true;

                StartCoroutine(ProcessGotcha());

                SetPrice();
                RefreshFreeGotcha();
            });    // request
        }   // if
    }

    private int GetSendGotchaType()
    {
        if (isFree == true)
        {
            return 6;
        }
        return 1;
    }

    /// <summary>
    /// Shakes the barrel for 1.5 s under a blocker, reveals the monster and swaps the open button
    /// for reopen. It then plays the grade sound and lifts the blocker before announcing grade 3
    /// and above and firing OnOpen.
    /// </summary>
    private IEnumerator ProcessGotcha()
    {
        UIBlocker.Block();

        SoundPlayer.Instance.FadeMusic(0.2f, 1);
        UISoundPack.Instance.PlaySound(UISoundType.RecruitStart);

        StartCoroutine(ShakeBarrel(1.5f));

        yield return new WaitForSeconds(1.5f);

        SpawnMonster();

        // 다 사용했으니 다시 여닫을 수 없도록
        ButtonOpen.SetActive(false);
        ButtonReopen.SetActive(true);

        GotchaScene.PlayGotchaSound(_monsterInfo.grade);
        SoundPlayer.Instance.FadeMusic(SoundPlayer.Instance.MusicVolume, 2);

        UIBlocker.Unblock();

        // Gotcha 4성 이상
        if (_monsterInfo.grade >= 3)
        {
            ChatClient.Instance.Brag(string.Format(Localizer.LT("code.gotchaslotwidget.cs.1"),
                Session.Instance.teamInfo._id, _monsterInfo.grade + 1, MonsterDescTool.getName(_monsterInfo)));
        }

        if (OnOpen != null)
        {
            OnOpen();
        }
    }

    /// <param name="duration">전체 duration</param>
    private IEnumerator ShakeBarrel(float duration)
    {
        // Pulses the barrel toward 0.9 scale every 0.05 s in ping-pong. The saved scale is
        // restored after duration, while the tween stays enabled until Invalidate disables it.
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
    /// Replaces the barrel with the drawn model and restarts the break effect. The detail widget is
    /// filled but left hidden until ToggleMonsterDetailInfo shows it.
    /// </summary>
    private void SpawnMonster()
    {
        Barrel.SetActive(false);

        // 최대한 즉시 발동하기 위해 무조건 한번 끈다
        BarrelDestroyEffect.SetActive(false);
        BarrelDestroyEffect.SetActive(true);

        InfoWidget.gameObject.SetActive(true);
        InfoWidget.Set(_monsterInfo, false);

        MonsterDetailWidget.gameObject.SetActive(false);
        MonsterDetailWidget.Set(_monsterInfo);

        if (_appearance != null)
        {
            Destroy(_appearance.gameObject);
            _appearance = null;
        }

        // @important setParent() 를 지원하지 않는다
        _appearance = Appearance.Create(_monsterInfo);
        // Parent cleared so the model sits in world space at the barrel, turned 170 degrees about
        // Y at 1.5 times its created scale.
        _appearance.transform.parent = null;
        _appearance.transform.position = Barrel.transform.position;
        _appearance.transform.rotation = Quaternion.Euler(0, 170, 0);
        _appearance.transform.localScale *= 1.5f;
        _appearance.ChangeAnimationState(AnimationStateType.Win, true);

        // Starting at 2, the victory sound plays on three Win starts (2 to 1, 1 to 0, 0 to -1) and
        // is skipped after that.
        int playCount = 2;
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

        UISoundPack.Instance.PlaySound(UISoundType.BarrelBreak, true, 1);
        MonsterSoundPack.Instance.PlayVoice(_appearance.RaceType, 1.5f, true);
    }

    #endregion

    /// <summary>
    /// Shows or hides the detail panel that SpawnMonster prepared.
    /// </summary>
    private void ToggleMonsterDetailInfo()
    {
        MonsterDetailWidget.gameObject.SetActive(!MonsterDetailWidget.gameObject.activeSelf);
    }
}
