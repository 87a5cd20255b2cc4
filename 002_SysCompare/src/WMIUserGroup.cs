using System;
using System.Collections.Generic;

namespace SysCompare
{
    /// <summary>
    /// The members of one local group, one row per member; filled from win32_groupuser while the
    /// local groups are scanned.
    /// </summary>
    [Serializable]
    internal class WMIUserGroup : WMIQuery
    {
        internal WMIUserGroup()
            : base()
        {
            this._queryName = "Local User Group Members";
            this._indexPropertyName = "Member";
            this._propertyNames = new Dictionary<string, string> { { "Member", "PartComponent" } };
        }
    }
}
