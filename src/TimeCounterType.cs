/// <summary>
/// Five values, None first, numbered 0 to 4 by default.
/// </summary>
public enum TimeCounterType
{
	None,
	InHelixGame,
	InSlimeRoadGame,
	InGameHG,
	InTowerHit
}
