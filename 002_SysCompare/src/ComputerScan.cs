namespace SysCompare {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Management;
  using System.Runtime.InteropServices;
  using System.Security;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;
  using Microsoft.Win32;

  /// <summary>
  /// This is a base storage class for a single remote computer scan result. It stores all of the results as instantiations of
  /// the WMIQuery class which has its own storage profile. 
  /// </summary>
  [Serializable]
  internal class ComputerScan {

    #region privates

    /// <summary>
    /// Set once by the field initializer when the object is created, so ScannedTime is the local
    /// construction time, not the time any query finished or the time a saved scan was reloaded.
    /// </summary>
    private DateTime scanTime = DateTime.Now;
    /// <summary>
    /// Holds ComputerToScan entries for cluster nodes, not plain strings; DetectClusterInstall
    /// replaces the whole list on each call, and every entry carries this scan's user name and
    /// password.
    /// </summary>
    private ArrayList detectedNodeNames = new ArrayList();
    /// <summary>
    /// Category names to skip. Query methods compare it with a category's QueryName or with fixed
    /// names such as "Custom WMI Queries" or "Local User Groups". A list passed to the constructor
    /// replaces this empty default by reference, so later changes the caller makes to that list are
    /// seen here.
    /// </summary>
    private ArrayList disabledScanCategories = new ArrayList();
    /// <summary>
    /// SecureString is excluded from serialization, so after a saved scan is loaded this field is
    /// null until RestorePassword rebuilds it from persistantPassword.
    /// </summary>
    [NonSerializedAttribute]
    private SecureString password;
    /// <summary>
    /// Stays null when no alternate account is given; ExecuteWmiQuery then sets no credentials and
    /// the connection runs as the current account.
    /// </summary>
    private string username;
    /// <summary>
    /// Encrypted copy of the password which, unlike password, is serialized; written by
    /// PreservePassword and turned back into a SecureString by RestorePassword.
    /// </summary>
    private string persistantPassword;
    /// <summary>
    /// The target exactly as passed to the constructor; used in error messages, to strip the
    /// machine suffix from local group names, and to tell the target's own group members from
    /// domain members.
    /// </summary>
    private string targetName;
    /// <summary>
    /// The target with two leading backslashes, e.g. "\\PC01" for "PC01". It is the prefix of every
    /// WMI scope path and the machine name for every remote registry open in this class.
    /// </summary>
    private string wmiTargetName;
    /// <summary>
    /// Scratch text shared by several methods to hold a raw value between reading and converting
    /// it. Each use writes it and reads it back in the same method, so its content between calls
    /// means nothing.
    /// </summary>
    private string tmp;
    /// <summary>
    /// Set by QueryOSInfo when the version number starts with "5.0" and read by
    /// QueryNetworkAdapters to choose its adapter filter, so QueryOSInfo must run before
    /// QueryNetworkAdapters for that choice to take effect.
    /// </summary>
    private bool isWindows2000;
    private bool isLocalScan; //Used for custom CMD applications. Defines whether we are scanning the local computer or a remote machine
    /// <summary>
    /// Set by QuerySystemInfo when Win32_Battery returns any row; stays false if that query never
    /// ran or found no battery.
    /// </summary>
    private bool isLaptop;
    //These are all collection containers (general arrays that are designed for serialization) to hold the results of each scanning category
    private WMIOSInfo _osInfoV2 = new WMIOSInfo();
    /// <summary>
    /// Supplies only the query text and category name; QueryWindowsActivation writes what it finds
    /// into _osInfoV2 rather than into this object.
    /// </summary>
    private WMIWindowsActivation _windowsActivation = new WMIWindowsActivation();
    private WMIServices _servicesV2 = new WMIServices();
    private WMIHWInfo _hwInfoV2 = new WMIHWInfo();
    private WMIShares _sharesV2 = new WMIShares();
    private WMIProcessors _processorsV2 = new WMIProcessors();
    private WMIPhysicalMemory _physicalMemoryV2 = new WMIPhysicalMemory();
    private WMIStartupApplications _startupApplicationsV2 = new WMIStartupApplications();
    private WMIEnvironmentVariables _environmentVariablesV2 = new WMIEnvironmentVariables();
    private WMIPatches _patchesV2 = new WMIPatches();
    private WMISoftwareUpdates _swUpdatesV2 = new WMISoftwareUpdates();
    private WMISystemDrivers _systemDriversV2 = new WMISystemDrivers();
    private WMIPageFiles _pageFilesV2 = new WMIPageFiles();
    private WMIUnsignedDrivers _unsignedDriversV2 = new WMIUnsignedDrivers();
    private WMIProcesses _processesV2 = new WMIProcesses();
    private WMIPnPDevices _pnpDevicesV2 = new WMIPnPDevices();
    private WMIProblemDevices _problemDevicesV2 = new WMIProblemDevices();
    private WMINetworkAdapters _networkAdaptersV2 = new WMINetworkAdapters();
    private WMIDiskDrives _diskDrivesV2 = new WMIDiskDrives();
    private WMIDebug _winDebugV2 = new WMIDebug();
    private WMIPrintDrivers _printDriversV2 = new WMIPrintDrivers();
    private WMIInstalledApplications _installedApplicationsV2 = new WMIInstalledApplications();
    private WMIGroupPolicies _groupPoliciesV2 = new WMIGroupPolicies();
    private WMIOSOptionalFeatures _osOptionalFeatures = new WMIOSOptionalFeatures();
    private WMIServerFeatures _serverFeatures = new WMIServerFeatures();
    private WMILocalGroups _localUserGroups = new WMILocalGroups();
    private WMIRegisteredDLLs _registeredDLLs = new WMIRegisteredDLLs();
    /// <summary>
    /// Replaced wholesale by QueryCustomQueries with UserOptions.CustomQueries, keyed by query
    /// name; it stays empty until that method runs.
    /// </summary>
    private Dictionary<string, WMIQuery> _customQueriesCollection = new Dictionary<string, WMIQuery>();
    /// <summary>
    /// Replaced wholesale by QueryCustomRegistry with UserOptions.CustomRegistryQueries; each entry
    /// later gains child WMIRegistry objects for its subkeys.
    /// </summary>
    private Dictionary<string, WMIRegistry> _customRegistryQueriesCollection = new Dictionary<string, WMIRegistry>();
    /// <summary>
    /// Filled by the six expert methods, keyed by each expert's QueryName. Nothing in this class
    /// clears it, so it only grows during the life of the object.
    /// </summary>
    private Dictionary<string, WMIQuery> _expertsCollection = new Dictionary<string,WMIQuery>();
    //These are all the experts 
    private ExpertLanmanServer _expertLanmanServer = new ExpertLanmanServer();
    /// <summary>
    /// Each expert object is a registry query whose RegistryBase and QuerySyntax name the key that
    /// PopulateRegistryValues reads; it is added to _expertsCollection only after that read
    /// succeeds.
    /// </summary>
    private ExpertMemoryMgmt _expertMemoryMgmt = new ExpertMemoryMgmt();
    private ExpertTCPIP _expertTCPIP = new ExpertTCPIP();
    private ExpertLanmanWorkstation _expertLanmanWorkstation = new ExpertLanmanWorkstation();
    private ExpertTerminalServer _expertTerminalServer = new ExpertTerminalServer();
    private ExpertFileSystem _expertFileSystem = new ExpertFileSystem();
    #endregion privates

    #region properties

    /// <summary>
    /// Returns the live list, not a copy. After DetectClusterInstall it holds ComputerToScan
    /// objects, and a later DetectClusterInstall call swaps in a new list, so a reference taken
    /// earlier no longer reflects the field.
    /// </summary>
    internal ArrayList DetectedNodeNames {
      get { return this.detectedNodeNames; }
    }

    /// <summary>
    /// Construction time of this object; see scanTime.
    /// </summary>
    internal DateTime ScannedTime {
      get { return this.scanTime; }
    }

    /// <summary>
    /// Meaningful only after QuerySystemInfo has run its battery query.
    /// </summary>
    internal bool IsLaptop {
      get { return this.isLaptop; }
    }
    //This is the only other property outside of the collections, as these collections have their own properties design for serialization
    internal string Name {
      // Returns the target without the two backslashes that wmiTargetName adds.
      get { return this.targetName; }
    }

    #region Summary Results
    //These regions represent properties that return an entire WMI Category properties name/value results
    internal WMIOSInfo OSInfo {
      // Holds one set of Results rather than rows; QueryOSInfo, QuerySystemInfo and
      // QueryWindowsActivation all write into it, so its contents depend on which of them ran.
      get { return this._osInfoV2; }
    }
    internal WMIServices Services {
      get { return this._servicesV2; }
    }
    internal WMISoftwareUpdates SoftwareUpdates {
      get { return this._swUpdatesV2; }
    }
    internal WMIOSOptionalFeatures OSOptionalFeatures {
      get { return this._osOptionalFeatures; }
    }
    internal WMIServerFeatures ServerFeatures {
      get { return this._serverFeatures; }
    }
    internal WMIHWInfo HardwareInfo {  
      // Also a single set of Results, filled by QuerySystemInfo and QueryVistaSat without
      // AddEntryToResultsArray.
      get { return this._hwInfoV2; }
    }
    internal WMIShares Shares {
      get { return this._sharesV2; }
    }
    internal WMIProcessors Processors {
      get { return this._processorsV2; }
    }
    internal WMIPhysicalMemory PhysicalMemory {
      get { return this._physicalMemoryV2; }
    }
    internal WMIStartupApplications StartupApps {
      get { return this._startupApplicationsV2; }
    }
    internal WMIEnvironmentVariables EnvironmentVariables {
      get { return this._environmentVariablesV2; }
    }
    internal WMIPatches Patches {
      get { return this._patchesV2; }
    }
    internal WMISystemDrivers SystemDrivers {
      get { return this._systemDriversV2; }
    }
    internal WMIPageFiles PageFiles {
      get { return this._pageFilesV2; }
    }
    internal WMIUnsignedDrivers UnsignedDrivers {
      get { return this._unsignedDriversV2; }
    }
    internal WMIProcesses Processes {
      get { return this._processesV2; }
    }
    internal WMIPnPDevices PnpDevices {
      get { return this._pnpDevicesV2; }
    }
    /// <summary>
    /// Filled by QueryPnpDevices with every named device whose ConfigManagerErrorCode is not "0";
    /// devices with code "0" go to PnpDevices instead, so each device lands in exactly one of the
    /// two.
    /// </summary>
    internal WMIProblemDevices ProblemDevices {
      get { return this._problemDevicesV2; }
    }
    internal WMINetworkAdapters NetworkAdapters {
      get { return this._networkAdaptersV2; }
    }
    internal WMIDiskDrives DiskDrives {
      get { return this._diskDrivesV2; }
    }
    /// <summary>
    /// Single set of Results like OSInfo; QueryDebugSettings records no rows.
    /// </summary>
    internal WMIDebug WinDebug {
      get { return this._winDebugV2; }
    }
    internal WMIPrintDrivers PrintDrivers {
      get { return this._printDriversV2; }
    }
    internal WMIInstalledApplications InstalledApplications {
      get { return this._installedApplicationsV2; }
    }
    internal WMIGroupPolicies GroupPolicyObjects {
      get { return this._groupPoliciesV2; }
    }
    internal WMIRegisteredDLLs RegisteredDLLs {
      get { return this._registeredDLLs; }
    }

    #endregion Summary Results

    //These propertires to the Custom results collections are intended to be populated with the dynamically detected
    // queries that are passed in via UserOptions
    internal Dictionary<string, WMIQuery> ExpertsCollection {
      // Stays empty unless QueryExperts ran in the Pro edition with "Configuration Experts"
      // enabled.
      get { return this._expertsCollection; }
    }
    internal Dictionary<string, WMIQuery> CustomQueriesCollection {
      get { return this._customQueriesCollection; }
    }
    internal Dictionary<string, WMIRegistry> CustomRegistryQueriesCollection {
      get { return this._customRegistryQueriesCollection; }
    }

    //This summary result has handard baked in properties
    internal WMILocalGroups LocalUserGroups {
      // Each group row carries member rows attached through AddGroupMembers in QueryUserGroups.
      get { return this._localUserGroups; }
    }

    //Summary results for Custom WMI queries results are specific to a named query
    internal string[] GetCustomQueryNames() {
      // Copies the current keys into a new array, so the caller keeps a stable list even if
      // QueryCustomQueries later replaces the dictionary. With no queries the result is an empty
      // array; the order follows the dictionary's enumeration.
      string[] queryNameArray = new string[this._customQueriesCollection.Keys.Count];
      this._customQueriesCollection.Keys.CopyTo(queryNameArray, 0);
      return queryNameArray;
    }
    internal WMIQuery GetNamedCustomQuery(string queryName) {
      // An unknown name yields a new empty WMIQuery instead of null, so callers can read its
      // members without a null check; that object is not added to the collection.
      if (this._customQueriesCollection.ContainsKey(queryName)) {
        return this._customQueriesCollection[queryName];
      }
      else { 
        return new WMIQuery();
      }
    }

    internal WMIQuery GetNamedRegistryQuery(string queryName) {
      // Looks in the registry-query dictionary, but for an unknown name returns a plain new
      // WMIQuery, the same fallback as the other lookups.
      if (this._customRegistryQueriesCollection.ContainsKey(queryName)) {
        return this._customRegistryQueriesCollection[queryName];
      }
      else {
        return new WMIQuery();
      }
    }
    internal WMIQuery GetNamedExpert(string expertName) {
      // Same fallback as GetNamedCustomQuery: a missing expert yields a new empty WMIQuery.
      if (this._expertsCollection.ContainsKey(expertName)) {
        return this._expertsCollection[expertName];
      }
      else {
        return new WMIQuery();
      }
    }

    internal ArrayList DisabledCategories {
      // The same list instance given to the constructor, or the default empty one; callers that
      // add to it change which categories later Query calls skip.
      get { return this.disabledScanCategories; }
    }

    internal string UserName {
      get { return username; }
    }

    internal SecureString Password {
      // Null when no alternate account was given, and null after deserialization until
      // RestorePassword runs.
      get { return password; }
    }

    internal bool LocalScan {
      get { return isLocalScan; }
      set { isLocalScan = value; }
    }

    #endregion properties

    #region constructors 

    /// <summary>
    /// Only stores settings; it connects to nothing. A null or empty alternateAccount leaves both
    /// credentials null and ignores alternatePassword. A null disabledCategories keeps the empty
    /// default list. Example: target "PC01" gives targetName "PC01" and wmiTargetName "\\PC01".
    /// </summary>
    internal ComputerScan(string target, string alternateAccount, SecureString alternatePassword, ArrayList disabledCategories = null) {
      FileHandler.WriteToDebugFile("Constructing Scan Class");
      if (!String.IsNullOrEmpty(alternateAccount)) {
        FileHandler.WriteToDebugFile("Setting UserName");
        this.username = alternateAccount;
        FileHandler.WriteToDebugFile("Setting Password property");
        this.password = alternatePassword;
      }
      if (disabledCategories != null) {
        this.disabledScanCategories = disabledCategories;
      }
      this.wmiTargetName = "\\\\" + target;
      this.targetName = target;
      FileHandler.WriteToDebugFile("Target - " + target);
      FileHandler.WriteToDebugFile("Class construction complete");
    }

    #endregion constructors

    #region public methods

    /// <summary>
    /// Brings up a new status from for this individual computer
    /// </summary>
    internal DialogResult NewQuery() {
      // Shows the status form modally with this scan as its argument and returns the form's
      // DialogResult; the call blocks until the form closes.
      FileHandler.WriteToDebugFile("Showing Scan Status");
      ComputerScanStatus computerScanStatusForm = new ComputerScanStatus(this);
      return computerScanStatusForm.ShowDialog();
    }

    /// <summary>
    /// Restores the password from the persistent encryption algorithm
    /// </summary>
    internal void RestorePassword() {
      // Does nothing to password when no encrypted copy exists, so a scan without alternate
      // credentials keeps a null password.
      if (!String.IsNullOrEmpty(this.persistantPassword)) {
        FileHandler.WriteToDebugFile("Restoring Password");
        // A fresh SecureString is built one character at a time from the decrypted text, replacing
        // any password already held.
        this.password = new SecureString();
        string decryptString = Crypto.persistentDecryptIt(this.persistantPassword);
        for (int i = 0; i < decryptString.Length; ++i) {
          this.password.AppendChar(decryptString[i]);
        }
        decryptString = null;
      }
      // Unless the user chose to keep passwords, the encrypted copy is cleared after use, so a
      // later save of this scan carries no password.
      if (!MainForm.PreservePasswords) {
        this.persistantPassword = null;
      }
    }

    /// <summary>
    /// Preserves the password in an encrypted form
    /// </summary>
    internal void PreservePassword() {
      // Must be called before this object is serialized, because password itself is not written.
      // With no password nothing is stored and any earlier encrypted copy is left as it was.
      FileHandler.WriteToDebugFile("Preserving Password");
      if (password != null) {
        // The SecureString is copied to a BSTR, read back as a managed string, and that plain text
        // is passed to Crypto.persistentEncryptIt; the result is what gets serialized.
        persistantPassword = Crypto.persistentEncryptIt(Marshal.PtrToStringUni(Marshal.SecureStringToBSTR(this.password)));
      }
    }

    /// <summary>
    /// Executes a query and returns the results 
    /// </summary>
    /// <param name="query">string WMI query</param>
    internal ManagementObjectCollection ExecuteWmiQuery(string wmiRoot, string query) {
      // Connects to namespace wmiRoot on the target and runs the query there. It returns the
      // result collection, returns null for a class the target does not have, and turns every
      // other connection or query failure into a CustomException.
      FileHandler.WriteToDebugFile("Creating Query Control");
      // Default ConnectionOptions carry no user name, so the connection runs as the current
      // account unless the block below supplies one.
      ConnectionOptions connectionOptions = new ConnectionOptions();
      //If alternate credentials were specified, we need to grab them from the secure string
      if (!String.IsNullOrEmpty(this.username)) {
        connectionOptions.Username = this.username;
        // ConnectionOptions.Password takes a plain string, so the SecureString is copied out
        // through a BSTR for each call.
        connectionOptions.Password = Marshal.PtrToStringUni(Marshal.SecureStringToBSTR(this.password));
      }
      try {
        FileHandler.WriteToDebugFile("Creating Scope Object");
        // Example: wmiTargetName "\\PC01" and wmiRoot "\root\CIMV2" give the scope path
        // "\\PC01\root\CIMV2".
        ManagementScope ms = new ManagementScope(this.wmiTargetName + wmiRoot, connectionOptions);
        // Connecting explicitly makes connection errors happen here, inside the try, where the
        // catch blocks below translate them.
        ms.Connect();
        FileHandler.WriteToDebugFile("Executing Query");
        ObjectQuery objQuery = new ObjectQuery(query);
        ManagementObjectSearcher mosSearch = new ManagementObjectSearcher(ms, objQuery);
        ManagementObjectCollection collection = mosSearch.Get();
        FileHandler.WriteToDebugFile("Query Complete - Returning");
        // Reading Count enumerates the results, so errors the query raises during enumeration
        // surface inside this try and get translated, instead of reaching the caller's foreach
        // untranslated.
        var dummy = collection.Count;
        return collection;
      }
      catch (COMException) {
        FileHandler.WriteToDebugFile("Com Exception");
        // A COM failure stops the scan for this target; the message names the target but not the
        // namespace or query.
        throw new CustomException(SeverityLevel.StopScan, "Unable to query '" + targetName + "'. This could be due to network connectivity or required services being unavailable. Check the remote machine and ensure it is reachable, that the Remote Registry Service is enabled, and Remote Administration is allowed as a Windows Firewall Exception (if used).");
      }
      catch (UnauthorizedAccessException) {
        FileHandler.WriteToDebugFile("Access Exception");
        throw new CustomException(SeverityLevel.StopScan, "The computer '" + targetName + "' responded that your account has insufficient rights to perform this query. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target computer.");
      }
      catch (ManagementException ex) {
        //0x80041003
        if (ex.ErrorCode == ManagementStatus.AccessDenied) {
          // WMI access denied is reported at ProcessControlOnly, a different severity from the
          // StopScan used for UnauthorizedAccessException above.
          FileHandler.WriteToDebugFile("Access Denied");
          throw new CustomException(SeverityLevel.ProcessControlOnly, "The computer '" + targetName + "' responded that your account has insufficient rights to perform this query.");
        }
        else if (ex.ErrorCode == ManagementStatus.InvalidClass) {
          //0x80041010
          FileHandler.WriteToDebugFile("Query was an invalid class. Returning Null Result");
          // An invalid class gives null, not an empty collection. QueryWindowsActivation is the
          // only caller that checks for null before enumerating.
          return null;
        }
        else {
          // Any other WMI status stops the scan, and the WMI error text is passed through to the
          // user.
          FileHandler.WriteToDebugFile("Other Error");
          string errorMessage ="The computer responded with an error. The Error is \"" + ex.Message + "\".";
          // When the error text mentions a namespace, wmiRoot is appended to the message so the
          // user sees which namespace was being queried, such as "\root\WMI" for link speed.
          if (ex.Message.Contains("namespace")) {
            errorMessage += " SysCompare was attempting to query " + wmiRoot + ". Please try again and then contact us at www.vendor.example/support.html for assistance.";
          }
          throw new CustomException(SeverityLevel.StopScan, errorMessage);
        }
      }
    }

    /// <summary>
    /// Query Remote Network Services
    /// </summary>
    /// <returns></returns>
    internal bool QueryServices() {
      // The disabled check sits before the try, so its SkippedScan exception leaves without
      // passing through the catch below.
      FileHandler.WriteToDebugFile("Service Scan");
      if (this.disabledScanCategories.Contains(this._servicesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Services Catagory as it has been turned off.");
      }
      try {
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._servicesV2.QuerySyntax);
        FileHandler.WriteToDebugFile("Query Completed");
        // Services without a DisplayName are skipped and produce no row.
        foreach (ManagementObject mgt in searcher) {
          if (mgt["DisplayName"] != null) {
            // The object's property names are gathered first so each expected name in WMINames can
            // be tested. A name the object lacks is stored as null instead of being read, because
            // indexing a ManagementObject with a missing property throws.
            ArrayList availableProperties = new ArrayList();
            foreach (PropertyData data in mgt.Properties) {
              availableProperties.Add(data.Name);
            }
            foreach (string name in this._servicesV2.WMINames) {
              FileHandler.WriteToDebugFile("Processing Properties");
              if (availableProperties.Contains(name)) {
                // Keys are the display names from GetPropertyNameFromWMIName; values go through
                // VerifyNotNullAndReturn, so empty values become null and text is trimmed and
                // cleaned.
                this._servicesV2.Results.Add(this._servicesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
              }
              else {
                this._servicesV2.Results.Add(this._servicesV2.GetPropertyNameFromWMIName(name), null);
              }
            }
            FileHandler.WriteToDebugFile("Adding results to array");
            // Records the row built in Results; called once for each service that has a
            // DisplayName.
            this._servicesV2.AddEntryToResultsArray();
          }
          FileHandler.WriteToDebugFile("No Service Display Name");
        }
        FileHandler.WriteToDebugFile("Complete - Returning");
        return true;
      }
      catch {
        // Logs and rethrows the original exception, so a CustomException from ExecuteWmiQuery
        // keeps its SeverityLevel here, unlike the other categories, whose catch-all rethrows
        // every failure as NotifyOnly.
        FileHandler.WriteToDebugFile("Service Collection Error");
        throw;
      }
    }

    /// <summary>
    /// Query OS Remote Information
    /// </summary>
    /// <returns></returns>
    internal bool QueryOSInfo() {
      // Has no disabled-category check, so it always runs. It fills one set of OS Results with no
      // AddEntryToResultsArray call, and must run before QueryNetworkAdapters and
      // QuerySystemDrivers because they read isWindows2000 and "System Directory" from it.
      FileHandler.WriteToDebugFile("OS Scan");
      try {
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._osInfoV2.QuerySyntax);
        FileHandler.WriteToDebugFile("Query Complete");
        // Normally a single object; every expected property missing from it is still stored, as
        // null, under its display name.
        foreach (ManagementObject mgt in searcher) {
          FileHandler.WriteToDebugFile("Examining Results");
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            FileHandler.WriteToDebugFile("Item - " + data.Name);
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._osInfoV2.WMINames) {
            FileHandler.WriteToDebugFile("Looping Properties");
            if (availableProperties.Contains(name)) {
              this._osInfoV2.Results.Add(this._osInfoV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._osInfoV2.Results.Add(this._osInfoV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          //Check here for certain conditions
          FileHandler.WriteToDebugFile("One off Items");
          // Only the first three characters are compared. Example: "5.0.2195" starts with "5.0"
          // and marks the target as Windows 2000, while "6.1.7601" leaves isWindows2000 false.
          if (this._osInfoV2.Results.ContainsKey("Version Number") && this._osInfoV2.Results["Version Number"].Substring(0,3) == "5.0") {
            this.isWindows2000 = true;
          }
          if (this._osInfoV2.Results.ContainsKey("Maximum Process Memory")) {
            // Treated as kilobytes, hence unitBytes 1024. Example: "2097024" becomes 2147352576
            // bytes, which exceeds 1073741824, divides to 1.9999 and is shown as "2 GB".
            this._osInfoV2.Results["Maximum Process Memory"] = ConvertSizeInfoInt(this._osInfoV2.Results["Maximum Process Memory"], 1024);
          }
          if (this._osInfoV2.Results.ContainsKey("Foreground Application Boost")) {
            // The remaining conversions replace a raw code with text from the WMIOSInfo helpers;
            // each runs only when its key is present.
            this._osInfoV2.Results["Foreground Application Boost"] = this._osInfoV2.GetApplicationBoostType(this._osInfoV2.Results["Foreground Application Boost"]);
          }
          if (this._osInfoV2.Results.ContainsKey("Data Execution Support Policy")) {
            this._osInfoV2.Results["Data Execution Support Policy"] = this._osInfoV2.GetDEPPolicyType(this._osInfoV2.Results["Data Execution Support Policy"]);
          }
          if (this._osInfoV2.Results.ContainsKey("Total Virtual Memory Size")) {
            // Same kilobyte conversion as Maximum Process Memory, producing a text such as "4 GB"
            // in place of the raw number.
            this._osInfoV2.Results["Total Virtual Memory Size"] = ConvertSizeInfoInt(this._osInfoV2.Results["Total Virtual Memory Size"], 1024);
          }
          if (this._osInfoV2.Results.ContainsKey("OS Product Suite")) {
            this._osInfoV2.Results["OS Product Suite"] = this._osInfoV2.GetOSProductTypes(this._osInfoV2.Results["OS Product Suite"]);
          }
          FileHandler.WriteToDebugFile("One off Completed");
        }
        FileHandler.WriteToDebugFile("Returning True");
        return true;
      }
      catch {
        // Every failure, including a StopScan CustomException from ExecuteWmiQuery, leaves this
        // method as a NotifyOnly CustomException with a fixed message; the other categories below
        // use the same catch-all.
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Operating System Information.");
      }
    }

    /// <summary>
    /// Query Remote System Info
    /// </summary>
    /// <returns></returns>
    internal bool QuerySystemInfo() {
      // Three queries run in sequence inside one try: BIOS data, the battery check, then
      // Win32_ComputerSystem. A failure in any of them ends the category and keeps whatever was
      // already written. Fields go to both HardwareInfo and OSInfo.
      if (this.disabledScanCategories.Contains(this._hwInfoV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping System Information Catagory as it has been turned off.");
      }
        //First run the System Information Class which provides some additional system info, and gives us better BIOS information than the
        //win32_System class, which is why this class runs first then overlays additional system properties
      try {
        FileHandler.WriteToDebugFile("Collecting System Info");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._hwInfoV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
      
          this._hwInfoV2.Results.Add("Bios Manufacturer", VerifyNotNullAndReturn(mgt["Manufacturer"]));
          this._hwInfoV2.Results.Add("SMBIOS Bios Version", VerifyNotNullAndReturn(mgt["Name"]));
          // Example: major version 2 and minor version 7 give "2.7"; if either part is missing, no
          // SMBIOS Version field is written.
          if (mgt["SMBIOSMajorVersion"] != null && mgt["SMBIOSMinorVersion"] != null) {
            this._hwInfoV2.Results["SMBIOS Version"] = mgt["SMBIOSMajorVersion"].ToString() + "." + mgt["SMBIOSMinorVersion"].ToString();
          }
          this._hwInfoV2.Results.Add("Release Date", VerifyNotNullAndReturn(mgt["ReleaseDate"]));
          // The DMTF date text from WMI is parsed by ManagementDateTimeConverter and written back
          // with DateTime.ToString, so it appears in the local culture's date format.
          this._hwInfoV2.Results["Release Date"] = ManagementDateTimeConverter.ToDateTime(this._hwInfoV2.Results["Release Date"]).ToString();
        }
        FileHandler.WriteToDebugFile("Phase 1 complete");
        //Check for battery indicating a laptop as we need to know this to alter the scanning method
        searcher = this.ExecuteWmiQuery("\\root\\CIMV2", "select Availability from Win32_Battery" );
        // Only the existence of a row matters: the first battery found sets isLaptop and the loop
        // stops.
        foreach (ManagementObject mgt in searcher) {
          FileHandler.WriteToDebugFile("Has Battery");
          this.isLaptop = true;
          break;
        }
        FileHandler.WriteToDebugFile("Phase 2 query");
        //Query the Win32_ComputerSystem class
        searcher = this.ExecuteWmiQuery("\\root\\CIMV2", "select DomainRole, Domain, AdminPasswordStatus, PowerOnPasswordStatus, Roles, SystemStartupDelay, SystemStartupOptions, Manufacturer, Model, TotalPhysicalMemory, SystemType, CurrentTimeZone from Win32_ComputerSystem");
        foreach (ManagementObject mgt in searcher) {
          //The Startup options come in an array of strings, we will format it a bit nicer here to be consistent with the other queries
          if (mgt["SystemStartupOptions"] != null) {
            string[] options = (string[])mgt["SystemStartupOptions"];
            // Keeps the first option from its first "/" onward. Example: "\"Windows\" /fastdetect"
            // becomes "/fastdetect". An option without a "/" is kept whole.
            this._osInfoV2.Results["System Startup Options"] = options[0].Substring(Math.Max(0, options[0].IndexOf("/", StringComparison.OrdinalIgnoreCase)));
          }
          // Example: a delay of 30 becomes "30 seconds"; a missing or empty value writes nothing.
          if (mgt["SystemStartupDelay"] != null && mgt["SystemStartupDelay"].ToString().Length > 0) {
            this._osInfoV2.Results["System Startup Delay"] = mgt["SystemStartupDelay"].ToString() + " seconds";
          }
          if (mgt["Roles"] != null) {
            FileHandler.WriteToDebugFile("Processing Roles");
            //The Roles come in an array of strings, we will format it a bit nicer here to be consistent with the other queries
            string[] roles = (string[])mgt["Roles"];
            // Example: roles "LM_Workstation" and "LM_Server" build "LM_Workstation, LM_Server, ",
            // and the two trims leave "LM_Workstation, LM_Server". These values skip
            // VerifyNotNullAndReturn, so their underscores stay.
            this._osInfoV2.Results["Roles"] = "";
            foreach (string role in roles) {
              this._osInfoV2.Results["Roles"] += role + ", ";
            }
            this._osInfoV2.Results["Roles"] = this._osInfoV2.Results["Roles"].Trim().Trim(",".ToCharArray());
          }
          // The OS fields here are set through the indexer rather than Add, unlike the hardware
          // fields added in this loop.
          this._osInfoV2.DomainRole = VerifyNotNullAndReturn(mgt["DomainRole"]);
          this._osInfoV2.Results["Domain"] = VerifyNotNullAndReturn(mgt["Domain"]);
          // tmp holds the raw status code between reading it and converting it with the WMIHWInfo
          // helper; the admin password status reuses it just after.
          this.tmp = VerifyNotNullAndReturn(mgt["PowerOnPasswordStatus"]);
          this._hwInfoV2.Results.Add("Power On Password Status",this._hwInfoV2.GetPowerOnPasswordStatus(this.tmp));
          this.tmp = VerifyNotNullAndReturn(mgt["AdminPasswordStatus"]);
          this._hwInfoV2.Results.Add("Bios Password Status", this._hwInfoV2.GetAdminPasswordStatus(this.tmp));
          this._hwInfoV2.Results.Add("Hardware Manufacturer", VerifyNotNullAndReturn(mgt["Manufacturer"]));
          this._hwInfoV2.Results.Add("Hardware Model",  VerifyNotNullAndReturn(mgt["Model"]));
          if (mgt["TotalPhysicalMemory"] != null) {
            FileHandler.WriteToDebugFile("Processing Memory");
            // TotalPhysicalMemory is in bytes, so no unit factor is passed. Example: "17179869184"
            // exceeds 1073741824 and gives "16 GB". The same text goes into both the OS and the
            // hardware results.
            this.tmp = ConvertSizeInfoInt(mgt["TotalPhysicalMemory"].ToString());
            this._osInfoV2.Results["Total Physical Memory Size"] = this.tmp;
            this._hwInfoV2.Results.Add("Total Physical Memory",  this.tmp);
          }
          this._hwInfoV2.Results.Add("Hardware System Type",  VerifyNotNullAndReturn(mgt["SystemType"]));
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Hardware Information.");
      }
    }

    /// <summary>
    /// Query Windows Activation
    /// </summary>
    /// <returns></returns>
    internal bool QueryWindowsActivation() {
      if (this.disabledScanCategories.Contains(this._windowsActivation.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Windows Activation Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Win Activation Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._windowsActivation.QuerySyntax);
        // A null collection means the activation class does not exist on the target (see
        // ExecuteWmiQuery); the category then ends with success and writes no fields.
        if (searcher != null) {
          FileHandler.WriteToDebugFile("Properties found");
          foreach (ManagementObject mgt in searcher) {
            this.tmp = VerifyNotNullAndReturn(mgt["ActivationRequired"]);
            // Null, empty and "0" all count as not required; any other value, such as "1", counts
            // as required and the remaining grace period is copied as reported.
            if (!string.IsNullOrEmpty(this.tmp) && this.tmp != "0") {
              this._osInfoV2.Results["Windows Activation Required"] = "Yes";
              this._osInfoV2.Results["Windows Remaining Grace Period"] = VerifyNotNullAndReturn(mgt["RemainingGracePeriod"]);
            }
            else {
              this._osInfoV2.Results["Windows Activation Required"] = "No";
              this._osInfoV2.Results["Windows Remaining Grace Period"] = "Not Applicable";
            }
            // tmp is reused here for the evaluation period, overwriting the ActivationRequired
            // value.
            this.tmp = VerifyNotNullAndReturn(mgt["RemainingEvaluationPeriod"]);
            //if the int max value is set, there is no remaining evaluation period
            if (this.tmp == "2147483647") {
              this._osInfoV2.Results["Windows Remaining Evaluation Period"] = "Not Applicable";
            }
            else {
              this._osInfoV2.Results["Windows Remaining Evaluation Period"] = this.tmp;
            }
          }
        }
        return true;
      }
      catch (ManagementException) {
        //This will fail if the windows version is pre-2008 or XP, so just swallow the exceception if we fail
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Activation Information.");
      }
    }

    /// <summary>
    /// Query Windows Sharesv2
    /// </summary>
    /// <returns></returns>
    internal bool QueryShares() {
      // Follows the common pattern: one row per share, with properties absent from the object
      // stored as null.
      if (this.disabledScanCategories.Contains(this._sharesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Shares Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Query Shares");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._sharesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._sharesV2.WMINames) {
            FileHandler.WriteToDebugFile("Properties Loop");
            if (availableProperties.Contains(name)) {
              this._sharesV2.Results.Add(this._sharesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._sharesV2.Results.Add(this._sharesV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          this._sharesV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Shared Folders Information.");
      }
    }

    /// <summary>
    /// Query Operating System Optional Features
    /// </summary>
    /// <returns></returns>
    internal bool QueryOptionalFeatures() {
      if (this.disabledScanCategories.Contains(this._osOptionalFeatures.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping OS Optional Features Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Opt Feature Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._osOptionalFeatures.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          // Unlike most categories, a property absent from the object is left out of the row
          // entirely instead of being stored as null.
          foreach (string name in this._osOptionalFeatures.WMINames) {
            FileHandler.WriteToDebugFile("Property Loop");
            if (availableProperties.Contains(name)) {
              this._osOptionalFeatures.Results.Add(this._osOptionalFeatures.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
          }
          this._osOptionalFeatures.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting OS Optional Features Information.");
      }
    }

    /// <summary>
    /// Query Operating System Server Features
    /// </summary>
    /// <returns></returns>
    internal bool QueryServerFeatures() {
      if (this.disabledScanCategories.Contains(this._serverFeatures.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Server Features Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Server Features Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._serverFeatures.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          // An object without a Name property still reaches AddEntryToResultsArray below, with
          // nothing added to Results for it.
          if (availableProperties.Contains("Name")) {
            FileHandler.WriteToDebugFile("Properties");
            // Every property the object has is copied under its raw WMI name; WMINames and display
            // names are not used for this category.
            foreach (string name in availableProperties) {
              this._serverFeatures.Results.Add(name, VerifyNotNullAndReturn(mgt[name]));
            }
            // OriginalName keeps the cleaned name as it was before the renaming pass below changes
            // Name.
            this._serverFeatures.Results.Add("OriginalName", VerifyNotNullAndReturn(mgt["Name"]));
          }
          this._serverFeatures.AddEntryToResultsArray();
        }

        //The array is returned, but the names of some items are not very good (they are not MS friendly names, and use an ID Code
        //The code below goes and analyzes the arraylist entries, and replaces the name value with the correct name (replacing ID code)
        foreach (Dictionary<string, string> entry in this._serverFeatures.ArrayOfResults) {
          // This pass runs only after every feature row is recorded. Entries whose ParentID is
          // null or "0" keep their name unchanged.
          FileHandler.WriteToDebugFile("Parent Loop");
          if (entry["ParentID"] != null && entry["ParentID"] != "0") {
            // AppendParentName receives the ParentID and the current Name, and its return value
            // replaces Name in the stored row.
            entry["Name"] = this._serverFeatures.AppendParentName(entry["ParentID"], entry["Name"]);
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Server Features Information.");
      }
    }

    /// <summary>
    /// Query Remote Processor Information v2
    /// </summary>
    /// <returns></returns>
    internal bool QueryProcessors() {
      if (this.disabledScanCategories.Contains(this._processorsV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Processors Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Processor Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._processorsV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          FileHandler.WriteToDebugFile("Properties Found");
          // Fields are read by fixed WMI names rather than through WMINames, and each processor
          // object becomes one row.
          this._processorsV2.Results.Add("Manufacturer", VerifyNotNullAndReturn(mgt["Manufacturer"]));
          this._processorsV2.Results.Add("Description", VerifyNotNullAndReturn(mgt["Description"]));
          this._processorsV2.Results.Add("Name", VerifyNotNullAndReturn(mgt["Name"]));
          this._processorsV2.Results.Add("Max Clock Speed", VerifyNotNullAndReturn(mgt["MaxClockSpeed"]));
          // Example: "2400" becomes "2400 MHz"; an empty value stays null and gets no suffix.
          if (!string.IsNullOrEmpty(this._processorsV2.Results["Max Clock Speed"])) {
            this._processorsV2.Results["Max Clock Speed"] += " MHz";
          }
          this._processorsV2.Results.Add("Current Clock Speed", VerifyNotNullAndReturn(mgt["CurrentClockSpeed"]));
          if (!string.IsNullOrEmpty(this._processorsV2.Results["Current Clock Speed"])) {
            this._processorsV2.Results["Current Clock Speed"] += " MHz";
          }
          this.tmp = VerifyNotNullAndReturn(mgt["CurrentVoltage"]);
          int result;
          // The value is in tenths of a volt. Example: "12" is shown as "1.2 Volts". Text that
          // does not parse is stored as is.
          if (Int32.TryParse(this.tmp, out result)) {
            this._processorsV2.Results.Add("Current Voltage", (result / 10.0).ToString() + " Volts");
          }
          else {
            this._processorsV2.Results.Add("Current Voltage", this.tmp);
          }
          this._processorsV2.Results.Add("Device Id", VerifyNotNullAndReturn(mgt["DeviceID"]));
          this._processorsV2.Results.Add("Data Width", VerifyNotNullAndReturn(mgt["DataWidth"]));
          this._processorsV2.Results.Add("Revision", VerifyNotNullAndReturn(mgt["Revision"]));
          //These added settings don't exist on all operating systems (especially Win2000), so only add them if they are supported and present
          try {
            FileHandler.WriteToDebugFile("Checking Cores");
            // If either read throws ManagementException, the catch below skips the remaining core
            // field; a first Add that already succeeded stays in the row.
            this._processorsV2.Results.Add("Number Of Cores", VerifyNotNullAndReturn(mgt["Numberofcores"]));
            this._processorsV2.Results.Add("Number Of Logical Processors", VerifyNotNullAndReturn(mgt["Numberoflogicalprocessors"]));
          }
          //There seems to be three options for "number of cores" blank for unsupported (or single core CPU on desktop operating systems)
          //0 = unsupported on server operating systems (dual core without HT)
          //2 = dual core without hyper-threading on desktop operating systems
          catch (ManagementException) {
            FileHandler.WriteToDebugFile("Unable to collect information on CPU Cores and Logical Processors. They may either not exist or the reporting information may not be supported on this OS version.");
          }
          // The reported L2CacheSize is in kilobytes.
          this._processorsV2.Results.Add("L2 Cache Size",  ConvertSizeInfoInt(VerifyNotNullAndReturn(mgt["L2CacheSize"]), 1024));
          // The raw error code is replaced by the text from GetConfigErrorCode before the row is
          // recorded.
          this._processorsV2.Results.Add("Configuration Manager Error Code",  this._processorsV2.GetConfigErrorCode(VerifyNotNullAndReturn(mgt["ConfigManagerErrorCode"])));
          this._processorsV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Processor Information.");
      }
    }

    /// <summary>
    /// Query Remote Physical Memory
    /// </summary>
    /// <returns></returns>
    internal bool QueryPhysicalMemory() {
      if (this.disabledScanCategories.Contains(this._physicalMemoryV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Physical Memory Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Physical Memory Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._physicalMemoryV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._physicalMemoryV2.WMINames) {
            FileHandler.WriteToDebugFile("Properties");
            if (availableProperties.Contains(name)) {
              this._physicalMemoryV2.Results.Add(this._physicalMemoryV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._physicalMemoryV2.Results.Add(this._physicalMemoryV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          // Example: "1600" becomes "1600 nanoseconds"; null or empty speeds are left unchanged.
          if (this._physicalMemoryV2.Results.ContainsKey("Speed") && !string.IsNullOrEmpty(this._physicalMemoryV2.Results["Speed"]) && this._physicalMemoryV2.Results["Speed"].Length > 0) {
            this._physicalMemoryV2.Results["Speed"] = this._physicalMemoryV2.Results["Speed"] + " nanoseconds";
          }
          if (this._physicalMemoryV2.Results.ContainsKey("Capacity")) {
            // Capacity is in bytes. Example: "8589934592" gives "8 GB"; a null capacity stays
            // null.
            this._physicalMemoryV2.Results["Capacity"] = ConvertSizeInfoInt(this._physicalMemoryV2.Results["Capacity"]);
          }
          if (this._physicalMemoryV2.Results.ContainsKey("Memory Type Detail")) {
            // Type, type detail and form factor codes are replaced by text from the
            // WMIPhysicalMemory helpers, each only when its key is present.
            this._physicalMemoryV2.Results["Memory Type Detail"] = this._physicalMemoryV2.GetMemoryDetails(this._physicalMemoryV2.Results["Memory Type Detail"]);
          }
          if (this._physicalMemoryV2.Results.ContainsKey("Memory Type")) {
            this._physicalMemoryV2.Results["Memory Type"] = this._physicalMemoryV2.GetMemoryType(this._physicalMemoryV2.Results["Memory Type"]);
          }
          if (this._physicalMemoryV2.Results.ContainsKey("Memory Form Factor")) {
            this._physicalMemoryV2.Results["Memory Form Factor"] = this._physicalMemoryV2.GetMemoryFormFactor(this._physicalMemoryV2.Results["Memory Form Factor"]);
          }
          this._physicalMemoryV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Memory Information.");
      }
    }

    /// <summary>
    /// Query Startup Apps
    /// </summary>
    /// <returns></returns>
    internal bool QueryStartupApplications() {
      if (this.disabledScanCategories.Contains(this._startupApplicationsV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Startup Applications Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Startup App Query");
        // One row per startup entry, missing properties stored as null, failures reported as
        // NotifyOnly.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._startupApplicationsV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._startupApplicationsV2.WMINames) {
            FileHandler.WriteToDebugFile("Properties");
            if (availableProperties.Contains(name)) {
              this._startupApplicationsV2.Results.Add(this._startupApplicationsV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._startupApplicationsV2.Results.Add(this._startupApplicationsV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          this._startupApplicationsV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Startup Application Information.");
      }
    }

    /// <summary>
    /// Query Environment Variables Remot
    /// </summary>
    /// <returns></returns>
    internal bool QueryEnvironmentVariables() {
      if (this.disabledScanCategories.Contains(this._environmentVariablesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Environment Variables Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Environment Var Query");
        // One row per environment variable object, built the same way as the other WMINames-driven
        // categories.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._environmentVariablesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._environmentVariablesV2.WMINames) {
            FileHandler.WriteToDebugFile("Property");
            if (availableProperties.Contains(name)) {
              this._environmentVariablesV2.Results.Add(this._environmentVariablesV2.GetPropertyNameFromWMIName(name),VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._environmentVariablesV2.Results.Add(this._environmentVariablesV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          this._environmentVariablesV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Environment Variable Information.");
      }
    }

    /// <summary>
    /// Query Remote Patch State
    /// </summary>
    /// <returns></returns>
    internal bool QueryPatchState() {
      if (this.disabledScanCategories.Contains(this._patchesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Patches Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Patch Query");
        // One row per installed update object returned by WMI; this is separate from
        // QuerySoftwareUpdates, which reads the registry.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._patchesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._patchesV2.WMINames) {
            FileHandler.WriteToDebugFile("Property");
            if (availableProperties.Contains(name)) {
              this._patchesV2.Results.Add(this._patchesV2.GetPropertyNameFromWMIName(name),VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._patchesV2.Results.Add(this._patchesV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          this._patchesV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Patch Information.");
      }
    }

    /// <summary>
    /// Query Software Updates
    /// </summary>
    /// <returns></returns>
    internal bool QuerySoftwareUpdates() {
      // Reads the remote registry rather than WMI, so ExecuteWmiQuery's error translation does not
      // apply; any failure outside the per-product catch becomes NotifyOnly.
      if (this.disabledScanCategories.Contains(this._swUpdatesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Software Updates Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Querying Application Updates");
        //Note this needs to look under S-1-5-18 registry key since all application patches appear to exist there by default
        RegistryKey registry = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products");
        // If the Products key is missing, registry is null and this call throws, which the outer
        // catch reports for the whole category.
        string[] productCodes = registry.GetSubKeyNames();
        FileHandler.WriteToDebugFile("Query Complete");
        foreach (string productCode in productCodes) {
          try {
            // Any missing link in this chain, such as a product without a Patches subkey, throws
            // NullReferenceException and the loop moves on to the next product.
            string[] names = registry.OpenSubKey(productCode).OpenSubKey("Patches").GetSubKeyNames();
            foreach (string name in names) {
              FileHandler.WriteToDebugFile("Found " + productCode);
              string infoURL = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\" + productCode + "\\Patches\\" + name, "MoreInfoURL");
              // The update ID is the text after the last "/", with "=" also treated as a
              // separator. Example: a MoreInfoURL ending in "?id=123456" gives "123456". A missing
              // MoreInfoURL leaves infoURL null, and the exception here skips the rest of that
              // product.
              string kbNumber = infoURL.Replace("=", "/");
              kbNumber = kbNumber.Substring(kbNumber.LastIndexOf("/") + 1);

              //quick hack here to handle new Forefront updates that put KB #s in subkeynames and set displayname as "KB123456 Patch Notification"
              string alternativeDescription = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\" + productCode + "\\Patches\\" + name, "DisplayName");
              // Matches a DisplayName that starts, ignoring case, with KB or Q followed by six
              // digits; the whole DisplayName then becomes the ID and the row gets no description.
              Match match = Regex.Match(alternativeDescription ?? "", "(?i)(^KB|^Q)(\\d{6})");
              if (match.Success) {
                kbNumber = alternativeDescription;
                alternativeDescription = null;
              }

              // Upper-casing first lets a lower-case prefix be removed too. Example: "kb123456"
              // becomes "123456", and "Q654321 Hotfix" becomes "Q654321 HOTFIX".
              kbNumber = kbNumber.ToUpperInvariant().Replace("KB", "");
              // An ID already recorded, for example the same patch listed under another product,
              // is skipped so each update appears once.
              if (!this._swUpdatesV2.NamedResultExists(kbNumber)) {
                this._swUpdatesV2.Results.Add("Update ID", kbNumber);
                this._swUpdatesV2.Results.Add("Description", alternativeDescription);
                // When the link mentions neither "KB" nor "?LINKID=" (compared upper-cased), it is
                // replaced by a support link built from the update ID.
                if (!infoURL.ToUpperInvariant().Contains("KB") & !infoURL.ToUpperInvariant().Contains("?LINKID=")) {
                  infoURL = "http://support.microsoft.com/kb/" + kbNumber.ToUpperInvariant().Replace("KB", "");
                }
                this._swUpdatesV2.Results.Add("Details", infoURL);
                // Product is the product's InstallProperties DisplayName and is null when that
                // value is missing.
                this._swUpdatesV2.Results.Add("Product", this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\" + productCode + "\\InstallProperties", "DisplayName"));
                this._swUpdatesV2.AddEntryToResultsArray();
              }
            }
          }
          catch (NullReferenceException) {
            //Just log the error and move on - probably a case where someone manually deleted the CurrentVersion keys
            FileHandler.WriteToDebugFile("Incomplete Patch information found for " + productCode);
            continue;
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Patch Information.");
      }
    }

    /// <summary>
    /// Query Remote Drivers
    /// </summary>
    /// <returns></returns>
    internal bool QuerySystemDrivers() {
      if (this.disabledScanCategories.Contains(this._systemDriversV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Device Drivers Catagory as it has been turned off.");
      }
      try {
        // Needs QueryOSInfo to have stored "System Directory". Without it the driver list is still
        // fetched but no rows are recorded, and the method returns true.
        FileHandler.WriteToDebugFile("Drivers query");
        //this query will not work dynamically when joined to the win32_DataFile class thanks to a limitation in cims.. so yet again a few queries to get dat info
        ManagementObjectCollection driversCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select Caption, Name, PathName, ServiceType, StartMode, State from Win32_SystemDriver");
        //now see if we can get the system directory
        if (this._osInfoV2.Results.ContainsKey("System Directory") && !string.IsNullOrEmpty(this._osInfoV2.Results["System Directory"])) {
          // The first two characters are taken as the drive, e.g. "C:", and the rest as the folder
          // path.
          string driveVar = this._osInfoV2.Results["System Directory"];
          this.tmp = driveVar.Substring(0, 2); //save the drive letter
          // Example: "C:\Windows\system32" gives the drive "C:" and the path
          // "\\Windows\\system32\\drivers\\", every backslash doubled as WQL string literals need,
          // so the query matches files directly in the drivers folder.
          driveVar = driveVar.Substring(2, driveVar.Length - 2).Replace("\\", "\\\\") + "\\\\drivers\\\\"; //clip off the drive letter
          FileHandler.WriteToDebugFile("CIM Query");
          ManagementObjectCollection cimExtendedDataCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select Name, FileSize, Manufacturer, CreationDate, Version from CIM_DataFile where path = '" + driveVar + "' and drive = '" + this.tmp + "'");
          //and now we can walk both the queries - first load up the atm collection into a dictionary for quick access
          Dictionary<string, ManagementObject> driverData = new Dictionary<string, ManagementObject>();
          // File details are indexed by their full upper-cased path so each driver can be matched
          // directly instead of scanning the file list once per driver.
          foreach (ManagementObject atm in cimExtendedDataCollection) {
            if (atm["Name"] != null) {
              driverData.Add(atm["Name"].ToString().ToUpperInvariant(), atm);
              FileHandler.WriteToDebugFile("Driver " + atm["Name"]);
            }
          }
          //now populate the main structures
          foreach (ManagementObject mgt in driversCollection) {
            ArrayList availableProperties = new ArrayList();
            foreach (PropertyData data in mgt.Properties) {
              availableProperties.Add(data.Name);
            }
            foreach (string name in this._systemDriversV2.WMINames) {
              FileHandler.WriteToDebugFile("Property");
              if (availableProperties.Contains(name)) {
                this._systemDriversV2.Results.Add(this._systemDriversV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
              }
              else {
                this._systemDriversV2.Results.Add(this._systemDriversV2.GetPropertyNameFromWMIName(name), null);
              }
            }
            //add the secondary information
            if (this._systemDriversV2.Results.ContainsKey("Path Name")) {
              // Path Name was cleaned by VerifyNotNullAndReturn, which removes "\??\";
              // upper-casing lets it match the upper-cased file keys. Example:
              // "\??\C:\Windows\system32\drivers\a.sys" becomes
              // "C:\WINDOWS\SYSTEM32\DRIVERS\A.SYS".
              string driverIndex = this._systemDriversV2.Results["Path Name"];
              if (!string.IsNullOrEmpty(driverIndex)) {
                driverIndex = driverIndex.ToUpperInvariant();
                if (driverData.ContainsKey(driverIndex)) {
                  // Only drivers with a matching file get size, vendor, version and creation date;
                  // others keep just their WMI fields. The size is formatted by
                  // ConvertSizeInfoDecimal and the date is converted from DMTF to local format.
                  this._systemDriversV2.Results["File Size"] = ConvertSizeInfoDecimal(driverData[driverIndex]["FileSize"].ToString());
                  this._systemDriversV2.Results["Manufacturer"] = VerifyNotNullAndReturn(driverData[driverIndex]["Manufacturer"]);
                  this._systemDriversV2.Results["Version"] = VerifyNotNullAndReturn(driverData[driverIndex]["Version"]);
                  this._systemDriversV2.Results["Creation Date"] = VerifyNotNullAndReturn(driverData[driverIndex]["CreationDate"]);
                  this._systemDriversV2.Results["Creation Date"] = ManagementDateTimeConverter.ToDateTime(this._systemDriversV2.Results["Creation Date"]).ToString();
                }
              }
            }
            this._systemDriversV2.AddEntryToResultsArray();
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Drivers Information.");
      }
    }

    /// <summary>
    /// Query Remote Page File System
    /// </summary>
    /// <returns></returns>
    internal bool QueryPageFiles() {
      if (this.disabledScanCategories.Contains(this._pageFilesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Page Files Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Page File Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._pageFilesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._pageFilesV2.WMINames) {
            FileHandler.WriteToDebugFile("Properties");
            if (availableProperties.Contains(name)) {
              this._pageFilesV2.Results.Add(this._pageFilesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._pageFilesV2.Results.Add(this._pageFilesV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          if (this._pageFilesV2.Results.ContainsKey("Initial Size") && this._pageFilesV2.Results["Initial Size"] != null) {
            // Sizes are parsed with the invariant culture and grouped with the current culture.
            // Example: "4096" becomes "4,096 MB" under an English culture.
            this._pageFilesV2.Results["Initial Size"] = long.Parse(this._pageFilesV2.Results["Initial Size"].ToString(),CultureInfo.InvariantCulture).ToString("#,###",CultureInfo.CurrentCulture) + " MB";
          }
          if (this._pageFilesV2.Results.ContainsKey("Maximum Size") && this._pageFilesV2.Results["Maximum Size"] != null) {
            this._pageFilesV2.Results["Maximum Size"] = long.Parse(this._pageFilesV2.Results["Maximum Size"].ToString(),CultureInfo.InvariantCulture).ToString("#,###",CultureInfo.CurrentCulture) + " MB";
          }
          this._pageFilesV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Page File Information.");
      }
    }

    /// <summary>
    /// Query Remote Bad Drivers
    /// </summary>
    /// <returns></returns>
    internal bool QueryUnsignedDrivers() {
      if (this.disabledScanCategories.Contains(this._unsignedDriversV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Unsigned Drivers Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Unsigned Driver Query");
        // Row per unsigned driver; see the ManagementException catch below for targets that lack
        // this information.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._unsignedDriversV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._unsignedDriversV2.WMINames) {
            FileHandler.WriteToDebugFile("Properties");
            if (availableProperties.Contains(name)) {
              this._unsignedDriversV2.Results.Add(this._unsignedDriversV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._unsignedDriversV2.Results.Add(this._unsignedDriversV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          if (this._unsignedDriversV2.Results.ContainsKey("Driver Date")) {
            // The DMTF driver date is rewritten with DateTime.ToString in the local format.
            this._unsignedDriversV2.Results["Driver Date"] = ManagementDateTimeConverter.ToDateTime(this._unsignedDriversV2.Results["Driver Date"]).ToString();
          }
          this._unsignedDriversV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch (ManagementException) {
        //Windows 2000 does not support this query, so make sure that doesn't bite us during runtime
        FileHandler.WriteToDebugFile("No Unsigned Driver Information - Most likely a Windows 2000 machine and is ok.");
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Unsigned Driver Information.");
      }
    }

    /// <summary>
    /// Query Remote Running Processes
    /// </summary>
    /// <returns></returns>
    internal bool QueryProcesses() {
      if (this.disabledScanCategories.Contains(this._processesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Processes Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Processes Query");
        // One row per running process at the moment of the query.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._processesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._processesV2.WMINames) {
            FileHandler.WriteToDebugFile("Property");
            if (availableProperties.Contains(name)) {
              this._processesV2.Results.Add(this._processesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._processesV2.Results.Add(this._processesV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          this._processesV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Processes Information.");
      }
    }

    /// <summary>
    /// Query Remote PnP Information v2
    /// </summary>
    /// <returns></returns>
    internal bool QueryPnpDevices() {
      if (this.disabledScanCategories.Contains(this._pnpDevicesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Plug-and-Play Devices Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("PnP Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._pnpDevicesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          // Devices without a Name produce no row in either list.
          if (mgt["Name"] != null) {
            ArrayList availableProperties = new ArrayList();
            foreach (PropertyData data in mgt.Properties) {
              availableProperties.Add(data.Name);
            }
            // Any code other than "0", including a missing code that yields null, sends the device
            // to ProblemDevices; only "0" lands in PnpDevices. Each list uses its own WMINames.
            if (VerifyNotNullAndReturn(mgt["ConfigManagerErrorCode"]) != "0") {
              foreach (string name in this._problemDevicesV2.WMINames) {
                FileHandler.WriteToDebugFile("Problem Device Loop");
                if (availableProperties.Contains(name)) {
                  this._problemDevicesV2.Results.Add(this._problemDevicesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
                }
                else {
                  this._problemDevicesV2.Results.Add(this._problemDevicesV2.GetPropertyNameFromWMIName(name), null);
                }
              }
              //Convert some of the integer values to descriptive strings
              if (this._problemDevicesV2.Results.ContainsKey("Configuration Manager Error Code")) {
                // Both lists use the PnP object's GetConfigErrorCode, so a given code reads the
                // same in either list.
                this._problemDevicesV2.Results["Configuration Manager Error Code"] = this._pnpDevicesV2.GetConfigErrorCode(this._problemDevicesV2.Results["Configuration Manager Error Code"]);
              }
              this._problemDevicesV2.AddEntryToResultsArray();
            }
            else {
              foreach (string name in this._pnpDevicesV2.WMINames) {
                FileHandler.WriteToDebugFile("Healthy Device Loop");
                if (availableProperties.Contains(name)) {
                  this._pnpDevicesV2.Results.Add(this._pnpDevicesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
                }
                else {
                  this._pnpDevicesV2.Results.Add(this._pnpDevicesV2.GetPropertyNameFromWMIName(name), null);
                }
              }
              //Convert some of the integer values to descriptive strings
              if (this._pnpDevicesV2.Results.ContainsKey("Configuration Manager Error Code")) {
                this._pnpDevicesV2.Results["Configuration Manager Error Code"] = this._pnpDevicesV2.GetConfigErrorCode(this._pnpDevicesV2.Results["Configuration Manager Error Code"]);
              }
              this._pnpDevicesV2.AddEntryToResultsArray();
            }
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Plug-N-Play Information.");
      }
    }

    /// <summary>
    /// Query Remote Net Adapters
    /// </summary>
    /// <returns></returns>
    internal bool QueryNetworkAdapters() {
      if (this.disabledScanCategories.Contains(this._networkAdaptersV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Network Adapters Catagory as it has been turned off.");
      }
      //this linkspeed query in the WMI namespace is wicked slow for some reason - averaging 15 seconds per adapter - so we need to be sure we are not doing this
      //any more times than is really necessary. We will create a master list, then pull the configuration info, and finally do the link speed and
      //registry based stuff with the master list only.
      try {
        FileHandler.WriteToDebugFile("Net Adapters Query");
        //queries operating systems with netconnectionid exception
        //because we need netconnectionid information for some internal references
        ManagementObjectCollection masterAdapterList;
        // The non-2000 query appends " and NetConnectionID != null", so QuerySyntax must already
        // contain a where clause for the combined text to be valid WQL.
        if (this.isWindows2000) {
          masterAdapterList = this.ExecuteWmiQuery("\\root\\CIMV2", this._networkAdaptersV2.QuerySyntax);
        }
        else {
          masterAdapterList = this.ExecuteWmiQuery("\\root\\CIMV2", this._networkAdaptersV2.QuerySyntax + " and NetConnectionID != null");
        }
        //don't filter on netenabled = true here (because this will exclude a disabled patch connection, thus changing the bind order, and throwing off results)
        //select * meets all the requirements for what we need
        FileHandler.WriteToDebugFile("Net adapter Details query");
        ManagementObjectCollection detailedNicInformation = this.ExecuteWmiQuery("\\root\\CIMV2", "select * from Win32_NetworkAdapterConfiguration");
        // Configuration objects are indexed by Index so each adapter finds its settings directly;
        // an Index seen twice would make Add throw and fail the category.
        Dictionary<string, ManagementObject> extendedNicInformation = new Dictionary<string, ManagementObject>();
        foreach (ManagementObject atm in detailedNicInformation) {
          if (atm["Index"] != null) {
            extendedNicInformation.Add(atm["Index"].ToString(), atm);
          }
        }
        //now populate the main netcard structures
        foreach (ManagementObject nic in masterAdapterList) {
          FileHandler.WriteToDebugFile("Properties");
          // Adapter fields use fixed names; Product Name is also the value matched in the
          // link-speed query below.
          this._networkAdaptersV2.Results.Add("Net Connection ID", VerifyNotNullAndReturn(nic["NetConnectionID"]));
          this._networkAdaptersV2.Results.Add("Product Name",  VerifyNotNullAndReturn(nic["ProductName"]));
          this._networkAdaptersV2.Results.Add("MAC Address",  VerifyNotNullAndReturn(nic["MACAddress"]));
          this._networkAdaptersV2.Results.Add("Adapter Type",  VerifyNotNullAndReturn(nic["AdapterType"]));
          this._networkAdaptersV2.Results.Add("Service Name",  VerifyNotNullAndReturn(nic["ServiceName"]));
          //Grab the extended information for this network adapter
          if (nic["Index"] != null && extendedNicInformation.ContainsKey(nic["Index"].ToString())) {
            ManagementObject dhcpInfo = extendedNicInformation[nic["Index"].ToString()];
            this._networkAdaptersV2.Results.Add("DHCP Enabled", VerifyNotNullAndReturn(dhcpInfo["DHCPEnabled"]));
            this._networkAdaptersV2.Results.Add("DHCP Server", VerifyNotNullAndReturn(dhcpInfo["DHCPServer"]));
            this._networkAdaptersV2.Results.Add("DNS Enabled For WINS Resolution", VerifyNotNullAndReturn(dhcpInfo["DNSEnabledForWINSResolution"]));
            this._networkAdaptersV2.Results.Add("Register IP Address as Domain and Computer", VerifyNotNullAndReturn(dhcpInfo["DomainDNSRegistrationEnabled"]));
            this._networkAdaptersV2.Results.Add("Register IP Address as Computer", VerifyNotNullAndReturn(dhcpInfo["FullDNSRegistrationEnabled"]));
            this._networkAdaptersV2.Results.Add("WINS Enabled LMHosts Lookup", VerifyNotNullAndReturn(dhcpInfo["WINSEnableLMHostsLookup"]));
            this._networkAdaptersV2.Results.Add("WINS Primary Server", VerifyNotNullAndReturn(dhcpInfo["WINSPrimaryServer"]));
            this._networkAdaptersV2.Results.Add("WINS Secondary Server", VerifyNotNullAndReturn(dhcpInfo["WINSSecondaryServer"]));
            this._networkAdaptersV2.Results.Add("Setting Id", VerifyNotNullAndReturn(dhcpInfo["SettingID"]));
            try {
              FileHandler.WriteToDebugFile("Default GW");
              // Array values are joined with ", ". A null array makes the foreach throw
              // NullReferenceException, and the catch then just leaves this field out of the row.
              // Example: gateways "A" and "B" become "A, B".
              string[] gateways = (string[])dhcpInfo["DefaultIPGateway"];
              StringBuilder gatewayString = new StringBuilder();
              foreach (string gateway in gateways) {
                gatewayString.Append(gateway + ", ");
              }
              this._networkAdaptersV2.Results.Add("Default IP Gateway", gatewayString.ToString().Trim().Trim(",".ToCharArray()));
            }
            catch (NullReferenceException) {
              FileHandler.WriteToDebugFile("No Default GW found");
            }
            try {
              FileHandler.WriteToDebugFile("DNS Suffix Order");
              // Same joining and null handling as the gateway list.
              string[] dnsSuffixList = (string[])dhcpInfo["DNSDomainSuffixSearchOrder"];
              StringBuilder dnsSuffixString = new StringBuilder();
              foreach (string suffix in dnsSuffixList) {
                dnsSuffixString.Append(suffix + ", ");
              }
              this._networkAdaptersV2.Results.Add("DNS Domain Suffix Search Order", dnsSuffixString.ToString().Trim().Trim(",".ToCharArray()));
            }
            catch (NullReferenceException) {
              FileHandler.WriteToDebugFile("No DNS Suffix Search Order Found");
            }
            try {
              FileHandler.WriteToDebugFile("DNS Order");
              string[] dnsServerList = (string[])dhcpInfo["DNSServerSearchOrder"];
              StringBuilder dnsServerString = new StringBuilder();
              foreach (string server in dnsServerList) {
                dnsServerString.Append(server + ", ");
              }
              this._networkAdaptersV2.Results.Add("DNS Server Search Order", dnsServerString.ToString().Trim().Trim(",".ToCharArray()));
            }
            catch (NullReferenceException) {
              FileHandler.WriteToDebugFile("No DNS Server order found");
            }
            try {
              FileHandler.WriteToDebugFile("IP Address");
              // Same joining as above; an adapter with several addresses gets them all in one
              // field, in the order WMI returns them.
              string[] ips = (string[])dhcpInfo["IPAddress"];
              StringBuilder ipAddressString = new StringBuilder();
              foreach (string ipAddress in ips) {
                ipAddressString.Append(ipAddress + ", ");
              }
              this._networkAdaptersV2.Results.Add("IP Address", ipAddressString.ToString().Trim().Trim(",".ToCharArray()));
            }
            catch (NullReferenceException) {
              FileHandler.WriteToDebugFile("No IP Found");
            }
            try {
              FileHandler.WriteToDebugFile("Subnet");
              string[] subnets = (string[])dhcpInfo["IPSubnet"];
              StringBuilder subnetString = new StringBuilder();
              foreach (string subnet in subnets) {
                subnetString.Append(subnet + ", ");
              }
              this._networkAdaptersV2.Results.Add("IP Subnet", subnetString.ToString().Trim().Trim(",".ToCharArray()));
            }
            catch (NullReferenceException) {
              FileHandler.WriteToDebugFile("No subnet found");
            }
          }
          //now get some additional information from the WMI extended information
          FileHandler.WriteToDebugFile("Link speed query");
          // Runs once per adapter in the master list only; InstanceName is matched against that
          // adapter's Product Name in root\WMI.
          ManagementObjectCollection linkspeedInformation = this.ExecuteWmiQuery("\\root\\WMI", String.Format("select * from MSNdis_LinkSpeed where InstanceName = '{0}'", this._networkAdaptersV2.Results["Product Name"]));
          FileHandler.WriteToDebugFile("LinkSpeed Loop Init");
          // Errors while reading link speed are logged and ignored, so the row is still recorded
          // without that field.
          try {
            foreach (ManagementObject atm in linkspeedInformation) {
              FileHandler.WriteToDebugFile("LinkSpeed Loop Top");
              string linkSpeed = VerifyNotNullAndReturn(atm["NdisLinkSpeed"]);
              // The raw value is compared as text with three known values; anything else,
              // including null, is stored as "Unknown Value [raw]".
              if (linkSpeed == "10000000") {
                this._networkAdaptersV2.Results.Add("Link Speed", "1 Gbps");
              }
              else if (linkSpeed == "1000000") {
                this._networkAdaptersV2.Results.Add("Link Speed", "100 Mbps");
              }
              else if (linkSpeed == "100000") {
                this._networkAdaptersV2.Results.Add("Link Speed", "10 Mbps");
              }
              else {
                this._networkAdaptersV2.Results.Add("Link Speed", string.Format("Unknown Value [{0}]",linkSpeed));
              }
            }
          }
          catch {
            FileHandler.WriteToDebugFile("LinkSpeed Loop Error");
          }
          FileHandler.WriteToDebugFile("Exit LinkSpeed Loop");
          // Duplex is read from the registry only when the adapter has a DeviceID;
          // GetNicDuplexInfo may return null, which is then stored as the value.
          string nicDevice = VerifyNotNullAndReturn(nic["DeviceID"]);
          FileHandler.WriteToDebugFile("Nic Device: " + nicDevice);
          if (!string.IsNullOrEmpty(nicDevice)) {
            FileHandler.WriteToDebugFile("Adding and getting DuplexInfo");
            this._networkAdaptersV2.Results.Add("Duplex", this.GetNicDuplexInfo(nicDevice));
          }
          FileHandler.WriteToDebugFile("Adding to results array");
          // The row is recorded before bind order is known; Bind Order is added to the stored row
          // afterwards.
          this._networkAdaptersV2.AddEntryToResultsArray();
        }
        FileHandler.WriteToDebugFile("Query Net linkage");
        // Reads the TCP/IP binding list from the remote registry. An UnauthorizedAccessException
        // here becomes the StopScan exception below; any other failure, such as a missing key,
        // becomes NotifyOnly.
        string[] bindOrderList = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey("system\\currentcontrolset\\services\\tcpip\\linkage").GetValue("bind") as string[];
        // i is the zero-based position in the bind list and counts every entry, whether or not it
        // matches an adapter.
        int i = 0;
        foreach (string bindEntry in bindOrderList) {
          FileHandler.WriteToDebugFile("Bind Order Loop");
          foreach (Dictionary<string, string> dnic in this._networkAdaptersV2.ArrayOfResults) {
            // Remove(0, 8) drops the first eight characters of the entry. Example: "\Device\{ABC}"
            // yields "{ABC}", which is compared exactly with each adapter's Setting Id.
            if (dnic.ContainsKey("Setting Id") && dnic["Setting Id"] == bindEntry.Remove(0, 8)) {
              // Example: a match on the third bind entry stores "Bind Order" = "2".
              dnic.Add("Bind Order", i.ToString(CultureInfo.InvariantCulture));
            }
          }
          i++;
        }
        return true;
      }
      catch (UnauthorizedAccessException) {
        throw new CustomException(SeverityLevel.StopScan, "The machine '" + targetName + "' responded that your account has insufficient rights to access the system registry to get Network Binding Order Information. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target machine.");
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Network Adapter Information.");
      }
    }

    /// <summary>
    /// Query Remote Disk Drives
    /// </summary>
    /// <returns></returns>
    internal bool QueryDiskDrives() {
      if (this.disabledScanCategories.Contains(this._diskDrivesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Disk Drives Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Disk Drive Query");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._diskDrivesV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._diskDrivesV2.WMINames) {
            if (availableProperties.Contains(name)) {
              this._diskDrivesV2.Results.Add(this._diskDrivesV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._diskDrivesV2.Results.Add(this._diskDrivesV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          if (this._diskDrivesV2.Results.ContainsKey("Size")) {
            // Size is in bytes. Example: "500107862016" divides by 1073741824 to 465.76 and gives
            // "465.76 GB".
            this._diskDrivesV2.Results["Size"] = ConvertSizeInfoInt(this._diskDrivesV2.Results["Size"]);
          }
          this._diskDrivesV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Disk Information.");
      }
    }

    /// <summary>
    /// Query Remote Nic Duplex
    /// </summary>
    /// <param name="deviceID"></param>
    /// <returns></returns>
    private string GetNicDuplexInfo(string deviceID) {
      // Returns "Auto", "Half", "Full" or null for one adapter, read from its driver registry key.
      // Four driver families are recognised by a substring of the upper-cased DriverDesc, tested
      // in the order Intel, 3Com, Broadcom, Realtek; the first match decides which value is read,
      // and a value outside that family's mapping returns null.
      try {
        FileHandler.WriteToDebugFile("Nic Duplex Query");
        //We should always be able to get the driver description
        //DeviceId comes in as 0-N but registry is stored at 4 digit no. PreFix output with 0 up to a total of 4 digits (0000-9999).
        string subKeyPath = @"SYSTEM\CurrentControlSet\Control\Class\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + int.Parse(deviceID).ToString("D4");
        // If the subkey is missing, OpenSubKey returns null and this line throws; the catch-all
        // below turns that into NotifyOnly.
        string[] testsubkeys = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey(subKeyPath).GetSubKeyNames();
        if (testsubkeys != null) {
          FileHandler.WriteToDebugFile("Processing Results");
          // A missing DriverDesc gives null, and the adapter's duplex is then unknown.
          string manufacturer = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, subKeyPath, "DriverDesc")?.ToUpperInvariant();
          if (!string.IsNullOrEmpty(manufacturer)) {
            //Different drivers have different values, this is icky
            if (manufacturer.Contains("INTEL")) {
              FileHandler.WriteToDebugFile("Intel");
              // "*SpeedDuplex" is tried first, and "SpeedDuplex" only when the first is missing or
              // empty.
              string stupidNic = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, subKeyPath, "*SpeedDuplex");
              if (string.IsNullOrEmpty(stupidNic)) {
                stupidNic = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, subKeyPath, "SpeedDuplex");
              }
              FileHandler.WriteToDebugFile("Duplex: " + stupidNic);
              // Codes outside these three groups fall through to the final return null.
              if (stupidNic == "0" || stupidNic == "5") {
                return "Auto";
              }
              else if (stupidNic == "1" || stupidNic == "3") {
                return "Half";
              }
              else if (stupidNic == "2" || stupidNic == "4" || stupidNic == "6") {
                return "Full";
              }
            }
            else if (manufacturer.Contains("3COM")) {
              FileHandler.WriteToDebugFile("3COM");
              // Compared upper-cased; only "HARDWARE DEFAULT" and "FULL DUPLEX" are recognised,
              // and any other text returns null.
              string stupidNic = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, subKeyPath, "Duplexmode")?.ToUpperInvariant();
              FileHandler.WriteToDebugFile("Duplex: " + stupidNic);
              if (stupidNic == "HARDWARE DEFAULT") {
                return "Auto";
              }
              else if (stupidNic == "FULL DUPLEX") {
                return "Full";
              }
            }
            else if (manufacturer.Contains("BROADCOM")) {
              FileHandler.WriteToDebugFile("Broadcom");
              string stupidNic = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, subKeyPath, "RequestedMediaType")?.ToUpperInvariant();
              FileHandler.WriteToDebugFile("Duplex: " + stupidNic);
              if (stupidNic == "0") {
                return "Auto";
              }
              else if (stupidNic == "1" || stupidNic == "3") {
                return "Half";
              }
              else if (stupidNic == "2" || stupidNic == "4" || stupidNic == "6") {
                return "Full";
              }
            }
            else if (manufacturer.Contains("REALTEK")) {
              FileHandler.WriteToDebugFile("Realtek");
              string stupidNic = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, subKeyPath, "DuplexMode")?.ToUpperInvariant();
              FileHandler.WriteToDebugFile("Duplex: " + stupidNic);
              // Realtek numbering differs from Intel and Broadcom here: "1" maps to Auto and "0"
              // is not recognised.
              if (stupidNic == "1") {
                return "Auto";
              }
              else if (stupidNic == "2" || stupidNic == "4") {
                return "Half";
              }
              else if (stupidNic == "3" || stupidNic == "5" || stupidNic == "6") {
                return "Full";
              }
            }
          }
        }
        return null;
      }
      catch (UnauthorizedAccessException) {
        throw new CustomException(SeverityLevel.StopScan, "The machine '" + targetName + "' responded that your account has insufficient rights to access the system registry. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target machine.");
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Registry Key Information.");
      }
    }

    /// <summary>
    /// Winsows Debug Settings
    /// </summary>
    /// <returns></returns>
    internal bool QueryDebugSettings() {
      if (this.disabledScanCategories.Contains(this._winDebugV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Windows Debug Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Debug settings query");
        // Single set of Results, with no AddEntryToResultsArray call in the loop.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._winDebugV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._winDebugV2.WMINames) {
            if (availableProperties.Contains(name)) {
              this._winDebugV2.Results.Add(this._winDebugV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._winDebugV2.Results.Add(this._winDebugV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          // The raw Debug Type code is replaced by the text from GetDebugType.
          if (this._winDebugV2.Results.ContainsKey("Debug Type")) {
            this._winDebugV2.Results["Debug Type"] = this._winDebugV2.GetDebugType(this._winDebugV2.Results["Debug Type"]);
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Windows Debug Information.");
      }
    }

    /// <summary>
    /// Query Installed Printers Remote
    /// </summary>
    /// <returns></returns>
    internal bool QueryPrinterDrivers() {
      if (this.disabledScanCategories.Contains(this._printDriversV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Printers Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Print Drivers");
        // One row per printer driver object, missing properties stored as null.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._printDriversV2.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          foreach (string name in this._printDriversV2.WMINames) {
            FileHandler.WriteToDebugFile("properties");
            if (availableProperties.Contains(name)) {
              this._printDriversV2.Results.Add(this._printDriversV2.GetPropertyNameFromWMIName(name), VerifyNotNullAndReturn(mgt[name]));
            }
            else {
              this._printDriversV2.Results.Add(this._printDriversV2.GetPropertyNameFromWMIName(name), null);
            }
          }
          this._printDriversV2.AddEntryToResultsArray();
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Printer Information.");
      }
    }

    /// <summary>
    /// Query Installed Apps Remote
    /// </summary>
    /// <returns></returns>
    internal bool QueryInstalledApplications() {
      if (this.disabledScanCategories.Contains(this._installedApplicationsV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Installed Applications Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Querying Installed Apps Native build");
        // Two passes: the native Uninstall key, then the 32-bit view under Wow6432Node. A missing
        // native key makes GetSubKeyNames throw on null, and the category fails as NotifyOnly.
        RegistryKey registry = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
        string[] productCodes = registry.GetSubKeyNames();
        FileHandler.WriteToDebugFile("Query Complete");
        object displayName;
        string systemComponent;
        foreach (string productCode in productCodes) {
          displayName = registry.OpenSubKey(productCode).GetValue("DisplayName");
          systemComponent = VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("SystemComponent"));
          // A product is listed only if it has a non-empty DisplayName, no ParentKeyName and an
          // UninstallString; a SystemComponent of "1" hides it as well.
          if (displayName != null && displayName.ToString().Length > 0 && registry.OpenSubKey(productCode).GetValue("ParentKeyName") == null && registry.OpenSubKey(productCode).GetValue("UninstallString") != null) {
            if (systemComponent == null || systemComponent != "1") {
              FileHandler.WriteToDebugFile("Found " + productCode);
              // The first pass does not check for duplicates, so two native keys with the same
              // DisplayName give two rows.
              this._installedApplicationsV2.Results.Add("Name", VerifyNotNullAndReturn(displayName));
              this._installedApplicationsV2.Results.Add("Publisher", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("Publisher")));
              this._installedApplicationsV2.Results.Add("Version", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("DisplayVersion")));
              this._installedApplicationsV2.Results.Add("Install Location", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("InstallLocation")));
              this._installedApplicationsV2.Results.Add("Help Link", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("HelpLink")));
              this._installedApplicationsV2.Results.Add("URL Info About", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("URLInfoAbout")));
              this._installedApplicationsV2.AddEntryToResultsArray();
            }
          }
        }
        FileHandler.WriteToDebugFile("Querying Installed Apps WOW64");
        productCodes = null; //free up the cheap array, needed a second check for cross compatibility on 64 bit machines
        registry = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
        // A 32-bit machine has no 32-on-64 key, and so nothing more to list.
        productCodes = registry != null ? registry.GetSubKeyNames() : new string[0];
        FileHandler.WriteToDebugFile("Query Complete");
        foreach (string productCode in productCodes) {
          displayName = registry.OpenSubKey(productCode).GetValue("DisplayName");
          systemComponent = VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("SystemComponent"));
          if (displayName != null && displayName.ToString().Length > 0 && registry.OpenSubKey(productCode).GetValue("ParentKeyName") == null && registry.OpenSubKey(productCode).GetValue("UninstallString") != null) {
            if (systemComponent == null || systemComponent != "1") {
              //check to see if we already found this one under the other key
              if (!this._installedApplicationsV2.NamedResultExists(displayName.ToString())) {
                FileHandler.WriteToDebugFile("Found " + productCode);
                this._installedApplicationsV2.Results.Add("Name", VerifyNotNullAndReturn(displayName));
                this._installedApplicationsV2.Results.Add("Publisher", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("Publisher")));
                this._installedApplicationsV2.Results.Add("Version", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("DisplayVersion")));
                this._installedApplicationsV2.Results.Add("Install Location", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("InstallLocation")));
                this._installedApplicationsV2.Results.Add("Help Link", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("HelpLink")));
                this._installedApplicationsV2.Results.Add("URL Info About", VerifyNotNullAndReturn(registry.OpenSubKey(productCode).GetValue("URLInfoAbout")));
                this._installedApplicationsV2.AddEntryToResultsArray();
              }
            }
          }
        }
        return true;
      }
      catch (UnauthorizedAccessException) {
        FileHandler.WriteToDebugFile("UnauthorizedException");
        // Registry access failures stop the scan for this target rather than only this category.
        throw new CustomException(SeverityLevel.StopScan, "The computer '" + targetName + "' responded that your account has insufficient rights to access the system registry. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target computer. The target registry location was HKey_Local_Machine\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
      }
      catch (SecurityException) {
        FileHandler.WriteToDebugFile("SecurityException");
        throw new CustomException(SeverityLevel.StopScan, "The computer '" + targetName + "' responded that your account has insufficient rights to access the system registry. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target computer. The target registry location was HKey_Local_Machine\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
      }
      catch (IOException) {
        FileHandler.WriteToDebugFile("IO Exception");
        // An IOException also stops the scan; the message suggests retrying with the fully
        // qualified name.
        throw new CustomException(SeverityLevel.StopScan, "The computer '" + targetName + "' responded but indicated an invalid path. This can happen if your account lacks sufficient rights or if you are using an alias for the computer name. Try again by using the computer's FQDN.");
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Installed Application Information.");
      }
    }

    /// <summary>
    /// Query Vista SAT
    /// </summary>
    /// <returns></returns>
    internal bool QueryVistaSat() {
      //This query was done each time - no further scanning needed for any subsequent scans as no reliance on mgmt params like the other functions
      try {
        FileHandler.WriteToDebugFile("VistaSAT Query");
        // Has no disabled-category check and adds six scores to the hardware Results with Add.
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", "select * from Win32_WinSAT" );
        foreach (ManagementObject mgt in searcher) {
          ArrayList availableProperties = new ArrayList();
          foreach (PropertyData data in mgt.Properties) {
            availableProperties.Add(data.Name);
          }
          // Each score is stored as the text cleaned by VerifyNotNullAndReturn; no number
          // formatting is applied.
          this._hwInfoV2.Results.Add("Windows Experience Index Gaming Graphics", VerifyNotNullAndReturn(mgt["D3DScore"]));
          this._hwInfoV2.Results.Add("Windows Experience Index Graphics", VerifyNotNullAndReturn(mgt["GraphicsScore"]));
          this._hwInfoV2.Results.Add("Windows Experience Index Memory", VerifyNotNullAndReturn(mgt["MemoryScore"]));
          this._hwInfoV2.Results.Add("Windows Experience Index Primary Hard Disk", VerifyNotNullAndReturn(mgt["DiskScore"]));
          this._hwInfoV2.Results.Add("Windows Experience Index Processor", VerifyNotNullAndReturn(mgt["CPUScore"]));
          this._hwInfoV2.Results.Add("Windows Experience Index", VerifyNotNullAndReturn(mgt["WinSPRLevel"]));
        }
        return true;
      }
      //This should happen only on systems that do not support CSAT information, so we don't want to throw an error if we can't get it.
      //Quite simply, if it can't be queried, it won't be displayed and no error is returned
      catch (ManagementException) {
        FileHandler.WriteToDebugFile("No Windows CSAT Available on target");
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Vista SAT Information. The target computer may not support this category");
      }
    }

    /// <summary>
    /// Query Group Policies
    /// </summary>
    /// <returns></returns>
    internal bool QueryGroupPolicies() {
      if (this.disabledScanCategories.Contains(this._groupPoliciesV2.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Group Policies Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("GPO Query");
        // The History key holds one subkey per group, each holding one subkey per policy, and each
        // policy becomes one row. A missing History key throws on null and the category fails as
        // NotifyOnly.
        string[] gpoGroup = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Group Policy\\History").GetSubKeyNames();
        foreach (string type in gpoGroup) {
          FileHandler.WriteToDebugFile("GPOS Found");
          string[] gpoNames = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Group Policy\\History\\" + type).GetSubKeyNames();
          foreach (string gpoName in gpoNames) {
            FileHandler.WriteToDebugFile("Properties");
            // Each value read reopens the remote key through GetRegistryValue; a missing value
            // gives null.
            this._groupPoliciesV2.Results.Add("Name", VerifyNotNullAndReturn(this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Group Policy\\History\\" + type + "\\" + gpoName, "DisplayName")));
            this._groupPoliciesV2.Results.Add("Guid", VerifyNotNullAndReturn(this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Group Policy\\History\\" + type + "\\" + gpoName, "GPOName")));
            this.tmp = VerifyNotNullAndReturn(this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Group Policy\\History\\" + type + "\\" + gpoName, "GPOLink"));
            // GPOLink codes "1" to "4" map to the link locations below; anything else, including
            // null, becomes "Unknown".
            switch (this.tmp) {
              case "4":
                this._groupPoliciesV2.Results.Add("GPO Link Location", "Organizational Unit");
                break;
              case "3":
                this._groupPoliciesV2.Results.Add("GPO Link Location", "Domain");
                break;
              case "2":
                this._groupPoliciesV2.Results.Add("GPO Link Location", "Site");
                break;
              case "1":
                this._groupPoliciesV2.Results.Add("GPO Link Location", "Local");
                break;
              default:
                this._groupPoliciesV2.Results.Add("GPO Link Location", "Unknown");
                break;
            }
            this._groupPoliciesV2.AddEntryToResultsArray();
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting GPO Information.");
      }
    }

    /// <summary>
    /// Query Remote Custom New stuff
    /// </summary>
    /// <returns></returns>
    internal bool QueryCustomQueries() {
      // With no custom queries defined, only a log line is written; the method still replaces the
      // collection with the empty one and returns true.
      if (this.disabledScanCategories.Contains("Custom WMI Queries")) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Custom Queries Catagory as it has been turned off.");
      } else if (UserOptions.CustomQueries.Count == 0) {
        FileHandler.WriteToDebugFile("Skipping Custom WMI Queries Catagory as there are none defined.");
      }
      try {
        FileHandler.WriteToDebugFile("Custom WMI Queries");
        // UserOptions reads the queries anew on every call, so each scan fills its own WMIQuery
        // objects.
        this._customQueriesCollection = UserOptions.CustomQueries;
        //This is inefficient as I run the query twice per loop, however
        //registering the Property Names before running the query means
        //the results will populate as they are read, otherwise it always
        //returned [OBJECT] for some reason. 
        foreach (WMIQuery query in this._customQueriesCollection.Values) {
          FileHandler.WriteToDebugFile("Query " + query.QueryName);
          // Every custom query runs against root\CIMV2; there is no per-query namespace.
          ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", query.QuerySyntax);

          //Start by deciphering the index name and inserting that as a reference then accounting for alternating properties
          // The second word of the query is taken as the index property. Example: "select Name,
          // Size from X" gives "Name". "select *" gives "*".
          string queryIndexName = query.QuerySyntax.Replace(",", " ").Split(' ')[1];
          Debug.Print("Index: " + queryIndexName);
          query.IndexProperty = queryIndexName;
          // The index property is registered first, so it comes ahead of the names taken from the
          // first returned object.
          query.AddPropertyName(queryIndexName, null);
          foreach (ManagementObject mgt in searcher) {
            FileHandler.WriteToDebugFile("Property Names Loop");
            foreach (PropertyData data in mgt.Properties) {
              query.AddPropertyName(data.Name, null);
            }
            //only need to store name references once, so break here
            break;
          }

          //Now do the real query, and populate the results array
          foreach (ManagementObject mgt in searcher) {
            // A name the object does not have, such as the "*" taken from "select *", makes
            // mgt[name] throw ManagementException, and that property is left out of the row.
            foreach (string name in query.PropertyNames) {
              FileHandler.WriteToDebugFile("Property loop");
              //this will puke on special occassions, just continue to the next iteration if it barfs
              try {
                // Values go through VerifyNotNullAndReturnStringOrDateTime, which also rewrites
                // text it recognises as a date.
                query.Results.Add(name, VerifyNotNullAndReturnStringOrDateTime(mgt[name]));
              }
              catch (ManagementException) {
                continue;
              }
            }
            // Records one row per returned object.
            query.AddEntryToResultsArray();
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Custom Query Information.");
      }
    }

    #region Experts Initializors

    /// <summary>
    /// Runs only in the Pro edition with "Configuration Experts" enabled; otherwise it throws
    /// SkippedScan, so other editions always report the category as skipped. The six experts run in
    /// a fixed order, and the first one that throws stops the rest while leaving earlier experts in
    /// _expertsCollection.
    /// </summary>
    internal bool QueryExperts() {
      //we don't store an expert list because we need a mechanism for on-the-fly generation for this to work since they can be turned
      //on and off as needed, and PopulateRegistryValues doesn't work if they don't exist.
      if (MainForm.Edition == SoftwareEdition.Pro && !this.disabledScanCategories.Contains("Configuration Experts")) {
        FileHandler.WriteToDebugFile("QueryExperts Init");
        this.QueryExpertLanmanServer();
        this.QueryExpertLanmanWorkstation();
        this.QueryExpertMemoryMgmt();
        this.QueryExpertTCPIP();
        this.QueryExpertTerminalServer();
        this.QueryExpertFileSystem();
        return true;
      }
      else {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Experts Catagory as it has been turned off.");
      }
    }

    /// <summary>
    /// Reads the expert's registry key into its Results, then registers it. A CustomException from
    /// PopulateRegistryValues is caught here too and replaced by this expert's own NotifyOnly
    /// message.
    /// </summary>
    private bool QueryExpertLanmanServer() {
      try {
        FileHandler.WriteToDebugFile("LMServer Expert");
        this.PopulateRegistryValues(this._expertLanmanServer);
        // Dictionary.Add rejects a key already present, so each expert can be added once per scan
        // object; a repeated QueryExperts call ends here in the NotifyOnly exception.
        this._expertsCollection.Add(this._expertLanmanServer.QueryName, this._expertLanmanServer);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Lanman Server Expert Information.");
      }
    }

    /// <summary>
    /// Same steps as QueryExpertLanmanServer, for the workstation expert.
    /// </summary>
    private bool QueryExpertLanmanWorkstation() {
      try {
        FileHandler.WriteToDebugFile("LMWorkstation Expert");
        this.PopulateRegistryValues(this._expertLanmanWorkstation);
        this._expertsCollection.Add(this._expertLanmanWorkstation.QueryName, this._expertLanmanWorkstation);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Lanman Workstation Expert Information.");
      }
    }

    /// <summary>
    /// Same steps as QueryExpertLanmanServer, for the memory management expert.
    /// </summary>
    private bool QueryExpertMemoryMgmt() {
      try {
        FileHandler.WriteToDebugFile("MemMgmt Expert");
        this.PopulateRegistryValues(this._expertMemoryMgmt);
        this._expertsCollection.Add(this._expertMemoryMgmt.QueryName, this._expertMemoryMgmt);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Memory Expert Information.");
      }
    }

    /// <summary>
    /// Same steps as QueryExpertLanmanServer, for the TCP/IP expert.
    /// </summary>
    private bool QueryExpertTCPIP() {
      try {
        FileHandler.WriteToDebugFile("TCP Expert");
        this.PopulateRegistryValues(this._expertTCPIP);
        this._expertsCollection.Add(this._expertTCPIP.QueryName, this._expertTCPIP);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting TCPIP Expert Information.");
      }
    }
    /// <summary>
    /// Same steps as QueryExpertLanmanServer, for the terminal server expert.
    /// </summary>
    private bool QueryExpertTerminalServer() {
      try {
        FileHandler.WriteToDebugFile("TS Expert");
        this.PopulateRegistryValues(this._expertTerminalServer);
        this._expertsCollection.Add(this._expertTerminalServer.QueryName, this._expertTerminalServer);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Terminal Server Expert Information.");
      }
    }

    /// <summary>
    /// Same steps as QueryExpertLanmanServer, for the file system expert.
    /// </summary>
    private bool QueryExpertFileSystem() {
      try {
        FileHandler.WriteToDebugFile("File Expert");
        this.PopulateRegistryValues(this._expertFileSystem);
        this._expertsCollection.Add(this._expertFileSystem.QueryName, this._expertFileSystem);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting File System Expert Information.");
      }
    }

    #endregion Experts Initializors

    /// <summary>
    /// Retrieves a value from the remote system registry.
    /// </summary>
    /// <param name="hDefKey">RegistryHive</param>
    /// <param name="sSubKeyName">string</param>
    /// <param name="sValueName">string</param>
    /// <returns></returns>
    private string GetRegistryValue(Microsoft.Win32.RegistryHive hDefKey, string sSubKeyName, string sValueName) {
      // Opens the remote base key and subkey on every call, so each value read is a separate
      // remote open. A missing key or value, an unhandled kind such as QWord, or any exception
      // returns null; otherwise the value becomes text according to its registry kind.
      try {
        RegistryKey oSubKey = RemoteRegistryKey.OpenRemoteBaseKey(hDefKey, this.wmiTargetName).OpenSubKey(sSubKeyName);
        if (oSubKey != null) {
          object oValue = oSubKey.GetValue(sValueName);
          if (oValue != null) {
            StringBuilder sValue = new StringBuilder();
            RegistryValueKind oDataType = oSubKey.GetValueKind(sValueName);
            switch (oDataType) {
              case RegistryValueKind.String:
                return oValue.ToString();
              case RegistryValueKind.ExpandString:
                return oValue.ToString();
              case RegistryValueKind.MultiString:
                //Item is an array in multistring and binary mode.
                string[] arrValue = (string[])oValue;
                // Example: a multi-string {"a", "b", "c"} becomes "a, b, c"; an empty array
                // becomes "".
                foreach (string s in arrValue) {
                  if (sValue.Length > 0) {
                    sValue.Append(", " + s);
                  }
                  else {
                    sValue.Append(s);
                  }
                }
                return sValue.ToString();
              // A DWORD is returned as its decimal text, e.g. "1".
              case RegistryValueKind.DWord:
                return oValue.ToString();
              case RegistryValueKind.Binary:
                //Item is an array in multistring and binary mode.
                try {
                  // Bytes become upper-case hex pairs separated by spaces. Example: bytes 0x01 and
                  // 0xAB become "01 AB".
                  sValue.Append(BitConverter.ToString((byte[])oValue).Replace("-", " "));
                }
                catch {
                }
                return sValue.ToString();
            }
          }
        }
      }
      catch {
        return null;
      }
      return null;
    }

    /// <summary>
    /// Custom Registry Queries
    /// </summary>
    /// <returns></returns>
    internal bool QueryCustomRegistry() {
      // As with custom WMI queries, an empty definition list only logs and then runs an empty
      // loop.
      if (this.disabledScanCategories.Contains("Registry Comparisons")) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Registry Comparisons Catagory as it has been turned off.");
      } else if (UserOptions.CustomRegistryQueries.Count == 0) {
        FileHandler.WriteToDebugFile("Skipping Registry Comparisons Catagory as there are none defined.");
      }
      FileHandler.WriteToDebugFile("Querying Custom Registry Key");
      try {
        this._customRegistryQueriesCollection = UserOptions.CustomRegistryQueries;
        foreach (WMIRegistry query in _customRegistryQueriesCollection.Values) {
          FileHandler.WriteToDebugFile("Custom Registry Name: " + query.QueryName);
          // Each query first gets the values of its own key, then one child WMIRegistry per
          // subkey, built recursively by CreateSubKeyAndPopulate.
          this.PopulateRegistryValues(query);
          // A missing base key throws here on null; the catch then ends the whole category,
          // leaving later queries unread.
          string[] subKeyNames = RemoteRegistryKey.OpenRemoteBaseKey(query.RegistryBase, this.wmiTargetName).OpenSubKey(query.QuerySyntax).GetSubKeyNames();
          FileHandler.WriteToDebugFile("subfolder Query Complete");
          foreach (string subkey in subKeyNames) {
            this.CreateSubKeyAndPopulate(subkey, query);
          }
        }
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Registry Information for a Custom Registry Query.");
      }
      return true;
    }

    /// <summary>
    /// Query Registered DLLs
    /// </summary>
    internal bool QueryRegisteredDLLs() {
      // The stopwatches only feed the debug log; both start before the disabled check.
      Stopwatch watchMainQuery = new Stopwatch();
      Stopwatch watchTotal = new Stopwatch();
      watchMainQuery.Start();
      watchTotal.Start();
      if (this.disabledScanCategories.Contains(this._registeredDLLs.QueryName)) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Registered DLLs Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Starting RegDLL Queries");
        //First get only the dll paths
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._registeredDLLs.QuerySyntax);

        // Two phases: collect unique in-process server paths into rows, then look each file up
        // with CIM_DataFile and drop rows whose file is not found under any path tried.
        string dllPath = string.Empty;
        foreach (ManagementObject mgt in searcher) {
          try {
            // A null InprocServer32 makes ToString throw; the per-object catch skips that object
            // instead of failing the category.
            if (mgt != null && !string.IsNullOrEmpty(mgt["InprocServer32"].ToString())) {
              dllPath = VerifyNotNullAndReturn(mgt["InprocServer32"]);
              if (!string.IsNullOrEmpty(dllPath)) {
                // A path already recorded is not added again, so each DLL appears once however
                // many classes register it.
                if (!this._registeredDLLs.NamedResultExists(dllPath)) {
                  FileHandler.WriteToDebugFile("Getting details for " + dllPath);
                  // Fields are set through the indexer rather than Add.
                  this._registeredDLLs.Results["Full File Path"] = dllPath;
                  this._registeredDLLs.Results["Threading Model"] = VerifyNotNullAndReturn(mgt["ThreadingModel"]);
                  this._registeredDLLs.Results["Description"] = VerifyNotNullAndReturn(mgt["Caption"]);
                  this._registeredDLLs.AddEntryToResultsArray();
                }
              }
            }
          }
          catch {
            continue;
          }
        }
        watchMainQuery.Stop();
        FileHandler.WriteToDebugFile("Query Lapse(sec): " + watchMainQuery.Elapsed.TotalSeconds);
        watchMainQuery.Reset();
        watchMainQuery.Start();
        //Now get the specific details based on the results of the above registry comparison queries
        ArrayList duds = new ArrayList();
        foreach (Dictionary<string, string> entry in this._registeredDLLs.ArrayOfResults) {
          // Builds a WQL literal: quotes removed, doubled backslashes collapsed, every backslash
          // then doubled, the text upper-cased and apostrophes escaped. Example:
          // "C:\Windows\System32\a.dll" becomes "C:\\WINDOWS\\SYSTEM32\\A.DLL".
          dllPath = entry["Full File Path"].Replace("\"", "").Replace("\\\\", "\\").Replace("\\", "\\\\").ToUpperInvariant().Replace("'", "\\'");
          ManagementObjectCollection detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select  FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath + "'");
          //If the files could not be found, guess at an alternative name path. This was the number one complaint, it seems many of these are bogus, but whatever, we do what we can to check 32 bit to 64 bit moves, x86 moves to program files, etc
          if (detailCollection.Count == 0 && dllPath.Contains("SYSWOW64")) {
            // Each fallback runs only while nothing has been found. The folder swaps change only
            // the query text, not dllPath, so every later condition still tests the original path.
            FileHandler.WriteToDebugFile("File not found, trying syswow64 replacement");
            detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath.Replace("SYSWOW64","SYSTEM32")+ "'");
          }
          if (detailCollection.Count == 0 && dllPath.Contains("SYSTEM32")) {
            FileHandler.WriteToDebugFile("File not found, trying system32 replacement");
            detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath.Replace("SYSTEM32", "SYSWOW64") + "'");
          }
          if (detailCollection.Count == 0 && dllPath.Contains("PROGRAM FILES")) {
            FileHandler.WriteToDebugFile("File not found, trying program files replacement");
            detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath.Replace("PROGRAM FILES", "PROGRAM FILES (X86)") + "'");
          }
          if (detailCollection.Count == 0 && dllPath.Contains("PROGRAM FILES (X86)")) {
            FileHandler.WriteToDebugFile("File not found, trying program files x86 replacement");
            detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath.Replace("PROGRAM FILES (X86)", "PROGRAM FILES") + "'");
          }
          if (detailCollection.Count == 0 && !dllPath.Contains("\\")) {
            // A bare file name with no backslash is tried under the Windows system folder, first
            // on C: and then on D:. Here dllPath itself is rewritten, and backslashes are doubled
            // only in the query text.
            FileHandler.WriteToDebugFile("File not found, trying C system32 path insertion");
            dllPath = dllPath.Insert(0, "c:\\windows\\system32\\");
            detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath.Replace("\\","\\\\") + "'");
            if (detailCollection.Count == 0) {
              //try the d: drive replacement
              FileHandler.WriteToDebugFile("File not found, trying D system32 insertion");
              dllPath = dllPath.Replace("c:\\windows\\system32\\", "d:\\windows\\system32\\");
              detailCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select FileSize,Version,FileName,Extension,LastModified,Manufacturer from CIM_DataFile where name = '" + dllPath.Replace("\\", "\\\\") + "'");
            }
          }
          if (detailCollection.Count > 0) {
            FileHandler.WriteToDebugFile("File details found - beginning processing");
            // If several files match, each overwrites the same fields, so the values of the last
            // one returned are kept.
            foreach (ManagementObject atm in detailCollection) {
              // Example: "1572864" bytes gives "2 MB (1,572,864 bytes)", because
              // ConvertSizeInfoDecimal rounds the 1.5 MB figure to a whole number.
              entry["Size"] = ConvertSizeInfoDecimal(VerifyNotNullAndReturn(atm["FileSize"]));
              entry["Version"] = VerifyNotNullAndReturn(atm["Version"]);
              // File name and extension are joined with a dot; a missing extension leaves a
              // trailing dot.
              entry["File Name"] = VerifyNotNullAndReturn(atm["FileName"]) + "." + VerifyNotNullAndReturn(atm["Extension"]);
              entry["File Modified Date"] = ManagementDateTimeConverter.ToDateTime(VerifyNotNullAndReturn(atm["LastModified"])).ToString();
              entry["Manufacturer"] = VerifyNotNullAndReturn(atm["Manufacturer"]);
            }
          }
          else {
            FileHandler.WriteToDebugFile("File not found, adding file to bad list: " + dllPath);
            // Rows for missing files are only collected here and removed after the loop, because
            // the loop is still enumerating ArrayOfResults.
            duds.Add(entry);
          }
          watchMainQuery.Stop();
          FileHandler.WriteToDebugFile("CIM Query Lapse (sec): " + watchMainQuery.Elapsed.TotalSeconds);
          watchMainQuery.Reset();
        }
        foreach (Dictionary<string, string> entry in duds) {
          FileHandler.WriteToDebugFile("Removing bad files from array");
          this._registeredDLLs.ArrayOfResults.Remove(entry);
        }
        watchTotal.Stop();
        FileHandler.WriteToDebugFile("Total Lapse for DLL (sec): " + watchTotal.Elapsed.TotalSeconds);
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Registered DLL Information.");
      }
    }

    /// <summary>
    /// RegistryBase generic query method
    /// </summary>
    /// <param name="hive"></param>
    /// <param name="keypath"></param>
    /// <returns></returns>
    private string[] GetSubKeyNames(RegistryHive hive, string keypath) {
      // Opens the key on the target and lists its subkeys; a missing key throws on null, and
      // callers let that propagate.
      RegistryKey registry = RemoteRegistryKey.OpenRemoteBaseKey(hive, this.wmiTargetName).OpenSubKey(keypath);
      return registry.GetSubKeyNames();
    }

    /// <summary>
    /// This function will populate the Registry Value names(aka titles) and their contents (aka values) for named reg queries
    /// </summary>
    /// <param name="queryToPopulate"></param>
    private void PopulateRegistryValues(WMIQuery queryToPopulate) {
      // Adds every value under the query's key to both PropertyNames and Results, as one set with
      // no AddEntryToResultsArray. Values are read through GetRegistryValue, so unreadable ones
      // become null. A missing key is not caught here and reaches the caller's catch; access and
      // path errors become NotifyOnly CustomException.
      try {
        FileHandler.WriteToDebugFile("Find Value Names");
        string[] valueNames = RemoteRegistryKey.OpenRemoteBaseKey(queryToPopulate.RegistryBase, this.wmiTargetName).OpenSubKey(queryToPopulate.QuerySyntax).GetValueNames();
        FileHandler.WriteToDebugFile("Query Complete");
        foreach (string s in valueNames) {
          queryToPopulate.AddPropertyName(s, null);
          // GetRegistryValue reopens the key for each value, so a key with n values costs n + 1
          // remote opens.
          queryToPopulate.Results.Add(s, VerifyNotNullAndReturn(GetRegistryValue(queryToPopulate.RegistryBase, queryToPopulate.QuerySyntax, s)));
        }
      }
      catch (UnauthorizedAccessException) {
        FileHandler.WriteToDebugFile("UnauthorizedException");
        throw new CustomException(SeverityLevel.NotifyOnly, "The computer '" + targetName + "' responded that your account has insufficient rights to access the system registry. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target computer.");
      }
      catch (SecurityException) {
        FileHandler.WriteToDebugFile("SecurityException");
        throw new CustomException(SeverityLevel.NotifyOnly, "The computer '" + targetName + "' responded that your account has insufficient rights to access the system registry. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target computer.");
      }
      catch (IOException) {
        FileHandler.WriteToDebugFile("IO Exception");
        throw new CustomException(SeverityLevel.NotifyOnly, "The computer '" + targetName + "' responded but indicated an invalid path. This can happen if your account lacks sufficient rights or if you are using an alias for the computer name. Try again by using the computer's FQDN.");
      }
    }

    /// <summary>
    /// This function will take all registry base, string keypaths and drill into 1 first level subkey
    /// </summary>
    /// <param name="keyPath"></param>
    /// <param name="query"></param>
    private void CreateSubKeyAndPopulate(string keyPath, WMIRegistry query) {
      // Recurses through every level below the starting key. Example: a query on "Software\X" with
      // subkey "A" creates a child for "Software\X\A" named "A", attached to the query, and that
      // child gets its own child for "Software\X\A\B", and so on.
      WMIRegistry tempQuery = new WMIRegistry();
      tempQuery.QuerySyntax = query.QuerySyntax + "\\" + keyPath;
      tempQuery.QueryName = keyPath;
      tempQuery.RegistryBase = query.RegistryBase;
      //this adds to the structure, and adds a temporary query comparison
      query.AddRegistrySubKeys(keyPath, tempQuery);
      this.PopulateRegistryValues(tempQuery);
      //now lets get the sub keys for this part
      string[] subkeys = this.GetSubKeyNames(query.RegistryBase, tempQuery.QuerySyntax);
      foreach (string subkey in subkeys) {
        this.CreateSubKeyAndPopulate(subkey, tempQuery);
      }
    }

    /// <summary>
    /// Query Remote GroupNames
    /// </summary>
    /// <returns></returns>
    internal bool QueryUserGroups() {
      // Uses the fixed name "Local User Groups" for the disabled check rather than a QueryName.
      if (this.disabledScanCategories.Contains("Local User Groups")) {
        throw new CustomException(SeverityLevel.SkippedScan, "Skipping Local User Groups Catagory as it has been turned off.");
      }
      try {
        FileHandler.WriteToDebugFile("Querying Local User Groups");
        ManagementObjectCollection searcher = this.ExecuteWmiQuery("\\root\\CIMV2", this._localUserGroups.QuerySyntax);
        foreach (ManagementObject mgt in searcher) {
          // Objects without a relative path are skipped; that path is the key for the member query
          // below.
          if (mgt != null && !string.IsNullOrEmpty(mgt.SystemProperties["__RELPATH"].Value.ToString())) {
            FileHandler.WriteToDebugFile("Group " + mgt["Name"]);
            // Removes "$" followed by the upper-cased target name from the group name,
            // case-sensitively. Example: target "pc01" and name "Users$PC01" give "Users".
            this._localUserGroups.Results.Add("Name", VerifyNotNullAndReturn(mgt["Name"]).Replace("$" + this.targetName.ToUpperInvariant(), ""));
            this._localUserGroups.Results.Add("Description", VerifyNotNullAndReturn(mgt["Description"]));
            //Check for the build in administrators group
            if (mgt.Properties["SID"].Value != null && mgt.Properties["SID"].Value.ToString() == "S-1-5-32-544") {
              FileHandler.WriteToDebugFile("Is Admin");
              this._localUserGroups.Results.Add("Administrators Group", "True");
            }
            else {
              this._localUserGroups.Results.Add( "Administrators Group", "False");
            }
            //now get the members of the group
            FileHandler.WriteToDebugFile("Member Query");
            // Members are found through Win32_GroupUser with this group's __RELPATH as the group
            // component, one extra query per group.
            ManagementObjectCollection groupMemberCollection = this.ExecuteWmiQuery("\\root\\CIMV2", "select PartComponent from win32_groupuser where groupcomponent='" + mgt.SystemProperties["__RELPATH"].Value.ToString() + "'");
            WMIUserGroup users = new WMIUserGroup();
            if (groupMemberCollection.Count > 0) {
              foreach (ManagementObject atm in groupMemberCollection) {
                FileHandler.WriteToDebugFile("User Parse");
                // Takes the text after "Domain=", drops "Name=" and the quotes, and splits on
                // commas. Example: a PartComponent ending in Domain="PC01",Name="user1" gives
                // ["PC01", "user1"].
                string[] breakout = atm["PartComponent"].ToString().Substring(atm["PartComponent"].ToString().IndexOf("Domain=") + 7).Replace("Name=", "").Replace("\"", "").Split(",".ToCharArray());
                string memberName = breakout[1];
                if (breakout[0].ToLowerInvariant() != this.targetName.ToLowerInvariant()) {
                  memberName = breakout[0] + "\\" + breakout[1];
                }
                users.Results.Add("Member", memberName);
                users.AddEntryToResultsArray();
              }
            }
            // Members are attached before the group row is recorded; a group with no members still
            // gets an empty WMIUserGroup.
            this._localUserGroups.AddGroupMembers(users);
            this._localUserGroups.AddEntryToResultsArray();
          }
        }
        return true;
      }
      catch {
        throw new CustomException(SeverityLevel.NotifyOnly, "Data Collection Error Collecting Local Groups Information.");
      }
    }

    /// <summary>
    /// Validates a value against a null. Fills out a list with "string.Empty" and returns
    /// </summary>
    /// <param name="result">Property that is var checked</param>
    /// <returns>string value or null</returns>
    private static string VerifyNotNullAndReturn(object result) {
      // Null and empty-text values both return null. Otherwise the text is trimmed, then every
      // "\??\", double quote and underscore is changed. Example: "\??\C:\my_dir\a.sys " becomes
      // "C:\my dir\a.sys". Trimming happens first, so spaces exposed by removing quotes are kept.
      if ((result ?? "").ToString().Length > 0) {
        FileHandler.WriteToDebugFile("Raw Property Value: " + result.ToString());
        return result.ToString().Trim().Replace("\\??\\", "").Replace("\"", "").Replace("_", " ");
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// Validates a value against a null. Fills out a list with "string.Empty" and returns
    /// </summary>
    /// <param name="result">Property that is var checked</param>
    /// <returns>string value or null</returns>
    private static string VerifyNotNullAndReturnStringOrDateTime(object result) {
      // Cleans the text as VerifyNotNullAndReturn does, then treats text that contains ":" and
      // that DateTime.TryParse accepts as a date, rewriting it through
      // ManagementDateTimeConverter.ToDateTime in local format. Text without a colon is never
      // converted.
      if ((result ?? "").ToString().Length > 0) {
        FileHandler.WriteToDebugFile("Raw Proerty Value: " + result.ToString());
        string ret = result.ToString().Trim().Replace("\\??\\", "").Replace("\"", "").Replace("_", " ");
        DateTime scratch;
        if ((ret.Contains(":")) && DateTime.TryParse(ret,out scratch)) {
          ret = ManagementDateTimeConverter.ToDateTime(ret).ToString();
        }
        return ret;
      }
      else {
        return null;
      }
    }

    #region Misc Routines

    /// <summary>
    /// This function takes the bytes value (passed in as a string) and transforms it into a more user friendly format
    /// </summary>
    /// <param name="fileSize">Size of the file to convert</param>
    /// <returns>string</returns>
    private static string ConvertSizeInfoDecimal(string fileSize) {
      // Picks the largest unit of 1024 the value reaches, rounds to a whole number of that unit
      // and adds the exact byte count, all in the invariant culture. Values under 1024 give "n
      // bytes"; zero, negative, empty or non-numeric input gives "". Example: "1536" gives "2 KB
      // (1,536 bytes)".
      decimal convertSize;
      if (decimal.TryParse(fileSize, out convertSize) && fileSize != null && fileSize.Length > 0) {
        if (convertSize >= 1099511627776) { //1 TB
          return string.Format(CultureInfo.InvariantCulture, "{0:##.##} TB ({1:#,###} bytes)", decimal.Round(convertSize / 1099511627776), convertSize);
        }
        else if (convertSize >= 1073741824) { //1 GB
          return string.Format(CultureInfo.InvariantCulture, "{0:##.##} GB ({1:#,###} bytes)", decimal.Round(convertSize / 1073741824), convertSize);
        }
        else if (convertSize >= 1048576) { //1 MB
          return string.Format(CultureInfo.InvariantCulture, "{0:##.##} MB ({1:#,###} bytes)", decimal.Round(convertSize / 1048576), convertSize);
        }
        else if (convertSize >= 1024) { //1 KB
          return string.Format(CultureInfo.InvariantCulture, "{0:##.##} KB ({1:#,###} bytes)", decimal.Round(convertSize / 1024), convertSize);
        }
        else if (convertSize > 0 && convertSize < 1024) { //1 KB
          return convertSize.ToString(CultureInfo.InvariantCulture) + " bytes";
        }
        else {
          return "";
        }
      }
      else {
        return "";
      }
    }

    /// <summary>
    /// Formats a byte count, after multiplying by unitBytes, in the largest of GB, MB, KB or Bytes
    /// that it strictly exceeds, with up to two decimals in the current culture. Null or empty
    /// input returns null and zero returns "0 Bytes". Example: "1536" gives "1.5 KB", while exactly
    /// 1073741824 bytes is not above 1 GB and gives "1024 MB".
    /// </summary>
    private static string ConvertSizeInfoInt(string memorySize, long unitBytes = 1) {
      if (!string.IsNullOrEmpty(memorySize)) {
        // long.Parse throws on non-numeric text, and the calling category's catch reports the
        // failure. unitBytes is 1024 for a size reported in kilobytes.
        long size = long.Parse(memorySize) * unitBytes;
        string[] SizeOrder = { "GB", "MB", "KB", "Bytes" };
        // Mod starts at 1024 cubed, the GB divisor, and is divided by 1024 at each step down the
        // list.
        long Mod = (long)Math.Pow(1024, SizeOrder.Length - 1);
        foreach (string MySize in SizeOrder) {
          if (size > Mod) {
            return string.Format(CultureInfo.CurrentCulture, "{0:##.##} {1}", decimal.Divide(size, Mod), MySize);
          }
          Mod = Mod / 1024;
        }
        return "0 Bytes";
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// Query Cluster Nodes and add to an arrayList
    /// </summary>
    /// <returns></returns>
    internal bool DetectClusterInstall() {
      // Starts a new list on each call, so earlier results are dropped even if this call fails.
      this.detectedNodeNames = new ArrayList();
      FileHandler.WriteToDebugFile("Searching for Cluster Node Names");
      try {
        FileHandler.WriteToDebugFile("Cluster detect Mgmt Class constructed");
        // If the parameters key itself is missing, OpenSubKey returns null and GetValue throws;
        // the general catch below then returns false without trying the Cluster\Nodes layout.
        string[] publicNames = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey(@"system\currentcontrolset\services\clussvc\parameters").GetValue("nodenames") as string[];
        FileHandler.WriteToDebugFile("Executed Search");
        if (publicNames != null) {
          FileHandler.WriteToDebugFile("Value Found");
          foreach (string node in publicNames) {
            ComputerToScan detectedNode = new ComputerToScan();
            // Keeps the text before the first colon. Example: "NODEA:extra" gives "NODEA".
            detectedNode.ComputerName = node.Split(":".ToCharArray())[0];
            // Each node inherits this scan's alternate credentials, including a null password.
            detectedNode.UserName = this.username;
            detectedNode.Password = this.password;
            this.detectedNodeNames.Add(detectedNode);
            FileHandler.WriteToDebugFile("Node found - " + detectedNode.ComputerName);
          }
        }
        else {
          // Reached when the nodenames value is missing or is not a multi-string; reads NodeName
          // from each subkey of Cluster\Nodes and skips empty ones.
          FileHandler.WriteToDebugFile("Trying 2003 Detection");
          //See if this is a 2003 cluster install
          string[] oldNodeNames = RemoteRegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, this.wmiTargetName).OpenSubKey("Cluster\\Nodes").GetSubKeyNames();
          foreach (string newNode in oldNodeNames) {
            FileHandler.WriteToDebugFile("Node loop");
            string node = this.GetRegistryValue(Microsoft.Win32.RegistryHive.LocalMachine, "Cluster\\Nodes\\" + newNode, "NodeName");
            FileHandler.WriteToDebugFile("Node " + node);
            if (!string.IsNullOrEmpty(node)) {
              ComputerToScan detectedNode = new ComputerToScan();
              detectedNode.ComputerName = node;
              detectedNode.UserName = this.username;
              detectedNode.Password = this.password;
              this.detectedNodeNames.Add(detectedNode);
            }
          }
        }
        // True only when at least one node name was found.
        if (this.detectedNodeNames.Count > 0) {
          FileHandler.WriteToDebugFile("Return True");
          return true;
        }
        else { 
          FileHandler.WriteToDebugFile("Return False");
          return false; 
        }
      }
      catch (UnauthorizedAccessException) {
        FileHandler.WriteToDebugFile("Insuffient Rights");
        throw new CustomException(SeverityLevel.StopScan, "The computer '" + targetName + "' responded that your account has insufficient rights to perform this query. You should specify alternate credentials when querying this device or ensure you have administrative priveleges on the target computer.");
      }
      catch (COMException) {
        FileHandler.WriteToDebugFile("Com Exception");
        throw new CustomException(SeverityLevel.StopScan, "Unable to query '" + targetName + "'. This could be due to network connectivity or required services being unavailable. Check the remote machine and ensure it is reachable, that the Remote Registry Service is enabled, and Remote Administration is allowed as a Windows Firewall Exception (if used).");
      }
      catch (ManagementException) {
        FileHandler.WriteToDebugFile("Mgmt Exception");
        // Management and argument errors count as no cluster found, not as a failed scan.
        return false;
      }
      catch (ArgumentException) {
        FileHandler.WriteToDebugFile("Argument Exception");
        return false;
      }
      catch { //Any other error, just return false - things are better fail than pass in this case
        return false;
      }
    }

    [DllImport("Netapi32.dll", SetLastError = true)]
    private static extern bool NetLocalGroupGetMembers(string lpszServerName, string lpszLocalGroupName, string dwlevel, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

    #endregion Misc Routines

    #endregion public methods
  }
}
