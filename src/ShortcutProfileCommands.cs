/*
 * Holds one static routed UI command named WaitForKeypress.
 */
using System.Windows.Input;

namespace UnMetalSaveManager
{
  public static class ShortcutProfileCommands
  {
    public static readonly RoutedUICommand WaitForKeypress = new RoutedUICommand();
    
  }
}
