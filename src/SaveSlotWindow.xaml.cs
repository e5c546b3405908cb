using System.Windows;


namespace UnMetalSaveManager;

public partial class SaveSlotWindow : Window
{
    public SaveManager Manager { get; set; }
    public SaveSlotViewModel ViewModel { get; set; }

    public SaveSlotWindow(SaveManager saveManager, SaveSlot slot)
    {
        InitializeComponent();
        Manager = saveManager;
        ViewModel = new SaveSlotViewModel(Manager, slot);
        // Bindings in the window's XAML resolve against this view model.
        DataContext = ViewModel;
    }
}
