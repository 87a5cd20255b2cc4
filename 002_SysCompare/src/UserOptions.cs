using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;
using System.Collections;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace SysCompare {
    /// <summary>
    /// This Module provides a common set of Properties that can be set and
    /// retrieved to/from the Syscompare Registry Key
    /// </summary>
    internal static class UserOptions {
        /// <summary>
        /// Manages the Registry Location to be used for reading/writing individual options
        /// </summary>
        private static RegistryKey key = Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("GALMELIA Software").CreateSubKey("SysCompare");
        /// <summary>
        /// In-memory list of known domains. KnownDomains() adds to it whatever is in the registry,
        /// KnownDomains(string) writes the whole list back, and ClearDomainsList empties it without
        /// touching the registry.
        /// </summary>
        private static ArrayList domains = new ArrayList();
        /// <summary>
        /// Stores spliter settings for keeping the left panel a fixed width if needed
        /// </summary>
        /// <returns></returns>
        internal static bool FixedColumnSplitter {
            get {
                // Flags are stored by WriteSetting as a DWORD of 1 or 0, and any nonzero value
                // reads as true. A missing value reads as the default 0, so false. A value that is
                // not an integer makes int.Parse throw.
                return (int.Parse(key.GetValue("FixedColumnSplitter", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("FixedColumnSplitter", value);
            }
        }

        /// <summary>
        /// Get/Set boolean value for whether the display should try to use up all of the available space to the right
        /// of the left panel.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static bool DisplayColumnsFullWidth {
            get {
                return (int.Parse(key.GetValue("DisplayColumnsFullWidth", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("DisplayColumnsFullWidth", value);
            }
        }

        /// <summary>
        /// True if password should be saved after successfully authenticating to remote host and file sharing
        /// controls should remain visible and accessible, false otherwise.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// A <see cref="System.Boolean"/>
        /// </returns>
        /// <remarks></remarks>
        internal static bool SaveSessionPassword {
            get {
                // Defaults to false, so passwords are not kept until the user turns this on.
                return (int.Parse(key.GetValue("SaveSessionPassword", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("SaveSessionPassword", value);
            }
        }

        /// <summary>
        /// Stores a simple integer to tell the options page which radio button to seelct on startup
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static string IconSize {
            get {
                // The stored text is compared with the MediumIcon, SmallIcon and LargeIcon
                // constants below.
                return key.GetValue("IconSize", MediumIcon).ToString();
            }
            set {
                WriteSetting("IconSize", value);
            }
        }
        internal static string AutoLoadProfile {
            get {
                // An empty string means no profile is named.
                return key.GetValue("AutoLoadProfile", "").ToString();
            }
            set {
                WriteSetting("AutoLoadProfile", value);
            }
        }
        internal static bool AutoLoad {
            get {
                return (int.Parse(key.GetValue("AutoLoad", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("AutoLoad", value);
            }
        }
        internal static bool DetectClusterNodes {
            get {
                return (int.Parse(key.GetValue("DetectClusterNodes", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("DetectClusterNodes", value);
            }
        }
        internal static bool AutoScanIncludeSaved {
            get {
                // Unlike most flags this one defaults to 1, so it reads true until the user turns
                // it off.
                return (int.Parse(key.GetValue("AutoScanIncludeSaved", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("AutoScanIncludeSaved", value);
            }
        }
        internal static bool CreateEventLogAlerts {
            get {
                return (int.Parse(key.GetValue("CreateEventLogAlerts", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("CreateEventLogAlerts", value);
            }
        }
        internal static string AutoOutputFile {
            get {
                return key.GetValue("AutoOutputFile", "").ToString();
            }
            set {
                WriteSetting("AutoOutputFile", value);
            }
        }
        internal static string SMTPSubject {
            get {
                // This default subject is used until the user stores one.
                return key.GetValue("SMTPSubject", "SysCompare Pro Alert").ToString();
            }
            set {
                WriteSetting("SMTPSubject", value);
            }
        }
        internal static string SMTPHost {
            get {
                return key.GetValue("SMTPHost", "").ToString();
            }
            set {
                WriteSetting("SMTPHost", value);
            }
        }
        internal static string SMTPFromAddress {
            get {
                return key.GetValue("SMTPFromAddress", "").ToString();
            }
            set {
                WriteSetting("SMTPFromAddress", value);
            }
        }
        internal static string SMTPToAddress {
            get {
                return key.GetValue("SMTPToAddress", "").ToString();
            }
            set {
                WriteSetting("SMTPToAddress", value);
            }
        }
        internal static string SMTPPort {
            get {
                // The port is kept as text and is not checked here. It defaults to "25" when
                // unset.
                return key.GetValue("SMTPPort", "25").ToString();
            }
            set {
                WriteSetting("SMTPPort", value);
            }
        }
        internal static string SMTPUserName {
            get {
                return key.GetValue("SMTPUserName", "").ToString();
            }
            set {
                WriteSetting("SMTPUserName", value);
            }
        }
        internal static string SMTPPassword {
            get {
                // Stored encrypted for the current user (ProtectedData).
                string stored = key.GetValue("SMTPPassword", "").ToString();
                try {
                    return Encoding.UTF8.GetString(ProtectedData.Unprotect(System.Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception e) when (e is FormatException || e is CryptographicException) {
                    // Nothing saved yet, or a value saved as plain text before it was encrypted.
                    return stored;
                }
            }
            set {
                WriteSetting("SMTPPassword", System.Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)));
            }
        }
        internal static bool SMTPSendAlerts {
            get {
                return (int.Parse(key.GetValue("SMTPSendAlerts", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("SMTPSendAlerts", value);
            }
        }
        internal static bool SMTPAuthenticate {
            get {
                return (int.Parse(key.GetValue("SMTPAuthenticate", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("SMTPAuthenticate", value);
            }
        }

        /// <summary>
        /// Only the in-memory list is emptied. The registry value stays until KnownDomains(string)
        /// writes the list again.
        /// </summary>
        internal static void ClearDomainsList() {
            domains.Clear();
        }

        internal static void RemoveDisabledCategory(string category) {
            ArrayList tempList = new ArrayList();
            // The value must be a MultiString. The cast to string[] throws for any other kind.
            object regVal = key.GetValue("DisabledCategories");
            if (regVal != null) {
                foreach (string s in (string[])regVal) {
                    tempList.Add(s);
                }
            }
            // ArrayList.Remove drops only the first match and does nothing if the category is
            // absent. The value is written back either way, possibly as an empty array.
            tempList.Remove(category);

            string[] NewArray = new string[tempList.Count];
            tempList.CopyTo(NewArray);
            // The old value is deleted first, and the false argument keeps a missing value from
            // throwing.
            key.DeleteValue("DisabledCategories", false);
            key.SetValue("DisabledCategories", NewArray, RegistryValueKind.MultiString);
        }

        /// <summary>
        /// Returns an arraylist used to re-populate the checkbox objects in the options dialog to indicate whether the categories
        /// expanders can be visible or should be hidden
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static ArrayList DisabledCategories {
            get {
                // A missing value gives an empty list, never null.
                ArrayList disabledCategories = new ArrayList();
                object regVal = key.GetValue("DisabledCategories");
                if (regVal != null) {
                    foreach (string s in (string[])regVal) {
                        disabledCategories.Add(s);
                    }
                }
                return disabledCategories;
            }
        }

        /// <summary>
        /// Accepts a string representing a object (using WMI naming convention, no loop) that should be hidden from the user interface
        /// basically removes categories/objects from displaying on the display panel
        /// </summary>
        /// <param name="newCategory"></param>
        /// <remarks></remarks>
        internal static void AddDisabledCategory(string newCategory) {
            ArrayList tempList = new ArrayList();
            // Same storage as RemoveDisabledCategory: one MultiString named DisabledCategories.
            object regVal = key.GetValue("DisabledCategories");
            if (regVal != null) {
                foreach (string s in (string[])regVal) {
                    tempList.Add(s);
                }
            }
            // The value is rewritten only when the category is new, so adding through here never
            // creates duplicates.
            if ((!tempList.Contains(newCategory))) {
                tempList.Add(newCategory);
                string[] NewArray = new string[tempList.Count];
                tempList.CopyTo(NewArray);
                key.DeleteValue("DisabledCategories", false);
                key.SetValue("DisabledCategories", NewArray, RegistryValueKind.MultiString);
            }
        }

        internal static void RemoveDisabledProperty(string category, string propName) {
            ArrayList tempList = new ArrayList();
            // CreateSubKey opens or creates the DisabledProperties subkey. Under it, one
            // MultiString value per category holds that category's hidden property names.
            object regVal = key.CreateSubKey("DisabledProperties").GetValue(category);
            if (regVal != null) {
                foreach (string s in (string[])regVal) {
                    tempList.Add(s);
                }
            }
            // The first match is removed if present. The category's value is then rewritten, even
            // when nothing changed.
            tempList.Remove(propName);

            string[] NewArray = new string[tempList.Count];
            tempList.CopyTo(NewArray);
            key.CreateSubKey("DisabledProperties").DeleteValue(category, false);
            key.CreateSubKey("DisabledProperties").SetValue(category, NewArray, RegistryValueKind.MultiString);
        }
        /// <summary>
        /// Accepts a string that contains the propety name (using wmi object naming convention), tells syscompare to specifically hide that objects property from
        /// view in the user interface
        /// </summary>
        /// <param name="category"></param>
        /// <param name="newPropName"></param>
        /// <remarks></remarks>
        internal static void AddDisabledProperty(string category, string newPropName) {
            ArrayList tempList = new ArrayList();
            object regVal = key.CreateSubKey("DisabledProperties").GetValue(category);
            if (regVal != null) {
                foreach (string s in (string[])regVal) {
                    tempList.Add(s);
                }
            }
            // Nothing is written if the property is already hidden, which keeps each category's
            // list free of duplicates.
            if ((!tempList.Contains(newPropName))) {
                tempList.Add(newPropName);
                string[] NewArray = new string[tempList.Count];
                tempList.CopyTo(NewArray);
                key.CreateSubKey("DisabledProperties").DeleteValue(category, false);
                key.CreateSubKey("DisabledProperties").SetValue(category, NewArray, RegistryValueKind.MultiString);
            }
        }
        /// <summary>
        /// Accepts a string that represents an objects name (W/o the loop) returns the list of object properties (using wmi object naming convention) that should
        /// not be displayed in the ui panel
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static ArrayList GetDisabledProperties(string category) {
            ArrayList disabledProperties = new ArrayList();
            // Reading also creates the DisabledProperties subkey when it does not exist yet.
            RegistryKey disabledKey = key.CreateSubKey("DisabledProperties");
            object regVal = disabledKey.GetValue(category);
            disabledKey.Close();
            if (regVal != null) {
                disabledProperties.AddRange((string[])regVal);
                return disabledProperties;
            }
            // A category with nothing hidden gives a new empty list rather than null.
            return new ArrayList();
        }
        /// <summary>
        /// Returns a list of all previously known domains to refresh the options screen when it loads
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static ArrayList KnownDomains() {
            // Registry entries are appended to the shared list, and the shared list itself is
            // returned, so callers see later additions.
            object regVal = key.GetValue("KnownDomains");
            if (regVal != null) {
                foreach (string s in (string[])regVal) {
                    domains.Add(s);
                }
            }
            return domains;
        }
        internal static bool ShowAllProperties {
            get {
                return (int.Parse(key.GetValue("ShowAllProperties", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ShowAllProperties", value);
            }
        }

        internal static bool Debug {
            get {
                return (int.Parse(key.GetValue("Debug", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("Debug", value);
            }
        }

        /// <summary>
        /// Accepts a string containing the newly entered domain name, adds it to the string arraylist, and replaces the previously existing domain names list
        /// with the new one
        /// </summary>
        /// <param name="newDomain"></param>
        /// <remarks></remarks>
        internal static void KnownDomains(string newDomain) {
            // The new name is appended without a duplicate check. The whole in-memory list then
            // replaces the registry value, so entries saved earlier survive only if they were
            // loaded into the list first.
            domains.Add(newDomain);
            int count = domains.Count;
            string[] regDomain = new string[count];
            for (int i = 0; i < count; i++) {
                regDomain[i] = domains[i].ToString();
            }
            key.DeleteValue("KnownDomains", false);
            key.SetValue("KnownDomains", regDomain, RegistryValueKind.MultiString);
        }
        /// <summary>
        /// True if the user has not dismissed the Evaluation Expiration Dialog box on startup
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool EndOfEvalNotice {
            get {
                // Unlike the other flags, this reads true only when the value is exactly 1. The
                // default is 1, so the notice shows until it is set false, which stores 0.
                return (int.Parse(key.GetValue("EvalNotice", 1).ToString(), CultureInfo.InvariantCulture) == 1) ? true : false;
            }
            set {
                WriteSetting("EvalNotice", value);
            }
        }
        /// <summary>
        /// Returns a boolean indicating whether or not to display tooltips on user interface objects
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool ShowToolTips {
            get {
                // Defaults to 1, so tooltips show until they are turned off.
                return (int.Parse(key.GetValue("ShowToolTips", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ShowToolTips", value);
            }
        }
        internal static bool LaunchExcelAfterExport {
            get {
                return (int.Parse(key.GetValue("LaunchExcelAfterExport", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("LaunchExcelAfterExport", value);
            }
        }
        /// <summary>
        /// Returns a boolean indicating whether or not to show the registered exe/dll queries as being disabled by default when attempting to launch 
        /// those queries.  When wmi makes an unprotected call to a dll function with potentially dangerous consequences unexpected results can occur.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static bool ShowRegisteredDLLWarning {
            get {
                return (int.Parse(key.GetValue("ShowRegisteredDLLWarning", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ShowRegisteredDLLWarning", value);
            }
        }
        /// <summary>
        /// Returns a boolean indicating whether or not the user wishes to show the datetime stamp that a particular query was pulled from the host computer
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static bool ShowScanTimes {
            get {
                return (int.Parse(key.GetValue("ShowScanTimes", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ShowScanTimes", value);
            }
        }

        /// <summary>
        /// Returns a boolean indicating whether or not the user wishes to save the alternate credential passwords for localhost file sharing to the database
        /// The only way that this setting is overridden is if the user clears/removes the alternate credential check box on the acccess console
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static bool SaveAlternateCredentialPasswords {
            get {
                return (int.Parse(key.GetValue("SaveAlternateCredentialPasswords", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("SaveAlternateCredentialPasswords", value);
            }
        }
        internal static bool ExpertLanmanServer {
            get {
                // The Expert flags below all default to 1, so each section is on until it is
                // turned off.
                return (int.Parse(key.GetValue("ExpertLanmanServer", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ExpertLanmanServer", value);
            }
        }
        internal static bool ExpertLanmanWorkstation {
            get {
                return (int.Parse(key.GetValue("ExpertLanmanWorkstation", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ExpertLanmanWorkstation", value);
            }
        }
        internal static bool ExpertTCPIP {
            get {
                return (int.Parse(key.GetValue("ExpertTCPIP", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ExpertTCPIP", value);
            }
        }
        internal static bool ExpertFileSystem {
            get {
                return (int.Parse(key.GetValue("ExpertFileSystem", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ExpertFileSystem", value);
            }
        }
        internal static bool ExpertMemoryMgmt {
            get {
                return (int.Parse(key.GetValue("ExpertMemoryMgmt", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ExpertMemoryMgmt", value);
            }
        }
        internal static bool ExpertTerminalServer {
            get {
                return (int.Parse(key.GetValue("ExpertTerminalServer", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ExpertTerminalServer", value);
            }
        }
        /// <summary>
        /// Returns a boolean indicating whether or not to display highlights
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static bool ShowHighlights {
            get {
                // The registry value name differs from the property name. Keep
                // "ShowHighLightPanel" when renaming either one.
                return (int.Parse(key.GetValue("ShowHighLightPanel", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ShowHighLightPanel", value);
            }
        }
        internal static bool BlinkErrors {
            get {
                return (int.Parse(key.GetValue("BlinkErrors", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("BlinkErrors", value);
            }
        }
        internal static int MaxThreads {
            get {
                // WriteSetting stores ints as strings, so they are parsed back here. Zero or a
                // negative number falls back to 15.
                int result = int.Parse(key.GetValue("MaxThreads", "15").ToString(), CultureInfo.InvariantCulture);
                if (result > 0) {
                    return result;
                } else {
                    return 15;
                }
            }
            set {
                WriteSetting("MaxThreads", value);
            }
        }
        internal static int DebugLogSize {
            get {
                // Zero or a negative number falls back to 5.
                int result = int.Parse(key.GetValue("DebugLogSize", "5").ToString(), CultureInfo.InvariantCulture);
                if (result > 0) {
                    return result;
                } else {
                    return 5;
                }
            }
            set {
                WriteSetting("DebugLogSize", value);
            }
        }
        internal static int RefreshInterval {
            get {
                // The default is 15, but zero or a negative number falls back to 1, not 15. For
                // example, a stored "0" reads as 1 and "-3" reads as 1.
                int result = int.Parse(key.GetValue("RefreshInterval", "15").ToString(), CultureInfo.InvariantCulture);
                if (result > 0) {
                    return result;
                } else {
                    return 1;
                }
            }
            set {
                WriteSetting("RefreshInterval", value);
            }
        }
        internal static string CurrentDomain {
            get {
                return key.GetValue("CurrentDomain", "").ToString();
            }
            set {
                WriteSetting("CurrentDomain", value);
            }
        }
        internal static string LastAdminAccount {
            get {
                // The registry value name is "LastAdmin", not the property name.
                return key.GetValue("LastAdmin", "").ToString();
            }
            set {
                WriteSetting("LastAdmin", value);
            }
        }

        /// <summary>
        /// Handles the retrieval of all custom WMI queries stored by the user
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static System.Collections.Generic.Dictionary<string, WMIQuery> CustomQueries {
            get {
                // The names are listed in the MultiString CustomQueryNames. Each query's text is
                // in CustomQueries\<name>, value "syntax", and every listed name is expected to
                // have that value.
                if (key.GetValue("CustomQueryNames") != null) {
                    System.Collections.Generic.Dictionary<string, WMIQuery> queries = new System.Collections.Generic.Dictionary<string, WMIQuery>();
                    foreach (string s in (string[])key.GetValue("CustomQueryNames")) {
                        WMIQuery query = new WMIQuery();
                        query.QueryName = s;
                        query.QuerySyntax = key.CreateSubKey("CustomQueries").CreateSubKey(s).GetValue("syntax").ToString();
                        // If a name appears twice in the list, the first entry wins.
                        if (!queries.ContainsKey(s)) {
                            queries.Add(s, query);
                        }
                    }
                    return queries;
                } else {
                    // With no saved names, an empty dictionary is returned, never null.
                    return new System.Collections.Generic.Dictionary<string, WMIQuery>();
                }
            }
            /// <summary>
            /// Handles the storage of all custom WMI queries stored by the user
            /// </summary>
            /// <value></value>
            /// <remarks></remarks>
            set {
                // Every previously listed subkey is removed before writing, so queries dropped
                // from the new dictionary do not linger. Each listed name is expected to have its
                // subkey.
                if (key.GetValue("CustomQueryNames") != null) {
                    foreach (string s in (string[])key.GetValue("CustomQueryNames")) {
                        key.CreateSubKey("CustomQueries").DeleteSubKey(s);
                    }
                }
                // Names are saved in the dictionary's key order. Subkeys are named from QueryName,
                // so each key should equal its query's QueryName for the reader to find it again.
                string[] queryNames = new string[value.Keys.Count];
                value.Keys.CopyTo(queryNames, 0);
                key.SetValue("CustomQueryNames", queryNames, RegistryValueKind.MultiString);
                foreach (WMIQuery query in (value.Values)) {
                    key.CreateSubKey("CustomQueries").CreateSubKey(query.QueryName).SetValue("syntax", query.QuerySyntax);
                }
            }
        }
        /// <summary>
        /// Handles the retrieval of all custom WMI queries stored by the user
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static System.Collections.Generic.Dictionary<string, WMIRegistry> CustomRegistryQueries {
            get {
                // A missing value casts to null and yields an empty dictionary. A non-MultiString
                // value makes the cast throw.
                string[] queryNames = (string[])key.GetValue("CustomRegistryQueryNames");
                System.Collections.Generic.Dictionary<string, WMIRegistry> registryQueries = new System.Collections.Generic.Dictionary<string, WMIRegistry>();
                if (queryNames != null) {
                    foreach (string s in queryNames) {
                        WMIRegistry query = new WMIRegistry();
                        // Each listed name is expected to have a "Key" value under
                        // CustomRegistryQueries\<name>.
                        query.QuerySyntax = key.CreateSubKey("CustomRegistryQueries").CreateSubKey(s).GetValue("Key").ToString();
                        // The hive is stored as RegistryHive.ToString() and compared upper-cased,
                        // so "LocalMachine" matches "LOCALMACHINE".
                        switch (key.CreateSubKey("CustomRegistryQueries").CreateSubKey(s).GetValue("RegistryBaseKey", "").ToString().ToUpperInvariant()) {
                            case "CURRENTUSER":
                                query.RegistryBase = RegistryHive.CurrentUser;
                                break;
                            case "CLASSESROOT":
                                query.RegistryBase = RegistryHive.ClassesRoot;
                                break;
                            case "CURRENTCONFIG":
                                query.RegistryBase = RegistryHive.CurrentConfig;
                                break;
                            case "LOCALMACHINE":
                                query.RegistryBase = RegistryHive.LocalMachine;
                                break;
                            case "USERS":
                                query.RegistryBase = RegistryHive.Users;
                                break;
                            // An empty or unrecognised hive name, including any hive not listed
                            // above, falls back to LocalMachine.
                            default:
                                query.RegistryBase = RegistryHive.LocalMachine;
                                break;
                        }
                        query.QueryName = s;
                        // SetValue with a bool stores the text "True" or "False", which bool.Parse
                        // reads back here. A missing value defaults to false.
                        if (bool.Parse(key.CreateSubKey("CustomRegistryQueries").CreateSubKey(s).GetValue("IncludeSubKeys", false).ToString())) {
                            query.IncludeSubRegistryKeys = true;
                        } else {
                            query.IncludeSubRegistryKeys = false;
                        }

                        if (!registryQueries.ContainsKey(s)) {
                            registryQueries.Add(s, query);
                        }
                    }
                }
                return registryQueries;
            }
            /// <summary>
            /// Handles the storage of all custom WMI queries stored by the user
            /// </summary>
            /// <value></value>
            /// <remarks></remarks>
            set {
                // Old subkeys are cleared before rewriting, for the same reason as in
                // CustomQueries.
                if (key.GetValue("CustomRegistryQueryNames") != null) {
                    foreach (string s in (string[])key.GetValue("CustomRegistryQueryNames")) {
                        key.CreateSubKey("CustomRegistryQueries").DeleteSubKey(s);
                    }
                }
                string[] queryNames = new string[value.Keys.Count];
                value.Keys.CopyTo(queryNames, 0);
                key.SetValue("CustomRegistryQueryNames", queryNames, RegistryValueKind.MultiString);
                foreach (WMIRegistry query in (value.Values)) {
                    key.CreateSubKey("CustomRegistryQueries").CreateSubKey(query.QueryName).SetValue("Key", query.QuerySyntax);
                    key.CreateSubKey("CustomRegistryQueries").CreateSubKey(query.QueryName).SetValue("IncludeSubKeys", query.IncludeSubRegistryKeys);
                    // The hive is saved by enum name so the switch in the getter can map it back.
                    key.CreateSubKey("CustomRegistryQueries").CreateSubKey(query.QueryName).SetValue("RegistryBaseKey", query.RegistryBase.ToString());
                }
            }
        }

        /// <summary>
        /// Retrieves the width of the mainwindow upon load
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static int MainWindowWidth {
            get {
                // The stored width is treated as a minimum of 993. For example, a stored 800 reads
                // as 993 and 1200 stays 1200.
                int result = int.Parse(key.GetValue("MainWindowWidth", "993").ToString(), CultureInfo.InvariantCulture);
                if (result > 993) {
                    return result;
                } else {
                    return 993;
                }
            }
            set {
                WriteSetting("MainWindowWidth", value);
            }
        }
        /// <summary>
        /// Retrieves the height of the mainwindow upon load
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static int MainWindowHeight {
            get {
                // The stored height is treated as a minimum of 614. For example, 500 reads as 614.
                int result = int.Parse(key.GetValue("MainWindowHeight", "614").ToString(), CultureInfo.InvariantCulture);
                if (result > 614) {
                    return result;
                } else {
                    return 614;
                }
            }
            set {
                WriteSetting("MainWindowHeight", value);
            }
        }
        /// <summary>
        /// Accepts a boolean that determines whether or not to set the property object to a highlighted state or not based
        /// on whether or not someone wishes to view the differences
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal static bool HighlightDifferences {
            get {
                // Defaults to 1, so differences are highlighted unless turned off.
                return (int.Parse(key.GetValue("HighlightDifferences", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("HighlightDifferences", value);
            }
        }
        internal static bool ShowHexValues {
            get {
                return (int.Parse(key.GetValue("ShowHexValues", 0).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("ShowHexValues", value);
            }
        }
        internal static bool AutoCheckUpdates {
            get {
                return (int.Parse(key.GetValue("AutoCheckUpdates", 1).ToString(), CultureInfo.InvariantCulture) == 0) ? false : true;
            }
            set {
                WriteSetting("AutoCheckUpdates", value);
            }
        }
        /// <summary>
        /// Method for dealing with writing the boolean form registry values into the specific registry
        /// 1 for true, and 0 for false based on the boolean value itself
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="keyValue"></param>
        /// <remarks></remarks>
        private static void WriteSetting(string keyName, object keyValue) {
            // Bools become a DWORD of 1 or 0, which the flag getters parse back. Everything else
            // is stored as its ToString text, so ints like MaxThreads = 20 are saved as "20". A
            // null keyValue would throw on ToString.
            if (keyValue is bool) {
                if (keyValue.ToString().ToUpper(CultureInfo.InvariantCulture) == "TRUE") {
                    key.SetValue(keyName, 1);
                } else {
                    key.SetValue(keyName, 0);
                }
            } else {
                key.SetValue(keyName, keyValue.ToString());
            }
        }

        /// <summary>
        /// These constants are the stored IconSize values: "0" large, "1" medium, "2" small.
        /// </summary>
        internal static string MediumIcon {
            get { return "1"; }
        }

        internal static string SmallIcon {
            get { return "2"; }
        }

        internal static string LargeIcon {
            get { return "0"; }
        }
        internal static ArrayList GetLastScannedComputers {
            get {
                ArrayList list = new ArrayList();
                // The list comes back most recent first, in the order AddLastScannedComputer
                // writes it.
                object regValue = key.GetValue("LastScanned");
                if (regValue != null) {
                    foreach (string s in (string[])regValue) {
                        list.Add(s);
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// The new name goes first, so the list runs most recent first.
        /// </summary>
        internal static void AddLastScannedComputer(string computerName) {
            ArrayList tempList = new ArrayList();
            tempList.Add(computerName);
            object regValue = key.GetValue("LastScanned");
            if (regValue != null) {
                foreach (string s in (string[])regValue) {
                    // Earlier entries equal to the new name, ignoring case, are dropped, so
                    // rescanning a name moves it to the front.
                    if (s.ToUpperInvariant() != computerName.ToUpperInvariant()) {
                        tempList.Add(s);
                    }
                }
            }
            // The list is capped at 10. For example, a new name plus 10 older distinct names makes
            // 11, and the oldest one is dropped.
            if (tempList.Count > 10) {
                tempList.RemoveRange(10, tempList.Count - 10);
            }
            string[] NewArray = new string[tempList.Count];
            tempList.CopyTo(NewArray);
            // The old value is removed first, and the false argument keeps a missing value from
            // throwing.
            key.DeleteValue("LastScanned", false);
            key.SetValue("LastScanned", NewArray, RegistryValueKind.MultiString);
        }
    }
}
