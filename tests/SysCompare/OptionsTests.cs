/*
 * Exercises features that act on scanned computers. The constructor empties MainForm's static scan
 * list, clears the private _disableUIUpdates flag by reflection and switches to Pro before
 * starting the window; Dispose goes back to Lite. Scan feeds names through the private BulkImport
 * method instead of the chooser, and Until polls on the window thread until the tree settles. Open
 * clicks a menu item through BeginInvoke so a modal window it shows does not block the test
 * thread, then waits for that window by title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SysCompare;
using Xceed.Grid;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// Preferences, custom queries, AutoScan with its file, events and mail, and custom comparisons.
	/// The computers are scanned through the bulk window, so the tests start behind the edition check.
	/// </summary>
	public class OptionsTests : IDisposable
	{
		MainForm form;
		TreeView tree;

		public OptionsTests()
		{
			// ArrayOfNodes is static and keeps scans from earlier tests, so it is emptied before
			// the window is made.
			MainForm.ArrayOfNodes.Clear();
			// A flag left set by an earlier test would hold back tree and grid updates.
			typeof(MainForm).GetField("_disableUIUpdates", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			Ui.Run(() => MainForm.Edition = SoftwareEdition.Pro);
			form = Ui.Start();
			tree = Ui.Get<TreeView>(form, "NavigationTree");
		}

		public void Dispose()
		{
			Ui.CloseAll();
			MainForm.Edition = SoftwareEdition.Lite;
		}

		static void Until(Func<bool> done)
		{
			// Polls at most 300 times 100 ms, about 30 seconds; the last assert turns a timeout
			// into a failure.
			for (int i = 0; i < 300 && !Ui.Run(done); i++)
				Thread.Sleep(100);
			Assert.True(Ui.Run(done));
		}

		void Scan(params string[] names)
		{
			// Each name becomes a ComputerToScan inside an ArrayList, the form BulkImport takes as
			// its first argument.
			ArrayList list = new ArrayList(names.Select(n => new ComputerToScan { ComputerName = n }).ToArray());
			MethodInfo bulkImport = typeof(MainForm).GetMethod("BulkImport", BindingFlags.Instance | BindingFlags.NonPublic);
			// BeginInvoke queues the import on the window thread and returns at once, so the test
			// thread can poll while the scans run.
			Ui.Run(() => form.BeginInvoke(new Action(() => bulkImport.Invoke(form, new object[] { list, true }))));
			// Done when one scan per name is listed and the cursor is back to the default.
			Until(() => MainForm.ArrayOfNodes.Count == names.Length && form.Cursor == Cursors.Default);
		}

		/// <summary>
		/// Clicks a menu item and returns the window it opens.
		/// </summary>
		Form Open(string item, string title)
		{
			// Queued rather than run inside Ui.Run, so a modal dialog opened by the click cannot
			// block it.
			Ui.Run(() => form.BeginInvoke(new Action(() => Ui.Get<SmartItem>(form, item).DoClick())));
			return Ui.WaitFor(title);
		}

		TreeNode Folder(int index)
		{
			// Top-level folders under the root; these tests use 0 for computers, 2 for differences
			// and 3 for a custom view.
			return Ui.Run(() => tree.Nodes[0].Nodes[index]);
		}

		static IEnumerable<TreeNode> All(TreeNode node)
		{
			// Pre-order walk: the node itself, then each child's subtree.
			return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(All));
		}

		static TreeNode Find(TreeNode parent, string text)
		{
			// First match by text in pre-order, or null when none matches.
			return Ui.Run(() => All(parent).FirstOrDefault(n => n.Text == text));
		}

		/// <summary>
		/// Selects a node and returns the first cells of the grid's rows.
		/// </summary>
		string[] Rows(TreeNode node)
		{
			GridControl grid = Ui.Get<GridControl>(form, "DetailsPane");
			Ui.Run(() => tree.SelectedNode = node);
			// The first cell of each data row, which these tests compare with property names.
			return Ui.Run(() => grid.DataRows.Select(r => (string)r.Cells[0].Value).ToArray());
		}

		[Fact]
		public void PreferencesAreKeptAndTakeEffect()
		{
			Scan("SRV01", "SRV02");
			// The property is listed before the change, so its later absence comes from the
			// preference.
			Assert.Contains("Total Physical Memory Size", Rows(Find(Folder(2), "Operating System")));
			Form options = Open("menuItemOptions", "Preferences");
			Ui.Run(() =>
			{
				Ui.Get<CheckBox>(options, "checkScanTimes").Checked = false;
				Ui.Get<CheckedListBox>(options, "listCategories").SelectedItem = "Operating System";
				CheckedListBox properties = Ui.Get<CheckedListBox>(options, "listProperties");
				// Checking a property here hides it, as the asserts below and the
				// RemoveDisabledProperty cleanup show.
				properties.SetItemChecked(properties.Items.IndexOf("Total Physical Memory Size"), true);
				Ui.Get<TextBox>(options, "textPassword").Text = "Mail-pass";
				((Button)options.AcceptButton).PerformClick();
			});
			try
			{
				// Waiting for the dialog to close means the preferences have been applied.
				Until(() => !options.Visible);
				Assert.False(UserOptions.ShowScanTimes);
				// The mail password is kept encrypted.
				Assert.Equal("Mail-pass", UserOptions.SMTPPassword);
				Assert.DoesNotContain("Mail-pass", Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\GALMELIA Software\SysCompare").GetValue("SMTPPassword").ToString());
				// Applying preferences keeps both computers in the tree, in scan order.
				Assert.Equal(new[] { "SRV01", "SRV02" }, Ui.Run(() => Folder(0).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
				// The hidden property leaves both the differences and the computer's own view.
				Assert.DoesNotContain("Total Physical Memory Size", Rows(Find(Folder(2), "Operating System")));
				Assert.DoesNotContain("Total Physical Memory Size", Rows(Find(Folder(0), "Operating System")));
			}
			finally
			{
				UserOptions.ShowScanTimes = true;
				UserOptions.SMTPPassword = "";
				UserOptions.RemoveDisabledProperty("Operating System", "Total Physical Memory Size");
			}
		}

		[Fact]
		public void CustomQueriesAppearInTheNextScanAndTheDifferences()
		{
			// Both query sets are saved and put back in finally, so the added queries do not reach
			// other tests.
			Dictionary<string, WMIQuery> wmi = UserOptions.CustomQueries;
			Dictionary<string, WMIRegistry> registry = UserOptions.CustomRegistryQueries;
			Form queries = Open("menuItemCustomQueryDialog", "Custom Queries");
			Ui.Run(() =>
			{
				Ui.Get<TextBox>(queries, "textWmiName").Text = "Service States";
				Ui.Get<TextBox>(queries, "textWql").Text = "select Name, State from Win32_Service";
				Ui.Get<TextBox>(queries, "textRegistryName").Text = "Tcpip";
				Ui.Get<TextBox>(queries, "textKey").Text = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
				// Both Add buttons sit in the dialog's first child control; each adds the query
				// just typed beside it.
				foreach (Button add in queries.Controls[0].Controls.OfType<Button>().Where(b => b.Text == "Add"))
					add.PerformClick();
				((Button)queries.CancelButton).PerformClick();
			});
			try
			{
				Scan("SRV01", "SRV02");
				TreeNode computer = Folder(0).Nodes[0];
				// The tree shows the query typed as "Service States" without its space, as
				// ServiceStates.
				Assert.Contains("Spooler", Rows(Find(Find(computer, "Custom WMI Queries"), "ServiceStates")));
				// A registry query is labelled with its name and the full key under
				// HKLocalMachine.
				Assert.NotNull(Find(Find(computer, "Registry Comparisons"), @"Tcpip (HKLocalMachine\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters)"));
				// Both custom queries also get a node in the differences folder.
				Assert.NotNull(Find(Folder(2), "ServiceStates"));
				Assert.NotNull(Find(Folder(2), "Tcpip"));
			}
			finally
			{
				UserOptions.CustomQueries = wmi;
				UserOptions.CustomRegistryQueries = registry;
			}
		}

		[Fact]
		public void AutoScanRescansWritesTheFileAndTheEventsAndMailsTheDifferences()
		{
			// Mail lands in a maildir under the temp path; GetTempFileName creates the AutoScan
			// output file.
			string mail = Path.Combine(Path.GetTempPath(), "syscompare-mail"), output = Path.GetTempFileName();
			// The event folder is MONO_EVENTLOG_TYPE after its first six characters, with
			// Application as the log.
			string events = Path.Combine(Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE").Substring(6), "Application");
			// One second back, so files written in the same second as the start still count as
			// new.
			DateTime start = DateTime.Now.AddSeconds(-1);
			Directory.CreateDirectory(events);
			// A local SMTP server on port 38025 receives the alert mails and is killed in finally.
			Process smtp = Process.Start("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:38025 -c aiosmtpd.handlers.Mailbox " + mail);
			try
			{
				UserOptions.SMTPSendAlerts = UserOptions.CreateEventLogAlerts = true;
				UserOptions.SMTPHost = "127.0.0.1";
				UserOptions.SMTPPort = "38025";
				UserOptions.SMTPFromAddress = "syscompare@localhost";
				UserOptions.SMTPToAddress = "admin@localhost";
				UserOptions.AutoOutputFile = output;
				Scan("SRV01", "SRV02");
				// Each computer node's Tag is kept so the rescan can be shown to have replaced
				// them all.
				object[] old = Ui.Run(() => Folder(0).Nodes.Cast<TreeNode>().Select(n => n.Tag).ToArray());
				CheckTool autoScan = Ui.Get<CheckTool>(form, "checkToolAutoScan");
				Ui.Run(() => autoScan.DoClick());
				Assert.True(Ui.Run(() => autoScan.Checked));
				// The countdown is moved on to two seconds before the interval ends.
				MainForm.SetRefreshInterval = UserOptions.RefreshInterval * 60 - 2;

				// Text of every event file written since start; entries are matched by their
				// InstanceID.
				Func<string[]> logged = () => Directory.GetFiles(events).Where(f => File.GetLastWriteTime(f) > start).Select(File.ReadAllText).ToArray();
				Until(() => logged().Any(e => e.Contains("InstanceID: 1001") && e.Contains("SRV02")));
				Assert.Contains(logged(), e => e.Contains("InstanceID: 1000"));
				// Still two computers, but no Tag is an old one, so both were rescanned.
				Assert.True(Ui.Run(() => Folder(0).Nodes.Count == 2 && Folder(0).Nodes.Cast<TreeNode>().All(n => !old.Contains(n.Tag))));
				Assert.Contains("Worksheet", File.ReadAllText(output));
				// The mail counts once a new maildir message carries the Differences.xml
				// attachment.
				Until(() => Directory.Exists(Path.Combine(mail, "new")) && Directory.GetFiles(Path.Combine(mail, "new"))
					.Any(f => File.GetLastWriteTime(f) > start && File.ReadAllText(f).Contains("filename=Differences.xml")));

				// With no computers left, a tick at the interval's end starts the countdown again.
				Ui.Run(() => Ui.Get<SmartItem>(form, "menuItemNew").DoClick());
				// Reset so only events from the second countdown are counted.
				start = DateTime.Now;
				MainForm.SetRefreshInterval = UserOptions.RefreshInterval * 60 - 1;
				// Five seconds carry the countdown past an end only one second away.
				Thread.Sleep(5000);
				// With no computers listed, exactly one new InstanceID 1000 entry is allowed.
				Assert.Single(logged(), e => e.Contains("InstanceID: 1000"));
			}
			finally
			{
				smtp.Kill();
				UserOptions.SMTPSendAlerts = UserOptions.CreateEventLogAlerts = false;
				UserOptions.AutoOutputFile = "";
			}
		}

		[Fact]
		public void CustomComparisonOfTwoOfThreeComputers()
		{
			// This computer first, so chooser indexes 1 and 2 are SRV01 and SRV02, as the Tag
			// check confirms.
			Scan(Dns.GetHostName(), "SRV01", "SRV02");
			Form chooser = Open("menuItemCreateCustomView", "Custom Comparison");
			Ui.Run(() =>
			{
				CheckedListBox computers = Ui.Get<CheckedListBox>(chooser, "listNodes");
				computers.SetItemChecked(1, true);
				computers.SetItemChecked(2, true);
				Ui.Get<TextBox>(chooser, "textViewName").Text = "Servers";
				((Button)chooser.AcceptButton).PerformClick();
			});
			// The custom view adds a fourth folder under the root.
			Until(() => tree.Nodes[0].Nodes.Count == 4 && form.Cursor == Cursors.Default);
			TreeNode view = Folder(3);
			Assert.Equal("Servers", Ui.Run(() => view.Text));
			// The view's Tag lists its computers; each entry starts with the name, ending at a
			// newline.
			Assert.Equal(new[] { "SRV01", "SRV02" }, Ui.Run(() => ((ArrayList)view.Tag).Cast<string>().Select(n => n.Split('\n')[0]).ToArray()));
			Assert.NotNull(Find(view, "Memory"));
		}
	}
}
