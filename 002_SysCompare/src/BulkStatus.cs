using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SysCompare
{
	/// <summary>
	/// Scans a list of ComputerToScan in parallel, UserOptions.MaxThreads at a time, with a row of
	/// progress for each computer. OK is enabled when every scan has ended; ValidNodes holds the
	/// scans that succeeded.
	/// </summary>
	internal class BulkStatus : Form
	{
		private ArrayList _toScan;
		private bool _autoClickOK;
		private volatile bool _stopped;
		private int _next = -1;
		private int _finished;
		// Written by the scan threads, shown by the timer on the UI thread.
		private int[] _percents;
		private string[] _details;
		private bool[] _done;
		private ComputerScan[] _scans;
		private Button buttonOk = new Button();
		private System.Windows.Forms.Timer timerUpdate = new System.Windows.Forms.Timer();

		internal BulkStatus(ArrayList toScan, bool autoClickOK)
		{
			_toScan = toScan;
			_autoClickOK = autoClickOK;
			_percents = new int[toScan.Count];
			_details = new string[toScan.Count];
			_done = new bool[toScan.Count];
			_scans = new ComputerScan[toScan.Count];
			InitializeComponent();
		}

		/// <summary>
		/// The scans that succeeded, in the order of the list.
		/// </summary>
		internal List<ComputerScan> ValidNodes
		{
			get
			{
				List<ComputerScan> valid = new List<ComputerScan>();
				foreach (ComputerScan scan in _scans)
				{
					if (scan != null)
					{
						valid.Add(scan);
					}
				}
				return valid;
			}
		}

		/// <summary>
		/// Runs the scans with no window and returns when all have ended (AutoScan).
		/// </summary>
		internal void QuietScan()
		{
			foreach (Thread thread in StartScans())
			{
				thread.Join();
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			StartScans();
			timerUpdate.Start();
		}

		/// <summary>
		/// A closed window starts no further scan; scans already running end in the background.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			_stopped = true;
			timerUpdate.Stop();
			base.OnFormClosed(e);
		}

		private List<Thread> StartScans()
		{
			FileHandler.WriteToDebugFile("Bulk scan of " + _toScan.Count + " computers");
			List<Thread> threads = new List<Thread>();
			for (int i = 0; i < Math.Min(UserOptions.MaxThreads, _toScan.Count); i++)
			{
				Thread thread = new Thread(ScanNext);
				thread.IsBackground = true;
				thread.Start();
				threads.Add(thread);
			}
			return threads;
		}

		/// <summary>
		/// Scans the next computer of the list until none is left.
		/// </summary>
		private void ScanNext()
		{
			int i;
			while (!_stopped && (i = Interlocked.Increment(ref _next)) < _toScan.Count)
			{
				ComputerToScan target = (ComputerToScan)_toScan[i];
				ComputerScan scan = new ComputerScan(target.ComputerName, target.UserName, target.Password);
				try
				{
					List<string> warnings = ComputerScanStatus.RunQueries(scan, delegate(int percent, string step) { _percents[i] = percent; _details[i] = step; });
					_details[i] = (warnings.Count == 0) ? "Scan complete" : "Scan complete with errors: " + string.Join(" ", warnings.ToArray());
					_scans[i] = scan;
				}
				catch (CustomException ex)
				{
					_details[i] = ex.CustomMessage;
				}
				FileHandler.WriteToDebugFile("Bulk scan - " + target.ComputerName + " - " + _details[i]);
				_percents[i] = 100;
				_done[i] = true;
				Interlocked.Increment(ref _finished);
			}
		}

		/// <summary>
		/// Shows the progress of every row; when all scans have ended, enables OK or, with
		/// autoClickOK, closes with OK.
		/// </summary>
		private void timerUpdate_Tick(object sender, EventArgs e)
		{
			int finished = _finished;
			for (int i = 0; i < _toScan.Count; i++)
			{
				ComputerToScan target = (ComputerToScan)_toScan[i];
				target.DetailedProgressBar.Value = _percents[i];
				target.DetailLabel.Text = _details[i];
				target.ProgressBar.Value = finished;
				if (_done[i] && target.PictureBox.Image == null)
				{
					target.PictureBox.Image = ((_scans[i] != null) ? SystemIcons.Information : SystemIcons.Error).ToBitmap();
				}
			}
			if (finished == _toScan.Count)
			{
				timerUpdate.Stop();
				buttonOk.Enabled = true;
				if (_autoClickOK)
				{
					this.DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// A row for each computer: status picture, name, scan progress and current step; one
		/// overall bar counts the ended scans.
		/// </summary>
		private void InitializeComponent()
		{
			Panel panelRows = new Panel();
			Panel panelButtons = new Panel();
			Button buttonCancel = new Button();
			StatusStrip statusStrip = new StatusStrip();
			ToolStripProgressBar overall = new ToolStripProgressBar();
			overall.Maximum = _toScan.Count;
			statusStrip.Items.Add(overall);
			panelRows.AutoScroll = true;
			panelRows.Dock = DockStyle.Fill;
			for (int i = _toScan.Count - 1; i >= 0; i--)
			{
				ComputerToScan target = (ComputerToScan)_toScan[i];
				Panel row = new Panel();
				Label name = new Label();
				// Sized as the window before its children are anchored to it.
				row.Size = new Size(500, 42);
				row.Dock = DockStyle.Top;
				target.ProgressBar = overall;
				target.PictureBox = new PictureBox();
				target.PictureBox.SetBounds(8, 12, 16, 16);
				target.PictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
				name.Text = target.ComputerName;
				name.SetBounds(32, 4, 150, 16);
				target.DetailedProgressBar = new ProgressBar();
				target.DetailedProgressBar.SetBounds(186, 4, 300, 14);
				target.DetailedProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				target.DetailLabel = new Label();
				target.DetailLabel.AutoEllipsis = true;
				target.DetailLabel.SetBounds(32, 22, 454, 16);
				target.DetailLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				target.DetailLabel.Text = _details[i] = "Waiting";
				row.Controls.AddRange(new Control[] { target.PictureBox, name, target.DetailedProgressBar, target.DetailLabel });
				panelRows.Controls.Add(row);
			}
			buttonOk.Text = "OK";
			buttonOk.Enabled = false;
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.SetBounds(330, 8, 75, 23);
			buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(411, 8, 75, 23);
			buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			panelButtons.Size = new Size(500, 38);
			panelButtons.Dock = DockStyle.Bottom;
			panelButtons.Controls.AddRange(new Control[] { buttonOk, buttonCancel });
			timerUpdate.Interval = 250;
			timerUpdate.Tick += new EventHandler(timerUpdate_Tick);
			this.AcceptButton = buttonOk;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(500, 320);
			this.Controls.AddRange(new Control[] { panelRows, panelButtons, statusStrip });
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Bulk Scan Status";
		}
	}
}
