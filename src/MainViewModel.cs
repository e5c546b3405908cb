using System.Collections.ObjectModel;

namespace UnMetalSaveManager
{
    public class MainViewModel
    {
        public SaveManager Manager { get; set; }
        public ObservableCollection<Profile> Profiles { get; set; }
        public Profile CurrentProfile { get; set; }
        public ObservableCollection<GameDirectory> GameDirectories { get; set; }
        public GameDirectory CurrentGameDirectory { get; set; }

        /// <summary>
        /// References are copied once here. A later reassignment of Manager.CurrentProfile or
        /// CurrentGameDirectory is not seen, though items added to the shared collections are.
        /// </summary>
        public MainViewModel(SaveManager saveManager)
        {
            Manager = saveManager;
            Profiles = Manager.Profiles;
            CurrentProfile = Manager.CurrentProfile;
            GameDirectories = Manager.GameDirectories;
            CurrentGameDirectory = Manager.CurrentGameDirectory;
        }
    }
}
