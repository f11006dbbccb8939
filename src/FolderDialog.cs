/*
 * Wraps the winFolderBrowser window in a control that keeps the dialog's settings between uses.
 * Each ShowDialog call builds a fresh window, copies InitialFolder, AllowCreate and Description
 * into it, and reads the chosen path back into SelectedFolder. Callers set those properties first,
 * then call ShowDialog, then read SelectedFolder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace EldeTor
{
  public class FolderDialog : Control
  {
    private string _InitialFolder;
    private string _SelectedFolder;
    private bool _AllowCreate;
    private string _Description;

    public FolderDialog()
    {

    }

    static FolderDialog()
    {
      // Makes WPF look up the theme style keyed on FolderDialog rather than the one for Control.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(FolderDialog), new FrameworkPropertyMetadata(typeof(FolderDialog)));
    }

    public string InitialFolder
    {
      get { return _InitialFolder;}
      set { _InitialFolder = value; }
    }

    public string SelectedFolder
    {
      get { return _SelectedFolder; }
      set { _SelectedFolder = value; }
    }

    public bool AllowCreate
    {
      get { return _AllowCreate;}
      set { _AllowCreate = value;}
    }

    public string Description
    {
      get { return _Description; }
      set { _Description = value; }
    }

    public bool ShowDialog()
    {
      winFolderBrowser dlg;
      bool Valid = false;

      try
      {
        dlg = new winFolderBrowser();
        dlg.InitialFolder = InitialFolder;
        dlg.AllowCreate = AllowCreate;
        dlg.Description = Description;

        // A null result counts as false, so only an OK result sets SelectedFolder and every other
        // outcome empties it.
        if (dlg.ShowDialog().GetValueOrDefault())
        {
          SelectedFolder = dlg.SelectedFolder;
          Valid = true;
        }
        else
        {
          SelectedFolder = string.Empty;
        }

        dlg = null;
      }
      catch (Exception ex)
      {
        // If the window throws before its result is read, SelectedFolder keeps its earlier value
        // and false is returned.
        clsError.ShowError(ex);
      }

      return Valid;
    }
  }
}
