/*
 * Queries local groups through WMI and keeps, per group name, a WMIUserGroup of members that
 * callers store and look up.
 */
using System;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]
    internal class WMILocalGroups: WMIQuery
    {
        protected Dictionary<string, WMIUserGroup> _groupMembers = new Dictionary<string, WMIUserGroup>();

        internal WMILocalGroups()
            : base()
        {
            _queryName = "Local User Groups";
            _indexPropertyName = "Name";
            _querySyntax = "select * from Win32_group where localaccount = true";
            _propertyNames = new Dictionary<string, string> { { "Name", "Name" }, { "Description", "Description" }, { "Administrators Group", "AdministratorsGroup" } };
        }

        /// <summary>
        /// Returns null for a null or empty name, or for a group with no stored members.
        /// </summary>
        internal WMIUserGroup GetGroupMembers(string groupName)
        {
            if (!String.IsNullOrEmpty(groupName) && this._groupMembers.ContainsKey(groupName))
            {
                return this._groupMembers[groupName];
            }
            return null;
        }

        /// <summary>
        /// Keys by the Name in the current _result, so call it while _result holds that group's
        /// row; an existing entry for the name is replaced.
        /// </summary>
        internal void AddGroupMembers(WMIUserGroup groupCollection)
        {
            if (_groupMembers.ContainsKey(_result["Name"] ))
            {
                _groupMembers.Remove(_result["Name"]);
            }
            _groupMembers.Add(_result["Name"], groupCollection);
        }

    }
}
