/*
 * Two values, Coins and Crystals, numbered 0 and 1 by default.
 */
namespace Pet
{
	public enum CurrencyType
	{
		Coins,
		Crystals
	}
}
