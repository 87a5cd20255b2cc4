using System;
using System.Collections.Generic;

namespace SysCompare {
    /// <summary>
    /// Object provides information on the Computer's Pagefiles
    /// </summary>
    /// <remarks></remarks>
    [Serializable()]
    internal class WMIPageFiles : WMIQuery {
        /// <summary>
        /// Sets up DisplayName to Property and Property to WMIName dictionaries
        /// </summary>
        /// <remarks></remarks>
        internal WMIPageFiles() {
            // Page-file rows are identified by Name. Name must stay in the select list so that
            // GetNamedResult and NamedResultExists can match rows.
            _queryName = "Page Files";
            _indexPropertyName = "Name";
            _querySyntax = "select Name, InitialSize, MaximumSize, Encrypted from Win32_PageFile";

            // Each WMI name here must match a column in the select above. The display names become
            // the UI labels.
            _propertyNames = new Dictionary<string, string>() {
{
"Name",
"Name"
},
{
"Initial Size",
"InitialSize"
},
{
"Maximum Size",
"MaximumSize"
},
{
"Encrypted",
"Encrypted"
}
};
        }
    }
}
