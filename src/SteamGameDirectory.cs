using Gameloop.Vdf;
using Gameloop.Vdf.Linq;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace UnMetalSaveManager;

/// <summary>
/// Steam install of the game. The constructor runs the lookups in order and stops at the first one
/// that finds nothing, leaving later paths null.
/// </summary>
public class SteamGameDirectory : GameDirectory
{
    /// <summary>
    /// Steam app id, used for both the userdata save folder and the rungameid launch URL.
    /// </summary>
    [XmlIgnore]
    public static string GameID = "1203710";

    /// <summary>
    /// Only meaningful once LauncherInstallDir is set; Path.Combine throws on a null part.
    /// </summary>
    public string? SteamLibraryVDFPath => Path.Combine(LauncherInstallDir!, "steamapps\\libraryfolders.vdf");

    protected void FindLauncherInstallPath()
    {
        // The assignment sits inside the test, so the native key wins and Wow6432Node is read only
        // when it returns null.
        if ((LauncherInstallDir = (string?)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Valve\Steam", "InstallPath", null)) == null)
        {
            // We may have a 64 bit system with 32 bit Steam,
            // in that case try to detect the launcher install path
            // in Wow6432Node.
            LauncherInstallDir = (string?)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Valve\Steam", "InstallPath", null);
        }
    }

    protected void FindGameInstallPath()
    {
        // Steam is usually installed as the first/main library
        if (CheckGameInstallPath(LauncherInstallDir!)) return;

        // Nope, we need to check all other libraries as indicated by libraryfolders.vdf
        // First, deserialize it
        dynamic VDF = VdfConvert.Deserialize(File.ReadAllText(SteamLibraryVDFPath!));

        // Now we need to iterate over each library, starting at 1
        VObject? lib;
        int i = 1;
        // Keys are read as "1", "2", ..., so the first missing number ends the search. Key "0" is
        // never read, since the launcher folder checked above stands in for it.
        while ((lib = VDF.Value[i.ToString()]) != null)
        {
            // We have a library.  Get its path.
            string? path = lib.Value<string>("path");
            // A library without a "path" entry is skipped rather than ending the loop.
            if (path != null && CheckGameInstallPath(path)) return;  // FOUND IT!

            // Nope, onto the next one
            i++;
        }
    }

    /// <summary>
    /// Sets InstallDir and InstallPath only on a hit; a miss leaves them as they were.
    /// </summary>
    protected bool CheckGameInstallPath(string libraryPath)
    {
        string installDir = Path.Combine(libraryPath, "steamapps", "Common", "UnMetal");
        string exePath = Path.Combine(installDir, "unmetal.exe");
        if (File.Exists(exePath))
        {
            InstallDir = installDir;
            InstallPath = exePath;
            return true;
        }

        return false;
    }

    protected void FindSavePath()
    {
        // Setup the UserData path
        string userDataDir = Path.Combine(LauncherInstallDir!, "userdata");

        // Fail fast if it doesn't exist
        if (!Directory.Exists(userDataDir))
            return;

        // Get the subdirs, which are user ids
        foreach (string dir in Directory.GetDirectories(userDataDir))
        {
            // Try to find our game, based on our Game ID
            string potentialPath = Path.Combine(dir, GameID, "remote");

            // The first user id folder holding the game wins, in whatever order
            // Directory.GetDirectories returns them.
            if (Directory.Exists(potentialPath))
            {
                SaveDir = potentialPath;
                Autodetected = true;
                return;
            }
        }
    }

    public override void LaunchGame()
    {
        // The launch goes through the Steam URL, not InstallPath; this check only blocks launching
        // when no install was found.
        if (InstallPath == null) return;

        Process.Start(new ProcessStartInfo
        {
            FileName = "steam://rungameid/" + GameID,
            UseShellExecute = true
        });
    }

    public SteamGameDirectory() : base()
    {
        Name = "UnMetal on Steam (autodetected)";

        FindLauncherInstallPath();
        if (LauncherInstallDir == null) return;

        FindGameInstallPath();
        if (InstallDir == null) return;

        FindSavePath();
    }
}
