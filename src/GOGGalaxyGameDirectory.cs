/*
 * Detects the game through the GOG Galaxy client. It reads the client path from the registry and,
 * only when that value exists, repeats the GOG game lookup, so Name reads "... on GOG Galaxy
 * (autodetected)".
 */
using Microsoft.Win32;
using System.Xml.Serialization;

namespace UnMetalSaveManager
{
    public class GOGGalaxyGameDirectory : GOGGameDirectory
    {
        protected void FindLauncherInstallPath()
        {
            LauncherInstallDir = (string)Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GOG.com\GalaxyClient\paths", "client", null);
        }

        [XmlIgnore]
        public override string PlatformName { get; } = "GOG Galaxy";

        /// <summary>
        /// base() has already run the GOG search. The derived PlatformName initializer runs before
        /// the base constructor, so that search already used "GOG Galaxy". When the client value is
        /// missing, the base result is kept.
        /// </summary>
        public GOGGalaxyGameDirectory() : base()
        {
            FindLauncherInstallPath();
            if (LauncherInstallDir is not null)
            {
                FindGameInstallPath();
            }
        }
        /// <summary>
        /// Same as the default constructor, but both lookups check only the GameIDs entry at
        /// offset.
        /// </summary>
        public GOGGalaxyGameDirectory(int offset) : base(offset)
        {
            FindLauncherInstallPath();
            if (LauncherInstallDir is not null)
            {
                FindGameInstallPath(offset);
            }
        }
    }
}
