/// <summary>
/// An item known by its name alone; a new item's name is null.
/// </summary>
public class Item
{
    public string Name;
}
