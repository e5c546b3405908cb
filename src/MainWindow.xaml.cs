using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Windows;


namespace UnMetalSaveManager;

public partial class MainWindow : Window
{
    public MainViewModel ViewModel { get; set; }
    public SaveManager Manager { get; set; }

    public MainWindow(SaveManager saveManager)
    {
        Manager = saveManager;
        InitializeComponent();
        ViewModel = new MainViewModel(saveManager);
        DataContext = ViewModel;
    }

    /// <summary>
    /// Opens a save, lets the user edit the first shortcut profile, rewrites the shortcuts, then
    /// re-encrypts the data to a path the user picks.
    /// </summary>
    private void WriteProfileToSaveCopy()
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.DefaultExt = SaveGame.Extension;
        openFileDialog.Filter = SaveGame.Filter;
        if (openFileDialog.ShowDialog() != true) return;

        if (System.IO.File.Exists(openFileDialog.FileName))
        {
            SaveGame saveFile = SaveGame.LoadFile(openFileDialog.FileName);
            // Stops here with nothing written when there is no decrypted data.
            if (saveFile.DecryptedBytes == null)
            {
                MessageBox.Show("pls no decrypted file");
                return;
            }

            // The ! only silences the compiler; an empty profile list still yields null here.
            ShortcutProfile shortcutProfile = Manager.ShortcutProfiles.FirstOrDefault()!;
            var dialog = new ShortcutProfileWindow(Manager, shortcutProfile);
            // The dialog's result is not checked, so the shortcuts are applied however the dialog
            // closes.
            dialog.ShowDialog();

            // Shortcuts change the decrypted data, so they must be applied before Compress and
            // Encrypt. The bytes written below come from EncryptedBytes.
            saveFile.ClearShortcuts().SetShortcuts(shortcutProfile);
            saveFile.Compress().Encrypt();

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = SaveGame.Extension;
            saveFileDialog.Filter = SaveGame.Filter;
            if (saveFileDialog.ShowDialog() != true) return;

            if (saveFileDialog.FileName != string.Empty)
            {
                File.WriteAllBytes(saveFileDialog.FileName, saveFile.EncryptedBytes);
                MessageBox.Show("Done!");
            }
        }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        WriteProfileToSaveCopy();
    }

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        // Always opens the current profile's first slot; First throws if the profile has no slots.
        SaveSlotWindow dialog = new SaveSlotWindow(Manager, Manager.CurrentProfile.SaveSlots.First());
        dialog.ShowDialog();
    }

    private void btnLaunchGame_Click(object sender, RoutedEventArgs e)
    {
        // Uses the game directory captured when the view model was built.
        ViewModel.CurrentGameDirectory.LaunchGame();
    }
}
