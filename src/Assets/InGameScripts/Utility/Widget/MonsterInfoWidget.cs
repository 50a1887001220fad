/*
 * Shows a monster's details on optional UI parts: level and name labels, grade, experience bar,
 * role and battle type, portrait, attribute icons, battle power, cost, max HP, 3D model and status
 * marks. It can also animate an experience gain. Three setters fill the same cached fields (race
 * info, level, max level, exp, grade): from an owned MonsterInfo, from a race type and level, or
 * as an evolution preview. Each setter then calls Invalidate with renew set to true. Invalidate,
 * InvalidateLevelName and InvalidateExp read only those cached fields, so they can be called again
 * at any time to redraw. StartIncExp runs a coroutine that animates the bar, raises the cached
 * level and calls back on level up and at the end.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using Core;

public class MonsterInfoWidget : MonoBehaviour {
    public enum WidgetType {
        Default,
        Collection
    }
    public WidgetType Type = WidgetType.Default;

    // 기본정보
    public UILabel labelLevel;
    /// <summary>
    /// When true, the level label leaves out the "LV." prefix.
    /// </summary>
    public bool showOnlyLevelNumber = false;
    public UILabel labelName;
    public UILabel labelNameRemodelLevel;
    public UILabel labelLevelName;
    /// <summary>
    /// When true, the level label leaves out the "/max" part.
    /// </summary>
    public bool dontShowMaxLevel = false;
    public GameObject grade;
    public UISlider sliderExp;
    public UILabel labelExp;
    public UILabel labelRole;
    public UILabel labelBattleType;
    public MonsterPortraitWidget portrait;
    public MonsterAttrTypeInfoWidget attrWidget;
    public UILabel labelBattlePower;
    public UILabel labelCost;
    public UILabel labelMaxHealth;
    public ModelViewer modelViewer;
    public GameObject lockMark;
    public GameObject teamLeaderMark;   //주인공마크
    public GameObject entryMark;        //출전마크
    public GameObject newMark;          //NewMonster
    public UIGrid markGrid;
    public PromotionGrade promotionGrade;   //승급보너스

    /// <summary>
    /// Null when the widget shows a race without an owned monster (the race-type setters). Parts
    /// that need owned data then show fallbacks such as "??", "+?" or hidden marks.
    /// </summary>
    MonsterInfo _monsterInfo;
    /// <summary>
    /// Passed on to grade drawing; when true, the promotion grade is hidden.
    /// </summary>
    bool _useHazardLevel;
    MonsterRaceInfo _raceInfo;
    int _level;
    int _maxLevel;
    int _strengthenLevel;
    int _curExp;
    int _grade;
    /// <summary>
    /// Written only by SetAsEvolutionResult and shown as "value+?" whenever there is no
    /// MonsterInfo.
    /// </summary>
    int _evoBattlePower;

    /// <summary>
    /// Reused across calls; InvalidateLevelName empties it by setting Length to 0 before each
    /// build.
    /// </summary>
    StringBuilder _builder = new StringBuilder(32);

    public void Set(MonsterInfo monsterInfo, bool useHazardLevel = false)
    {
        _monsterInfo = monsterInfo;
        _useHazardLevel = useHazardLevel;

        if (_monsterInfo != null)
        {
            _raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(_monsterInfo.raceType);
            _level = _monsterInfo.level;
            _maxLevel = _monsterInfo.maxLevel;
            _strengthenLevel = _monsterInfo.strengthenLevel;
            _curExp = _monsterInfo.exp;
            _grade = _monsterInfo.grade;
        }
        else
        {
            // With no info every cached number is reset and race info is null, so Invalidate(true)
            // hides the whole widget.
            _raceInfo = null;
            _level = 1;
            _maxLevel = 0;
            _strengthenLevel = 0;
            _curExp = 0;
            _grade = 0;
        }

        Invalidate(true);
    }

    public void Set(int raceType, int level, int grade = -1)
    {
        _monsterInfo = null;
        _useHazardLevel = false;
        _raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
        _level = level;
        _strengthenLevel = 0;
        _curExp = 0;
        // A grade of -1 means "take it from the race info", which reads _raceInfo directly, so the
        // race type has to exist in the balance data.
        _grade = grade == -1 ? _raceInfo.grade : grade;
        // Without an owned monster, max level is derived from the grade.
        _maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(_grade);

        Invalidate(true);
    }

    /// <summary>
    /// Evolution preview: level 1, no exp, the given grade, and battle power shown as the given
    /// base followed by "+?".
    /// </summary>
    public void SetAsEvolutionResult(int raceType, int grade, int evoBattlePower)
    {
        _monsterInfo = null;
        _useHazardLevel = false;
        _raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
        _level = 1;
        _strengthenLevel = 0;
        _curExp = 0;
        _grade = grade;
        _evoBattlePower = evoBattlePower;
        _maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(_grade);

        Invalidate(true);
    }

    /// <summary>
    /// With renew true, this also sets the widget's visibility and reloads the 3D model; with
    /// false, it only redraws labels, icons and marks from the cache.
    /// </summary>
    public void Invalidate(bool renew = false)
    {
        if (renew)
        {
            // With nothing to show, the widget is hidden and its model released; no other part is
            // touched.
            if (_monsterInfo == null && _raceInfo == null)
            {
                this.gameObject.SetActive(false);
                if (modelViewer != null)
                {
                    modelViewer.Cleanup();
                }
                return;
            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }

        InvalidateLevelName();

        if (grade != null)
        {
            if (_monsterInfo != null)
            {	
                MonsterDescTool.SetGrade(_monsterInfo, grade, _useHazardLevel);
            }
            else
            {	
                MonsterDescTool.SetGrade(_grade, grade);
            }
        }

        InvalidateExp();

        if (labelRole != null)
        {
            // Offering races hide the role label; their battle type label shows the role text
            // instead (below).
            if (MonsterRaceTypeUtil.IsOfferingMob(_raceInfo.type))
            {
                labelRole.gameObject.SetActive(false);
            }
            else
            {
                labelRole.gameObject.SetActive(true);
                labelRole.text = MonsterDescTool.getLocallizeRoleType(_raceInfo.type, _raceInfo.roleType);
            }
        }

        if (labelBattleType != null)
        {
            if (MonsterRaceTypeUtil.IsOfferingMob(_raceInfo.type))
            {
                //제물 몬스터인경우 BattleType은 Role과 동일하게
                labelBattleType.text = MonsterDescTool.getLocallizeRoleType(_raceInfo.type, _raceInfo.roleType);
            }
            else
            {
                labelBattleType.text = MonsterDescTool.BuildBattleTypeName(_raceInfo.battleType);
            }
        }

        if (portrait != null)
        {
            portrait.Set(_raceInfo.type, _raceInfo.roleType);
        }

        if (attrWidget != null)
        {
            attrWidget.Set(_raceInfo.type, _raceInfo.roleType);
        }

        if (labelBattlePower != null)
        {
            if (_monsterInfo != null)
            {
                labelBattlePower.text = _monsterInfo.getBattlePower().ToString();
            }
            else
            {
                // For example, an evolution preview with a base of 1200 shows "1200+?".
                labelBattlePower.text = string.Format("{0}+?", _evoBattlePower);
            }
        }

        if (labelCost != null)
        {
            // Cost depends only on grade and race type, so it is shown for races without an owned
            // monster too.
            labelCost.text = BalanceManager.getMonsterParameter().getCost(_grade, _raceInfo.type).ToString();
        }

        if (labelMaxHealth != null)
        {
            if (_monsterInfo != null)
            {
                int hp = _monsterInfo.getMaxHp();

                //전투 준비 씬출때만 전투준비 스킬의 영향을 HP에 반영 시켜준다.
                //이렇게 안하고 GetHP안에서 Session으로 TeamTacticsInfo 정보를 받을수도 있는데
                //GetHP의 영향을 주는곳이 너무 많아서 의도하지 않은 UI등의 표시 문제가 있을수 있다.
                if (SceneLoader.Instance.CurrentSceneType == SceneType.Tactics)
                {
                    var teamTacticsInfo = TacticsScene.Instance.formationGrid.teamTacticsInfo;
                    int bonusRate = FormationGridIcon.GetIncMaxHpRateOfTactics(teamTacticsInfo);
                    // Integer math: max HP 1000 with a 15 percent tactics bonus gives 1000 + 15000
                    // / 100 = 1150. Any fraction is truncated.
                    hp += (hp * bonusRate) / 100;
                }

                labelMaxHealth.text = hp.ToString();
            }
            else
            {
                // No max HP is computed without an owned monster.
                labelMaxHealth.text = "??";
            }
        }

        // The model loads only on renew, so a plain Invalidate() keeps the current model.
        if (renew && modelViewer != null)
        {
            modelViewer.LoadByRaceType(_raceInfo.type, _grade);
        }

        if (lockMark != null)
        {
            if (_monsterInfo != null)
            {
                lockMark.SetActive(_monsterInfo.isLocked);
            }
            else
            {
                lockMark.SetActive(false);
            }
        }

        if (teamLeaderMark != null)
        {
            if (_monsterInfo != null)
            {
                // The leader mark shows when this monster's id equals the avatar's monster uid in
                // the session team.
                if (Session.Instance.teamInfo.avatar.monsterUid == _monsterInfo._id)
                {
                    teamLeaderMark.SetActive(true);
                }
                else
                {
                    teamLeaderMark.SetActive(false);
                }
            }
            else
            {
                teamLeaderMark.SetActive(false);
            }
        }

        if (entryMark != null)
        {
            if (_monsterInfo != null)
            {
                // The entry mark reflects whether the session team has this monster id in its
                // tactics.
                entryMark.SetActive(Session.Instance.teamInfo.isInTactics(_monsterInfo._id));
            }
            else
            {
                entryMark.SetActive(false);
            }
        }

        if (newMark != null)
        {	
            if (_monsterInfo != null)
            {
                newMark.SetActive(_monsterInfo.isNew);	
            }
            else
            {	
                newMark.SetActive(false);	
            }
        }

        if (markGrid != null)
        {
            // Asks the grid to lay out again, since the marks above may have changed visibility.
            markGrid.repositionNow = true;
        }

        //승급보너스 표시
        if (promotionGrade != null)
        {
            // The promotion grade is shown only for an owned monster and not in hazard-level mode.
            if (_useHazardLevel == false && _monsterInfo != null)
            {
                promotionGrade.gameObject.SetActive(true);
                promotionGrade.Set(_monsterInfo.promotionGrade);
            }
            else
            {
                promotionGrade.gameObject.SetActive(false);	
            }
        }
    }

    /// <summary>
    /// An overrideLevel above -1 replaces the cached level in the level label only; the combined
    /// level and name label always uses _level.
    /// </summary>
    public void InvalidateLevelName(int overrideLevel = -1)
    {
        int level = _level;
        if (overrideLevel > -1)
        {
            level = overrideLevel;
        }

        //Level
        if (labelLevel != null)
        {
            _builder.Length = 0;

            if (showOnlyLevelNumber == false)
            {
                _builder.Append("LV.");
            }
            _builder.Append(level);

            if (dontShowMaxLevel == false)
            {
                int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(_grade);

                _builder.Append("/");
                // The max part uses the cached _maxLevel, e.g. level 12 with a max of 40 gives
                // "LV.12/40".
                _builder.Append(_maxLevel);
            }

            labelLevel.text = _builder.ToString();
        }

        //Name
        if (labelName != null)
        {
            labelName.text = MonsterDescTool.BuildNameWithStrengthenLevel(_raceInfo.type, _strengthenLevel);
        }

        //Level + Name
        if (labelLevelName != null)
        {
            labelLevelName.text = string.Format("{0} {1}",
                                                     string.Format("LV.{0}", _level),
                                                     MonsterDescTool.BuildNameWithStrengthenLevel(_raceInfo.type, _strengthenLevel));
        }

        //Name + Remodel Level
        if (labelNameRemodelLevel != null)
        {
            // Without an owned monster, the remodel level stays 0 and no suffix is added.
            int remodelLevel = 0;

            if (_monsterInfo != null)
            {
                remodelLevel = _monsterInfo.remodelLevel;
            }

            string name = MonsterDescTool.BuildRaceName(_raceInfo.type, false);

            if (remodelLevel > 0)
            {
                // Appends "+N" wrapped in an NGUI color tag, e.g. remodel level 3 adds " +3" in
                // that color.
                name += string.Format(" [00FF00]+{0}[-]", remodelLevel);
            }

            labelNameRemodelLevel.text = name;
        }
    }

    /// <summary>
    /// The overrides let a caller show a level or exp other than the cache without changing it. The
    /// max level comes from the owned info if there is one, else from the grade.
    /// </summary>
    public void InvalidateExp(int overrideLevel = -1, int overrideExp = -1)
    {
        int level = _level;
        if (overrideLevel > -1)
        {
            level = overrideLevel;
        }
        int exp = _curExp;
        if (overrideExp > -1)
        {
            exp = overrideExp;
        }

        if (labelExp != null || sliderExp != null)
        {
            int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(_grade);
            MonsterDescTool.SetExp(level, _monsterInfo != null ? _monsterInfo.maxLevel : maxLevel, exp, labelExp, sliderExp);
        }
    }

    /// <summary>
    /// Opens the monster info scene for the owned monster by passing its id through the scene
    /// params; does nothing when no MonsterInfo is set.
    /// </summary>
    void GoToMonsterInfo()
    {
        if (_monsterInfo != null)
        {
            var sceneParam = SceneParam.Instance<MonsterInfoSceneParams>();
            sceneParam.MonsterUid = _monsterInfo._id;
            SceneLoader.Instance.Load(SceneType.MonsterInfo);
        }
    }

    public delegate void StartIncCallback();

    /// <summary>
    /// Stops every coroutine on this component first, so only one exp animation runs at a time.
    /// Both callbacks are invoked without null checks.
    /// </summary>
    public void StartIncExp(int incExp, StartIncCallback onLevelUp, StartIncCallback onEnd)
    {
        StopIncExp();
        StartCoroutine(IncExp(incExp, onLevelUp, onEnd));
    }

    IEnumerator IncExp(int incExp, StartIncCallback onLevelUp, StartIncCallback onEnd)
    {
        // A zero or negative gain finishes at once with onEnd.
        if (incExp <= 0)
        {
            onEnd();
            yield break;
        }

        int maxExp = BalanceManager.getMonsterParameter().calcMaxExp(_level);
        int curExp = _curExp;

        // Ratios of the current level's exp need; the end ratio is clamped below to 1. Example:
        // max 100, current 40, gain 90 gives s 0.4 and e = clamp(1.3) = 1.
        float startRatio = (float)curExp / maxExp;
        float endRatio = (float)(curExp + incExp) / maxExp;

        float minDuration = 0.3f;
        float durationFactor = 1.0f;

        float s = startRatio;
        float e = Mathf.Clamp01(endRatio);
        int startExp = curExp;
        int endExp = curExp + incExp;

        // The duration is the ratio span, but at least 0.3 seconds: 0.6 seconds in the example.
        float dur = Mathf.Max(((e - s) * durationFactor), minDuration);
        float elapsed = 0f;

        UISoundPack.Instance.PlaySound(UISoundType.ResultHeroExp, true, (int)(dur / 0.1f), 0.1f);

        while (elapsed < dur)
        {
            elapsed += Time.deltaTime;
            if (elapsed > dur)
            {
                elapsed = dur;
            }

            // c is the bar ratio at this frame; the exp shown is c times maxExp, truncated to an
            // int.
            float c = Mathf.Lerp(s, e, elapsed / dur);

            MonsterDescTool.SetExp(_level, _maxLevel, (int)(c * maxExp), labelExp, sliderExp);

            yield return null;
        }

        // Level-up path, continuing the example: 40 + 90 = 130 >= 100, so onLevelUp runs once.
        // Then incExp becomes 90 + 40 = 130, and the loop leaves 30 at the next level with a
        // recomputed maxExp. onLevelUp fires once per pass even if the loop crosses several
        // levels.
        if (curExp + incExp >= maxExp)
        {
            onLevelUp();

            incExp += _curExp;
            _curExp = 0;

            while (incExp >= maxExp)
            {
                incExp -= maxExp;
                _level++;
                maxExp = BalanceManager.getMonsterParameter().calcMaxExp(_level);
            }

            // At max level the leftover exp is dropped and the animation ends with _curExp at 0.
            if (_level >= _maxLevel)
            {
                _level = _maxLevel;
                incExp = 0;
            }

            InvalidateLevelName();

            if (incExp > 0)
            {
                // The next pass starts from _curExp 0 with the leftover, so the bar refills from
                // empty on the new level.
                StartCoroutine(IncExp(incExp, onLevelUp, onEnd));
            }
            else
            {
                MonsterDescTool.SetExp(_level, _maxLevel, _curExp, labelExp, sliderExp);
                onEnd();
            }
        }
        else
        {
            // No level crossed: the cache keeps the new exp, so a later gain continues from it.
            _curExp += incExp;
            MonsterDescTool.SetExp(_level, _maxLevel, _curExp, labelExp, sliderExp);
            onEnd();
        }
    }

    void StopIncExp()
    {
        StopAllCoroutines();
    }

    public void SetPortraitColor(Color color)
    {
        if (portrait != null)
        {
            // Tints the portrait sprite of the child portrait widget, when one is wired.
            portrait.portrait.color = color;
        }
    }
}
