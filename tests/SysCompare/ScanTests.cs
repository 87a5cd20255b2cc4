/*
 * Drives whole scans as a user would: Scan clicks the add-computer tool, fills the chooser and
 * presses OK, and ScanAndWait polls until MainForm's static scan list has grown by one and the
 * private _disableUIUpdates flag, read through Loading, is clear. Clicks that open modal windows
 * go through BeginInvoke, and Error waits for a message box by title, reads its text and answers
 * it. Select picks a tree node and reports which page of the hidden tab control the right pane
 * shows, which is how the tests tell a grid from the Lite limit or an empty category.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SysCompare;
using Xceed.Grid;
using Xceed.SmartUI;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// Scans through the chooser, the scan status window and the main window as a user does,
	/// against the scanned-computers stand-in (this computer, SRV01, SRV02).
	/// </summary>
	public class ScanTests : IDisposable
	{
		MainForm form;
		TreeView tree;
		GridControl grid;

		public ScanTests()
		{
			// A new program starts with no scans and the pane updating. MainForm's statics are
			// touched on the window thread only, as their controls must be made there.
			Ui.Run(() =>
			{
				MainForm.ArrayOfNodes.Clear();
				Loading = false;
			});
			form = Ui.Start();
			tree = Ui.Get<TreeView>(form, "NavigationTree");
			grid = Ui.Get<GridControl>(form, "DetailsPane");
		}

		public void Dispose()
		{
			// Edition is static, so a test that switched to Pro would otherwise leave it for the
			// next one.
			Ui.Run(() => MainForm.Edition = SoftwareEdition.Lite);
			Ui.CloseAll();
		}

		/// <summary>
		/// True while the window holds back updates; the tests wait for false before reading the
		/// tree.
		/// </summary>
		static bool Loading
		{
			get { return (bool)typeof(MainForm).GetField("_disableUIUpdates", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
			set { typeof(MainForm).GetField("_disableUIUpdates", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value); }
		}

		static int Scans
		{
			// Read on the window thread, where the list is changed.
			get { return Ui.Run(() => MainForm.ArrayOfNodes.Count); }
		}

		static void Until(Func<bool> done)
		{
			// About 30 seconds at most, in 100 ms steps, checked on the window thread.
			for (int i = 0; i < 300 && !Ui.Run(done); i++)
				Thread.Sleep(100);
			Assert.True(Ui.Run(done));
		}

		/// <summary>
		/// Clicks a menu item or tool without waiting for the modal windows it opens.
		/// </summary>
		void Click(string item)
		{
			Ui.Run(() => form.BeginInvoke(new Action(() => Ui.Get<SmartItem>(form, item).DoClick())));
		}

		/// <summary>
		/// Fills the chooser (this computer when name is null), unticks categories and clicks OK.
		/// </summary>
		void Scan(string name = null, string password = null, params string[] untick)
		{
			// Queued so the chooser's modal loop does not block; WaitFor returns once it is up.
			Click("toolBarAddNode");
			Form chooser = Ui.WaitFor("Select Computer to Scan");
			Ui.Run(() =>
			{
				if (name != null)
				{
					Ui.Get<RadioButton>(chooser, "networkNodeButton").Checked = true;
					Ui.Get<ComboBox>(chooser, "nodeName").Text = name;
					Ui.Get<TextBox>(chooser, "accountName").Text = @"CORP\scanadmin";
					Ui.Get<TextBox>(chooser, "Password").Text = password;
				}
				// Categories at any depth match by text; after unticking, the chooser's
				// NodeMouseClick handler runs as for a left click on that node.
				foreach (TreeNode category in All(Ui.Get<TreeView>(chooser, "treeView1").Nodes).Where(n => untick.Contains(n.Text)))
				{
					category.Checked = false;
					chooser.GetType().GetMethod("treeView1_NodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(chooser, new object[] { null, new TreeNodeMouseClickEventArgs(category, MouseButtons.Left, 1, 0, 0) });
				}
			});
			Ui.Click(Ui.Get<Button>(chooser, "buttonOk"));
		}

		/// <summary>
		/// Ticks a check menu item or check tool with a click.
		/// </summary>
		void Check(string item)
		{
			SmartItem check = Ui.Get<SmartItem>(form, item);
			Ui.Run(() =>
			{
				// Forced off first, so the click turns the item on whatever the saved option was.
				check.GetType().GetProperty("Checked").SetValue(check, false);
				check.DoClick();
			});
		}

		void ScanAndWait(string name = null, string password = null, params string[] untick)
		{
			int before = Scans;
			Scan(name, password, untick);
			// Done when one more scan is listed and loading has ended.
			Until(() => MainForm.ArrayOfNodes.Count == before + 1 && !Loading);
		}

		/// <summary>
		/// Answers the program's error message and returns its text.
		/// </summary>
		static string Error(string title = "SysCompare Error")
		{
			// The text is read from the box before it is answered with OK.
			Form box = Ui.WaitFor(title);
			string text = Ui.Get<string>(box, "msgbox_text");
			Ui.Answer(box, DialogResult.OK);
			return text;
		}

		static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			// Pre-order over a collection: each node, then its subtree.
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
		}

		TreeNode Find(TreeNode parent, string text)
		{
			// First throws when no node has the text, so a missing node fails the test.
			return Ui.Run(() => All(parent.Nodes).First(n => n.Text == text));
		}

		TreeNode Folder(int index)
		{
			return Ui.Run(() => tree.Nodes[0].Nodes[index]);
		}

		/// <summary>
		/// Selects a tree node and returns the name of the page that the right pane shows.
		/// </summary>
		string Select(TreeNode node)
		{
			Ui.Run(() => tree.SelectedNode = node);
			TabPage page = Ui.Run(() => ((TabControl)Ui.Get<Control>(form, "hiddenTabControl")).SelectedTab);
			// Maps the selected page to one of four known names, or null for any other page.
			return new[] { "GridTab", "LiteLimitTab", "tabPageNoProperties", "QuickLaunchTab" }.FirstOrDefault(p => Ui.Get<TabPage>(form, p) == page);
		}

		[Fact]
		public void ScanThisComputerShowsEveryCategoryInItsGrid()
		{
			ScanAndWait();
			TreeNode computer = Ui.Run(() => Folder(0).Nodes[0]);
			List<string> empty = new List<string>();
			// Categories sit under the computer's first two child folders.
			foreach (TreeNode category in Ui.Run(() => computer.Nodes.Cast<TreeNode>().Take(2).SelectMany(f => f.Nodes.Cast<TreeNode>()).ToList()))
			{
				string page = Select(category);
				// Nodes tagged with a SoftwareEdition are beyond Lite and show the limit page.
				if (category.Tag is SoftwareEdition)
					Assert.Equal("LiteLimitTab", page);
				else if (page == "tabPageNoProperties")
					empty.Add(category.Text);
				else
					Assert.True(page == "GridTab" && Ui.Run(() => grid.DataRows.Count) > 0, category.Text);
			}
			// This computer has no problem devices and no unsigned drivers.
			Assert.Equal(new[] { "Problem Devices", "Unsigned Drivers" }, empty);
		}

		[Fact]
		public void ScanSrv01WithItsAccountAndRefuseAWrongPasswordOrName()
		{
			ScanAndWait("SRV01", "Srv01-pass");
			ComputerScan srv01 = Ui.Run(() => MainForm.ArrayOfNodes[0]);
			// The scan is listed under the name the remote machine reports.
			Assert.Equal("SRV01", srv01.OSInfo.MachineName);
			// Native and WOW64 applications share one "URL Info About" column.
			Assert.Contains("http://www.7-zip.org/", srv01.InstalledApplications.ArrayOfResults.Cast<Dictionary<string, string>>().Select(r => r["URL Info About"]));
			// A wrong password is refused with the account message and an unknown name with
			// "Unable to query"; neither adds a scan.
			Scan("SRV01", "wrong");
			Assert.Contains("'SRV01' responded that your account has insufficient rights", Error());
			Scan("NOSUCH", "x");
			Assert.StartsWith("Unable to query 'NOSUCH'.", Error());
			// Waits for loading to end before counting, so a late scan cannot slip in.
			Until(() => !Loading);
			Assert.Equal(1, Scans);
			Assert.Equal(1, Ui.Run(() => Folder(0).Nodes.Count));
		}

		[Fact]
		public void CategoriesUntickedInTheChooserAreNotScanned()
		{
			// Memory and Services unticked give empty results there, while other categories are
			// still filled.
			ScanAndWait(null, null, "Memory", "Services");
			ComputerScan scan = Ui.Run(() => MainForm.ArrayOfNodes[0]);
			Assert.Empty(scan.PhysicalMemory.ArrayOfResults);
			Assert.Empty(scan.Services.ArrayOfResults);
			Assert.NotEmpty(scan.DiskDrives.ArrayOfResults);
			Assert.NotEmpty(scan.NetworkAdapters.ArrayOfResults);
		}

		[Fact]
		public void DifferencesShowInRedWithKbLinksAndLiteBlanksProSections()
		{
			ScanAndWait();
			ScanAndWait("SRV01", "Srv01-pass");
			// Folder 2 holds the differences between the two scans.
			TreeNode differences = Folder(2);
			string[] listed = Ui.Run(() => differences.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
			Assert.Contains("Memory", listed);
			Assert.Contains("Operating System", listed);

			Assert.Equal("GridTab", Select(Find(differences, "Operating System")));
			// Equal properties, such as System Directory here, are left out.
			Assert.DoesNotContain("System Directory", Ui.Run(() => grid.DataRows.Select(r => (string)r.Cells[0].Value).ToArray()));
			// Differing values are drawn in red.
			Assert.Equal(Color.Red, Ui.Run(() => grid.DataRows.First(r => (string)r.Cells[0].Value == "Machine Name").ForeColor));
			// In Lite, System Patches differences show the limit page.
			Assert.Equal("LiteLimitTab", Select(Find(differences, "System Patches")));

			Ui.Run(() => MainForm.Edition = SoftwareEdition.Pro);
			// Selected again, by way of another node.
			Select(Find(differences, "Memory"));
			Assert.Equal("GridTab", Select(Find(differences, "System Patches")));
			// KB numbers become links: the cell's Tag holds an address built from the number, and
			// its viewer is a LinkLabel.
			Cell kb = Ui.Run(() => grid.DataRows.SelectMany(r => r.Cells).First(c => "KB976902".Equals(c.Value)));
			Assert.Equal("http://support.microsoft.com/kb/KB976902", kb.Tag);
			Assert.IsType<LinkLabel>(kb.CellViewerManager.Control);
		}

		[Fact]
		public void LiteRefusesAFourthComputer()
		{
			ScanAndWait();
			ScanAndWait("SRV01", "Srv01-pass");
			ScanAndWait("SRV02", "Srv02-pass");
			// The third scan, SRV02, lists a problem device whose error code is shown as text.
			Assert.Equal("Device drivers are not installed", Ui.Run(() => ((Dictionary<string, string>)MainForm.ArrayOfNodes[2].ProblemDevices.ArrayOfResults[0])["Configuration Manager Error Code"]));
			Click("toolBarAddNode");
			// A fourth add is refused straight away, with a warning titled for Lite, and no scan
			// is added.
			Assert.StartsWith("SysCompare Lite is limited to comparing up to three computers.", Error("SysCompare Lite Warning"));
			Assert.Equal(3, Scans);
			// The loading message is off again, so the tree still shows what is selected.
			Until(() => !Loading);
		}

		[Fact]
		public void RescanRemoveFourWaysAndNewClearsAll()
		{
			ScanAndWait();
			ScanAndWait("SRV01", "Srv01-pass");
			// The second computer is SRV01; rescanning it adds a new entry at the end, giving
			// three.
			Select(Ui.Run(() => Folder(0).Nodes[1]));
			Click("toolBarRefreshServer");
			Until(() => MainForm.ArrayOfNodes.Count == 3 && !Loading);
			Assert.Equal("SRV01", Ui.Run(() => MainForm.ArrayOfNodes[2].Name));

			// Four ways to remove the selected computer: menu item, tool, the ToolStripMenuItem,
			// and the Delete key sent to the tree's OnKeyDown.
			Action[] removals =
			{
				() => Ui.Get<SmartItem>(form, "menuItemRemove").DoClick(),
				() => Ui.Get<SmartItem>(form, "toolBarRemoveSystem").DoClick(),
				() => Ui.Get<ToolStripMenuItem>(form, "removeNodeToolStripMenuItem").PerformClick(),
				() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new KeyEventArgs(Keys.Delete) })
			};
			foreach (Action remove in removals)
			{
				// Three scans cover the first three ways; the fourth finds none left and scans
				// this computer first.
				if (Scans == 0)
					ScanAndWait();
				int before = Scans;
				Select(Ui.Run(() => Folder(0).Nodes[0]));
				Ui.Run(remove);
				// Each way removes exactly one scan and its tree node.
				Assert.Equal(before - 1, Scans);
				Assert.Equal(before - 1, Ui.Run(() => Folder(0).Nodes.Count));
			}

			ScanAndWait();
			ScanAndWait("SRV01", "Srv01-pass");
			Ui.Run(() => Ui.Get<SmartItem>(form, "menuItemNew").DoClick());
			Assert.Equal(0, Scans);
			// New empties both the computers folder and the differences folder.
			Assert.Equal(0, Ui.Run(() => Folder(0).Nodes.Count + Folder(2).Nodes.Count));
		}

		[Fact]
		public void CopyRowsAndNamesHexValuesExpandColumnsSplitterAndExpertViews()
		{
			// The Check clicks store these options in UserOptions, so they are saved here and
			// restored in finally.
			bool hex = UserOptions.ShowHexValues, wide = UserOptions.DisplayColumnsFullWidth, fileSystem = UserOptions.ExpertFileSystem, splitter = UserOptions.FixedColumnSplitter;
			try
			{
				ScanAndWait("SRV01", "Srv01-pass");
				TreeNode computer = Ui.Run(() => Folder(0).Nodes[0]);
				Select(Find(computer, "Processes"));
				// Three pixels below the header, at x 120, the click selects the first data row.
				int y = Ui.Get<int>(grid, "headerHeight") + 3;
				Ui.Click(grid, new Point(120, y));
				// Ctrl+C is sent straight to the grid's OnKeyDown.
				Ui.Run(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Control | Keys.C) }));
				string row = Ui.Run(() => string.Concat(grid.SelectedRows.Single().Cells.Select(c => c.Value + "\t")));
				// Header names each followed by a tab, a newline, then the selected row's values
				// each followed by a tab, then a newline.
				string copied = "Name\tExecutable Path\tPriority\t" + Environment.NewLine + row + Environment.NewLine;
				Assert.Equal(copied, Ui.Run(() => Clipboard.GetText()));
				Ui.Run(() => Clipboard.Clear());
				// The Copy menu item must give the same text after the clipboard is cleared.
				Ui.Run(() => Ui.Get<SmartItem>(form, "menuItemCopy").DoClick());
				Assert.Equal(copied, Ui.Run(() => Clipboard.GetText()));

				Select(computer);
				Ui.Run(() => Ui.Get<SmartItem>(form, "menuItemCopyNodeNames").DoClick());
				// With a computer selected, Copy Node Names copies just its name.
				Assert.Equal("SRV01", Ui.Run(() => Clipboard.GetText()));

				Select(Find(computer, "System Information"));
				Check("checkMenuItemShowHexValues");
				Assert.True(UserOptions.ShowHexValues);
				// With hex values on, a number shows as eight hex digits followed by the decimal
				// in brackets, e.g. 1 as 0x00000001 (1).
				Assert.Equal("0x00000001 (1)", Ui.Run(() => grid.DataRows.First(r => (string)r.Cells[0].Value == "Windows Experience Index").Cells[1].Value));

				Select(Find(computer, "Processes"));
				Check("checkToolExpandColumns");
				Assert.True(UserOptions.DisplayColumnsFullWidth);
				// Expanding sets every column to its fitted width.
				Assert.True(Ui.Run(() => grid.Columns.All(c => c.Width == c.GetFittedWidth())));

				// Lite collects no expert data: the File System view is an empty File System expert.
				TreeNode experts = Find(computer, "Registry Experts");
				Check("checkMenuItemFileSystem");
				Assert.True(UserOptions.ExpertFileSystem);
				// The view's Tag is a WMIQuery named File System with no properties.
				WMIQuery view = (WMIQuery)Find(experts, "File System").Tag;
				Assert.Equal("File System", view.QueryName);
				Assert.Empty(view.PropertyNames);

				// Behind the licence check: a Pro scan fills the expert views.
				Ui.Run(() => MainForm.Edition = SoftwareEdition.Pro);
				ScanAndWait("SRV02", "Srv02-pass");
				experts = Find(Ui.Run(() => Folder(0).Nodes[1]), "Registry Experts");
				Assert.Equal("GridTab", Select(Find(experts, "File System")));
				// A Pro scan fills the view, e.g. with this registry value name.
				Assert.Contains("NtfsDisable8dot3NameCreation", Ui.Run(() => grid.DataRows.Select(r => (string)r.Cells[0].Value).ToArray()));

				// The splitter of a differences grid keeps its Property column in place.
				Select(Find(Folder(2), "Operating System"));
				Check("checkToolSplitter");
				Assert.True(UserOptions.FixedColumnSplitter);
				// The fixed splitter sits after the first column, the Property column.
				Assert.True(Ui.Run(() => grid.FixedColumnSplitter.Visible && grid.FixedColumnSplitter.Position == 1));
				// A second click turns both the option and the splitter off.
				Ui.Run(() => Ui.Get<SmartItem>(form, "checkToolSplitter").DoClick());
				Assert.False(UserOptions.FixedColumnSplitter);
				Assert.False(Ui.Run(() => grid.FixedColumnSplitter.Visible));
			}
			finally
			{
				UserOptions.ShowHexValues = hex;
				UserOptions.DisplayColumnsFullWidth = wide;
				UserOptions.ExpertFileSystem = fileSystem;
				UserOptions.FixedColumnSplitter = splitter;
			}
		}
	}
}
