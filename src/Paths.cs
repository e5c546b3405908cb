/*
 * Builds file locations for profiles and shortcut profiles under the current user's local
 * application data folder, inside two fixed subfolders. Each profile kind has its own folder and
 * file suffix. Callers choose between a bare file name and a full path.
 */
using System;
using System.IO;

namespace UnMetalSaveManager
{
    public class Paths
    {
        static public string ShortcutProfiles { get { return LocalPathFor("ShortcutProfiles"); } }
        static public string Profiles { get { return LocalPathFor("Profiles"); } }
        static public string LocalPathFor(string path)
        {
            // This only composes the path string; it does not create any folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pelbezo", "UnMetalSaveManager", path);
        }
        static public string LocalPathForFile(string file, string path, bool includePath)
        {
            // Example: ShortcutProfile("Default") returns "Default.ShortcutProfile.xml"; with
            // includePath true, it returns that name inside the ShortcutProfiles folder.
            if (!includePath) return file;
            return Path.Combine(path, file);
        }
        static public string ShortcutProfile(string name, bool includePath = false) { return LocalPathForFile($"{name}.ShortcutProfile.xml", ShortcutProfiles, includePath); }
        static public string Profile(string name, bool includePath = false) { return LocalPathForFile($"{name}.Profile.xml", Profiles, includePath); }
    }
}
