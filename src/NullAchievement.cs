/*
 * Keeps achievement unlock flags in memory only. The dictionary is keyed by every Achievements
 * value and built lazily with each entry false; unlocking sets an entry true and logs it.
 * Initialization and the test action do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class NullAchievement : IAchievement {
	private Dictionary<int, bool> achievementsDic;

	public Dictionary<int, bool> AchievementsDic {
		get {
			if (achievementsDic == null) {
				achievementsDic = new Dictionary<int, bool>();
				foreach (var item in System.Enum.GetValues(typeof(Achievements))) {
					achievementsDic.Add((int)item, false);
				}
			}
			return achievementsDic;
		}
	}
	public bool IsInitialize {
		get {
			return true;
		}
	}
	public bool IsAchievement(Achievements type) {
		return AchievementsDic[(int)type];
	}

	public void UnLockAchievement(Achievements type) {
		AchievementsDic[(int)type] = true;
		Debug.Log("UnLockAchievement: " + type);
	}

	public void Initialize() {

	}

	public void testAction() {

	}
}
