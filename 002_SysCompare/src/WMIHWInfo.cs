/*
 * Sets up a WMIQuery for system information. Its query text selects BIOS fields from Win32_BIOS,
 * and a map links each display label to a WMI property name. Two lookup tables turn the numeric
 * BIOS and power-on password status codes into readable labels for the getters below.
 */
namespace SysCompare
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    internal class WMIHWInfo : WMIQuery
    {
        /// <summary>
        /// Keys are the codes as strings "0" to "3"; looking up any other code throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _adminPasswordStatusTypes = new Dictionary<string, string>
        {
            { "0", "Disabled" },
            { "1", "Enabled" },
            { "2", "Not Implemented" },
            { "3", "Unknown" }
        };
        /// <summary>
        /// Same codes and labels as the admin table, held in a separate dictionary.
        /// </summary>
        private Dictionary<string, string> _powerOnPasswordStatusTypes = new Dictionary<string, string>
        {
            { "0", "Disabled" },
            { "1", "Enabled" },
            { "2", "Not Implemented" },
            { "3", "Unknown" }
        };

        internal WMIHWInfo()
        {
            base._queryName = "System Information";
            base._querySyntax = "select Manufacturer, Name, SMBIOSMajorVersion, SMBIOSMinorVersion, ReleaseDate from Win32_BIOS";
            this._propertyNames = new Dictionary<string, string>();
            this._propertyNames.Add("Bios Manufacturer", "Manufacturer");
            this._propertyNames.Add("SMBIOS Bios Version", "Name");
            // The empty property name names no WMI field for this label.
            this._propertyNames.Add("SMBIOS Version", "");
            this._propertyNames.Add("Release Date", "ReleaseDate");
            this._propertyNames.Add("Bios Password Status", "AdminPasswordStatus");
            this._propertyNames.Add("Power On Password Status", "PowerOnPasswordStatus");
            // Both "Bios Manufacturer" and this label point to Manufacturer. The keys still
            // differ, and Add would throw if a label were repeated.
            this._propertyNames.Add("Hardware Manufacturer", "Manufacturer");
            this._propertyNames.Add("Hardware Model", "Model");
            this._propertyNames.Add("Total Physical Memory", "TotalPhysicalMemory");
            this._propertyNames.Add("Hardware System Type", "SystemType");
            // These Windows Experience Index labels map to score property names, each added under
            // a distinct label.
            this._propertyNames.Add("Windows Experience Index", "WinSPRLevel");
            this._propertyNames.Add("Windows Experience Index Processor", "CPUScore");
            this._propertyNames.Add("Windows Experience Index Memory", "MemoryScore");
            this._propertyNames.Add("Windows Experience Index Graphics", "GraphicsScore");
            this._propertyNames.Add("Windows Experience Index Gaming Graphics", "D3DScore");
            this._propertyNames.Add("Windows Experience Index Primary Hard Disk", "DiskScore");
        }

        /// <summary>
        /// Returns null for null or empty input; otherwise it looks up the code, so "1" gives
        /// "Enabled" and "4" throws KeyNotFoundException.
        /// </summary>
        internal string GetAdminPasswordStatus(string value)
        {
            return ((!string.IsNullOrEmpty(value) ? this._adminPasswordStatusTypes[value] : null));
        }

        internal string GetPowerOnPasswordStatus(string value)
        {
            // Follows the same rules as the admin getter but reads the power-on table, so "0"
            // gives "Disabled".
            return ((!string.IsNullOrEmpty(value) ? this._powerOnPasswordStatusTypes[value] : null));
        }
    }
}
