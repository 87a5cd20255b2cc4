/*
 * Builds a tabbed Preferences form whose controls take their values from UserOptions when the form
 * is constructed, and writes every control back only when OK is clicked. The Hidden tab pairs two
 * checked lists. Picking a category loads its hidden properties into a working list for that
 * category, and ticking properties edits that list. On OK, the category ticks and each working
 * list are compared with what UserOptions holds. Only the differences are added or removed, and
 * any difference sets MainForm.RecomputeDifferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SysCompare
{
    /// <summary>
    /// The Edit/Preferences dialog. It shows the stored UserOptions; OK writes them back and Cancel
    /// leaves them as they were.
    /// </summary>
    internal class OptionsDialog : Form
    {
        /// <summary>
        /// The scan categories; each QueryName is the name the tree, the differences and the hidden
        /// property lists use.
        /// </summary>
        private WMIQuery[] categories = { new WMIOSInfo(), new WMIHWInfo(), new WMIDiskDrives(), new WMIPhysicalMemory(),
            new WMINetworkAdapters(), new WMIPnPDevices(), new WMIPrintDrivers(), new WMIProblemDevices(), new WMIProcessors(),
            new WMISystemDrivers(), new WMIEnvironmentVariables(), new WMIGroupPolicies(), new WMIInstalledApplications(),
            new WMIOSOptionalFeatures(), new WMILocalGroups(), new WMIPageFiles(), new WMIProcesses(), new WMIServerFeatures(),
            new WMIServices(), new WMIShares(), new WMISoftwareUpdates(), new WMIStartupApplications(), new WMIPatches(),
            new WMIUnsignedDrivers(), new WMIDebug(), new WMIRegisteredDLLs() };
        /// <summary>
        /// Hidden property names of each category shown so far, by QueryName; OK stores them.
        /// </summary>
        private Dictionary<string, ArrayList> hiddenProperties = new Dictionary<string, ArrayList>();
        private CheckBox checkHighlights, checkScanTimes, checkFullWidth, checkIncludeSaved, checkAutoLoad, checkEventLog,
            checkSendAlerts, checkAuthenticate, checkDebug, checkClusters, checkUpdates;
        private TextBox textAutoLoadProfile, textOutputFile, textHost, textPort, textUser, textPassword, textFrom, textTo, textSubject;
        private NumericUpDown numberInterval, numberThreads, numberLogSize;
        /// <summary>
        /// Item i of listCategories is always categories[i], because the items are added in array
        /// order; both handlers and OK rely on this to map a list index back to a category.
        /// </summary>
        private CheckedListBox listCategories = new CheckedListBox(), listProperties = new CheckedListBox();
        private TabControl tabs = new TabControl();

        internal OptionsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the pages in the order Display, Hidden, AutoScan, E-mail, General, and each control
        /// starts from the current UserOptions value. Docked controls are laid out starting from
        /// the last one added, so the button strip takes the bottom edge before the tabs fill the
        /// rest; on the Hidden tab the label likewise takes the top, then the category list takes
        /// the left. Both buttons carry a DialogResult, so either one closes the form, and
        /// buttonOK_Click runs before it closes.
        /// </summary>
        private void InitializeComponent()
        {
            TableLayoutPanel page = AddPage("Display");
            checkHighlights = AddCheck(page, "Show the highlights panel", UserOptions.ShowHighlights);
            checkScanTimes = AddCheck(page, "Show scan times in computer names", UserOptions.ShowScanTimes);
            checkFullWidth = AddCheck(page, "Display columns at full width", UserOptions.DisplayColumnsFullWidth);

            // Ticked categories and properties are hidden; the properties are those of the selected category.
            TabPage hidden = new TabPage("Hidden");
            listCategories.Dock = DockStyle.Left;
            listCategories.Width = 220;
            listProperties.Dock = DockStyle.Fill;
            listProperties.CheckOnClick = true;
            hidden.Controls.Add(listProperties);
            hidden.Controls.Add(listCategories);
            hidden.Controls.Add(new Label { Text = "Ticked categories and properties are hidden.", Dock = DockStyle.Top });
            tabs.TabPages.Add(hidden);
            ArrayList disabled = UserOptions.DisabledCategories;
            foreach (WMIQuery category in categories)
            {
                listCategories.Items.Add(category.QueryName, disabled.Contains(category.QueryName));
            }
            listCategories.SelectedIndexChanged += new EventHandler(listCategories_SelectedIndexChanged);
            listProperties.ItemCheck += new ItemCheckEventHandler(listProperties_ItemCheck);

            page = AddPage("AutoScan");
            numberInterval = AddNumber(page, "Interval (minutes)", UserOptions.RefreshInterval);
            checkIncludeSaved = AddCheck(page, "Include saved scans", UserOptions.AutoScanIncludeSaved);
            textOutputFile = AddText(page, "Output file", UserOptions.AutoOutputFile);
            checkEventLog = AddCheck(page, "Write event log alerts", UserOptions.CreateEventLogAlerts);
            checkAutoLoad = AddCheck(page, "Load this file at start and turn AutoScan on", UserOptions.AutoLoad);
            textAutoLoadProfile = AddText(page, "Start file", UserOptions.AutoLoadProfile);

            page = AddPage("E-mail");
            checkSendAlerts = AddCheck(page, "Send e-mail alerts", UserOptions.SMTPSendAlerts);
            textHost = AddText(page, "SMTP server", UserOptions.SMTPHost);
            textPort = AddText(page, "Port", UserOptions.SMTPPort);
            checkAuthenticate = AddCheck(page, "Server needs a sign-in", UserOptions.SMTPAuthenticate);
            textUser = AddText(page, "Account", UserOptions.SMTPUserName);
            textPassword = AddText(page, "Password", UserOptions.SMTPPassword);
            textPassword.UseSystemPasswordChar = true;
            textFrom = AddText(page, "From", UserOptions.SMTPFromAddress);
            textTo = AddText(page, "To", UserOptions.SMTPToAddress);
            textSubject = AddText(page, "Subject", UserOptions.SMTPSubject);

            page = AddPage("General");
            numberThreads = AddNumber(page, "Scans at once", UserOptions.MaxThreads);
            checkClusters = AddCheck(page, "Detect cluster nodes", UserOptions.DetectClusterNodes);
            checkUpdates = AddCheck(page, "Check for updates at start", UserOptions.AutoCheckUpdates);
            checkDebug = AddCheck(page, "Write a debug log", UserOptions.Debug);
            numberLogSize = AddNumber(page, "Debug log size (MB)", UserOptions.DebugLogSize);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttonOK.Click += new EventHandler(buttonOK_Click);
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOK });
            tabs.Dock = DockStyle.Fill;
            this.Controls.Add(tabs);
            this.Controls.Add(buttons);
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(480, 340);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Preferences";
        }

        private TableLayoutPanel AddPage(string title)
        {
            TabPage tab = new TabPage(title);
            // Uses two columns: AddField puts a label in the left cell and its field in the right,
            // and AddCheck spans both, so each call fills exactly one row.
            TableLayoutPanel page = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            tab.Controls.Add(page);
            tabs.TabPages.Add(tab);
            return page;
        }

        private CheckBox AddCheck(TableLayoutPanel page, string text, bool value)
        {
            CheckBox check = new CheckBox { Text = text, Checked = value, AutoSize = true };
            page.Controls.Add(check);
            page.SetColumnSpan(check, 2);
            return check;
        }

        private T AddField<T>(TableLayoutPanel page, string label, T field) where T : Control
        {
            page.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            field.Width = 300;
            page.Controls.Add(field);
            return field;
        }

        private TextBox AddText(TableLayoutPanel page, string label, string value)
        {
            return AddField(page, label, new TextBox { Text = value });
        }

        private NumericUpDown AddNumber(TableLayoutPanel page, string label, int value)
        {
            // The initializer sets Minimum and Maximum before Value, because setting Value first
            // would reject anything above the default Maximum of 100. A stored value below 1, such
            // as 0, still makes the Value setter throw ArgumentOutOfRangeException.
            return AddField(page, label, new NumericUpDown { Minimum = 1, Maximum = int.MaxValue, Value = value });
        }

        private void listCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            WMIQuery category = categories[listCategories.SelectedIndex];
            // Loads a category's stored hidden properties only the first time it is selected.
            // Later selections reuse the edited list, so unsaved ticks survive switching between
            // categories, and only categories viewed here are compared on OK.
            if (!hiddenProperties.ContainsKey(category.QueryName))
            {
                hiddenProperties.Add(category.QueryName, UserOptions.GetDisabledProperties(category.QueryName));
            }
            listProperties.Items.Clear();
            foreach (string property in category.PropertyNames)
            {
                // Each property row starts ticked when the working list already holds it.
                listProperties.Items.Add(property, hiddenProperties[category.QueryName].Contains(property));
            }
        }

        private void listProperties_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ArrayList hidden = hiddenProperties[categories[listCategories.SelectedIndex].QueryName];
            // ItemCheck fires before the tick changes, so the new state comes from e.NewValue.
            // Removing first means that ticking an item already in the list still leaves a single
            // entry, while unticking just drops it.
            hidden.Remove(listProperties.Items[e.Index]);
            if (e.NewValue == CheckState.Checked)
            {
                hidden.Add(listProperties.Items[e.Index]);
            }
        }

        /// <summary>
        /// Stores every option. A changed interval restarts the AutoScan countdown, and a changed
        /// hidden category or property makes MainForm compute the differences again.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            UserOptions.ShowHighlights = checkHighlights.Checked;
            UserOptions.ShowScanTimes = checkScanTimes.Checked;
            UserOptions.DisplayColumnsFullWidth = checkFullWidth.Checked;
            // Compared first so that saving the same interval, say 15 over 15, leaves the running
            // countdown alone.
            if (UserOptions.RefreshInterval != (int)numberInterval.Value)
            {
                UserOptions.RefreshInterval = (int)numberInterval.Value;
                MainForm.SetRefreshInterval = 0;
            }
            UserOptions.AutoScanIncludeSaved = checkIncludeSaved.Checked;
            UserOptions.AutoOutputFile = textOutputFile.Text;
            UserOptions.CreateEventLogAlerts = checkEventLog.Checked;
            UserOptions.AutoLoad = checkAutoLoad.Checked;
            UserOptions.AutoLoadProfile = textAutoLoadProfile.Text;
            UserOptions.SMTPSendAlerts = checkSendAlerts.Checked;
            UserOptions.SMTPHost = textHost.Text;
            UserOptions.SMTPPort = textPort.Text;
            UserOptions.SMTPAuthenticate = checkAuthenticate.Checked;
            UserOptions.SMTPUserName = textUser.Text;
            UserOptions.SMTPPassword = textPassword.Text;
            UserOptions.SMTPFromAddress = textFrom.Text;
            UserOptions.SMTPToAddress = textTo.Text;
            UserOptions.SMTPSubject = textSubject.Text;
            UserOptions.MaxThreads = (int)numberThreads.Value;
            UserOptions.DetectClusterNodes = checkClusters.Checked;
            UserOptions.AutoCheckUpdates = checkUpdates.Checked;
            UserOptions.Debug = checkDebug.Checked;
            UserOptions.DebugLogSize = (int)numberLogSize.Value;

            bool changed = false;
            ArrayList disabled = UserOptions.DisabledCategories;
            for (int i = 0; i < categories.Length; i++)
            {
                string name = categories[i].QueryName;
                // Acts only where the tick and the stored state differ: a ticked category that is
                // not yet stored is added, an unticked one that is stored is removed, and matching
                // ones are left alone.
                if (listCategories.GetItemChecked(i) != disabled.Contains(name))
                {
                    changed = true;
                    if (listCategories.GetItemChecked(i))
                        UserOptions.AddDisabledCategory(name);
                    else
                        UserOptions.RemoveDisabledCategory(name);
                }
            }
            // Makes a two-way comparison for each category viewed in this dialog. Names in the
            // working list but not stored are added, then stored names missing from the working
            // list are removed; for example, working {A, B} against stored {B, C} adds A and
            // removes C.
            foreach (KeyValuePair<string, ArrayList> category in hiddenProperties)
            {
                ArrayList stored = UserOptions.GetDisabledProperties(category.Key);
                foreach (string property in category.Value)
                {
                    if (!stored.Contains(property))
                    {
                        changed = true;
                        UserOptions.AddDisabledProperty(category.Key, property);
                    }
                }
                foreach (string property in stored)
                {
                    if (!category.Value.Contains(property))
                    {
                        changed = true;
                        UserOptions.RemoveDisabledProperty(category.Key, property);
                    }
                }
            }
            if (changed)
            {
                MainForm.RecomputeDifferences = true;
            }
        }
    }
}
