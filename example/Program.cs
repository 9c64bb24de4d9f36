// Plays Unity's part and the save menu's: DATA_FOLDER, then pairs such as "save 1", "load 1", "slot 1", run in order.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Saves are written under this folder, for example slot 1 as savedata01.xml.
Application.dataPath = args[0];
// AddComponent runs Awake, which subscribes to sceneLoaded, so this must come before LoadScene for
// the scene name to reach Status.
GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
gameManager.Player = new GameObject("Player");
SceneManager.LoadScene("Bakery");
IGenericPersistenceSaveManager saveManager = new PersistenceSaveManagerXML();

// Reads command and slot pairs, and skips an unpaired last argument; with four arguments, only the
// pair at 1 and 2 runs.
for (int i = 1; i + 1 < args.Length; i += 2)
{
    int slot = int.Parse(args[i + 1]);
    if (args[i] == "save")
    {
        Console.WriteLine("save " + slot + ": " + saveManager.Save(slot));
    }
    else if (args[i] == "load")
    {
        bool loaded = saveManager.Load(slot);
        Vector3 position = gameManager.Player.transform.position;
        Console.WriteLine("load " + slot + ": " + loaded + ", player at " + position.x + ", " + position.y + ", " + position.z);
    }
    else if (args[i] == "slot")
    {
        GameStatus status = saveManager.GetSlot(slot);
        Console.WriteLine(status == null ? "slot " + slot + ": empty"
            : "slot " + slot + ": scene " + status.SceneName + ", floor " + status.CurrentFloor + ", " + status.Monsters.Count + " monsters");
    }
}
