using System.Xml.Serialization;

namespace UnMetalSaveManager;

internal class Config
{
    /// <summary>
    /// Items are serialized under a "GameDirectory" element; the list stays null until set or
    /// deserialized.
    /// </summary>
    [XmlArray("GameDirectory")]
    public List<GameDirectory> GameDirectories { get; set; }

    public Config()
    {
    }
}
