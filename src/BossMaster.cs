/// <summary>
/// Spreadsheet table of BossMasterRecord rows, keyed by their int ID.
/// </summary>
public class BossMaster : SpreadSheet<BossMasterRecord, int>
{
}
