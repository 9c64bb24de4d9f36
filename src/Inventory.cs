/*
 * An inventory is a list of items that starts empty.
 */
using System.Collections.Generic;

public class Inventory
{
    public List<Item> ItemList = new List<Item>();
}
