using System;
using System.Xml.Serialization;

public class TraitEntry
{
    public string TraitName;

    /// <summary>
    /// Needed by XmlSerializer.
    /// </summary>
    public TraitEntry()
    {
    }

    public TraitEntry(string traitName)
    {
        TraitName = traitName;
    }

    // Not saved: a stat trait is named after the monster's type and its modifier ("GriffinPhysique").
    [XmlIgnore]
    public Trait Trait
    {
        get
        {
            // Checks modifiers in enum order and builds a new object on every get; a null
            // TraitName throws.
            foreach (StatModifiers modifier in Enum.GetValues(typeof(StatModifiers)))
            {
                if (TraitName.EndsWith(modifier.ToString()))
                {
                    return new StatTrait { Modifier = modifier };
                }
            }
            return new Trait();
        }
    }
}
