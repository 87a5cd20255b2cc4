/*
 * Drives the SysCompare main window through its bulk-scan paths: a list file, a folder refresh, an
 * IP range, cluster nodes from the registry, and checked computers from the directory server run
 * by the Ldap fixture. Each test first switches to Pro with StartPro. It then opens a dialog
 * through Later, so the modal window does not block the test thread, and fills the dialog through
 * Ui.Run. After that it waits for the "Bulk Scan Status" window: BulkRows waits for its OK button
 * and reads the rows, Ok closes it, and Current polls the Current Scans folder. Dispose closes
 * every window and sets the edition back to Lite and cluster detection off before the next test.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SysCompare;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// Starts the directory stand-in (stubs/ldap/start.sh) on a loopback port for the tests.
	/// </summary>
	public class Ldap : IDisposable
	{
		/// <summary>
		/// Host, port and base name are kept in one string, the form the domain box takes. The port
		/// matches the one passed to the start script.
		/// </summary>
		internal const string Domain = "localhost:38911/dc=example,dc=test";
		readonly string dir = Path.Combine(Path.GetTempPath(), "syscompare-ldap");

		public Ldap()
		{
			// The script gets the port and a working folder, and the constructor waits for the
			// script to exit. As an IClassFixture, it runs once for all of BulkTests.
			using (Process start = Process.Start("bash", Ui.InCheckout("stubs/ldap/start.sh") + " 38911 " + dir))
				start.WaitForExit();
		}

		public void Dispose()
		{
			// The server's process id is read from slapd.pid in the working folder and that
			// process is killed. This throws if the file is missing.
			Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(dir, "slapd.pid")).Trim())).Kill();
		}
	}

	/// <summary>
	/// Bulk scans (a list file, a folder refresh, an IP range, cluster nodes) and computers from
	/// the directory, behind the edition check, and the Lite alert in front of it.
	/// </summary>
	public class BulkTests : IDisposable, IClassFixture<Ldap>
	{
		/// <summary>
		/// Set in each test by StartPro or Ui.Start; every helper reaches the window through it.
		/// </summary>
		MainForm form;

		public void Dispose()
		{
			Ui.CloseAll();
			// Runs on the window thread, for the same reason given on StartPro.
			Ui.Run(() => MainForm.Edition = SoftwareEdition.Lite);
			// Only the cluster test turns this on; resetting it here keeps later tests from
			// starting with detection enabled.
			UserOptions.DetectClusterNodes = false;
		}

		/// <summary>
		/// The edition is set on the window thread: MainForm's static fields create controls, and
		/// Mono loses BackgroundWorker events when the first of them is made on another thread.
		/// </summary>
		MainForm StartPro()
		{
			Ui.Run(() => MainForm.Edition = SoftwareEdition.Pro);
			return form = Ui.Start();
		}

		/// <summary>
		/// Runs an action on the window's thread without waiting, for actions that open modal windows.
		/// </summary>
		void Later(Action a)
		{
			// BeginInvoke only posts the action, so Ui.Run returns before any modal dialog the
			// action opens has closed.
			Ui.Run(() => form.BeginInvoke(a));
		}

		void Until(Func<bool> done)
		{
			// Polls up to 200 times, 100 ms apart (about 20 seconds), then checks once more so a
			// timeout fails the test.
			for (int i = 0; i < 200 && !Ui.Run(done); i++)
				Thread.Sleep(100);
			Assert.True(Ui.Run(done));
		}

		/// <summary>
		/// The names of the scans in the Current Scans folder.
		/// </summary>
		string[] Current()
		{
			TreeView tree = Ui.Get<TreeView>(form, "NavigationTree");
			// Nodes[0].Nodes[0] is the first folder under the tree's root. Each child's Tag is a
			// ComputerScan, and its Name is returned.
			return Ui.Run(() => tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => ((ComputerScan)n.Tag).Name).ToArray());
		}

		/// <summary>
		/// Waits until every scan of the bulk window has ended and returns its rows (name, detail).
		/// </summary>
		Tuple<string, string>[] BulkRows(Form bulk)
		{
			Button ok = Ui.Get<Button>(bulk, "buttonOk");
			// The helper treats an enabled OK button as every scan in the window having ended.
			Until(() => ok.Enabled);
			// Rows come from the window's _toScan list in scan order, each as the computer name
			// and the text of its detail label.
			return Ui.Run(() => Ui.Get<ArrayList>(bulk, "_toScan").Cast<ComputerToScan>().Select(c => Tuple.Create(c.ComputerName, c.DetailLabel.Text)).ToArray());
		}

		void Ok(Form bulk)
		{
			Ui.Run(() => Ui.Get<Button>(bulk, "buttonOk").PerformClick());
		}

		[Fact]
		public void LiteShowsTheAlertForEveryBulkScanItem()
		{
			form = Ui.Start();
			// In Lite, each of the three items shows the warning instead of its dialog. Answering
			// OK ends it, so Current stays empty.
			foreach (string item in new[] { "menuItemBulkScan", "menuItemIPScan", "menuItemADScan" })
			{
				Xceed.SmartUI.Controls.MenuBar.MenuItem menu = Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, item);
				Later(() => menu.DoClick());
				Ui.Answer(Ui.WaitFor("SysCompare Lite Warning"), DialogResult.OK);
			}
			Assert.Empty(Current());
		}

		[Fact]
		public void BulkImportOfAListFileAddsTheScannedAndShowsTheFailure()
		{
			string list = Path.GetTempFileName();
			// The list holds this host, SRV01, SRV02 and NOSUCH, which cannot be queried. Rows
			// keep the file's order, which puts NOSUCH at index 3.
			File.WriteAllLines(list, new[] { Dns.GetHostName(), "SRV01", "SRV02", "NOSUCH" });
			StartPro();
			Later(() => Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, "BulkImportNodesList").DoClick());
			Form open = Ui.WaitFor("Open");
			// The name box is found among all of the dialog's descendants as the visible combo box
			// with an editable drop-down; the Open button is then found by its caption.
			Ui.Run(() => open.Controls.OfType<Control>().SelectMany(Descendants).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = list);
			Ui.Run(() => open.Controls.OfType<Control>().SelectMany(Descendants).OfType<Button>().First(b => b.Text == "Open").PerformClick());
			Form bulk = Ui.WaitFor("Bulk Scan Status");
			Tuple<string, string>[] rows = BulkRows(bulk);
			Assert.Equal("NOSUCH", rows[3].Item1);
			Assert.Contains("Unable to query 'NOSUCH'", rows[3].Item2);
			Ok(bulk);
			// After OK, only the three computers that were scanned land in Current Scans; NOSUCH
			// is left out.
			Until(() => Current().Length == 3);
			Assert.Equal(new[] { Dns.GetHostName(), "SRV01", "SRV02" }, Current());
		}

		static Control[] Descendants(Control c)
		{
			// Returns the control itself first, then all of its descendants, depth first.
			return new[] { c }.Concat(c.Controls.OfType<Control>().SelectMany(Descendants)).ToArray();
		}

		[Fact]
		public void RefreshOfAFolderRescansItsComputersThroughTheBulkWindow()
		{
			StartPro();
			// BulkImport is non-public, so it is called by reflection with the list and true to
			// fill Current Scans before the refresh.
			MethodInfo bulkImport = typeof(MainForm).GetMethod("BulkImport", BindingFlags.Instance | BindingFlags.NonPublic);
			ArrayList list = new ArrayList { new ComputerToScan { ComputerName = "SRV01" }, new ComputerToScan { ComputerName = "SRV02" } };
			Later(() => bulkImport.Invoke(form, new object[] { list, true }));
			Until(() => Current().Length == 2);
			TreeView tree = Ui.Get<TreeView>(form, "NavigationTree");
			// These are the Tags before the refresh. Afterwards every node must carry an object
			// not in this array, which shows the scans were redone rather than kept.
			object[] old = Ui.Run(() => tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Tag).ToArray());
			Ui.Run(() => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
			Later(() => Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, "menuItemRefreshNode").DoClick());
			Form bulk = Ui.WaitFor("Bulk Scan Status");
			// On a refresh the bulk window closes by itself, unlike the other paths where the test
			// clicks Ok.
			Until(() => !bulk.Visible);
			Until(() => Current().Length == 2 && tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().All(n => !old.Contains(n.Tag)));
			Assert.Equal(new[] { "SRV01", "SRV02" }, Current());
		}

		[Fact]
		public void IPRangeHandsEachAddressToTheBulkScan()
		{
			StartPro();
			Later(() => Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, "menuItemIPScan").DoClick());
			Form range = Ui.WaitFor("Scan IP Range");
			Ui.Run(() => Ui.Get<TextBox>(range, "textBoxStart").Text = "127.0.0.254");
			Ui.Run(() => Ui.Get<TextBox>(range, "textBoxEnd").Text = "127.0.1.1");
			Ui.Run(() => ((Button)range.AcceptButton).PerformClick());
			Form bulk = Ui.WaitFor("Bulk Scan Status");
			Assert.Equal(new[] { "127.0.0.254", "127.0.0.255", "127.0.1.0", "127.0.1.1" }, BulkRows(bulk).Select(r => r.Item1));
			Ok(bulk);
		}

		[Fact]
		public void ClusterNodesInTheRegistryStartABulkScanOfThem()
		{
			// With detection on, choosing SRV01 as a network node sends both SRV01 and SRV02 to
			// the bulk window instead of a single scan.
			UserOptions.DetectClusterNodes = true;
			StartPro();
			Later(() => Ui.Get<Button>(form, "buttonAddServer").PerformClick());
			Form chooser = Ui.WaitFor("Select Computer to Scan");
			Ui.Run(() => Ui.Get<ComboBox>(chooser, "nodeName").Text = "SRV01");
			Ui.Run(() => Ui.Get<TextBox>(chooser, "accountName").Text = "");
			Ui.Run(() => Ui.Get<RadioButton>(chooser, "networkNodeButton").Checked = true);
			Ui.Run(() => Ui.Get<Button>(chooser, "buttonOk").PerformClick());
			Form bulk = Ui.WaitFor("Bulk Scan Status");
			Assert.Equal(new[] { "SRV01", "SRV02" }, BulkRows(bulk).Select(r => r.Item1));
			Ok(bulk);
			Until(() => Current().Length == 2);

			// This computer as a cluster node: its nodes go to the bulk window as well. The key is
			// put into the stand-in's copy of this computer's registry.
			RemoteRegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, Dns.GetHostName()).Close();
			// nodenames is written as a string array, which the registry stores as a multi-string.
			// The finally block deletes the whole key tree even when an assertion fails.
			string clusterKey = @"Software\ScannedComputers\LOCALHOST\LocalMachine\SYSTEM\CurrentControlSet\Services\ClusSvc\Parameters";
			Registry.CurrentUser.CreateSubKey(clusterKey).SetValue("nodenames", new[] { "SRV01", "SRV02" });
			try
			{
				Later(() => Ui.Get<Button>(form, "buttonAddServer").PerformClick());
				chooser = Ui.WaitFor("Select Computer to Scan");
				Ui.Run(() => Ui.Get<RadioButton>(chooser, "localNodeButton").Checked = true);
				Ui.Run(() => Ui.Get<Button>(chooser, "buttonOk").PerformClick());
				bulk = Ui.WaitFor("Bulk Scan Status");
				Assert.Equal(new[] { "SRV01", "SRV02" }, BulkRows(bulk).Select(r => r.Item1));
				Ok(bulk);
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(clusterKey);
			}
		}

		[Fact]
		public void DirectoryComputersThatAreCheckedAreScanned()
		{
			StartPro();
			Later(() => Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, "menuItemADScan").DoClick());
			Form browser = Ui.WaitFor("Computers in Active Directory");
			// The domain string comes from Ldap.Domain, so the browser queries the server the
			// fixture started.
			Ui.Run(() => Ui.Get<ComboBox>(browser, "comboBoxDomain").Text = Ldap.Domain);
			// The click runs to its end inside Ui.Run, so the computer list is read only after the
			// search handler has returned.
			Ui.Run(() => ((Button)browser.AcceptButton).PerformClick());
			CheckedListBox computers = Ui.Get<CheckedListBox>(browser, "listComputers");
			Assert.Equal(new[] { "SRV01", "SRV02", "WKS01" }, Ui.Run(() => computers.Items.Cast<string>().ToArray()));
			// Only SRV01 and SRV02 are checked; WKS01 stays unchecked and must not reach the bulk
			// window.
			Ui.Run(() => { computers.SetItemChecked(0, true); computers.SetItemChecked(1, true); });
			Ui.Run(() => browser.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick());
			Form bulk = Ui.WaitFor("Bulk Scan Status");
			Assert.Equal(new[] { "SRV01", "SRV02" }, BulkRows(bulk).Select(r => r.Item1));
			Ok(bulk);
			Until(() => Current().Length == 2);
			// The domain that was searched is kept afterwards as UserOptions.CurrentDomain.
			Assert.Equal(Ldap.Domain, UserOptions.CurrentDomain);
		}

		[Fact]
		public void UnreachableDomainIsReportedAndNothingIsScanned()
		{
			StartPro();
			Later(() => Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, "menuItemADScan").DoClick());
			Form browser = Ui.WaitFor("Computers in Active Directory");
			// Port 1 on localhost, which the test uses to reach the error path.
			Ui.Run(() => Ui.Get<ComboBox>(browser, "comboBoxDomain").Text = "localhost:1/dc=example,dc=test");
			// Later is used here instead of Ui.Run because the click opens a modal error box.
			Later(() => ((Button)browser.AcceptButton).PerformClick());
			Ui.Answer(Ui.WaitFor("SysCompare Error"), DialogResult.OK);
			Until(() => !browser.Visible);
			// A short pause gives a bulk window that might open late the time to appear before the
			// check that none is visible.
			Thread.Sleep(500);
			Assert.False(Ui.Run(() => Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.Text == "Bulk Scan Status")));
			Assert.Empty(Current());
		}
	}
}
