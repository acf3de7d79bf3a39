/// <summary>
/// Three values, Both, InGame and Offline, numbered 0 to 2.
/// </summary>
public enum TimeCountType
{
	Both,
	InGame,
	Offline
}
