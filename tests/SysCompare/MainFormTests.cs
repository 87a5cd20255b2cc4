/*
 * Drives the main window through the shared Ui helper: each test starts a window with Ui.Start,
 * reads or changes its controls inside Ui.Run, and Dispose closes every window. One test instead
 * launches the built program under mono and waits for a visible window with the exact title. Tests
 * that change UserOptions save the old values first and put them back in a finally block, because
 * those options outlive the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysCompare;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.MenuBar;
using Xceed.SmartUI.Controls.ToolBar;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// The main window as the start creates it: title, menus, tools, quick launch, view switches, exit.
	/// </summary>
	public class MainFormTests : IDisposable
	{
		/// <summary>
		/// xUnit calls this after every test, so windows left open by a failing assertion do not
		/// reach the next test.
		/// </summary>
		public void Dispose()
		{
			Ui.CloseAll();
		}

		[Fact]
		public void ProgramStartsOnTheDisplay()
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\"");
			start.UseShellExecute = false;
			// The --sync flag makes the search block until a visible window whose whole name
			// matches appears, so its exit marks the window as shown.
			ProcessStartInfo find = new ProcessStartInfo("xdotool", "search --sync --onlyvisible --name \"^SysCompare Lite$\"");
			find.UseShellExecute = false;
			find.RedirectStandardOutput = true;
			using (Process program = Process.Start(start))
			using (Process search = Process.Start(find))
			{
				// Waits up to 60 seconds; on timeout the search is killed so the using block can
				// dispose of it.
				bool shown = search.WaitForExit(60000);
				if (!shown)
					search.Kill();
				// The program must still be running here, and it is killed before the shown
				// assertion so a timed-out search does not leave it running.
				Assert.False(program.HasExited);
				program.Kill();
				Assert.True(shown);
			}
		}

		[Fact]
		public void TitleAndStatusBarSayLite()
		{
			MainForm form = Ui.Start();
			Assert.Equal("SysCompare Lite", Ui.Run(() => form.Text));
			Assert.Equal("SysCompare Lite", Ui.Run(() => Ui.Get<StatusBarPanel>(form, "statusBarPanel1").Text));
		}

		[Fact]
		public void MenusOpenAndEveryItemAndToolReachesItsHandler()
		{
			MainForm form = Ui.Start();
			SmartMenuBar menuBar = Ui.Get<SmartMenuBar>(form, "smartMenuBar1");
			SmartToolBar toolBar = Ui.Get<SmartToolBar>(form, "smartToolBar1");
			foreach (SmartItem main in menuBar.Items)
			{
				if (main.Items.Count == 0)
					continue;
				// Centre of the top-level menu, read on the window thread; the test expects its
				// drop-down to add one entry to Application.OpenForms.
				Point at = Ui.Run(() => new Point(main.Bounds.X + main.Bounds.Width / 2, main.Bounds.Y + main.Bounds.Height / 2));
				int forms = Ui.Run(() => Application.OpenForms.Count);
				Ui.Click(menuBar, at);
				Assert.True(Ui.Run(() => Application.OpenForms.Count) == forms + 1, main.Text + " did not open");
				Ui.Click(menuBar, at);
			}
			// The private Click field holds the event's delegate, so handlers can be listed
			// without running them.
			FieldInfo click = typeof(SmartItem).GetField("Click", BindingFlags.Instance | BindingFlags.NonPublic);
			List<string> reached = new List<string>();
			Action<SmartItem> walk = null;
			walk = item =>
			{
				Delegate subscribed = (Delegate)click.GetValue(item);
				// Items with subscribers add their handler names; a leaf with none must be a
				// separator.
				if (subscribed != null)
					reached.AddRange(subscribed.GetInvocationList().Select(d => d.Method.Name));
				else if (item.Items.Count == 0)
					Assert.True(item is SeparatorMenuItem || item is SeparatorTool, item.Text + " has no handler");
				foreach (SmartItem child in item.Items)
					walk(child);
			};
			foreach (SmartItem item in menuBar.Items.Cast<SmartItem>().Concat(toolBar.Items.Cast<SmartItem>()))
				walk(item);
			// Every non-public instance method of MainForm taking SmartItemClickEventArgs counts
			// as a handler; sorting both lists makes the equality require each handler wired
			// exactly once across both bars and nothing else wired.
			string[] handlers = typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
				.Where(m => m.GetParameters().Select(p => p.ParameterType).Contains(typeof(SmartItemClickEventArgs)))
				.Select(m => m.Name).OrderBy(n => n).ToArray();
			Assert.Equal(handlers, reached.OrderBy(n => n).ToArray());
		}

		[Fact]
		public void QuickLaunchPageShowsAndItsScanButtonOpensTheChooser()
		{
			MainForm form = Ui.Start();
			TabControl pages = Ui.Get<TabControl>(form, "hiddenTabControl");
			Assert.Same(Ui.Get<TabPage>(form, "QuickLaunchTab"), Ui.Run(() => pages.SelectedTab));
			Button scan = Ui.Get<Button>(form, "buttonAddServer");
			Assert.True(Ui.Run(() => scan.Visible));
			Ui.Click(scan);
			Ui.Answer(Ui.WaitFor("Select Computer to Scan"), DialogResult.Cancel);
		}

		[Fact]
		public void ColourStylesIconSizesAndHighlightsSwitch()
		{
			// ShowHighlights is forced on, since the close button below turns it off; finally
			// turns it back on.
			string iconSize = UserOptions.IconSize;
			UserOptions.ShowHighlights = true;
			try
			{
				MainForm form = Ui.Start();
				object defaultStyle = MainForm.ActiveStyleSheet;
				Ui.Run(() => Ui.Get<CheckMenuItem>(form, "checkMenuItemTerminal").DoClick());
				Assert.NotSame(defaultStyle, MainForm.ActiveStyleSheet);
				Ui.Run(() => Ui.Get<CheckMenuItem>(form, "checkMenuItemBlueGrey").DoClick());
				Assert.Same(defaultStyle, MainForm.ActiveStyleSheet);

				TreeView tree = Ui.Get<TreeView>(form, "NavigationTree");
				// Medium comes last so the stored option ends at MediumIcon; each size maps to a
				// square image, e.g. Large to 32 by 32 pixels.
				foreach (var size in new[] { Tuple.Create("Small", 16), Tuple.Create("Large", 32), Tuple.Create("Medium", 24) })
				{
					Ui.Run(() => Ui.Get<CheckMenuItem>(form, "checkMenuItem" + size.Item1 + "Icons").DoClick());
					Assert.Equal(new Size(size.Item2, size.Item2), Ui.Run(() => tree.ImageList.ImageSize));
				}
				Assert.Equal(UserOptions.MediumIcon, UserOptions.IconSize);

				Splitter highlights = Ui.Get<Splitter>(form, "splitterHighlights");
				Assert.True(Ui.Run(() => highlights.Visible));
				Ui.Click(Ui.Get<PictureBox>(form, "pictureBoxCloseHighLights"));
				Assert.False(Ui.Run(() => highlights.Visible));
				Assert.False(UserOptions.ShowHighlights);
			}
			finally
			{
				UserOptions.IconSize = iconSize;
				UserOptions.ShowHighlights = true;
			}
		}

		[Fact]
		public void ExitClosesTheWindowAndKeepsItsSize()
		{
			int width = UserOptions.MainWindowWidth, height = UserOptions.MainWindowHeight;
			try
			{
				MainForm form = Ui.Start();
				// Exit must store this size in UserOptions, so a freshly started window comes up
				// at 1100 by 700.
				Ui.Run(() => form.Size = new Size(1100, 700));
				Ui.Run(() => Ui.Get<Xceed.SmartUI.Controls.MenuBar.MenuItem>(form, "menuItemExit").DoClick());
				Assert.False(Ui.Run(() => form.Visible));
				MainForm next = Ui.Start();
				Assert.Equal(new Size(1100, 700), Ui.Run(() => next.Size));
			}
			finally
			{
				UserOptions.MainWindowWidth = width;
				UserOptions.MainWindowHeight = height;
			}
		}
	}
}
