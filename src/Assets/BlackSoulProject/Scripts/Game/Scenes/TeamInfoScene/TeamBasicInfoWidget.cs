/*
 * Shows the team summary and the selected avatar, and keeps 3D model viewers for the main team and
 * the avatar. Every OnEnable re-reads team level, member count, experience, battle power and cost
 * from the session. It then refreshes the avatar and member viewers only when what they show has
 * changed. Destroy cleans up the viewers and sets _destroyed, which forces a full reload on the
 * next OnEnable. The avatar can be stepped through a team iterator, and LastSelectAvatar exposes
 * the current choice to the owning scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamBasicInfoWidget : MonoBehaviour
{
    public UILabel LabelTeamName;
    public UILabel LabelTeamLevel;
    public UILabel LabelMemberCount;
    public UILabel LabelTotalCost;
    public UILabel LabelBattlePower;
    public UILabel LabelExp;
    public UISlider ExpSlider;

    public ModelViewer[] MemberViewer;

    public UILabel LabelAvatarName;
    public UILabel LabelAvatarLevel;
    public UILabel LabelAvatarRole;
    public UILabel LabelAvatarBattleType;
    public ModelViewer AvatarViewer;
    public GameObject AvatarGrade;
    public MonsterAttrTypeInfoWidget AvatarAttrInfoWidget;
    public PromotionGrade promotionGrade;

    /// <summary>
    /// Built once in Init and positioned on the session avatar on every OnEnable; ChangeAvatarPrev
    /// and ChangeAvatarNext move it.
    /// </summary>
    private mgMonsterTeamIterator _teamIterator;
    private List<Core.MonsterInfo> _lastMainTeam;
    private Core.MonsterInfo _lastAvatar;

    private bool _init = false;
    /// <summary>
    /// Set by Destroy and cleared at the end of OnEnable; while true, both refresh methods skip
    /// their change checks.
    /// </summary>
    private bool _destroyed = false;

    public Core.MonsterInfo LastSelectAvatar { get; private set; }

    /// <summary>
    /// Viewers start inactive and are switched on in Start, after every Awake has run.
    /// </summary>
    void Awake()
    {
        foreach(var i in MemberViewer) {
            i.gameObject.SetActive(false);
        }
        AvatarViewer.gameObject.SetActive(false);
    }

    void Start()
    {
        foreach(var i in MemberViewer) {
            i.gameObject.SetActive(true);
        }
        AvatarViewer.gameObject.SetActive(true);
    }

    public void Destroy()
    {
        _destroyed = true;
        foreach(var i in MemberViewer)
            i.Cleanup();

        AvatarViewer.Cleanup();
    }

    /// <summary>
    /// On the first call it builds the iterator and the team name. Later calls only reset
    /// LastSelectAvatar to the session avatar, which drops any unsaved browsing.
    /// </summary>
    private void Init()
    {
        if(_init) {
            LastSelectAvatar = Session.Instance.teamInfo.findMonster(Session.Instance.teamInfo.avatar.monsterUid);
            return;
        }
        _init = true;

        _teamIterator = Session.Instance.teamInfo.getIterator();
        // The filter returns true only for monsters whose isOffering() is true.
        _teamIterator.Filter = m => {
            if(m.isOffering())
                return true;

            return false;
        };

        LabelTeamName.text = TeamDescTool.BuildTeamName(Session.Instance.TeamName);
        LastSelectAvatar = Session.Instance.teamInfo.findMonster(Session.Instance.teamInfo.avatar.monsterUid);
    }

    void OnEnable()
    {
        Init();

        _teamIterator.Seek(Session.Instance.teamInfo.avatar.monsterUid);

        LabelTeamLevel.text = Session.Instance.teamInfo.level.ToString();
        LabelMemberCount.text = Session.Instance.teamInfo.monsters.Count.ToString();

        // At the team parameter's maxLevel the label reads "MAX" and the slider is full, so no
        // exp/maxExp ratio is computed.
        if(Core.BalanceManager.getTeamParameter().maxLevel == Session.Instance.teamInfo.level) {
            LabelExp.text = "MAX";
            ExpSlider.sliderValue = 1.0f;
        } else {
            LabelExp.text = string.Format("{0}/{1}", Session.Instance.teamInfo.exp, Session.Instance.teamInfo.getMaxExp());
            ExpSlider.sliderValue = Session.Instance.teamInfo.getExpRatio();
        }

        LabelBattlePower.text = Session.Instance.teamInfo.getBattlePower(Session.Instance.teamInfo.getMainTactics()).ToString();
        LabelTotalCost.text = Session.Instance.teamInfo.getMaxCost().ToString();

        InvalidateAvatar();
        InvalidateMemberList();

        _destroyed = false;
    }

    /// <summary>
    /// The new main team is compared with the last one by count and then element by element with
    /// !=. The viewers reload only on a difference or after Destroy. loadCount caps the loop at the
    /// number of viewers: with 7 members and 5 viewers, only the first 5 are loaded.
    /// </summary>
    private void InvalidateMemberList()
    {
        var forceUpdate = _destroyed;

        var mainTeam = Session.Instance.teamInfo.makeMainTeam(true).monsters;
        var loadCount = Mathf.Clamp(mainTeam.Count, 0, MemberViewer.Length);

        if(!forceUpdate) {
            if(_lastMainTeam == null || _lastMainTeam.Count != mainTeam.Count) {
                forceUpdate = true;
            } else {
                for(int i = 0; i < _lastMainTeam.Count; ++i) {
                    if(_lastMainTeam[i] != mainTeam[i]) {
                        forceUpdate = true;
                        break;
                    }
                }
            }
        }

        // Stored before the reload so the next call compares against this team.
        _lastMainTeam = mainTeam;

        if(forceUpdate) {
            for(int i = 0; i < loadCount; ++i) {
                MemberViewer[i].LoadByRaceType(mainTeam[i].raceType, mainTeam[i].grade);
            }
        }
    }

    /// <summary>
    /// Redraws the avatar labels, grade and model when LastSelectAvatar differs from the one last
    /// drawn, when none has been drawn yet, or after Destroy.
    /// </summary>
    private void InvalidateAvatar()
    {
        var forceUpdate = _destroyed;

        if(!forceUpdate) {
            if(LastSelectAvatar != _lastAvatar || _lastAvatar == null) {
                forceUpdate = true;
            }
        }

        if(forceUpdate) {
            LabelAvatarName.text = MonsterDescTool.BuildNameWithStrengthenLevel(LastSelectAvatar);
            LabelAvatarLevel.text = string.Format("LV.{0}", LastSelectAvatar.level);
            LabelAvatarRole.text = MonsterDescTool.BuildRoleName(LastSelectAvatar.roleType);
            LabelAvatarBattleType.text = MonsterDescTool.BuildBattleTypeNameWithRaceType(LastSelectAvatar.raceType);

            this.AvatarAttrInfoWidget.Set(LastSelectAvatar.raceType, LastSelectAvatar.roleType);
            promotionGrade.Set(LastSelectAvatar.promotionGrade);

            MonsterDescTool.SetGrade(LastSelectAvatar.grade, AvatarGrade);
            AvatarViewer.Load(LastSelectAvatar);

            _lastAvatar = LastSelectAvatar;
        }
    }

    private void ChangeAvatarPrev()
    {
        var nextAvatar = _teamIterator.MovePrev();
        LastSelectAvatar = nextAvatar;

        InvalidateAvatar();
    }
    private void ChangeAvatarNext()
    {
        var nextAvatar = _teamIterator.MoveNext();
        LastSelectAvatar = nextAvatar;

        InvalidateAvatar();
    }

    /// <summary>
    /// Every frame, each member viewer is asked to play the looping Move animation.
    /// </summary>
    void Update()
    {
        foreach (var i in MemberViewer) {
            i.PlayAnimation(AnimationStateType.Move, true);
        }
    }
}
