/*
 * Configures a WMIQuery over Win32_Service, reading seven columns that the label map shows under
 * readable names.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    internal class WMIServices: WMIQuery
    {
        internal WMIServices()
            : base()
        {
            this._queryName = "Services";
            // Names the label key "Display Name", not the WMI column DisplayName it maps to.
            this._indexPropertyName = "Display Name";
            this._querySyntax = "select Description, Name, DisplayName, PathName, StartMode, StartName, State from Win32_Service";
            this._propertyNames = new Dictionary<string, string> { { "Display Name", "DisplayName" }, { "Name", "Name" }, { "Description", "Description" },
                                                                    { "State", "State" }, { "Start Mode", "StartMode" }, { "Start Name", "StartName" }, { "Path Name", "PathName" }
                                                                  };
        }
    }
}
