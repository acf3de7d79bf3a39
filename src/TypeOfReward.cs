/// <summary>
/// TimeBasedItem.OnVideoShown grants its reward through a different controller call for Free, Video
/// and Nomoney.
/// </summary>
public enum TypeOfReward
{
	Free,
	Video,
	Nomoney,
	Hint
}
