namespace UnMetalSaveManager;

public class SaveSlot
{
    public char SlotLetter { get; set; }
    public SavePool? SavePool { get; set; }
    public ShortcutProfile? ShortcutProfile { get; set; }

    // A save slot holds 10 chapters.
    public List<Chapter> Chapters { get; set; } = new List<Chapter>
    {
        new Chapter(1), new Chapter(2), new Chapter(3), new Chapter(4), new Chapter(5),
        new Chapter(6), new Chapter(7), new Chapter(8), new Chapter(9), new Chapter(10)
    };

    /// <summary>
    /// Parameterless constructor kept so XmlSerializer can build slots; chapters default to 1
    /// through 10.
    /// </summary>
    public SaveSlot()
    {
    }

    public SaveSlot(char slotLetter)
    {
        SlotLetter = slotLetter;
    }
}
