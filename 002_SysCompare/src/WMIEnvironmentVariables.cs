/*
 * Defines the Environment Variables query over system-wide variables only, indexed by Name, with
 * each display label mapped to the WMI property it reads, such as Value to VariableValue.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    class WMIEnvironmentVariables : WMIQuery
    {
        internal WMIEnvironmentVariables()
        {
            this._queryName = "Environment Variables";
            this._indexPropertyName = "Name";
            this._querySyntax = "select Name, VariableValue from Win32_Environment where SystemVariable = True";
            this._propertyNames = new Dictionary<string, string>() { { "Name", "Name" }, { "Value", "VariableValue" } };
        }
    }
}
