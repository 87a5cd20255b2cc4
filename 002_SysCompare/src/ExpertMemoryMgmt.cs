/*
 * Defines a registry-based query named Memory Management, whose syntax is a registry key path
 * rather than a WMI select statement.
 */
using System;

namespace SysCompare
{
    [Serializable]
    class ExpertMemoryMgmt : WMIQuery
    {
        internal ExpertMemoryMgmt()
        {
            this._queryName = "Memory Management";
            this._querySyntax = "system\\currentcontrolset\\control\\session manager\\memory management";
            this._isRegistryExpert = true;
        }
    }
}
