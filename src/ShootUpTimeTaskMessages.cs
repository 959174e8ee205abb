/// <summary>
/// 撃墜タイムタスクのメッセージ.
/// </summary>
public enum ShootUpTimeTaskMessages
{
	/// <summary>
	/// Start is explicitly 0; KillEnemy and AddEnemy follow at 1 and 2.
	/// </summary>
	Start = 0,
	KillEnemy,
	AddEnemy,
};
