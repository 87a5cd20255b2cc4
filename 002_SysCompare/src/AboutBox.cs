/*
 * A dialog that shows the executing assembly's version and four licence fields read from
 * MainForm's static values, closed by an OK button that serves as both the Enter and the Escape
 * button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SysCompare
{
	/// <summary>
	/// Help/About: the program's version and the licence details that MainForm holds (empty in
	/// Lite).
	/// </summary>
	internal class AboutBox : Form
	{
		private Label labelVersion;
		private Label labelLicense;
		private Button buttonOK;

		internal AboutBox()
		{
			InitializeComponent();
			labelVersion.Text = "SysCompare Version " + Assembly.GetExecutingAssembly().GetName().Version;
			// The embedded newlines put each licence field on its own line of the label.
			labelLicense.Text = "Customer: " + MainForm.CustomerName + "\nLicense Type: " + MainForm.LicenseType +
				"\nSerial Number: " + MainForm.SerialNumber + "\nExpiration Date: " + MainForm.ExpirationDate;
		}

		private void InitializeComponent()
		{
			labelVersion = new Label();
			labelLicense = new Label();
			buttonOK = new Button();
			SuspendLayout();
			labelVersion.Font = new Font(Font.FontFamily, 11F, FontStyle.Bold);
			labelVersion.Location = new Point(12, 12);
			labelVersion.Name = "labelVersion";
			labelVersion.Size = new Size(330, 24);
			labelLicense.Location = new Point(12, 44);
			labelLicense.Name = "labelLicense";
			labelLicense.Size = new Size(330, 72);
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new Point(267, 124);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new Size(75, 25);
			buttonOK.Text = "OK";
			AcceptButton = buttonOK;
			CancelButton = buttonOK;
			ClientSize = new Size(354, 161);
			Controls.AddRange(new Control[] { labelVersion, labelLicense, buttonOK });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AboutBox";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About SysCompare";
			ResumeLayout(false);
		}
	}
}
