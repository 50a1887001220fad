/*
 * Shows the strengthen screen for the training center's selected main monster and sends the
 * request that strengthens it by consuming other monsters. Enabling the widget reads the selected
 * monster from the shared scene params, writes it back (or clears it), refreshes the overview and
 * switches the state and button objects. AutoStrengthen is a coroutine that blocks the UI,
 * snapshots the monster's stats, calls the server and polls a flag until the response handler has
 * run. On success it updates gold, the team list and experience, and on a level-up it feeds the
 * stat differences into IncMaxLevelWidget.ShowIncLevel once the experience gauge finishes. A small
 * experience-gauge widget class sits in the same file.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core;

public class MonsterStrengthenWidget2 : TrainingCenterMenuContextBase
{
    public MonsterOverviewWidget MonsterInfo;
    public GameObject StateOk;
    public GameObject StateMaxLevel;
    public GameObject ButtonAction;
    public GameObject ButtonNoAction;

    MonsterInfo _monsterInfo;

    /// <summary>
    /// Searches the scene each time it is read, so the result is null when no such widget exists.
    /// </summary>
    public static MonsterStrengthenWidget2 Instance
    {
        get { return FindObjectOfType(typeof(MonsterStrengthenWidget2)) as MonsterStrengthenWidget2; }
    }

    void OnEnable()
    {
        Invalidate();
    }

    /// <summary>
    /// Re-reading the selection here means returning from the monster selection scene shows the
    /// newly chosen monster when OnEnable runs.
    /// </summary>
    public override void Invalidate()
    {
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        MonsterInfo info = param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
        OnSelectMonster(info);
    }

    public void SelectMainMonster()
    {
        // Reuses the shared param instance but clears any Filter left by an earlier selection
        // before loading the selection scene.
        SelectTrainingMonsterSceneParams param = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
        param.SelectType = SelectTrainingMonsterType.MainMonster;
        param.Filter = null;
        SceneLoader.Instance.Load(SceneType.SelectTrainingMonster);
    }

    void SelectOfferingMonster()
    {
        // A fresh param object is created here, unlike SelectMainMonster, and it carries the main
        // monster so the selection scene knows what is being strengthened.
        MercSelectSceneParam param = SceneParam.NewInstance<MercSelectSceneParam>();
        param.selectType = MercSelectSceneParam.SelectType.OldStrengthen;
        param.mainMonster = _monsterInfo;
        SceneLoader.Instance.Load(SceneType.MercSelect);
    }

    /// <summary>
    /// Three exclusive states: no monster, monster at or above its level cap (for example 40 of
    /// 40), or able to strengthen, and only that last state shows the action button.
    /// </summary>
    void InvalidateState()
    {
        if (_monsterInfo == null)
        {
            StateOk.SetActive(false);
            StateMaxLevel.SetActive(false);
            ButtonAction.SetActive(false);
            ButtonNoAction.SetActive(true);
        }
        else if (_monsterInfo.level >= _monsterInfo.maxLevel)
        {
            StateOk.SetActive(false);
            StateMaxLevel.SetActive(true);
            ButtonAction.SetActive(false);
            ButtonNoAction.SetActive(true);
        }
        else
        {
            StateOk.SetActive(true);
            StateMaxLevel.SetActive(false);
            ButtonAction.SetActive(true);
            ButtonNoAction.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the scene params in step with the widget: a null info also clears the main-monster
    /// selection.
    /// </summary>
    void OnSelectMonster(MonsterInfo info)
    {
        _monsterInfo = info;
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        if (_monsterInfo != null)
        {
            param.SelectMonster(SelectTrainingMonsterType.MainMonster, _monsterInfo);
        }
        else
        {
            param.UnselectMonster(SelectTrainingMonsterType.MainMonster);
        }
        MonsterInfo.Set(_monsterInfo);
        InvalidateState();
    }

    void BuildAutoStrengthenStepMsg(GameObject prog, int curStep, int maxStep)
    {
        string msg = string.Format(Localizer.LT("code.monsterstrengthenwidget.cs.8"));
        ProgressWindow.SetMessage(prog, msg);
    }

    /// <summary>
    /// The caller must have a selected monster, since _monsterInfo is read right away. Every costs
    /// entry supplies its _id as an offering ID for the request.
    /// </summary>
    public IEnumerator AutoStrengthen(List<MonsterInfo> costs)
    {
        UIBlocker.Block();

        bool waiting = true;
        GameObject prog = ProgressWindow.ShowExclusive(string.Empty);

        // Old values are captured before the request, so the level-up branch can compute gains
        // against them later.
        int oldLevel = _monsterInfo.level;
        int newLevel = oldLevel;
        int newExp = _monsterInfo.exp;
        int incExp = 0;
        int oldBattlePower = _monsterInfo.getBattlePower();
        int oldBattleValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "power");
        int oldMaxHpValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "maxhp");
        int oldDefenseValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "defense");
        int oldIntelligenceValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "intelligence");
        int oldAgilityValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "agility");
        int oldPerceptionValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "perception");

        List<string> offeringIDs = new List<string>();
        for (int i = 0; i < costs.Count; ++i)
            offeringIDs.Add(costs[i]._id);

        // The handler clears the waiting flag first, so the polling loop below ends on failure as
        // well as on success.
        GameClient.Instance.StrengthenMonsterWithMonster(_monsterInfo._id, offeringIDs, (responseType, response) =>
        {
            waiting = false;

            if (responseType == ResponseType.OK)
            {
                // 골드 차감.
                int newGold = (int)response["newGold"];
                Session.Instance.teamInfo.gold = newGold;

                // Offered monsters are consumed, so they are removed from the local team list by
                // the same IDs that were sent.
                for (int i = 0; i < offeringIDs.Count; ++i)
                {
                    Session.Instance.teamInfo.removeMonster(offeringIDs[i]);
                }
                TrainingCenterScene.Instance.TeamIterator.Seek(_monsterInfo);

                // 몬스터 증강
                newLevel = (int)response["newLevel"];
                newExp = (int)response["newExp"];

                // 획득한 경험치.
                incExp += (int)response["incExp"];

                Core.Reward.RewardInfo info = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson()) : null;
                if (info != null)
                {
                    Session.Instance.applyBattleReward(info);
                }
                InfoBar.Refresh();

                // A level-up is judged only by the level in the response; for example, old 5 and
                // new 7 later give ShowIncLevel a gain of 2.
                bool up = oldLevel < newLevel;
                if (up)
                {
                    int newBattlePower = _monsterInfo.getBattlePower();
                    // Each gain is the value now minus the snapshot; for example, a battle power
                    // of 980 before and 1040 now gives 60.
                    int incBattlePower = newBattlePower - oldBattlePower;
                    int newBattleValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "power");
                    int newMaxHpValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "maxhp");
                    int newDefenseValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "defense");
                    int newIntelligenceValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "intelligence");
                    int newAgilityValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "agility");
                    int newPerceptionValue = (int)MonsterDescTool.GetProperty(_monsterInfo, "perception");

                    // The celebration, music ducking and state refresh run only after the
                    // experience gauge reports completion through the first delegate.
                    MonsterInfo.MonsterInfoWidget.StartIncExp(incExp,
                        delegate()
                        {
                            UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
                            // Lowers the music volume rate to 0.1 for the length of the success
                            // sound.
                            SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));

                            TrainingCenterScene.Instance.IncMaxLevelWidget.ShowIncLevel(
                                            _monsterInfo,
                                            newLevel - oldLevel,
                                            oldBattlePower,
                                            incBattlePower,
                                            newBattleValue - oldBattleValue,
                                            newMaxHpValue - oldMaxHpValue,
                                            newDefenseValue - oldDefenseValue,
                                            newIntelligenceValue - oldIntelligenceValue,
                                            newAgilityValue - oldAgilityValue,
                                            newPerceptionValue - oldPerceptionValue,
                                            null);

                            InvalidateState();

                            // 승급하면 전투력 갱신
                            TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);
                        },
                        delegate()
                        {

                        });
                }
                else
                {
                    UISoundPack.Instance.PlaySound(UISoundType.Remodel);

                    // Without a level-up, only the stored experience is updated before the gauge
                    // animates.
                    _monsterInfo.exp = newExp;
                    MonsterInfo.MonsterInfoWidget.StartIncExp(incExp,
                        delegate()
                        {

                        },
                        delegate()
                        {

                        });
                }
                return true;
            }
            {
                // Reached for any non-OK response.
                return false;
            }
        });

        // Polls once per frame until the response handler has run, then closes the progress window
        // and lifts the UI block.
        while (waiting)
        {
            yield return null;
        }

        ProgressWindow.HideExclusive(prog);

        UIBlocker.Unblock();
    }
}

public class StrengthenFailExpWidget : MonoBehaviour
{
    /// <summary>
    /// Gauge that shows experience as a percentage.
    /// </summary>
    public UISlider ExpGauge;
    public UILabel LabelExp;

    /// <summary>
    /// exp is taken as a percentage: 45 sets the slider to 0.45 and the label to "45", with the
    /// fraction dropped.
    /// </summary>
    public void Set(float exp)
    {
        ExpGauge.sliderValue = 0;
        ExpGauge.sliderValue = 1;
        ExpGauge.sliderValue = exp / 100;

        LabelExp.text = string.Format("{0}", (int)exp);
    }
}
