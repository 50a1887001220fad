/*
 * Plays a short, timed pop-up over a monster that announces a raised level cap or a level gain.
 * Each public Show method lazily caches the child tweeners, resets them, stops any running
 * sequence and re-activates the object, then starts a coroutine that swaps the shared type/value
 * labels with fade-outs and fade-ins between them. Fade tweeners created during a run are tracked
 * in a list, and the next run destroys them before starting. The level-gain path also counts
 * battle power up and then reveals six attribute rows one after another, while the caller's
 * callback fires as soon as the main sequence ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core;

public class IncMaxLevelWidget : MonoBehaviour
{
    public delegate void Callback();

    public UILabel LabelType;
    public UILabel LabelValue;
    public ModelViewer MonsterViewer;
    public CountingWidget BattlePowerCountingWidget;

    /// <summary>
    /// Row roots for the six attribute lines, indexed in step with attributValues; ShowIncLevel
    /// hides all of them and SetText(int) shows one at a time.
    /// </summary>
    public GameObject[] attributGos;
    /// <summary>
    /// 攻击，生命，物防，智力，速度，闪避
    /// </summary>
    public UILabel[] attributValues;

    private bool _init;
    /// <summary>
    /// Every UITweener under this object, inactive ones included, cached once by Init and reset at
    /// the start of each Show call.
    /// </summary>
    private UITweener[] _tweeners;
    /// <summary>
    /// Alpha tweeners added by FadeIn/FadeOut during a run; the next run disables and destroys them
    /// before it begins.
    /// </summary>
    private List<UITweener> _instantTweeners = new List<UITweener>();

    /// <summary>
    /// Used for every fade and added to the pause between fade-out and the next text: with 0.2 the
    /// gap is 0.3 seconds.
    /// </summary>
    public float FadeDuration = 0.2f;

    /// <summary>
    /// Runs only once per instance, so later calls keep using the same tweener array.
    /// </summary>
    void Init()
    {
        if (_init)
            return;

        _init = true;
        _tweeners = GetComponentsInChildren<UITweener>(true);
    }

    public void ShowIncMaxLevel(MonsterInfo monsterInfo, int incAmount, Callback callback)
    {
        Init();

        // Re-enables and rewinds every cached tweener so a repeated call starts from the same
        // visual state.
        Array.ForEach(_tweeners, (tween) =>
        {
            tween.gameObject.SetActive(true);
            tween.Reset();
            tween.enabled = true;
        });

        // Ends any sequence still running, including an attribute reveal, so two timelines never
        // write to the same labels.
        StopAllCoroutines();

        // Turning the object off before on makes Unity run its disable and enable handlers again
        // when the widget is already showing.
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
        gameObject.SetActive(true);

        StartCoroutine(AdvanceIncMaxLevel(monsterInfo, incAmount, callback));
    }

    /// <summary>
    /// Timeline with the default FadeDuration of 0.2: gain text for 1 s, fade out, 0.3 s gap, new
    /// max level fades in and stays 1 s, then fade-out starts and the callback runs right away,
    /// about 2.3 s after the start.
    /// </summary>
    IEnumerator AdvanceIncMaxLevel(MonsterInfo info, int incAmount, Callback callback)
    {
        // Fade tweeners left by a previous run are removed first, so they cannot keep changing the
        // labels' alpha during this run.
        _instantTweeners.ForEach((tween)=> 
                                 {
            tween.enabled = false;
            Destroy(tween);
        });
        _instantTweeners.Clear();

        MonsterViewer.PlayAnimation(AnimationStateType.Win, true);
        SetText(UIUtil.HexToColor("abd102"), Localizer.LT("code.incmaxlevelwidget.cs.1"), string.Format("+{0}", incAmount));

        yield return new WaitForSeconds(1.0f);

        FadeOut(FadeDuration);

        yield return new WaitForSeconds(FadeDuration + 0.1f);

        SetText(UIUtil.HexToColor("00b5ff", 0.0f), Localizer.LT("code.incmaxlevelwidget.cs.2") , info.maxLevel.ToString());
        FadeIn(FadeDuration);

        MonsterViewer.PlayAnimation(AnimationStateType.Idle, true);

        yield return new WaitForSeconds(1.0f);

        FadeOut(FadeDuration);

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Unlike ShowIncMaxLevel, this also hides every attribute row first, so rows from a previous
    /// run do not stay on screen before ShowIncAttr reveals them again.
    /// </summary>
    public void ShowIncLevel(MonsterInfo monsterInfo, int incAmount, int curBattlePower, int incBattlePower, int incPower, int incMaxhp, int incDefense, int incIntelligence, int incAgility, int incPerception, Callback callback = null)
    {
        Init();
        Array.ForEach(_tweeners, (tween) =>
                      {
            tween.gameObject.SetActive(true);
            tween.Reset();
            tween.enabled = true;
        });
        StopAllCoroutines();

        if (gameObject.activeSelf)
            gameObject.SetActive(false);
        gameObject.SetActive(true);

        for (int i = 0; i < attributGos.Length; ++i)
        {
            attributGos[i].SetActive(false);
        }
        StartCoroutine(AdvanceIncLevel(monsterInfo, incAmount, curBattlePower, incBattlePower, incPower, incMaxhp, incDefense, incIntelligence, incAgility, incPerception, callback));
    }

    /// <summary>
    /// Follows the same timing as AdvanceIncMaxLevel, but the second text is the battle power gain,
    /// and the attribute reveal is started at the end. Because it runs as its own coroutine, the
    /// callback fires without waiting for the rows.
    /// </summary>
    IEnumerator AdvanceIncLevel(MonsterInfo info, int incAmount, int curBattlePower, int incBattlePower, int incPower, int incMaxhp, int incDefense, int incIntelligence, int incAgility, int incPerception, Callback callback)
    {
        _instantTweeners.ForEach((tween) =>
                                 {
            tween.enabled = false;
            Destroy(tween);
        });
        _instantTweeners.Clear();

        MonsterViewer.PlayAnimation(AnimationStateType.Win, true);
        SetText(UIUtil.HexToColor("abd102"), Localizer.LT("code.incmaxlevelwidget.cs.3"), string.Format("+{0}", incAmount));

        yield return new WaitForSeconds(1.0f);

        FadeOut(FadeDuration);

        yield return new WaitForSeconds(FadeDuration + 0.1f);

        SetText(UIUtil.HexToColor(ColorPack.GoodResultColorHex, 0.0f), Localizer.LT("code.incmaxlevelwidget.cs.4"), string.Format("+{0}", incBattlePower));
        FadeIn(FadeDuration);

        // Counts the battle power figure from the old value to the new one with a duration
        // argument of 0.6; for example, 1200 with a gain of 150 counts up to 1350.
        BattlePowerCountingWidget.BeginCounting(curBattlePower, curBattlePower + incBattlePower, 0.6f);

        MonsterViewer.PlayAnimation(AnimationStateType.Idle, true);

        yield return new WaitForSeconds(1.0f);

        FadeOut(FadeDuration);

        StartCoroutine(ShowIncAttr(incPower, incMaxhp, incDefense, incIntelligence, incAgility, incPerception));

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Fills rows 0 to 5 in the fixed order attack, max HP, defense, intelligence, agility and
    /// perception, 0.2 s apart, about 1.2 s in total. attributValues and attributGos need at least
    /// six entries each.
    /// </summary>
    IEnumerator ShowIncAttr(int incPower, int incMaxhp, int incDefense, int incIntelligence, int incAgility, int incPerception)
    {
        //攻击力
        SetText(UIUtil.HexToColor("00ff00", 1.0f), 0, string.Format("{0}+{1}", Localizer.LT("roleattribute1"), incPower));
        yield return new WaitForSeconds(0.2f);

        // 生命值
        SetText(UIUtil.HexToColor("00ff00", 1.0f), 1, string.Format("{0}+{1}", Localizer.LT("roleattribute4"), incMaxhp));
        yield return new WaitForSeconds(0.2f);

        // 防御
        SetText(UIUtil.HexToColor("00ff00", 1.0f), 2, string.Format("{0}+{1}", Localizer.LT("roleattribute2"), incDefense));
        yield return new WaitForSeconds(0.2f);

        // 智力
        SetText(UIUtil.HexToColor("00ff00", 1.0f), 3, string.Format("{0}+{1}", Localizer.LT("roleattribute3"), incIntelligence));
        yield return new WaitForSeconds(0.2f);

        // 速度
        SetText(UIUtil.HexToColor("00ff00", 1.0f), 4, string.Format("{0}+{1}", Localizer.LT("roleattribute5"), incAgility));
        yield return new WaitForSeconds(0.2f);

        // 命中
        SetText(UIUtil.HexToColor("00ff00", 1.0f), 5, string.Format("{0}+{1}", Localizer.LT("roleattribute6"), incPerception));
        yield return new WaitForSeconds(0.2f);


    }

    /// <summary>
    /// Shared by both sequences: the type and value labels always get the same color.
    /// </summary>
    void SetText(Color color, string type, string value)
    {
        LabelType.text = type;
        LabelValue.text = value;

        LabelType.color = color;
        LabelValue.color = color;
    }

    /// <summary>
    /// Writes one attribute row and makes its root visible; index must be within both arrays.
    /// </summary>
    void SetText(Color color, int index, string value)
    {
        attributValues[index].text = value;
        attributValues[index].color = color;
        attributGos[index].SetActive(true);
    }

    /// <summary>
    /// Both labels get matching alpha tweens, and the returned tweeners are recorded so the next
    /// run can destroy them.
    /// </summary>
    void FadeIn(float duration)
    {
        TweenAlpha tweenType = TweenAlpha.Begin(LabelType.gameObject, duration, 1.0f, 0.0f, 0);
        TweenAlpha tweenValue = TweenAlpha.Begin(LabelValue.gameObject, duration, 1.0f, 0.0f, 0);

        AddToInstanceList(tweenType);
        AddToInstanceList(tweenValue);
    }

    /// <summary>
    /// Passes the same values as FadeIn, mirrored, and records the tweeners the same way.
    /// </summary>
    void FadeOut(float duration)
    {
        TweenAlpha tweenType = TweenAlpha.Begin(LabelType.gameObject, duration, 0.0f, 1.0f, 1);
        TweenAlpha tweenValue = TweenAlpha.Begin(LabelValue.gameObject, duration, 0.0f, 1.0f, 1);

        AddToInstanceList(tweenType);
        AddToInstanceList(tweenValue);
    }

    /// <summary>
    /// Compares by reference: a tweener that Begin hands back and that is already listed is not
    /// added again, so the cleanup loop destroys each one only once.
    /// </summary>
    void AddToInstanceList(UITweener tweener)
    {
        foreach (UITweener tween in _instantTweeners)
        {
            if (tween == tweener)
                return;
        }

        _instantTweeners.Add(tweener);
    }
}
