using System;

/// <summary>
/// One row of a key assignment table in a form the JSON serializer can store (it cannot store
/// arrays of arrays).
/// </summary>
[Serializable]
public class KeyAssignRow
{
	public string[] keys;

	public static KeyAssignRow[] FromTable(string[][] table)
	{
		if (table == null)
		{
			return null;
		}
		var rows = new KeyAssignRow[table.Length];
		for (int i = 0; i < table.Length; i++)
		{
			rows[i] = new KeyAssignRow { keys = table[i] == null ? new string[0] : (string[])table[i].Clone() };
		}
		return rows;
	}

	public static string[][] ToTable(KeyAssignRow[] rows)
	{
		if (rows == null)
		{
			return null;
		}
		var table = new string[rows.Length][];
		for (int i = 0; i < rows.Length; i++)
		{
			table[i] = (rows[i] == null || rows[i].keys == null) ? new string[0] : (string[])rows[i].keys.Clone();
		}
		return table;
	}
}
