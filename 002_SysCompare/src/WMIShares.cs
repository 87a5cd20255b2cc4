/*
 * Defines the Shares query, indexed by Name. The map shows Caption under the Description label and
 * gives the AllowMaximum flag and the MaximumAllowed count readable names for concurrent user
 * limits.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    class WMIShares : WMIQuery
    {
        internal WMIShares()
        {
            this._queryName = "Shares";
            this._indexPropertyName = "Name";
            this._querySyntax = "select Caption, AllowMaximum, MaximumAllowed, Name, Path from Win32_Share";
            this._propertyNames = new Dictionary<string, string>() { { "Name", "Name" }, { "Description", "Caption" }, { "Path", "Path" }, { "Unlimited Concurrent User Access", "AllowMaximum" }, { "Maximum Number Of Users Allowed", "MaximumAllowed" } };
        }
    }
}
