/*
 * Lists installed server features from Win32_ServerFeature and builds readable names that chain a
 * feature's ancestors, found by matching ID against ParentID across the stored results and joined
 * with " :: ". The parent lookups read the ID, ParentID and OriginalName keys of each result.
 * SortEntries rebuilds the results holding only Name, so name building must run before sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SysCompare
{
    [Serializable]

    internal class WMIServerFeatures: WMIQuery
    {
        internal WMIServerFeatures()
            : base()
        {
            this._queryName = "Server Features";
            this._indexPropertyName = "Name";
            this._querySyntax = "select * from Win32_ServerFeature";
            this._propertyNames = new Dictionary<string, string> {
                                                                    { "Name", "Name" }
                                                                   };

        }

        //We need to find locate all the parents of this server feature
        //a param that contains all the servers and return the server starting from ourself
        protected bool TheresParentInfo(string ID, out string ParentsAncestorID, out string ParentsDescription)
        {
            // IDs are matched case-insensitively. Returns true only when the match has a ParentID
            // other than "0"; the outs stay null when no entry matches.
            ParentsAncestorID = null;
            ParentsDescription = null;
            foreach (Dictionary<string, string> aResult in _arrayOfResults) //WMI object
            {
                // The ?? guards only a null value; a result lacking the ID key makes the
                // Dictionary indexer throw KeyNotFoundException.
                if ( (aResult["ID"] ?? "").ToUpperInvariant() == ID.ToUpperInvariant())
                {
                    ParentsDescription = aResult["OriginalName"];
                    if ((aResult["ParentID"] ?? "").ToUpperInvariant() != "0" ) 
                    {
                        ParentsAncestorID = aResult["ParentID"];
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        internal void SortEntries()
        {         
            // Keeps only each Name, sorted with the default comparer; duplicates stay and every
            // other key is dropped.
            ArrayList newList = new ArrayList();
            foreach (Dictionary<string, string> aResult in _arrayOfResults) //WMI object
            {
                newList.Add(aResult["Name"]);
            }
            newList.Sort();

            _arrayOfResults.Clear();
            foreach (String newResult in newList)
            {
                _arrayOfResults.Add(new Dictionary<string, string> { { "Name", newResult } });
            }

        }

        /// <summary>
        /// Prefixes description with the OriginalName of the parentID entry, then with its
        /// ancestors' names. Example: description "FTP" and a parent whose OriginalName is "Web
        /// Server" and whose ParentID is "0" gives "Web Server :: FTP".
        /// </summary>
        internal string AppendParentName(string parentID, string description)
        {
            string aPassOnParentID;
            string aPassOnDescription;
            foreach (Dictionary<string, string> aResult in _arrayOfResults) //WMI object
            {
                if ((aResult["ID"] ?? "").ToUpperInvariant() == parentID.ToUpperInvariant())
                {
                    if (aResult["OriginalName"] != null)
                    {
                        description = aResult["OriginalName"] + " :: " + description;
                    }
                    // A null or "0" ParentID marks a top-level entry, so the walk stops here.
                    if (  (aResult["ParentID"] == null) || (aResult["ParentID"] == "0") )
                    {
                        break;
                    }
                    else
                    {
                        string anID = aResult["ParentID"];
                        // Each true result supplies the next ancestor's name and ID; the loop ends
                        // once TheresParentInfo finds no entry or a top-level one.
                        while (TheresParentInfo(anID, out aPassOnParentID, out aPassOnDescription))
                        {
                            description = aPassOnDescription + " :: " + description;
                            anID = aPassOnParentID;
                        }
                        break;
                    }
                }
            }
            return description;
        }

    }
}
