/*
 * Holds the profile currently shown in the window and tells bindings when a different profile is
 * selected. The constructor puts every profile in the SaveManager into edit mode, so each one gets
 * a backup and a blank entry row. The window's Closing handler later cancels those edits. KeyCodes
 * is a plain list property that raises no change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UnMetalSaveManager
{
  public class ShortcutProfileViewModel : INotifyPropertyChanged
  {
    private ShortcutProfile _shortcutProfile;

    public ShortcutProfile ShortcutProfile
    {
      get { return _shortcutProfile; }
      set { SetField(ref _shortcutProfile, value); }
    }

    public SaveManager Manager { get; set; }
    public List<Shortcut.KeyCodes> KeyCodes { get; set; }

    public ShortcutProfileViewModel(SaveManager saveManager, ShortcutProfile startingProfile)
    {
      Manager = saveManager;
      this.ShortcutProfile = startingProfile;
      foreach (var p in Manager.ShortcutProfiles)
        p.BeginEdit();
    }

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
    {
      if (EqualityComparer<T>.Default.Equals(field, value))
      {
        return false;
      }
      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    #endregion
  }
}
