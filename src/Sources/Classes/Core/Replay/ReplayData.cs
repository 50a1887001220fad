using System.Collections.Generic;

namespace Core.Replay
{
    // 배틀 한 판의 리플레이: 월드를 다시 만들 정보와 플레이어 입력(Command) 목록.
    public class ReplayData
    {
        // 플레이어 입력. 기록된 tick 에 다시 적용된다.
        public abstract class Command : System.ICloneable
        {
            public int tick;

            public abstract void Apply(BattleWorld world);
            public abstract object Clone();
        }

        public class TeamData
        {
            public int teamFlag;
            public MonsterTeamInfo teamInfo;
        }

        public BattleType battleType;
        public int seed;
        public int cellSize;
        public int gridWidth;
        public int gridHeight;
        public List<TeamData> teams = new List<TeamData>();
        public List<Command> cmds = new List<Command>();
    }
}
