/*
 * Saves and loads numbered game slots as XML files in the application data folder, each paired
 * with an optional "Dungeon Data N" folder. Save writes GameManager.Status to the slot file, then
 * replaces the slot's dungeon folder with a copy of the working "Dungeon Data" folder. Load does
 * the reverse: it deserializes the slot into GameManager.Status, patches older data in place,
 * restores the working dungeon folder from the slot copy, and only then starts the scene load.
 * GetSlot reads a slot without touching any shared state. DirectoryCopy is the recursive copy used
 * in both directions.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no fields, so every call rebuilds its paths from Application.dataPath and the slot number.
/// </summary>
public class PersistenceSaveManagerXML : IGenericPersistenceSaveManager
{
    /// <summary>
    /// Returns the deserialized status for the slot, or null when its file does not exist, leaving
    /// GameManager.Status unchanged.
    /// </summary>
    public GameStatus GetSlot(int slot)
    {
        // The slot number is left-padded to two digits, so slot 3 gives "savedata03.xml", while
        // slot 123 stays "savedata123.xml" because PadLeft never truncates.
        string filePath = UnityEngine.Application.dataPath + "\\savedata" + slot.ToString().PadLeft(2, '0') + ".xml";

        if (File.Exists(filePath))
        {
            System.IO.FileStream oReadStream = new System.IO.FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer ser = new XmlSerializer(typeof(GameStatus));
            // DTDs are prohibited and no resolver is set, so a file containing a DTD fails with an
            // XmlException instead of being processed.
            XmlReader xmlReader = XmlReader.Create(oReadStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            GameStatus newStatus = (GameStatus)ser.Deserialize(xmlReader);

            // Only the underlying stream is closed; if Deserialize throws, the exception
            // propagates before this line runs.
            oReadStream.Close();
            return newStatus;
        }
        return null;
    }
    /// <summary>
    /// Returns false without side effects when the slot file is missing; otherwise replaces the
    /// global status, patches it, swaps dungeon files and starts loading the saved scene, returning
    /// true.
    /// </summary>
    public bool Load(int slot)
    {
        string filePath = UnityEngine.Application.dataPath + "\\savedata" + slot.ToString().PadLeft(2, '0') + ".xml";

        if (File.Exists(filePath))
        {
            System.IO.FileStream oReadStream = new System.IO.FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            XmlSerializer ser = new XmlSerializer(typeof(GameStatus));
            XmlReader xmlReader = XmlReader.Create(oReadStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            GameStatus newStatus = (GameStatus)ser.Deserialize(xmlReader);
            // The loaded object becomes the global status first, because every step below edits
            // GameManager.Status in place.
            GameManager.Status = newStatus;
            oReadStream.Close();

            Singleton<GameManager>.Instance.InitRandom(0);
            Singleton<GameManager>.Instance.LoadPositionFromStatus = true;

            // This snapshot of result items is taken before any additions, so each check below
            // compares against the loaded list only.
            var unlockedRecipes = GameManager.Status.UnlockedFoodRecipes.Select(recipe => recipe.ItemResult).ToList();
            // Each of the five bread recipes is appended only if no loaded recipe has the same
            // ItemResult.
            if (!unlockedRecipes.Contains(Singleton<GameManager>.Instance.RecipeBook.WhiteBread.ItemResult))
            {
                GameManager.Status.UnlockedFoodRecipes.Add(Singleton<GameManager>.Instance.RecipeBook.WhiteBread);
            }
            if (!unlockedRecipes.Contains(Singleton<GameManager>.Instance.RecipeBook.Baguette.ItemResult))
            {
                GameManager.Status.UnlockedFoodRecipes.Add(Singleton<GameManager>.Instance.RecipeBook.Baguette);
            }
            if (!unlockedRecipes.Contains(Singleton<GameManager>.Instance.RecipeBook.BlackBread.ItemResult))
            {
                GameManager.Status.UnlockedFoodRecipes.Add(Singleton<GameManager>.Instance.RecipeBook.BlackBread);
            }
            if (!unlockedRecipes.Contains(Singleton<GameManager>.Instance.RecipeBook.BurgerBun.ItemResult))
            {
                GameManager.Status.UnlockedFoodRecipes.Add(Singleton<GameManager>.Instance.RecipeBook.BurgerBun);
            }
            if (!unlockedRecipes.Contains(Singleton<GameManager>.Instance.RecipeBook.Crumpet.ItemResult))
            {
                GameManager.Status.UnlockedFoodRecipes.Add(Singleton<GameManager>.Instance.RecipeBook.Crumpet);
            }

            // Rebuilds the list from distinct result items, looking each one up in RecipeBook, so
            // a recipe saved twice comes back once and every entry is the RecipeBook instance.
            unlockedRecipes = GameManager.Status.UnlockedFoodRecipes.Select(recipe => recipe.ItemResult).Distinct().ToList();
            GameManager.Status.UnlockedFoodRecipes.Clear();
            for (int i = 0; i < unlockedRecipes.Count; i++)
            {
                GameManager.Status.UnlockedFoodRecipes.Add(Singleton<GameManager>.Instance.RecipeBook.GetRecipe(unlockedRecipes[i]));
            }

            // Files without mill inventories get empty ones, so later code finds non-null
            // inventories.
            if (GameManager.Status.MillInventory == null)
            {
                GameManager.Status.MillInventory = new Inventory();
            }
            if (GameManager.Status.MillReadyInventory == null)
            {
                GameManager.Status.MillReadyInventory = new Inventory();
            }

            // For living monsters, trait entries named "Quick on the Wing" are replaced by new
            // entries named "QuickOnTheWing".
            for (int i = 0; i < GameManager.Status.Monsters.Count; i++)
            {
                for (int j = 0; j < GameManager.Status.Monsters[i].SpeciesTraits.Count; j++)
                {
                    if (GameManager.Status.Monsters[i].SpeciesTraits[j].TraitName == "Quick on the Wing")
                    {
                        GameManager.Status.Monsters[i].SpeciesTraits[j] = new TraitEntry("QuickOnTheWing");
                    }
                }
                // Bloodline entries whose Trait is a StatTrait are collected, and if there are
                // fewer than four, one entry named Type plus the modifier is added for each
                // missing modifier; a bloodline holding only Physique and Stamina gains
                // Type+"Intuition" and Type+"Swiftness".
                var convertedMonsterTraits = new System.Collections.Generic.List<StatTrait>();
                convertedMonsterTraits.AddRange(GameManager.Status.Monsters[i].BloodlineTraits.FindAll(t => t.Trait is StatTrait).Select(t => (StatTrait)t.Trait));

                if (convertedMonsterTraits.Count < 4)
                {
                    if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Physique))
                    {
                        GameManager.Status.Monsters[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.Monsters[i].Type + "Physique"));
                    }
                    if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Stamina))
                    {
                        GameManager.Status.Monsters[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.Monsters[i].Type + "Stamina"));
                    }
                    if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Intuition))
                    {
                        GameManager.Status.Monsters[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.Monsters[i].Type + "Intuition"));
                    }
                    if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Swiftness))
                    {
                        GameManager.Status.Monsters[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.Monsters[i].Type + "Swiftness"));
                    }
                }
            }

            // MonstersExisted gets the same "Quick on the Wing" rename as Monsters.
            for (int i = 0; i < GameManager.Status.MonstersExisted.Count; i++)
            {
                for (int j = 0; j < GameManager.Status.MonstersExisted[i].SpeciesTraits.Count; j++)
                {
                    if (GameManager.Status.MonstersExisted[i].SpeciesTraits[j].TraitName == "Quick on the Wing")
                    {
                        GameManager.Status.MonstersExisted[i].SpeciesTraits[j] = new TraitEntry("QuickOnTheWing");
                    }
                    var convertedMonsterTraits = new System.Collections.Generic.List<StatTrait>();
                    convertedMonsterTraits.AddRange(GameManager.Status.MonstersExisted[i].BloodlineTraits.FindAll(t => t.Trait is StatTrait).Select(t => (StatTrait)t.Trait));

                    if (convertedMonsterTraits.Count < 4)
                    {
                        if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Physique))
                        {
                            GameManager.Status.MonstersExisted[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.MonstersExisted[i].Type + "Physique"));
                        }
                        if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Stamina))
                        {
                            GameManager.Status.MonstersExisted[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.MonstersExisted[i].Type + "Stamina"));
                        }
                        if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Intuition))
                        {
                            GameManager.Status.MonstersExisted[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.MonstersExisted[i].Type + "Intuition"));
                        }
                        if (!convertedMonsterTraits.Exists(t => t.Modifier == StatModifiers.Swiftness))
                        {
                            GameManager.Status.MonstersExisted[i].BloodlineTraits.Add(new TraitEntry(GameManager.Status.MonstersExisted[i].Type + "Swiftness"));
                        }
                    }
                }
            }

            // Drops items whose Name is null or empty; the i-- keeps the index on the item that
            // shifted down, so for [A, "", B] removal at 1 makes i 0, then 1, and B is still
            // checked.
            for (int i = 0; i < GameManager.Status.Inventory.ItemList.Count; i++)
            {
                if (GameManager.Status.Inventory.ItemList[i].Name.IsNullOrEmpty())
                {
                    GameManager.Status.Inventory.ItemList.RemoveAt(i);
                    i--;
                }
            }

            // A monster whose two parent indices are equal gets Parent2 set to -1; out-of-range
            // removals in the try blocks are ignored.
            for (int i = 0; i < GameManager.Status.Monsters.Count; i++)
            {
                if (GameManager.Status.Monsters[i].Parent1 == GameManager.Status.Monsters[i].Parent2)
                {
                    try { GameManager.Status.Monsters[GameManager.Status.Monsters[i].Parent2].Lineage.DirectFamily.RemoveAt(i); } catch (ArgumentOutOfRangeException) { }
                    try { GameManager.Status.Monsters[i].Lineage.DirectFamily.RemoveAt(GameManager.Status.Monsters[i].Parent2); } catch (ArgumentOutOfRangeException) { }
                    GameManager.Status.Monsters[i].Parent2 = -1;
                }
            }
            for (int i = 0; i < GameManager.Status.MonstersExisted.Count; i++)
            {
                if (GameManager.Status.MonstersExisted[i].Parent1 == GameManager.Status.MonstersExisted[i].Parent2)
                {
                    try { GameManager.Status.MonstersExisted[GameManager.Status.MonstersExisted[i].Parent2].Lineage.DirectFamily.RemoveAt(i); } catch (ArgumentOutOfRangeException) { }
                    try { GameManager.Status.MonstersExisted[i].Lineage.DirectFamily.RemoveAt(GameManager.Status.MonstersExisted[i].Parent2); } catch (ArgumentOutOfRangeException) { }
                    GameManager.Status.MonstersExisted[i].Parent2 = -1;
                }
            }

            // The working folder is emptied and removed first because DirectoryCopy does not
            // overwrite, so leftover files would make the copy throw an IOException. Only
            // top-level files are deleted before the non-recursive Directory.Delete.
            if (Directory.Exists(UnityEngine.Application.dataPath + "\\Dungeon Data\\"))
            {
                DirectoryInfo di = new DirectoryInfo(UnityEngine.Application.dataPath + "\\Dungeon Data\\");

                foreach (FileInfo file in di.GetFiles())
                {
                    file.Delete();
                }
                Directory.Delete(UnityEngine.Application.dataPath + "\\Dungeon Data\\");
            }

            if (Directory.Exists(UnityEngine.Application.dataPath + "\\Dungeon Data " + slot + "\\"))
            {
                // The dungeon folder name uses the unpadded slot number, so slot 3 restores from
                // "Dungeon Data 3" while its XML is "savedata03.xml".
                DirectoryCopy(UnityEngine.Application.dataPath + "\\Dungeon Data " + slot + "\\", UnityEngine.Application.dataPath + "\\Dungeon Data\\", true);
            }

            // newStatus is the same object as GameManager.Status, so these flags are set on the
            // live status before the Dungeon scene loads.
            if (newStatus.SceneName == "Dungeon")
            {
                GameManager.Status.DisableGeneration = true;
                GameManager.Status.ReturningFromSave = true;
            }

            // The scene load is the final step, after status patches and dungeon files are in
            // place.
            LoadingScreenManager.LoadScene(newStatus.SceneName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false only when serialization throws InvalidOperationException; other exceptions
    /// propagate, and true is returned after the dungeon folder is refreshed.
    /// </summary>
    public bool Save(int slot)
    {
        // The player position is captured before serializing so the file holds it; this needs a
        // current Player object.
        GameManager.Status.PlayerLocation = new SerializableVector3(Singleton<GameManager>.Instance.Player.transform.position);

        // XmlSerializer reports serialization failures as InvalidOperationException, and on that
        // path the slot's dungeon folder is left untouched.
        try
        {
            string text = UnityEngine.Application.dataPath + "\\savedata" + slot.ToString().PadLeft(2, '0') + ".xml";
            // StreamWriter creates the file or overwrites an existing one.
            TextWriter writer = new StreamWriter(text);
            XmlSerializer ser = new XmlSerializer(typeof(GameStatus));

            // This message is logged before Serialize runs, so it appears even when serialization
            // fails.
            UnityEngine.Debug.Log("Object Serialized");
            ser.Serialize(writer, GameManager.Status);

            writer.Close();
            UnityEngine.Debug.Log("Saving to " + text);
        }
        catch (InvalidOperationException e)
        {
            UnityEngine.Debug.LogError(e.Data);
            UnityEngine.Debug.LogError(e.StackTrace);
            UnityEngine.Debug.LogError(e.Message);
            UnityEngine.Debug.LogError(e.InnerException);
            return false;
        }

        // The slot's old dungeon folder is removed before copying, because DirectoryCopy refuses
        // to overwrite existing files.
        if (Directory.Exists(UnityEngine.Application.dataPath + "\\Dungeon Data " + slot + "\\"))
        {
            DirectoryInfo di = new DirectoryInfo(UnityEngine.Application.dataPath + "\\Dungeon Data " + slot + "\\");

            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            Directory.Delete(UnityEngine.Application.dataPath + "\\Dungeon Data " + slot + "\\");
        }

        // In the Dungeon scene the current floor is handed to SaveLoadMenu before the copy below,
        // so anything it writes under the working folder is included.
        if (SceneManager.GetActiveScene().name == "Dungeon")
        {
            SaveLoadMenu.Instance.SaveGame(GameManager.Status.CurrentFloor);
        }
        if (Directory.Exists(UnityEngine.Application.dataPath + "\\Dungeon Data\\"))
        {
            DirectoryCopy(UnityEngine.Application.dataPath + "\\Dungeon Data\\", UnityEngine.Application.dataPath + "\\Dungeon Data " + slot + "\\", true);
        }
        return true;
    }

    /// <summary>
    /// Copies a directory's files and, when copySubDirs is true, recurses into each subdirectory.
    /// It throws DirectoryNotFoundException for a missing source and creates the destination as
    /// needed. Files are copied with overwrite false, so an existing target file raises an
    /// IOException and stops the copy partway.
    /// </summary>
    private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
    {
        // Get the subdirectories for the specified directory.
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);

        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        DirectoryInfo[] dirs = dir.GetDirectories();
        // If the destination directory doesn't exist, create it.
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        // Get the files in the directory and copy them to the new location.
        FileInfo[] files = dir.GetFiles();
        foreach (FileInfo file in files)
        {
            string temppath = Path.Combine(destDirName, file.Name);
            file.CopyTo(temppath, false);
        }

        // If copying subdirectories, copy them and their contents to new location.
        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = Path.Combine(destDirName, subdir.Name);
                // Each subdirectory is copied to a same-named folder under the destination,
                // passing the flag on unchanged.
                DirectoryCopy(subdir.FullName, temppath, copySubDirs);
            }
        }
    }
}
