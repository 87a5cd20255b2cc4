using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// Drivers category: Win32_SystemDriver rows. File Size, Manufacturer, Version and Creation
    /// Date come from the driver's file (CIM_DataFile) and are set after the generic fill.
    /// </summary>
    [Serializable]
    internal class WMISystemDrivers : WMIQuery
    {
        internal WMISystemDrivers()
            : base()
        {
            this._queryName = "Drivers";
            this._indexPropertyName = "Name";
            this._querySyntax = "select Caption, Name, PathName, ServiceType, StartMode, State from Win32_SystemDriver";
            this._propertyNames = new Dictionary<string, string> { { "Name", "Name" },
                                                                    { "Description", "Caption" },
                                                                    { "Path Name", "PathName" },
                                                                    { "Service Type", "ServiceType" },
                                                                    { "Start Mode", "StartMode" },
                                                                    { "State", "State" },
                                                                    { "File Size", "FileSize" },
                                                                    { "Manufacturer", "Manufacturer" },
                                                                    { "Version", "Version" },
                                                                    { "Creation Date", "CreationDate" }};
        }
    }
}
