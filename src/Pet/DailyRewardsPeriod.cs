namespace Pet
{
	/// <summary>
	/// The value of each member is its number of days.
	/// </summary>
	public enum DailyRewardsPeriod
	{
		Week = 7
	}
}
