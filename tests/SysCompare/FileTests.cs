/*
 * Tests opening, saving and exporting scan files through the main window's menus and file dialogs.
 * The SavedScans fixture runs once per class: it scans SRV01 and SRV02 into a fresh temporary
 * folder, records the differences folder, and saves both to two.scp. Each test then starts a
 * window on that file, either as the startup argument or through Open. The static helpers Start,
 * Click, Answer, Until, Names and Loading are shared with SavedScans and HelpMenuTests, and all of
 * them act on the one static form field. Dialog controls are found by type and caption among their
 * descendants.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SysCompare;
using Xceed.SmartUI;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// SRV01 and SRV02 scanned through the chooser and saved with Save, which asks for a name the
	/// first time; with the differences the window showed.
	/// </summary>
	public class SavedScans
	{
		/// <summary>
		/// The fixture deletes and recreates this folder, so a class run begins with only the files
		/// it writes.
		/// </summary>
		internal readonly string Dir = Path.Combine(Path.GetTempPath(), "syscompare-files");
		internal readonly string ScanFile;
		internal readonly string[] Differences;

		public SavedScans()
		{
			if (Directory.Exists(Dir))
				Directory.Delete(Dir, true);
			// CreateDirectory returns the folder's DirectoryInfo, and its full name is where
			// two.scp is saved.
			ScanFile = Path.Combine(Directory.CreateDirectory(Dir).FullName, "two.scp");
			// No startup file is given, so the window starts with no scans.
			FileTests.Start(null);
			foreach (string name in new[] { "SRV01", "SRV02" })
			{
				FileTests.Click("toolBarAddNode");
				Form chooser = Ui.WaitFor("Select Computer to Scan");
				Ui.Run(() =>
				{
					Ui.Get<RadioButton>(chooser, "networkNodeButton").Checked = true;
					Ui.Get<ComboBox>(chooser, "nodeName").Text = name;
					Ui.Get<TextBox>(chooser, "accountName").Text = "";
					Ui.Get<Button>(chooser, "buttonOk").PerformClick();
				});
				// Waits until the name shows in Current Scans (folder 0) and Loading is false, so
				// the next scan starts only after this one has ended.
				FileTests.Until(() => FileTests.Names(0).Contains(name) && !FileTests.Loading);
			}
			// The differences are recorded before saving, so tests can compare them with what
			// reopening the file shows.
			Differences = FileTests.Names(2);
			FileTests.Click("toolBarSave");
			// The first Save has no file name yet, so it opens Save As.
			FileTests.Answer("Save As", ScanFile);
			// The window title takes the saved path, which marks the save as done before the
			// windows are closed.
			FileTests.Until(() => FileTests.form.Text == "SysCompare Lite - " + ScanFile);
			Ui.CloseAll();
		}
	}

	/// <summary>
	/// Scan files, the computer-name file, the Excel and XML exports and the print preview,
	/// through the menus and the file dialogs.
	/// </summary>
	public class FileTests : IDisposable, IClassFixture<SavedScans>
	{
		/// <summary>
		/// Static because SavedScans and HelpMenuTests drive windows through the same helpers; it
		/// always holds the last window started.
		/// </summary>
		internal static MainForm form;
		readonly SavedScans saved;

		public FileTests(SavedScans saved)
		{
			this.saved = saved;
		}

		public void Dispose()
		{
			Ui.CloseAll();
		}

		/// <summary>
		/// Starts a new window as the program does, with file as its argument.
		/// </summary>
		internal static void Start(string file)
		{
			// On the window thread: MainForm's static fields create controls.
			Ui.Run(() =>
			{
				// Clears the static node list and the remembered file name, so a new window does
				// not inherit the previous window's scans or path.
				MainForm.ArrayOfNodes.Clear();
				FileHandler.ClearFileName();
				MainForm.StartupFileNameArg = file;
			});
			form = Ui.Start();
			MainForm.StartupFileNameArg = null;
		}

		internal static bool Loading
		{
			// Reads the non-public static _disableUIUpdates by reflection; the tests treat true as
			// a load, scan or export still running.
			get { return Ui.Run(() => (bool)typeof(MainForm).GetField("_disableUIUpdates", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)); }
		}

		internal static void Until(Func<bool> done)
		{
			// Polls up to 300 times, 100 ms apart (about 30 seconds), then checks once more so a
			// timeout fails the test.
			for (int i = 0; i < 300 && !Ui.Run(done); i++)
				Thread.Sleep(100);
			Assert.True(Ui.Run(done));
		}

		/// <summary>
		/// Clicks a menu item or tool without waiting for the modal windows it opens.
		/// </summary>
		internal static void Click(string item)
		{
			// The item is looked up and clicked on the window thread inside BeginInvoke, so Click
			// returns while a modal dialog may still be open.
			Ui.Run(() => form.BeginInvoke(new Action(() => Ui.Get<SmartItem>(form, item).DoClick())));
		}

		/// <summary>
		/// Types the file name into the open or save dialog and accepts it; null cancels.
		/// </summary>
		internal static void Answer(string title, string file)
		{
			Form dialog = Ui.WaitFor(title);
			Ui.Run(() =>
			{
				Control[] all = Descendants(dialog);
				if (file != null)
					all.OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
				// The button clicked is Cancel when file is null, Open for the Open dialog and
				// Save otherwise; for example, Answer("Save As", path) clicks Save.
				all.OfType<Button>().First(b => b.Text == (file == null ? "Cancel" : title == "Open" ? "Open" : "Save")).PerformClick();
			});
		}

		static Control[] Descendants(Control c)
		{
			return new[] { c }.Concat(c.Controls.OfType<Control>().SelectMany(Descendants)).ToArray();
		}

		static TreeNode Folder(int index)
		{
			return Ui.Run(() => Ui.Get<TreeView>(form, "NavigationTree").Nodes[0].Nodes[index]);
		}

		/// <summary>
		/// The names in a folder of the tree: computers (0 current, 1 saved) or differences (2).
		/// </summary>
		internal static string[] Names(int folder)
		{
			// Computer nodes carry a ComputerScan Tag and give its Name; other nodes, such as
			// differences, give their text.
			return Ui.Run(() => Folder(folder).Nodes.Cast<TreeNode>().Select(n => n.Tag is ComputerScan ? ((ComputerScan)n.Tag).Name : n.Text).ToArray());
		}

		/// <summary>
		/// Waits until the two saved computers and their differences show.
		/// </summary>
		static void UntilOpened()
		{
			// Waits for both saved computers, at least one difference and no load still running.
			Until(() => Names(1).Length == 2 && Names(2).Length > 0 && !Loading);
		}

		static void Select(TreeNode node)
		{
			Ui.Run(() => Ui.Get<TreeView>(form, "NavigationTree").SelectedNode = node);
		}

		static TreeNode Child(TreeNode parent, string text)
		{
			// Matches by prefix and takes the first match, so a category can be found by the start
			// of its text.
			return Ui.Run(() => parent.Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith(text)));
		}

		[Fact]
		public void OpenShowsTheSavedComputersAndTheirDifferences()
		{
			Start(null);
			Click("toolBarOpen");
			Answer("Open", saved.ScanFile);
			UntilOpened();
			Assert.Equal(new[] { "SRV01", "SRV02" }, Names(1));
			Assert.Equal(saved.Differences, Names(2));
			Assert.Equal("SysCompare Lite - " + saved.ScanFile, Ui.Run(() => form.Text));
		}

		[Fact]
		public void AFileGivenAtStartOpens()
		{
			Start(saved.ScanFile);
			UntilOpened();
			Assert.Equal(new[] { "SRV01", "SRV02" }, Names(1));
			Assert.Equal(saved.Differences, Names(2));
		}

		[Fact]
		public void SaveAsWritesTheNewFileAndNamesTheWindowAfterIt()
		{
			string copy = Path.Combine(saved.Dir, "copy.scp");
			Start(saved.ScanFile);
			Click("menuItemSaveAs");
			Answer("Save As", copy);
			Until(() => form.Text == "SysCompare Lite - " + copy);
			// FileOpen reads the copy back outside the window, and the scans' names show what Save
			// As wrote.
			Assert.Equal(new[] { "SRV01", "SRV02" }, FileHandler.FileOpen(copy).Cast<ComputerScan>().Select(s => s.Name));
		}

		[Fact]
		public void ACancelledDialogChangesNothing()
		{
			Start(saved.ScanFile);
			UntilOpened();
			Select(Folder(1));
			// The file list is taken before the three cancelled dialogs, so equal lists afterwards
			// show none of them wrote a file.
			string[] files = Directory.GetFiles(saved.Dir);
			Click("toolBarOpen");
			Answer("Open", null);
			Click("menuItemSaveAs");
			Answer("Save As", null);
			// With Folder(1) selected, saving node names opens Save As as well; cancelling it must
			// write nothing.
			Click("menuItemSaveNodeNames");
			Answer("Save As", null);
			Assert.Equal(2, Names(1).Length);
			Assert.Equal("SysCompare Lite - " + saved.ScanFile, Ui.Run(() => form.Text));
			Assert.Equal(files, Directory.GetFiles(saved.Dir));
		}

		/// <summary>
		/// Exports the selected node through the Excel tool and reads back each worksheet's name,
		/// first row and second row.
		/// </summary>
		string[][] Export(TreeNode node, string name)
		{
			// The Excel export is saved with an .xml extension and read back as an XML spreadsheet
			// in the ss namespace.
			string file = Path.Combine(saved.Dir, name + ".xml");
			Select(node);
			Click("toolBarExportExcel");
			Answer("Save As", file);
			// The test treats Loading going back to false as the export having finished writing.
			Until(() => !Loading);
			XmlDocument book = new XmlDocument();
			book.Load(file);
			XmlNamespaceManager ns = new XmlNamespaceManager(book.NameTable);
			ns.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");
			// Each worksheet becomes one array: its Name attribute, then the texts of the cells in
			// its first two rows, for example Processors, Device Id, Description, and so on.
			return book.SelectNodes("/ss:Workbook/ss:Worksheet", ns).Cast<XmlElement>().Select(sheet => new[] { sheet.GetAttribute("Name", ns.LookupNamespace("ss")) }
				.Concat(sheet.SelectNodes("ss:Table/ss:Row[position() < 3]/ss:Cell", ns).Cast<XmlElement>().Select(c => c.InnerText)).ToArray()).ToArray();
		}

		[Fact]
		public void ExcelExportsACategoryAComputerAndAllDifferencesAsWorksheets()
		{
			Start(saved.ScanFile);
			UntilOpened();
			// The first node under Saved Scans is SRV01, the first computer saved.
			TreeNode srv01 = Ui.Run(() => Folder(1).Nodes[0]);
			string[][] hardware = Export(Child(srv01, "Hardware"), "hardware");
			// A category export holds one worksheet per child node, named and ordered as in the
			// tree.
			Assert.Equal(Ui.Run(() => Child(srv01, "Hardware").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()), hardware.Select(s => s[0]));
			// After its name, the Processors sheet's first row begins with Device Id, Description,
			// Manufacturer and Name.
			Assert.Equal(new[] { "Processors", "Device Id", "Description", "Manufacturer", "Name" }, hardware.Single(s => s[0] == "Processors").Take(5));

			string[][] computer = Export(srv01, "computer");
			// A computer export begins with the same worksheets, in the same order, as its
			// Hardware category export.
			Assert.Equal(hardware.Select(s => s[0]), computer.Take(hardware.Length).Select(s => s[0]));
			Assert.Contains("SRV01", computer.Single(s => s[0] == "Operating System"));

			string[][] differences = Export(Folder(2), "differences");
			// Worksheet names are cut to 31 characters; for example, a 40-character difference
			// name keeps only its first 31 characters.
			Assert.Equal(saved.Differences.Select(d => d.Length > 31 ? d.Substring(0, 31) : d), differences.Select(s => s[0]));
			// Each cell is cut at its first line break before comparing. After the sheet name, the
			// first row is Property, SRV01, SRV02 and the second is Machine Name, SRV01, SRV02.
			Assert.Equal(new[] { "Operating System", "Property", "SRV01", "SRV02", "Machine Name", "SRV01", "SRV02" }, differences.Single(s => s[0] == "Operating System").Select(t => t.Split('\n')[0]));
		}

		[Fact]
		public void XmlExportHoldsEveryComputersCategories()
		{
			string file = Path.Combine(saved.Dir, "scans.xml");
			Start(saved.ScanFile);
			UntilOpened();
			Click("menuItemExportXML");
			Answer("Save As", file);
			// Waits for the closing root tag, so the file is read only once it is fully written.
			Until(() => File.Exists(file) && File.ReadAllText(file).EndsWith("</SysCompare>"));
			XmlDocument xml = new XmlDocument();
			xml.Load(file);
			Assert.Equal(new[] { "SRV01", "SRV02" }, xml.SelectNodes("/SysCompare/Computer/@Name").Cast<XmlNode>().Select(n => n.Value));
			// SRV02's Operating System category has a Machine Name property whose text must be
			// SRV02.
			Assert.Equal("SRV02", xml.SelectSingleNode("//Computer[@Name='SRV02']/Category[@Name='Operating System']/Row/Property[@Name='Machine Name']").InnerText);
		}

		[Fact]
		public void PrintPreviewsTheSelectedGridUnderItsTitle()
		{
			Start(saved.ScanFile);
			UntilOpened();
			// Print goes to the printer stand-in, which writes a PDF into the folder given.
			string pdfs = Path.Combine(saved.Dir, "printed");
			using (Process start = Process.Start("bash", Ui.InCheckout("stubs/printer/start.sh") + " " + pdfs))
				start.WaitForExit();
			// A difference node is selected, so the report window is titled after it.
			Select(Child(Folder(2), "Operating System"));
			Click("toolBarPrint");
			Form report = Ui.WaitFor("SysCompare Report - Operating System");
			// The preview must already have a document before Print is clicked.
			Assert.NotNull(Ui.Run(() => Descendants(report).OfType<PrintPreviewControl>().Single().Document));

			Ui.Run(() => Descendants(report).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(t => t.Text == "Print").PerformClick());
			Until(() => Directory.GetFiles(pdfs, "*.pdf").Length == 1);
			string text = "";
			// pdftotext is run again every 100 ms, up to 100 times, until its output holds Machine
			// Name, because the PDF file can appear before its text is complete.
			for (int i = 0; i < 100 && !text.Contains("Machine Name"); i++, Thread.Sleep(100))
			{
				Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", Directory.GetFiles(pdfs, "*.pdf")[0] + " -") { UseShellExecute = false, RedirectStandardOutput = true });
				text = pdftotext.StandardOutput.ReadToEnd();
			}
			Assert.Contains("SysCompare Report - Operating System", text);
			Assert.Contains("Machine Name", text);
			// The preview window is closed with Cancel once its output has been checked.
			Ui.Answer(report, DialogResult.Cancel);
		}

		[Fact]
		public void ComputerNamesOfAFolderSaveToATextFile()
		{
			string file = Path.Combine(saved.Dir, "names.txt");
			Start(saved.ScanFile);
			UntilOpened();
			Select(Folder(1));
			Click("menuItemSaveNodeNames");
			Answer("Save As", file);
			// Waits until the file holds both names, one per line, so the read below sees the
			// whole list.
			Until(() => File.Exists(file) && File.ReadAllLines(file).Length == 2);
			Assert.Equal(new[] { "SRV01", "SRV02" }, File.ReadAllLines(file));
		}
	}
}
