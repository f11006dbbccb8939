using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic;

namespace EldeTor
{
  /// <summary>
  /// Interaction logic for winFolderBrowser.xaml
  /// </summary>
  public partial class winFolderBrowser : Window
  {
    private string _InitialFolder;
    private string _SelectedFolder;
    private bool _AllowCreate;
    private string _Description;

    public string InitialFolder { get { return _InitialFolder; } set { _InitialFolder = value; } }

    public string SelectedFolder { get { return _SelectedFolder; } set { _SelectedFolder = value; } }

    public bool AllowCreate { get { return _AllowCreate; } set { _AllowCreate = value; } }

    public string Description { get { return _Description; } set { _Description = value; } }

    public winFolderBrowser()
    {
      Loaded += new RoutedEventHandler(MainWindow_Loaded);
      InitializeComponent();
    }

    /// <summary>
    /// Adds a placeholder only so the expander arrow shows; folders that deny listing get no arrow
    /// and stay silent.
    /// </summary>
    private void AddDummyChild(TreeViewItem TreeViewParent, DirectoryInfo dirInfo)
    {
      try
      {
        if (dirInfo.GetDirectories().Count() > 0)
        {
          // TreeViewParent only gets the expander if it has children so add a dummy child
          TreeViewItem tvi = new TreeViewItem();
          tvi.Header = "Dummy";
          TreeViewParent.Items.Add(tvi);
        }
      }
      catch (UnauthorizedAccessException) { }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (tvDrives.SelectedItem != null)
        {
          DirectoryInfo SelectedDirInfo;

          SelectedDirInfo = (DirectoryInfo)((TreeViewItem)tvDrives.SelectedItem).Tag;

          SelectedFolder = SelectedDirInfo.FullName;

          DialogResult = true;
        }
        else
        {
          DialogResult = false;
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    private void GetDrives()
    {
      try
      {
        DriveInfo[] Drives;

        Drives = DriveInfo.GetDrives();

        foreach (DriveInfo Drive in Drives)
        {
          if (Drive.IsReady)
          {
            TreeViewItem TreeViewDrive = new TreeViewItem();

            TreeViewDrive.Header = Drive.Name;
            tvDrives.Items.Add(TreeViewDrive);
            TreeViewDrive.Tag = Drive.RootDirectory;
            AddDummyChild(TreeViewDrive, Drive.RootDirectory);
            TreeViewDrive.Expanded += new RoutedEventHandler(tvi_Expanded);
          }
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    private void GetFolders(DirectoryInfo DirInfo, TreeViewItem TreeViewParent)
    {
      try
      {
        DirectoryInfo[] subDirs = DirInfo.GetDirectories();

        for (int i = 0; i < subDirs.Length; i++)
        {
          DirectoryInfo subDir = subDirs[i];
          // A folder that denies access is skipped so one locked subfolder does not stop its
          // siblings loading.
          try
          {
            TreeViewItem tvi = new TreeViewItem();

            tvi.Header = subDir.Name;

            // store the DirectoryInfo in the .Tag for future reference
            tvi.Tag = subDir;

            // add a dummy child if this folder contains subfolders
            AddDummyChild(tvi, subDir);

            // add event handler in case the user expands this folder
            tvi.Expanded += new RoutedEventHandler(tvi_Expanded);
            TreeViewParent.Items.Add(tvi);
          }
          catch (UnauthorizedAccessException) { }
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    private void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        GetDrives();

        // Without AllowCreate the context menu is removed and the New folder button stays disabled.
        if (!AllowCreate)
        {
          tvDrives.ContextMenu = null;
        }

        // Trim is applied only to the folder handed to SelectInitialFolder, not to the Exists
        // check.
        if (InitialFolder != string.Empty && Directory.Exists(InitialFolder))
        {
          SelectInitialFolder(InitialFolder.Trim());
        }

        if (!string.IsNullOrEmpty(Description))
        {
          Title = Description;
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    /// <summary>
    /// Bringing the parent's last child into view first, then this item, makes the scroll stop with
    /// this item near the top.
    /// </summary>
    private void ScrollToTop(TreeViewItem tvi)
    {
      // scroll to the very bottom first
      // this ensures the selected item will appear at the top

      try
      {
        if (tvi.Parent is TreeViewItem)
        {
          TreeViewItem Parent = (TreeViewItem)tvi.Parent;

          ((TreeViewItem)Parent.Items[Parent.Items.Count - 1]).BringIntoView();
          tvi.BringIntoView();
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    /// <summary>
    /// Walks the tree from the drive down, matching each path part to a header; expanding each node
    /// loads its children before the next part is looked up.
    /// </summary>
    private void SelectInitialFolder(string InitialFolder)
    {
      // assumes that initialFolder is a tring like "d:", "d:\", "d;\ThisFolder", "d:\This Folder\That Folder", etc
      // ie: without a terminating "\" if the path contains subfolders

      try
      {
        string[] Paths;
        string RootFolder;
        TreeViewItem SelectedFolderItem = null;

        // "d:\A\B" splits into "d:", "A", "B"; a trailing backslash leaves an empty last part that
        // matches no header, so the parent stays selected.
        Paths = InitialFolder.Split('\\', '/');
        // Drive headers are DriveInfo names such as "D:\", so the drive part is uppercased and
        // given its backslash back.
        RootFolder = Paths[0].ToUpper() + "\\"; // the paths may contain elements not in uppercase

        // find the root of the path we are looking for
        foreach (TreeViewItem tviDrive in tvDrives.Items)
        {
          if (Equals(tviDrive.Header, RootFolder))
          {
            SelectedFolderItem = tviDrive;
            tviDrive.IsExpanded = true;
            break;
          }
        }

        // A path on no listed drive, such as a network share or a relative path, selects nothing,
        // as a folder that does not exist does.
        if (SelectedFolderItem == null)
        {
          return;
        }

        // expand all the nodes until we reach the end of the path
        for (int i = 1; i <= Paths.Count() - 1; i++)
        {
          foreach (TreeViewItem tviChild in SelectedFolderItem.Items)
          {
            if (string.Equals((string)tviChild.Header, Paths[i], StringComparison.OrdinalIgnoreCase))
            {
              SelectedFolderItem = tviChild;
              tviChild.IsExpanded = true;
              break;
            }
          }
        }

        // the final node should be selected and with IsExpanded set to false
        SelectedFolderItem.IsSelected = true;
        SelectedFolderItem.IsExpanded = false;

        ScrollToTop(SelectedFolderItem);
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    private void tvDrives_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      try
      {
        if (tvDrives.SelectedItem == null)
        {
          btnOk.IsEnabled = false;
          btnSubfolder.IsEnabled = false;
          txtSelected.Text = "[no folder selected]";
        }
        else
        {
          btnOk.IsEnabled = true;
          btnSubfolder.IsEnabled = AllowCreate;
          cmnuCreateFolder.IsEnabled = true;

          // Every node stores its DirectoryInfo in Tag, drives included via RootDirectory.
          DirectoryInfo SelectedDirInfo = (DirectoryInfo)((TreeViewItem)tvDrives.SelectedItem).Tag;
          // this will throw an exception if the selected item is not a TreeviewItem created by this class
          // but we will never let this happen ...

          txtSelected.Text = SelectedDirInfo.FullName;
          txtSelected.ToolTip = txtSelected.Text;
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    /// <summary>
    /// Lazy loading: the first expand swaps the dummy child for real subfolders, then unhooks
    /// itself so later expands keep the loaded items.
    /// </summary>
    private void tvi_Expanded(object sender, RoutedEventArgs e)
    {
      try
      {
        TreeViewItem tviParent = (TreeViewItem)sender;

        // Clearing first removes the dummy child, and with it any items loaded earlier when this
        // handler was hooked up again.
        tviParent.Items.Clear();
        tviParent.Expanded -= new RoutedEventHandler(tvi_Expanded);

        DirectoryInfo DirInfo = (DirectoryInfo)tviParent.Tag;

        GetFolders(DirInfo, tviParent);
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }
    }

    /// <summary>
    /// Creates the folder under the selected node; InputBox returns an empty string on Cancel, so
    /// nothing is created then.
    /// </summary>
    private void cmnuCreateFolder_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        string Folder;
        TreeViewItem TreeViewParent;
        DirectoryInfo ParentDirInfo;

        Folder = Interaction.InputBox("New folder name", "Folder browser", "", -1, -1);

        if (Folder.Trim() != string.Empty)
        {
          TreeViewParent = (TreeViewItem)tvDrives.SelectedItem;
          ParentDirInfo = (DirectoryInfo)TreeViewParent.Tag;
          ParentDirInfo.CreateSubdirectory(Folder);

          // so that the treeviewitem is redrawn
          TreeViewParent.IsExpanded = false;
          TreeViewParent.Expanded += new RoutedEventHandler(tvi_Expanded);
          TreeViewParent.IsExpanded = true;
        }
      }
      catch (Exception ex)
      {
        clsError.ShowError(ex);
      }

    }

    private void btnSubfolder_Click(object sender, RoutedEventArgs e)
    {
      // Sends null event args; the menu handler does not read them.
      cmnuCreateFolder_Click(cmnuCreateFolder, null);
    }
  }
}
