/*
 * Starts the application by loading the shared save data and making sure it holds at least one
 * shortcut profile. It then opens the shortcut profile window for the first profile, then the main
 * window. Any exception that reaches the UI dispatcher is shown in a warning box and swallowed, so
 * the program keeps running.
 */
using System.Linq;
using System.Windows;

namespace UnMetalSaveManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        void HandleStartup(object sender, StartupEventArgs e)
        {
            var saveData = SaveManager.Instance;

            // With an empty list the First() call below would throw, so a profile named "Default"
            // is added first.
            if (saveData.ShortcutProfiles.Count == 0)
            {
                saveData.ShortcutProfiles.Add(new ShortcutProfile("Default"));
            }
            new ShortcutProfileWindow(saveData, saveData.ShortcutProfiles.First()).Show();
            new MainWindow(saveData).Show();
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, e.Exception.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
            // Marking the exception handled stops WPF from shutting the application down after the
            // message box closes.
            e.Handled = true;
        }
    }
}
