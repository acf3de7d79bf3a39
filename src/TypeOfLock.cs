/// <summary>
/// Two values, Simple and Shop, numbered 0 and 1.
/// </summary>
public enum TypeOfLock
{
	Simple,
	Shop
}
