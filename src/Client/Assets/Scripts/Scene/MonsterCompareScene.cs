/*
 * Shows two team monsters side by side, each in its own WidgetGroup, and lets each side step
 * through the team with its own iterator. On load, the left side takes the monster named in the
 * scene params, or the team's first monster when no uid is given, and the right side starts one
 * step after it. Each move steps once more when it lands on the monster shown on the other side.
 * Every change ends by matching the skill slot counts of the two sides.
 */
using UnityEngine;
using Core;

// 몬스터 비교 씬
public class MonsterCompareScene : UnifiedSceneBase
{
    [System.Serializable]
    public class WidgetGroup
    {
        public MonsterInfoWidget	infoWidget		= null;
        public ModelViewer			viewer			= null;
        public MonsterDetailInfoWidget	detailInfo	= null;
        public ItemEquipWidget		itemEquip		= null;
        public SkillEquipWidget		skillEquip		= null;

        /// <summary>
        /// Pushes one monster into all five widgets of a side. Each widget field is dereferenced
        /// without a null check, so all five must be assigned in the inspector.
        /// </summary>
        public void Refresh( MonsterInfo info )
        {
            this.viewer.Load( info );
            this.infoWidget.Set( info, false );
            this.detailInfo.Refresh( info );
            this.itemEquip.Set( info );
            this.skillEquip.Set( info );
        }
    }

    public WidgetGroup leftSideWidget		= null;		// 왼쪽 화면
    public WidgetGroup rightSideWidget		= null;		// 오른쪽 화면

    private MonsterInfo _leftSideMonsterInfo		= null;		// 왼쪽 몬스터 정보
    private MonsterInfo _rightSideMonsterInfo		= null;		// 오른쪽 몬스터 정보
    private mgMonsterTeamIterator _leftIterator		= null;		// 왼쪽 반복기
    private mgMonsterTeamIterator _rightIterator	= null;		// 오른쪽 반복기

    // SceneType
    public override SceneType SceneType { get { return SceneType.MonsterCompare; } }

    // OnPreLoad
    protected override void OnPreLoad()
    {
    }
    
    // OnPostLoad
    protected override void OnPostLoad()
    {
        // Uses two separate iterators over the same team so each side keeps its own position.
        this._leftIterator	= Session.Instance.teamInfo.getIterator();
        this._rightIterator	= Session.Instance.teamInfo.getIterator();

        // 시작 몬스터
        string monsterUid = SceneParam.Instance< MonsterCompareSceneParams >().monsterUid;
        if ( string.IsNullOrEmpty( monsterUid ) == true )
        {
            // With no uid passed in, the team's first monster is used, so the team must not be
            // empty when this scene loads.
            monsterUid = Session.Instance.teamInfo.monsters[ 0 ]._id;
        }
        this._leftSideMonsterInfo = Session.Instance.teamInfo.findMonster( monsterUid );
        this._leftIterator.Seek( this._leftSideMonsterInfo );
        // Both iterators start at the left monster, and the right one then steps forward once. If
        // that step yields null, the right side falls back to showing the same monster as the
        // left.
        this._rightIterator.Seek( this._leftSideMonsterInfo );
        this._rightSideMonsterInfo = this._rightIterator.MoveNext() ?? this._leftSideMonsterInfo;

        // 화면 갱신
        this.leftSideWidget.Refresh( this._leftSideMonsterInfo );
        this.rightSideWidget.Refresh( this._rightSideMonsterInfo );

        // Runs after both refreshes because it reads the skill widgets of both sides.
        this.MatchSkillSlotCount();
    }

    // OnClose
    protected override void OnClose()
    {
        // Releases the model viewers and stat graphs of both sides when the scene closes.
        this.leftSideWidget.viewer.Cleanup();
        this.rightSideWidget.viewer.Cleanup();
        this.leftSideWidget.detailInfo.statGraph.Cleanup();
        this.rightSideWidget.detailInfo.statGraph.Cleanup();
    }

    // 이전 몬스터
    private void MovePrev_LeftSide()
    {
        this._leftSideMonsterInfo = this._leftIterator.MovePrev();

        // The second step keeps the two sides from showing the same monster. Only one extra step
        // is taken.
        if ( this._leftSideMonsterInfo == this._rightSideMonsterInfo )
        {
            this._leftSideMonsterInfo = this._leftIterator.MovePrev();
        }

        this.leftSideWidget.Refresh( this._leftSideMonsterInfo );
        this.MatchSkillSlotCount();
    }

    // 다음 몬스터
    private void MoveNext_LeftSide()
    {
        this._leftSideMonsterInfo = this._leftIterator.MoveNext();

        if ( this._leftSideMonsterInfo == this._rightSideMonsterInfo )
        {
            this._leftSideMonsterInfo = this._leftIterator.MoveNext();
        }

        this.leftSideWidget.Refresh( this._leftSideMonsterInfo );
        this.MatchSkillSlotCount();
    }

    // 이전 몬스터
    private void MovePrev_RightSide()
    {
        this._rightSideMonsterInfo = this._rightIterator.MovePrev();

        if ( this._leftSideMonsterInfo == this._rightSideMonsterInfo )
        {
            this._rightSideMonsterInfo = this._rightIterator.MovePrev();
        }

        this.rightSideWidget.Refresh( this._rightSideMonsterInfo );
        this.MatchSkillSlotCount();
    }

    // 다음 몬스터
    private void MoveNext_RightSide()
    {
        this._rightSideMonsterInfo = this._rightIterator.MoveNext();

        if ( this._leftSideMonsterInfo == this._rightSideMonsterInfo )
        {
            this._rightSideMonsterInfo = this._rightIterator.MoveNext();
        }

        this.rightSideWidget.Refresh( this._rightSideMonsterInfo );
        this.MatchSkillSlotCount();
    }

    // 동일한 스킬 슬롯 개수를 맞춘다
    private void MatchSkillSlotCount()
    {
        // The left widget is always the one aligned to the right, so this call follows a change on
        // either side.
        this.leftSideWidget.skillEquip.MatchSkillEquipWidget( this.rightSideWidget.skillEquip );
    }
}
