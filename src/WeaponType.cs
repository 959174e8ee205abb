/// <summary>
/// 武器名
/// </summary>
public enum WeaponType
{
	Normal,
	Extention,
	Wide,
	homing,
	Laser,

	PlayerPattern1,
	PlayerPattern2,

	/// <summary>
	/// Max is 7, the number of members above it; new weapons must go before it.
	/// </summary>
	Max,

};
