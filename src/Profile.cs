using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using GlobExpressions;

namespace UnMetalSaveManager;

public class Profile
{
    [XmlIgnore] public string Name { get; set; }

    // XmlSerializer adds the stored slots to this list, so it starts empty.
    [XmlElement("Slots")]
    public List<SaveSlot> SaveSlots { get; set; } = new List<SaveSlot>();

    public List<Profile> All => new List<Profile>();

    public Profile()
    {
    }

    public Profile(string name)
    {
        Name = name;
        SaveSlots = new List<SaveSlot>
        {
            new SaveSlot('a'), new SaveSlot('b'), new SaveSlot('c')
        };
    }

    public static ObservableCollection<Profile> LoadAll(string directoryPath)
    {
        ObservableCollection<Profile> profiles = new ObservableCollection<Profile>();
        // Each file matching the pattern is deserialized in glob order; one unreadable file throws
        // and aborts the whole load.
        foreach (FileInfo profileFile in new DirectoryInfo(directoryPath).GlobFiles(Paths.Profile("*", false)))
        {
            profiles.Add(LoadFromFile(profileFile.FullName));
        }

        return profiles;
    }

    // Name is not set here because it's not XML deserialized
    public static Profile LoadFromFile(string filePath)
    {
        string s = File.ReadAllText(filePath);
        // Deserialize throws InvalidOperationException on malformed XML, and nothing here catches
        // it.
        XmlSerializer serializer = new XmlSerializer(typeof(Profile));
        using (StringReader reader = new StringReader(s))
        {
            return serializer.Deserialize(reader) as Profile;
        }
    }
}
