/*
 * Opens a folder picker that starts at the first command-line argument, if there is one, and
 * prints the chosen path.
 */
using System;

namespace EldeTor
{
  public class Program
  {
    [STAThread]
    public static void Main(string[] args)
    {
      FolderDialog dlg = new FolderDialog();

      dlg.InitialFolder = args.Length > 0 ? args[0] : string.Empty;
      dlg.AllowCreate = true;
      dlg.Description = "Choose a folder";

      // Nothing is printed when ShowDialog returns false.
      if (dlg.ShowDialog())
      {
        Console.WriteLine(dlg.SelectedFolder);
      }
    }
  }
}
