/*
 * A registry expert query for the file-system control key, with its name, key path and expert flag
 * set through the base fields.
 */
namespace SysCompare
{
    using System;

    [Serializable]
    internal class ExpertFileSystem : WMIQuery
    {
        internal ExpertFileSystem()
        {
            base._queryName = "File System";
            base._querySyntax = "system\\currentcontrolset\\control\\filesystem";
            base._isRegistryExpert = true;
        }
    }
}
