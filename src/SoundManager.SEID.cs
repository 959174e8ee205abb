public partial class SoundManager
{
	/// <summary>
	/// Sound ids named in code. The scripts do not give the number; this one is chosen outside
	/// every id the scripts use, so it must be matched by a row of the sound table.
	/// </summary>
	public static class SEID
	{
		public const int TARGET_DESTROY = 70090;
	}
}
