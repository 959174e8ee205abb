/*
 * Defines a sound row pairing an AudioClip with its type, verb, group and volume. SoundMaster
 * stores these rows keyed by ID.
 */
using UnityEngine;
using System;

[Serializable]
public class SoundMasterRecord : ISpreadSheetRecord<int>
{
		[SerializeField] private int ID_;
		/// <summary>
		/// The clip is an asset reference serialized into the table itself rather than named by a
		/// string.
		/// </summary>
		[SerializeField] private AudioClip AudioClip_;
		[SerializeField] private SoundTypes SoundType_;
		[SerializeField] private SoundVerbs SoundVerb_;
		[SerializeField] private int Group_;
		[SerializeField] private float Volume_;

		public int ID
    {
        get { return ID_; }
    }

		public AudioClip AudioClip
		{
				get { return AudioClip_; }
		}

		public SoundTypes SoundType
		{
				get { return SoundType_; }
		}

		public SoundVerbs SoundVerb
		{
				get { return SoundVerb_; }
		}

		public int Group
		{
				get { return Group_; }
		}

		public float Volume
		{
				get { return Volume_; }
		}
		
    
    /// <summary>
    /// An ID of 0 is not indexed; such a row can only be reached by row position or enumeration.
    /// </summary>
    public int GetKey()
    {
		    return ID;
    }
}

public class SoundMaster : SpreadSheet<SoundMasterRecord, int>
{
}
