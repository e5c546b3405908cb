/*
 * Keeps a named list of Shortcut entries that can be saved to XML and loaded back, and raises
 * PropertyChanged when the list changes. Editing follows IEditableObject. BeginEdit stores the
 * Name and a clone of each shortcut, then appends a blank Shortcut as an entry row. CancelEdit
 * puts the stored state back, while EndEdit discards it and removes entries with no item, item id
 * 0 or key 0. LoadAll finds profile files in a directory, and LoadFromFile deserializes each one
 * and looks up each shortcut's Item from the supplied list. Save, SaveTo and SaveAs write the XML
 * and create the target directory when it is missing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.IO;
using GlobExpressions;

namespace UnMetalSaveManager
{
  [XmlType]
  [XmlRoot(ElementName = "ShortcutProfile")]
  public class ShortcutProfile : IEditableObject, INotifyPropertyChanged
  {
    /// <summary>
    /// XmlIgnore keeps the attached save out of the profile XML, so a loaded profile starts with no
    /// save until the window assigns one.
    /// </summary>
    [XmlIgnore]
    public SaveGame OriginalSaveGame { get; set; }

    [XmlElement]
    public string Name { get; set; }

    /// <summary>
    /// Initialized here so a profile built by the parameterless or name-only constructor starts
    /// with an empty list rather than null.
    /// </summary>
    private ObservableCollection<Shortcut> _shortcuts = new ObservableCollection<Shortcut>();

    [XmlArray]
    public ObservableCollection<Shortcut> Shortcuts
    {
      get { return _shortcuts; }
      // SetField raises PropertyChanged("Shortcuts") only when a different collection instance is
      // assigned, so adding or removing items never goes through this setter.
      set { SetField(ref _shortcuts, value); }
    }

    public ShortcutProfile(string name)
    {
      Name = name;
    }

    public ShortcutProfile(string name, ObservableCollection<Shortcut> shortcuts)
    {
      Name = name;
      // Stores the caller's collection itself, not a copy, so later changes through either
      // reference show in both.
      Shortcuts = shortcuts;
    }

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create the instance while
    /// deserializing.
    /// </summary>
    public ShortcutProfile()
    {
    }

    #region IEditableObject

    /// <summary>
    /// Backup state for IEditableObject; backupName and backupShortcuts are only meaningful while
    /// Editing is true.
    /// </summary>
    private bool Editing;
    private string backupName;
    /// <summary>
    /// Holds clones, so in-place edits to the live Shortcut objects do not reach the backup.
    /// </summary>
    private ObservableCollection<Shortcut> backupShortcuts;

    public void AddShortcut(Item item, int key)
    {
      AddShortcut(new Shortcut(item, key));
    }

    public void AddShortcut(Items.Ids item, int key)
    {
      // The enum value cast to int is used as the item id.
      AddShortcut((int)item, key);
    }

    public void AddShortcut(int id, int key)
    {
      AddShortcut(new Shortcut(id, key));
    }

    public void AddShortcut(Shortcut shortcut)
    {
      Shortcuts.Add(shortcut);
      // Raised by hand because adding an item leaves the Shortcuts reference unchanged and the
      // setter would not fire.
      OnPropertyChanged("Shortcuts");
    }

    public void RemoveShortcut(Shortcut shortcut)
    {
      Shortcuts.Remove(shortcut);
      OnPropertyChanged("Shortcuts");
    }

    public void ClearShortcuts()
    {
      Shortcuts.Clear();
      // Leaves one blank entry rather than an empty list, the same shape BeginEdit produces.
      AddShortcut(new Shortcut());
    }

    public void TrimShortcuts()
    {
      // For example, a shortcut with item id 5 and key 0 is removed, as is one whose Item is null.
      Shortcuts.RemoveAll(x => x.Item == null || x.Item.Id == 0 || x.Key == 0);
      OnPropertyChanged("Shortcuts");
    }

    public void BeginEdit()
    {
	  // A second BeginEdit does nothing, so it cannot overwrite the backup with state that has
	  // already been edited.
	  if (Editing)
	    return;
	  Editing = true;
	  backupName = Name;
	  backupShortcuts = new ObservableCollection<Shortcut>();
	  foreach (var item in Shortcuts)
	    backupShortcuts.Add(item.Clone());
      // The blank row is added after the backup is taken, so CancelEdit drops it.
      Shortcuts.Add(new Shortcut());
    }

    public void CancelEdit()
    {
      if (!Editing)
	      return;
      Editing = false;
      Name = backupName;
      // Swaps in the backup collection instance, which raises PropertyChanged so bindings move to
      // it.
      Shortcuts = backupShortcuts;
    }

    public void EndEdit()
    {
      if (!Editing)
	      return;
      Editing = false;
      backupName = null;
      backupShortcuts = null;
	  // Trimming removes the blank entry row and any incomplete entries before the profile is
	  // saved.
	  TrimShortcuts();
    }

    #endregion

    #region static

    /// <summary>
    /// Paths.ShortcutProfile("*", false) gives the glob for profile file names. A file that fails
    /// to parse, or that holds an out-of-range ItemId, throws and stops the whole load.
    /// </summary>
    public static ObservableCollection<ShortcutProfile> LoadAll(string directoryPath, List<Item> items)
    {
      var ret = new ObservableCollection<ShortcutProfile>();

      var info = new DirectoryInfo(directoryPath);
      foreach (var item in info.GlobFiles(Paths.ShortcutProfile("*", false)))
        ret.Add(ShortcutProfile.LoadFromFile(item.FullName, items));

      return ret;
    }

    public static ShortcutProfile LoadFromFile(string filePath, List<Item> items)
    {
      string xml = File.ReadAllText(filePath);
      XmlSerializer serializer = new XmlSerializer(typeof(ShortcutProfile));
      using (StringReader reader = new StringReader(xml))
      {
        ShortcutProfile profile = (ShortcutProfile)serializer.Deserialize(reader);
        foreach (var s in profile.Shortcuts)
        {
          // The position in items is taken as the id. For example, ItemId 3 resolves to items[3],
          // and an id at or beyond items.Count throws.
          s.Item = items[s.ItemId];
        }
        return profile;
      }
    }

    #endregion

    #region Save

    public void Save()
    {
      // The file name comes from Name. Nothing here deletes a file saved under an earlier name.
      SaveAs(Paths.ShortcutProfile(Name, true));
    }

    public void SaveTo(string directoryPath)
    {
      SaveAs(Path.Combine(directoryPath, Paths.ShortcutProfile(Name, false)));
    }

    public void SaveAs(string filePath)
    {
      var xmlns = new XmlSerializerNamespaces();
      // Mapping the empty prefix to the empty namespace stops XmlSerializer from writing the
      // default xsi and xsd declarations on the root.
      xmlns.Add("", "");
      var dir = new FileInfo(filePath).DirectoryName;
      if (!Directory.Exists(dir))
        Directory.CreateDirectory(dir);

      XmlSerializer serializer = new XmlSerializer(typeof(ShortcutProfile));
      // StreamWriter replaces any existing file at filePath.
      using (StreamWriter writer = new StreamWriter(filePath))
      {
        serializer.Serialize(writer, this, xmlns);
      }
    }

    #endregion

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
    {
      // ObservableCollection does not override Equals, so for Shortcuts this is a reference
      // comparison.
      if (EqualityComparer<T>.Default.Equals(field, value))
      {
        return false;
      }
      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    #endregion

    public ShortcutProfile Clone()
    {
      // The copy gets the same Shortcuts collection instance, so list changes through either
      // profile appear in both. OriginalSaveGame is not carried over.
      return new ShortcutProfile(this.Name, this.Shortcuts);
    }
  }
}
