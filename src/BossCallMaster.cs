/// <summary>
/// Spreadsheet table of BossCallMasterRecord rows, keyed by their int ID.
/// </summary>
public class BossCallMaster : SpreadSheet<BossCallMasterRecord, int>
{
}
