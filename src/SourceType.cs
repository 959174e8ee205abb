/// <summary>
/// ゲームマネージャの駆動モード.
/// </summary>
public enum SourceType
{
    /// <summary>
    /// Default is 0, so an unassigned mode field reads as Default.
    /// </summary>
    Default,
    Quest,
}
