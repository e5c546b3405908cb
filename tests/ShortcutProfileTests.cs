/*
 * Checks shortcut profiles and profiles against fresh temp folders: a saved profile loads back
 * intact, missing folders load nothing, the profile loader skips shortcut files, edits can be
 * cancelled or trimmed, and arrow keys display as right-stick names.
 */
using System.Xml.Serialization;
using UnMetalSaveManager;
using Xunit;

public class ShortcutProfileTests
{
    static Item Gun => Items.Instance.FromId(Items.Ids.Gun);
    static Item Lighter => Items.Instance.FromId(Items.Ids.Lighter);

    /// <summary>
    /// A new GUID path each call, not created here, so a loader given it sees a folder that does
    /// not exist.
    /// </summary>
    static string TempFolder() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    [Fact]
    public void SavedProfileLoadsBackWithItsNameItemsAndKeys()
    {
        var folder = TempFolder();
        var profile = new ShortcutProfile("Stealth");
        profile.AddShortcut(Gun, 'G');
        profile.AddShortcut(Lighter, (int)Shortcut.KeyCodes.Left);

        profile.SaveTo(folder);
        var loaded = Assert.Single(ShortcutProfile.LoadAll(folder, Items.Instance.All));

        Assert.Equal("Stealth", loaded.Name);
        // KeyCodes.Left is expected to load back as 3.
        Assert.Equal(new[] { (Gun, (int)'G'), (Lighter, 3) }, loaded.Shortcuts.Select(s => (s.Item, s.Key)));
    }

    [Fact]
    public void FirstStartWithNoFoldersLoadsNoProfiles()
    {
        Assert.Empty(ShortcutProfile.LoadAll(TempFolder(), Items.Instance.All));
        Assert.Empty(Profile.LoadAll(TempFolder()));
    }

    [Fact]
    public void ProfilesFolderLoadsOnlyProfileFilesWithTheirOwnSlotsAndChapters()
    {
        var folder = TempFolder();
        new ShortcutProfile("Stealth").SaveTo(folder);
        // File.Create needs the folder to exist, so this relies on SaveTo above having created it.
        using (var file = File.Create(Path.Combine(folder, Paths.Profile("Main"))))
            new XmlSerializer(typeof(Profile)).Serialize(file, new Profile("Main"));

        var loaded = Assert.Single(Profile.LoadAll(folder));

        // A profile made with only a name is expected to load with slots a, b and c, each holding
        // chapters 1 to 10.
        Assert.Equal(new[] { 'a', 'b', 'c' }, loaded.SaveSlots.Select(s => s.SlotLetter));
        Assert.All(loaded.SaveSlots, s => Assert.Equal(Enumerable.Range(1, 10), s.Chapters.Select(c => c.ChapterNumber)));
    }

    [Fact]
    public void CancelEditRestoresBackupAndEndEditDropsIncompleteRows()
    {
        var profile = new ShortcutProfile("Edit");
        profile.AddShortcut(Gun, 'G');

        profile.BeginEdit();
        // BeginEdit is expected to append a blank row whose item is null, making two rows.
        Assert.Equal(2, profile.Shortcuts.Count);
        Assert.Null(profile.Shortcuts[1].Item);
        profile.Shortcuts[0].Key = 'H';
        profile.CancelEdit();
        Assert.Equal('G', Assert.Single(profile.Shortcuts).Key);

        profile.BeginEdit();
        // A zero key and the None item both make rows incomplete, so EndEdit should drop them and
        // the blank row, leaving only Gun.
        profile.AddShortcut(Lighter, 0);
        profile.AddShortcut(Items.Instance.FromId(Items.Ids.None), 'N');
        profile.EndEdit();
        Assert.Same(Gun, Assert.Single(profile.Shortcuts).Item);
    }

    [Fact]
    public void KeyShowsArrowKeysAsRightStickAndOthersAsTheirCharacter()
    {
        // Arrow key codes display as "RS " followed by the direction.
        Assert.Equal("RS Down", new Shortcut(Gun, (int)Shortcut.KeyCodes.Down).KeyChar);
        Assert.Equal("7", new Shortcut(Gun, '7').KeyChar);
    }
}
