/// <summary>
/// Spreadsheet table of EnemyMasterRecord rows, keyed by their int ID.
/// </summary>
public class EnemyMaster : SpreadSheet<EnemyMasterRecord, int>
{
}
