namespace SysCompare {
  using System.Collections.Generic;
  using System.Linq;
  using System.Globalization;
  using System.Windows.Forms;

  /// <summary>
  /// This class is a base storage class for an entire session. It stores and operates on multiple referenced computers
  /// and their related information. 
  /// </summary>
  internal class ComputerScanMaster {
    /// <summary>
    /// This generic dictionary stores computer targets are their related computer scan objects. The entire base set of data is here.
    /// </summary>
    internal Dictionary<string, ComputerScan> WorkingMachinesCollection = new Dictionary<string, ComputerScan>();
    /// <summary>
    /// Stores the completed scans.
    /// </summary>
    internal Dictionary<string, ComputerScan> CompletedMachinesCollection = new Dictionary<string, ComputerScan>();
    /// <summary>
    /// This generic dictionary store a single target computer scan result referenced by that computer's name
    /// </summary>
    private Dictionary<string, ComputerScan> SingleResultCollection = new Dictionary<string, ComputerScan>();
  
    internal ComputerScanMaster() {
      FileHandler.WriteToDebugFile("Constructing Master Session Class");
    }

    /// <summary>
    /// Computers, the indexer and Count all read CompletedMachinesCollection. RunningScans is the
    /// only view of scans still in progress.
    /// </summary>
    internal Dictionary<string, ComputerScan> Computers {
      get { return this.CompletedMachinesCollection; }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name that has not completed. GetComputerByName returns
    /// null instead.
    /// </summary>
    internal ComputerScan this[string scanTargetName] {
      get { return this.CompletedMachinesCollection[scanTargetName]; }
    }

    internal int Count {
      get { return this.CompletedMachinesCollection.Count; }
    }

    internal Dictionary<string, ComputerScan> RunningScans {
      get { return this.WorkingMachinesCollection; }
    }

    /// <summary>
    /// Retrieve a single computer results from the collection of remotely scanned machines. Key is the scan name.
    /// </summary>
    /// <param name="scanTarget"></param>
    /// <returns></returns>
    internal Dictionary<string, ComputerScan> GetComputerByName(string scanTarget) {
      FileHandler.WriteToDebugFile("Get Computer By Name - " + scanTarget);
      try {
        // Only completed scans are searched. A target still in WorkingMachinesCollection gives
        // null here, the same as an unknown name.
        if (this.CompletedMachinesCollection.ContainsKey(scanTarget)) {
          FileHandler.WriteToDebugFile("Found Key - " + scanTarget);
          // The same SingleResultCollection instance is cleared and refilled on every hit. A
          // dictionary returned earlier changes its contents after the next successful lookup, so
          // callers should read it before calling again.
          SingleResultCollection.Clear();
          SingleResultCollection.Add(scanTarget, this.CompletedMachinesCollection[scanTarget]);
          FileHandler.WriteToDebugFile("Returning Dictionary");
          return this.SingleResultCollection;
        } else {
          FileHandler.WriteToDebugFile("Key " + scanTarget + " Didn't exist");
          return null;
        }
      }
      catch {
        // Any exception in the lookup, including a null scanTarget, shows a message box and
        // returns null instead of propagating.
        MessageBox.Show(string.Format(CultureInfo.InvariantCulture,"An error occured trying to find the scan for {0} as you specified it in the Session Loader info.\n\nVerify this is a proper machine name, alias, or IP Address. Then try again.", scanTarget), "Results Error");
        return null;
      }
    }
  }
}
