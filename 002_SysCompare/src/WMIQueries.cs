/*
 * Defines WMI query descriptions as subclasses of WMIQuery, each constructor filling inherited
 * fields: a display name, WQL text, the key used to index results, and a dictionary from display
 * labels to WMI property names. The dictionary keys are the labels and its values the property
 * names, so the index name must be a key, not a value. One class also converts debug type codes to
 * text.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.IO;
using System.Windows.Forms;
using System.DirectoryServices;

namespace SysCompare
{
    [Serializable]
    class WMIStartupApplications: WMIQuery
    {
        /// <summary>
        /// Win32_StartupCommand lists commands run at logon; the query selects only the four
        /// properties mapped below.
        /// </summary>
        internal WMIStartupApplications()
        {
            _queryName = "Startup Applications";
            _indexPropertyName = "Name";
            _querySyntax = @"select Command, Description, Location, Name from Win32_StartupCommand";

            _propertyNames = new Dictionary<string, string>()
            {   {"Name","Name"},
                {"Description","Description"},
                {"Command","Command"},
                {"Location","Location"}
            };
        }
    }

    [Serializable]
    class WMIProcessors : WMIQuery
    {
        internal WMIProcessors()
        {
            _queryName = "Processors";
            // The "Device Id" display key maps to the WMI property "DeviceID"; the index must use
            // the display key.
            _indexPropertyName = "Device Id";
            // The select returns every Win32_Processor property, while the dictionary below names
            // thirteen of them.
            _querySyntax = @"select * from Win32_Processor";

            _propertyNames = new Dictionary<string, string>()
            {   {"Device Id","DeviceID"},
                {"Description","Description"},
                {"Manufacturer","Manufacturer"},
                {"Name","Name"},
                {"Max Clock Speed","MaxClockSpeed"},
                {"Current Clock Speed","CurrentclockSpeed"},
                {"Number Of Cores","Numberofcores"},
                {"Number Of Logical Processors","Numberoflogicalprocessors"},
                {"Current Voltage","CurrentVoltage"},
                {"Data Width","DataWidth"},
                {"L2 Cache Size","L2CacheSize"},
                {"Revision","Revision"},
                {"Configuration Manager Error Code","ConfigManagerErrorCode"}
            };
        }
    }

    [Serializable]
    class WMIGroupPolicies : WMIQuery
    {
        internal WMIGroupPolicies()
        {
            _queryName = "Group Policy Objects";
            _indexPropertyName = "Name";
            _propertyNames = new Dictionary<string, string>()
            {   {"Name","Name"},
                {"Guid","Guid"},
                {"GPO Link Location","GPOLocation"}
            };
        }
    }

    [Serializable]
    class WMIDebug : WMIQuery
    {
        /// <summary>
        /// Maps the DebugInfoType codes 0 to 3, held as strings, to readable names for the "Debug
        /// Type" label.
        /// </summary>
        private Dictionary<string, string> _debugTypes = new Dictionary<string, string>()
        {
            {"0","None"},
            {"1","Complete Memory Dump"},
            {"2","Kernel Memory Dump"},
            {"3","Small Memory Dump"}
        };
        internal WMIDebug()
        {
            _queryName = "Windows Debugging";
            _querySyntax = "select * from Win32_OSRecoveryConfiguration";

            _propertyNames = new Dictionary<string, string>()
            {   {"Auto Reboot On Failure","AutoReboot"},
                {"Debug Type","DebugInfoType"},
                {"Full Memory Dump File Path","ExpandedDebugFilePath"},
                {"Mini Dump File Path","ExpandedMiniDumpDirectory"},
                {"Overwrite Debug File","OverwriteExistingDebugFile"},
                {"Send Administrative Alert","SendAdminAlert"},
                {"Write Event To System Log","WriteToSystemLog"}
            };
        }
        /// <summary>
        /// Looks the code up by exact string: "3" gives "Small Memory Dump", while "4", "" or " 3"
        /// give "Unknown"; a null value makes ContainsKey throw ArgumentNullException.
        /// </summary>
        internal string GetDebugType(string value)
        {
            if (_debugTypes.ContainsKey(value)) { return _debugTypes[value]; }
            return "Unknown";
        }
    }

    [Serializable]
    class WMIRegisteredDLLs : WMIQuery
    {
        internal WMIRegisteredDLLs()
        {
            _queryName = "Registered DLLs";
            _indexPropertyName = "Full File Path";
            // The where clause drops COM class settings that have no InprocServer32 value.
            _querySyntax = "select InprocServer32, ThreadingModel, Caption from Win32_ClassicCOMClassSetting where InprocServer32 <> null";
            // Every value is empty, so none of these labels names a WMI property directly, and the
            // three selected properties are not matched by name here.
            _propertyNames = new Dictionary<string, string>()
            {   {"Full File Path",""},
                {"Description",""},
                {"Version",""},
                {"File Name",""},
                {"File Modified Date",""},
                {"Size",""},
                {"Manufacturer",""},
                {"Threading Model",""}
            };
        }
    }
}
