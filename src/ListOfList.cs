/*
 * Serializable containers holding a list of entries, each pairing a LockItem with price and
 * multiplier settings.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class ListOfList
{
    public List<ListItem> listItems = new List<ListItem>();

}
[Serializable]
public class ListItem
{
    public LockItem lockItem;
    public bool useMultiplier = true;
    public float multiplier;
    public int price;
}
