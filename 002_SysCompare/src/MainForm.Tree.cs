/*
 * Builds and maintains the navigation tree for scanned computers and comparison results.
 * AddNodeToTree attaches one node per scan under the folder chosen by a NavFolders value. Below it
 * sit Hardware and Software grouping folders, then the custom query, Registry Experts and Registry
 * Comparisons folders. Every node's Tag carries the data object it displays, except that grouping
 * folders hold NavFolders.Category and edition-restricted nodes hold the _edition value.
 * AddCustomRegistryKey fills registry comparisons recursively. AddDifferencesToTree and
 * ClearDifferences add and remove comparison results through the shared LeafNode folder array and
 * the NavigationTree control.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.Collections;

namespace SysCompare
{
    /// <summary>
    /// This is the main form within the SysCompare application.
    /// It manages the GUI content and functionality
    /// </summary>
    partial class MainForm : Form
    {
        /// <summary>
        /// Convenience method to add a node to the navigation tree
        /// </summary>
        /// <param name="computer"></param>
        /// <param name="typeOfNode"></param>
        void AddNodeToTree(ComputerScan computer, NavFolders typeOfNode)
        {
            // Image-list indexes for the computer node, used as both its normal and its selected
            // image.
            const int CONST_NODEFORMAT_GENERIC = 9;
            const int CONST_NODEFORMAT_WORKSTATION = 41;
            const int CONST_NODEFORMAT_LAPTOP = 43;

            int compNodeFormatCode = CONST_NODEFORMAT_GENERIC;
            // DomainRole is null-checked before the case-sensitive Contains. A role such as
            // "Standalone Workstation" selects 41.
            if (computer.OSInfo.DomainRole != null && computer.OSInfo.DomainRole.Contains("Workstation"))
            {
                compNodeFormatCode = CONST_NODEFORMAT_WORKSTATION;
            }
            // Tested after the workstation check, so a laptop always gets 43 even when its domain
            // role also contains "Workstation".
            if (computer.IsLaptop)
            {
                compNodeFormatCode = CONST_NODEFORMAT_LAPTOP;
            }

            if (UserOptions.ShowScanTimes)
            {
                // With ShowScanTimes on, the label reads "<name> at <time>". Name is set below to
                // the bare machine name, so the node's collection key stays the same whichever
                // label is shown.
                Leaf = new TreeNode(computer.OSInfo.Results["Machine Name"] + " at " + computer.ScannedTime, compNodeFormatCode, compNodeFormatCode);
            }
            else
            {
                Leaf = new TreeNode(computer.OSInfo.Results["Machine Name"], compNodeFormatCode, compNodeFormatCode);
            }
            Leaf.ToolTipText = "Scanned at " + computer.ScannedTime;
            // A TreeNodeCollection uses Name as its key for Find and for the string indexer.
            Leaf.Name = computer.OSInfo.Results["Machine Name"];
            Leaf.Tag = computer;
            // Leaf is a form field, not a local, so after this call it still points at the most
            // recently added computer node. The containing folder is chosen by casting typeOfNode
            // to an index into LeafNode.
            LeafNode[(int)typeOfNode].Nodes.Add(Leaf);
            LeafNode[(int)typeOfNode].Expand();    // force folder to be expanded

            // Build navigation tree
            System.Collections.ArrayList disabledCats = UserOptions.DisabledCategories;
            TreeNode category = new TreeNode("Hardware", 28, 28);    // add a fake category folder
            // NavFolders.Category marks this node as a grouping folder rather than a node that
            // carries scan data.
            category.Tag = NavFolders.Category;
            Leaf.Nodes.Add(category);
            if (!disabledCats.Contains("Disk Drives"))
            {
                TreeNode childNode = new TreeNode("Disk Drives", 4, 4);
                childNode.Tag = computer.DiskDrives;
                category.Nodes.Add(childNode);
                // The folder node keeps the whole DiskDrives collection. Each child gets a fresh
                // WMIDiskDrives holding just one result row, so selecting a child shows a single
                // drive. A row without a "Model" key makes the Dictionary indexer throw
                // KeyNotFoundException.
                foreach (Dictionary<string, string> info in computer.DiskDrives.ArrayOfResults)
                {
                    TreeNode diskDriveNode = new TreeNode(info["Model"], 8, 8);
                    WMIDiskDrives driveDetail = new WMIDiskDrives();
                    driveDetail.Results = info;
                    diskDriveNode.Tag = driveDetail;
                    childNode.Nodes.Add(diskDriveNode);
                }
            }
            if (!disabledCats.Contains("Memory"))
            {
                TreeNode childNode = new TreeNode("Memory", 11, 11);
                childNode.Tag = computer.PhysicalMemory;
                category.Nodes.Add(childNode);
                foreach (Dictionary<string, string> info in computer.PhysicalMemory.ArrayOfResults)
                {
                    TreeNode memoryNode;
                    // Memory modules are labelled by slot. When "Slot Location" is null or empty,
                    // the row's "Name" is used instead. For example, a row with an empty slot and
                    // Name "Physical Memory 0" gets that name as its label.
                    if (!String.IsNullOrEmpty(info["Slot Location"]))
                    {
                        memoryNode = new TreeNode(info["Slot Location"], 11, 11);
                    }
                    else
                    {
                        memoryNode = new TreeNode(info["Name"], 11, 11);
                    }
                    WMIPhysicalMemory physicalMemory = new WMIPhysicalMemory();
                    physicalMemory.Results = info;
                    memoryNode.Tag = physicalMemory;
                    childNode.Nodes.Add(memoryNode);
                }
            }
            if (!disabledCats.Contains("Network Adapters"))
            {
                TreeNode childNode = new TreeNode("Network Adapters", 19, 19);
                childNode.Tag = computer.NetworkAdapters;
                category.Nodes.Add(childNode);
                foreach (Dictionary<string, string> info in computer.NetworkAdapters.ArrayOfResults)
                {
                    TreeNode nicNode = new TreeNode(info["Product Name"], 24, 24);
                    WMINetworkAdapters netAdapters = new WMINetworkAdapters();
                    netAdapters.Results = info;
                    nicNode.Tag = netAdapters;
                    childNode.Nodes.Add(nicNode);
                }
            }
            // Plug-n-Play Devices, Printers and Problem Devices get only the folder node. Their
            // rows are not split into child nodes.
            if (!disabledCats.Contains("Plug-n-Play Devices"))
            {
                TreeNode childNode = new TreeNode("Plug-n-Play Devices", 26, 26);
                childNode.Tag = computer.PnpDevices;
                category.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Printers"))
            {
                TreeNode childNode = new TreeNode("Printers", 6, 6);
                childNode.Tag = computer.PrintDrivers;
                category.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Problem Devices"))
            {
                TreeNode childNode = new TreeNode("Problem Devices", 14, 14);
                childNode.Tag = computer.ProblemDevices;
                category.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Processors"))
            {
                TreeNode childNode = new TreeNode("Processors", 25, 25);
                childNode.Tag = computer.Processors;
                category.Nodes.Add(childNode);
                foreach (Dictionary<string, string> info in computer.Processors.ArrayOfResults)
                {
                    // Processor children are labelled by their "Device Id" value and each wraps
                    // its own single result row.
                    TreeNode procNode = new TreeNode(info["Device Id"], 25, 25);
                    WMIProcessors procDetail = new WMIProcessors();
                    procDetail.Results = info;
                    procNode.Tag = procDetail;
                    childNode.Nodes.Add(procNode);
                }
            }
            if (!disabledCats.Contains("System Information"))
            {
                TreeNode childNode = new TreeNode("System Information", 20, 20);
                childNode.Tag = computer.HardwareInfo;
                category.Nodes.Add(childNode);
            }

            // Software Category
            TreeNode softwareCategory = new TreeNode("Software", 2, 2);  // add another fake category folder
            softwareCategory.Tag = NavFolders.Category;
            Leaf.Nodes.Add(softwareCategory);
            if (!disabledCats.Contains("Drivers"))
            {
                TreeNode childNode = new TreeNode("Drivers", 12, 12);
                childNode.Tag = computer.SystemDrivers;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Environment Variables"))
            {
                TreeNode childNode = new TreeNode("Environment Variables", 22, 22);
                childNode.Tag = computer.EnvironmentVariables;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Group Policy Objects"))
            {
                TreeNode childNode = new TreeNode("Group Policy Objects", 31, 31);
                // In any edition other than Pro, the node is still shown, but its Tag is the
                // edition value instead of the scan data.
                if (_edition == SoftwareEdition.Pro)
                {
                    childNode.Tag = computer.GroupPolicyObjects;
                }
                else
                {
                    childNode.Tag = _edition;    // provide reason for missing functions
                }
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Installed Applications"))
            {
                TreeNode childNode = new TreeNode("Installed Applications", 15, 15);
                if (_edition == SoftwareEdition.Pro)
                {
                    childNode.Tag = computer.InstalledApplications;
                }
                else
                {
                    childNode.Tag = _edition;    // provide reason for missing functions
                }
                softwareCategory.Nodes.Add(childNode);
            }

            // This category is the only Software category that is skipped when its data is null or
            // empty. The null test comes first, so ArrayOfResults is never read from a null
            // collection. The non-Pro edition tag applies only when the node is actually added.
            if (!disabledCats.Contains("Local User Groups"))
            {
                TreeNode childNode = new TreeNode("Local User Groups", 47, 47);
                if (_edition == SoftwareEdition.Pro)
                {
                    childNode.Tag = computer.LocalUserGroups;
                }
                else
                {
                    childNode.Tag = _edition;    // provide reason for missing functions
                }
                if (computer.LocalUserGroups != null && computer.LocalUserGroups.ArrayOfResults.Count > 0)
                {
                    softwareCategory.Nodes.Add(childNode);
                    foreach (Dictionary<string, string> group in computer.LocalUserGroups.ArrayOfResults)
                    {
                        TreeNode groupNode = new TreeNode(group["Name"], 47, 47);
                        // Each group child is tagged with the member list returned for that group
                        // name, not with the group's own result row.
                        groupNode.Tag = computer.LocalUserGroups.GetGroupMembers(group["Name"]);
                        childNode.Nodes.Add(groupNode);
                    }
                }
            }
            if (!disabledCats.Contains("Operating System"))
            {
                TreeNode childNode = new TreeNode("Operating System", 13, 13);
                childNode.Tag = computer.OSInfo;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("OS Optional Features"))
            {
                TreeNode childNode = new TreeNode("OS Optional Features", 44, 44);
                childNode.Tag = computer.OSOptionalFeatures;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Page Files"))
            {
                TreeNode childNode = new TreeNode("Page Files", 16, 16);
                childNode.Tag = computer.PageFiles;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Processes"))
            {
                TreeNode childNode = new TreeNode("Processes", 21, 21);
                childNode.Tag = computer.Processes;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Registered DLLs"))
            {
                TreeNode childNode = new TreeNode("Registered DLLs", 46, 46);
                if (_edition == SoftwareEdition.Pro)
                {
                    childNode.Tag = computer.RegisteredDLLs;
                }
                else
                {
                    childNode.Tag = _edition;    // provide reason for missing functions
                }
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Server Features"))
            {
                TreeNode childNode = new TreeNode("Server Features", 45, 45);
                childNode.Tag = computer.ServerFeatures;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Services"))
            {
                TreeNode childNode = new TreeNode("Services", 29, 29);
                childNode.Tag = computer.Services;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Shares"))
            {
                TreeNode childNode = new TreeNode("Shares", 5, 5);
                childNode.Tag = computer.Shares;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Software Updates"))
            {
                TreeNode childNode = new TreeNode("Software Updates", 23, 23);
                if (_edition == SoftwareEdition.Pro)
                {
                    childNode.Tag = computer.SoftwareUpdates;
                }
                else
                {
                    childNode.Tag = _edition;    // provide reason for missing functions
                }
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Startup Applications"))
            {
                TreeNode childNode = new TreeNode("Startup Applications", 7, 7);
                childNode.Tag = computer.StartupApps;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("System Patches"))
            {
                TreeNode childNode = new TreeNode("System Patches", 23, 23);
                if (_edition == SoftwareEdition.Pro)
                {
                    childNode.Tag = computer.Patches;
                }
                else
                {
                    childNode.Tag = _edition;    // provide reason for missing functions
                }
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Unsigned Drivers"))
            {
                TreeNode childNode = new TreeNode("Unsigned Drivers", 18, 18);
                childNode.Tag = computer.UnsignedDrivers;
                softwareCategory.Nodes.Add(childNode);
            }
            if (!disabledCats.Contains("Windows Debugging"))
            {
                TreeNode childNode = new TreeNode("Windows Debugging", 27, 27);
                childNode.Tag = computer.WinDebug;
                softwareCategory.Nodes.Add(childNode);
            }

            // Both folders are created up front. Registry Experts is added to Leaf in every
            // edition, while Custom WMI Queries depends on the branch below.
            TreeNode customCategory = new TreeNode("Custom WMI Queries", 32, 32);  // add another fake category folder
            TreeNode registryExpertsNode = new TreeNode("Registry Experts", 34, 34);
            if (_edition == SoftwareEdition.Pro)
            {
                customCategory.Tag = NavFolders.Category;
                registryExpertsNode.Tag = NavFolders.Category;
                // In Pro, the custom query folder appears only when the scan holds at least one
                // query. Each query node is tagged with its WMIQuery.
                if (computer.CustomQueriesCollection.Count > 0)
                {
                    Leaf.Nodes.Add(customCategory);
                    foreach (WMIQuery item in computer.CustomQueriesCollection.Values)
                    {
                        TreeNode queryNode = new TreeNode(item.QueryName, 33, 33);
                        queryNode.Tag = item;
                        customCategory.Nodes.Add(queryNode);
                    }
                }
            }
            else
            {
                // Outside Pro, the folder is always shown, with no children and the edition in its
                // Tag.
                Leaf.Nodes.Add(customCategory);
                customCategory.Tag = _edition;    // provide reason for missing functions
                registryExpertsNode.Tag = _edition;    // provide reason for missing functions
            }
            Leaf.Nodes.Add(registryExpertsNode);

            TreeNode comparisonCategory = new TreeNode("Registry Comparisons", 38, 38);  // add another fake category folder
            if (_edition == SoftwareEdition.Pro)
            {
                comparisonCategory.Tag = NavFolders.Category;
                // In Pro, Registry Comparisons appears only for a non-null, non-empty collection.
                // Only the first level is built with topnode set to true, which adds the hive and
                // path to those labels.
                if (computer.CustomRegistryQueriesCollection != null && computer.CustomRegistryQueriesCollection.Count > 0)
                {
                    Leaf.Nodes.Add(comparisonCategory);
                    AddCustomRegistryKey(computer.CustomRegistryQueriesCollection, comparisonCategory, true);
                }
            }
            else
            {
                Leaf.Nodes.Add(comparisonCategory);
                comparisonCategory.Tag = _edition;    // provide reason for missing functions
            }

            // Called only after every node for this computer has been attached to the tree.
            ProcessExperts();
            UpdateMenuControls();
        }

        /// <summary>
        /// Adds a WMIRegistry collection of keys to a parent Treenode leaf.
        /// Used to display a hierarchy of registry queries.
        /// </summary>
        /// <param name="subKeysCollection"></param>
        /// <param name="parentLeaf"></param>
        /// <param name="topnode"></param>
        void AddCustomRegistryKey(Dictionary<string, WMIRegistry> subKeysCollection, TreeNode parentLeaf, bool topnode = false)
        {
            // The method walks the keys depth-first, adding each key and then its whole subtree
            // before moving to the next sibling. Recursion stops at keys whose RegistrySubKeys
            // dictionary is empty.
            string queryName;
            TreeNode keyNode;
            foreach (WMIRegistry queryItem in subKeysCollection.Values)
            {
                queryName = queryItem.QueryName;
                if (topnode)
                {
                    // Top-level labels include the hive and path. For example, QueryName "Run",
                    // RegistryBase "LM" and QuerySyntax "Software\Run" produce "Run
                    // (HKLM\Software\Run)".
                    queryName = string.Format("{0} (HK{1}\\{2})", queryName, queryItem.RegistryBase, queryItem.QuerySyntax);
                }

                keyNode = new TreeNode(queryName, 38, 38);
                keyNode.Tag = queryItem;
                parentLeaf.Nodes.Add(keyNode);

                // The recursive call leaves topnode at its default of false, so nested keys show
                // only their QueryName.
                AddCustomRegistryKey(queryItem.RegistrySubKeys, keyNode);
            }
        }

        /// <summary>
        /// Adds a validated difference tag to a selected computer scan folder in the navigation panel.
        /// </summary>
        /// <param name="parentFolderIndex"></param>
        /// <param name="nodeNamesInComparison"></param>
        /// <param name="section"></param>
        /// <param name="data"></param>
        /// <param name="iconCode"></param>
        /// <param name="optionalCatName"></param>
        void AddDifferencesToTree(
                int parentFolderIndex,
                ArrayList nodeNamesInComparison,
                string section,
                object[][] data,
                int iconCode,
                string optionalCatName = null)
        {
            // The result is skipped when either the section or the optional category is disabled.
            // A null optionalCatName passes unless the list itself holds a null entry.
            bool sectionDisabled = UserOptions.DisabledCategories.Contains(section);
            if (!sectionDisabled && !UserOptions.DisabledCategories.Contains(optionalCatName))
            {
                TreeNode leafDiff = new TreeNode(section, iconCode, iconCode);
                // The comparison rows stay on the node as a jagged object array.
                leafDiff.Tag = data;

                // Check parentFolderIndex to determine folder location in tree. Custom folders are within the first top-level node, 
                // but all other comparison results are in the text comparison tab
                if (parentFolderIndex < 3)  // these are results that are added to the text comparison tab
                {
                    // Each call overwrites the parent folder's Tag with this comparison's
                    // node-name list, so the folder keeps the list from the last result added.
                    LeafNode[parentFolderIndex].Nodes.Add(leafDiff);
                    LeafNode[parentFolderIndex].Tag = nodeNamesInComparison;
                    LeafNode[parentFolderIndex].Expand();

                }
                else    // custom comparison results
                {
                    // Collapse the text comparison Tab
                    LeafNode[(int)NavFolders.Differences].Collapse();

                    NavigationTree.Nodes[0].Nodes[parentFolderIndex].Nodes.Add(leafDiff);
                    NavigationTree.Nodes[0].Nodes[parentFolderIndex].Tag = nodeNamesInComparison;
                    NavigationTree.Nodes[0].Nodes[parentFolderIndex].Expand();
                }
            }
        }

        /// <summary>
        /// Correctly removes any comparison results from the comparison folder within the navigation tree.
        /// Any reference to the Comparison tree folder should be using this method, regardless of the selected computer scan
        /// folder.
        /// </summary>
        static void ClearDifferences()
        {
            // Only the child nodes are removed. The folder node itself and any Tag set by
            // AddDifferencesToTree stay in place. The method can be static because LeafNode is
            // static.
            LeafNode[(int)NavFolders.Differences].Nodes.Clear();
        }

    }
}
