/*
 * Holds a chosen mission's id, period and difficulty as plain fields.
 */
using UnityEngine;

/// <summary>
/// 選択されたミッション情報
/// </summary>
public class SelectedMission {
	public int			 MissionId;
	public Periods		 MissionPeriod;
	public Difficulties	 MissionDifficulty;
}
