/*
 * Unpacks a save file into plain bytes, edits the per-item shortcut table inside them, and writes
 * them back in the same wrapped form. Load looks for a 4-byte marker at the end of the file. If
 * the marker is there, it strips the trailer, undoes a running-sum byte cipher, checks the frame's
 * check bytes and inflates the zlib payload into DecompressedBytes; otherwise the file is taken as
 * already plain. The shortcut methods read and write single bytes in DecompressedBytes, so a load
 * must come first. Save runs Pack, which builds a new framed buffer and encrypts it with the
 * modifiers kept from loading.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zlib;

namespace UnMetalSaveManager;

public class SaveGame
{
    public const string Extension = "sav";
    public const string Filter = $@"UnMetal save files (*.{Extension})|*.{Extension}";

    private string _InputFilePath;

    /// <summary>
    /// Offset of the shortcut table in DecompressedBytes; the key for item id n sits at
    /// SHORTCUTS_BASE + n, so id 5 is at 2169.
    /// </summary>
    private const int SHORTCUTS_BASE = 2164;

    public string Name { get; set; }
    public int ChapterNumber { get; set; }

    public byte[] EncryptedBytes { get; set; }
    public byte[] CompressedBytes { get; set; }
    public byte[] DecryptedBytes { get; set; }
    public byte[] DecompressedBytes { get; set; }
    /// <summary>
    /// The 4 key bytes read from the file's trailer; this stays null for a file loaded already
    /// plain, and Encrypt() then leaves the data unencrypted.
    /// </summary>
    public byte[] OriginalModifiers { get; set; }

    public ObservableCollection<Shortcut> Shortcuts { get; set; }

    public string InputFilePath
    {
        get { return _InputFilePath; }
        set
        {
            _InputFilePath = value;
            // Setting the path also sets Name to its file-name part, so Name follows every
            // Load(file).
            Name = Path.GetFileName(value);
        }
    }

    // Kept so XmlSerializer can build the saves that a profile file holds.
    public SaveGame()
    {
    }

    public SaveGame(string file)
    {
        InputFilePath = file;
    }

    /// <summary>
    /// The returned object is the new instance, filled by Load.
    /// </summary>
    public static SaveGame LoadFile(string file)
    {
        return new SaveGame(file).Load();
    }

    public SaveGame Load(string file)
    {
        InputFilePath = file;
        return Load();
    }

    public SaveGame Load()
    {
        byte[] bytes = File.ReadAllBytes(InputFilePath);

        // A wrapped file ends with the same 4 marker bytes that Compress writes; any other file is
        // kept as raw decompressed data.
        if (Encoding.UTF8.GetString(bytes, bytes.Length - 4, 4).Equals("AEF1"))
        {
            // The 4 bytes before the last 4 are the ones used for modifying the data
            OriginalModifiers = bytes.Skip(bytes.Length - 8).Take(4).ToArray();

            // Take all but the last 8 bytes, and decrypt it
            byte[] decryptedBytes = Decrypt(bytes.Take(bytes.Length - 8).ToArray(), OriginalModifiers);

            // The check bytes sit at 0, 5 and 10, around the two 4-byte length fields that
            // Compress writes at 1..4 and 6..9.
            if (decryptedBytes[0] != 0x64 || decryptedBytes[5] != 0x65 || decryptedBytes[10] != 0x66)
            {
                throw new Exception("Decrypted save header does not contain valid check bytes 0x64, 0x65, 0x66.");
            }

            if (decryptedBytes.Last() != 0x67)
            {
                throw new Exception("Decrypted save footer does not contain valid check byte 0x67.");
            }

            // Skipping 11 bytes drops the header; the trailing 0x67 stays in DecryptedBytes and
            // goes to Decompress along with the zlib stream.
            DecryptedBytes = decryptedBytes.Skip(11).ToArray();
            DecompressedBytes = Decompress(DecryptedBytes);
        }
        else  // It is uncompressed already
        {
            DecompressedBytes = bytes;
        }

        return this;
    }

    public void Save()
    {
        Save(InputFilePath);
    }

    /// <summary>
    /// Writes to fileName without changing InputFilePath or Name.
    /// </summary>
    public void Save(string fileName)
    {
        Pack();
        File.WriteAllBytes(fileName, EncryptedBytes);
    }

    public static byte[] Decrypt(byte[] inputData, byte[] modifiers)
    {
        int dataBytesLength = inputData.Length;
        byte modifiersTotal = 0;

        // The key is a running byte sum that wraps at 256. Modifiers {1,2,3,4} give totals
        // 1,3,6,10,11,13,..., which are subtracted from bytes 0,1,2,...; the array is changed in
        // place and returned.
        for (int i = 0; i < dataBytesLength; i++)
        {
            modifiersTotal += modifiers[i & 3];  // [& 3] masks the last 2 bits
            inputData[i] -= modifiersTotal;
        }

        return inputData;
    }

    public static byte[] Decompress(byte[] inputData)
    {
        // One Inflate call writes into this fixed-size buffer, and only TotalBytesOut bytes of it
        // are copied out.
        const int OUTPUT_BUFFER_SIZE = 94783;
        var zlib = new ZlibCodec(CompressionMode.Decompress);
        zlib.InputBuffer = inputData;
        zlib.OutputBuffer = new byte[OUTPUT_BUFFER_SIZE];
        zlib.NextIn = 0;
        zlib.AvailableBytesIn = inputData.Length;
        zlib.NextOut = 0;
        zlib.AvailableBytesOut = OUTPUT_BUFFER_SIZE;

        zlib.Inflate(FlushType.Finish);

        var buffer = new byte[zlib.TotalBytesOut];
        Buffer.BlockCopy(zlib.OutputBuffer, 0, buffer, 0, buffer.Length);
        return buffer;
    }

    public static byte[] Compress(byte[] inputData)
    {
        const int OUTPUT_BUFFER_SIZE = 8192;
        var zlib = new ZlibCodec(CompressionMode.Compress);
        zlib.InputBuffer = inputData;
        zlib.OutputBuffer = new byte[OUTPUT_BUFFER_SIZE];
        zlib.NextIn = 0;
        zlib.AvailableBytesIn = inputData.Length;
        zlib.NextOut = 0;
        zlib.AvailableBytesOut = OUTPUT_BUFFER_SIZE;
        zlib.CompressLevel = CompressionLevel.BestCompression;

        zlib.Deflate(FlushType.Finish);

        // Only the first 4 bytes of each BitConverter result are copied into the header below.
        byte[] inputLengthBytes = BitConverter.GetBytes(zlib.TotalBytesIn);
        byte[] outputLengthBytes = BitConverter.GetBytes(zlib.TotalBytesOut);
        byte[] modifiersBytes = new byte[4] { 0x41, 0x45, 0x46, 0x31 };

        // Layout: an 11-byte header (0x64, input length, 0x65, output length, 0x66), the payload,
        // 0x67, a 4-byte modifier slot left for Encrypt, then the 4-byte marker that Load checks;
        // 11 + 1 + 4 + 4 is the extra 20.
        byte[] buffer = new byte[zlib.TotalBytesOut + 20];

        buffer[0] = 0x64;
        Buffer.BlockCopy(inputLengthBytes, 0, buffer, 1, 4);
        buffer[5] = 0x65;
        Buffer.BlockCopy(outputLengthBytes, 0, buffer, 6, 4);
        buffer[10] = 0x66;
        Buffer.BlockCopy(zlib.OutputBuffer, 0, buffer, 11, (int)zlib.TotalBytesOut);
        buffer[buffer.Length - 9] = 0x67;
        Buffer.BlockCopy(modifiersBytes, 0, buffer, buffer.Length - 4, 4);

        return buffer;
    }

    // The resulting data is stored in CompressedBytes
    public SaveGame Compress()
    {
        CompressedBytes = Compress(DecompressedBytes);
        return this;
    }

    public static byte[] Encrypt(byte[] inputData, byte[] modifiers)
    {
        // The last 8 bytes (modifier slot and marker) stay unencrypted, matching Load, which
        // decrypts all but the last 8; the modifiers then fill the slot so Load can read them
        // back.
        int dataBytesLength = inputData.Length - 8;
        byte modifiersTotal = 0;

        for (int i = 0; i < dataBytesLength; i++)
        {
            modifiersTotal += modifiers[i & 3];  // [& 3] masks the last 2 bits
            inputData[i] += modifiersTotal;
        }

        Buffer.BlockCopy(modifiers, 0, inputData, dataBytesLength, 4);

        return inputData;
    }

    // The resulting data is stored in EncryptedBytes
    public SaveGame Encrypt()
    {
        // The CompressedBytes array is encrypted in place, so afterwards it and EncryptedBytes
        // refer to the same changed data.
        EncryptedBytes = OriginalModifiers != null ? Encrypt(CompressedBytes, OriginalModifiers) : CompressedBytes;
        return this;
    }

    // The resulting data is stored in EncryptedBytes
    public SaveGame Pack()
    {
        // Order matters, because Encrypt works on the CompressedBytes that Compress has just
        // built.
        Compress();
        Encrypt();
        return this;
    }

    public SaveGame SetShortcuts(ShortcutProfile profile)
    {
        return SetShortcuts(profile.Shortcuts);
    }

    public SaveGame SetShortcuts(ObservableCollection<Shortcut> shortcuts)
    {
        foreach (Shortcut shortcut in shortcuts)
        {
            // Entries with no item or a zero key are skipped, since a zero byte in the table means
            // no shortcut.
            if (shortcut.Item != null && shortcut.Key != 0)
            {
                SetShortcut(shortcut);
            }
        }

        return this;
    }

    public SaveGame SetShortcut(Shortcut shortcut)
    {
        // The key is cast to byte, so only its low 8 bits are stored.
        DecompressedBytes[SHORTCUTS_BASE + shortcut.Item.Id] = (byte)shortcut.Key;
        return this;
    }

    // Erase all shortcuts for this save file
    public SaveGame ClearShortcuts()
    {
        // The length of the cleared block comes from the item-name count.
        int itemsCount = Items.Names.Count;

        // Copy an array of zeroes over the shortcuts block
        Buffer.BlockCopy(new byte[itemsCount], 0, DecompressedBytes, SHORTCUTS_BASE, itemsCount);

        return this;
    }

    public SaveGame ResetShortcuts(ShortcutProfile profile)
    {
        return ResetShortcuts(profile.Shortcuts);
    }

    // Erase all shortcuts for this save file and apply the received ones
    public SaveGame ResetShortcuts(ObservableCollection<Shortcut> shortcuts)
    {
        // Clearing first means that keys absent from the new list don't survive.
        ClearShortcuts();
        SetShortcuts(shortcuts);

        return this;
    }

    public ObservableCollection<Shortcut> GetShortcuts()
    {
        // Rebuilds the collection from the bytes on every call instead of returning the cached
        // one.
        return ReadShortcuts().Shortcuts;
    }

    public SaveGame ReadShortcuts()
    {
        Shortcuts = new ObservableCollection<Shortcut>();

        // Ids 1 to 132 are scanned, and each nonzero key byte becomes one Shortcut; the Shortcuts
        // collection is replaced, not appended to.
        for (int itemId = 1; itemId <= 132; itemId++)
        {
            int key = DecompressedBytes[SHORTCUTS_BASE + itemId];

            if (key != 0)
            {
                Shortcuts.Add(new Shortcut(itemId, key));
            }
        }

        return this;
    }
}
