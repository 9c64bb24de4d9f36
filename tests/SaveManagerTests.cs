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
    private readonly GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();

    public SaveManagerTests()
    {
        Application.dataPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Data");
        gameManager.Player = new GameObject("Player");
        GameManager.Status = new GameStatus();
        SceneManager.LoadScene("Bakery");
    }

    [Fact]
    public void SaveWritesTheSlotWithThePlayersPosition()
    {
        gameManager.Player.transform.position = new Vector3(1, 2, 3);

        Assert.True(saveManager.Save(1));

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
        gameManager.Player.transform.position = new Vector3(0, 0, 0);
        SceneManager.LoadScene("Mill");
        GameManager.Status = new GameStatus();

        Assert.True(saveManager.Load(1));

        Assert.Equal(4, GameManager.Status.CurrentFloor);
        Assert.Equal("Bakery", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(1, 2, 3), gameManager.Player.transform.position);
        Assert.False(saveManager.Load(2));
    }
}
