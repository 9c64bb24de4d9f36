/*
 * Holds five bread recipes and finds one by the name of its result.
 */
using System.Linq;

public class RecipeBook
{
    public Recipe WhiteBread = new Recipe { ItemResult = "White Bread" };
    public Recipe Baguette = new Recipe { ItemResult = "Baguette" };
    public Recipe BlackBread = new Recipe { ItemResult = "Black Bread" };
    public Recipe BurgerBun = new Recipe { ItemResult = "Burger Bun" };
    public Recipe Crumpet = new Recipe { ItemResult = "Crumpet" };

    public Recipe GetRecipe(string itemResult)
    {
        // Returns the first recipe whose result matches, or null when none does, as for "Rye".
        return new[] { WhiteBread, Baguette, BlackBread, BurgerBun, Crumpet }.FirstOrDefault(recipe => recipe.ItemResult == itemResult);
    }
}
