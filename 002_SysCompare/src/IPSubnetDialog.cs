using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace SysCompare
{
	/// <summary>
	/// Asks for a start and an end IPv4 address. On OK, SelectedAddresses holds every address of
	/// the range, both ends included, for the bulk scan.
	/// </summary>
	internal class IPSubnetDialog : Form
	{
		private static List<string> selectedAddresses = new List<string>();
		private TextBox textBoxStart = new TextBox();
		private TextBox textBoxEnd = new TextBox();

		/// <summary>
		/// The addresses of the range chosen in the last dialog; emptied each time a dialog opens.
		/// </summary>
		internal static List<string> SelectedAddresses
		{
			get { return selectedAddresses; }
		}

		internal IPSubnetDialog()
		{
			selectedAddresses.Clear();
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Button buttonOk = new Button();
			Button buttonCancel = new Button();
			Label labelStart = new Label();
			Label labelEnd = new Label();
			labelStart.Text = "Start address:";
			labelStart.SetBounds(12, 15, 90, 20);
			textBoxStart.Name = "textBoxStart";
			textBoxStart.SetBounds(105, 12, 150, 20);
			labelEnd.Text = "End address:";
			labelEnd.SetBounds(12, 45, 90, 20);
			textBoxEnd.Name = "textBoxEnd";
			textBoxEnd.SetBounds(105, 42, 150, 20);
			buttonOk.Name = "buttonOk";
			buttonOk.Text = "OK";
			buttonOk.SetBounds(99, 78, 75, 23);
			buttonOk.Click += new EventHandler(buttonOk_Click);
			buttonCancel.Text = "Cancel";
			buttonCancel.SetBounds(180, 78, 75, 23);
			buttonCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = buttonOk;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(267, 113);
			this.Controls.AddRange(new Control[] { labelStart, textBoxStart, labelEnd, textBoxEnd, buttonOk, buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Scan IP Range";
		}

		/// <summary>
		/// Keeps the dialog open with a message unless both entries are IPv4 addresses and the end
		/// is not below the start.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			long first = ToNumber(textBoxStart.Text);
			long last = ToNumber(textBoxEnd.Text);
			if (first < 0 || last < first)
			{
				RightAwareMessageBox.Show("Enter a start and an end IPv4 address, the end address not below the start address.", "SysCompare", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, "ipscan");
				return;
			}
			for (long i = first; i <= last; i++)
			{
				selectedAddresses.Add(new IPAddress(new byte[] { (byte)(i >> 24), (byte)(i >> 16), (byte)(i >> 8), (byte)i }).ToString());
			}
			FileHandler.WriteToDebugFile("IP range selected, addresses: " + selectedAddresses.Count);
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The address as a number, or -1 when the text is not an IPv4 address.
		/// </summary>
		private static long ToNumber(string text)
		{
			IPAddress address;
			if (!IPAddress.TryParse(text.Trim(), out address) || address.AddressFamily != AddressFamily.InterNetwork)
			{
				return -1;
			}
			byte[] b = address.GetAddressBytes();
			return ((long)b[0] << 24) | ((long)b[1] << 16) | ((long)b[2] << 8) | b[3];
		}
	}
}
