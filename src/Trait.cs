/// <summary>
/// A base trait with no data; StatTrait is the kind that names a stat.
/// </summary>
public class Trait
{
}
