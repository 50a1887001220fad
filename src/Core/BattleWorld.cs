// file    : BattleWorld.cs
// purpose : 월드 객체. 몬스터가 존재하는 공간 정의 및 유닛 Update 등
using System;
using System.Linq;
using System.Collections.Generic;

namespace Core {
    /// <summary>
    /// Deterministic battle simulation of Monster teams on a grid of cells. create stores size and
    /// seed, and createNewTeam adds teams only before start. start seeds the random generator, sets
    /// the tick limit, numbers teams per side, computes bounds and builds the interleaved update
    /// list. update(count) steps ticks: game-over check, marching, update_callback, team and
    /// monster updates, summons, removals and the Raid or Survival spawners. onGameOver stores the
    /// winner and writes the match record.
    /// </summary>
    public class BattleWorld {
        public int id { get; private set; }
        /// <summary>
        /// Invoked once per tick after accumTick is incremented and marching is processed, before
        /// any team or monster update, so anything it applies takes effect in that same tick.
        /// </summary>
        public Action<BattleWorld> update_callback = null;

        #region Some Member Variables ...
        private BattleType _battleType;
        private int         _seed     = 0;             // 랜덤 시드 값
        /// <summary>
        /// Lets calcBounds run once per start cycle; restart clears it.
        /// </summary>
        private bool        _calculatedBounds = false; // 월드 경계를 계산했는가
        private bool        _started  = false;         // 월드 업데이트를 시작했는가 (BattleWorld.start ~ BattleWorld.onGameOver)
        private MersenneTwister _random = null;        // 랜덤 생성기

        // 월드 관련
        private int[,]      _collisionGrid   = null;     // 충돌테이블. -1 : 빈공간, 그 외 : 몬스터Id
        /// <summary>
        /// Counts of non-dead teams per side, assigned in start; they decide how far calcBounds
        /// stretches the grid and where getInitialPos places teams.
        /// </summary>
        private int         _redTeamNo       = 0;        // 빨간 진영 수
        private int         _blueTeamNo      = 0;        // 파란 진영 수
        /// <summary>
        /// Index handed to the next created team; it only grows, so destroyTeam never frees an
        /// index for reuse.
        /// </summary>
        private int         _teamIdxSeed     = 0;        // 팀 생성시 인덱스 생성값
        /// <summary>
        /// generateMemberId increments before returning, so the first id is 1 and no member gets
        /// the -1 the collision grid uses for empty cells.
        /// </summary>
        private int         _memberIdSeed    = 0;        // 몬스터 생성시 아이디 생성값
        private Vec2        _worldCenter     = default(Vec2); // 월드 중점
        private Vec2        _worldMin        = default(Vec2); // 최소
        private Vec2        _worldMax        = default(Vec2); // 최대
        private int         _cellSize        = 0;        // 셀 너비 (픽셀)
        /// <summary>
        /// The original size from create; start copies it into the current size, and calcBounds may
        /// then enlarge the height.
        /// </summary>
        private int         _orgGridWidth   = 0;        // 원본 격자 가로 갯수
        private int         _orgGridHeight  = 0;        // 원본 격자 세로 갯수
        private int         _gridWidth       = 0;        // 격자 가로 갯수 
        private int         _gridHeight      = 0;        // 격자 세로 갯수

        // 보드 관련
        private bool                _marching        = false; // 마치 상태

        // 각종 데이터 관련
        private readonly Protocol   _protocol        = null;   // 월드 프로토콜 핸들러
        private readonly Core.BattleHistory.MatchRecord _record; // 기록저장

        /// <summary>
        /// Starts at 0 and changes only through setMoveSpeedMultiplier.
        /// </summary>
        private float _moveSpeedMultiplier = 0f;

        // 리스폰관련
        private int                                 _waveIdx            = 0;    // 서스데스 보드 웨이브 인덱스
        private readonly List<MonsterTeam>          _teams              = new List<MonsterTeam>(); // 팀 목록
        /// <summary>
        /// Teams removed by destroyTeam are kept here instead of being discarded.
        /// </summary>
        private readonly List<MonsterTeam>          _destroyedTeams     = new List<MonsterTeam>();
        /// <summary>
        /// Order in which monsters update each tick: built by buildUpdateList, extended by dynamic
        /// spawns, with dead or despawned monsters removed during update.
        /// </summary>
        private readonly List<Monster>              _updateMonsters     = new List<Monster>();
        /// <summary>
        /// summonMember only queues; the monsters are created after the monster update ForEach, so
        /// _updateMonsters is not extended inside that ForEach.
        /// </summary>
        private readonly List<SummonInfo>           _pendingSummons     = new List<SummonInfo>();

        // 결과
        private int                                 _winTeamFlag        = -1;   // 승리팀임시저장
        #endregion

        #region Some Public Member Variables ...
        public int getCellSize()       { return _cellSize; }
        public int getGridWidth()      { return _gridWidth; }
        public int getGridHeight()     { return _gridHeight; }
        public int getOrgCellSize()    { return _cellSize; }
        public int getOrgGridWidth()   { return _orgGridWidth; }
        public int getOrgGridHeight()  { return _orgGridHeight; }

        public float getMoveSpeedMultiplier() { return _moveSpeedMultiplier; }
        public void setMoveSpeedMultiplier(float val) { _moveSpeedMultiplier = val; }

        public int         getSeed()           { return _seed; }
        public bool        isStarted()         { return _started; }
        public bool        isMarching()        { return _marching; }
        public Vec2        getWorldCenter()    { return _worldCenter; }

        public List<MonsterTeam> getTeams() { return _teams; }

        public BattleType getBattleType() { return _battleType; }
        #endregion

        public MersenneTwister getRandom() { return _random; }
        public int[,] getCollisionGrid() { return _collisionGrid; }
        /// <summary>
        /// Reset to 0 by start and incremented at the start of each tick after the game-over check,
        /// so it is 1 after the first tick.
        /// </summary>
        public int accumTick { get; private set; }
        public Protocol protocol { get { return _protocol; } }
        public Core.BattleHistory.MatchRecord getMatchRecord() { return _record; }

        // 해당 화면의 Time Out 스킬을 이펙트 표현하기 위하여, 최대 발동 횟수, Time Out 발동 Tick 유지 쿨 타임, 최근 발동 Time Out 쿨 타임을 관리한다. 
        // Time Out : 월드 내 모든 투사체 이동을 종료한다.
        public int timeOutCoolTime { get; set; }
        /// <summary>
        /// Decremented once per tick in update while positive.
        /// </summary>
        public int remainTimeOutCoolTime { get; set; }
        public int curNumTimeOut { get; set; }
        public int maxNumTimeOut { get; set; }

        /// <summary>
        /// Write-only; read by the Survival spawner and the wave clear bonus in onGameOver.
        /// </summary>
        public int waveIdx { set { _waveIdx = value; } }

        /// <summary>
        /// Raid.type must be set before start so the raid's time limit can be looked up.
        /// </summary>
        public RaidState Raid { get; private set; }
        public SurvivalState survival { get; private set; }
        /// <summary>
        /// 0 means no limit, since every limit check requires limitTick &gt; 0.
        /// </summary>
        public int limitTick { get; private set; }

        /// <summary>
        /// Zeroes all state and builds the 3 x 3 direction table: index 4 is the centre (0,0),
        /// indices 0–2 have dy +1 and 6–8 dy -1. nearSpaceCheckIndex lists the eight non-centre
        /// indices.
        /// </summary>
        public BattleWorld(int id)
        {
            this.id = id;
            _seed = 0;
            _teamIdxSeed = 0;
            _memberIdSeed = 0;
            _waveIdx = 0;
            accumTick = 0;
            limitTick = 0;
            _winTeamFlag = -1; // 초기화
            curNumTimeOut = 0;
            maxNumTimeOut = 0;
            timeOutCoolTime = 0;
            remainTimeOutCoolTime = 0;

            // Stay at -1 until calcBounds sets the real bounds.
            _worldMin = new Vec2(-1, -1);
            _worldMax = new Vec2(-1, -1);

            _collisionGrid = null;

            _cellSize = 0;
            _orgGridWidth = 0;
            _orgGridHeight = 0;
            _gridWidth = 0;
            _gridHeight = 0;
            _marching = false;

            _protocol = null;

            _started = false;
            _calculatedBounds = false;

            _redTeamNo = 0;
            _blueTeamNo = 0;
            _moveSpeedMultiplier = 0f;

            tableForNearSpaceDir      = new NearSpaceInfo[9];
            for (int i = 0; i < tableForNearSpaceDir.Length; ++i) {
                tableForNearSpaceDir[i] = new NearSpaceInfo() { idx = i };
            }
            tableForNearSpaceDir[0].dir = new Vec2(-1, 1);
            tableForNearSpaceDir[1].dir = new Vec2(0, 1);
            tableForNearSpaceDir[2].dir = new Vec2(1, 1);
            tableForNearSpaceDir[3].dir = new Vec2(-1, 0);
            tableForNearSpaceDir[4].dir = new Vec2(0, 0);
            tableForNearSpaceDir[5].dir = new Vec2(1, 0);
            tableForNearSpaceDir[6].dir = new Vec2(-1, -1);
            tableForNearSpaceDir[7].dir = new Vec2(0, -1);
            tableForNearSpaceDir[8].dir = new Vec2(1, -1);

            _record = new Core.BattleHistory.MatchRecord();
            survival = new SurvivalState();
            Raid     = new RaidState();
            _protocol = new Protocol(this);

            for (int i = 0; i < 9; ++i)
            {
                if(i == 4)
                {
                    continue;
                }
                nearSpaceCheckIndex.Add(i);
            }
        }

