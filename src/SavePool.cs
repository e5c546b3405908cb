using System.IO;

namespace UnMetalSaveManager;

// Stores save files for a single "pool".
public class SavePool
{
    public List<SaveGame> SaveGames { get; set; } = new List<SaveGame>();

    // Kept so XmlSerializer can build the pools that a profile file holds.
    public SavePool()
    {
    }

    /// <summary>
    /// Always holds ten entries, with chapter N at index N-1. Whether each file exists is not
    /// checked here.
    /// </summary>
    public SavePool(string directoryPath)
    {
        // Track the ten chapter files in this directory.
        for (int chapterNum = 1; chapterNum <= 10; chapterNum++)
        {
            SaveGame save = new SaveGame(Path.Combine(directoryPath, $"game_part_{chapterNum}.sav"));
            SaveGames.Add(save);
        }
    }
}
