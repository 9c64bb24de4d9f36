/// <summary>
/// A recipe identified by the name of the item it produces.
/// </summary>
public class Recipe
{
    public string ItemResult;
}
