/// <summary>
/// Boss model rendering mode reported by the boss state task; 0 means none has been set.
/// </summary>
public enum ModelRenderingMode
{
	GrobalColorNoShadow = 1,
	PlaneColorNoShadow = 2,
}
