/*
 * Runs the XML save manager against a separate temporary data folder for each test, after a new
 * GameManager and player, a reset Status and a load of "Bakery". The tests cover the saved
 * position, reading slots, restoring status, scene and position, a one-time repair of an older
 * save, dungeon files kept with a slot, and failure on text that XML cannot hold.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The save manager works on static state: the game's status, the active scene and the data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveManagerTests
{
    private readonly IGenericPersistenceSaveManager saveManager = new PersistenceSaveManagerXML();
    /// <summary>
    /// Field initializers run before the constructor, so this GameManager is awake and subscribed
    /// before the constructor loads the scene.
    /// </summary>
    private readonly GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();

    public SaveManagerTests()
    {
        Application.dataPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Data");
        gameManager.Player = new GameObject("Player");
        // Status is static, so without this a test would see the previous test's status.
        GameManager.Status = new GameStatus();
        SceneManager.LoadScene("Bakery");
    }

    [Fact]
    public void SaveWritesTheSlotWithThePlayersPosition()
    {
        gameManager.Player.transform.position = new Vector3(1, 2, 3);

        Assert.True(saveManager.Save(1));

        // Slot 1 is written as savedata01.xml, and its PlayerLocation holds x, y and z in that
        // order.
        XElement location = XDocument.Load(Application.dataPath + "\\savedata01.xml").Root.Element("PlayerLocation");
        Assert.Equal(new[] { "1", "2", "3" }, location.Elements().Select(element => element.Value));
    }

    [Fact]
    public void GetSlotReadsASavedStatusAndNullForAnEmptySlot()
    {
        GameManager.Status.CurrentFloor = 4;
        saveManager.Save(1);

        Assert.Equal(4, saveManager.GetSlot(1).CurrentFloor);
        Assert.Null(saveManager.GetSlot(2));
    }

    [Fact]
    public void LoadRestoresTheStatusSceneAndPlayerAndFailsOnAnEmptySlot()
    {
        gameManager.Player.transform.position = new Vector3(1, 2, 3);
        GameManager.Status.CurrentFloor = 4;
        saveManager.Save(1);
        // Changes the position, scene and status after saving, so the assertions below pass only
        // if Load restores them.
        gameManager.Player.transform.position = new Vector3(0, 0, 0);
        SceneManager.LoadScene("Mill");
        GameManager.Status = new GameStatus();

        Assert.True(saveManager.Load(1));

        Assert.Equal(4, GameManager.Status.CurrentFloor);
        Assert.Equal("Bakery", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(1, 2, 3), gameManager.Player.transform.position);
        Assert.False(saveManager.Load(2));
    }

    [Fact]
    public void LoadRepairsAnOlderSaveOnceAndKeepsItRepaired()
    {
        GameManager.Status.UnlockedFoodRecipes.AddRange(new[] { new Recipe { ItemResult = "Baguette" }, new Recipe { ItemResult = "Baguette" } });
        GameManager.Status.Inventory.ItemList.AddRange(new[] { new Item(), new Item { Name = "Flour" } });
        GameManager.Status.Monsters.Add(OlderMonster());
        GameManager.Status.MonstersExisted.Add(OlderMonster());
        // Two round trips: the second load checks that the repair does not apply twice, for
        // example by appending recipes or renaming traits again.
        saveManager.Save(1);

        saveManager.Load(1);
        saveManager.Save(1);
        saveManager.Load(1);

        GameStatus status = GameManager.Status;
        // The duplicate Baguette is kept once, and the four missing recipes follow in RecipeBook
        // order.
        Assert.Equal(new[] { "Baguette", "White Bread", "Black Bread", "Burger Bun", "Crumpet" }, status.UnlockedFoodRecipes.Select(recipe => recipe.ItemResult));
        Assert.NotNull(status.MillInventory);
        Assert.NotNull(status.MillReadyInventory);
        // The item without a name is dropped.
        Assert.Equal("Flour", Assert.Single(status.Inventory.ItemList).Name);
        Assert.All(status.Monsters.Concat(status.MonstersExisted), monster =>
        {
            Assert.Equal("QuickOnTheWing", monster.SpeciesTraits[0].TraitName);
            // One trait for each stat, prefixed with the type: the existing Stamina stays first
            // and the rest follow the enum's order.
            Assert.Equal(new[] { "GriffinStamina", "GriffinPhysique", "GriffinIntuition", "GriffinSwiftness" }, monster.BloodlineTraits.Select(trait => trait.TraitName));
            // With equal parents, 0 and 0, only the first is kept.
            Assert.Equal(-1, monster.Parent2);
        });
    }

    [Fact]
    public void DungeonDataIsSavedWithItsSlotAndLoadedBack()
    {
        string dungeonData = Application.dataPath + "\\Dungeon Data\\";
        SceneManager.LoadScene("Dungeon");
        GameManager.Status.CurrentFloor = 3;

        saveManager.Save(1);
        // A file left by a later run, which Load must replace with the slot's copy.
        File.WriteAllText(Path.Combine(dungeonData, "Floor9.xml"), "a later run");
        saveManager.Load(1);

        // Saving in the Dungeon scene copies floor 3's file into the slot's own "Dungeon Data 1"
        // folder.
        Assert.Equal(new[] { "Floor3.xml" }, Directory.GetFiles(Application.dataPath + "\\Dungeon Data 1\\").Select(Path.GetFileName));
        Assert.Equal(new[] { "Floor3.xml" }, Directory.GetFiles(dungeonData).Select(Path.GetFileName));
        Assert.True(GameManager.Status.DisableGeneration);
        Assert.True(GameManager.Status.ReturningFromSave);
    }

    [Fact]
    public void SaveFailsWhenTheStatusCannotBeWrittenAsXml()
    {
        // XML 1.0 cannot hold U+0001, so Save reports false instead of throwing.
        GameManager.Status.Inventory.ItemList.Add(new Item { Name = "\u0001" });

        Assert.False(saveManager.Save(1));
    }

    // A monster saved before the stat traits and the trait renaming, whose two parents are the same.
    private static Monster OlderMonster()
    {
        // Both parents are 0, and the species trait uses its older spaced name.
        Monster monster = new Monster { Type = "Griffin", Parent1 = 0, Parent2 = 0 };
        monster.SpeciesTraits.Add(new TraitEntry("Quick on the Wing"));
        monster.BloodlineTraits.Add(new TraitEntry("GriffinStamina"));
        return monster;
    }
}
