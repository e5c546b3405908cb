/*
 * Finds an installed copy of the game from the GOG registry entries for each known product id. One
 * lookup reads the install folder and executable for one id; if the folder value is present, it
 * fills InstallDir, InstallPath, Name and Autodetected. The default constructor tries each GameIDs
 * entry in turn and stops at the first hit, while the offset constructor checks a single entry.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace UnMetalSaveManager
{
    public class GOGGameDirectory : GameDirectory
    {
        protected bool FindGameInstallPath()
        {
            // Stops at the first id that has an install folder; each miss leaves InstallDir null.
            foreach (var gameEntry in GameIDs)
            {
                if (FindGameInstallPath(gameEntry.Key, gameEntry.Value)) return true;
            }
            return false;
        }
        protected bool FindGameInstallPath(int offset)
        {
            // Keys and Values enumerate in matching order, so one offset picks a name and its own
            // id. An offset at or past the entry count throws ArgumentOutOfRangeException.
            return FindGameInstallPath(GameIDs.Keys.ElementAt(offset), GameIDs.Values.ElementAt(offset));
        }
        protected bool FindGameInstallPath(string name, string id)
        {
            var subKey = $@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GOG.com\Games\{id}";
            // Registry.GetValue gives null when the key or value is absent, and that null is the
            // not-found signal.
            InstallDir = (string?)Registry.GetValue(subKey, "path", null);
            if (InstallDir is null) return false;
            InstallPath = (string?)Registry.GetValue(subKey, "exe", null);
            // Example: name "UnMetal" with the base PlatformName gives "UnMetal on GOG
            // (autodetected)".
            Name = $"{name} on {PlatformName} (autodetected)";
            Autodetected = true;
            return true;
        }

        [XmlIgnore]
        public virtual string PlatformName { get; } = "GOG";

        public static Dictionary<string, string> GameIDs = new Dictionary<string, string>
        {
            { "UnMetal", "1167796534" },
            { "UnMetal UnDeluxe Edition", "1632908182" },
            { "UnMetal Demo", "1944426738" },
        };

        public GOGGameDirectory() : base()
        {
            FindGameInstallPath();
        }
        public GOGGameDirectory(int offset) : base()
        {
            FindGameInstallPath(offset);
        }
    }
}
