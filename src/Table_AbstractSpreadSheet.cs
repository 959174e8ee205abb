/*
 * Keeps a table of records as a Unity asset. Unity serialization fills the record array. OnEnable
 * builds a key-to-record dictionary from each record's GetKey, and Find reads that dictionary,
 * building it first if it is missing. The integer indexer and the enumerator read the array
 * directly, in row order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ISpreadSheet : ScriptableObject
{
		public virtual void SetData(List<object> data)
		{
		}
}

public class SpreadSheetParseExceotion : Exception
{
		public SpreadSheetParseExceotion()
		{
		}

		public SpreadSheetParseExceotion(string message)
				: base(message)
		{
		}

		protected SpreadSheetParseExceotion(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
		{
		}

		public SpreadSheetParseExceotion(string message, Exception innerException)
				: base(message, innerException)
		{
		}
}

public class SpreadSheet<RECORDTYPE, KEYTYPE> : ISpreadSheet, IEnumerable<RECORDTYPE>, System.Collections.IEnumerable
        where RECORDTYPE : ISpreadSheetRecord<KEYTYPE>, new()
				where KEYTYPE : IComparable
{
		public RECORDTYPE this[int row]
		{
				get
				{
						// A missing array or a row outside 0..Length-1 gives default(RECORDTYPE),
						// which is null for class records, instead of throwing.
						if (values == null
                || row < 0
                 || (row >= values.Length))
						{
								return default(RECORDTYPE);
						}
						return values[row];
				}
		}

		public int Rows
		{
				get
				{
						return values.Length;
				}
		}

		Dictionary<KEYTYPE, RECORDTYPE> indexTable;

		// table values.
		[SerializeField]
    private RECORDTYPE[] values;

		public override void SetData(List<object> data)
		{
		}

		public void OnEnable()
        {
				// The dictionary is built at most once. While values is null, indexTable stays
				// null.
				if (this.values != null
                    && indexTable == null)
                {
						indexTable = MakeIndex(
                    (RECORDTYPE i) =>
                    {
                            return i.GetKey();
                    }
						);
				}
		}

		public RECORDTYPE Find(KEYTYPE id)
        {

				// Calling OnEnable here builds the index on the first lookup if Unity has not yet
				// enabled the asset.
				OnEnable();

				if (!indexTable.ContainsKey(id))
				{
						return default(RECORDTYPE);
				}

				return indexTable[id];
		}

		public Dictionary<KEYTYPE, RECORDTYPE> MakeIndex(Func<RECORDTYPE, KEYTYPE> filter)
        {
				var ret = new Dictionary<KEYTYPE, RECORDTYPE>();
				foreach (var i in this.values)
				{
						var key = filter(i);

						// Records whose key equals the type's default are left out, so an int key
						// of 0 is never found. A later row with a repeated key overwrites the
						// earlier one. Example: keys 3, 0, 3 give a single entry, 3, holding the
						// third row.
						if (key.CompareTo(default(KEYTYPE)) != 0)
								ret[key] = i;
				}

				return ret;
		}

		public IEnumerator<RECORDTYPE> GetEnumerator()
		{
				// Rows are yielded in array order, including those left out of the index.
				foreach (var record in this.values)
				{
						yield return record;
				}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
				return this.GetEnumerator();
		}
}
