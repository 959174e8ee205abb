/// <summary>
/// Wraps an IRanking that the Target getter creates as a NullRanking on first use. It forwards
/// initialization, score submission and range queries, and SetScore ignores whatever the target
/// returns.
/// </summary>
class RankingManager {
    private IRanking target;

    public IRanking Target {
        get {
            if (target == null) {
                target = new NullRanking();
            }
            return target;
        }
    }
    public bool IsInitialize {
        get { return Target.IsInitialize; }
    }
    public void Initialize() {
        Target.Initialize();
    }
    public void SetScore(RankingType type, uint score) {
        Target.SetScore(type, score);
    }
    public void GetRangeOfRanks(RankingType type, uint startRank, uint range) {
        Target.GetRangeOfRanks(type, startRank, range);
    }
}
