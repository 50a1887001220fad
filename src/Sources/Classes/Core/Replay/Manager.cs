using System.Collections.Generic;

namespace Core.Replay
{
    // 이번 실행에서 진행한 배틀의 리플레이를 메모리에 보관한다.
    public class Manager
    {
        private static Manager _instance = null;
        public static Manager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Manager();
                return _instance;
            }
        }

        private readonly Dictionary<int, ReplayData> _replays = new Dictionary<int, ReplayData>();
        private int _idSeed = 0;

        // 시작 직전의 월드(시드, 크기, 팀)를 기록하고 리플레이 번호를 돌려준다.
        public int export(BattleWorld world)
        {
            var data = new ReplayData {
                battleType = world.getBattleType(),
                seed = world.getSeed(),
                cellSize = world.getOrgCellSize(),
                gridWidth = world.getOrgGridWidth(),
                gridHeight = world.getOrgGridHeight(),
            };
            foreach (var team in world.getTeams()) {
                data.teams.Add(new ReplayData.TeamData {
                    teamFlag = team.getTeamFlag(),
                    teamInfo = team.getTeamInfo().Clone() as MonsterTeamInfo,
                });
            }

            _replays.Add(++_idSeed, data);
            return _idSeed;
        }

        public ReplayData getReplay(int id)
        {
            ReplayData data;
            _replays.TryGetValue(id, out data);
            return data;
        }

        // 기록된 월드를 같은 상태로 다시 만들어 시작한다.
        public BattleWorld load(int id)
        {
            var data = getReplay(id);
            if (data == null)
                return null;

            var world = new BattleWorld(id);
            world.create(data.battleType, data.seed, data.cellSize, data.gridWidth, data.gridHeight);
            foreach (var team in data.teams) {
                world.createNewTeam(team.teamFlag, team.teamInfo.Clone() as MonsterTeamInfo);
            }
            // 기록된 입력을 그 tick 에 다시 적용한다 (화면의 리플레이는 같은 일을 하는 콜백으로 바꾼다).
            world.update_callback = w => data.cmds.FindAll(cmd => cmd.tick == w.accumTick).ForEach(cmd => cmd.Apply(w));
            world.start();
            return world;
        }
    }
}