        #region Unit Create & Battle Control (Start, Update) ...
        /// <summary>
        /// Rejects a non-positive cell size or grid dimension and changes nothing; otherwise it
        /// only records type, seed and original size, and nothing is allocated until start.
        /// </summary>
        public bool create(BattleType battleType, int seed, 
            int cellSize, int gridWidth, int gridHeight) {
            if (cellSize <= 0 || gridWidth <= 0 || gridHeight <= 0) {
                return false;
            }
            _battleType = battleType;

            _seed = seed;
            _cellSize = cellSize;
            _orgGridWidth = gridWidth;
            _orgGridHeight = gridHeight;

            return true;
        }

        /// <summary>
        /// Does nothing once started, so a second call keeps the first random sequence. Resets
        /// tick, winner and survival timer, restores the original grid size and picks the tick
        /// limit by battle type. A Raid with an unknown type leaves limitTick unchanged. Then it
        /// numbers live teams, computes bounds, prepares spawn positions and builds the update
        /// list.
        /// </summary>
        public void start() {
            if (_started) return; // 재진입 방지

            _random = new MersenneTwister(_seed);
            _started = true;

            accumTick = 0;
            survival.spawnDelayTick = -1;
            _winTeamFlag = -1; // 초기화
            _marching = true;

            _gridWidth = _orgGridWidth;
            _gridHeight = _orgGridHeight;
            _redTeamNo = 0;
            _blueTeamNo = 0; 

            switch (_battleType) {
                case BattleType.Survival:
                    limitTick = Global.timeToTick(BalanceManager.getStageTable().survivalInfo.battleLimitTime);
                    break;
                case BattleType.Raid:
                    var raid = BalanceManager.getStageTable().findRaid(Raid.type);
                    if(raid != null) {
                        limitTick = Global.timeToTick(raid.battleLimitTime);
                        Raid.remainTick = Global.timeToTick(raid.battleLimitTime);
                    }
                    break;
                case BattleType.Adventure:
                    limitTick = Global.timeToTick(BalanceManager.getStageTable().adventureLimitTime);
                    break;
                case BattleType.Colosseum:
                    limitTick = Global.timeToTick(BalanceManager.getStageTable().colossumeLimitTime);
                    break;
                default:
                    limitTick = 0;
                    break;
            }

            // 각종초기화 (몬스터의 Marching의 상태)
            foreach (var team in _teams) {
                // Numbers follow _teams order within each side, e.g. a red main team gets 0 and a
                // red helper 1; teams that are all dead or have a flag other than 0 or 1 get no
                // number.
                if (team.isAllDead())
                    continue;
                team.setMarchState(MarchState.Marching);

                if (team.getTeamFlag() == 0) {
                    team.setTeamNo(_redTeamNo);
                    _redTeamNo = _redTeamNo + 1;
                } else if (team.getTeamFlag() == 1) {
                    team.setTeamNo(_blueTeamNo);
                    _blueTeamNo = _blueTeamNo + 1;
                }
            }

            // 월드크기 계산
            calcBounds();

            // 스폰 포지션 설정
            _teams.ForEach((MonsterTeam team) => {
                // Runs after calcBounds, which reads the side counts just assigned, so teams
                // prepare positions on the final grid.
                team.onPrepareBattle(false);
            });
            buildUpdateList();
        }

        /// <summary>
        /// Needs start to have created _random; re-seeds it in place so the sequence repeats from
        /// the new seed.
        /// </summary>
        public void resetSeed(int seed) {
            _seed = seed;
            getRandom().Initialize(seed);
        }

        // 월드 경계 계산
        public void calcBounds() {
            // The guard keeps bounds and the collision grid fixed until restart clears the flag.
            if (_calculatedBounds) {
                return;
            }
            _calculatedBounds = true;

            // With more than one team on a side the grid grows vertically: original height 7 with
            // 2 red teams and 1 blue team gives height 14.
            if (_redTeamNo > 1 || _blueTeamNo > 1) {    // 진영 별로 팀이 2개 이상일 때
                int gridHeight = Math.Max(_redTeamNo, _blueTeamNo);
                _gridHeight = _orgGridHeight * gridHeight;
            }

            // Bounds run from 0 to cellSize times the grid size, e.g. 40*16 = 640 by 40*14 = 560,
            // with centre (320, 280).
            _worldMin.x = 0;
            _worldMin.y = 0;
            _worldMax.x = _cellSize * _gridWidth;
            _worldMax.y = _cellSize * _gridHeight;

            _worldCenter.x = _worldMin.x + (_worldMax.x - _worldMin.x) / 2;
            _worldCenter.y = _worldMin.y + (_worldMax.y - _worldMin.y) / 2;

            // 충돌 테이블 초기화(할당)
            _collisionGrid = new int[_gridWidth, _gridHeight];
            // The grid is reallocated with every cell -1, so all earlier collider claims are
            // dropped.
            for (int w = 0; w < _gridWidth; ++w) {
                for (int h = 0; h < _gridHeight; ++h) {
                    _collisionGrid[w, h] = -1;
                }
            }
        }

        // 월드 재시작
        public void restart() {
            // Clearing both flags makes start run in full again, re-seeding and recomputing
            // bounds; teams are kept.
            _started = false; // !재시작의 핵심!
            _calculatedBounds = false;
            start();
        }

        // 오브젝트 업데이트
        public void buildUpdateList() {
            // Teams with 3, 1 and 2 combatants give A0 B0 C0 A1 C1 A2; the loop stops at the first
            // index that no team reaches, and monsters update in this order each tick.
            _updateMonsters.Clear();

            // 모든 유닛을 라인 별로 하나씩 순회하며 업데이트 리스트를 작성.
            // red[0] - blue[0] - red[1] - blue[1] - red[2] - blue[2] ...
            var lists = new List<List<Monster>>();
            foreach (var team in _teams) {
                var list = new List<Monster>();
                var m = team.getCombatants();
                m.ForEach(list.Add);
                lists.Add(list);
            }
            var idx = 0;
            while (true) {
                bool end = true;
                foreach (var l in lists) {
                    if (idx < l.Count) {
                        var monster = l[idx];
                        _updateMonsters.Add(monster);
                        end = false;
                    }
                }
                if (end) {
                    break;
                }
                ++idx;
            }
        }
        #endregion

        #region Location Calc ...

        // 화면의 위치를 가장 근접한 그리드 격자 내 스크린 중심 위치로 정렬한다
        public Vec2 alignToGridPos(Vec2 pos) {
            // Snaps to the centre of the containing cell: with cell 40 and min 0, (95, 10) falls
            // in cell (2, 0) and becomes (100, 20).
            GridPos g = convertToGridPos(pos);
            Vec2 vp = convertToScreenPos(g);
            return vp;
        }

        // 화면 좌표를 그리드 좌표로 변경
        public GridPos convertToGridPos(Vec2 pos) {
            // x, y만 처리하므로 depth는 고려하지 않는다.
            Vec2 v = pos - _worldMin;
            // The cast to int happens before the division, which truncates toward zero, so a
            // position up to one cell left of or below worldMin still maps to cell 0; a cell size
            // of 0 makes the division throw.
            return new GridPos {
                x = (int)v.x / _cellSize,
                y = (int)v.y / _cellSize
            };
        }
        // 그리드 좌표를 화면 좌표로 변경. x, y만 처리하므로 depth는 고려하지 않는다.
        public Vec2 convertToScreenPos(GridPos pos) {
            // Half a cell is added to reach the cell centre, e.g. cell (2, 0) with cell size 40
            // gives (100, 20).
            Vec2 v = new Vec2();
            v.x = pos.x * getCellSize();
            v.y = pos.y * getCellSize();
            v += _worldMin;
            v += getCellSize() / 2;
            return v;
        }

