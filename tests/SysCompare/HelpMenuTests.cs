/*
 * Tests the Help menu on a fresh main window, which the constructor starts for every test: About,
 * the version check, applying a licence file and sending the diagnostic log. Each test works in a
 * temporary folder that Dispose deletes after closing the windows. Environment variables, the web
 * proxy and registry values a test changes are put back in its finally block or its last lines.
 * Message boxes are answered through Message, which reads their text before answering.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using SysCompare;
using Xunit;

namespace Tests.SysCompare
{
	/// <summary>
	/// The Help menu: About, the update check against the update-site stand-in, applying a licence
	/// file and sending the diagnostic log to the mail-client stand-in.
	/// </summary>
	public class HelpMenuTests : IDisposable
	{
		readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "syscompare-help")).FullName;

		public HelpMenuTests()
		{
			FileTests.Start(null);
		}

		public void Dispose()
		{
			Ui.CloseAll();
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Answers the program's message box and returns its text.
		/// </summary>
		static string Message(string title, DialogResult result = DialogResult.OK)
		{
			Form box = Ui.WaitFor(title);
			// The text is read while the box is still open, since answering it closes the box.
			string text = Ui.Get<string>(box, "msgbox_text");
			Ui.Answer(box, result);
			return text;
		}

		[Fact]
		public void AboutShowsTheVersionAndNoLicence()
		{
			FileTests.Click("menuItemAbout");
			Form about = Ui.WaitFor("About SysCompare");
			Assert.Equal("SysCompare Version 3.0.2009.12", Ui.Run(() => Ui.Get<Label>(about, "labelVersion").Text));
			Assert.Equal("Customer: \nLicense Type: \nSerial Number: \nExpiration Date: ", Ui.Run(() => Ui.Get<Label>(about, "labelLicense").Text));
			Ui.Run(() => Ui.Get<Button>(about, "buttonOK").PerformClick());
		}

		[Fact]
		public void UpdateCheckOffersANewerVersionSaysWhenCurrentAndWhenTheSiteIsDown()
		{
			// The script gets the served folder and 0. The fourth word of its first output line is
			// an address that becomes http_proxy, so the program's web requests go to this script.
			ProcessStartInfo start = new ProcessStartInfo("python3", Ui.InCheckout("stubs/updatesite/updatesite.py") + " " + dir + " 0");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (Process site = Process.Start(start))
			{
				Environment.SetEnvironmentVariable("http_proxy", "http://" + site.StandardOutput.ReadLine().Split(' ')[3]);
				// The default proxy is rebuilt from the environment, so the new http_proxy applies
				// to WebRequest.
				WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
				// ver.html holds a number and a setup address. The test expects 30200913 to be
				// offered as an update and 30200912, written next, to be reported as current.
				File.WriteAllText(Path.Combine(dir, "ver.html"), "30200913 http://updates.example/setup.exe");
				FileTests.Click("menuItemVersionCheck");
				Assert.StartsWith("An updated version is available.", Message("SysCompare Update", DialogResult.Cancel));
				File.WriteAllText(Path.Combine(dir, "ver.html"), "30200912 http://updates.example/setup.exe");
				FileTests.Click("menuItemVersionCheck");
				Assert.StartsWith("This version is current.", Message("SysCompare Update"));
				// Stopping the site before the third check makes the version check fail to
				// connect.
				site.Kill();
				site.WaitForExit();
			}
			FileTests.Click("menuItemVersionCheck");
			Assert.StartsWith("Unable to verify latest version.", Message("SysCompare Update"));
			// Clearing http_proxy and rebuilding the default proxy lets later requests go direct.
			Environment.SetEnvironmentVariable("http_proxy", null);
			WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
		}

		[Fact]
		public void ApplyLicenceStoresTheLinesAndTheProgramStaysLite()
		{
			string licence = Path.Combine(dir, "test.lic");
			File.WriteAllLines(licence, new[] { "Customer", "12345" });
			// The key is opened before applying the licence; the program stores the file's lines
			// in its Lic value, which reads back as a string array.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"AppEvents\EventLabels\SystemDefualt");
			try
			{
				FileTests.Click("menuItemApplyLicense");
				FileTests.Answer("Open", licence);
				// Even after Cancel on the restart prompt, the next assertion finds the lines
				// already stored.
				Assert.StartsWith("Click Ok to apply license file and restart", Message("SysCompare Pro License Install", DialogResult.Cancel));
				Assert.Equal(new[] { "Customer", "12345" }, key.GetValue("Lic"));
				Ui.CloseAll();
				// A window started with the lines stored still shows Lite in its title and keeps
				// the edition Lite.
				FileTests.Start(null);
				Assert.Equal("SysCompare Lite", Ui.Run(() => FileTests.form.Text));
				Assert.Equal(SoftwareEdition.Lite, MainForm.Edition);
			}
			finally
			{
				// Only the Lic value is removed; false means no error is raised if it is missing.
				key.DeleteValue("Lic", false);
			}
		}

		[Fact]
		public void DiagnosticLogGoesToTheMailProgramOrItsAbsenceIsShown()
		{
			string outbox = Path.Combine(dir, "outbox"), log = Path.Combine(dir, "syscompare.log");
			// temp is saved and then pointed at the test folder, where the program looks for
			// syscompare.log; MAIL_OUTBOX gives the mail program its output folder.
			string temp = Environment.GetEnvironmentVariable("temp");
			Environment.SetEnvironmentVariable("temp", dir);
			Environment.SetEnvironmentVariable("MAIL_OUTBOX", outbox);
			// The log is deleted first, so the first send shows the not-found message.
			File.Delete(log);
			try
			{
				FileTests.Click("menuItemSendDiagLog");
				Assert.StartsWith("There is no diagnostic log found.", Message("Diagnostic Log Not Found"));

				// With Debug on during start-up, the new window writes the log, including an
				// Initializing line; Debug is switched off again right after.
				UserOptions.Debug = true;
				FileTests.Start(null);
				UserOptions.Debug = false;
				Assert.Contains("Initializing", File.ReadAllText(log));
				FileTests.Click("menuItemSendDiagLog");
				FileTests.Until(() => Directory.Exists(outbox) && Directory.GetFiles(outbox).Length == 1);
				// The single outbox file's first three lines hold the recipient, the subject, and
				// the attachment path built from the test folder.
				Assert.Equal(new[] { "To: support@vendor.example ", "Subject: SysCompare Diagnostic Log", "Attachment: " + dir + @"\syscompare.log" },
					File.ReadAllLines(Directory.GetFiles(outbox).Single()).Take(3));
			}
			finally
			{
				UserOptions.Debug = false;
				Environment.SetEnvironmentVariable("temp", temp);
			}
		}
	}
}
