/*
 * Writes a multi-string record describing a registry value into an HKLM Uninstall key. The
 * record's value name is the caller's prefix plus the next free number.
 */
using Microsoft.Win32;
using System;

namespace Intel.EVLEVIA.Utils
{
  public class UninstallUtils
  {
    public static void SetRegistryForUninstall (string regKeyPath, string regKeyValue, string type)
    {
      RegistryKey regKey = null;
      // A process with 8-byte pointers writes under Wow6432Node. If the key cannot be opened,
      // nothing is written or logged.
      string keyPath = IntPtr.Size == 8 ? "SOFTWARE\\Wow6432Node\\Intel\\EVLEVIA\\Uninstall" : "SOFTWARE\\Intel\\EVLEVIA\\Uninstall";
      regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey (keyPath, true);

      if (regKey != null)
      {
        int id = GetNextUninstallID (regKey, type);

        try
        {
          string[] regString = new string[]{"root=HKLM", "path=" + regKeyPath, "value=" + regKeyValue, "hive=",
                                                "delete_if_not_empty=", "usequence=250", "group=UI"};

          regKey.SetValue (type + id, regString, RegistryValueKind.MultiString);


          regKey.Close ();
        }
        catch (Exception ex)
        {
          EvleviaLogger.Instance.Error (ex);
          EvleviaLogger.Instance.Error ("Failed to set registry key for uninstall");
        }
      }
    }

    /// <summary>
    /// Returns one more than the largest numeric suffix among values with this prefix, or 0 if
    /// there are none. For example, with reg0 and reg3 present and type "reg", it returns 4. A
    /// non-numeric suffix makes Int32.Parse throw, and that exception is not caught by the caller's
    /// try block.
    /// </summary>
    private static int GetNextUninstallID (RegistryKey key, string type)
    {
      int id = 0;
      String[] regList = key.GetValueNames ();
      int num;

      foreach (string item in regList)
      {
        if (item.StartsWith (type))
        {
          num = Int32.Parse (item.Substring (type.Length));

          if (num >= id)
            id = num + 1;
        }
      }

      return id;
    }
  }
}
