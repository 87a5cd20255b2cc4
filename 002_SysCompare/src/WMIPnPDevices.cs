/*
 * Defines the Plug-n-Play Devices query, indexed by Name, which reads each device's status,
 * service, manufacturer and configuration manager error code. Every selected property has a label
 * in the map, most of them under their own name.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    class WMIPnPDevices : WMIQuery
    {
        internal WMIPnPDevices()
        {
            this._queryName = "Plug-n-Play Devices";
            this._indexPropertyName = "Name";
            this._querySyntax = "select Name, Status, Service, Manufacturer, ConfigManagerErrorCode from Win32_PNPEntity";
            this._propertyNames = new Dictionary<string, string>() { { "Name", "Name" }, { "Service", "Service" }, { "Status", "Status" }, { "Manufacturer", "Manufacturer" }, { "Configuration Manager Error Code", "ConfigManagerErrorCode" } };
        }
    }
}