        // 그리드 좌표 유효성 체크
        public bool isValidGridPos(GridPos pos) {
            // Valid cells are 0 to width-1 and 0 to height-1.
            if (pos.x < 0 || pos.y < 0 || pos.x >= _gridWidth || pos.y >= _gridHeight)
                return false;
            return true;
        }

        // 그리드 좌표를 화면 좌표로 변경하고 파란 진영이면 뒤집는다
        public Vec2 getInitialPos(int teamIdx, int teamFlag, GridPos gridPos) {
            // Clamps the cell into the grid and shifts it down by the team number times the
            // original height. When the side's stacked rows leave spare height, it also adds half
            // of that. E.g. height 14, original 7, index other than 0, one blue team: top 7, spare
            // 7, so row 2 becomes 5. Flag 1 is then mirrored in x.
            MonsterTeam team = findTeamByIndex(teamIdx);
            if (team == null)
                return Vec2.Zero;

            if (gridPos.x < 0)
                gridPos.x = 0;
            if (gridPos.x >= _gridWidth)
                gridPos.x = _gridWidth - 1;
            if (gridPos.y < 0)
                gridPos.y = 0;
            if (gridPos.y >= _gridHeight)
                gridPos.y = _gridHeight - 1;

            int gridTopPos = 0;
            if (teamIdx == 0) {
                gridTopPos = _redTeamNo * _orgGridHeight;
            }
            else {
                gridTopPos = _blueTeamNo * _orgGridHeight;
            }

            int remainHeight = _gridHeight - gridTopPos;
            if (remainHeight == 0) {
                // 추가 초기 위치 설정
                int posDelta = (team.getTeamNo() * _orgGridHeight);
                gridPos.y = gridPos.y + posDelta;
            }
            else {
                // 추가 초기 위치 설정
                int posDelta = (team.getTeamNo() * _orgGridHeight);
                gridPos.y = gridPos.y + posDelta;
                gridPos.y += remainHeight / 2;
            }

            Vec2 initpos = convertToScreenPos(gridPos);
            if (teamFlag == 1) {
                flipPos(ref initpos);
            }
            return initpos;
        }
        #endregion

        #region Monster Create ...
        /// <summary>
        /// Ids only grow and are never reused within a world.
        /// </summary>
        public int generateMemberId() {
            _memberIdSeed = _memberIdSeed + 1;
            return _memberIdSeed;
        }
        #endregion

        #region Monster Collide Checking (isCollide, addCollider, removeCollider) ...
        /// <summary>
        /// Claims the member's cell only if it is on the grid and free or already its own;
        /// otherwise nothing changes. It does not release any cell claimed earlier.
        /// </summary>
        public void addCollider(Monster member) {
            if (isCollide(member)) {
                return;
            }
            var tp = convertToGridPos(member.getPos());
            if (!isValidGridPos(tp)) {
                return;
            }
            _collisionGrid[tp.x, tp.y] = member.getId();
            member.setColliderPos(tp);
        }
        /// <summary>
        /// Clears the stored collider position first, then frees the cell only if it still holds
        /// this member's id, so a cell taken since by another monster is left alone.
        /// </summary>
        public void removeCollider(Monster member) {
            var prevGridPos = member.getColliderPos();
            if (prevGridPos.IsInvalid()) {
                return;
            }
            member.setColliderPos(new GridPos(-1, -1));

            if (!isValidGridPos(prevGridPos)) {
                return;
            }
            if (_collisionGrid[prevGridPos.x, prevGridPos.y] != member.getId()) {
                return;
            }
            _collisionGrid[prevGridPos.x, prevGridPos.y] = -1;
        }
        public bool isCollide(Monster member) {
            return isCollide(member.getPos(), member.getId());
        }
        /// <summary>
        /// Positions off the grid count as colliding, so the border acts as blocked; a cell holding
        /// checkId itself is treated as free.
        /// </summary>
        public bool isCollide(Vec2 pos, int checkId) {
            var gridPos = convertToGridPos(pos);
            if (gridPos.x >= _gridWidth || gridPos.y >= _gridHeight || gridPos.x < 0 || gridPos.y < 0) {
                return true;
            }
            if (_collisionGrid[gridPos.x, gridPos.y] != -1 && _collisionGrid[gridPos.x, gridPos.y] != checkId) {
                return true;
            }
            return false;
        }
        #endregion

