/// <summary>
/// Battle tuning values are held here as compile-time constants, plus one static readonly vector
/// for the explosion effect offset; the class holds no state and no instance members.
/// </summary>
public class BattleConstant
{
	public const float GameOverDelay = 2.0f;

	public const float DeadDelay = 3.0f;

	public static readonly UnityEngine.Vector3 ExplosionEffectOffset = new UnityEngine.Vector3(0.0f, 0.7f, 0.0f);

	public const int CellResoultion = 1000;
	public const int CellSize = 40;

	public const int GridWidth = 16;
	public const int GridHeight = 7;

	public const int MaxFormationWidth = 7;
	public const int MaxFormationHeight = 7;

	public const float AdvanceDelay = 0.033f;

	public const float FinishCountDuration = 2.0f;
}
