namespace UnMetalSaveManager;

public class SaveSlot
{
    public char SlotLetter { get; set; }
    public SavePool? SavePool { get; set; }
    public ShortcutProfile? ShortcutProfile { get; set; }

    // XmlSerializer adds the stored chapters to this list, so it starts empty.
    public List<Chapter> Chapters { get; set; } = new List<Chapter>();

    /// <summary>
    /// Parameterless constructor kept so XmlSerializer can build slots; the chapters come from
    /// the file.
    /// </summary>
    public SaveSlot()
    {
    }

    // A new save slot holds 10 chapters.
    public SaveSlot(char slotLetter)
    {
        SlotLetter = slotLetter;
        Chapters = new List<Chapter>
        {
            new Chapter(1), new Chapter(2), new Chapter(3), new Chapter(4), new Chapter(5),
            new Chapter(6), new Chapter(7), new Chapter(8), new Chapter(9), new Chapter(10)
        };
    }
}