        #region Location Check ...
        // dist 거리의 idx 범위에 해당하는 좌표 구하기
        public Vec2 getNearSpacePos(Vec2 centerPos, int idx, int dist) {
            // Offsets centerPos by dist along one of the nine table directions; an index past the
            // table falls back to 0. E.g. centre (100,100), index 5, dist 40 gives (140,100)
            // before clipping into the world.
            if (tableForNearSpaceDir.Length <= idx) {
                idx = 0;
            }
            // 해당 방향의 벡터로 대상 위치 상대 좌표 계산
            Vec2 dirVec = tableForNearSpaceDir[idx].dir;
            Vec2 pos = centerPos + dirVec * dist;
            // 월드상 범위 내로 Clipping
            clipPosInWorld(ref pos);

            return pos;
        }
        /// <summary>
        /// Tries the eight neighbours at distance dist, snapped to cell centres, and keeps the free
        /// one nearest myPos; because of &lt;=, a tie goes to the later index. Returns true when
        /// the chosen candidate's distance is above 0.
        /// </summary>
        public bool getNearestNotCollideAlignPos(Vec2 myPos, Vec2 centerPos, ref Vec2 outPos
            , int dist, int checkId) {
            Vec2 centerAlginPos = alignToGridPos(centerPos);
            float nearDist = -1;
            for (int i = 0; i < 9; ++i) {
                if (i == 4) continue;
                Vec2 nearPos = alignToGridPos(getNearSpacePos(centerPos, i, dist));
                if (!isCollide(nearPos, checkId)) {
                    var lengthMeToNear = myPos.getDist(nearPos);
                    if(nearDist < 0 || lengthMeToNear <= nearDist) {
                        outPos = nearPos;
                        nearDist = lengthMeToNear;
                    }
                }
            }
            if (nearDist > 0f) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A coordinate on or past a bound is moved one unit inside, e.g. x 0 becomes 1 and x 640
        /// becomes 639 in a 640-wide world, so the result passes isValidPosInWorld's exclusive
        /// bounds.
        /// </summary>
        public void clipPosInWorld(ref Vec2 pos) {
            if (pos.x <= _worldMin.x)
                pos.x = _worldMin.x + 1;
            else if (pos.x >= _worldMax.x)
                pos.x = _worldMax.x - 1;

            if (pos.y <= _worldMin.y)
                pos.y = _worldMin.y + 1;
            else if (pos.y >= _worldMax.y)
                pos.y = _worldMax.y - 1;
        }
        /// <summary>
        /// NaN is rejected, and bounds are exclusive, so a position exactly on an edge is invalid.
        /// </summary>
        public bool isValidPosInWorld(Vec2 pos) {
            if (pos.HasNaN())
                return false;

            if (pos.x >= _worldMax.x || pos.x <= _worldMin.x || pos.y >= _worldMax.y || pos.y <= _worldMin.y)
                return false;
            return true;
        }

        // 월드 좌표 뒤집기
        public void flipPos(ref Vec2 pos) {
            // Mirrors x across the grid width: with 16 cells of 40, x 20 becomes 620, and flipping
            // twice restores the original.
            int gridMaxX = _gridWidth * getCellSize();
            pos.x = gridMaxX - pos.x;
        }
        #endregion

        #region Monster Create, Find & Related Logic (Get NearestMember, ListAll, Find, Update, etc.) ...
        /// <summary>
        /// Works only before start and for a team with monsters; returns null otherwise. Monsters
        /// are sorted in place by _id ascending and spawned in that order, so member ids follow _id
        /// order whatever the input order.
        /// </summary>
        public MonsterTeam createNewTeam(int teamFlag, MonsterTeamInfo teamInfo) {
            if (_started) {
                return null;
            }
            if (teamInfo.monsters.Count == 0) {
                return null;
            }
            var team = new MonsterTeam();
            team.init(this, teamInfo, _teamIdxSeed, teamFlag);
            _teams.Add(team);
            ++_teamIdxSeed;
            teamInfo.monsters.Sort((MonsterInfo a, MonsterInfo b) => {
                if (a._id.CompareTo(b._id) > 0) {
                    return 1;
                }
                return -1;
            });
            teamInfo.monsters.ForEach((MonsterInfo info) => {
                spawnMember(team, info);
            });
            return team;
        }

        // 해당 팀 플래그를 가진 팀을 제거.
        public void destroyTeam(int teamFlag) {
            // Iterates a copy so removing from _teams inside the loop is allowed; every team with
            // the flag moves to _destroyedTeams, and _updateMonsters is not changed.
            MonsterTeam[] _teamArr = _teams.ToArray();

            foreach (var _team in _teamArr)
            {
                if (_team.getTeamFlag() == teamFlag) {
                    _destroyedTeams.Add(_team);
                    _teams.Remove(_team);
                }
            }
        }

        /// <summary>
        /// Does not add the member to _updateMonsters: teams created before start are picked up by
        /// buildUpdateList, and dynamic spawns add their member themselves. The protocol is
        /// attached after team.spawnMember returns.
        /// </summary>
        public Monster spawnMember(MonsterTeam team, MonsterInfo info) {
            var member = new Monster();
            member.setTeam(team);
            member.setId(generateMemberId());
            member.setWorld(this);

            member.init(info);
            team.spawnMember(member);

            if (_protocol != null) {
                member.setProtocol(_protocol);
            }

            return member;
        }
        /// <summary>
        /// A null master is ignored; the summon is created after the monster updates of the current
        /// tick.
        /// </summary>
        public void summonMember(Monster master, int raceType, int grade, int level, int keepTime) {
            if (master == null) {
                return;
            }
            var info = new SummonInfo() {
                master = master,
                raceType = raceType,
                grade = grade,
                level = level,
                keepTime = keepTime
            };
            _pendingSummons.Add(info);
        }
        /// <summary>
        /// Generates the monster from race and grade, copies the master's team id and tactics
        /// steps, recalculates stats and spawns it on the master's team. It joins the update list,
        /// becomes a dynamic spawn with keepTime in ticks and warps next to the master before its
        /// spawn is reported.
        /// </summary>
        private Monster summonMember_internal(SummonInfo summonInfo) {
            var generator = new MonsterGenerator(-1);
            var info = generator.generateMonster(summonInfo.raceType, summonInfo.grade, -1, -1, -1);
            info.teamName = summonInfo.master.getTeam().getTeamInfo()._id;
            info.level = summonInfo.level;
            info.setTacticsAggressionStep(summonInfo.master.getInfo().getTacticsAggressionStep());
            info.setTacticsAttackPriorityStep(summonInfo.master.getInfo().getTacticsAttackPriorityStep());
            info.setTacticsPos(0, 0);

            info.applyAndCalcAll(null, true, true, true, true, true);

            var member = this.spawnMember(summonInfo.master.getTeam(), info);
            if (member == null) {
                return null;
            }

            addToUpdateList(member);
            member.setDynamicSpawn(true);
            member.setSpawnKeepTick(Global.timeToTick(summonInfo.keepTime));
            member.reset();

            Vec2 warpPos = findWarpPos(summonInfo.master);
            member.warpTo(-1, warpPos);

            member.getProtocol().onMonsterSpawn(member);
            return member;
        }

        /// <summary>
        /// Searches teams in list order and returns the first member with the uid, or null.
        /// </summary>
        public Monster findMonster(string uid) {
            foreach (var team in _teams) {
                Monster monster = team.findMemberByUid(uid);
                if (monster != null) {
                    return monster;
                }
            }
            return null;
        }

        // 상대 팀에서 enemyId를 가진 멤버 찾아 돌려줌
        public Monster findEnemy(Monster member, int enemyId) {
            // Searches enemy teams in order for a member with the id; null if none has it.
            for (int i = 0; i < _teams.Count; ++i) {
                if (!member.isEnemyTeam(_teams[i])) {
                    continue;
                }
                Monster getMonster = _teams[i].findMember(enemyId);
                if (getMonster != null) {
                    return getMonster;
                }
            }
            return null;
        }

        // 가장 근접한 상대 멤버 돌려줌
        public Monster getNearestEnemy(Monster member, int roleFilter, List<int> idFilter) {
            // Each enemy team narrows dist and member2Apply by ref, so the result is the nearest
            // match over all enemy teams, or null if none passes the filters within the starting
            // ceiling.
            float dist = 100000000.0f; // 계산 상 최대 수가 1억을 넘지 않을것 같아서
            Monster member2Apply = null;
            for (int i = 0; i < _teams.Count; ++i) {
                if (!member.isEnemyTeam(_teams[i])) {
                    continue;
                }
                _teams[i].getNearestMember(member.getPos(), roleFilter, idFilter, ref dist, ref member2Apply);
            }
            return member2Apply;
        }
        /// <summary>
        /// Counts friends and enemies within range, with firstAdd null and option, role and race
        /// all 0.
        /// </summary>
        public int getCountOfMonsterInRange(Monster member, Vec2 pos, int range) {
            List<Monster> tmpList = new List<Monster>();
            getFriendListInRange(member, pos, range, ref tmpList, null, 0, 0, 0);
            getEnemyListInRange(member, pos, range, ref tmpList, null, 0, 0, 0);
            return tmpList.Count;
        }

        // 가운데 위치를 기준으로 범위 내 상대 멤버 리스트를 돌려줌
        public void getEnemyListInRange(Monster member, Vec2 pos, int range
            , ref List<Monster> outResult, Monster firstAdd, int option, int roleType, int raceType) {
            // Appends to outResult without clearing it. firstAdd, when alive and targetable, goes
            // first and is skipped in the loop so it appears once. Option bit 1 keeps only
            // monsters at or below 99% HP, and the distance test is inclusive.
            if(firstAdd != null && !firstAdd.isDead() && !firstAdd.isInvalidTarget()) {
                outResult.Add(firstAdd);
            }
            for (int i = 0; i < _teams.Count; ++i) {
                if (!member.isEnemyTeam(_teams[i])) {
                    continue;
                }
                var team = _teams[i].getCombatants();
                foreach (var m in team) {
                    if (firstAdd == m) {
                        continue;
                    }
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    if (!MonsterRoleTypeUtil.isCompatible((MonsterRoleType)m.getInfo().roleType, (MonsterRoleType)roleType)) {
                        continue;
                    }
                    if (!MonsterRaceTypeUtil.isCompatible(m.getInfo().raceType, raceType)) {
                        continue;
                    }
                    if ((option & 1) != 0) {
                        if (m.getCurHpRatio() > 99) { // % 단위
                            continue;
                        }
                    }
                    if (m.getPos().getDist(pos) <= range) {
                        outResult.Add(m);
                    }
                }
            }
        }

        // 가운데 위치를 기준으로 범위 내 같은 팀 멤버 리스트를 돌려줌
        public void getFriendListInRange(Monster member, Vec2 pos, int range
            , ref List<Monster> outResult, Monster firstAdd, int option, int roleType, int raceType) {
            // Same filters as getEnemyListInRange, applied to the teams that are not the member's
            // enemies.
            if (firstAdd != null && !firstAdd.isDead() && !firstAdd.isInvalidTarget()) {
                outResult.Add(firstAdd);
            }
            foreach (var team in _teams) {
                if (member.isEnemyTeam(team))
                    continue;
                var list = team.getCombatants();
                foreach (var m in list) {
                    if (firstAdd == m) {
                        continue;
                    }
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    if (!MonsterRoleTypeUtil.isCompatible((MonsterRoleType)m.getInfo().roleType, (MonsterRoleType)roleType)) {
                        continue;
                    }
                    if (!MonsterRaceTypeUtil.isCompatible(m.getInfo().raceType, raceType)) {
                        continue;
                    }
                    if ((option & 1) != 0) {
                        if (m.getCurHpRatio() > 99) { // % 단위
                            continue;
                        }
                    }
                    if (m.getPos().getDist(pos) <= range) {
                        outResult.Add(m);
                    }
                }
            }
        }

        // pos로부터 dir방향으로 width, height만큼의 사각형 영역안에 좌표가 존재하는지 체크
        public bool pointInObb(Vec2 ddir, Vec2 my, Vec2 center, int width, int height, bool moveCenterToLeft = true, bool alignLongBox = true) {
            // Finds the signed angle between ddir and +x from acos of the dot product, signed by
            // the cross product, and rotates the offset of my from center by minus that angle. The
            // result is compared with half width and height, exclusive. With alignLongBox and
            // width > height the box moves forward by (width - 40) * 20 / 40: width 200, height 40
            // gives 80, spanning -20 to 180.
            var p = my;
            var o = center;
            var d = new Vec2(1f, 0); // x축을 벡터로 만들기(정규화 된)
            var dircp = new Vec2(ddir.x, ddir.y); // 방향 벡터
            d.normalize();
            dircp.normalize();

            // 두 벡터 사이의 각도(라디안)를 구한다. cos = 두 벡터의 내적 / 두 벡터의 절대값(거리) 곱
            var cos = dircp.x * d.x + dircp.y * d.y;
            var angle = System.Math.Acos(cos);

            // 외적을 통해 보다 큰 각도임을 확인한다.
            var cross = dircp.x * d.y - d.x * dircp.y;
            if (cross < 0)
                angle = -angle;

            // 점을 이동한다.
            var transX = p.x - o.x;
            var transY = p.y - o.y;

            // 점을 회전한다.
            var rotatedX = System.Math.Cos(-angle) * transX + System.Math.Sin(-angle) * transY;
            var rotatedY = System.Math.Cos(-angle) * transY - System.Math.Sin(-angle) * transX;

            // width, height 의 절반만큼 떨어져 있으므로 overlap 범위 계산이 간단함
            int minY = -height / 2; // move center
            int maxY = height / 2;
            int minX = -width / 2;
            int maxX = width / 2;

            if (alignLongBox) {
                int alignMove = 0;
                if (width > height) {
                    int delta = (width - 40) * 20 / 40;
                    if (delta > 0) {
                        alignMove = delta;
                    }
                }
                minX += alignMove;
                maxX += alignMove;
            }

            bool overlapping = (rotatedY > minY && rotatedY < maxY && rotatedX > minX && rotatedX < maxX);
            return overlapping;
        }
        // 가운데 위치와 방향을 기준으로 사각형안의 상대 멤버 리스트를 돌려줌
        public void getEnemyListInBox(Monster member, Vec2 pos, Vec2 dir, int width, int height
            , ref List<Monster> outResult, Monster firstAdd, int option) {
            // Uses the range queries' filters except role and race; membership is decided by
            // pointInObb with the box centred at pos, facing dir, with long-box alignment on.
            if (firstAdd != null && !firstAdd.isDead() && !firstAdd.isInvalidTarget()) {
                outResult.Add(firstAdd);
            }
            foreach (var team in _teams) {
                if (!member.isEnemyTeam(team))
                    continue;
                var list = team.getCombatants();
                foreach (var m in list) {
                    if (firstAdd == m) {
                        continue;
                    }
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    if ((option & 1) != 0) {
                        if (m.getCurHpRatio() > 99) { // % 단위
                            continue;
                        }
                    }

                    Vec2 monsterPos = m.getPos();
                    if (pointInObb(dir, monsterPos, pos, width, height, true, true)) {
                        outResult.Add(m);
                    }
                }
            }
        }

        // 가운데 위치와 방향을 기준으로 사각형안의 같은 팀 멤버 리스트를 돌려줌
        public void getFriendListInBox(Monster member, Vec2 pos, Vec2 dir, int width, int height
            , ref List<Monster> outResult, Monster firstAdd, int option) {
            // Same as getEnemyListInBox, applied to the teams that are not the member's enemies.
            if (firstAdd != null && !firstAdd.isDead() && !firstAdd.isInvalidTarget()) {
                outResult.Add(firstAdd);
            }
            foreach (var team in _teams) {
                if (member.isEnemyTeam(team))
                    continue;
                var list = team.getCombatants();
                foreach (var m in list) {
                    if (firstAdd == m) {
                        continue;
                    }
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    if ((option & 1) != 0) {
                        if (m.getCurHpRatio() > 99) { // % 단위
                            continue;
                        }
                    }
                    Vec2 monsterPos = m.getPos();
                    if (pointInObb(dir, monsterPos, pos, width, height, true, true)) {
                        outResult.Add(m);
                    }
                }
            }
        }

        // 각 몬스터에 function을 실행시킨다.
        public void foreachMonster(Monster member, bool enemy, Action<Monster> func) {
            // enemy chooses the side: true visits enemy teams, false the member's own side; dead
            // monsters and invalid targets are skipped.
            foreach (var team in _teams) {
                if(enemy != member.isEnemyTeam(team)) {
                    continue;
                }
                var monsters = team.getCombatants();
                foreach (var m in monsters) {
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    func(m);
                }
            }
        }

        // 각 몬스터에 function을 실행 결과를 리턴한다.
        public Monster findMonster(Monster member, bool enemy, bool stopWhenFound, Func<Monster, bool> func) {
            // Without stopWhenFound the result is the last match; with it, each team's scan stops
            // at its first match. Returns null when func never returns true.
            Monster result = null;
            foreach (var team in _teams) {
                if (enemy != member.isEnemyTeam(team)) {
                    continue;
                }
                var monsters = team.getCombatants();
                foreach (var m in monsters) {
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    if (func(m)) {
                        result = m;
                        if (stopWhenFound) {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        // 살아있는 적팀 전체 멤버 리스트를 돌려줌
        public void getAllEnemyList(Monster member, ref List<Monster> outResult) {
            // Appends every alive, targetable enemy to outResult without clearing it.
            foreach (var team in _teams) {
                if (!member.isEnemyTeam(team))
                    continue;
                var list = team.getCombatants();
                foreach (var m in list) {
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    outResult.Add(m);
                }
            }
        }
        // 살아있는 같은 팀 전체 멤버 리스트를 돌려줌
        public void getAllFriendList(Monster member, ref List<Monster> outResult) {
            // Appends every alive, targetable member of non-enemy teams to outResult without
            // clearing it.
            foreach (var team in _teams) {
                if (member.isEnemyTeam(team))
                    continue;
                var list = team.getCombatants();
                foreach (var m in list) {
                    if (m.isDead()) {
                        continue;
                    }
                    if (m.isInvalidTarget()) {
                        continue;
                    }
                    outResult.Add(m);
                }
            }
        }
        #endregion Monster Create

        #region World Tick, Game Over Check & Related Logic ...
        // 게임 종료 체크
        public bool isGameOver() {
            // A stored winner makes this return true at once. Timeouts call onGameOver: Raid at
            // remainTick 0 as flag 0, Survival and Colosseum at limitTick as flag 1, every other
            // type at limitTick as flag 0.
            if (getWinTeamFlag() >= 0) { // 이미 승리 여부 확정
                return true;
            }
            if (_battleType == BattleType.Raid) {
                if(Raid.remainTick == 0) {
                    onGameOver(0);
                    return true;
                }
            }
            else if (_battleType == BattleType.Survival || _battleType == BattleType.Colosseum) {
                if(limitTick > 0 && accumTick >= limitTick) {
                    onGameOver(1);
                    return true;
                }
            }
            else { // 어드벤처
                if(limitTick > 0 && accumTick >= limitTick) {
                    onGameOver(0);
                    return true;
                }
            }

            // Live teams with two different flags keep the battle going. With no team alive it
            // returns true without recording a winner. A lone flag 0 side keeps playing before the
            // limit in limited battles other than Survival and Colosseum; otherwise the survivor's
            // flag wins.
            MonsterTeam winTeam = null;
            foreach (var team in _teams) {
                if (!team.isAllDead()) {
                    if (winTeam == null)
                        winTeam = team;
                    else if (winTeam.getTeamFlag() != team.getTeamFlag()) { // 살아 있는 멤버의 팀의 팀 인덱스 판별
                        // 서로 다른 두팀이 있다
                        return false;
                    }
                }
            }

            if (winTeam == null) {
                return true;
            } else {
                if (limitTick > 0 && _battleType != BattleType.Survival && _battleType != BattleType.Colosseum
                     && accumTick < limitTick && winTeam.getTeamFlag() == 0) {
                    return false;
                }

                onGameOver(winTeam.getTeamFlag());
                return true;
            }
        }

        // 월드 틱 업데이트
        public bool update(int count) {
            // A positive count runs up to that many ticks, and -1 runs until the game ends; 0 or
            // values below -1 run nothing and return true. It returns false at the first tick that
            // finds the game over.
            if (count > 0) {
                for (int i = 0; i < count; ++i) {
                    if (!update()) {
                        return false; // 종료됨
                    }
                }
            }
            else if (count == -1) {
                while (true) {
                    if (!update()) {
                        return false; // 종료됨
                    }
                }
            }
            return true;
        }

        // 월드 틱 업데이트
        private bool update() {
            // The game-over check comes before the increment, so a tick that finds the game over
            // is not counted. The fixed order below decides simulation results, so reordering
            // steps changes outcomes.
            if (isGameOver()) {
                return false;
            }
            ++accumTick;

            if (remainTimeOutCoolTime > 0) {
                remainTimeOutCoolTime--;
            }

            if (_marching) {
                processMarching();
            }

            if (update_callback != null) {
                update_callback(this);
            }

            _teams.ForEach((MonsterTeam team) => {
                team.preUpdate();
            });
            // Monsters update in the interleaved order from buildUpdateList, after every team's
            // preUpdate.
            _updateMonsters.ForEach((Monster monster) => {
                monster.update();
            });

            #region 소환 대기 몬스터 스폰
            // Summons queued during this tick's monster updates are created here and first update
            // on the next tick.
            _pendingSummons.ForEach((SummonInfo info) => {
                summonMember_internal(info);
            });
            _pendingSummons.Clear();
            #endregion

            // Iterates a copy so dead or despawned monsters can be removed from _updateMonsters;
            // once removed they are not visited on later ticks.
            var list = _updateMonsters.ToArray();
            foreach (var member in list) {
                member.getTeam().update(member);
                if (member.isDead()) {
                    member.dead();
                    _updateMonsters.Remove(member); // update 삽입 루프여서 가능
                    continue;
                }
                else if (member.isDespawn()) {
                    member.getProtocol().onMonsterDespawn(member);
                    _updateMonsters.Remove(member); // update 삽입 루프여서 가능
                    continue;
                }
            }

            _teams.ForEach((MonsterTeam team) => {
                team.postUpdate();
            });

            switch (_battleType) {
                case BattleType.Survival:
                    update_survivalMode();
                    break;
                case BattleType.Raid:
                    update_raidMode();
                    break;
            }
            return true;
        }

        #region 스폰 위치 찾기 등 ...
        /// <summary>
        /// True if any monster in the update list is strictly closer than dist; monsters already
        /// removed from the list never block.
        /// </summary>
        private bool isIntersectWithMonster(Vec2 pos, float dist) {
            foreach (var m in _updateMonsters) {
                var p = m.getPos();
                var d = p.getDist(pos);
                if (d < dist) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Searches near the target's cell: for w below a quarter of the original width and h below
        /// half its height it tries (cx+w, cy+h), then (cx-w, cy-h), with negatives clamped to 0.
        /// Returns the first centre with no monster within 30 units, else Vec2.Zero. A 16 x 7 grid
        /// gives w 0–3, h 0–2.
        /// </summary>
        private Vec2 findWarpPos(Monster target) {
            if (target == null) {
                return Vec2.Zero;
            }
            int halfWidth = (_orgGridWidth / 2) / 2;
            int halfHeight = _orgGridHeight / 2;
            int cx = target.getGridPos().x;
            int cy = target.getGridPos().y;
            for (int w = 0; w < halfWidth; ++w) {
                for (int h = 0; h < halfHeight; ++h) {
                    var posList = new List<GridPos>();
                    var gp1 = new GridPos(cx + w, cy + h);
                    var gp2 = new GridPos(cx - w, cy - h);
                    if (gp1.x < 0) {
                        gp1.x = 0;
                    }
                    if (gp1.y < 0) {
                        gp1.y = 0;
                    }
                    if (gp2.x < 0) {
                        gp2.x = 0;
                    }
                    if (gp2.y < 0) {
                        gp2.y = 0;
                    }
                    posList.Add(gp1);
                    posList.Add(gp2);

                    foreach (var p in posList) {
                        var sp = convertToScreenPos(p);
                        bool intersect = isIntersectWithMonster(sp, 30f);
                        if (!intersect) {
                            return sp;
                        }
                    }
                }
            }
            return Vec2.Zero;
        }

        /// <summary>
        /// Same search around the cell at a quarter width and half height, (4, 3) on a 16 x 7 grid.
        /// Each candidate is tested after flipPos on the mirrored side, but the unflipped cell is
        /// returned; GridPos.Zero if every candidate is blocked.
        /// </summary>
        private GridPos findSpawnPos() {
            int halfWidth = (_orgGridWidth / 2) / 2;
            int halfHeight = _orgGridHeight / 2;
            for (int w = 0; w < halfWidth; ++w) {
                for (int h = 0; h < halfHeight; ++h) {
                    var posList = new List<GridPos>();
                    var gp1 = new GridPos(halfWidth + w, halfHeight + h);
                    var gp2 = new GridPos(halfWidth - w, halfHeight - h);
                    if (gp1.x < 0) {
                        gp1.x = 0;
                    }
                    if (gp1.y < 0) {
                        gp1.y = 0;
                    }
                    if (gp2.x < 0) {
                        gp2.x = 0;
                    }
                    if (gp2.y < 0) {
                        gp2.y = 0;
                    }
                    posList.Add(gp1);
                    posList.Add(gp2);

                    foreach (var p in posList) {
                        var sp = convertToScreenPos(p);
                        flipPos(ref sp);
                        bool intersect = isIntersectWithMonster(sp, 30f);
                        if (!intersect) {
                            return p;
                        }
                    }
                }
            }
            return GridPos.Zero;
        }
        #endregion
        #region 보드별 업데이트 모드 ...
        /// <summary>
        /// Needs a raid row with a positive minion interval and minions, a blue team and a boss.
        /// While the boss is visible, remainTick counts down, never below 0, and at 0 the next
        /// tick's isGameOver ends the battle. When the minion timer runs out the boss hides and one
        /// minion group spawns near it. A hidden boss reappears once it is the only blue combatant.
        /// </summary>
        private void update_raidMode() {
            var rt = BalanceManager.getStageTable();
            RaidInfo raid = rt.findRaid(Raid.type);
            if (raid == null)
                return;

            #region 특정 시간 마다 미니언 소환
            if (raid.minionSpawnTermTime <= 0 || raid.minionInfos.Count == 0)
                return;

            var blueTeam = getBlueTeam();
            if (blueTeam == null) {
                return;
            }

            var boss = findRaidBoss();
            if (boss == null) {
                return;
            }

            if (!boss.isDisappeared()) { // 보스가 나와있는 상태일 때만 진행
                int _remainTick1 = Raid.remainTick - 1;
                if (_remainTick1 >= 0) {
                    Raid.remainTick = _remainTick1;
                }
                if (_remainTick1 == 0) {
                    // 시간이 0 됨, 다음 틱의 종료 체크에서 처리
                    return;
                }

                int cur_second = accumTick;
                int mobSpawnTick = Global.timeToTick(raid.minionSpawnTermTime);

                if (Raid.minionSpawnRemainTick == -1) {
                    Raid.minionSpawnRemainTick = mobSpawnTick;
                }

                Raid.minionSpawnRemainTick--;
                if (Raid.minionSpawnRemainTick > 0) {
                    return;
                }
                Raid.minionSpawnRemainTick = mobSpawnTick;

                if (Raid.minionSpawnSeq == -1) {
                    Raid.minionSpawnSeq = 0;
                } else {
                    Raid.minionSpawnSeq++;
                }

                int raid_idx = 0; // 랜덤 소환
                // Random picks come from the seeded world generator. The sequence starts at 0 on
                // the first spawn, so sequential mode cycles the groups, e.g. with 3 groups the
                // fifth spawn uses group 1.
                if (raid.minionRandomSpawn) {
                    raid_idx = getRandom().Next() % raid.minionInfos.Count;
                } else { // 순차 소환
                    raid_idx = Raid.minionSpawnSeq % raid.minionInfos.Count;
                }

                if (raid_idx >= raid.minionInfos.Count) {
                    raid_idx = 0;
                }

                boss.disappear(); // 미니언 소환 동안 보스 숨김

                var _monList = raid.minionInfos[raid_idx].spawnUnits;
                for (int i = 0; i < _monList.Count; ++i) {
                    var spawnUnitInfo = _monList[i];
                    var generator = new MonsterGenerator(-1);
                    var info = generator.generateMonster(spawnUnitInfo.mobType, spawnUnitInfo.mobGrade, -1, -1, -1);
                    info.teamName = blueTeam.getTeamInfo()._id;
                    info.level = spawnUnitInfo.mobLevel;
                    info.setTacticsAggressionStep(spawnUnitInfo.tacticsAggressionStep);
                    info.setTacticsAttackPriorityStep(spawnUnitInfo.tacticsAttackPriorityStep);

                    info.applyAndCalcAll(null, true, true, true, true, true);
                    info._id = Uid.gen().ToString();
                    info.setTacticsPos(0, 0);

                    var member = this.spawnMember(blueTeam, info);
                    if (member == null) {
                        continue;
                    }

                    member.setDynamicSpawn(true);
                    member.reset();

                    Vec2 warpPos = findWarpPos(boss);
                    member.warpTo(-1, warpPos);

                    _updateMonsters.Add(member);
                    member.getProtocol().onMonsterSpawn(member);
                }
            }
            else {
                if (blueTeam.getCombatants().Count == 1)   // 보스만 남았을 때 보스 재등장
                {
                    boss.appear();
                }
            }
            #endregion
        }

        // 서스보드 최대 생존가능 몹 숫자 기준으로 일정 시간마다 주기적으로 Spawn
        private void update_survivalMode() {
            // Spawns only while blue has fewer than maxSpawnCount combatants, and the first
            // eligible tick just arms the timer. At expiry it spawns 1 plus any shortfall below
            // initialSpawnCount, capped at maxSpawnCount. E.g. init 5, max 8: with 2 alive it
            // spawns 4 (total 6); with 7 alive it spawns 1.
            var blueTeam = getBlueTeam();
            if (blueTeam == null) {
                return;
            }
            int spawnInterval = Global.timeToTick(BalanceManager.getStageTable().survivalInfo.spawnDelayTime);
            int initSpawnCount = BalanceManager.getStageTable().survivalInfo.initialSpawnCount;
            int maxSpawnCount = BalanceManager.getStageTable().survivalInfo.maxSpawnCount;
            
            // 현재 수 기준으로 추가 스폰
            int curSpawnCount = blueTeam.getCombatants().Count;

            if (curSpawnCount < BalanceManager.getStageTable().survivalInfo.maxSpawnCount) {
                if (survival.spawnDelayTick == -1) {
                    // 최초
                    survival.spawnDelayTick = spawnInterval;
                } else {
                    int spawnDelayTick = survival.spawnDelayTick - 1;
                    survival.spawnDelayTick = spawnDelayTick;
                    // A timer of 1 spawns on this tick: interval 3 spawns on the third tick after
                    // arming.
                    if (spawnDelayTick > 0) { // 부등호 조심해야 함
                        return;
                    }
                    survival.spawnDelayTick = spawnInterval;
                    int delta = 1;
                    int lackCount = initSpawnCount - blueTeam.getCombatants().Count;
                    if (lackCount > 0) {
                        delta += lackCount;
                    }
                    int axCount = delta + blueTeam.getCombatants().Count - maxSpawnCount;
                    if (axCount > 0) {
                        delta -= axCount;
                    }
                    if (delta < 0) {
                        delta = 0;
                    }

                    // 몬스터 생성
                    for (int i = 0; i < delta; ++i) {
                        var m = BalanceManager.getStageTable().createSurvivalMonsterInfo(
                            survival.randSeed, survival.magicAttrType, _waveIdx, accumTick, blueTeam);
                        if (m == null) {
                            continue;
                        }
                        // The spawn cell becomes the monster's tactics position, so its placement
                        // comes from the monster info rather than a direct warp.
                        GridPos gp = findSpawnPos();
                        m.setTacticsPos(gp.x, gp.y);
                        var member = spawnMember(blueTeam, m);
                        if (member == null) {
                            continue;
                        }
                        member.setDynamicSpawn(true);
                        member.reset();
                        _updateMonsters.Add(member);
                        member.getProtocol().onMonsterSpawn(member);
                    }
                }
            }
        }
        #endregion
        #endregion 월드 Tick, Game Over Check & Related Logic

        #region Match Record, World Related Logic (Nearest Point, Marching, Marching End) ...
        // 팀 선두가 월드 중앙 근처에 도달하면 행진 종료
        private void processMarching() {
            // Marching ends for the whole world once any team's vanguard is within 120 units in x
            // of the grid centre cell's centre (x 340 on a 16-wide, 40-unit grid). Every team then
            // gets onMarchEnd in the same tick, and _marching stays false until start.
            Vec2 center = convertToScreenPos(new GridPos(_gridWidth / 2, _gridHeight / 2));
            foreach (var team in _teams) {
                Monster vanguard = team.getVanguard();
                if (vanguard == null) {
                    continue;
                }
                if (System.Math.Abs(vanguard.getPos().x - center.x) < 120f) {
                    _marching = false;
                }
            }
            if (!_marching) {
                _teams.ForEach((MonsterTeam team) => {
                    team.onMarchEnd();
                });
            }
        }

        // 월드가 종료되면 호출되는 함수
        private void onGameOver(int winTeamFlag) {
            // Stops the world and stores the winner. Dead members get tactics position (-1,-1),
            // and only members with a set tactics position are notified. A Survival win adds
            // waveClearBonus times (wave index + 1), e.g. bonus 100 at wave 2 adds 300. The match
            // record is written last.
            _started = false;
            _winTeamFlag = winTeamFlag;

            // 사망 몬스터 위치 초기화 및 종료 통보
            foreach (var team in _teams) {
                var team_members = team.getAllMembers();
                foreach (var loop in team_members) {
                    if(loop.isDead()) {
                        loop.getInfo().setTacticsPos(-1, -1);
                    }
                    GridPos gridpos = loop.getInfo().getTacticsPos();
                    if (gridpos.x == -1 || gridpos.y == -1) {
                        continue;
                    }
                    loop.getProtocol().onMonsterGameOver(loop, getWinTeamFlag());
                }
            }

            #region 서스
            if (_battleType == BattleType.Survival && winTeamFlag == 0) {
                int score = survival.score + BalanceManager.getStageTable().survivalInfo.waveClearBonus * (_waveIdx + 1);
                survival.score = score;
            }
            #endregion
            writeRecord();
        }
        /// <summary>
        /// Rebuilds the record from scratch. In Raid and WorldBoss, flag 1 teams are skipped when
        /// picking best killer, assister and MVP, yet the score functor still scores every team's
        /// members. A candidate replaces the current best only when strictly higher, so ties keep
        /// the earlier team's.
        /// </summary>
        private void writeRecord() {
            _record.Clear();
            _record.winTeamFlag = getWinTeamFlag();

            Monster mostKiller = null;
            Monster mostAssister = null;
            Monster mvp = null;
            foreach (var team in _teams) {
                // 레이드의 몬스터들은 건너뜀
                if ((getBattleType() == BattleType.Raid || getBattleType() == BattleType.WorldBoss)
                     && team.getTeamFlag() == 1) {
                    continue;
                }
                Monster member2Change = null;
                Monster _mostAssister = null;
                team.onBattleEnd(_record, out member2Change, out _mostAssister); // 팀 별로 배틀 결과 기록
                if (member2Change != null) {
                    if (mostKiller == null || member2Change.getRecord().kill > mostKiller.getRecord().kill) {
                        mostKiller = member2Change; // 최대 킬 몬스터 저장
                    }
                }
                if (_mostAssister != null) {
                    if (mostAssister == null || _mostAssister.getRecord().assist > mostAssister.getRecord().assist) {
                        mostAssister = _mostAssister; // 최대 어시스트 몬스터 저장
                    }
                }
            }
            for (int i = 0; i < _teams.Count; ++i) {
                var teamFunc = new ScoreUpdateFunctor(_record);
                _teams[i].iteratorDidCombatMembers(teamFunc);

                // 레이드의 몬스터들은 건너뜀
                if ((getBattleType() == BattleType.Raid || getBattleType() == BattleType.WorldBoss)
                     && _teams[i].getTeamFlag() == 1) {
                    continue;
                }
                if (teamFunc.mvp != null) {
                    if (mvp == null || teamFunc.mvp.getRecord().score > mvp.getRecord().score) {
                        mvp = teamFunc.mvp;
                    }
                }
            }
            // 킬수가 0이어도 최대 킬 몬스터를 저장함
            if (mostKiller != null) {
                _record.bestKiller.uid = mostKiller.getUid();
                _record.bestKiller.roleType = mostKiller.getInfo().roleType;
                _record.bestKiller.teamName = mostKiller.getTeam().getTeamInfo()._id;
            }
            if (mostAssister != null) {
                _record.bestAssister.uid = mostAssister.getUid();
                _record.bestAssister.roleType = mostAssister.getInfo().roleType;
                _record.bestAssister.teamName = mostAssister.getTeam().getTeamInfo()._id;
            }
            // MVP Update
            if (mvp != null) {
                _record.mvp.uid = mvp.getUid();
                _record.mvp.roleType = mvp.getInfo().roleType;
                _record.mvp.teamName = mvp.getTeam().getTeamInfo()._id;
                mvp.getRecord().isMvp = true;
            }
        }

        /// <summary>
        /// Searches all members, dead ones included, by info _id; null when none matches.
        /// </summary>
        public Core.BattleHistory.PersonalRecord getPersonalRecord(string monsterUid) {
            foreach (var team in _teams) {
                var team_members = team.getAllMembers();
                foreach (var loop in team_members) {
                    if (loop.getInfo()._id == monsterUid) {
                        return loop.getRecord();
                    }
                }
            }
            return null;
        }
        #endregion

        #region Find Team (getRedTeam, getBlueTeam, getTeamByTeamIndex, etc.) ...
        /// <summary>
        /// Returns the first team with flag 0; later teams with the same flag, such as helpers, are
        /// never returned.
        /// </summary>
        public MonsterTeam getRedTeam() {
            for (int i = 0; i < _teams.Count; ++i) {
                if (_teams[i].getTeamFlag() == 0) {
                    return _teams[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first team with flag 1, or null.
        /// </summary>
        public MonsterTeam getBlueTeam() {
            for (int i = 0; i < _teams.Count; ++i) {
                if (_teams[i].getTeamFlag() == 1) {
                    return _teams[i];
                }
            }
            return null;
        }
        public MonsterTeam findTeam(string name) {
            for (int i = 0; i < _teams.Count; ++i) {
                if (_teams[i].getTeamInfo()._id == name) {
                    return _teams[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Every team with the flag recovers, not only the first.
        /// </summary>
        public void recoverHp(int teamFlag) {
            for (int i = 0; i < _teams.Count; ++i) {
                if (_teams[i].getTeamFlag() == teamFlag) {
                    _teams[i].recoverHp();
                }
            }
        }
        /// <summary>
        /// Every team on the dead monster's flag gets death mana and every other team kill mana.
        /// For a blue death in Survival, a count of 1 shortens the spawn timer to
        /// fastSpawnDelayTime if longer. Kill score is (grade+1)*20 + level/2, e.g. grade 2 level
        /// 15 gives 67, plus killBonusScore on every killBonusScoreInterval-th kill.
        /// </summary>
        public void onDead(Monster monster) {
            if (monster == null) {
                return;
            }

            for (int i = 0; i < _teams.Count; ++i) {
                if (_teams[i].getTeamFlag() == monster.getTeamFlag()) {
                    _teams[i].recoverManaByDeath();
                }
                else {
                    _teams[i].recoverManaByKill();
                }
            }

            #region 서스
            if (_battleType == BattleType.Survival && monster.getTeamFlag() == 1) {
                if (monster.getTeam().getCombatants().Count == 1) {
                    int newTick = Global.timeToTick(BalanceManager.getStageTable().survivalInfo.fastSpawnDelayTime);
                    if (survival.spawnDelayTick > newTick) {
                        survival.spawnDelayTick = newTick;
                    }
                }

                var average = monster.getInfo().grade;
                average = (average + 1) * 20;
                average += monster.getInfo().level / 2;
                int killscore = average;

                int newCnt = survival.killCount + 1;
                if (newCnt > 0 &&
                     newCnt % BalanceManager.getStageTable().survivalInfo.killBonusScoreInterval == 0) {
                    killscore += BalanceManager.getStageTable().survivalInfo.killBonusScore;
                }

                survival.killCount = newCnt;
                survival.score += killscore;
            }
            #endregion
        }
        /// <summary>
        /// Matches the index given at team creation, not the position in _teams, so it still works
        /// after destroyTeam removes earlier teams.
        /// </summary>
        public MonsterTeam findTeamByIndex(int idx) {
            for (int i = 0; i < _teams.Count; ++i) {
                if (_teams[i].getTeamIndex() == idx) {
                    return _teams[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Appended at the end, so the monster updates after every monster already in the list.
        /// </summary>
        public void addToUpdateList(Monster monster) {
            _updateMonsters.Add(monster);
        }

        // 레이드 보스 찾기
        public Monster findRaidBoss() {
            // Treats the first member of the first flag 1 team as the boss, so that team's member
            // order decides it; dead members are included in that list.
            if (getBattleType() == BattleType.Raid) {
                var blueTeam = getBlueTeam();
                if (blueTeam != null && blueTeam.getAllMembers().Count > 0) {
                    return getBlueTeam().getAllMembers()[0];
                }
            }
            return null;
        }

        // 레이드 처치 점수 얻기
        public int getRaidPoint() {
            // Both raid queries return the boss's total damage, or 0 when there is no boss.
            var boss = findRaidBoss();
            if (boss != null) {
                return boss.getTotalDamage();
            }
            return 0;
        }
        // 레이드 데미지
        public int getRaidDamage() {
            var boss = findRaidBoss();
            if (boss != null) {
                return boss.getTotalDamage();
            }
            return 0;
        }

        // 승리팀 구하기
        public int getWinTeamFlag() {
            return _winTeamFlag;
        }
        #endregion

        #region Take a Snapshot (Used by Real-Time PvP) ...
        /// <summary>
        /// Captures combatants, then dead members, team by team; the scene's jump uses it to place
        /// combatants and restore HP.
        /// </summary>
        public Snapshot makeSnapshot() {
            var ss = new Snapshot();
            foreach (var team in _teams) {
                foreach (var member in team.getCombatants()) {
                    ss.make(member);
                }
                foreach (var member in team.getDeadMembers()) {
                    ss.make(member);
                }
            }
            return ss;
        }
        #endregion
        #region Some Struct, Internal Class (SummonInfo, RaidState, etc.) ...
        public struct WorlSize {
            public int gridWidth;
            public int gridHeight;
        }

        // 몬스터 간이 소환 함수 관련
        private class SummonInfo {
            public Monster master;
            public int raceType;
            public int grade;
            public int level;
            public int keepTime;
            public SummonInfo() {
                master = null;
                raceType = 0;
                grade = 0;
                level = 0;
                keepTime = 0;
            }
        }

        // 레이드 정보
        public class RaidState {
            public int type;
            public int totalPoint;
            public int remainTick;
            public int minionSpawnRemainTick;
            public int minionSpawnSeq;
            public RaidState() {
                type = -1;
                remainTick = -1;
                minionSpawnRemainTick = -1;
                minionSpawnSeq = -1;
            }
        }
        // 서스데스 정보
        public class SurvivalState {
            public int score;
            public int killCount;
            public int spawnDelayTick; // 스폰 남은 틱 수
            public int magicAttrType;
            public int randSeed;
            public SurvivalState() {
                randSeed = -1;
                score = 0;
                killCount = 0;
                spawnDelayTick = -1; // 스폰 남은 틱 수
            }
        }

        /// <summary>
        /// Run over each team's members through iteratorDidCombatMembers: stores each member's
        /// battle score, computed from the record, and keeps the highest scorer, with the first one
        /// seen winning ties.
        /// </summary>
        private class ScoreUpdateFunctor : MonsterTeam.Functor {
            public Monster mvp;
            public Core.BattleHistory.MatchRecord m_record;
            public ScoreUpdateFunctor(Core.BattleHistory.MatchRecord record) {
                m_record = record;
            }
            public void execute(Monster member) {
                member.getRecord().score = BalanceManager.getBattleParameter()
                    .calcBattleScore(member, m_record);
                if (mvp == null) {
                    mvp = member;
                } else if (mvp.getRecord().score < member.getRecord().score) {
                    mvp = member;
                }
            }
        }
        #endregion

        #region NearSpaceInfo Related ...
        /// <summary>
        /// Filled in the constructor so that index = 3*(1-dy) + (dx+1), e.g. direction (1,0) is
        /// index 5 and (1,-1) is index 8.
        /// </summary>
        public NearSpaceInfo[] tableForNearSpaceDir;
        /// <summary>
        /// The eight non-centre indices 0–3 and 5–8, in order.
        /// </summary>
        public List<int> nearSpaceCheckIndex = new List<int>();
        #endregion
    }
}
