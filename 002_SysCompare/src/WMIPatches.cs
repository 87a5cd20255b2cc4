/*
 * Defines the System Patches query over installed hotfixes, indexed by the HotFix Number label.
 * The filter drops rows whose HotFixID is exactly 'File 1', and the Details label shows Caption.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    class WMIPatches : WMIQuery
    {
        internal WMIPatches()
        {
            this._queryName = "System Patches";
            this._indexPropertyName = "HotFix Number";
            this._querySyntax = "select Description, Caption, HotFixID from Win32_QuickFixEngineering where HotFixID <> 'File 1'";
            this._propertyNames = new Dictionary<string, string>() { { "HotFix Number", "HotFixID" }, { "Description", "Description" }, { "Details", "Caption" } };
        }
    }
}
