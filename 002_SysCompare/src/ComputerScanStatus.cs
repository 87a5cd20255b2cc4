using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace SysCompare
{
	/// <summary>
	/// Status window of a single scan. It runs the scan's categories on a background thread and
	/// closes with OK when the scan succeeded; data collection warnings are listed at the end.
	/// </summary>
	internal class ComputerScanStatus : Form
	{
		private Label labelStatus;
		private ProgressBar progressBarScan;
		private ComputerScan _scan;

		internal ComputerScanStatus(ComputerScan scan)
		{
			_scan = scan;
			InitializeComponent();
		}

		/// <summary>
		/// Starts the scan once the window is on screen.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			new Thread(Scan) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Runs every scan category of a computer, QueryOSInfo first since later categories write
		/// into its results, and reports each step to progress (percent done, text). SkippedScan is
		/// silent, NotifyOnly and other errors are returned as warnings, and any other level stops
		/// the scan: its CustomException is thrown.
		/// </summary>
		internal static List<string> RunQueries(ComputerScan scan, Action<int, string> progress)
		{
			List<Func<bool>> steps = new List<Func<bool>> { scan.QueryOSInfo, scan.QueryServices, scan.QuerySystemInfo, scan.QueryVistaSat, scan.QueryWindowsActivation,
				scan.QueryShares, scan.QueryOptionalFeatures, scan.QueryServerFeatures, scan.QueryProcessors, scan.QueryPhysicalMemory, scan.QueryStartupApplications,
				scan.QueryEnvironmentVariables, scan.QueryPatchState, scan.QuerySoftwareUpdates, scan.QuerySystemDrivers, scan.QueryPageFiles, scan.QueryUnsignedDrivers,
				scan.QueryProcesses, scan.QueryPnpDevices, scan.QueryNetworkAdapters, scan.QueryDiskDrives, scan.QueryDebugSettings, scan.QueryPrinterDrivers,
				scan.QueryInstalledApplications, scan.QueryGroupPolicies, scan.QueryCustomQueries, scan.QueryExperts, scan.QueryCustomRegistry,
				scan.QueryRegisteredDLLs, scan.QueryUserGroups };
			if (UserOptions.DetectClusterNodes)
			{
				steps.Add(scan.DetectClusterInstall);
			}
			List<string> warnings = new List<string>();
			for (int i = 0; i < steps.Count; i++)
			{
				// e.g. "QueryPnpDevices" is shown as "Pnp Devices".
				string step = Regex.Replace(steps[i].Method.Name.Replace("Query", ""), "(?<=[a-z])([A-Z])", " $1");
				progress(i * 100 / steps.Count, string.Format("{0} ({1} of {2})", step, i + 1, steps.Count));
				FileHandler.WriteToDebugFile("Scan Status - " + scan.Name + " - " + step);
				try
				{
					steps[i]();
				}
				catch (CustomException ex)
				{
					if (ex.Level == SeverityLevel.NotifyOnly)
					{
						warnings.Add(ex.CustomMessage);
					}
					else if (ex.Level != SeverityLevel.SkippedScan)
					{
						throw;
					}
				}
				catch (Exception ex)
				{
					FileHandler.WriteToDebugFile("Scan Status error - " + ex.Message);
					warnings.Add(step + ": " + ex.Message);
				}
			}
			return warnings;
		}

		/// <summary>
		/// Runs the scan on its own thread; the window is updated through BeginInvoke.
		/// </summary>
		private void Scan()
		{
			List<string> warnings;
			try
			{
				warnings = RunQueries(_scan, delegate(int percent, string text)
				{
					BeginInvoke(new Action(() =>
					{
						labelStatus.Text = text;
						progressBarScan.Value = percent;
					}));
				});
			}
			catch (CustomException ex)
			{
				BeginInvoke(new Action(() => Stop(ex)));
				return;
			}
			BeginInvoke(new Action(() => Done(warnings)));
		}

		/// <summary>
		/// Shows why the scan stopped and closes with Abort.
		/// </summary>
		private void Stop(CustomException stop)
		{
			FileHandler.WriteToDebugFile("Scan stopped");
			RightAwareMessageBox.Show(stop.CustomMessage, "SysCompare Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "scan");
			DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// Lists the warnings, if any, and closes with OK.
		/// </summary>
		private void Done(List<string> warnings)
		{
			if (warnings.Count > 0)
			{
				RightAwareMessageBox.Show("The scan of '" + _scan.Name + "' completed with these errors:\n\n" + string.Join("\n", warnings.ToArray()), "SysCompare Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, "scan");
			}
			FileHandler.WriteToDebugFile("Scan complete");
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.labelStatus = new Label();
			this.progressBarScan = new ProgressBar();
			this.labelStatus.SetBounds(12, 12, 416, 36);
			this.labelStatus.Text = "Connecting to " + _scan.Name;
			this.progressBarScan.SetBounds(12, 54, 416, 20);
			this.ClientSize = new System.Drawing.Size(440, 88);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.progressBarScan);
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Scanning " + _scan.Name;
		}
	}
}
