/*
 * Handles the main window's menu, toolbar and timer actions for removing, rescanning and
 * auto-rescanning scanned computers, plus update checks, license install, options and custom
 * comparison views. Scans live in two places that must stay in step: the static _listOfNodes list
 * and the nodes of NavigationTree, whose root holds folders indexed by NavFolders. Every path that
 * removes or adds a scan updates both, then either recomputes the Differences folder or clears it
 * when fewer than two scans remain. The AutoScan timer counts ticks in refreshIntervalCounter and,
 * once the configured interval passes, runs a quiet bulk rescan that replaces the old nodes and
 * can raise email, file and event log alerts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.MenuBar;
using Xceed.SmartUI.Controls.ToolBar;

namespace SysCompare
{
	internal partial class MainForm : Form 
	{

		#region Toolbar and Detailsbar Event handlers

		private void removeNodeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			removeSelectedNode();
		}

		/// <summary>
		/// A Tag of ArrayList marks a node that holds no scan of its own, so only the tree node is
		/// dropped and _listOfNodes is left alone.
		/// </summary>
		private void removeSelectedNode()
		{
			if (NavigationTree.SelectedNode.Tag is ArrayList)
			{
				NavigationTree.SelectedNode.Remove();
			}
			else
			{
				// RemoveCurrentNode works on the current selection and returns the scan it took
				// out of the tree, or null, in which case nothing else changes.
				ComputerScan removedComputer = RemoveCurrentNode();

				if (removedComputer != null)
				{
					_listOfNodes.Remove(removedComputer);
					ClearGrid(DetailsPane);
					ReadyGridToDisplay();
					// Differences need at least two scans to compare, so with one or zero left the
					// Differences folder is cleared rather than recomputed.
					if (_listOfNodes.Count > 1)
					{
						ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
					}
					else
					{
						ClearDifferences();
					}
				}
			}
			// Runs on both branches so menu items always reflect the tree after a removal.
			UpdateMenuControls();
		}

		private void MenuWebsite_Click(object sender, SmartItemClickEventArgs e)
		{
			Process.Start("http://www.vendor.example");
		}

		private void menuItemVersionCheck_Click(object sender, SmartItemClickEventArgs e)
		{
			// The check runs on the UI thread, so the window stays blocked until the web request
			// returns; the wait cursor shows this.
			Cursor = Cursors.WaitCursor;
			CheckForUpdate(false);
			Cursor = Cursors.Default;
		}

		private static void CheckForUpdate(object silent)
		{
			// Names the thread only if it has no name yet, because a thread's name can be set just
			// once.
			if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "UpdateChecker";

			// Starts as true so that a WebException raised before the cast still takes the silent
			// path.
			bool isSilent = true;
			try
			{
				// silent is an object so the method can also be started as a thread callback;
				// true means stay silent unless an update is found.
				isSilent = (bool)silent;
				string newVersionURL = WebHandler.CheckVersionOnWebsite();
				//No new Version, otherwise return the URL
				if ((newVersionURL.Length == 0) && (!isSilent))
				{

					RightAwareMessageBox.Show("This version is current. No updates are needed.", "SysCompare Update",
													MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, "update");
				}
				else if (newVersionURL.Length > 0)
				{
					DialogResult choice = DialogResult.OK;
					choice = RightAwareMessageBox.Show("An updated version is available. Click OK to access the download site.", "SysCompare Update",
						MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, "update");
					if (choice == DialogResult.OK)
					{
						Process.Start(newVersionURL);
					}

				}
			}
			catch (WebException)
			{
				// Network failures are swallowed during silent checks; only a user-requested check
				// reports them.
				if (!isSilent)
				{

					RightAwareMessageBox.Show("Unable to verify latest version. Please try again later.", "SysCompare Update",
											 MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "update");
				}

			}

		}

		private void menuItemOnlineHelp_Click(object sender, SmartItemClickEventArgs e)
		{
			Help.ShowHelp(this, "SysCompare Help.chm", HelpNavigator.TopicId, "2010");
		}

		private void menuItemBuy_Click(object sender, SmartItemClickEventArgs e)
		{
			Process.Start("http://www.vendor.example/licensing.html");
		}

		private void menuItemApplyLicense_Click(object sender, SmartItemClickEventArgs e)
		{
			ArrayList licenseInfo = FileHandler.OpenLicense();
			// A count of zero means no license lines were read, and nothing is written or
			// restarted.
			if (licenseInfo.Count != 0)
			{
				// Each CreateSubKey opens the subkey or creates it if missing, so the chain works
				// on a first install; the result is kept in the key field.
				key = Registry.CurrentUser.CreateSubKey("AppEvents").CreateSubKey("EventLabels").CreateSubKey("SystemDefualt");

				// ArrayList is copied into a string array because RegistryKey.SetValue stores a
				// string array as a multi-string value.
				string[] arrayOfLicenseInfo = new string[licenseInfo.Count];
				licenseInfo.CopyTo(arrayOfLicenseInfo);
				key.SetValue("Lic", arrayOfLicenseInfo);

				DialogResult choice = RightAwareMessageBox.Show("Click Ok to apply license file and restart SysCompare. To keep using SysCompare Pro for now and apply the license the next time you start SysCompare, click Cancel.", 
												"SysCompare Pro License Install", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, "license");
				// Restart applies the license now; on Cancel the value is already stored and is
				// read on the next start.
				if (choice == DialogResult.OK)
					Application.Restart();
			}
		}

		private void menuItemRemove_Click(object sender, SmartItemClickEventArgs e)
		{
			removeSelectedNode();
		}

		private void toolBarRefreshServer_Click(object sender, SmartItemClickEventArgs e)
		{
			RefreshScan();
		}

		private void RefreshScan()
		{
			Cursor = Cursors.WaitCursor;
			// Level 1 is a folder under the root, so every scan in that folder is refreshed;
			// deeper selections refresh only the one computer they belong to.
			if (NavigationTree.SelectedNode.Level == 1)
			{
				TreeNodeCollection folderNodes = NavigationTree.SelectedNode.Nodes;
				// With more than one computer a BulkStatus dialog scans them together; a folder
				// with one or none goes through the single-node path below.
				if (NavigationTree.SelectedNode.Nodes.Count > 1)
				{
					// Only name and credentials are carried into ComputerToScan, so the new scan
					// starts from scratch rather than reusing old results.
					ArrayList computersToScan = new ArrayList();

					foreach (TreeNode refreshMe in folderNodes)
					{
						ComputerScan cs = refreshMe.Tag as ComputerScan;
						ComputerToScan cts = new ComputerToScan();
						cts.ComputerName = cs.Name;
						cts.Password = cs.Password;
						cts.UserName = cs.UserName;
						computersToScan.Add(cts);
					}
					BulkStatus scanStatus = new BulkStatus(computersToScan, true);

					// Nothing is removed or added unless the bulk dialog ends with OK, so
					// cancelling leaves the old scans in place.
					if (scanStatus.ShowDialog() == DialogResult.OK)
					{
						// Old nodes are replaced only in folders other than saved views, so saved
						// views keep their earlier scan next to the new one.
						// Removing a node changes the selection and the folder's nodes, so both are read first.
						bool replace = (NavigationTree.SelectedNode.Tag is NavFolders) &&
							((NavFolders)NavigationTree.SelectedNode.Tag != NavFolders.SavedViews);
						// Iterates over a copy because removeSpecificNode deletes from
						// folderNodes, which would break enumeration of the live collection.
						foreach (TreeNode removeMe in new ArrayList(folderNodes))
						{
							if (replace)
							{
								removeSpecificNode(removeMe);
							}
						}
						// Only scans that succeeded come back in ValidNodes, and all of them go to
						// CurrentSystems whatever folder was refreshed.
						foreach (ComputerScan newlyAddedNode in scanStatus.ValidNodes)
						{
							_listOfNodes.Add(newlyAddedNode);
							AddNodeToTree(newlyAddedNode, NavFolders.CurrentSystems);
						}
						toggleContentMenu(true);
						// Recomputed once after all additions, even though each removal above
						// already recomputed against the shrinking list.
						ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
					}
				}
				else
				{
					foreach (TreeNode refreshMe in folderNodes)
					{
						ComputerScan oldScan = refreshMe.Tag as ComputerScan;
						//This is in case this is a refreshed scan to overwrite
						ComputerScan newScan = new ComputerScan(refreshMe.Name.ToUpperInvariant(), oldScan.UserName, oldScan.Password, null);

						// The new scan is added before the old node is removed, so the computer
						// never disappears from the tree during the refresh.
						QueryAndAddNode(newScan);
						if ((NavigationTree.SelectedNode.Tag is NavFolders) &&
							((NavFolders)NavigationTree.SelectedNode.Tag != NavFolders.SavedViews))
						{
							removeSpecificNode(refreshMe);
						}
					}
				}
			}
			else
			{
				object refreshMe = new object();
				if (NavigationTree.SelectedNode.Tag is ComputerScan)
				{
					refreshMe = NavigationTree.SelectedNode.Tag;
				}
				else
				{
					TreeNode parent = NavigationTree.SelectedNode;
					//Traverses up tree to find server node
					for (int i = 0; i <= NavigationTree.SelectedNode.Level; i++)
					{
						if (parent.Tag is ComputerScan)
						{
							refreshMe = parent.Tag;
							break;
						}
						else
						{
							parent = parent.Parent;
						}
					}
				}

				ComputerScan cs = refreshMe as ComputerScan;
				ComputerScan newScan = new ComputerScan(cs.OSInfo.MachineName, cs.UserName, cs.Password, null);

				QueryAndAddNode(newScan);
				if ((NavigationTree.SelectedNode.Tag is NavFolders) &&
					((NavFolders)NavigationTree.SelectedNode.Tag != NavFolders.SavedViews))
				{
					removeSelectedNode();
				}
			}
			Cursor = Cursors.Default;
		}

		private void TimerTriggeredRefresh()
		{
			Cursor = Cursors.WaitCursor;
			//Log info
			EventAlerter.CreateInformational("Beginning AutoScan Refresh", 1000);
			// Kept to compare with the count after the rescan, because computers that fail to
			// respond are dropped rather than re-added.
			int startingNodeCount = _listOfNodes.Count;
			// Reset before the node check so an empty tree still restarts the countdown instead of
			// firing on every tick.
			refreshIntervalCounter = 0;
			//Only do this if there are nodes to refresh
			if (_listOfNodes.Count > 0)
			{
				statusBarPanel3.Text = "AutoScan Refresh In Progress...";
				// The timer is stopped while the rescan runs so that a tick cannot start a second
				// refresh, and it is started again only after the counter is reset above.
				RefreshTimer.Enabled = false;
				ArrayList computersToScan = new ArrayList();
				// Tree nodes are collected alongside the scan list because the old nodes must be
				// removed after the scan, once new results exist.
				ArrayList oldNodes = new ArrayList();

				//First, build list of the scanned computers
				foreach (TreeNode refreshMe in NavigationTree.Nodes[0].Nodes[(int)NavFolders.CurrentSystems].Nodes)
				{
					ComputerScan cs = refreshMe.Tag as ComputerScan;
					ComputerToScan cts = new ComputerToScan();
					cts.ComputerName = cs.Name;
					cts.Password = cs.Password;
					cts.UserName = cs.UserName;
					computersToScan.Add(cts);
					oldNodes.Add(refreshMe);
				}
				//Include the saved views computers in the AutoScan
				if (UserOptions.AutoScanIncludeSaved)
				{
					foreach (TreeNode refreshMe in NavigationTree.Nodes[0].Nodes[(int)NavFolders.SavedViews].Nodes)
					{
						ComputerScan cs = refreshMe.Tag as ComputerScan;
						ComputerToScan cts = new ComputerToScan();
						cts.ComputerName = cs.Name;
						cts.Password = cs.Password;
						cts.UserName = cs.UserName;
						computersToScan.Add(cts);
						oldNodes.Add(refreshMe);
					}
				}

				BulkStatus scanStatus = new BulkStatus(computersToScan, true);
				//Blocks until complete - quiet scan
				scanStatus.QuietScan();


				//Now go through old nodes deleting, and add new nodes to tree and _listOfNodes
				foreach (TreeNode removeMe in oldNodes)
				{
					// Saved views included in the scan are removed here too, and their new scans
					// land in CurrentSystems below.
					removeSpecificNode(removeMe);
				}
				foreach (ComputerScan newlyAddedNode in scanStatus.ValidNodes)
				{
					_listOfNodes.Add(newlyAddedNode);
					AddNodeToTree(newlyAddedNode, NavFolders.CurrentSystems);
				}
				toggleContentMenu(true);
				ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);


				// Alerts fire only when the Differences folder ends up with child nodes, that is,
				// when at least one difference was found.
				if (NavigationTree.Nodes[0].Nodes[(int)NavFolders.Differences].Nodes.Count > 0)
				{
					if (UserOptions.SMTPSendAlerts)
					{

						SendDifferencesEmail();
					}
					if (!string.IsNullOrEmpty(UserOptions.AutoOutputFile))
					{
						ExportAllDifferences(false, UserOptions.AutoOutputFile);
					}
					if (UserOptions.CreateEventLogAlerts)
					{
						StringBuilder sb = new StringBuilder();
						string nodesListed = "";
						// The node list is filled only when the Differences folder tag is an
						// ArrayList; otherwise the warning is logged with an empty list.
						if (NavigationTree.Nodes[0].Nodes[(int)NavFolders.Differences].Tag is ArrayList)
						{
							foreach (ComputerScan nodeFound in MainForm.ArrayOfNodes)
							{
								sb.Append(nodeFound.Name + "\n");
							}
							nodesListed = sb.ToString();
						}
						EventAlerter.CreateWarning(String.Format("Differences were detected between the following nodes:\n{0}", nodesListed),
												   1001);
						//check for an updated number of computers after the Autoscan is done
						if (startingNodeCount != _listOfNodes.Count)
						{
							EventAlerter.CreateWarning(String.Format("The number of computers before and after the AutoScan was performed " +
								"has changed. It was {0} and is now {1}.", startingNodeCount, _listOfNodes.Count), 1002);
						}
					}
				}

				UpdateMenuControls();

				statusBarPanel3.Text = "AutoScan Enabled";
				// Restarted only at the end, after the counter was reset, so the next countdown
				// begins from zero.
				RefreshTimer.Enabled = true;
			}
			Cursor = Cursors.Default;
		}

		private void SendDifferencesEmail()
		{
			// The differences report is written to a temporary file first so it can go out as the
			// email attachment.
			string reportFileName = FileHandler.GetTempFileName();
			ExportAllDifferences(false, reportFileName);
			StringBuilder nameList = new StringBuilder();
			foreach (ComputerScan node in ArrayOfNodes)
			{
				nameList.AppendLine(node.Name);
			}
			// The body lists the compared computers, one per line, and stamps the local time of
			// detection.
			string message = String.Format("SysCompare Pro detected differences at {0} between the nodes listed below. The details are in the attachment.\n {1}",
				DateTime.Now.ToShortTimeString(), nameList.ToString());

			SMTPHandler.SendEmail(message, reportFileName);

		}

		private void removeSpecificNode(TreeNode nodeToRemove)
		{

			// RemoveCurrentNode acts on the selection, so the node is selected first; this moves
			// the user's selection as a side effect.
			NavigationTree.SelectedNode = nodeToRemove;
			ComputerScan removedComputer = RemoveCurrentNode();

			if (removedComputer != null)
			{
				_listOfNodes.Remove(removedComputer);
				ClearGrid(DetailsPane);
				ReadyGridToDisplay();
				// Same rule as removeSelectedNode: fewer than two scans left means the Differences
				// folder is cleared.
				if (_listOfNodes.Count > 1)
				{
					ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
				}
				else
				{
					ClearDifferences();
				}
			}
		}

		private void menuItemExportXML_Click(object sender, SmartItemClickEventArgs e)
		{
			FileHandler.SaveXml(MainForm._listOfNodes);
		}

		private void toolBarBulkScan_Click(object sender, SmartItemClickEventArgs e)
		{
			BulkImport(new ArrayList(), false);
		}


		private void menuItemRefreshAll_Click(object sender, SmartItemClickEventArgs e)
		{
			RefreshScan();
		}

		private void checkToolAutoRefresh_Click(object sender, SmartItemClickEventArgs e)
		{
			// Keeps the menu check item in step with the toolbar button before applying the
			// setting.
			checkMenuItemAutoScan.Checked = checkToolAutoScan.Checked;
			SetAutoRefresh();
		}

		private void SetAutoRefresh()
		{
			// AutoScan is a Pro feature; other editions get the check undone and a license alert
			// instead.
			if (_edition == SoftwareEdition.Pro)
			{
				if (checkToolAutoScan.Checked)
				{
					// The status panel is shown only while AutoScan is on and is taken away again
					// when it is switched off.
					statusBar.Panels.Add(statusBarPanel3);

					RefreshTimer.Enabled = checkToolAutoScan.Checked;
					checkToolAutoScan.Text = "AutoScan Enabled";
				}
				else
				{
					statusBar.Panels.Remove(statusBarPanel3);
					checkToolAutoScan.Text = "";
					// Clearing the counter means re-enabling AutoScan starts a full interval
					// instead of resuming a partial countdown.
					refreshIntervalCounter = 0;
					RefreshTimer.Enabled = false;
				}
			}
			else
			{
				checkToolAutoScan.Checked = false;
				UnlicensedFeatureAlert();
			}
		}

		private void RefreshTimer_Tick(object sender, EventArgs e)
		{
			// The interval is in minutes and each tick counts as one second, so a RefreshInterval
			// of 5 fires after 300 ticks.
			if (refreshIntervalCounter >= (UserOptions.RefreshInterval * 60))
			{
				TimerTriggeredRefresh();
			}
			else
			{
				refreshIntervalCounter++;
				// Shows the time left; with an interval of 5 and a counter of 1 this is 299
				// seconds, shown as 00h:04m:59s.
				System.TimeSpan t = System.TimeSpan.FromSeconds((UserOptions.RefreshInterval * 60) - refreshIntervalCounter);
				statusBarPanel3.Text = string.Format("AutoScan Enabled - Next Refresh in: {0:D2}h:{1:D2}m:{2:D2}s", t.Hours, t.Minutes, t.Seconds);
			}
		}

		private void menuItemActivitiesOptions_Click(object sender, SmartItemClickEventArgs e)
		{
			OptionsDialog optionChoices = new OptionsDialog();
			optionChoices.ShowDialog(this);
		}

		private void mainMenuItemOptions_Click(object sender, SmartItemClickEventArgs e)
		{
			OptionsDialog optionChoices = new OptionsDialog();
			optionChoices.ShowDialog(this);
		}

		/// <summary>
		/// Updates the display properites for the tree recursively.
		/// </summary>
		/// <param name="node">Node in tree to have settings applied on.</param>
		private void UpdateNodeNames(TreeNode node)
		{
			if (node.Tag is ComputerScan)
			{
				if (UserOptions.ShowScanTimes)
				{
					// Appends the scan time, turning "SERVER1" into "SERVER1 at" followed by
					// ScannedTime.
					node.Text = node.Text + " at " + ((ComputerScan)node.Tag).ScannedTime;
				}
				else
				{
					// Keeps the text before the first space, so "SERVER1 at 10:42" goes back to
					// "SERVER1".
					node.Text = node.Text.Split(" ".ToCharArray())[0];
				}
			}
			foreach (TreeNode childNode in node.Nodes)
			{
				this.UpdateNodeNames(childNode);
			}

		}

		private void menuItemOptions_Click(object sender, SmartItemClickEventArgs e)
		{
			// Read before the dialog, because the dialog writes straight to UserOptions and the
			// old value is needed to detect a change.
			bool previousFormatState = UserOptions.ShowScanTimes;// b/c we're changing the application settings
			OptionsDialog optionChoices = new OptionsDialog();
			optionChoices.ShowDialog(this);
			splitterHighlights.Visible = UserOptions.ShowHighlights;
			// Node labels are rebuilt from the root only when the scan-time display setting
			// actually changed.
			if (previousFormatState != UserOptions.ShowScanTimes)
			{
				foreach (TreeNode currentNode in NavigationTree.Nodes)
				{
					this.UpdateNodeNames(currentNode);
				}

				ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
			}
			// With two or more scans the differences are rebuilt; with fewer, the computers are
			// only re-added so their nodes reflect the new options.
			if (_forceComputeDifferences && _listOfNodes.Count > 1)
			{
				ComputeDifferences(_listOfNodes, (int)NavFolders.Differences);
			}
			else if (_forceComputeDifferences)
			{
				ReAddComputersToTree();
			}
			//Update grid that is currently displayed
			ShowGridResults(NavigationTree.SelectedNode, DetailsPane);
		}

		private void ReAddComputersToTree()
		{
			ComputerScan cs;
			// Each scan is looked up in _listOfNodes by IndexOf, its tree node removed and the
			// scan added again, so AddNodeToTree rebuilds it with current settings.
			foreach (TreeNode tn in NavigationTree.Nodes[0].Nodes[(int)NavFolders.CurrentSystems].Nodes)  //Current systems node
			{
				cs = _listOfNodes[_listOfNodes.IndexOf(tn.Tag as ComputerScan)];
				NavigationTree.Nodes[0].Nodes[(int)NavFolders.CurrentSystems].Nodes.Remove(tn);
				AddNodeToTree(cs, NavFolders.CurrentSystems);
			}
			// Saved views are rebuilt the same way and stay in the SavedViews folder.
			foreach (TreeNode tn in NavigationTree.Nodes[0].Nodes[(int)NavFolders.SavedViews].Nodes) // saved views node
			{
				cs = _listOfNodes[_listOfNodes.IndexOf(tn.Tag as ComputerScan)];
				NavigationTree.Nodes[0].Nodes[(int)NavFolders.SavedViews].Nodes.Remove(tn);
				AddNodeToTree(cs, NavFolders.SavedViews);
			}

		}
		private void menuItemCreateCustomView_Click(object sender, SmartItemClickEventArgs e)
		{
			CreateCustomComparison();
		}
		private void CreateCustomComparison()
		{
			if (_edition == SoftwareEdition.Pro)
			{
				CustomDifferenceSelector comparisonNodes = new CustomDifferenceSelector();
				comparisonNodes.ShowDialog();
				// A view is created only on OK with at least one computer chosen; an empty
				// selection adds nothing.
				if ((comparisonNodes.DialogResult == DialogResult.OK) && (comparisonNodes.SelectedNodes.Count > 0))
				{
					AddCustomDifferencesToTree(comparisonNodes.SelectedNodes, comparisonNodes.ViewName);
				}
			}
			else
			{
				UnlicensedFeatureAlert();
			}
		}
		#endregion

		#region MainForm event handlers
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			EventAlerter.CreateInformational("SysCompare Exiting", 101);
			// The window size is saved on close so RestoreWindow can reapply it on the next start.
			UserOptions.MainWindowWidth = this.Width;
			UserOptions.MainWindowHeight = this.Height;
		}

		private void RestoreWindow()
		{
			// A zero height or width means no size was ever saved, so the form keeps its default
			// size.
			if (UserOptions.MainWindowHeight == 0 || UserOptions.MainWindowWidth == 0)
				return;
			this.Height = UserOptions.MainWindowHeight;
			this.Width = UserOptions.MainWindowWidth;
		}
		#endregion

		#region New Custom View
		private void AddCustomDifferencesToTree(List<ComputerScan> nodes, string folderText)
		{

			// CreateCustomFolder returns the new folder's index, which ComputeDifferences uses as
			// its target in place of the Differences folder.
			int nodeIndex = CreateCustomFolder(folderText);
			ComputeDifferences(nodes, nodeIndex);
		}
		#endregion
		
	}
}
