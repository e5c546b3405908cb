namespace UnMetalSaveManager;

public class SaveSlotViewModel
{
    public SaveManager Manager { get; set; }
    public SaveSlot Slot { get; set; }
    public List<Chapter> Chapters { get; set; }

    public SaveSlotViewModel(SaveManager saveManager, SaveSlot slot)
    {
        Manager = saveManager;
        Slot = slot;
        // This is the slot's own list, not a copy, so edits show in both.
        Chapters = slot.Chapters;
    }
}
