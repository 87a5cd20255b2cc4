using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;
using System.Windows.Forms;

namespace SysCompare
{
	/// <summary>
	/// Lists the computer objects of a directory domain over LDAP and lets the user check the ones
	/// to scan. The domains offered are the known domains of UserOptions; a listed domain becomes
	/// the current one and is added to them.
	/// </summary>
	internal class ADBrowser : Form
	{
		private List<string> selectedComputers = new List<string>();
		private CustomException failure;
		private ComboBox comboBoxDomain = new ComboBox();
		private CheckedListBox listComputers = new CheckedListBox();

		/// <summary>
		/// The names of the computers checked when OK was clicked.
		/// </summary>
		internal List<string> SelectedComputers
		{
			get { return selectedComputers; }
		}

		internal ADBrowser()
		{
			InitializeComponent();
			// KnownDomains() appends the saved domains to its list, so the list is emptied first.
			UserOptions.ClearDomainsList();
			foreach (string domain in UserOptions.KnownDomains())
			{
				comboBoxDomain.Items.Add(domain);
			}
			comboBoxDomain.Text = UserOptions.CurrentDomain;
		}

		private void InitializeComponent()
		{
			Label labelDomain = new Label();
			Button buttonList = new Button();
			Button buttonOk = new Button();
			Button buttonCancel = new Button();
			labelDomain.Text = "Domain:";
			labelDomain.SetBounds(12, 15, 55, 20);
			comboBoxDomain.Name = "comboBoxDomain";
			comboBoxDomain.SetBounds(70, 12, 230, 21);
			comboBoxDomain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			buttonList.Name = "buttonList";
			buttonList.Text = "List";
			buttonList.SetBounds(306, 11, 75, 23);
			buttonList.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonList.Click += new EventHandler(buttonList_Click);
			listComputers.Name = "listComputers";
			listComputers.CheckOnClick = true;
			listComputers.Sorted = true;
			listComputers.SetBounds(12, 42, 369, 244);
			listComputers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			buttonOk.Name = "buttonOk";
			buttonOk.Text = "OK";
			buttonOk.SetBounds(225, 295, 75, 23);
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonOk.Click += new EventHandler(buttonOk_Click);
			buttonCancel.Text = "Cancel";
			buttonCancel.SetBounds(306, 295, 75, 23);
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = buttonList;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(393, 330);
			this.Controls.AddRange(new Control[] { labelDomain, comboBoxDomain, buttonList, listComputers, buttonOk, buttonCancel });
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Computers in Active Directory";
		}

		/// <summary>
		/// Shows the dialog. A domain that could not be read has already been reported to the user
		/// and closed the dialog; it is thrown here as a CustomException.
		/// </summary>
		internal new DialogResult ShowDialog()
		{
			DialogResult result = base.ShowDialog();
			if (failure != null)
			{
				throw failure;
			}
			return result;
		}

		/// <summary>
		/// "example.test" is read at LDAP://example.test/DC=example,DC=test (the domain's name leads
		/// to its controllers); an entry with a slash, such as "localhost:3389/dc=example,dc=test",
		/// names the server and the base itself.
		/// </summary>
		private static string LdapPath(string domain)
		{
			if (domain.Contains("/"))
			{
				return "LDAP://" + domain;
			}
			return "LDAP://" + domain + "/DC=" + domain.Split(':')[0].Replace(".", ",DC=");
		}

		/// <summary>
		/// Lists the computers of the domain entered; a failure is reported, closes the dialog and
		/// is thrown by ShowDialog.
		/// </summary>
		private void buttonList_Click(object sender, EventArgs e)
		{
			string domain = comboBoxDomain.Text.Trim();
			this.Cursor = Cursors.WaitCursor;
			listComputers.Items.Clear();
			try
			{
				FileHandler.WriteToDebugFile("Reading computers from " + LdapPath(domain));
				using (DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry(LdapPath(domain)), "(objectClass=computer)", new string[] { "cn" }))
				{
					foreach (SearchResult computer in searcher.FindAll())
					{
						listComputers.Items.Add(computer.Properties["cn"][0].ToString());
					}
				}
			}
			catch (Exception ex)
			{
				failure = new CustomException(SeverityLevel.StopScan, "Unable to read the computers of the domain '" + domain + "': " + ex.Message);
				RightAwareMessageBox.Show(failure.CustomMessage, "SysCompare Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, "ad");
				this.DialogResult = DialogResult.Abort;
				return;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			UserOptions.CurrentDomain = domain;
			if (!comboBoxDomain.Items.Contains(domain))
			{
				comboBoxDomain.Items.Add(domain);
				UserOptions.KnownDomains(domain);
			}
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			foreach (string name in listComputers.CheckedItems)
			{
				selectedComputers.Add(name);
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
