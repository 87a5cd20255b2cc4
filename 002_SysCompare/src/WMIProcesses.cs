/*
 * Defines the Processes query, indexed by Name. The property map labels only Name, Executable Path
 * and Priority, mapping Executable Path to ExecutablePath.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    class WMIProcesses : WMIQuery
    {
        internal WMIProcesses()
        {
            this._queryName = "Processes";
            this._indexPropertyName = "Name";
            this._querySyntax = "select Name, Priority, ProcessID, ExecutablePath from Win32_Process";
            this._propertyNames = new Dictionary<string, string>() { { "Name", "Name" }, { "Executable Path", "ExecutablePath" }, { "Priority", "Priority" } };
        }
    }
}
