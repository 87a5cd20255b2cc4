/*
 * Describes the Problem Devices category as a WMIQuery over Win32_PNPEntity, keyed by each
 * device's Name. The dictionary maps display labels to WMI property names, and only the error code
 * label differs from its property.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    internal class WMIProblemDevices : WMIQuery
    {
        internal WMIProblemDevices()
        {
            _queryName = "Problem Devices";
            _indexPropertyName = "Name";
            _querySyntax = "select Name, Status, Service, Manufacturer, ConfigManagerErrorCode from Win32_PNPEntity";
            _propertyNames = new Dictionary<string, string>() {
                {"Name", "Name"}, {"Service", "Service"},
                {"Status", "Status"}, { "Manufacturer", "Manufacturer" },
                {"Configuration Manager Error Code", "ConfigManagerErrorCode"}
            };
        }
    }
}
