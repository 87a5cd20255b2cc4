/*
 * Configures a WMIQuery whose query text is a registry key path under the Lanman Workstation
 * service, flagged as a registry query.
 */
using System;

namespace SysCompare
{
    [Serializable]
    internal class ExpertLanmanWorkstation : WMIQuery
    {
        internal ExpertLanmanWorkstation()
            : base() 
        {
            _queryName = "Lanman Workstation";
            _querySyntax = @"system\currentcontrolset\services\lanmanworkstation\parameters";
            this._isRegistryExpert = true;
        }
    }
}
