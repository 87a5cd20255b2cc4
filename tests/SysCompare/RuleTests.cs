/*
 * Checks rules of SysCompare classes directly, mostly without a window: Differences, worksheet
 * naming in FileHandler, saved passwords, code conversions in WMIOSInfo and WMIPhysicalMemory, the
 * IP range dialog and ComputerScanStatus.RunQueries. Query builds a WMIQuery from pipe-separated
 * rows and Text flattens a result into one string, so a whole table is compared in one assert.
 * Files go under the shared temp folder Dir; the scan tests point SCANNED_COMPUTERS at it, so
 * scanning a host reads the XML file named after it there, and clear the variable again in
 * finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SysCompare;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// The rules the jobs rest on: differences, worksheet names, saved passwords, code texts, the
	/// IP range check and how a scan takes a computer's answers.
	/// </summary>
	public class RuleTests : IDisposable
	{
		/// <summary>
		/// Created once for all tests; CreateDirectory leaves an existing folder as it is.
		/// </summary>
		static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "syscompare-rules")).FullName;

		public void Dispose()
		{
			Ui.CloseAll();
		}

		/// <summary>
		/// A query with the properties Name (its index), Path and Note; each row is "name|path|note".
		/// </summary>
		static WMIQuery Query(params string[] rows)
		{
			// Name is the index property, so rows of different queries are matched by their Name
			// value.
			WMIQuery query = new WMIQuery { QueryName = "Rule Test", IndexProperty = "Name" };
			string[] names = { "Name", "Path", "Note" };
			foreach (string name in names)
				query.AddPropertyName(name, name);
			foreach (string row in rows)
			{
				string[] values = row.Split('|');
				for (int i = 0; i < values.Length; i++)
					query.Results[names[i]] = values[i];
				query.AddEntryToResultsArray();
			}
			return query;
		}

		static string Text(object[][] rows)
		{
			// Rows are joined by semicolons and cells by commas, e.g. {Name, ADMIN$, Not Found}
			// gives "Name,ADMIN$,Not Found"; null stays null so "no differences" can be asserted.
			return rows == null ? null : string.Join(";", rows.Select(r => string.Join(",", r)));
		}

		[Fact]
		public void DifferencesLeaveOutEqualRowsAndHiddenPropertiesAndMarkMissingOnes()
		{
			// Note is hidden for the query name Rule Test, so its differing x and y values must
			// not count.
			UserOptions.AddDisabledProperty("Rule Test", "Note");
			try
			{
				WMIQuery a = Query(@"C$|C:\|x", @"data|D:\Data|x", @"ADMIN$|C:\Windows|x");
				WMIQuery b = Query(@"c$|c:\|y", @"DATA|E:\Data|x", @"PRINT$|C:\Print|x");
				// Names and values match without regard to case: C$ and c$ differ only in case and
				// the hidden Note, so they are left out; data and DATA differ in Path; ADMIN$ and
				// PRINT$ have no partner and get Not Found opposite. Each group ends with an empty
				// row.
				Assert.Equal(@"Name,ADMIN$,Not Found;Path,C:\Windows,;,,;Name,data,DATA;Path,D:\Data,E:\Data;,,;Name,Not Found,PRINT$;Path,,C:\Print",
					Text(Differences.GetHorizontalDifferences(new List<WMIQuery> { a, b })));
				// The same rows in another order and case, differing only in Note, give null.
				Assert.Null(Differences.GetHorizontalDifferences(new List<WMIQuery> { a, Query(@"admin$|c:\windows|y", @"c$|C:\|x", @"DATA|d:\data|") }));
				// For a null query every value on its side reads Data Not Included In Scan.
				Assert.StartsWith(@"Name,ADMIN$,Data Not Included In Scan;Path,C:\Windows,Data Not Included In Scan;,,;Name,C$",
					Text(Differences.GetHorizontalDifferences(new List<WMIQuery> { a, null })));

				WMIQuery c = Query(), d = Query();
				c.Results = new Dictionary<string, string> { { "Name", "SRV01" }, { "Path", @"C:\Windows" }, { "Note", "a" } };
				d.Results = new Dictionary<string, string> { { "Name", "SRV01" }, { "Note", "b" } };
				// Vertical differences compare single-result queries property by property: Name is
				// equal, Note hidden, and Path is missing in d and unknown for the null query.
				Assert.Equal(@"Path,C:\Windows,Not Found,Data Not Included In Scan", Text(Differences.GetVerticalDifferences(new List<WMIQuery> { c, d, null })));
				// A query compared with itself gives null.
				Assert.Null(Differences.GetVerticalDifferences(new List<WMIQuery> { c, c }));
				// Columns follow list order, so the null query's value comes first.
				Assert.Equal(@"Path,Data Not Included In Scan,C:\Windows,Not Found", Text(Differences.GetVerticalDifferences(new List<WMIQuery> { null, c, d })));
			}
			finally
			{
				UserOptions.RemoveDisabledProperty("Rule Test", "Note");
			}
		}

		[Fact]
		public void WorksheetNamesAreShortUniqueAndFreeOfForbiddenCharacters()
		{
			string book = Path.Combine(Dir, "book.xml");
			string[] names = { @"Disk [C:] *?/\ Drives", "Lanman Workstation Expert Settings X", "lanman workstation expert settings y", "" };
			ArrayList tables = new ArrayList();
			foreach (string name in names)
			{
				string table = Path.GetTempFileName();
				File.WriteAllText(table, "<Table xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"/>");
				tables.Add(table);
			}
			FileHandler.CombineExcelWorksheets(tables, new ArrayList(names), false, book);
			XmlDocument xml = new XmlDocument();
			xml.Load(book);
			// Each of [ ] : * ? / \ becomes an underscore and names are cut to 31 characters; the
			// second Lanman name equals the first without regard to case, so it is cut to 27 to
			// fit " (2)"; an empty name becomes Sheet.
			Assert.Equal(new[] { "Disk _C__ ____ Drives", "Lanman Workstation Expert Setti", "lanman workstation expert s (2)", "Sheet" },
				xml.GetElementsByTagName("Worksheet", "urn:schemas-microsoft-com:office:spreadsheet").Cast<XmlElement>().Select(w => w.GetAttribute("Name", "urn:schemas-microsoft-com:office:spreadsheet")));
			// The per-sheet table files are deleted once combined.
			Assert.False(tables.Cast<string>().Any(File.Exists));
		}

		[Fact]
		public void ASavedScanKeepsItsPasswordOnlyWhilePasswordsArePreserved()
		{
			string file = Path.Combine(Dir, "passwords.scp");
			SecureString password = new SecureString();
			foreach (char c in "Srv01-pass")
				password.AppendChar(c);
			// Reopens the file and returns the first scan's saved password, or null when none was
			// kept.
			Func<SecureString> reopened = () => Ui.Run(() => ((ComputerScan)FileHandler.FileOpen(file)[0]).Password);
			bool preserve = UserOptions.SaveAlternateCredentialPasswords;
			try
			{
				File.Delete(file);
				UserOptions.SaveAlternateCredentialPasswords = true;
				// With no remembered file name the first save asks for one, so it runs on its own
				// thread while FileTests.Answer fills in the Save As dialog.
				Ui.Run(() => FileHandler.ClearFileName());
				Thread save = new Thread(() => Ui.Run(() => FileHandler.SaveFile(new List<ComputerScan> { new ComputerScan("SRV01", @"CORP\scanadmin", password) })));
				save.Start();
				FileTests.Answer("Save As", file);
				save.Join();
				// NetworkCredential turns the SecureString back into text for the compare.
				Assert.Equal("Srv01-pass", new NetworkCredential("", reopened()).Password);

				UserOptions.SaveAlternateCredentialPasswords = false;
				// The file name is now remembered, so this save runs without a dialog and must
				// drop the password.
				ComputerScan scan = (ComputerScan)Ui.Run(() => FileHandler.FileOpen(file)[0]);
				Ui.Run(() => FileHandler.SaveFile(new List<ComputerScan> { scan }));
				Assert.Null(reopened());
			}
			finally
			{
				UserOptions.SaveAlternateCredentialPasswords = preserve;
				Ui.Run(() => FileHandler.ClearFileName());
			}
		}

		[Fact]
		public void CodesBecomeTheirTextsAndUnknownOrMissingCodesStayAsTheyAre()
		{
			WMIOSInfo os = new WMIOSInfo();
			os.DomainRole = "3";
			// Known codes become texts; unknown ones such as 6 here or 23 below come back
			// unchanged, and null stays null.
			Assert.Equal("Member Server", os.DomainRole);
			os.DomainRole = "6";
			Assert.Equal("6", os.DomainRole);
			os.DomainRole = null;
			Assert.Null(os.DomainRole);
			// Some codes, such as 18 here and 136 below, give several names joined by a comma and
			// a space, while 0 stays as 0.
			Assert.Equal("Enterprise, Terminal Services", os.GetOSProductTypes("18"));
			Assert.Equal("0", os.GetOSProductTypes("0"));
			Assert.Equal("Maximum", os.GetApplicationBoostType("2"));
			Assert.Null(os.GetApplicationBoostType(null));
			Assert.Equal("-1", os.GetDEPPolicyType("-1"));
			WMIPhysicalMemory memory = new WMIPhysicalMemory();
			Assert.Equal("DDR3", memory.GetMemoryType("24"));
			Assert.Equal("23", memory.GetMemoryType("23"));
			Assert.Equal("SODIMM", memory.GetMemoryFormFactor("12"));
			Assert.Equal("Fast-paged, Synchronous", memory.GetMemoryDetails("136"));
			Assert.Null(memory.GetMemoryDetails(null));
		}

		[Fact]
		public void AnIPRangeEndingBelowItsStartOrNotIPv4IsRefused()
		{
			// Made and shown modeless on the window thread so the test can fill it.
			Form dialog = Ui.Run(() => new IPSubnetDialog());
			Ui.Run(() => dialog.Show());
			// An end below its start and an IPv6 start must both be refused.
			foreach (string[] range in new[] { new[] { "10.0.1.0", "10.0.0.255" }, new[] { "::1", "10.0.0.1" } })
			{
				Ui.Run(() =>
				{
					Ui.Get<TextBox>(dialog, "textBoxStart").Text = range[0];
					Ui.Get<TextBox>(dialog, "textBoxEnd").Text = range[1];
					// The click is queued, as the refusal shows a modal message titled SysCompare
					// that the test thread answers.
					dialog.BeginInvoke(new Action(() => ((Button)dialog.AcceptButton).PerformClick()));
				});
				Ui.Answer(Ui.WaitFor("SysCompare"), DialogResult.OK);
				// DialogResult stays None, so the dialog stays open, and no addresses are
				// selected.
				Assert.Equal(DialogResult.None, Ui.Run(() => dialog.DialogResult));
				Assert.Empty(IPSubnetDialog.SelectedAddresses);
			}
		}

		[Fact]
		public void AScanRunsPastMissingClassesWithWarningsAndCleansItsValues()
		{
			// The host has only a Win32_Share class, so the other categories find nothing; the
			// share has padded, underscored, empty and quoted values.
			File.WriteAllText(Path.Combine(Dir, "RULEHOST.xml"), "<computer><wmi namespace=\"root\\CIMV2\"><class name=\"Win32_Share\">"
				+ "<i Name=\" my_share \" Caption=\"\" Path=\"&quot;\\??\\C:\\my_dir&quot;\"/></class></wmi></computer>");
			Environment.SetEnvironmentVariable("SCANNED_COMPUTERS", Dir);
			try
			{
				ComputerScan scan = new ComputerScan("RULEHOST", null, null);
				// The progress callback is ignored; the returned list holds the warnings for
				// failed collections.
				List<string> warnings = ComputerScanStatus.RunQueries(scan, (percent, text) => { });
				Assert.Contains("Data Collection Error Collecting Startup Application Information.", warnings);
				Dictionary<string, string> share = (Dictionary<string, string>)scan.Shares.ArrayOfResults.Cast<object>().Single();
				// Cleaning trims the name and turns underscores into spaces, makes the empty
				// caption a null Description, and strips the quotes and the \??\ prefix from the
				// path.
				Assert.Equal(new[] { "my share", null, @"C:\my dir" }, new[] { share["Name"], share["Description"], share["Path"] });
			}
			finally
			{
				Environment.SetEnvironmentVariable("SCANNED_COMPUTERS", null);
			}
		}

		[Fact]
		public void AScanTakesOddValuesInItsCategoriesAndEachValueInItsUnit()
		{
			// SRV01 as a 32-bit machine, with a startup option without "/", a patch without a name and
			// a Realtek adapter without its duplex value.
			File.WriteAllText(Path.Combine(Dir, "ODDHOST.xml"), File.ReadAllText(Ui.InCheckout("stubs/hosts/SRV01.xml"))
				.Replace("<SystemStartupOptions>\"Windows Server 2008 R2\" /noexecute=optout", "<SystemStartupOptions>\"Windows Server 2008 R2\"")
				.Replace("<value name=\"DisplayName\">Security Update for Microsoft .NET Framework 4.5.2 (KB2972107)</value>", "")
				.Replace("<value name=\"DriverDesc\">Intel(R) 82576", "<value name=\"DriverDesc\">Realtek")
				.Replace("Wow6432Node", "Other"));
			Environment.SetEnvironmentVariable("SCANNED_COMPUTERS", Dir);
			try
			{
				ComputerScan scan = new ComputerScan("ODDHOST", null, null);
				// The odd values must be taken without a single warning.
				Assert.Empty(ComputerScanStatus.RunQueries(scan, (percent, text) => { }));
				// The startup option is kept whole in its quotes, and sizes are given with their
				// unit.
				Assert.Equal(new[] { "\"Windows Server 2008 R2\"", "16 GB", "8192 GB" }, new[] { "System Startup Options", "Total Virtual Memory Size", "Maximum Process Memory" }.Select(p => scan.OSInfo.Results[p]));
				// A patch without a display name still gets its Update ID, as digits only.
				Assert.Equal("2972107", ((Dictionary<string, string>)scan.SoftwareUpdates.ArrayOfResults[0])["Update ID"]);
				Assert.Null(((Dictionary<string, string>)scan.NetworkAdapters.ArrayOfResults[0])["Duplex"]);
				// Applications are still found with no Wow6432Node key.
				Assert.NotEmpty(scan.InstalledApplications.ArrayOfResults);
				Dictionary<string, string> processor = (Dictionary<string, string>)scan.Processors.ArrayOfResults[0];
				// Voltage, cache size and the BIOS password status come out as texts with their
				// units.
				Assert.Equal(new[] { "1.2 Volts", "1.5 MB", "Unknown" }, new[] { processor["Current Voltage"], processor["L2 Cache Size"], scan.HardwareInfo.Results["Bios Password Status"] });
			}
			finally
			{
				Environment.SetEnvironmentVariable("SCANNED_COMPUTERS", null);
			}
		}
	}
}
