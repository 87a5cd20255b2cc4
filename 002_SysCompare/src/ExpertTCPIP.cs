/*
 * Sets up a WMIQuery named TCP-IP whose query text is the TCP/IP service parameters registry path,
 * flagged as a registry lookup.
 */
namespace SysCompare
{
    using System;

    [Serializable]
    internal class ExpertTCPIP : WMIQuery
    {
        internal ExpertTCPIP()
        {
            base._queryName = "TCP-IP";
            base._querySyntax = "system\\currentcontrolset\\services\\tcpip\\parameters";
            base._isRegistryExpert = true;
        }
    }
}
