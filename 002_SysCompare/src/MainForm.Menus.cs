/*
 * Menu, toolbar and tree handlers of the main window: they scan computers, open and save scan
 * files, export grids to Excel worksheets and enable menu items to match the tree selection. Scans
 * are kept in _listOfNodes and added to NavigationTree, and differences are recomputed after each
 * change. toggleLoadingStatusMessage flips _disableUIUpdates and the wait panel together, so its
 * calls must come in pairs: the first shows the panel and blocks grid redraws on selection, the
 * second hides it. Exports render tree nodes one at a time into the hidden gridControlExportUse,
 * write each to a temporary file and merge the files into one workbook.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Net;
using System.Globalization;
using System.Security;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using SysCompare;
using Xceed.Grid.Reporting;
using Xceed.SmartUI;
using Xceed.Grid;

namespace SysCompare
{
	internal partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs on every tree selection change, but only refreshes menus and the grid while no load
		/// or export has the status message up; otherwise the selection changes without a redraw.
		/// </summary>
		private void NavigationTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (_disableUIUpdates == false)
			{
				UpdateMenuControls();

				//Process all the UI events befor we try to redraw the screen that the user clicked on
				System.Windows.Forms.Application.DoEvents();

				ShowGridResults(e.Node, DetailsPane);
			}
		}

		/// <summary>
		/// Picks what the right pane shows from the type of node.Tag: a WMI query grid, a
		/// differences grid built from the parent's ArrayList, or a placeholder tab. When grid is
		/// the export grid, placeholder cases are skipped so exports do not switch tabs. A
		/// NullReferenceException, for example from a null node or a differences node with no
		/// parent, ends the call without changing the display.
		/// </summary>
		private void ShowGridResults(TreeNode node, GridControl grid)
		{
			try
			{
				//Is a WMI Query selected that returned no results?
				if (node.Tag is WMIQuery &&  (node.Tag as WMIQuery).ArrayOfResults.Count == 0 && (node.Tag as WMIQuery).Results.Count == 0)
				{
               this.hiddenTabControl.SelectedTab = this.tabPageNoProperties;

               // Keeps the right panel at least _quickLaunchStaticWidth wide. With Width 1000 and
               // a static width of 300, a splitter at 800 is pulled back to 700.
               this.splitContainer1.Panel2MinSize = _quickLaunchStaticWidth;
					if (this.splitContainer1.SplitterDistance > this.Width - _quickLaunchStaticWidth)
					{
                  this.splitContainer1.SplitterDistance = this.Width - _quickLaunchStaticWidth;
					}
				}
				//Is a WMI Query selected?
				else if (node.Tag is WMIQuery)
				{
					DisplayGrid(node.Tag as WMIQuery, grid);
				}
				//is a Compared Item selected?
				else if (node.Tag is object[][])
				{
					// A compared item's column data lives on its own node, while the list it is
					// compared against is held by the parent node's Tag.
					DisplayDifferencesResults((ArrayList)node.Parent.Tag, (object[][])node.Tag, grid, node.Text);
				}
				else if (grid != this.gridControlExportUse)		// if grid is the exporting grid then don't change any of the UI
				{
					if (node.Tag == null)	//couldn't connect to system, no properties on branches of tree.
					{
                  this.hiddenTabControl.SelectedTab = this.MissingItemTab;
						this.splitContainer1.Panel2MinSize = _quickLaunchStaticWidth;
						if (this.splitContainer1.SplitterDistance > this.Width - _quickLaunchStaticWidth)
						{
                     this.splitContainer1.SplitterDistance = this.Width - _quickLaunchStaticWidth;
						}
					}
					else if (node.Tag is SoftwareEdition)	//For lite versions, to the upgrade banner is display
					{
                  this.hiddenTabControl.SelectedTab = this.LiteLimitTab;
						
                  this.splitContainer1.Panel2MinSize = _quickLaunchStaticWidth;
						if (this.splitContainer1.SplitterDistance > this.Width - _quickLaunchStaticWidth)
						{
                     this.splitContainer1.SplitterDistance = this.Width - _quickLaunchStaticWidth;
						}
					}
				}
			}
			catch (NullReferenceException)
			{
			}
		}

		/// <summary>
		/// Scans one computer chosen in NodeChooser, or this machine when no name is entered, and
		/// adds it to the tree. A cluster found during the scan switches to a bulk import of its
		/// nodes. Differences are recomputed when the scan path finishes.
		/// </summary>
		private void addNode()
		{
			FileHandler.WriteToDebugFile("Starting One off Scan");
			FileHandler.WriteToDebugFile("Version - " + String.Format(CultureInfo.CurrentCulture, "Version {0}, Build ({1})", Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(0, Assembly.GetExecutingAssembly().GetName().Version.ToString().LastIndexOf(".")), Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(Assembly.GetExecutingAssembly().GetName().Version.ToString().LastIndexOf(".") + 1)));

			// Turns the loading message on; each branch below turns it off again.
			toggleLoadingStatusMessage();
			// Lite limitations only supports three computers
			if (_listOfNodes.Count < 3 || _edition == SoftwareEdition.Pro)
			{
				//Prevent the auto scan from occuring while the NodeChoser UI is displayed
				RefreshTimer.Enabled = false;

				NodeChooser nodeChooser = new NodeChooser();
				FileHandler.WriteToDebugFile("Chooser UI Load");
				nodeChooser.ShowDialog();
				FileHandler.WriteToDebugFile("Dialog close");
            
				// Only DialogResult.Yes starts a scan; any other result skips to re-enabling the
				// timer and hiding the status message.
				if (nodeChooser.DialogResult == DialogResult.Yes)
				{
					FileHandler.WriteToDebugFile("Dialog OK");

					if (!String.IsNullOrEmpty(nodeChooser.NodeName))
					{
						FileHandler.WriteToDebugFile("Computer name - " + nodeChooser.NodeName);

						//nodeChooser.AccountName may be null if the credentials are default
						ComputerScan computer = new ComputerScan(nodeChooser.NodeName.Replace(@"\", "").ToUpperInvariant(), nodeChooser.AccountName, nodeChooser.SecuredPassword, nodeChooser.DisabledScanCategories);
						FileHandler.WriteToDebugFile("Scan target created. Username - " + nodeChooser.AccountName);
						if (nodeChooser.SecuredPassword.Length > 0)
						{
							FileHandler.WriteToDebugFile("Password specified");
						}

						try
						{
							QueryAndAddNode(computer);

						}
						catch (CustomException ex)
						{

							// QueryAndAddNode throws with this level when the target reports
							// cluster node names; Arguments carries those names. Because the
							// status message is already on here, BulkImport's first toggle hides
							// it and its last shows it again, and the toggle after this block
							// hides it.
							if (ex.Level == SeverityLevel.ProcessControlOnly)
							{
								FileHandler.WriteToDebugFile("cluster nodes found");
								
								System.Windows.Forms.Application.DoEvents();  // need to call this to force a screen redraw, because bulk status is thread safe

								FileHandler.WriteToDebugFile("Starting cluster nodes bulk");
								BulkImport(ex.Arguments as ArrayList, false);
							}
							else
							{
								FileHandler.WriteToDebugFile("Scan Error Message.");
								RightAwareMessageBox.Show(ex.CustomMessage, "SysCompare Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "scan");
							}

						}
					}
					else
					{
						FileHandler.WriteToDebugFile("Local Computer Scan");
						// A local scan passes no account or password, so the current user's
						// credentials are used.
						ComputerScan computer = new ComputerScan(Dns.GetHostName().ToUpperInvariant(), null, null, nodeChooser.DisabledScanCategories);
						computer.LocalScan = true;
						try
						{
							QueryAndAddNode(computer);
						}
						catch (CustomException ex) when (ex.Level == SeverityLevel.ProcessControlOnly)
						{
							// This computer is a cluster node: the nodes found are scanned through the bulk import.
							BulkImport(ex.Arguments as ArrayList, false);
						}
					}

				}

				// Restores auto scan only if the user has it checked, undoing the disable made
				// before the dialog.
				RefreshTimer.Enabled = checkToolAutoScan.Checked;
				toggleLoadingStatusMessage();
				ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
			}
			else
			{
				//If it's Lite, show this message.
				RightAwareMessageBox.Show("SysCompare Lite is limited to comparing up to three computers. Licensed copies of SysCompare Pro can compare and unlimited number of computers. Please visit our website for information about SysCompare Pro at http://www.vendor.example.", "SysCompare Lite Warning", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "lite");
				toggleLoadingStatusMessage();
			}
		}

		/// <summary>
		/// Shows the scan status dialog through NewQuery and, on OK, adds the scan to the tree and
		/// to _listOfNodes. If cluster node names were detected, nothing is added; the names are
		/// thrown up to the caller as a ProcessControlOnly CustomException so it can start a bulk
		/// import instead.
		/// </summary>
		private void QueryAndAddNode(ComputerScan computer)
		{
			FileHandler.WriteToDebugFile("Loading One off scan status UI");

			if (computer.NewQuery() == DialogResult.OK)
			{
				if (computer.DetectedNodeNames.Count > 0)
				{
					FileHandler.WriteToDebugFile("Cluster node names detected, switch to bulk mode.");
					throw new CustomException(SeverityLevel.ProcessControlOnly, computer.DetectedNodeNames);
				}

				FileHandler.WriteToDebugFile("Results OK - Loading Scan");
				AddNodeToTree(computer, NavFolders.CurrentSystems);
				_listOfNodes.Add(computer);
				//OK Button clicked -- process and add the resulting to the Treeview
				toggleContentMenu(true);
				ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
			}

		}

		/// <summary>
		/// Fills the three highlight labels with the machine name, OS version plus service pack
		/// when one is reported, and the scan time.
		/// </summary>
		private void setHighLightInfo(ComputerScan node)
		{
			//Set UI
			this.pictureBoxHighLight.Visible = true;
			this.labelHighLightLine1.Text = node.OSInfo.MachineName;
			this.labelHighLightLine2.Text = node.OSInfo.Results["Operating System Version"];

			if (!String.IsNullOrEmpty(node.OSInfo.Results["Service Pack Level"]))
			{
				this.labelHighLightLine2.Text = this.labelHighLightLine2.Text + ", " + node.OSInfo.Results["Service Pack Level"];
			}

			this.labelHighLightLine3.Text = "Scanned: " + node.ScannedTime.ToString();
		}

		/// <summary>
		/// "SINGLE" in any letter case sets singular wording on the copy and save menu items; any
		/// other value sets plural wording.
		/// </summary>
		private void setSingularPluralText(string value)
		{
			if (value.ToUpperInvariant() == "SINGLE")
			{
				this.menuItemCopyNodeNames.Text = "Copy Computer Name";
				this.menuItemSaveNodeNames.Text = "Save Computer Name to Text File";
				this.copyNodeNamesToolStripMenuItem.Text = "Copy Computer Name";
				this.saveNamesToFiletoolStripMenuItem.Text = "Save Computer Name to Text File";
			}
			else
			{
				this.menuItemCopyNodeNames.Text = "Copy Computer Names";
				this.menuItemSaveNodeNames.Text = "Save Computer Names to Text File";
				this.copyNodeNamesToolStripMenuItem.Text = "Copy Computer Names";
				this.saveNamesToFiletoolStripMenuItem.Text = "Save Computer Names to Text File";
			}
		}

		/// <summary>
		/// Resets every selection-dependent menu item, the highlight area and the panel minimum
		/// size, then enables only what the current tree selection supports. Because everything
		/// starts disabled, each branch below only needs to turn items on.
		/// </summary>
		private void UpdateMenuControls()
		{
			this.DetailsPane.Clear();

			this.menuItemPrint.Enabled = false;
			this.menuItemRemove.Enabled = false;
			this.menuItemExportExcel.Enabled = false;
			this.menuItemRefreshNode.Enabled = false;
			this.menuItemCopyNodeNames.Enabled = false;
			this.menuItemSaveNodeNames.Enabled = false;

			
		   this.splitContainer1.Panel2MinSize = 25;

			this.labelHighLightBigLine.Visible = false;
         this.pictureBoxHighLight.Visible = false;
			this.labelHighLightLine1.Text = "";
			this.labelHighLightLine2.Text = "";
			this.labelHighLightLine3.Text = "";

			#region enable or disable buttons based on contents

			if (_listOfNodes.Count > 0)
			{
				this.checkToolAutoScan.Enabled = true;
				this.menuItemSave.Enabled = true;
				this.menuItemSaveAs.Enabled = true;

				// A custom view needs at least three scanned computers.
				if (_listOfNodes.Count > 2)
				{
					this.menuItemCreateCustomView.Enabled = true;
				}
				else
				{
					this.menuItemCreateCustomView.Enabled = false;
				}
			}
			else
			{
				this.checkToolAutoScan.Enabled = false;
            // With no scans loaded, the quick launch page is shown whatever is selected.
            this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

			}
			#endregion

			//Is anything selected?
			if (this.NavigationTree.SelectedNode != null)
			{
				//is a navifation node selected?
				if (this.NavigationTree.SelectedNode.Tag is NavFolders)
				{
               if ((NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.Home)
               {
						this.splitContainer1.Panel2MinSize = _quickLaunchStaticWidth;
						
                  this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

                  if (this.splitContainer1.SplitterDistance > this.Width - _quickLaunchStaticWidth)
						{
                     this.splitContainer1.SplitterDistance = this.Width - _quickLaunchStaticWidth;
						}
               }
					else if ((NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.CurrentSystems || (NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.SavedViews || (NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.CustomFolder)
					{
                  this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

						if (this.NavigationTree.SelectedNode.Nodes.Count > 0)
						{
							this.menuItemRefreshNode.Enabled = true;
							setSingularPluralText("PLURAL");
							this.menuItemCopyNodeNames.Enabled = true;
							this.menuItemSaveNodeNames.Enabled = true;
						}
					}
					else if ((NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.Category)
					{
                  this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

						this.menuItemRefreshNode.Enabled = true;
						setSingularPluralText("SINGLE");
						this.menuItemCopyNodeNames.Enabled = true;
						this.menuItemSaveNodeNames.Enabled = true;
						this.menuItemExportExcel.Enabled = true;
						this.menuItemRemove.Enabled = true;

						//highlight the selected node's OS Version info
						setHighLightInfo((ComputerScan)NavigationTree.SelectedNode.Parent.Tag);


					}
					else if ((NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.Differences)
					{
						if (_listOfNodes.Count < 2)
						{
                     this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

						}
					}
				}
				//the tag is the actual node of computer scan object
				else if (this.NavigationTree.SelectedNode.Tag is ComputerScan)
				{
               this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

					this.menuItemRefreshNode.Enabled = true;
					setSingularPluralText("SINGLE");
					this.menuItemCopyNodeNames.Enabled = true;
					this.menuItemSaveNodeNames.Enabled = true;
					this.menuItemExportExcel.Enabled = true;
					this.menuItemRemove.Enabled = true;

					//highlight the selected node's OS Version info
					setHighLightInfo((ComputerScan)NavigationTree.SelectedNode.Tag);
				}
				//this is the list of WMI objects
            else if (this.NavigationTree.SelectedNode.Tag is ArrayList)
				{
               this.hiddenTabControl.SelectedTab = this.QuickLaunchTab;

					// The Computed Differences folder can't be removed, only the compared lists
					// beside it.
					if (this.NavigationTree.SelectedNode.Text != "Computed Differences")
					{
						this.menuItemRemove.Enabled = true;
					}

					if (this.NavigationTree.SelectedNode.Nodes.Count > 0)
					{
						this.menuItemExportExcel.Enabled = true;
					}

				}
				else if (this.NavigationTree.SelectedNode.Tag is WMIQuery)
				{
               this.hiddenTabControl.SelectedTab = this.GridTab;

					// Can press F5 for this node
					this.menuItemRefreshNode.Enabled = true;
					setSingularPluralText("SINGLE");
					this.menuItemCopyNodeNames.Enabled = true;
					this.menuItemSaveNodeNames.Enabled = true;
					this.menuItemExportExcel.Enabled = true;
					this.menuItemRemove.Enabled = true;
					this.menuItemPrint.Enabled = true;
				}
				else if (this.NavigationTree.SelectedNode.Tag is object[][])
				{
               this.hiddenTabControl.SelectedTab = this.GridTab;
					this.menuItemExportExcel.Enabled = true;
					this.menuItemPrint.Enabled = true;
				}
				else if (this.NavigationTree.SelectedNode.Tag == null && this.NavigationTree.SelectedNode.Parent.Parent.Tag is ComputerScan)
				{
					//highlight the selected node's OS Version info
					setHighLightInfo((ComputerScan)NavigationTree.SelectedNode.Parent.Parent.Tag);
				}
			}
		}

		private void BulkImportNodesList_Click(object sender, SmartItemClickEventArgs e)
		{
			BulkImport(new ArrayList(), false);
		}

		/// <summary>
		/// Scans many computers through the BulkStatus dialog. An empty list makes
		/// FileHandler.OpenBulkNodes supply the names; a filled list, such as cluster nodes from
		/// addNode, is used as given. Only the nodes BulkStatus reports valid are added. Lite
		/// edition gets the unlicensed alert instead, but the cursor, status message and difference
		/// recompute still run.
		/// </summary>
		private void BulkImport(ArrayList nodes, bool autoClickOK = false)
		{
			toggleLoadingStatusMessage();
			this.Cursor = Cursors.WaitCursor;

			if (_edition == SoftwareEdition.Lite) // option no allowed in Lite
			{
				UnlicensedFeatureAlert();
			}
			else
			{
				//Prevent the auto scan from occuring while the NodeChoser UI is displayed
				RefreshTimer.Enabled = false;

				ArrayList nodesList;

				if (nodes.Count == 0)
				{
					nodesList = FileHandler.OpenBulkNodes(null);
					UpdateApplicationTitle();
				}
				else
				{
					nodesList = nodes;
				}

				if (nodesList.Count > 0)
				{
					// autoClickOK is handed to BulkStatus; both callers shown pass false.
					BulkStatus status = new BulkStatus(nodesList, autoClickOK);
					//The bulk status UI determines if something is valid or not
					if (status.ShowDialog() == DialogResult.OK)
					{
						foreach (ComputerScan node in status.ValidNodes)
						{
							_listOfNodes.Add(node);
							AddNodeToTree(node, NavFolders.CurrentSystems);
						}
						toggleContentMenu(true);
					}
				}

				RefreshTimer.Enabled = checkToolAutoScan.Checked;
			}
			this.Cursor = Cursors.Default;

			toggleLoadingStatusMessage();
			ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);

		}

		private void MainForm_Resize(object sender, EventArgs e)
		{
			AdjustDetailsPaneSize(this.DetailsPane);
		}

		/// <summary>
		/// KeyData must equal Ctrl+C exactly, so Ctrl+Shift+C does not copy.
		/// </summary>
		private void DetailsPane_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == (Keys.C | Keys.Control))
			{
				Copy.ToClipboard(this.DetailsPane);
			}

		}

		private void splitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			//This event is also called by the startup routine;
			AdjustDetailsPaneSize(this.DetailsPane);
		}

		private void menuItemScanNew_Click(object sender, SmartItemClickEventArgs e)
		{
			addNode();
		}

		private void menuItemOpen_Click(object sender, SmartItemClickEventArgs e)
		{
			openFile(null);
		}

		/// <summary>
		/// Flips between showing and hiding the wait panel, using _disableUIUpdates as the record
		/// of which state is current. Each call that shows the panel needs one later call that
		/// hides it, or tree selection stops redrawing the grid.
		/// </summary>
		private void toggleLoadingStatusMessage()
		{
			if (_disableUIUpdates == true)  // turn off the load message
			{
				panelStatusPopUp.Visible = false;
				_disableUIUpdates = false;
			}
			else   // turn on the load message
			{
				panelStatusPopUp.Visible = true;

				//Process all the UI events before we try to redraw the screen that the user clicked on
				System.Windows.Forms.Application.DoEvents();

				Waitlabel.Text = "Loading, Please Wait...";

				_disableUIUpdates = true;
			}
		}
		
		/// <summary>
		/// Loads scans from a file, with null meaning FileHandler.FileOpen chooses the file, and
		/// adds them under Saved Views. In Lite the whole file is rejected when the total would
		/// pass three computers: 2 loaded plus 2 in the file gives 4, so none are added.
		/// </summary>
		private void openFile(string targetFileName)
		{
			try
			{
				Application.UseWaitCursor = true;
				toggleLoadingStatusMessage();

				ArrayList newScans = FileHandler.FileOpen(targetFileName);

				if (_edition == SoftwareEdition.Lite && (newScans.Count + _listOfNodes.Count) > 3)
				{
					RightAwareMessageBox.Show("SysCompare Lite is limited to comparing up to three computers. Licensed copies of SysCompare Pro can compare and unlimited number of computers. Please visit our website for information about SysCompare Pro at http://www.vendor.example.", "SysCompare Lite Warning", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "lite");
				}
				else
				{
					if( newScans.Count > 0 )
					{
						UpdateApplicationTitle();

						foreach (ComputerScan node in newScans)
						{
							_listOfNodes.Add(node);
							AddNodeToTree(node, NavFolders.SavedViews);
						}
					}
				}
			}
			finally
			{
				// Runs even when loading throws, so the status message is always hidden again,
				// differences recomputed and the selected node redrawn.
				toggleLoadingStatusMessage();
				Application.UseWaitCursor = false;

				ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
				ShowGridResults(NavigationTree.SelectedNode, DetailsPane);
			}
		}

		private void menuItemSave_Click(object sender, SmartItemClickEventArgs e)
		{
			FileHandler.SaveFile(_listOfNodes);
			UpdateApplicationTitle();
		}

		private void menuItemSaveAs_Click(object sender, SmartItemClickEventArgs e)
		{
			FileHandler.SaveFileAs(_listOfNodes);
			UpdateApplicationTitle();
		}

		private void menuItemExit_Click(object sender, SmartItemClickEventArgs e)
		{
			Application.Exit();
		}

		private void menuItemCopy_Click(object sender, SmartItemClickEventArgs e)
		{
			Copy.ToClipboard(this.DetailsPane);
		}

		private void menuItemDoDifference_Click(object sender, SmartItemClickEventArgs e)
		{
			ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
		}

		private void menuItemAbout_Click(object sender, SmartItemClickEventArgs e)
		{
			AboutBox about = new AboutBox();
			about.ShowDialog();
		}

		/// <summary>
		/// Save, Save As and auto scan are enabled or disabled together as the set of items that
		/// need loaded scans.
		/// </summary>
		private void toggleContentMenu(bool state)
		{
			this.menuItemSave.Enabled = state;
			this.menuItemSaveAs.Enabled = state;
			this.checkToolAutoScan.Enabled = state;
		}

		private void menuItemPrint_Click(object sender, SmartItemClickEventArgs e)
		{
			print();
		}

		private void print()
		{
			PrintHandler.ShowReportForm(this.DetailsPane, NavigationTree.SelectedNode.Text);
		}

		private void menuItemRefreshNode_Click(object sender, SmartItemClickEventArgs e)
		{
			RefreshScan();
		}

		private void DetailsPane_SelectedRowsChanged(object sender, EventArgs e)
		{
			if (this.DetailsPane.SelectedRows.Count > 0)
			{
				this.menuItemCopy.Enabled = true;
			}
			else
			{
				this.menuItemCopy.Enabled = false;
			}
		}

		/// <summary>
		/// Each style handler stores the sheet in _activeStyleSheet as well as applying it, so the
		/// chosen style is kept after DetailsPane is applied to.
		/// </summary>
		private void checkMenuItemBlueGrey_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = _defaultStyle;

			DetailsPane.ApplyStyleSheet(_defaultStyle);
		}

		private void checkMenuItemNoColor_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = _noStyle;
			DetailsPane.ApplyStyleSheet(_noStyle);
		}

		private void checkMenuItemArmy_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.Army;

			DetailsPane.ApplyStyleSheet(StyleSheet.Army);
		}

		private void checkMenuItemClassic_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.Classic;
			DetailsPane.ApplyStyleSheet(StyleSheet.Classic);
		}

		private void checkMenuItemGradient_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.Gradient;
			DetailsPane.ApplyStyleSheet(StyleSheet.Gradient);
		}

		private void checkMenuItemInverseGreen_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.InverseGreen;
			DetailsPane.ApplyStyleSheet(StyleSheet.InverseGreen);
		}

		private void checkMenuItemSunshine_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.Sunshine;
			DetailsPane.ApplyStyleSheet(StyleSheet.Sunshine);
		}

		private void checkMenuItemTan_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.Tan;
			DetailsPane.ApplyStyleSheet(StyleSheet.Tan);
		}

		private void checkMenuItemTerminal_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.Terminal;
			DetailsPane.ApplyStyleSheet(StyleSheet.Terminal);
		}

		private void checkMenuItemTheBlues_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.TheBlues;
			DetailsPane.ApplyStyleSheet(StyleSheet.TheBlues);
		}

		private void checkMenuItemTheLargeBlues_Click(object sender, SmartItemClickEventArgs e)
		{
			_activeStyleSheet = Xceed.Grid.StyleSheet.TheLargeBlues;
			DetailsPane.ApplyStyleSheet(StyleSheet.TheLargeBlues);
		}

		/// <summary>
		/// Starts an empty session: clears the tree, the scan list and the grid, disables content
		/// menus and forgets the current file name so the next save asks for one.
		/// </summary>
		private void menuItemNew_Click(object sender, SmartItemClickEventArgs e)
		{
			this.Text = _applicationTitle;
			RemoveNodesFromTree();
			_listOfNodes.Clear();
			this.DetailsPane.Clear();
			this.toggleContentMenu(false);
			UpdateMenuControls();
			this.panelRightNavigation.Visible = true;

			FileHandler.ClearFileName();
		}

		private void menuItemExportToExcel(object sender, SmartItemClickEventArgs e)
		{
			ExportToExcel();
		}

		/// <summary>
		/// Renders every child of the Differences folder into the export grid, writes each to a
		/// temporary Excel file and merges them into one workbook with one worksheet per child,
		/// named from the child's text. The folder index in the root node's children is the
		/// NavFolders.Differences value cast to int.
		/// </summary>
		private void ExportAllDifferences(bool interactive, string filename = null)
		{
			ArrayList allDiffResults = new ArrayList();
			ArrayList allDiffNames = new ArrayList();

			foreach (TreeNode diffChild in NavigationTree.Nodes[0].Nodes[(int)NavFolders.Differences].Nodes)
			{
				this.DisplayDifferencesResults((ArrayList)NavigationTree.Nodes[0].Nodes[(int)NavFolders.Differences].Tag, (object[][])diffChild.Tag, this.gridControlExportUse, diffChild.Text);
				allDiffResults.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
				allDiffNames.Add(diffChild.Text);
				// The export grid is cleared after each child so the next result does not start
				// with leftover rows.
				this.gridControlExportUse.Clear();
			}
         
			FileHandler.CombineExcelWorksheets(allDiffResults, allDiffNames, interactive, filename);
		}

		/// <summary>
		/// Exports the selected tree node to Excel, choosing what to export from the node's depth,
		/// text and Tag. Each case collects temporary files and worksheet names in matching order
		/// and merges them through CombineExcelWorksheets. The status message is on for the whole
		/// export and turned off in the finally block.
		/// </summary>
		private void ExportToExcel()
		{
			this.Cursor = Cursors.WaitCursor;

			toggleLoadingStatusMessage();
			// Set after the toggle because toggleLoadingStatusMessage writes its own loading text.
			Waitlabel.Text = "Exporting, Please Wait...";

			string userFileName = null;

			// A file name is asked for only when Excel will be launched afterward; otherwise null
			// is passed on to CombineExcelWorksheets.
			if (UserOptions.LaunchExcelAfterExport)
			{
				userFileName = FileHandler.AskSaveFileName();
			}

			try
			{
				panelStatusPopUp.Visible = true;
				//Process all the UI events before we lock up the app with the export.
				System.Windows.Forms.Application.DoEvents();

				//What is selected on the tree control
				if (this.NavigationTree.SelectedNode.Level > 3)
				{
					ArrayList results = new ArrayList();
					ArrayList names = new ArrayList();

					ShowGridResults(NavigationTree.SelectedNode, this.gridControlExportUse);
					results.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
					names.Add(this.NavigationTree.SelectedNode.Text);

					FileHandler.CombineExcelWorksheets(results, names, true, userFileName);
				}
				else if (this.NavigationTree.SelectedNode.Text == "Computed Differences")
				{
					ExportAllDifferences(true, userFileName);
				}
				//Is a differences result
				else if (this.NavigationTree.SelectedNode.Level == 2 && this.NavigationTree.SelectedNode.Parent.Tag is ArrayList)
				{
					ArrayList results = new ArrayList();
					ArrayList names = new ArrayList();

					results.Add(FileHandler.ExportToTempExcelFile(this.DetailsPane));
					names.Add(this.NavigationTree.SelectedNode.Text);

					FileHandler.CombineExcelWorksheets(results, names, true, userFileName);
				}
				else
				{
					if (this.NavigationTree.SelectedNode.Tag is ComputerScan)
					{
						// A computer node is exported as one worksheet per child of its first
						// three category folders, in tree order.
						ArrayList tempFileNames = new ArrayList();
						ArrayList worksheetNames = new ArrayList();

						//This is the OS Component node, get it's children and export each one
						foreach (TreeNode NodeChild in this.NavigationTree.SelectedNode.Nodes[0].Nodes)
						{
							ShowGridResults(NodeChild, this.gridControlExportUse);
							tempFileNames.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
							worksheetNames.Add(NodeChild.Text);
							this.gridControlExportUse.Clear();
						}
						//This is the Software Component node, get it's children and export each one
						foreach (TreeNode NodeChild in this.NavigationTree.SelectedNode.Nodes[1].Nodes)
						{
							ShowGridResults(NodeChild, this.gridControlExportUse);
							tempFileNames.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
							worksheetNames.Add(NodeChild.Text);
							this.gridControlExportUse.Clear();
						}
						//This is the Service Component node, get it's children and export each one
						foreach (TreeNode NodeChild in this.NavigationTree.SelectedNode.Nodes[2].Nodes)
						{
							ShowGridResults(NodeChild, this.gridControlExportUse);
							tempFileNames.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
							worksheetNames.Add(NodeChild.Text);
							this.gridControlExportUse.Clear();
						}
						
						//Just ad the AD node if it's there
						if(this.NavigationTree.SelectedNode.Nodes.Count == 4)
                  {
							//This is the AD Component node, get it's children and export each one
							foreach (TreeNode NodeChild in this.NavigationTree.SelectedNode.Nodes[3].Nodes)
							{
								ShowGridResults(NodeChild, this.gridControlExportUse);
								tempFileNames.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
								worksheetNames.Add(NodeChild.Text);
								this.gridControlExportUse.Clear();
							}
						}


						FileHandler.CombineExcelWorksheets(tempFileNames, worksheetNames, true, userFileName);
					}
               else if (this.NavigationTree.SelectedNode.Tag is NavFolders)
               {
						// A single category folder exports one worksheet per subcategory under it.
						if ((NavFolders)NavigationTree.SelectedNode.Tag == NavFolders.Category)
						{
							ArrayList tempFileNames = new ArrayList();
							ArrayList worksheetNames = new ArrayList();

							foreach( TreeNode subCategoryNode in this.NavigationTree.SelectedNode.Nodes)
							{
								ShowGridResults(subCategoryNode, this.gridControlExportUse);
								tempFileNames.Add(FileHandler.ExportToTempExcelFile(this.gridControlExportUse));
								worksheetNames.Add(subCategoryNode.Text);
								this.gridControlExportUse.Clear();
							}

							FileHandler.CombineExcelWorksheets(tempFileNames, worksheetNames, true, userFileName);
						}
               }
				}
			}
			catch (System.InvalidOperationException)
			{
				RightAwareMessageBox.Show("An error occured while exporting your results. Please try again or contact technical support", "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "");
			}
			finally
			{
				// The export grid is cleared here as well, so a failed export leaves no rows
				// behind.
				this.Cursor = Cursors.Default;
				this.gridControlExportUse.Clear();
				toggleLoadingStatusMessage();
			}
		}

		private void toolNewScan_Click(object sender, SmartItemClickEventArgs e)
		{
			addNode();
		}

		private void toolBarPrint_Click(object sender, SmartItemClickEventArgs e)
		{
			print();
		}

		private void toolBarAddNode_Click(object sender, SmartItemClickEventArgs e)
		{
			addNode();
		}

		private void toolBarOpen_Click(object sender, SmartItemClickEventArgs e)
		{
			openFile(null);
		}

		private void toolBarSave_Click(object sender, SmartItemClickEventArgs e)
		{
			FileHandler.SaveFile(_listOfNodes);
			UpdateApplicationTitle();
		}

      private void menuItemScanANode_Click(object sender, SmartItemClickEventArgs e)
      {
         addNode();
      }

		private void toolBarRemoveSystem_Click(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
		{
         removeSelectedNode();
		}

	}
}
