using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace SysCompare
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Computes the differences.
        /// </summary>
        /// <param name="sourceNodes">The source nodes.</param>
        /// <param name="parentFolderIndex">Index of the parent folder.</param>
		private void ComputeDifferences( List<ComputerScan> sourceNodes, int parentFolderIndex)
		{

            //runs our differences engine to determine what is different between machines.  It then 
            //Calls another function that adds those differences to our outlook pane

			if (!MainForm._disableUIUpdates && sourceNodes.Count > 1)
			{
				// The cursor is put back to the default at the end of the method, even when this
				// block is skipped because of the disable flag or because fewer than two scans
				// were given.
				this.Cursor = Cursors.WaitCursor;

				//clear the grid out
				DetailsPane.Clear();

				//make HighLight items invisible
				this.labelHighLightBigLine.Visible = false;
				this.pictureBoxHighLight.Visible = false;
				labelHighLightLine1.Text = "";
				labelHighLightLine2.Text = "";
				labelHighLightLine3.Text = "";

				// This lets the cleared grid and the blanked highlight labels repaint before the
				// long comparison starts on the UI thread.
				Application.DoEvents();

				//holds our node names
                ArrayList namesOfNodes = new ArrayList();
				

				// Each section reuses this variable. A null result means the section has no
				// differences, so nothing is added to the tree.
				Object[][] differences;

				//populate nodesNames list, so we know which computers stuff was scanned on
				foreach (ComputerScan comp in sourceNodes)
				{
                    // Each entry in namesOfNodes matches the scan at the same index in
                    // sourceNodes. Every nodes list built below must keep that same order and
                    // length.
                    if (UserOptions.ShowScanTimes)
                        namesOfNodes.Add(comp.OSInfo.MachineName + "\nScanned at: " + comp.ScannedTime);
                    else
                        namesOfNodes.Add(comp.OSInfo.MachineName);
				}

                //Create a listing of WMIClasses (in this case ComputerScans) to send ot the differences engine.

				List<WMIQuery> nodes = new List<WMIQuery>();

                // A parent folder index of 2 marks a new scan, so the old differences are cleared
                // first. Any other index adds to the differences already in the tree.
                if (parentFolderIndex == (int)NavFolders.Differences)//clear differences if we are running a new scan
                    ClearDifferences();


                //run through disk drives first
				foreach (ComputerScan comp in sourceNodes)
				{
					// Every section adds exactly one entry per scan, in sourceNodes order, so
					// column i of a difference always belongs to computer i.
					nodes.Add(comp.DiskDrives);
                   
				}

				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes); 

				//add differences to the outlook pane
				if (differences != null)
				{
       
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Disk Drives", differences, 8);
				}

                
				//run through drivers
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.SystemDrivers);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Drivers", differences, 12);
				}

				//run through environment variables
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.EnvironmentVariables);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Environment Variables", differences, 22);
				}


                //Group Policy Objects
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.GroupPolicyObjects);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Group Policy Objects", differences, 34);
				}


                //show differences in Installed Applications
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.InstalledApplications);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Installed Applications", differences, 15);
				}


				//run through local user groups
                //first, get master list of users
				ArrayList masterListUsers = new ArrayList();
				// This builds the union of local user group names across all scans. Names keep the
				// order they were first seen in, and a name shared by several scans appears only
				// once. For example, scans holding {A,B} and {B,C} give A,B,C.
				foreach (ComputerScan comp in sourceNodes)
				{
					// A scan with no local user group results adds no names here.
					if (comp.LocalUserGroups != null && comp.LocalUserGroups.ArrayOfResults != null)
					{
                        foreach (Dictionary<string, string> userResults in comp.LocalUserGroups.ArrayOfResults)
                        {
                            if (!masterListUsers.Contains(userResults["Name"]))
                                masterListUsers.Add(userResults["Name"]);
                        }
					}
				}

                //now loop through masterListUsers to populate difference trees on master user list
				foreach (string userName in masterListUsers)
				{
					nodes.Clear();

					foreach (ComputerScan comp in sourceNodes)
					{
						// Every scan gets an entry for each name, including scans that don't have
						// that name, so the nodes still line up with namesOfNodes.
						nodes.Add(comp.LocalUserGroups.GetGroupMembers(userName));
					}
					//get the differences
					differences = Differences.GetHorizontalDifferences(nodes);

					//add differences to the outlook pane
					if (differences != null)
					{
						AddDifferencesToTree(parentFolderIndex, namesOfNodes, userName, differences, 47, "Local User Groups");
					}
				}

				//run through memory
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.PhysicalMemory);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Memory", differences, 11);
				}

                //run through network adapters
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.NetworkAdapters);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Network Adapters", differences, 19);
				}


                //run through OS Info
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					// OS info, hardware info, WinDebug, the expert queries and registry queries
					// use GetVerticalDifferences. The other sections use GetHorizontalDifferences.
					nodes.Add(comp.OSInfo);
				}
				//get the differences
				differences = Differences.GetVerticalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Operating System", differences, 13);
				}



                //show differences in OS Optional Features
                nodes.Clear();
                foreach (ComputerScan comp in sourceNodes)
                {
                    nodes.Add(comp.OSOptionalFeatures);
                }
                //get the differences
                differences = Differences.GetHorizontalDifferences(nodes);

                //add differences to the outlook pane
                if (differences != null)
                {
                    AddDifferencesToTree(parentFolderIndex, namesOfNodes, "OS Optional Features", differences, 44);
                }

                //run through page files
                nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.PageFiles);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Page Files", differences, 16);
				}

                //run through plug and play devices
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.PnpDevices);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Plug-n-Play Devices", differences, 26);
				}


				//run through printers
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.PrintDrivers);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Printers", differences, 6);
				}


				//run through problem devices
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.ProblemDevices);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{

					AddDifferencesToTree( parentFolderIndex, namesOfNodes, "Problem Devices", differences, 14);
				}

				//run through processes
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.Processes);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Processes", differences, 21);
				}


				//run through processors  
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.Processors);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Processors", differences, 25);
				}


				//run through software updates
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.SoftwareUpdates);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Software Updates", differences, 23);
				}

                //show differences in ServerFeatures
                nodes.Clear();
                foreach (ComputerScan comp in sourceNodes)
                {
                    nodes.Add(comp.ServerFeatures);
                }
                //get the differences
                differences = Differences.GetHorizontalDifferences(nodes);

                //add differences to the outlook pane
                if (differences != null)
                {
                    AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Server Features", differences, 45);
                }

				//run through services
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.Services);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Services", differences, 29);
				}

                //run through shares
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.Shares);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Shares", differences, 5);
				}

                //run through startup apps
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.StartupApps);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Startup Applications", differences, 7);
				}

                //run through system hardware info
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.HardwareInfo);
				}
				//get the differences
				differences = Differences.GetVerticalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "System Information", differences, 20);
				}

                //run through SystemPatches
                nodes.Clear();
                foreach (ComputerScan comp in sourceNodes)
                {
                    nodes.Add(comp.Patches);
                }
                //get the differences
                differences = Differences.GetHorizontalDifferences(nodes);

                //add differences to the outlook pane
                if (differences != null)
                {
                    AddDifferencesToTree(parentFolderIndex, namesOfNodes, "System Patches", differences, 23);
                }

				//run through unsigned drivers
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.UnsignedDrivers);
				}
				//get the differences
				differences = Differences.GetHorizontalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Unsigned Drivers", differences, 18);
				}
                

				//run through windebug
				nodes.Clear();
				foreach (ComputerScan comp in sourceNodes)
				{
					nodes.Add(comp.WinDebug);
				}
				//get the differences
				differences = Differences.GetVerticalDifferences(nodes);

				//add differences to the outlook pane
				if (differences != null)
				{
					AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Windows Debugging", differences, 27);
				}



				//run through custom WMI queries
				ArrayList keyNames = new ArrayList();
				// Custom WMI query names are merged the same way, in first-seen order, so each
				// query is compared once even when several scans hold it.
				foreach (ComputerScan comp in sourceNodes)
				{
					foreach (string key in comp.CustomQueriesCollection.Keys)
					{

                        if (!keyNames.Contains(key)) //if not added, add it so we can loop through it later
                            keyNames.Add(key);
					}
				}


				foreach (string queryName in keyNames)
				{
					nodes.Clear();

					foreach (ComputerScan comp in sourceNodes)
					{
						// GetNamedCustomQuery is called for every scan, so each scan keeps its
						// slot even when it lacks this query.
						nodes.Add(comp.GetNamedCustomQuery(queryName));
					}
					//get the differences
					differences = Differences.GetHorizontalDifferences(nodes);

					//add differences to the outlook pane
					if (differences != null)
					{
						AddDifferencesToTree(parentFolderIndex, namesOfNodes, queryName, differences, 33);
					}
				}

                //run through custom registry queries
				try
				{
					// Registry paths are collected across all scans. A path that only some scans
					// hold is still compared, and the other scans get a null slot.
					ArrayList keyNamesReg = new ArrayList();
					foreach (ComputerScan comp in sourceNodes)
					{
						foreach (string key in comp.CustomRegistryQueriesCollection.Keys)
						{

							if (!keyNamesReg.Contains(key)) //if not added, add it so we can loop through it later
								keyNamesReg.Add(key);
						}
					}

					foreach (string regPath in keyNamesReg)
					{
						nodes.Clear();

						// Every path in keyNamesReg came from at least one scan, so at least one
						// lookup below succeeds and sets this name.
						string queryNameReg = null;
						foreach (ComputerScan comp in sourceNodes)
						{

							try
							{
								nodes.Add(comp.CustomRegistryQueriesCollection[regPath]);//throws if this scan doesn't hold the registry path
								queryNameReg = regPath;
							}
							catch
							{
								//keep a placeholder so the nodes still line up with the computers
								nodes.Add(null);
							}

						}

						ComputeRegistryDifference(nodes, parentFolderIndex, namesOfNodes, queryNameReg);
					}
				}
				catch (System.NullReferenceException)
				{
					FileHandler.WriteToDebugFile("No Custom Registry Queries found in computer scan");
				}

                //if user has selected to expert queries in Diff Tab, we need to populate that info to difference tree

                //lanman server
                if (UserOptions.ExpertLanmanServer)
                {
                    //run through expert lanmanserver
                    nodes.Clear();
                    // The expert sections run only when the matching user option is on. Each one
                    // looks up its data by the fixed name passed to GetNamedExpert.
                    foreach (ComputerScan comp in sourceNodes)
                    {
                        nodes.Add(comp.GetNamedExpert("Lanman Server"));

                    }
                    //get the differences
                    differences = Differences.GetVerticalDifferences(nodes);

                    //add differences to the outlook pane
                    if (differences != null)
                    {
                        AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Lanman Server (Expert)", differences, 35);
                    }
                }


                //lanman workstation
                if (UserOptions.ExpertLanmanWorkstation)
                {
                    //run through expert lanman workstation
                    nodes.Clear();
                    foreach (ComputerScan comp in sourceNodes)
                    {
                        nodes.Add(comp.GetNamedExpert("Lanman Workstation"));

                    }
                    //get the differences
                    differences = Differences.GetVerticalDifferences(nodes);

                    //add differences to the outlook pane
                    if (differences != null)
                    {
                        AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Lanman Workstation (Expert)", differences, 36);
                    }
                }

                //tcp-ip
                if (UserOptions.ExpertTCPIP)
                {
                    //run through expert tcp-ip
                    nodes.Clear();
                    foreach (ComputerScan comp in sourceNodes)
                    {
                        nodes.Add(comp.GetNamedExpert("TCP-IP"));

                    }
                    //get the differences
                    differences = Differences.GetVerticalDifferences(nodes);

                    //add differences to the outlook pane
                    if (differences != null)
                    {
                        AddDifferencesToTree(parentFolderIndex, namesOfNodes, "TCP-IP (Expert)", differences, 37);
                    }
                }


                //memory management
                if (UserOptions.ExpertMemoryMgmt)
                {
                    //run through expert memory management
                    nodes.Clear();
                    foreach (ComputerScan comp in sourceNodes)
                    {
                        nodes.Add(comp.GetNamedExpert("Memory Management"));

                    }
                    //get the differences
                    differences = Differences.GetVerticalDifferences(nodes);

                    //add differences to the outlook pane
                    if (differences != null)
                    {
                        AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Memory Management (Expert)", differences, 38);
                    }
                }


                //terminal server
                if (UserOptions.ExpertTerminalServer)
                {
                    //run through expert terminal server
                    nodes.Clear();
                    foreach (ComputerScan comp in sourceNodes)
                    {
                        nodes.Add(comp.GetNamedExpert("Terminal Server"));

                    }
                    //get the differences
                    differences = Differences.GetVerticalDifferences(nodes);

                    //add differences to the outlook pane
                    if (differences != null)
                    {
                        AddDifferencesToTree(parentFolderIndex, namesOfNodes, "Terminal Server (Expert)", differences, 39);
                    }
                }

                //file system
                if (UserOptions.ExpertFileSystem)
                {
                    //run through expert file system
                    nodes.Clear();
                    foreach (ComputerScan comp in sourceNodes)
                    {
                        nodes.Add(comp.GetNamedExpert("File System"));

                    }
                    //get the differences
                    differences = Differences.GetVerticalDifferences(nodes);

                    //add differences to the outlook pane
                    if (differences != null)
                    {
                        AddDifferencesToTree(parentFolderIndex, namesOfNodes, "File System (Expert)", differences, 40);
                    }
                }
			}


			// This also runs when the block above was skipped, so the cursor is always reset to
			// the default.
			this.Cursor = Cursors.Default;
		}


        /// <summary>
        /// This compares one registry path across all scans. The nodes list may hold null for scans
        /// that lack the path.
        /// </summary>
        internal void ComputeRegistryDifference(List<WMIQuery> nodes, int parentFolderIndex, ArrayList namesOfNodes, string queryName)
        {

            //get the differences
            Object[][] differences = Differences.GetVerticalDifferences(nodes);
            
            //add differences to the outlook pane
            if (differences != null)
            {
                AddDifferencesToTree(parentFolderIndex, namesOfNodes, queryName, differences, 38);
            }
        }


		/// <summary>
		/// Clears the grid and restores its header rows
		/// </summary>
		/// <param name="grid">The grid.</param>
		internal static void ClearGrid(Xceed.Grid.GridControl grid)
		{
			// BeginInit suspends grid updates while the grid is rebuilt. readyGridToDisplay calls
			// EndInit, and only when the grid has columns.
			grid.BeginInit();

            // Removing all column types and then clearing also removes the fixed header rows,
            // which is why they are added again below.
            grid.Columns.Clear(ColumnTypes.All);
            grid.Clear();

            //the group by and column manager rows have to be added every time the grid is cleared
            if (grid.Name != "gridControlExportUse")
            {
                // The group-by row and column manager row are shared fields that are added back
                // after each clear. The export grid is left without them.
                grid.FixedHeaderRows.Add(_groupByRow);
                grid.FixedHeaderRows.Add(_columnManagerRow);

                grid.ApplyStyleSheet(_activeStyleSheet);
            }
            
		}


		private void readyGridToDisplay(SortDirection direction, GridControl grid)
		{
			if (grid.Columns.Count > 0)
			{
				// The first column is sorted in the given direction. Property/value grids pass
				// None, so properties keep their scan order.
				grid.Columns[0].SortDirection = direction;
				grid.EndInit();

				//sets in such a way that the custom column splitter can be modified on the fly
				if (grid.Name == "DetailsPane")
				{
					// Only the details pane gets its size adjusted, so its column splitter can be
					// moved afterwards.
					AdjustDetailsPaneSize(grid);
				}

				grid.SelectedRows.Clear();
			}
		}


		private void ReadyGridToDisplay()
		{
			DetailsPane.EndInit();
		}


		#region

		private void eventHyperlinkCell_Click(object sender, System.EventArgs e)
		{
			DataCell cell = sender as DataCell;
			// The LinkLabel check skips cells that show plain text.
			if (cell.CellViewerManager.Control.GetType() == typeof(System.Windows.Forms.LinkLabel))
			{
				LinkLabel ll = cell.CellViewerManager.Control as LinkLabel;
				ll.LinkVisited = true;
				// A Tag on the cell takes priority over the cell text as the target. The method
				// returns right away, so the text is never opened as well.
				if (cell.Tag != null)
				{
					System.Diagnostics.Process.Start(cell.Tag.ToString());
					return;
				}
				// The cell text goes through OpenWebLink, which opens only absolute http or https
				// addresses.
				OpenWebLink(cell.Value.ToString());
			}
		}

		//only web links are opened, so a scanned value can't start another program
		private static void OpenWebLink(string link)
		{
			Uri uri;
			if (Uri.TryCreate(link, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				System.Diagnostics.Process.Start(link);
		}

		private void eventHyperlinkCell_MouseLeave(object sender, EventArgs e)
		{

			this.Cursor = Cursors.Arrow;
		}

		private void eventHyperlinkCell_MouseEnter(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Hand;
		}

		#endregion

		//static helper function to help strip character types
		//from any reg path input by a user
        public static string RemoveSpecialCharacters(string str)
        {
            // This keeps digits, '.', '_' and every character from 'A' to 'z' and drops the rest.
            // For example, "Run-Key 1" becomes "RunKey1". A null input throws when Length is read.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                // The 'A' to 'z' range covers both cases of letters and also the few punctuation
                // characters that sit between 'Z' and 'a'.
                if ((str[i] >= '0' && str[i] <= '9')
                  || (str[i] >= 'A' && str[i] <= 'z')
                  || (str[i] == '.' || str[i] == '_'))
                {
                    sb.Append(str[i]);
                }
            }
            return sb.ToString();
        }

		//KEY ROUTINE -- populates Details Pane
		/// <summary>
		/// Populates the grid based on search criteria
		/// </summary>
		/// <param name="results">The results.</param>
		/// <param name="grid">The grid.</param>
		private void DisplayGrid(WMIQuery results, Xceed.Grid.GridControl grid)
		{
			try
			{
				// ClearGrid removes all columns and rows and adds the header rows back before the
				// new section is drawn.
				ClearGrid(grid);

				grid.ApplyStyleSheet(_activeStyleSheet);

				// Properties the user has disabled for this query are left out of both layouts.
				ArrayList disabledProperties = UserOptions.GetDisabledProperties(results.QueryName);

				// When there are one or more record sets, each record is shown as a row with one
				// column per property. When there are none, the single result is shown as
				// Property/Value rows.
				if (results.ArrayOfResults.Count > 0) //we have one or more record sets
				{
                    #region Populate Grid For Record Sets

                    //determine what our row count is, and post that to big text
                    if(results.ArrayOfResults.Count > 1)
                        labelHighLightBigLine.Text = results.ArrayOfResults.Count + " Items in this Section";
                    else
                        labelHighLightBigLine.Text = "1 Item in this Section";

                    labelHighLightBigLine.ForeColor = Color.Black;
                    labelHighLightBigLine.Visible = true;

                    //add Columns
                    foreach (string propertyName in results.PropertyNames)
                    {
                        if (!disabledProperties.Contains(propertyName))
                        {
                            Column column = new Column(propertyName);
                            grid.Columns.Add(column);
                        }
                    }

                    foreach (Dictionary<string, string> resultInDictionary in results.ArrayOfResults)
					{
                        //add rows
                        _row = grid.DataRows.AddNew();

                        // cellCount advances only for properties that are not disabled. This keeps
                        // each cell index equal to the index of the column added above for that
                        // property.
                        int cellCount = 0;
                        foreach (string propertyName in results.PropertyNames)
						{
                            if (!disabledProperties.Contains(propertyName))
                            {
                                // A missing or empty value shows as "<Null>", so every visible
                                // column gets a cell value.
                                if (resultInDictionary.ContainsKey(propertyName) && !string.IsNullOrEmpty(resultInDictionary[propertyName]))
                                {
                                    //add cells
                                    _row.Cells[cellCount].Value = resultInDictionary[propertyName];

                                    //add hyperlinks, if applicable
                                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(resultInDictionary[propertyName], "(?i)http://([^\\.]+\\.)?([^\\.]+)\\.com.*");
                                    if (m.Success)//indicates this is a url link and we need to treat as such
                                    {
                                        LinkLabel hyperCell = new LinkLabel();
                                        // The LinkLabel replaces the plain cell viewer, and it
                                        // displays the cell value through its Text property.
                                        _row.Cells[cellCount].CellViewerManager = new CellViewerManager(hyperCell, "Text");
                                        _row.Cells[cellCount].Click += new EventHandler(eventHyperlinkCell_Click);
                                        _row.Cells[cellCount].MouseEnter += new EventHandler(eventHyperlinkCell_MouseEnter);
                                        _row.Cells[cellCount].MouseLeave += new EventHandler(eventHyperlinkCell_MouseLeave);
                                    }
                                }
                                else
                                {
                                    _row.Cells[cellCount].Value = "<Null>";
                                }

                                // Every visible cell shows a tooltip on hover, including the
                                // "<Null>" cells.
                                _row.Cells[cellCount].MouseEnter += new EventHandler(ShowTip);
                                _row.Cells[cellCount].MouseLeave += new EventHandler(DetailsDisplay_MouseLeave);

                                cellCount++;
							}
						}
						// EndEdit commits the new row after all its cells are filled.
						_row.EndEdit();
					}

                    if (grid.Visible)
                    {
                        try
                        {
                            if (UserOptions.FixedColumnSplitter)
                            {
                                grid.FixedColumnSplitter.Visible = true;
                                // Position 0 puts the splitter at the left edge, so no columns are
                                // fixed at first.
                                grid.FixedColumnSplitter.Position = 0;
                            }
                            else
                            {
                                grid.FixedColumnSplitter.Visible = false;
                            }
                        }
                        catch (ArgumentOutOfRangeException) { }
                    }
                    #endregion
				}
				else //no record sets, so show the single result as property/value pairs
				{
                    #region Populate Grid For Single Result

					//add Columns
					grid.Columns.Add(new Column("Property"));
					// The property/value layout always has exactly two columns, so cell index 0 is
					// the name and index 1 is the value.
					grid.Columns.Add(new Column("Value"));

					//make fixed column splitter invisible
					grid.FixedColumnSplitter.Visible = false;

					//determine what our row count is, and post that and the column header count to big text
                    if (results.PropertyNames.Length > 0)
                    {

                        // The count shown here includes disabled properties, even though those get
                        // no row.
                        if (results.PropertyNames.Length > 1)
                            labelHighLightBigLine.Text = results.PropertyNames.Length + " Items in this Section";
                        else
                            labelHighLightBigLine.Text = "1 Item in this Section";

						labelHighLightBigLine.ForeColor = Color.Black;
                        labelHighLightBigLine.Visible = true;
                    }

					foreach (string propertyName in results.PropertyNames)
					{
                        if (!disabledProperties.Contains(propertyName))
                        {
                            //add rows
                            _row = grid.DataRows.AddNew();
                            _row.Cells[0].Value = propertyName;
                            _row.Cells[0].MouseEnter += new EventHandler(ShowTip);
                            _row.Cells[0].MouseLeave += new EventHandler(DetailsDisplay_MouseLeave);
                            _row.Cells[1].MouseEnter += new EventHandler(ShowTip);
                            _row.Cells[1].MouseLeave += new EventHandler(DetailsDisplay_MouseLeave);

                            //used to identify port_numbers to show hexadecimal, which is required for scanning ports with netstat
                            int intValue = 0;

                            //results could be missing or empty, so verify
                            if (results.Results.ContainsKey(propertyName) && !string.IsNullOrEmpty(results.Results[propertyName]))
                            {
                                // With hex display on, a value that parses as an int shows as hex
                                // followed by decimal. For example, 445 shows as "0x000001BD
                                // (445)", and -1 shows as "0xFFFFFFFF (-1)". Values that don't
                                // parse, or that are beyond int range, show as they are.
                                if (UserOptions.ShowHexValues && int.TryParse(results.Results[propertyName], out intValue))
                                {
                                    //add HEX = (decimal) if type is integer
                                    _row.Cells[1].Value = string.Format("0x{0:X8} ({0})", intValue);
                                }
                                else
                                    _row.Cells[1].Value = results.Results[propertyName];

                                //support hyperlinks
                                if (results.Results[propertyName].ToLower().Contains("http://"))
                                {
                                    LinkLabel hyperCell = new LinkLabel();
                                    _row.Cells[1].CellViewerManager = new CellViewerManager(hyperCell, "Text");
                                    _row.Cells[1].Click += new EventHandler(eventHyperlinkCell_Click);
                                    _row.Cells[1].MouseEnter += new EventHandler(eventHyperlinkCell_MouseEnter);
                                    _row.Cells[1].MouseLeave += new EventHandler(eventHyperlinkCell_MouseLeave);
                                }
                            }
                            else
                                _row.Cells[1].Value = "<Null>";

                            _row.EndEdit();
                        }
                    }
                    #endregion
                }
			}
			catch(NullReferenceException)
			{
			}
			finally
			{
				
				// The sort direction follows the layout. Record sets sort ascending on their first
				// column, while property/value rows keep their order.
				if (results.ArrayOfResults.Count > 0)
				{
					readyGridToDisplay(SortDirection.Ascending, grid);
				}
				else
					readyGridToDisplay(SortDirection.None, grid);

                try
                {
                    // With full width on, every column is fitted to its content. Otherwise only
                    // the Property column of the two-column layout is fitted.
                    if (UserOptions.DisplayColumnsFullWidth)
                    {
                        foreach (Column col in grid.Columns)
                        {
                            col.Width = col.GetFittedWidth();
                        }
                    }
                    else
                    { 
                        if (results.ArrayOfResults.Count == 0)
                            grid.Columns[0].Width = grid.Columns[0].GetFittedWidth();
                    }
                }
                catch (ArgumentOutOfRangeException) { }
			}
            // A grid that ended up with no rows is stripped back to nothing, so no bare headers
            // are shown.
            if (grid.DataRows.Count == 0)
            {
                grid.Columns.Clear(ColumnTypes.All);
                grid.Clear();
            }

		}


        /// <summary>
        /// Shows the tip.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ShowTip(object sender, EventArgs e)
		{
            if (UserOptions.ShowToolTips)
            {

                DataCell cell = (DataCell)sender;

				try
				{
                    //cell.Value shows up as null sometimes, usually caused by failed scans, which is handled below
					ToolTip.SetToolTip(this.DetailsPane, cell.Value.ToString());

                    ToolTip.IsBalloon = true;
                    ToolTip.ToolTipIcon = ToolTipIcon.Info;
                    ToolTip.ToolTipTitle = "Details";

				 }
                catch (NullReferenceException)
                {
                    // A cell whose Value is null throws on ToString. Clearing the tooltips then
                    // avoids showing the previous cell's text.
                    ToolTip.RemoveAll();
                }
			}
            else //we're supposed to remove our tool tips
            {
                // With tooltips turned off, any tooltip left over is removed on every hover.
                ToolTip.RemoveAll();
            }
		}

        /// <summary>
        /// Handles the MouseLeave event of the DetailsDisplay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void DetailsDisplay_MouseLeave(object sender, EventArgs e)
		{
            // The tooltip is removed as soon as the mouse leaves any data cell, so it never stays
            // on a different cell.
            ToolTip.RemoveAll();
		}

	}
	
}
