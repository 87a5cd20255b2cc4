/*
 * A registry expert query for the terminal server control key, set up the same way as the
 * file-system one.
 */
namespace SysCompare
{
    using System;

    [Serializable]
    internal class ExpertTerminalServer : WMIQuery
    {
        internal ExpertTerminalServer()
        {
            base._queryName = "Terminal Server";
            base._querySyntax = "system\\currentcontrolset\\control\\terminal server";
            base._isRegistryExpert = true;
        }
    }
}
