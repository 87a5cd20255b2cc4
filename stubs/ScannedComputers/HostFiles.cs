// Stand-in for the scanned Windows computers: finds and loads the data file of a computer (stubs/hosts/<NAME>.xml),
// which both the WMI types and the remote registry answer from.
namespace ScannedComputers {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Xml.Linq;

  internal static class HostFiles {
    private static readonly Dictionary<string, XElement> loaded = new Dictionary<string, XElement>();

    /// <summary>
    /// The root element of a computer's data file, or null when there is none. The local computer (its host name,
    /// "localhost" or ".") is localhost.xml. The folder is $SCANNED_COMPUTERS, else "hosts" beside this assembly.
    /// </summary>
    /// <param name="machine">computer name, with or without leading backslashes</param>
    /// <param name="name">upper-cased file name, which keys the computer's copy of its registry</param>
    internal static XElement Find(string machine, out string name) {
      machine = machine.TrimStart('\\');
      bool local = machine == "." || machine.Equals("localhost", StringComparison.OrdinalIgnoreCase) || machine.Equals(Dns.GetHostName(), StringComparison.OrdinalIgnoreCase);
      name = (local ? "localhost" : machine).ToUpperInvariant();
      string dir = Environment.GetEnvironmentVariable("SCANNED_COMPUTERS") ?? Path.Combine(Path.GetDirectoryName(typeof(HostFiles).Assembly.Location), "hosts");
      string key = name;
      string file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).ToUpperInvariant() == key) : null;
      if (file == null) {
        return null;
      }
      lock (loaded) {
        XElement root;
        if (!loaded.TryGetValue(file, out root)) {
          // %COMPUTERNAME% in a file stands for the computer's own name: the host name for the local computer.
          root = XDocument.Parse(File.ReadAllText(file).Replace("%COMPUTERNAME%", local ? Dns.GetHostName().ToUpperInvariant() : name)).Root;
          loaded.Add(file, root);
        }
        return root;
      }
    }
  }
}
