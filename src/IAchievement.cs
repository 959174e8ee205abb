/// <summary>
/// Achievement service (SystemManager.AchivementManager).
/// </summary>
public interface IAchievement
{
	bool IsInitialize { get; }
	bool IsAchievement(Achievements type);
	void UnLockAchievement(Achievements type);
	void Initialize();
	void testAction();
}
