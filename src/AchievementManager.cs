/*
 * Forwards achievement checks, unlocks, initialization and the test action to an IAchievement
 * target, which the Target getter creates as a NullAchievement on first access and then reuses.
 */
using UnityEngine;

public class AchievementManager {
	private IAchievement target;

	public IAchievement Target {
		get {
			if (target == null) {
				target = new NullAchievement();
			}
			return target;
		}
	}
	public bool IsInitialize {
		get { return Target.IsInitialize; }
	}
	public bool IsAchievement(Achievements type) {
		return Target.IsAchievement(type);
	}
	public void UnLockAchievement(Achievements type) {
		Target.UnLockAchievement(type);
	}
	public void Initialize() {
		Target.Initialize();
	}
	public void TestAction() {
		Target.testAction();
	}
}
