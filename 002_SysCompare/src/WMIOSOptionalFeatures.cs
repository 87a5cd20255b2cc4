/*
 * Describes the OS Optional Features category: one row per Win32_OptionalFeature, indexed by Name.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// OS Optional Features category: Win32_OptionalFeature rows (Windows 7 / 2008 R2 or later).
    /// </summary>
    [Serializable]
    internal class WMIOSOptionalFeatures : WMIQuery
    {
        internal WMIOSOptionalFeatures()
            : base()
        {
            this._queryName = "OS Optional Features";
            this._indexPropertyName = "Name";
            // Selects only the three columns the map reads; the Description label shows Caption.
            this._querySyntax = "select Caption, Name, InstallState from Win32_OptionalFeature";
            this._propertyNames = new Dictionary<string, string> { { "Name", "Name" },
                                                                    { "Description", "Caption" },
                                                                    { "Install State", "InstallState" }};
        }
    }
}
