namespace UnMetalSaveManager;

public class Chapter
{
    public int ChapterNumber { get; set; }
    public bool OverrideSavePool { get; set; }
    public SavePool? SavePool { get; set; }
    public SaveGame? SaveGame { get; set; }
    public bool OverrideShortcutProfile { get; set; }
    public ShortcutProfile? ShortcutProfile { get; set; }

    public bool HasSavePool => SavePool != null;

    /// <summary>
    /// Falls back to defaultPool whenever this chapter has no pool; OverrideSavePool is not
    /// consulted.
    /// </summary>
    public SavePool? EffectiveSavePool(SavePool defaultPool)
    {
        return SavePool ?? defaultPool;
    }

    public bool HasShortcutProfile => ShortcutProfile != null;

    public ShortcutProfile? EffectiveShortcutProfile(ShortcutProfile defaultProfile)
    {
        return ShortcutProfile ?? defaultProfile;
    }

    public Chapter()
    {
    }

    public Chapter(int number)
    {
        ChapterNumber = number;
    }

    /// <summary>
    /// Slot 'a', chapter 3 gives "game_unmetal_part_3.sav"; slot 'b' gives
    /// "game_unmetal_slot_b_chapter_3.sav". The test is case-sensitive, so 'A' takes the slot form.
    /// </summary>
    public string OutputFileName(char slot)
    {
        string slotId = "";
        string type = "part";
        if (!slot.Equals('a'))
        {
            slotId = $"_slot_{slot}";
            type = "chapter";
        }

        return $"game_unmetal{slotId}_{type}_{ChapterNumber}.sav";
    }
}
