/*
 * Runs the colosseum lobby. On load it asks the server for the player's colosseum state, syncs the
 * clock, then either stays in a not-ready view or fetches opponents, building a local AI team for
 * any opponent without a name. Invalidate and InvalidateTimes set the labels, roots and buttons
 * from _info and the current server tick. A once-per-second coroutine keeps the times current and
 * asks for the state again when a reset time passes. StartBattle checks battle count, cooldown,
 * tactics 99 and the selection, then loads the AI team or the server team and goes to the battle
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColosseumScene : UnifiedSceneBase {
    private static ColosseumScene _instance = null;
    /// <summary>
    /// Finds the scene object on first access and caches it; the cache is not cleared here.
    /// </summary>
    public static ColosseumScene Instance { get { if(_instance == null) { _instance = (ColosseumScene)FindObjectOfType(typeof(ColosseumScene)); } return _instance; } }

    public UILabel labelNextColosseumResetTime;
    public UILabel labelRemainBattleCount;
    public UILabel labelMyBattlePower;
    public UILabel labelMyRank;
    public UILabel labelMyScore;
    public GameObject goMyGrade;

    public GameObject opponentsRoot;
    public GameObject noOpponentsRoot;
    public UILabel labelNextBattleTime;

    public GameObject btnBattle;
    public GameObject btnNoBattle;
    public GameObject btnRefresh;
    public GameObject btnNoRefresh;

    public ColosseumOpponentWidget[] opponentsWidget;

    /// <summary>
    /// Null until the first successful info response. InvalidateTimes checks for null, but
    /// Invalidate(false), the refresh timer and StartBattle read it directly.
    /// </summary>
    private ColosseumStateInfo _info;
    public ColosseumStateInfo Info { get { return _info; } }

    /// <summary>
    /// True while an opponent request is pending; the refresh timer reads it before a colosseum
    /// reset can trigger a new info request.
    /// </summary>
    private bool _isRefreshingOpponents = false;

    private System.Collections.Generic.List<ColosseumOpponentInfo> _opponents = new System.Collections.Generic.List<ColosseumOpponentInfo>();

    public override SceneType SceneType {
        get { return SceneType.Colosseum; }
    }

    protected override void OnPreLoad() {

    }

    /// <summary>
    /// The first Invalidate(true) shows the not-ready view before any server data exists;
    /// RefreshColosseumInfo replaces it once the response arrives.
    /// </summary>
    protected override void OnPostLoad() {
        Soundtrack.Resume();
        Invalidate(true);
        RefreshColosseumInfo();
    }

    protected override void OnClose() {
        foreach(ColosseumOpponentWidget widget in opponentsWidget) {
            if(widget.modelViewer != null) {
                widget.modelViewer.Cleanup();
            }
        }
    }

    private void RefreshColosseumInfo() {
        GameClient.Instance.GetColosseumInfo(delegate (ResponseType responseType, LitJson.JsonData response) {
            if(responseType == ResponseType.OK) {
                // The tick is synced before Invalidate runs, because InvalidateTimes compares
                // times in _info with the current server tick.
                long curTick = (long)response["curTick"];
                TimeManager.Instance.SyncTick(curTick);
                
                _info = Serialize.deserializeFromJson<ColosseumStateInfo>(response);

                GameEventManager.Instance.OnEnterScene(SceneType.Colosseum);
                // When a game event runs, the scene stays in the not-ready view and no opponents
                // are requested.
                bool anyEventTriggered = GameEventManager.Instance.CheckAndRun();

                if(!anyEventTriggered) {
                    var tactics = Session.Instance.teamInfo.getTactics(99);
                    // With no units in tactics 99, a notice sends the player to the tactics scene.
                    // Otherwise the ready view starts the refresh timer and opponents are
                    // requested.
                    if(tactics.personal.Count == 0) {
                        Invalidate(true);
                        NoticeWindow.Show(Localizer.LT("code.colosseumscene.cs.11"), delegate {
                            MoveToTactics();
                        }, NoticeWindow.NoticeType.Info);
                    } else {
                        Invalidate(false);
                        RefreshColosseumOpponents();
                    }
                } else {
                    Invalidate(true);
                }

                return true;
            }

            return false;
        });
    }

    private void RefreshColosseumOpponents() {
        // The callback clears this flag first, on success or failure alike.
        _isRefreshingOpponents = true;

        GameClient.Instance.FindColosseumOpponents(_info.curColosseumUid, delegate (ResponseType responseType, LitJson.JsonData data) {
            _isRefreshingOpponents = false;

            if(responseType == ResponseType.OK) {
                // Opponents fill opponentsWidget in list order, so the list may not be longer than
                // the array. Widgets past the list's count are left as they are here.
                _opponents = Serialize.deserializeListFromJson<ColosseumOpponentInfo>(data);
                
                for(int i = 0; i < _opponents.Count; i++) {
                    var opponentInfo = _opponents[i];

                    // An entry without a name gets a locally generated AI team from a random seed
                    // in 1..99999. The generator is given the session team with tactics 99 if it
                    // has members, else the main tactics; this assignment stays on the session
                    // team. The generated team is serialized and rebuilt as a MonsterTeamScheme
                    // using its first tactics. Name, power and avatar are then filled so the
                    // widget can show it and StartBattle can use aiTeam.
                    if(string.IsNullOrEmpty(opponentInfo.name)) {
                        int seed = UnityEngine.Random.Range(1, 100000);
                        var aiGenerator = new Core.TeamGenerator(seed);
                        var scheme = Session.Instance.teamInfo;
                        var tactics = scheme.getTactics(99);
                        if(tactics != null && tactics.personal.Count > 0) {
                            scheme.tactics = tactics;
                        } else {
                            scheme.tactics = scheme.getMainTactics();
                        }
                        MonsterTeamScheme aiScheme = MonsterTeamScheme.create(Serialize.serializeToJson(aiGenerator.generateAITeam("AI", scheme)));
                        aiScheme.tactics = aiScheme.tacticsList[0];
                        aiScheme.refresh();

                        opponentInfo.name = "AI";
                        opponentInfo.aiTeam = aiScheme;
                        opponentInfo.power = aiScheme.tactics.getBattlePower(aiScheme);
                        
                        // When no leader is found, the avatar keeps AvatarSchema's default values.
                        AvatarSchema avatar = new AvatarSchema();
                        Core.MonsterInfo leader = aiScheme.tactics.findLeader(aiScheme);
                        if(leader != null) {
                            avatar.monsterUid = leader._id;
                            avatar.raceType = leader.raceType;
                            avatar.grade = leader.grade;
                        }
                        opponentInfo.avatar = avatar;
                    }

                    opponentsWidget[i].gameObject.SetActive(true);
                    opponentsWidget[i].Set(opponentInfo);
                }

                // All checkboxes are cleared after filling, so the player has to pick an opponent
                // again before a battle.
                UnselectOpponent();

                return true;
            }

            return false;
        });
    }

    /// <summary>
    /// With notReady, all opponent widgets are hidden, placeholder rank and score texts and grade 0
    /// are shown, and _info is never read, so this can run before any response. The timer is
    /// stopped first and restarted only for the ready view, so this method leaves at most one
    /// running. The battle power label always uses the main tactics, not tactics 99.
    /// </summary>
    private void Invalidate(bool notReady = false) {
        StopCoroutine("StartRefreshTimer");

        if(notReady) {
            // 상대 없음.
            for(int i = 0; i < opponentsWidget.Length; i++) {
                opponentsWidget[i].gameObject.SetActive(false);
            }
        }

        // 기본 정보 업데이트
        labelMyBattlePower.text = Session.Instance.teamInfo.getMainTactics().getBattlePower(Session.Instance.teamInfo).ToString();

        // Rank and score are shown only when ready and positive, with "N0" thousands separators,
        // so 12345 becomes "12,345" in an en-US culture.
        if(!notReady && _info.rank > 0) {
            labelMyRank.text = string.Format(Localizer.LT("code.colosseumscene.cs.1"), _info.rank.ToString("N0"));
        } else {
            labelMyRank.text = Localizer.LT("code.colosseumscene.cs.2");
        }

        if(!notReady && _info.score > 0) {
            labelMyScore.text = string.Format(Localizer.LT("code.colosseumscene.cs.3"), _info.score.ToString("N0"));
        } else {
            labelMyScore.text = Localizer.LT("code.colosseumscene.cs.4");
        }

        // The grade is worked out from the score through the stage table; the not-ready view uses
        // grade 0.
        int grade = (!notReady) ? Core.BalanceManager.getStageTable().getColosseumGrade(_info.score) : 0;
        SetColosseumGrade(grade, goMyGrade);

        InvalidateTimes(notReady);

        if(!notReady) {
            StartCoroutine("StartRefreshTimer");
        }
    }

    /// <summary>
    /// If _info is null, the reset time falls back to a fixed text and the remaining count shows
    /// battleCountPerDay for both values.
    /// </summary>
    private void InvalidateTimes(bool notReady = false) {
        if(_info != null) {
            System.DateTime nextColosseumResetTime = TimeUtil.ConvertToDateTime(_info.nextColosseumResetTime);
            labelNextColosseumResetTime.text = string.Format(Localizer.LT("code.colosseumscene.cs.5"),
                                                    Localizer.LT(nextColosseumResetTime.DayOfWeek.ToString()), TimeUtil.GetSpecifiedTimeString(_info.nextColosseumResetTime));
        } else {
            labelNextColosseumResetTime.text = Localizer.LT("code.colosseumscene.cs.12");
        }

        int battleCountPerDay = Core.BalanceManager.getStageTable().colosseumCommonInfo.battleCountPerDay;

        labelRemainBattleCount.text = string.Format(Localizer.LT("code.colosseumscene.cs.6"),
                                                    _info != null ? _info.remainBattleCount : battleCountPerDay, battleCountPerDay);

        if(!notReady) {
            // Remaining cooldown in server ticks; a positive value means the next battle is not
            // yet allowed.
            long nextBattleTime = _info.nextBattleTime - TimeUtil.GetCurrentServerTick();

            // There are three cases. With battles left and cooldown running, the countdown text
            // and the no-opponents root are shown. With battles left and cooldown over, the
            // opponents root is shown and the countdown text is left unchanged. With no battles
            // left, a fixed text and the no-opponents root are shown.
            if(_info.remainBattleCount > 0) {
                if(nextBattleTime > 0) {
                    labelNextBattleTime.text = string.Format(Localizer.LT("code.colosseumscene.cs.7"), TimeUtil.TickToMinAndSec(nextBattleTime));

                    opponentsRoot.SetActive(false);
                    noOpponentsRoot.SetActive(true);
                } else {
                    opponentsRoot.SetActive(true);
                    noOpponentsRoot.SetActive(false);
                }
            } else {
                labelNextBattleTime.text = Localizer.LT("code.colosseumscene.cs.8");

                opponentsRoot.SetActive(false);
                noOpponentsRoot.SetActive(true);
            }

            // The battle and refresh buttons are enabled together, only when a battle is left and
            // the cooldown is over.
            if(_info.remainBattleCount > 0 && nextBattleTime <= 0) {
                btnBattle.SetActive(true);
                btnNoBattle.SetActive(false);

                btnRefresh.SetActive(true);
                btnNoRefresh.SetActive(false);
            } else {
                btnBattle.SetActive(false);
                btnNoBattle.SetActive(true);

                btnRefresh.SetActive(false);
                btnNoRefresh.SetActive(true);
            }
        } else {
            opponentsRoot.SetActive(false);
            noOpponentsRoot.SetActive(true);
            labelNextBattleTime.text = Localizer.LT("code.colosseumscene.cs.13");

            btnBattle.SetActive(false);
            btnNoBattle.SetActive(true);

            btnRefresh.SetActive(false);
            btnNoRefresh.SetActive(true);
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. So the colosseum reset triggers only while no opponent
    /// request is pending, but a battle count reset triggers regardless. On trigger it requests the
    /// info again and ends; a later Invalidate(false) starts a new timer.
    /// </summary>
    private IEnumerator StartRefreshTimer() {
        while(true) {
            if(!_isRefreshingOpponents && TimeUtil.GetCurrentServerTick() >= _info.nextColosseumResetTime || TimeUtil.GetCurrentServerTick() >= _info.nextBattleCountResetTime) {
                RefreshColosseumInfo();
                yield break;
            }

            // Called with the default notReady false, so it reads _info directly.
            InvalidateTimes();
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Activates only the child whose name equals the grade number: grade 3 shows the child named
    /// "3" and hides every other child. If no child matches, all are hidden.
    /// </summary>
    public static void SetColosseumGrade(int grade, GameObject go) {
        string name = grade.ToString();
        for(int i = 0; i < go.transform.childCount; i++) {
            Transform child = go.transform.GetChild(i);
            child.gameObject.SetActive(child.name == name);
        }
    }

    /// <summary>
    /// The localization key is "ColoGrade_" plus the grade, for example "ColoGrade_2".
    /// </summary>
    public static string GetColosseumGradeName(int grade) {
        string name = Localizer.LT("ColoGrade_" + grade.ToString());
        return name;
    }

    /// <summary>
    /// Returns the info of the first widget whose UICheckbox is checked, or null. Every widget
    /// needs a UICheckbox component, here and in UnselectOpponent.
    /// </summary>
    private ColosseumOpponentInfo GetSelectedOpponentInfo() {
        for(int i = 0; i < opponentsWidget.Length; i++) {
            ColosseumOpponentWidget widget = opponentsWidget[i];
            if(widget.GetComponent<UICheckbox>().isChecked) {
                return widget.Info;
            }
        }

        return null;
    }

    private void UnselectOpponent() {
        for(int i = 0; i < opponentsWidget.Length; i++) {
            ColosseumOpponentWidget widget = opponentsWidget[i];
            widget.GetComponent<UICheckbox>().isChecked = false;
        }
    }

    /// <summary>
    /// Checks run in order: battles left, cooldown over, tactics 99 has members (otherwise it
    /// offers to open tactics), then an opponent selected. Each failed check stops the battle.
    /// </summary>
    private void StartBattle() {
        if(_info.remainBattleCount <= 0) {
            return;
        }

        if(TimeUtil.GetCurrentServerTick() < _info.nextBattleTime) {
            return;
        }

        var tactics = Session.Instance.teamInfo.getTactics(99);
        if(tactics.personal.Count == 0) {
            MessageWindow.Show(Localizer.LT("code.colosseumscene.cs.9"), delegate (MessageWindowResultType result) {
                if(result == MessageWindowResultType.YES) {
                    MoveToTactics();
                }
            });
            return;
        }

        ColosseumOpponentInfo selectedOpponent = GetSelectedOpponentInfo();
        if(selectedOpponent == null) {
            NoticeWindow.Show(Localizer.LT("code.colosseumscene.cs.10"), NoticeWindow.NoticeType.Error);
            return;
        }

        // AI와 싸우기
        if(selectedOpponent.aiTeam != null) {
            // A generated AI opponent uses its local team directly, with no team request to the
            // server.
            ColosseumBattleSceneParam param = SceneParam.NewInstance<ColosseumBattleSceneParam>();
            param.ColosseumUid = _info.curColosseumUid;
            param.ColosseumGrade = Core.BalanceManager.getStageTable().getColosseumGrade(_info.score);
            param.TargetTeamName = selectedOpponent.name;
            param.TargetColosseumGrade = selectedOpponent.grade;
            param.blueScheme = selectedOpponent.aiTeam;
            GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param, null);
        } else {
            // The name is captured before the request so the callback uses the same value.
            string opponentTeamName = selectedOpponent.name;

            // On success the fetched team selects its first tactics if it has any. On failure an
            // error notice is shown; both branches return true.
            GameRequestCallback teamCallback = delegate (ResponseType responseType, LitJson.JsonData response) {
                if(responseType == ResponseType.OK) {
                    var opponentTeamScheme = MonsterTeamScheme.create(response["teamInfo"].ToJson(false, true));
                    if(opponentTeamScheme.tacticsList.Count > 0) {
                        opponentTeamScheme.tactics = opponentTeamScheme.tacticsList[0];
                    }
                    opponentTeamScheme.refresh();

                    ColosseumBattleSceneParam param = SceneParam.NewInstance<ColosseumBattleSceneParam>();
                    param.ColosseumUid = _info.curColosseumUid;
                    param.ColosseumGrade = Core.BalanceManager.getStageTable().getColosseumGrade(_info.score);
                    param.TargetTeamName = opponentTeamName;
                    param.TargetColosseumGrade = selectedOpponent.grade;
                    param.blueScheme = opponentTeamScheme;
                    GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param, null);
                    return true;
                } else {
                    NoticeWindow.Show(Localizer.LT("code.colosseumscene.cs.14"), NoticeWindow.NoticeType.Error);
                }

                return true;
            };

            GameClient.Instance.GetTeamInfoForBattle(opponentTeamName, TeamInfoTacticsType.Colosseum, true, teamCallback);
        }
    }

    /// <summary>
    /// Builds a tactics parameter in ColosseumDef mode with the session team, then loads the
    /// tactics scene.
    /// </summary>
    void MoveToTactics() {
        TacticsSceneParam param = SceneParam.NewInstance<TacticsSceneParam>();
        param.EditMode = TacticsEditModeType.ColosseumDef;
        param.teamScheme = Session.Instance.teamInfo;
        SceneLoader.Instance.Load(SceneType.Tactics);
    }

    private void ShowTopRank() {
        GameClient.Instance.GetTopColosseumRankList(_info.curColosseumUid, 1, 10, delegate (ResponseType responseType, LitJson.JsonData data) {
            if(responseType == ResponseType.OK) {
                List<ColosseumRankInfo> rankInfo = Serialize.deserializeListFromJson<ColosseumRankInfo>(data["rankList"]);
                // Ranks are assigned from list order, first entry rank 1, replacing any rank in
                // the response.
                for(int i = 0; i < rankInfo.Count; i++) {
                    rankInfo[i].rank = i + 1;
                }
                ColosseumRankWindow.Show(rankInfo);
                return true;
            }            

            return false;
        });
    }

    private void ShowRule() {
        ColosseumRuleHelpWindow.Show();
    }

    private void ShowBattleReport() {
        ColossumBattleReportPanel.Show();
    }
}
