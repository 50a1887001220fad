// What the running raid, survival season and world boss share: phases that follow one another by their keep times; the
// survival and the world boss also what each team did in the round, ranked by its score.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    static class Round
    {
        // The index of the phase that a round begun at start is in (the last one lasts on), and when that phase began.
        public static int Phase(long start, long now, out long since, params long[] keepTimes)
        {
            int phase = 0;
            for (since = start; phase < keepTimes.Length && now >= since + keepTimes[phase]; phase++)
                since += keepTimes[phase];
            return phase;
        }
    }

    class Round<TRecord> where TRecord : RoundRecord, new()
    {
        public string uid;
        public Dictionary<string, TRecord> teams = new Dictionary<string, TRecord>();   // by team

        public TRecord Record(string teamName)
        {
            TRecord record;
            if (!teams.TryGetValue(teamName, out record))
                teams[teamName] = record = new TRecord();
            return record;
        }

        // The teams that have fought in the round, the highest score first.
        public List<string> Ranking()
        {
            return teams.Where(t => t.Value.Fought()).OrderByDescending(t => t.Value.score).Select(t => t.Key).ToList();
        }
    }

    abstract class RoundRecord
    {
        public int score;
        public bool rewarded;

        public abstract bool Fought();
    }
}
