/*
 * A monster's direct family as a list of integers, empty at first.
 */
using System.Collections.Generic;

public class Lineage
{
    public List<int> DirectFamily = new List<int>();
}
