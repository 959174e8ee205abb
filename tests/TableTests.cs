/*
 * Loads a weapon table from JSON and checks that rows are reached by position, with an index past
 * the end giving null, and by key, where ID 0 is never found and a duplicated key returns its last
 * row.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests : EngineTest
{
	[Fact]
	public void RowsReadByPositionAndKeyTheZeroKeyOnlyByPosition()
	{
		var table = ScriptableObject.CreateInstance<WeaponMaster>();
		JsonUtility.FromJsonOverwrite("{\"values\":[{\"ID_\":0,\"Name_\":\"Blank\"},{\"ID_\":1001,\"Name_\":\"Laser\"},{\"ID_\":1001,\"Name_\":\"Laser2\"}]}", table);

		Assert.Equal(3, table.Rows);
		Assert.Equal("Blank", table[0].Name);
		Assert.Null(table[3]);
		Assert.Null(table.Find(0));
		Assert.Equal("Laser2", table.Find(1001).Name);
		Assert.Null(table.Find(2001));
		Assert.Equal(new[] { 0, 1001, 1001 }, table.Select(r => r.ID));
	}
}
