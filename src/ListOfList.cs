/*
 * Named category of ListItem entries; GetLockItemCategoryName returns this name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ListOfList
{
	public string name;

	public List<ListItem> listItems = new List<ListItem>();
}
