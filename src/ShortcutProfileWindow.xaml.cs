/*
 * Code-behind for the profile editor window. The user clicks a row and presses a key to assign it,
 * imports shortcuts from a save file by dialog or drag-and-drop, writes the current profile's
 * shortcuts into a save, and saves the profile. Key capture is a small state machine:
 * CurrentKeypressTarget is the row waiting for input, and RemainingKeypressTargets queues rows for
 * batch assignment. Each step ends through KeypressComplete. Profiles stay in edit mode while the
 * window is open. Saving ends the edit, writes the XML and starts a new edit, and closing cancels
 * the edits on every profile. File drops arrive as raw WM_DROPFILES messages through a hook on the
 * window's HWND.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;

namespace UnMetalSaveManager
{
  /// <summary>
  /// Interaction logic for ShortcutProfileWindow.xaml
  /// </summary>
  public partial class ShortcutProfileWindow : Window
  {
    /// <summary>
    /// The Win32 message sent to a window registered through DragAcceptFiles when files are dropped
    /// on it.
    /// </summary>
    const int WM_DROPFILES = 0x0233;
    [DllImport("shell32.dll", EntryPoint = "DragAcceptFiles")]
    static extern void DragAcceptFiles(IntPtr hwnd, bool fAccept);
    [DllImport("shell32.dll", EntryPoint = "DragQueryFile", CharSet = CharSet.Unicode)]
    static extern uint DragQueryFile(IntPtr hDrop, uint iFile, [Out] StringBuilder? filename, uint cch);
    [DllImport("shell32.dll", EntryPoint = "DragFinish")]
    static extern void DragFinish(IntPtr hDrop);

    public ShortcutProfileViewModel ViewModel { get; set; }
    public SaveManager Manager { get; set; }

    /// <summary>
    /// Null means no row is waiting for a key, and both input handlers return at once.
    /// </summary>
    private Shortcut? CurrentKeypressTarget { get; set; }
    private List<Shortcut> RemainingKeypressTargets { get; set; } = new List<Shortcut>();

    public ShortcutProfileWindow(SaveManager saveManager, ShortcutProfile profile)
    {
      Manager = saveManager;

      InitializeComponent();

      ViewModel = new ShortcutProfileViewModel(Manager, profile);
      DataContext = ViewModel;

      // Keys are captured at window level. KeyUp handles the arrow keys and Escape, and TextInput
      // handles printable characters.
      this.KeyUp += CheckKeyPress;
      this.TextInput += CheckTextInput;
    }

    private void WaitForKeypress_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void WaitForKeypress_Executed(object target, ExecutedRoutedEventArgs e)
    {
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // The button's Tag carries its Shortcut. The row that was waiting stops waiting.
      // RemainingKeypressTargets is left alone, so a running batch carries on from its queue after
      // this row.
      var target = (sender as System.Windows.Controls.Button)!.Tag as Shortcut;
      if (CurrentKeypressTarget != null)
        CurrentKeypressTarget.WaitingForKeypress = false;
      target!.WaitingForKeypress = true;
      CurrentKeypressTarget = target;
    }

    private void CheckTextInput(object sender, TextCompositionEventArgs e)
    {
      if (CurrentKeypressTarget == null)
        return;

      // Only the first composed character is used, upper-cased so 'a' and 'A' give the same key.
      // Empty text yields '\0', which the regex rejects.
      var ch = e.Text.ToUpperInvariant().ToCharArray().FirstOrDefault();
      var chs = ch.ToString();
      // Accepts letters, digits and the listed punctuation. Any other character, such as a space,
      // is ignored and the row keeps waiting.
      var regex = new Regex(@"[\[\]\\A-Z0-9`!""^*)_+=/{}:;@#\|,.<>?$\-]");
      if (!regex.IsMatch(chs))
        return;
      // The character's code is stored. For example, typing 'q' stores 'Q', which is 81.
      CurrentKeypressTarget.Key = ch;

      KeypressComplete();
    }

    private void CheckKeyPress(object sender, KeyEventArgs e)
    {
      if (CurrentKeypressTarget == null)
        return;

      // Arrow keys raise no TextInput, so they are translated here to Shortcut.KeyCodes values.
      var switchKeyCodes = new Dictionary<Key, int> {
         { Key.Up, (int)Shortcut.KeyCodes.Up }, { Key.Down, (int)Shortcut.KeyCodes.Down },
         { Key.Left, (int)Shortcut.KeyCodes.Left }, { Key.Right, (int)Shortcut.KeyCodes.Right }
       };

      if (switchKeyCodes.ContainsKey(e.Key))
        CurrentKeypressTarget.Key = switchKeyCodes[e.Key];
      else if (e.Key == Key.Escape)
        RemainingKeypressTargets.Clear();
      else
        return;
      KeypressComplete();
    }

    /// <summary>
    /// Runs after the current row is assigned or skipped. It moves to the next queued row and
    /// scrolls down 24 units on each step so the list follows the batch.
    /// </summary>
    private void KeypressComplete()
    {
      CurrentKeypressTarget!.WaitingForKeypress = false;
      if (RemainingKeypressTargets.Count == 0)
      {
        CurrentKeypressTarget = null;
        return;
      }
      CurrentKeypressTarget = RemainingKeypressTargets.First();
      RemainingKeypressTargets.RemoveAt(0);
      CurrentKeypressTarget.WaitingForKeypress = true;
      scvShortcutList.ScrollToVerticalOffset(scvShortcutList.VerticalOffset + 24);
    }

    private void LoadShortcutsFromFile(string file)
    {
      var saveGame = SaveGame.LoadFile(file);
      // Save and profile are matched by exact, case-sensitive name.
      var profile = Manager.ShortcutProfiles.FirstOrDefault(x => x.Name.Equals(saveGame.Name));

      if (profile == null)
      {
        profile = new ShortcutProfile(saveGame.Name);
        Manager.ShortcutProfiles.Add(profile);
      }
      else
      {
        // The existing profile's edit is cancelled before its list is replaced. BeginEdit below
        // then backs up the imported shortcuts and adds the blank row. A newly created profile was
        // never in edit mode, so it needs no cancel.
        profile.CancelEdit();
      }
      profile.OriginalSaveGame = saveGame;
      profile.Shortcuts = saveGame.GetShortcuts();
      profile.BeginEdit();
      ViewModel.ShortcutProfile = profile;
    }

    private string? FilenameFromOpenFileDialog()
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.DefaultExt = SaveGame.Extension;
      openFileDialog.Filter = SaveGame.Filter;
      // The dialog opens in the save directory of the first available game directory, when there
      // is one.
      var gd = GameDirectory.AvailableDirectories().FirstOrDefault();
      if (gd != null)
        openFileDialog.InitialDirectory = gd.SaveDir;
      // A chosen path that no longer exists is also treated as cancelled.
      if (openFileDialog.ShowDialog() != true || !File.Exists(openFileDialog.FileName))
        return (null);
      return (openFileDialog.FileName);
    }

    private string? FilenameFromSaveFileDialog()
    {
      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
      saveFileDialog.DefaultExt = SaveGame.Extension;
      saveFileDialog.Filter = SaveGame.Filter;
      if (saveFileDialog.ShowDialog() != true || saveFileDialog.FileName == string.Empty)
        return (null);
      return (saveFileDialog.FileName);
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      SaveCurrentProfile();
      this.Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void btnApply_Click(object sender, RoutedEventArgs e)
    {
      SaveCurrentProfile();
    }

    private void SaveCurrentProfile()
    {
      var currentProfile = ViewModel.ShortcutProfile;
      // EndEdit trims incomplete rows before Save writes the XML. BeginEdit then takes a new
      // backup and adds the blank row back, so a later CancelEdit returns to this saved state.
      currentProfile.EndEdit();
      currentProfile.Save();
      currentProfile.BeginEdit();
    }

    private void btnBatchSetKey_Click(object sender, RoutedEventArgs e)
    {
      // The queue is a copy, so draining it leaves the profile's list unchanged. It includes the
      // blank entry row.
      RemainingKeypressTargets = new List<Shortcut>(ViewModel.ShortcutProfile.Shortcuts);
      if (RemainingKeypressTargets.Count == 0)
        return;
      CurrentKeypressTarget = RemainingKeypressTargets.First();
      RemainingKeypressTargets.RemoveAt(0);
      CurrentKeypressTarget.WaitingForKeypress = true;
      scvShortcutList.ScrollToVerticalOffset(0);
    }

    private void btnSaveToFile_Click(object sender, RoutedEventArgs e)
    {
      var saveFile = FilenameFromOpenFileDialog();
      if (saveFile == null)
        return;
      var saveGame = SaveGame.LoadFile(saveFile);
      // The loaded save's shortcuts are replaced in memory before the output path is asked for, so
      // cancelling the second dialog writes nothing.
      saveGame.ResetShortcuts(ViewModel.ShortcutProfile.Shortcuts);
      var outFile = FilenameFromSaveFileDialog();
      if (outFile == null)
        return;
      saveGame.Save(outFile);
      MessageBox.Show("The selected shortcut profile has been written to the save file.", "Overwrote shortcuts", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    private void btnSaveThisFile_Click(object sender, RoutedEventArgs e)
    {
      // This is the save the profile was imported from, which LoadShortcutsFromFile sets.
      var saveGame = ViewModel.ShortcutProfile.OriginalSaveGame;
      if (saveGame == null)
      {
        var outFile = FilenameFromOpenFileDialog();
        if (outFile == null)
          return;
        // With no save attached, an existing save is chosen, loaded and then overwritten in place
        // by Save().
        saveGame = SaveGame.LoadFile(outFile);
      }
      saveGame.ResetShortcuts(ViewModel.ShortcutProfile.Shortcuts);
      saveGame.Save();
      MessageBox.Show("The selected shortcut profile has been written to the save file.", "Overwrote shortcuts", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    private void btnLoadFromFile_Click(object sender, RoutedEventArgs e)
    {
      var saveFile = FilenameFromOpenFileDialog();
      if (saveFile == null)
        return;
      LoadShortcutsFromFile(saveFile);
    }

    private void btnAddShortcut_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.ShortcutProfile.AddShortcut(new Shortcut());
      // The new row is appended last, so scrolling to the full extent brings it into view.
      scvShortcutList.ScrollToVerticalOffset(scvShortcutList.ExtentHeight);
    }

    private void btnClearShortcuts_Click(object sender, RoutedEventArgs e)
    {
      ViewModel.ShortcutProfile.ClearShortcuts();
    }

    private void btnShortcutRemove_Click(object sender, RoutedEventArgs e)
    {
      var shortcut = (sender as System.Windows.Controls.Button)!.DataContext as Shortcut;
      ViewModel.ShortcutProfile.RemoveShortcut(shortcut!);
    }

    private void btnAddProfile_Click(object sender, RoutedEventArgs e)
    {
      string name;
      // Numbering starts after the current count and counts up until a name is free. For example,
      // with "Profile 1" and "Profile 3" the count is 2, so "Profile 3" is taken and "Profile 4"
      // is used.
      var n = Manager.ShortcutProfiles.Count;
      do
      {
        name = $"Profile {++n}";
      }
      while (Manager.ShortcutProfiles.Any(x => x.Name.Equals(name)));
      var profile = new ShortcutProfile(name);
      // The new profile enters edit mode like the others, which gives it a blank entry row.
      profile.BeginEdit();
      Manager.ShortcutProfiles.Add(profile);
      ViewModel.ShortcutProfile = profile;
    }

    private void ShortcutProfileWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Unsaved changes are reverted on every profile. After OK or Apply the backup equals the
      // saved state, so nothing saved is lost. Profiles added during the session stay in the
      // manager's list.
      foreach (var p in Manager.ShortcutProfiles)
        p.CancelEdit();
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);

      // Hook up file drop
      var windowHandle = new WindowInteropHelper(this).Handle;
      // The HWND exists only from SourceInitialized on, which is why the hook and DragAcceptFiles
      // are set here and not in the constructor.
      var source = PresentationSource.FromVisual(this) as HwndSource;
      source!.AddHook(WndProc);
      DragAcceptFiles(windowHandle, true);
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      if (msg == WM_DROPFILES)
      {
        // Marks the message handled so WPF does not process it further.
        handled = true;
        return HandleDropFiles(wParam);
      }
      return IntPtr.Zero;
    }

    private IntPtr HandleDropFiles(IntPtr hDrop)
    {
      // Passing index 0xFFFFFFFF makes DragQueryFile return the number of dropped files.
      var fileCount = DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);
      var filePaths = new List<string>();

      for (uint i = 0; i < fileCount; i++)
      {
        // A call with a null buffer returns the name length without its terminator, so 1 is added
        // to make room for it.
        var buffer = new StringBuilder((int)DragQueryFile(hDrop, i, null, 0) + 1);
        DragQueryFile(hDrop, i, buffer, (uint)buffer.Capacity);
        filePaths.Add(buffer.ToString());
      }

      // Releases the drop handle once every name has been read, so hDrop must not be used after
      // this.
      DragFinish(hDrop);

      HandleFileDrop(filePaths.ToArray());

      return IntPtr.Zero;
    }

    public void HandleFileDrop(string[] files)
    {
      // Only the first dropped file counts, and only when it ends in ".sav", compared
      // case-insensitively. Other files are ignored.
      var f = files[0];
      if (!f.EndsWith(".sav", StringComparison.OrdinalIgnoreCase))
        return;
      LoadShortcutsFromFile(f);
    }
  }
}
