/*
 * Sets up a WMIQuery that lists printer drivers from Win32_PrinterDriver, keyed by Name, with a
 * display label for each selected field.
 */
namespace SysCompare
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    internal class WMIPrintDrivers : WMIQuery
    {
        internal WMIPrintDrivers()
        {
            base._queryName = "Printers";
            // Name is the index property, so each driver row is identified by its Name value.
            base._indexPropertyName = "Name";
            base._querySyntax = "select Name, DriverPath, SupportedPlatform, Version, MonitorName FROM Win32_PrinterDriver";
            this._propertyNames = new Dictionary<string, string>();
            // The labels match the five selected fields one for one and follow the order of the
            // select list.
            this._propertyNames.Add("Name", "Name");
            this._propertyNames.Add("Driver Path", "DriverPath");
            this._propertyNames.Add("Supported Platform", "SupportedPlatform");
            this._propertyNames.Add("Version", "Version");
            this._propertyNames.Add("Monitor Name", "MonitorName");
        }
    }
}
