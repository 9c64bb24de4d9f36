/*
 * A monster's type, its parents (both -1 by default), its lineage, and its species and bloodline
 * traits stored by name.
 */
using System.Collections.Generic;

public class Monster
{
    public string Type;
    public int Parent1 = -1;
    public int Parent2 = -1;
    public Lineage Lineage = new Lineage();
    public List<TraitEntry> SpeciesTraits = new List<TraitEntry>();
    public List<TraitEntry> BloodlineTraits = new List<TraitEntry>();
}
