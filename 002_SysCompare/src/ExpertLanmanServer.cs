/*
 * Defines a WMIQuery subclass whose query text is a registry path under the LanmanServer service
 * parameters, flagged as a registry query.
 */
using System;
using Microsoft.Win32;
using System.Security;

namespace SysCompare
{
    [Serializable]
    class ExpertLanmanServer : WMIQuery
    {
        internal ExpertLanmanServer()
        {
            _queryName = "Lanman Server";
            _querySyntax = @"system\currentcontrolset\services\lanmanserver\parameters";
            _isRegistryExpert = true;
        }
    }
}
