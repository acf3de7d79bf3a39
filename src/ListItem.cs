/*
 * Serialized category entry: a LockItem with the multiplier and price assigned at startup.
 */
using System;

[Serializable]
public class ListItem
{
	public LockItem lockItem;

	public float multiplier;

	public int price;

	public bool useMultiplier = true;
}
