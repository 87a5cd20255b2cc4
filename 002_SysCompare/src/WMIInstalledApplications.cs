/*
 * Sets up the Installed Applications category for the WMIQuery base by naming it, choosing its
 * index column and mapping each shown column label to the value name read for it.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// Installed Applications category: the Uninstall entries of the remote registry (native and
    /// WOW64), one row per application name.
    /// </summary>
    [Serializable]
    internal class WMIInstalledApplications : WMIQuery
    {
        internal WMIInstalledApplications()
            : base()
        {
            this._queryName = "Installed Applications";
            // The index names the label key "Name", not its source value name DisplayName.
            this._indexPropertyName = "Name";
            // Keys are shown labels and values are source names; for example, the "Version" column
            // comes from DisplayVersion.
            this._propertyNames = new Dictionary<string, string> { { "Name", "DisplayName" },
                                                                    { "Publisher", "Publisher" },
                                                                    { "Version", "DisplayVersion" },
                                                                    { "Install Location", "InstallLocation" },
                                                                    { "Help Link", "HelpLink" },
                                                                    { "URL Info About", "URLInfoAbout" }};
        }
    }
}
