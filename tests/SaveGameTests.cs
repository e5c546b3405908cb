/*
 * Builds a patterned raw save, compresses and encrypts it with fixed modifiers into a temp file,
 * and checks that loading, resetting shortcuts from a profile and saving again round-trips. It
 * also checks that a packed file with a flipped check byte is refused on load.
 */
using UnMetalSaveManager;
using Xunit;

public class SaveGameTests
{
    /// <summary>
    /// Offset in the decompressed bytes of one shortcut byte per item id, as the expected array
    /// below lays it out.
    /// </summary>
    const int ShortcutsBase = 2164;
    static readonly byte[] Modifiers = { 3, 1, 4, 1 };

    static byte[] RawSave()
    {
        // Smaller than SaveGame.Decompress's output buffer; every shortcut byte starts set.
        var raw = new byte[60000];
        // Values run 1..7 and are never zero, so clearing the shortcut range changes every byte in
        // it (i=6 gives 7, i=7 gives 1).
        for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % 7 + 1);
        return raw;
    }

    static string PackedSaveFile(byte[] raw)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sav");
        File.WriteAllBytes(path, SaveGame.Encrypt(SaveGame.Compress(raw), Modifiers));
        return path;
    }

    [Fact]
    public void ProfileWrittenIntoSaveReadsBackWithOnlyItsKeys()
    {
        var raw = RawSave();
        var profile = new ShortcutProfile("Test");
        profile.AddShortcut(Items.Instance.FromId(Items.Ids.Lighter), 'L');
        profile.AddShortcut(Items.Instance.FromId(Items.Ids.Map), (int)Shortcut.KeyCodes.Up);
        // An empty shortcut gets no byte in the expected array, so it should write nothing.
        profile.AddShortcut(new Shortcut());
        var outPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sav");

        SaveGame.LoadFile(PackedSaveFile(raw)).ResetShortcuts(profile).Save(outPath);
        var back = SaveGame.LoadFile(outPath);

        Assert.NotNull(back.DecryptedBytes);
        Assert.Equal(Modifiers, back.OriginalModifiers);
        var expected = (byte[])raw.Clone();
        Array.Clear(expected, ShortcutsBase, Items.Names.Count);
        expected[ShortcutsBase + (int)Items.Ids.Lighter] = (byte)'L';
        // The Up arrow is expected to be stored as byte 1.
        expected[ShortcutsBase + (int)Items.Ids.Map] = 1;
        Assert.Equal(expected, back.DecompressedBytes);
    }

    [Theory]
    [InlineData(0)]   // header check byte 0x64
    [InlineData(-9)]  // footer check byte 0x67, just before the 8-byte trailer
    public void LoadRefusesPackedSaveWithWrongCheckByte(int offset)
    {
        var path = PackedSaveFile(RawSave());
        var bytes = File.ReadAllBytes(path);
        // A negative offset counts from the end, so -9 on a file of n bytes hits n-9; XOR with
        // 0xFF always changes the byte.
        bytes[offset < 0 ? bytes.Length + offset : offset] ^= 0xFF;
        File.WriteAllBytes(path, bytes);

        // xUnit's Throws needs exactly Exception, not a subclass.
        Assert.Throws<Exception>(() => SaveGame.LoadFile(path));
    }
}
