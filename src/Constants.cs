/// <summary>
/// The game's fixed numbers.
/// </summary>
public static class Constants
{
	/// <summary>
	/// The seconds each level gives; later levels use the last entry.
	/// </summary>
	public static readonly float[] TIME_PER_LEVEL = { 60, 50, 40, 30, 20 };

	public const int PATH_LENGTH = 5;
	public const float GHOST_STAY_TIME = 2f;

	public const float PLAYER_SPEED = 5f;
	public const float ATTACK_REACH = 2f;
	public const float ATTACK_TIME = .5f;
	public const float STUN_TIME = 1.5f;
}
