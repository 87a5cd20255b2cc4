/*
 * Configures a WMIQuery over Win32_DiskDrive that skips drives reporting zero size, keys rows by
 * Model and shows six labelled properties.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    internal class WMIDiskDrives: WMIQuery
    {
        internal WMIDiskDrives ()
            : base() 
        {
            this._queryName = "Disk Drives";
            // Assigned through the type name, so this is a static field shared by every instance
            // rather than a per-object value.
            WMIDiskDrives._iconIndex = 4;
            this._indexPropertyName = "Model";
            this._querySyntax = "select * from Win32_DiskDrive where Size > 0";
            // Keys are display labels; values are the WMI property names read for them.
            this._propertyNames = new Dictionary<string, string> { { "Description", "Description" }, 
                                                                    { "Model", "Model"}, 
                                                                    { "Manufacturer", "Manufacturer" }, 
                                                                    { "Interface Type", "InterfaceType" }, 
                                                                    { "Paritions", "Partitions" }, 
                                                                    { "Size", "Size" }};
        }
    }
}
