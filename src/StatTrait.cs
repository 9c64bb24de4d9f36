/// <summary>
/// A trait that modifies one of the four stats.
/// </summary>
public class StatTrait : Trait
{
    public StatModifiers Modifier;
}
