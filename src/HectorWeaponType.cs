/// <summary>
/// Hector's weapons; the order indexes HectorWeaponManager.data and HectorObject.ps.
/// </summary>
public enum HectorWeaponType
{
	ParticleGatlingGuns,
	PlasmaCannons,
	SparkLaunchers,
}
