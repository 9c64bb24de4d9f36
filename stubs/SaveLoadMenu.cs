// Stand-in for the game's save menu, which saves the dungeon (the dungeon and its generator are not part of
// this project): SaveGame writes the floor's file into "Dungeon Data", where Save picks it up.
using System.IO;

public class SaveLoadMenu
{
    public static SaveLoadMenu Instance = new SaveLoadMenu();

    public void SaveGame(int floor)
    {
        string folder = UnityEngine.Application.dataPath + "\\Dungeon Data\\";
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Floor" + floor + ".xml"), "<Floor>" + floor + "</Floor>");
    }
}
