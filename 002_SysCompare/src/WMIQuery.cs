using System;
using System.Windows.Forms;
using System.Collections;
using System.Management;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace SysCompare {
    /// <summary>
    /// Represents a Query that is to be built at design time, supporting multiple values as well as multiple results
    /// </summary>
    /// <remarks></remarks>
    [Serializable()]
    internal class WMIQuery {
        /// <summary>
        /// The base query type keeps a map from display names to WMI property names, plus the
        /// results. Each result is one string dictionary, and _result is the row still being
        /// filled.
        /// </summary>
        protected string _queryName;
        /// <summary>
        /// This is static, so one value is shared by every query instance and subclass.
        /// </summary>
        protected static int _iconIndex;
        protected string _querySyntax;
        /// <summary>
        /// LocalMachine is the default hive until RegistryBase is set.
        /// </summary>
        protected RegistryHive _registryBase = RegistryHive.LocalMachine;
        protected bool _isRegistryExpert;

        public WMIQuery() {
        }

        /// <summary>
        /// The committed rows, each a Dictionary&lt;string, string&gt; added by
        /// AddEntryToResultsArray.
        /// </summary>
        protected ArrayList _arrayOfResults = new ArrayList();

        /// <summary>
        /// The keys are the display names shown in the UI, and the values are the WMI property
        /// names used in QuerySyntax.
        /// </summary>
        protected Dictionary<string, string> _propertyNames = new Dictionary<string, string>();
        /// <summary>
        /// Names the column that identifies each row when it is looked up by name. Empty until set.
        /// </summary>
        protected string _indexPropertyName = "";
        protected Dictionary<string, string> _result = new Dictionary<string, string>();

        //This function is used on services where there aren't Get methods to convert the WMI property to the proper syscompare property name
        /// <summary>
        /// 
        /// </summary>
        /// <param name="wmiName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal string GetPropertyNameFromWMIName(string wmiName) {
            // A reverse lookup by linear scan that returns the first display name mapped to
            // wmiName. It returns null when nothing matches.
            foreach (KeyValuePair<string, string> x in _propertyNames) {
                if (x.Value == wmiName) {
                    return x.Key;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the querys name
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal string QueryName {
            get { return _queryName; }
            set { _queryName = value; }
        }
        /// <summary>
        /// Returns the index for the imagelist assigned to the overall control
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal static int IconIndex {
            get { return _iconIndex; }
        }
        /// <summary>
        /// Returns whether the query is registry based or not
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal bool IsRegistryExpert {
            get { return _isRegistryExpert; }
        }
        /// <summary>
        /// Returns the number of fields that are part of the query
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal int GetPropertyNameCount {
            get { return _propertyNames.Count; }
        }
        /// <summary>
        /// Handles retrieval of more specific configuration management errors used for getting the human-readable error instead of the 
        /// (possibly confusing) hexadecimal
        /// </summary>
        /// <param name="value"></param>
        /// <remarks></remarks>
        protected Dictionary<string, string> _configErrorCodes = new Dictionary<string, string>() {
            {"0", "Device is working properly"}, {"1", "Device is not configured correctly"}, {"2", "Windows cannot load the driver for this device"}, {"3", "Driver for this device might be corrupted, or the system may be low on memory or other resources"}, {"4", "Device is not working properly One of its drivers or the registry might be corrupted"}, {"5", "Driver for the device requires a resource that Windows cannot manage"}, {"6", "Boot configuration for the device conflicts with other devices"}, {"7", "Cannot filter"}, {"8", "Driver loader for the device is missing"}, {"9", "Device is not working properly; the controlling firmware is incorrectly reporting the resources for the device"}, {"10", "Device cannot start"}, {"11", "Device failed"}, {"12", "Device cannot find enough free resources to use"}, {"13", "Windows cannot verify the device\'s resources"}, {"14", "Device cannot work properly until the computer is restarted"}, {"15", "Device is not working properly due to a possible re-enumeration problem"}, {"16", "Windows cannot identify all of the resources that the device uses"}, {"17", "Device is requesting an unknown resource type"}, {"18", "Device drivers must be reinstalled"}, {"19", "Failure using the VxD loader"}, {"20", "Registry might be corrupted"}, {"21", "System failure If changing the device driver is ineffective, see the hardware documentation Windows is removing the device"}, {"22", "Device is disabled"}, {"23", "System failure If changing the device driver is ineffective, see the hardware documentation"}, {"24", "Device is not present, not working properly, or does not have all of its drivers installed"}, {"25", "Windows is still setting up the device"}, {"26", "Windows is still setting up the device"}, {"27", "Device does not have valid log configuration"}, {"28", "Device drivers are not installed"}, {"29", "Device is disabled; the device firmware did not provide the required resources"}, {"30", "Device is using an IRQ resource that another device is using"}, {"31", "Device is not working properly; Windows cannot load the required device drivers"}, {"37", "Windows cannot initialize the device driver for this hardware"}, {"39", "Windows cannot load the device driver for this hardware. The driver may be corrupted or missing."}, {"42", "A driver has reported a device failure."}
        };
        /// <summary>
        /// A null or empty code is treated as 0, the working state. A code not in the table comes
        /// back as text, so "45" gives "(45) - Unknown".
        /// </summary>
        internal string GetConfigErrorCode(string value) {
            if (!string.IsNullOrEmpty(value)) {
                if (_configErrorCodes.ContainsKey(value)) {
                    return _configErrorCodes[value];
                }
                return "(" + value + ") - Unknown";
            }
            //Working
            return _configErrorCodes["0"];
        }
        /// <summary>
        /// Retrieves the set of results based on a query that contains more than one result, returns true if the result set is contained
        /// in the array of results
        /// </summary>
        /// <param name="resultName"></param>
        /// <param name="resultDictionary"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal bool GetNamedResult(string resultName, out Dictionary<string, string> resultDictionary) {
            // Rows match on the index property, ignoring case. Rows without that property are
            // skipped, and a null value compares as empty.
            foreach (Dictionary<string, string> d in _arrayOfResults) {
                if (d.ContainsKey(_indexPropertyName)) {
                    if ((d[_indexPropertyName] ?? "").ToUpperInvariant() == resultName.ToUpperInvariant()) {
                        // The caller gets a copy, so edits to it do not change the stored row.
                        resultDictionary = new Dictionary<string, string>(d);
                        return true;
                    }
                }
            }
            // Set to null on a miss so the out parameter is always assigned.
            resultDictionary = null;
            return false;
        }
        /// <summary>
        /// Indicates whether or not a specific named result is contained in the array of results
        /// </summary>
        /// <param name="resultName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal bool NamedResultExists(string resultName) {
            // Uses the same case-insensitive match as GetNamedResult, but copies nothing.
            foreach (Dictionary<string, string> d in _arrayOfResults) {
                if (d.ContainsKey(_indexPropertyName)) {
                    if ((d[_indexPropertyName] ?? "").ToUpperInvariant() == resultName.ToUpperInvariant()) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Stores the particular property in the result collection that identifies the result set, returns a string
        /// representing the name from the results list.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal string IndexProperty {
            get { return _indexPropertyName; }
            set { _indexPropertyName = value; }
        }
        /// <summary>
        /// Called after a result is completed parsing to add it to the arraylist of collections
        /// </summary>
        /// <remarks></remarks>
        internal void AddEntryToResultsArray() {
            // Call this after filling Results for one row. A fresh dictionary replaces _result so
            // that the committed row is not changed by the next row's values.
            _arrayOfResults.Add(_result);
            _result = new Dictionary<string, string>();
        }

        /// <summary>
        /// Retrieves the entire collection of results stored into the customquery
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal ArrayList ArrayOfResults {
            // This returns the live list, not a copy.
            get { return _arrayOfResults; }
        }
        //Retrieves the WMI wmiName associated with a particular property
        internal string WMIName(string Property) {
            // Throws KeyNotFoundException when Property is not a registered display name.
            return _propertyNames[Property].ToString();
        }

        /// <summary>
        /// Returns the WMI Query Syntax (for Windows Version)
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal string QuerySyntax {
            get { return _querySyntax; }
            set { _querySyntax = value; }
        }

        /// <summary>
        /// Returns the array of all wmi names in the wminame directory
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal string[] WMINames {
            // Values and keys come out in the dictionary's own order.
            get { return _propertyNames.Values.ToArray(); }
        }

        /// <summary>
        /// Returns an array of all properties for the Properties dictionary
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal string[] PropertyNames {
            get { return _propertyNames.Keys.ToArray(); }
        }

        //We need to use this to store the User-Friendly name and the WMI name because you can't set additional properties (we could have added "WMIName", etc)
        //...similar to the property - value dictionary reason in computerobject
        internal void AddPropertyName(string name, string wmiValue) {
            // The first mapping for a display name wins, and later calls with the same name are
            // ignored.
            if (!_propertyNames.ContainsKey(name)) {
                _propertyNames.Add(name, wmiValue);
            }
        }

        /// <summary>
        /// Retrieves the values of the dictionary into an array
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal string[] Values {
            get {
                // These are the values of the row still being filled, not the committed rows.
                string[] myVals = new string[_result.Values.Count];
                _result.Values.CopyTo(myVals, 0);
                return myVals;
            }
        }
        /// <summary>
        /// Returns the dictionary object holding all results
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal Dictionary<string, string> Results {
            // Replacing this swaps the row in progress. Rows already added to ArrayOfResults are
            // unaffected.
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// Getter and setter function used to indicate the base registry hive that the registry expert object
        /// is querying
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        internal RegistryHive RegistryBase {
            get { return _registryBase; }
            set { _registryBase = value; }
        }
    }
}
