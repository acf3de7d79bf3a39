/*
 * Two values, Vertical and Custom, numbered 0 and 1 by default.
 */
namespace Pet
{
	public enum TableGridType
	{
		Vertical,
		Custom
	}
}
