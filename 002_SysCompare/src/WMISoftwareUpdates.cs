using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// Software Updates category: application patches read from the remote registry (Windows
    /// Installer data of the local system account), one row per update ID.
    /// </summary>
    [Serializable]
    internal class WMISoftwareUpdates : WMIQuery
    {
        internal WMISoftwareUpdates()
            : base()
        {
            this._queryName = "Software Updates";
            this._indexPropertyName = "Update ID";
            this._propertyNames = new Dictionary<string, string> { { "Update ID", "UpdateID" },
                                                                    { "Description", "DisplayName" },
                                                                    { "Details", "MoreInfoURL" },
                                                                    { "Product", "Product" }};
        }
    }
}
