/// <summary>
/// The four stats; a trait name that ends with one of them yields a StatTrait.
/// </summary>
public enum StatModifiers
{
    Physique,
    Stamina,
    Intuition,
    Swiftness
}
