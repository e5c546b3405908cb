/*
 * Describes one place the game is installed and where its saves live. Its fallbacks give a
 * directory that has only an install folder a save folder and a display name as well. LaunchGame
 * starts the recorded executable. AvailableDirectories gathers the autodetected Steam and GOG
 * installs and keeps only those where an executable was found.
 */
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace UnMetalSaveManager
{
    public class GameDirectory
    {
        public bool Autodetected { get; set; }
        public string LauncherInstallDir { get; set; }
        public string InstallDir { get; set; }
        public string InstallPath { get; set; }
        [XmlAttribute("SaveDir")]
        string? _saveDir;
        /// <summary>
        /// Until a save folder is set explicitly, this returns InstallDir.
        /// </summary>
        public string SaveDir { get { return _saveDir ?? InstallDir; } set { _saveDir = value; } }
        string? _name;
        /// <summary>
        /// Without an explicit name, this returns "Directory " followed by the effective SaveDir,
        /// so it also follows the InstallDir fallback.
        /// </summary>
        public string Name { get { return _name ?? ("Directory " + SaveDir); } set { _name = value; } }
        public virtual void LaunchGame()
        {
            // With no executable recorded, there is nothing to start and the call returns quietly.
            if (InstallPath is null) return;

            // UseShellExecute has the shell open the path, and the process starts in the install
            // folder.
            Process.Start(new ProcessStartInfo
            {
                FileName = InstallPath,
                UseShellExecute = true,
                WorkingDirectory = InstallDir
            });
        }

        public static ObservableCollection<GameDirectory> AvailableDirectories()
        {
            var allDirectories = new ObservableCollection<GameDirectory>
            {
                new SteamGameDirectory(),
            };
            var galaxyDirectory = new GOGGalaxyGameDirectory();
            // The plain GOG registry search is built only when the Galaxy lookup found no
            // executable.
            allDirectories.Add(galaxyDirectory.InstallPath is null ? new GOGGameDirectory() : galaxyDirectory);
            var collection = new ObservableCollection<GameDirectory>();
            foreach (var directory in allDirectories)
            {
                // Drops entries whose lookup failed, so the returned collection can be empty.
                if (directory.InstallPath is not null)
                {
                    collection.Add(directory);
                }
            }
            return collection;
        }
    }
}
