/*
 * The state a save slot holds: scene, floor, player location, inventories, recipes and monsters.
 * The mill inventories start null, and loading a save fills them in.
 */
using System.Collections.Generic;

public class GameStatus
{
    public string SceneName;
    public int CurrentFloor;
    public bool DisableGeneration;
    public bool ReturningFromSave;
    public SerializableVector3 PlayerLocation;
    public Inventory Inventory = new Inventory();
    public Inventory MillInventory;
    public Inventory MillReadyInventory;
    public List<Recipe> UnlockedFoodRecipes = new List<Recipe>();
    public List<Monster> Monsters = new List<Monster>();
    public List<Monster> MonstersExisted = new List<Monster>();
}
