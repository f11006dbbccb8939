/*
 * Shows an exception's full text, including its type and stack trace, in a message box.
 */
using System;
using System.Windows;
using Microsoft.Win32;

namespace EldeTor
{
  public class clsError
  {
    public clsError()
    {

    }

    public static void ShowError(Exception ex)
    {
      MessageBox.Show(ex.ToString());
    }
  }
}
