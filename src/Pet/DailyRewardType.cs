/*
 * Four values, Money, Crystals, GameItem and Custom, numbered 0 to 3.
 */
namespace Pet
{
	public enum DailyRewardType
	{
		Money,
		Crystals,
		GameItem,
		Custom
	}
}
