//解禁条件.
public enum ReleaseConditionsNo
{
    /// <summary>
    /// Implicit values 0 and 1, so ReleaseConditions01 is the default.
    /// </summary>
    ReleaseConditions01,//クリアで解禁
    ReleaseConditions02,//設定で解禁
}
