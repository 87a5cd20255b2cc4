/*
 * Handles the main window's events and renders comparison results into Xceed grids.
 * DisplayDifferencesResults binds rows of per-node values to a grid and compares each row
 * case-insensitively against its first non-null value, counting and highlighting mismatches and
 * turning KB and HTTP strings into link cells; its finally block then applies edition limits, the
 * difference label, the splitter and column widths. The AD and IP scan paths run only in the Pro
 * edition; they wrap the names the user selects as ComputerToScan objects and pass them to
 * BulkImport. The node context menu is rebuilt on every tree click from the enabled state of the
 * main menu items, and several EnabledChanged handlers copy a menu item's enabled state onto its
 * toolbar button. Each expert toggle stores a UserOptions flag, then ProcessExperts rebuilds every
 * "Registry Experts" subtree and recomputes differences.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Data;
using System.IO;
using System.Data.OleDb;
using Xceed.Grid;
using Xceed.SmartUI;

namespace SysCompare
{
	internal partial class MainForm : Form
	{
		#region Display Differences and number of differences found
		/// <summary>
		/// Fills the grid from resultsArray. Cell 0 of each row is the property name, and cell j
		/// holds the value for nodeNamesInComparison[j-1], as the column titles set at the end
		/// show. A NullReferenceException anywhere in the binding or cell pass is swallowed, so the
		/// finally block still finishes the layout and the difference label with whatever was
		/// counted so far.
		/// </summary>
		private void DisplayDifferencesResults(ArrayList nodeNamesInComparison, object[][] resultsArray, GridControl grid, string section)
		{
			// Counts mismatching cells, not rows. For a row of "On", "on", "Off", the base is
			// "On", "on" matches after upper-casing and "Off" adds 1. A row whose other three
			// values each differ from the base adds 3.
			int numberOfDifferences = 0;
			//take the first non-empty value column as the base
			//step through each of the subsequent columns comparing values.
			//if any differ then we need to set the errordescription property of that row
			//and set the forecolor of that row to red
			try
			{
				// Binding uses an empty data member, so the jagged array itself is the data
				// source. BeginInit below then brackets the per-cell edits made after binding.
				ClearGrid(grid);
				grid.ApplyStyleSheet(_activeStyleSheet);
				grid.SetDataBinding(resultsArray, "");
				grid.EndInit();
				//check error blink state
				if (UserOptions.BlinkErrors)
				{
					// BlinkIfDifferentError makes the grid blink on the ErrorDescription set for
					// rows that contain a difference.
					grid.ErrorBlinkStyle = ErrorBlinkStyle.BlinkIfDifferentError;
				}
				else
				{
					grid.ErrorBlinkStyle = ErrorBlinkStyle.NeverBlink;
				}

				grid.BeginInit();
				foreach (Xceed.Grid.DataRow rowDetailsPane in grid.DataRows)
				{
					// Rows with no property name are skipped entirely, so they get no comparison,
					// hover handlers or link formatting.
					if (rowDetailsPane.Cells[0].Value != null)
					{

						// The base resets for each row and is taken from the first non-null value
						// column. Null cells are never compared, so a node that lacks a value does
						// not count as a difference.
						string baseRowValue = null;
						for (int j = 1; j < rowDetailsPane.Cells.Count; j++)
						{
							if (rowDetailsPane.Cells[j].Value != null)
							{
								if (baseRowValue == null)
								{
									// The base cell is then compared with itself below, which
									// never counts.
									baseRowValue = rowDetailsPane.Cells[j].Value.ToString();
								}
								//compare already displayed value with this record.
								if (rowDetailsPane.Cells[j].Value != null && rowDetailsPane.Cells[j].Value.ToString().ToUpperInvariant() != baseRowValue.ToUpperInvariant())
								{
									// The count grows even when HighlightDifferences is off, so
									// the label still reports the true total.
									numberOfDifferences++;
									if (UserOptions.HighlightDifferences)
									{
										rowDetailsPane.ErrorDescription = "Difference Detected";
										rowDetailsPane.ForeColor = Color.Red;
										rowDetailsPane.ReportStyle.ForeColor = Color.Red;
									}
								}
								//add mouse hover event
								rowDetailsPane.Cells[j].MouseEnter += new EventHandler(ShowTip);
								//remove hover event
								rowDetailsPane.Cells[j].MouseLeave += new EventHandler(DetailsDisplay_MouseLeave);

								//Check if there's an integer value
								if (section == "File System (Expert)" || section == "Terminal Server (Expert)" || section == "Memory Management (Expert)" || section == "TCP-IP (Expert)" || section == "Lanman Workstation (Expert)" || section == "Lanman Server (Expert)")
								{
									int intValue = 0;
									// A non-string value gives null through the as-cast, so
									// TryParse fails and the cell is left unchanged. For "4096"
									// the cell becomes "0x00001000 (4096)". The rewritten text is
									// what the link regexes below then see.
									if ((UserOptions.ShowHexValues) && (Int32.TryParse(rowDetailsPane.Cells[j].Value as string, out intValue)))
									{
										rowDetailsPane.Cells[j].Value = String.Format("0x{0:X8} ({0})", intValue);
									}
								}
								// Case-insensitive, and anchored at the start: a value beginning
								// with KB or Q followed by six digits matches. "kb123456x" gives
								// the match "kb123456", while "Q12345" (five digits) fails.
								Match linkToKB = Regex.Match(rowDetailsPane.Cells[j].Value as string, @"(?i)(^KB|^Q)(\d{6})");

								if (linkToKB.Success)
								{
									// The matched text, including its KB or Q prefix, is appended
									// to the knowledge-base address and kept in the cell's Tag for
									// the click handler attached below.
									string linkURL = "http://support.microsoft.com/kb/" + linkToKB.Value;
									rowDetailsPane.Cells[j].Tag = linkURL;

									//create hyperlink label
									LinkLabel linkKB = new LinkLabel();
									// A LinkLabel viewer bound to its Text property draws the cell
									// value as a hyperlink.
									rowDetailsPane.Cells[j].CellViewerManager = new Xceed.Grid.Viewers.CellViewerManager(linkKB, "Text");
									rowDetailsPane.Cells[j].Click += new EventHandler(eventHyperlinkCell_Click);
									rowDetailsPane.Cells[j].MouseEnter += new EventHandler(eventHyperlinkCell_MouseEnter);
									rowDetailsPane.Cells[j].MouseLeave += new EventHandler(eventHyperlinkCell_MouseLeave);
								}

								//Search for HTTP address
								Match httpAddress = Regex.Match(rowDetailsPane.Cells[j].Value as string, @"(?i)http://([^\.]+\.)?([^\.]+)\.com.*");
								if (httpAddress.Success)
								{
									LinkLabel lnkHTTP = new LinkLabel();
									rowDetailsPane.Cells[j].CellViewerManager = new Xceed.Grid.Viewers.CellViewerManager(lnkHTTP, "Text");

									rowDetailsPane.Cells[j].Click += new EventHandler(eventHyperlinkCell_Click);
									rowDetailsPane.Cells[j].MouseEnter += new EventHandler(eventHyperlinkCell_MouseEnter);
									rowDetailsPane.Cells[j].MouseLeave += new EventHandler(eventHyperlinkCell_MouseLeave);
								}
							}
						}
					}
				}

				// Titles follow the node order: column 0 is "Property" and column i+1 takes node
				// i's name. For nodes A and B the titles are Property, A, B.
				grid.Columns[0].Title = "Property";
				for (int i = 0; i < nodeNamesInComparison.Count; i++)
				{
					grid.Columns[i + 1].Title = nodeNamesInComparison[i].ToString();
				}
			}
			catch (NullReferenceException)
			{
			}
			finally
			{
				// Runs even after the swallowed exception. In the Lite edition the listed
				// sections, and any section whose name contains EXPERT in any case, are cleared
				// and replaced by the upgrade panel instead of the results.
				if (_edition == SoftwareEdition.Lite)
				{
					if (section == "System Patches" || section == "Problem Devices" || section == "Installed Applications" || section == "Group Policy Objects" || section.ToUpperInvariant().Contains("EXPERT") || section == "Drivers" || section == "Services")
					{
						grid.Clear();
						grid.EndInit();
						this.panelRightNavigation.Visible = false;
						this.panelUpgradeNow.Dock = DockStyle.Fill;
						splitContainer1.Panel2MinSize = _quickLaunchStaticWidth;
						// Keeps the right panel at least _quickLaunchStaticWidth wide. With a form
						// width of 1000 and a static width of 250, a splitter distance of 800 is
						// pulled back to 750.
						if ((splitContainer1.SplitterDistance) > (this.Width - _quickLaunchStaticWidth))
							splitContainer1.SplitterDistance = this.Width - _quickLaunchStaticWidth;
						hiddenTabControl.SelectedTab = LiteLimitTab;
					}
					else
					{
						readyGridToDisplay(SortDirection.None, grid);
					}
				}
				else
				{
					readyGridToDisplay(SortDirection.None, grid);
				}
				// The export grid is filled off-screen, so it must not overwrite the on-screen
				// difference label. The count chooses the singular or plural wording.
				if (grid != gridControlExportUse)
				{
					if (numberOfDifferences == 1)
					{
						labelHighLightBigLine.Text = "1 Difference Detected in this Category";
					}
					else
					{
						labelHighLightBigLine.Text = numberOfDifferences.ToString() + " Differences Detected in this Category";
					}
					labelHighLightBigLine.ForeColor = Color.Red;
					labelHighLightBigLine.Visible = true;
				}
				try
				{
					// Position 1 keeps the Property column fixed while the value columns scroll.
					// If the grid rejects the position, the exception is ignored and column sizing
					// still runs.
					if (UserOptions.FixedColumnSplitter)
					{
						grid.FixedColumnSplitter.Visible = true;
						grid.FixedColumnSplitter.Position = 1;
					}
					else
					{
						grid.FixedColumnSplitter.Visible = false;
					}
				}
				catch (ArgumentOutOfRangeException)
				{
				}
				try
				{
					// The full-width option fits every column to its content; otherwise only the
					// Property column is fitted and the value columns keep their widths.
					if (UserOptions.DisplayColumnsFullWidth)
					{
						foreach (Column dataColumn in grid.Columns)
						{
							dataColumn.Width = dataColumn.GetFittedWidth();
						}
					}
					else
					{
						grid.Columns[0].Width = grid.Columns[0].GetFittedWidth();
					}
				}
				catch (ArgumentOutOfRangeException)
				{
				}
			}
		}

		/// <summary>
		/// Divides the space left after the row selector among the columns. One column fills it
		/// all. With two, the Property column is fitted and column 1 takes the rest only if more
		/// than 20 pixels remain. With more, the rest is split evenly: 900 available, Property 200
		/// and 4 columns gives (900-200)/3 = 233 each, applied only when above 100.
		/// </summary>
		private void AdjustDetailsPaneSize(GridControl grid)
		{
			if ((grid.Columns.Count > 0) && (grid.DataRows.Count > 0))
			{
				if (grid.Columns.Count == 1)
				{
					grid.Columns[0].Width = grid.DisplayRectangle.Width - grid.RowSelectorPane.Width;
				}
				else
				{
					grid.Columns[0].Width = grid.Columns[0].GetFittedWidth();
					if (grid.Columns.Count == 2)
					{
						if ((grid.DisplayRectangle.Width - grid.RowSelectorPane.Width - grid.Columns[0].Width) > 20)
						{
							grid.Columns[1].Width = grid.DisplayRectangle.Width - grid.RowSelectorPane.Width - grid.Columns[0].Width;
						}
					}
					else if (grid.Columns.Count > 2)
					{
						int columnWidth = (grid.DisplayRectangle.Width - grid.RowSelectorPane.Width - grid.Columns[0].Width) / (grid.Columns.Count - 1);
						if (columnWidth > 100)
						{
							for (int i = 1; i < DetailsPane.Columns.Count; i++)
							{
								grid.Columns[i].Width = columnWidth;
							}
						}
					}
				}
			}
			// Runs even for an empty grid and lets pending window messages, such as the repaint
			// after resizing, be processed before returning.
			Application.DoEvents();
		}

		#endregion
		#region ScanTools
		private void toolADScan_Click(object sender, SmartItemClickEventArgs e)
		{
			QueryADForComputers();
		}

		/// <summary>
		/// Pro edition only; other editions get UnlicensedFeatureAlert. The wait cursor covers the
		/// browser dialog and the import, and the finally block restores it even when a
		/// CustomException is swallowed.
		/// </summary>
		private void QueryADForComputers()
		{
			if (_edition == SoftwareEdition.Pro)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;
					ADBrowser addForm = new ADBrowser();
					if (addForm.ShowDialog() == DialogResult.OK)
					{
						if (addForm.SelectedComputers.Count > 0)
						{
							ArrayList servReferences = new ArrayList();
							// Each selected name becomes a ComputerToScan with only ComputerName
							// set. Cancelling the dialog, or choosing no computers, imports
							// nothing.
							foreach (string child in addForm.SelectedComputers)
							{
								ComputerToScan childServer = new ComputerToScan();
								childServer.ComputerName = child;
								servReferences.Add(childServer);
							}
							// Interactive scan paths pass false here; the AutoScan load in
							// MainForm_Shown passes true.
							BulkImport(servReferences, false);
						}
					}
				}
				catch (CustomException)
				{
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}
			}
			else
			{
				UnlicensedFeatureAlert();
			}
		}

		private void buttonQueryAD_Click(object sender, EventArgs e)
		{
			QueryADForComputers();
		}

		private void buttonAddServer_Click(object sender, EventArgs e)
		{
			addNode();
		}

		private void buttonBulkImport_Click(object sender, EventArgs e)
		{
			// Starts a bulk import with an empty list, unlike the AD and IP paths, which pass
			// prepared names.
			BulkImport(new ArrayList(), false);
		}

		private void buttonOpenScan_Click(object sender, EventArgs e)
		{
			openFile(null);
		}

		private void menuItemRefreshNode_EnabledChanged(object sender, EventArgs e)
		{
			// Each of these EnabledChanged handlers copies the menu item's enabled state onto its
			// toolbar button, so the two stay in step.
			toolBarRefreshServer.Enabled = menuItemRefreshNode.Enabled;
		}

		private void menuItemRemove_EnabledChanged(object sender, EventArgs e)
		{
			toolBarRemoveSystem.Enabled = menuItemRemove.Enabled;
		}

		private void menuItemPrint_EnabledChanged(object sender, EventArgs e)
		{
			toolBarPrint.Enabled = menuItemPrint.Enabled;
		}

		private void menuItemExportExcel_EnabledChanged(object sender, EventArgs e)
		{
			toolBarExportExcel.Enabled = menuItemExportExcel.Enabled;
		}

		private void toolBarExportExcel_Click(object sender, SmartItemClickEventArgs e)
		{
			ExportToExcel();
		}

		private void buttonScanIP_Click(object sender, EventArgs e)
		{
			ScanByIP();
		}

		/// <summary>
		/// Same flow as the AD path, but the addresses come from the static
		/// IPSubnetDialog.SelectedAddresses. There is no wait cursor and no exception handling
		/// here.
		/// </summary>
		private void ScanByIP()
		{
			if (_edition == SoftwareEdition.Pro)
			{
				IPSubnetDialog ipDialog = new IPSubnetDialog();
				if (ipDialog.ShowDialog() == DialogResult.OK)
				{
					if (IPSubnetDialog.SelectedAddresses.Count > 0)
					{
						ArrayList servReferences = new ArrayList();
						foreach (string child in IPSubnetDialog.SelectedAddresses)
						{
							ComputerToScan childServer = new ComputerToScan();
							childServer.ComputerName = child;
							servReferences.Add(childServer);
						}
						BulkImport(servReferences, false);
					}
				}
			}
			else
			{
				UnlicensedFeatureAlert();
			}
		}

		private void buttonBuyLicense_Click(object sender, EventArgs e)
		{
			// Process.Start hands the address to the system's default handler, normally the web
			// browser.
			System.Diagnostics.Process.Start("http://www.vendor.example/licensing.html");
		}
		#endregion
		#region MainForm_Events
		private void panelRightNavigation_EnabledChanged(object sender, EventArgs e)
		{
			ShowPurchaseIcon();
		}

		/// <summary>
		/// Only ever shows the purchase controls; disabling the panel does not hide them again.
		/// </summary>
		private void ShowPurchaseIcon()
		{
			if (panelRightNavigation.Enabled == true)
			{
				this.buttonPurchaseLicense.Visible = true;
				this.labelPurchaseLicense.Visible = true;
			}
		}

		private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Re-fits the details grid whenever the user moves the splitter.
			AdjustDetailsPaneSize(DetailsPane);
		}

		private void menuItemBulkScan_Click(object sender, SmartItemClickEventArgs e)
		{
			BulkImport(new ArrayList(), false);
		}

		private void menuItemADScan_Click(object sender, SmartItemClickEventArgs e)
		{
			QueryADForComputers();
		}

		private void menuItemIPScan_Click(object sender, SmartItemClickEventArgs e)
		{
			ScanByIP();
		}

		private void buttonHighlightsClose_Click(object sender, EventArgs e)
		{
			// Hides the highlights only for now, unlike pictureBoxCloseHighLights_Click, which
			// also stores the choice.
			splitterHighlights.Visible = false;
		}

		private void toolIPScan_Click(object sender, SmartItemClickEventArgs e)
		{
			ScanByIP();
		}
		#endregion
		#region ContextMenuBehavior

		/// <summary>
		/// Clears the shared menu on every tree click, left or right, then rebuilds it on a right
		/// click. The clicked node is selected first so later menu actions work on it. Folder
		/// nodes, whose Tag is an ArrayList, get the remove-folder item; other nodes get
		/// remove-node.
		/// </summary>
		private void NavigationTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			this.contextMenuNodes.Items.Clear();
			if (e.Button == MouseButtons.Right)
			{
				this.NavigationTree.SelectedNode = e.Node;

				if (menuItemRemove.Enabled)
				{
					if (NavigationTree.SelectedNode.Tag is ArrayList)
					{
						this.contextMenuNodes.Items.Add(removeFoldertoolStripMenuItem);
					}
					else
					{
						this.contextMenuNodes.Items.Add(removeNodeToolStripMenuItem);
					}
				}
				if (menuItemRefreshNode.Enabled)
				{
					this.contextMenuNodes.Items.Add(refreshNodeToolStripMenuItem);
					this.contextMenuNodes.Items.Add(toolStripSeparator2);
					contextMenuNodes.Items.Add(this.copyNodeNamesToolStripMenuItem);
					contextMenuNodes.Items.Add(this.saveNamesToFiletoolStripMenuItem);
				}
				// The custom comparison item appears only for nodes whose Tag text is "parent",
				// and only while the main menu item is enabled.
				if (NavigationTree.SelectedNode.Tag.ToString() == "parent"
					&& this.menuItemCreateCustomView.Enabled)
				{
					this.contextMenuNodes.Items.Add(this.createCustomComparisonFolderToolStripMenuItem);
				}
				if (menuItemExportExcel.Enabled)
				{
					// A separator goes before Export only when other items precede it, so the menu
					// never starts with a separator.
					if (this.contextMenuNodes.Items.Count > 0)
						this.contextMenuNodes.Items.Add(this.toolStripSeparator1);
					this.contextMenuNodes.Items.Add(this.exportToExcelToolStripMenuItem);
				}
			}
		}

		/// <summary>
		/// When the details grid has focus, the tree items are replaced by Copy, shown only if rows
		/// are selected. An empty menu cancels the opening, so a right click with nothing to offer
		/// shows no menu.
		/// </summary>
		private void contextMenuNodes_Opening(object sender, CancelEventArgs e)
		{
			if (DetailsPane.Focused)
			{
				this.contextMenuNodes.Items.Clear();
				if (DetailsPane.SelectedRows.Count > 0)
				{
					this.contextMenuNodes.Items.Add(this.copyToolStripMenuItem);
				}
			}
			if (contextMenuNodes.Items.Count == 0)
			{
				e.Cancel = true;
			}
		}

		private void refreshNodeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RefreshScan();
		}

		private void createCustomComparisonFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			CreateCustomComparison();
		}

		/// <summary>
		/// Runs once the form is first shown. The update check is queued on the thread pool with a
		/// state of true so it does not block the UI. A file passed at startup is opened before any
		/// AutoScan profile.
		/// </summary>
		private void MainForm_Shown(object sender, EventArgs e)
		{
			if (UserOptions.AutoCheckUpdates)
			{
				// Queue up the update check
				System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(CheckForUpdate), true);
			}
			if (startupFileNameArg != null)
				openFile(startupFileNameArg);
			if (_edition == SoftwareEdition.Pro && UserOptions.AutoLoad && !string.IsNullOrEmpty(UserOptions.AutoLoadProfile))
			{
				// Any profile path containing ".scp" anywhere is opened as a scan file. Any other
				// path is read as a bulk node list and imported with true.
				if (UserOptions.AutoLoadProfile.Contains(".scp"))
				{
					if (File.Exists(UserOptions.AutoLoadProfile))
						openFile(UserOptions.AutoLoadProfile);
					else
					{
						RightAwareMessageBox.Show("Unable to locate the AutoScan file specified: \"" + UserOptions.AutoLoadProfile + "\". This file was specified in the Edit/Preferences/AutoScan menu item.", "SysCompare AutoScan File Load Error",
											   MessageBoxButtons.OK, MessageBoxIcon.Error,
											   MessageBoxDefaultButton.Button1, "open");
					}
				}
				else
				{
					ArrayList results = FileHandler.OpenBulkNodes(UserOptions.AutoLoadProfile);
					BulkImport(results, true);
				}
				// The AutoScan toggle is clicked in every AutoLoad branch, including after the
				// missing-file message.
				checkToolAutoScan.DoClick();
			}
		}

		private void removeFoldertoolStripMenuItem_Click(object sender, EventArgs e)
		{
			removeSelectedNode();
		}

		private void exportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExportToExcel();
		}

		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Copy.ToClipboard(DetailsPane);
		}

		/// <summary>
		/// Returns computer names by tree depth, using each node's Name rather than its Text. A
		/// level-2 node gives its own name. A level-1 folder gives its children's names, one per
		/// line with a trailing line break. Deeper nodes climb to their level-2 ancestor, so a
		/// level-4 node goes up twice. A level-0 node returns null.
		/// </summary>
		private string getSelectedComputerNames()
		{
			StringBuilder sb = new StringBuilder();
			if (NavigationTree.SelectedNode.Level == 2)
			{
				//only one node is selected, add this value
				return NavigationTree.SelectedNode.Name;
			}
			else if (this.NavigationTree.SelectedNode.Level == 1)
			{
				foreach (TreeNode tn in NavigationTree.SelectedNode.Nodes)
				{
					sb.AppendLine(tn.Name);
				}
				return sb.ToString();
			}
			else if (this.NavigationTree.SelectedNode.Level > 2)
			{
				TreeNode n = this.NavigationTree.SelectedNode;
				while (n.Level > 2)
				{
					n = n.Parent;
				}
				if (n.Level == 2)
				{
					return n.Name;
				}
			}
			return null;
		}

		private void toolStripMenuItemCopyNodeNames_Click(object sender, EventArgs e)
		{
			// The copy and save handlers, in both the context menu and the main menu, all share
			// getSelectedComputerNames.
			Clipboard.SetDataObject(getSelectedComputerNames());
		}

		private void saveNamesToFiletoolStripMenuItem_Click(object sender, EventArgs e)
		{
			FileHandler.SaveTextFile(getSelectedComputerNames());
		}

		private void menuItemCopyNodeNames_Click(object sender, SmartItemClickEventArgs e)
		{
			Clipboard.SetDataObject(getSelectedComputerNames());
		}

		private void menuItemSaveNodeNames_Click(object sender, SmartItemClickEventArgs e)
		{
			FileHandler.SaveTextFile(getSelectedComputerNames());
		}
		#endregion

		#region Lite Stuff

		private void buttonUpgrade_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.vendor.example/licensing.html");
		}

		private void buttonNavigate_Click(object sender, EventArgs e)
		{
			//nop
		}

		#endregion

		private void linkLabelVisitGALMELIA_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the compiled help file at the given topic id.
			Help.ShowHelp(this, "SysCompare Help.chm", HelpNavigator.TopicId, "310");
		}

		private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
		{
			// While any of the three side panels is visible, the right panel keeps its static
			// width; otherwise it may shrink to 100 pixels.
			if (this.panelUpgradeNow.Visible || this.panelRightNavigation.Visible || this.panelMissingCategory.Visible)
			{
				this.splitContainer1.Panel2MinSize = _quickLaunchStaticWidth;
			}
			else
			{
				splitContainer1.Panel2MinSize = 100;
			}
		}

		private void menuItemCustomQueryDialog_Click(object sender, SmartItemClickEventArgs e)
		{
			// Shown modally; the dialog result is not used.
			CustomQueryDialog queryDialog = new CustomQueryDialog();
			queryDialog.ShowDialog();
		}

		private void checkMenuItemLanmanServer_Click(object sender, SmartItemClickEventArgs e)
		{
			// Each expert toggle stores its checked state first, because UpdateExperts reads
			// UserOptions when it rebuilds the tree.
			UserOptions.ExpertLanmanServer = checkMenuItemLanmanServer.Checked;
			ProcessExperts();
		}

		/// <summary>
		/// Recurses through every root node, then recomputes differences over _listOfNodes, so
		/// views built on the Differences folder reflect the new set of experts.
		/// </summary>
		private void ProcessExperts()
		{
			//This method gets called whenever the visible state of an expert visualization needs to change.
			//It rebuilds the expert nodes of the NavigationTree
			//and recomputes the differences
			foreach (TreeNode node in NavigationTree.Nodes)
			{
				UpdateExperts(node);
			}
			ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
		}

		/// <summary>
		/// Acts only on nodes whose text is "Registry Experts", compared without regard to case,
		/// and whose parent's Tag is a ComputerScan. Its children are rebuilt in a fixed order:
		/// Lanman Server, Lanman Workstation, TCP-IP, Memory Management, Terminal Server, File
		/// System. An expert already in the scan's ExpertsCollection, keyed by the same display
		/// name, is reused so its results survive; otherwise a new expert object is attached.
		/// </summary>
		private void UpdateExperts(TreeNode node)
		{
			//This method only has any effect on nodes that are Registry Experts
			if (string.Compare(node.Text, "Registry Experts", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				//The first action is to clear the existing nodes from the NavigationTree
				//We just clear every time since we're totally recalculating the Experts Nodes every time
				//and this keeps it simple and maintains the correct ordering of the nodes.
				node.Nodes.Clear();
				if (UserOptions.ExpertLanmanServer)
				{
					TreeNode newNodeLS = new TreeNode("Lanman Server", 35, 35);
					if ((node.Parent.Tag as ComputerScan).ExpertsCollection.ContainsKey("Lanman Server"))
					{
						//If we have a reference to the original Expert object we re-use it
						//This will happen if we're refreshing or changing settings after a report has already been built.
						newNodeLS.Tag = (node.Parent.Tag as ComputerScan).ExpertsCollection["Lanman Server"];
					}
					else
					{
						//If it's not in the collection, create a new one
						newNodeLS.Tag = new ExpertLanmanServer();
					}
					node.Nodes.Add(newNodeLS);
				}
				if (UserOptions.ExpertLanmanWorkstation)
				{
					TreeNode newNodeLW = new TreeNode("Lanman Workstation", 36, 36);
					if ((node.Parent.Tag as ComputerScan).ExpertsCollection.ContainsKey("Lanman Workstation"))
					{
						//This will happen if we're refreshing or changing settings after a report has already been built.
						newNodeLW.Tag = (node.Parent.Tag as ComputerScan).ExpertsCollection["Lanman Workstation"];
					}
					else
					{
						newNodeLW.Tag = new ExpertLanmanWorkstation();
					}
					node.Nodes.Add(newNodeLW);
				}
				if (UserOptions.ExpertTCPIP)
				{
					TreeNode newNodeTCPIP = new TreeNode("TCP-IP", 37, 37);
					if ((node.Parent.Tag as ComputerScan).ExpertsCollection.ContainsKey("TCP-IP"))
					{
						//This will happen if we're refreshing or changing settings after a report has already been built.
						newNodeTCPIP.Tag = (node.Parent.Tag as ComputerScan).ExpertsCollection["TCP-IP"];
					}
					else
					{
						newNodeTCPIP.Tag = new ExpertTCPIP();
					}
					node.Nodes.Add(newNodeTCPIP);
				}
				if (UserOptions.ExpertMemoryMgmt)
				{
					TreeNode newNodeMM = new TreeNode("Memory Management", 38, 38);
					if ((node.Parent.Tag as ComputerScan).ExpertsCollection.ContainsKey("Memory Management"))
					{
						//This will happen if we're refreshing or changing settings after a report has already been built.
						newNodeMM.Tag = (node.Parent.Tag as ComputerScan).ExpertsCollection["Memory Management"];
					}
					else
					{
						newNodeMM.Tag = new ExpertMemoryMgmt();
					}
					node.Nodes.Add(newNodeMM);
				}
				if (UserOptions.ExpertTerminalServer)
				{
					TreeNode newNodeTS = new TreeNode("Terminal Server", 39, 39);
					if ((node.Parent.Tag as ComputerScan).ExpertsCollection.ContainsKey("Terminal Server"))
					{
						//This will happen if we're refreshing or changing settings after a report has already been built.
						newNodeTS.Tag = (node.Parent.Tag as ComputerScan).ExpertsCollection["Terminal Server"];
					}
					else
					{
						newNodeTS.Tag = new ExpertTerminalServer();
					}
					node.Nodes.Add(newNodeTS);
				}
				if (UserOptions.ExpertFileSystem)
				{
					TreeNode newNodeFS = new TreeNode("File System", 40, 40);
					if ((node.Parent.Tag as ComputerScan).ExpertsCollection.ContainsKey("File System"))
					{
						//This will happen if we're refreshing or changing settings after a report has already been built.
						newNodeFS.Tag = (node.Parent.Tag as ComputerScan).ExpertsCollection["File System"];
					}
					else
					{
						newNodeFS.Tag = new ExpertFileSystem();
					}
					node.Nodes.Add(newNodeFS);
				}
			}
			// Recursion covers the whole tree. The new expert nodes are visited too, but their
			// text never matches, so they are left as they are.
			foreach (TreeNode child in node.Nodes)
			{
				UpdateExperts(child);
			}
		}

		private void checkMenuItemTCP_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.ExpertTCPIP = checkMenuItemTCP.Checked;
			ProcessExperts();
		}

		private void checkMenuItemMemoryMgmt_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.ExpertMemoryMgmt = checkMenuItemMemoryMgmt.Checked;
			ProcessExperts();
		}

		private void checkMenuItemLanmanWorkstation_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.ExpertLanmanWorkstation = checkMenuItemLanmanWorkstation.Checked;
			ProcessExperts();
		}

		private void checkMenuItemTerminalServer_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.ExpertTerminalServer = checkMenuItemTerminalServer.Checked;
			ProcessExperts();
		}

		private void checkMenuItemFileSystem_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.ExpertFileSystem = checkMenuItemFileSystem.Checked;
			ProcessExperts();
		}

		private void menuItemSave_EnabledChanged(object sender, EventArgs e)
		{
			toolBarSave.Enabled = menuItemSave.Enabled;
		}

		private void menuItemOpenHelp_Click(object sender, SmartItemClickEventArgs e)
		{
			Help.ShowHelp(this, "SysCompare Help.chm", HelpNavigator.TopicId, "300");
		}

		private void NavigationTree_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Delete removes only computer-scan nodes. With nothing selected, SelectedNode is
				// null, and the resulting exception is swallowed.
				if ((NavigationTree.SelectedNode.Tag is ComputerScan) && (e.KeyCode == Keys.Delete))
				{
					removeSelectedNode();
				}
			}
			catch (NullReferenceException)
			{
				//nop
			}
		}

		private void NavigationTree_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void checkToolExpandColumns_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.DisplayColumnsFullWidth = checkToolExpandColumns.Checked;
			// Display options re-render the selected node, so DisplayDifferencesResults applies
			// the new setting straight away.
			ShowGridResults(NavigationTree.SelectedNode, DetailsPane);
		}

        private void checkToolSplitter_Click(object sender, SmartItemClickEventArgs e)
        {
            UserOptions.FixedColumnSplitter = checkToolSplitter.Checked;
            ShowGridResults(NavigationTree.SelectedNode, DetailsPane);
        }

		private void checkMenuItemLargeIcons_Click(object sender, SmartItemClickEventArgs e)
		{
			// Each icon size pairs a tree indent (35, 27 or 19) with the matching image list.
			UserOptions.IconSize = UserOptions.LargeIcon;
			NavigationTree.Indent = 35;
			NavigationTree.ImageList = imageListTreeIconsLarge;
		}

		private void checkMenuItemSmallIcons_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.IconSize = UserOptions.SmallIcon;
			NavigationTree.Indent = 19;
			NavigationTree.ImageList = imagelistTreeIconsSmall;
		}

		private void pictureBoxCloseHighLights_Click(object sender, EventArgs e)
		{
			splitterHighlights.Visible = false;
			// Unlike buttonHighlightsClose_Click, this also saves the choice in ShowHighlights.
			UserOptions.ShowHighlights = false;
		}

		private void checkMenuItemMediumIcons_Click(object sender, SmartItemClickEventArgs e)
		{
			UserOptions.IconSize = UserOptions.MediumIcon;
			NavigationTree.Indent = 27;
			NavigationTree.ImageList = imagelistTreeIconsMedium;
		}

		private void checkToolAutoScan_EnabledChanged(object sender, EventArgs e)
		{
			// Keeps the menu's AutoScan item enabled in step with the toolbar toggle.
			checkMenuItemAutoScan.Enabled = checkToolAutoScan.Enabled;
		}

		private void checkMenuItemAutoScan_Click(object sender, SmartItemClickEventArgs e)
		{
			// The menu check drives the toolbar toggle, which SetAutoRefresh then reads.
			checkToolAutoScan.Checked = checkMenuItemAutoScan.Checked;
			SetAutoRefresh();
		}

		private void checkMenuItemShowHexValues_Click(object sender, SmartItemClickEventArgs e)
		{
			// Takes effect only in the expert sections that DisplayDifferencesResults checks by
			// name.
			UserOptions.ShowHexValues = checkMenuItemShowHexValues.Checked;
			//refresh results pane
			ShowGridResults(NavigationTree.SelectedNode, DetailsPane);
		}

		private void hiddenTabControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Marks every key as handled so the hidden tab control does not act on keyboard input.
			e.Handled = true;
		}

		private void menuItemSendDiagLog_Click(object sender, SmartItemClickEventArgs e)
		{
			//Try to use MAPI to open Outlook (or whatever default e-mail app exists)
			//and prepopulate with the user's log file and send it to SysCompare support.
			//If no log file is available, tell the user how to create one.
			string logFile = System.Environment.GetEnvironmentVariable(@"temp") + @"\syscompare.log";
			if (File.Exists(logFile))
			{
				MAPI mapi = new MAPI();
				mapi.AddAttachment(logFile);
				mapi.AddRecipientTo("support@vendor.example");
				mapi.SendMailPopup("SysCompare Diagnostic Log", null);
			}
			else
			{
				RightAwareMessageBox.Show("There is no diagnostic log found. Please ensure logging is enabled in Preferences and repeat your process before attempting to send us your log. Thanks!", "Diagnostic Log Not Found",
										   MessageBoxButtons.OK, MessageBoxIcon.Information,
										   MessageBoxDefaultButton.Button1, "nodiaglog");
			}
		}
	}
}
