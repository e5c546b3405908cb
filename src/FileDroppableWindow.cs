using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace UnMetalSaveManager;

/// <summary>
/// Takes file drops from Explorer through the WM_DROPFILES message rather than WPF drag-and-drop.
/// </summary>
public class FileDroppableWindow : Window
{
    private const int WM_DROPFILES = 0x0233; // from winuser.h

    [DllImport("shell32.dll")]
    private static extern void DragAcceptFiles(nint hwnd, bool fAccept);

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern uint DragQueryFile(nint hDrop, uint iFile, [Out] StringBuilder filename, uint cch);

    [DllImport("shell32.dll")]
    private static extern void DragFinish(nint hDrop);

    /// <summary>
    /// The hook and DragAcceptFiles need the native handle, which exists only from
    /// OnSourceInitialized on.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);

        // get the handle of the window
        nint hwnd = new WindowInteropHelper(this).Handle;

        // set the filter for intercepting OnWnd procedure messages
        ((HwndSource)PresentationSource.FromVisual(this)).AddHook(new HwndSourceHook(WndProc));

        // accept files 
        DragAcceptFiles(hwnd, true);
    }

    // the filter which intercepts OnWnd procedure messages
    private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
    {
        if (msg == WM_DROPFILES)
        {
            // Marking the message handled keeps it from being passed on to other handlers.
            handled = true;
            return HandleDropFiles(wParam);
        }

        return nint.Zero;
    }

    // filters dropfiles event
    private nint HandleDropFiles(nint hDrop)
    {
        // Index 0xFFFFFFFF makes DragQueryFile return the number of dropped files instead of a
        // name.
        uint numFiles = DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);

        var fileNames = new List<string>();

        // Get all file names
        for (uint i = 0; i < numFiles; i++)
        {
            // With a null buffer DragQueryFile returns the name length without the terminator,
            // hence the +1.
            var sb = new StringBuilder((int)DragQueryFile(hDrop, i, null, 0) + 1);
            DragQueryFile(hDrop, i, sb, (uint)sb.Capacity);

            fileNames.Add(sb.ToString());
        }

        // Releases the drop handle, so hDrop must not be used after this line.
        DragFinish(hDrop);

        // Pass the file names to the method we define
        HandleFileDrop(fileNames.ToArray());

        return nint.Zero;
    }

    public void HandleFileDrop(string[] files)
    {
    }
}
