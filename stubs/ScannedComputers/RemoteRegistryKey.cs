// Stand-in for the remote registry of the scanned Windows computers (RegistryKey.OpenRemoteBaseKey): the registry
// section of the computer's data file (stubs/hosts/<NAME>.xml) is copied once per process into the local registry under
// HKCU\Software\ScannedComputers\<NAME>\<hive>, and that key is returned. Mono lower-cases subkey names and matches
// value names with case, so a data file writes value names exactly as the program reads them.
namespace Microsoft.Win32 {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Xml.Linq;
  using ScannedComputers;

  public static class RemoteRegistryKey {
    private static readonly HashSet<string> copied = new HashSet<string>();

    /// <summary>
    /// Opens a hive of a computer's registry; a computer without a data file throws IOException as an unreachable one.
    /// </summary>
    /// <param name="hKey">the hive</param>
    /// <param name="machineName">the computer, as \\NAME</param>
    public static RegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName) {
      string name;
      XElement computer = HostFiles.Find(machineName, out name);
      if (computer == null) {
        throw new IOException("The network path was not found.", unchecked((int)0x80070035));
      }
      string path = @"Software\ScannedComputers\" + name;
      lock (copied) {
        if (copied.Add(name)) {
          Registry.CurrentUser.DeleteSubKeyTree(path, false);
          foreach (XElement hive in computer.Elements("registry")) {
            Copy(hive, path + @"\" + (string)hive.Attribute("hive"));
          }
        }
        Registry.CurrentUser.CreateSubKey(path + @"\" + hKey).Close();
        return Registry.CurrentUser.OpenSubKey(path + @"\" + hKey);
      }
    }

    /// <summary>
    /// Writes a key's values (kind String unless named: ExpandString, DWord, QWord, Binary as hex bytes "01 0A",
    /// MultiString as &lt;s&gt; elements) and then its subkeys, whose name may span several levels.
    /// </summary>
    private static void Copy(XElement key, string path) {
      using (RegistryKey target = Registry.CurrentUser.CreateSubKey(path)) {
        foreach (XElement value in key.Elements("value")) {
          RegistryValueKind kind = value.Attribute("kind") == null ? RegistryValueKind.String : (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), (string)value.Attribute("kind"));
          object data = value.Value;
          if (kind == RegistryValueKind.MultiString) {
            data = value.Elements("s").Select(s => s.Value).ToArray();
          }
          else if (kind == RegistryValueKind.DWord) {
            data = unchecked((int)long.Parse(value.Value));
          }
          else if (kind == RegistryValueKind.QWord) {
            data = long.Parse(value.Value);
          }
          else if (kind == RegistryValueKind.Binary) {
            data = value.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(b => Convert.ToByte(b, 16)).ToArray();
          }
          target.SetValue((string)value.Attribute("name"), data, kind);
        }
      }
      foreach (XElement subkey in key.Elements("key")) {
        Copy(subkey, path + @"\" + (string)subkey.Attribute("name"));
      }
    }
  }
}
