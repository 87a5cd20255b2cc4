/*
 * Shows a dialog for picking the computer to scan, optional alternate credentials, and the
 * categories to scan. PopulatePropertyTree builds a checkbox tree of category folders and leaves.
 * Clicks cascade check state down through ChangeChildNodeCheckBox and up through
 * CheckParentCheckBox, while disabledScanCategories records the Text of every unchecked non-folder
 * node. On OK the account and computer name are saved to UserOptions and the password text is
 * copied into a SecureString, which callers read through the internal properties after the dialog
 * closes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Security;
using Microsoft.Win32;

namespace SysCompare
{
    internal class NodeChooser : Form
    {
        const char PASS_REPLACE_CHAR = '*';

        /// <summary>
        /// Starts empty and is filled only in buttonOk_Click; SecuredPassword returns this same
        /// instance rather than a copy.
        /// </summary>
        SecureString _password = new SecureString();

        /// <summary>
        /// Holds the Text of each unchecked category node; nodes named FOLDER never enter it.
        /// </summary>
        private ArrayList disabledScanCategories = new ArrayList();

        /// <summary>
        /// Returns the live list, so later tree clicks change what a caller already holding it
        /// sees.
        /// </summary>
        internal ArrayList DisabledScanCategories
        {
            get
            {
                return disabledScanCategories;
            }
        }

        internal string AccountName
        {
            get
            {
                return accountName.Text;
            }
        }

        internal SecureString SecuredPassword
        {
            get
            {
                return _password;
            }
        }

        internal string NodeName
        {
            get
            {
                return nodeName.Text;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because PopulatePropertyTree fills controls that it
        /// creates.
        /// </summary>
        internal NodeChooser()
        {
            InitializeComponent();

            PopulatePropertyTree();
        }

        /// <summary>
        /// Rebuilds the tree from scratch: the nodes and the disabled list are both cleared first,
        /// so any earlier category choices are lost on each call.
        /// </summary>
        internal void PopulatePropertyTree()
        {
            treeView1.Nodes.Clear();
            disabledScanCategories.Clear();

            // The image and selected-image indices given to each node below point into this list,
            // copied from MainForm.NavigationTreeIcons.
            foreach (Image img in MainForm.NavigationTreeIcons.Images)
            {
                imageListTreeIcons.Images.Add(img);
            }

            // Shows the local DNS host name in upper case, for example Local Computer (HOST1).
            this.localNodeButton.Text = "Local Computer (" + System.Net.Dns.GetHostName().ToUpper(CultureInfo.CurrentCulture) + ")";

            // Nodes named FOLDER are grouping nodes; the click handlers cascade their check state
            // but never record them in disabledScanCategories.
            TreeNode standardNode = new TreeNode("Standard Categories", 0, 0);
            standardNode.Checked = true;
            standardNode.Name = "FOLDER";
            treeView1.Nodes.Add(standardNode);

            TreeNode hardwareNode = new TreeNode("Hardware Categories", 28, 28);
            hardwareNode.Checked = true;
            hardwareNode.Name = "FOLDER";
            standardNode.Nodes.Add(hardwareNode);

            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIDiskDrives(), 4));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIPhysicalMemory(), 11));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMINetworkAdapters(), 19));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIPnPDevices(), 26));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIPrintDrivers(), 6));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIProblemDevices(), 14));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIProcessors(), 25));
            hardwareNode.Nodes.Add(CreateCategoryNode(new WMIHWInfo(), 20));

            TreeNode softwareNode = new TreeNode("Software Categories", 2, 2);
            softwareNode.Checked = true;
            softwareNode.Name = "FOLDER";
            standardNode.Nodes.Add(softwareNode);

            softwareNode.Nodes.Add(CreateCategoryNode(new WMIWindowsActivation(), 13));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMISystemDrivers(), 12));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIEnvironmentVariables(), 22));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIGroupPolicies(), 31));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIInstalledApplications(), 15));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIOSOptionalFeatures(), 44));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMILocalGroups(), 47));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIPageFiles(), 16));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIProcesses(), 21));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIServerFeatures(), 45));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIServices(), 29));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIShares(), 5));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMISoftwareUpdates(), 23));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIStartupApplications(), 7));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIPatches(), 23));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIUnsignedDrivers(), 18));
            softwareNode.Nodes.Add(CreateCategoryNode(new WMIDebug(), 27));

            TreeNode advancedCategories = new TreeNode("Advanced Categories", 0, 0);
            advancedCategories.Checked = false;
            advancedCategories.Name = "FOLDER";
            treeView1.Nodes.Add(advancedCategories);

            // These three nodes get no Name, so it stays empty and, unlike the folders, they are
            // tracked by their Text as scan categories.
            TreeNode wmiQueries = new TreeNode("Custom WMI Queries", 32, 32);
            wmiQueries.Checked = true;
            advancedCategories.Nodes.Add(wmiQueries);

            TreeNode registryExpert = new TreeNode("Registry Comparisons", 38, 38);
            registryExpert.Checked = true;
            advancedCategories.Nodes.Add(registryExpert);

            TreeNode configExpert = new TreeNode("Configuration Experts", 34, 34);
            configExpert.Checked = true;
            advancedCategories.Nodes.Add(configExpert);
            
            // lengthy, off by default
            TreeNode registeredDLLNode = new TreeNode("Registered DLLs", 46, 46);
            // Starts unchecked, so its Text goes into disabledScanCategories at once to keep the
            // list matching the check boxes; its Name is what WarnOnCheckingRegisteredDLL looks
            // for.
            registeredDLLNode.Checked = false;
            registeredDLLNode.Name = "Registered DLLs";
            disabledScanCategories.Add("Registered DLLs");
            advancedCategories.Nodes.Add(registeredDLLNode);

            standardNode.Expand();
            advancedCategories.Expand();

            // Setting Checked here raises checkBoxPreservePassword_CheckedChanged, which writes
            // the same value back to UserOptions.
            checkBoxPreservePassword.Checked = UserOptions.SaveSessionPassword;

            // populate computer names dropdown
            foreach (string computerName in UserOptions.GetLastScannedComputers)
            {
                // Skips names already in the dropdown, since this method runs again each time the
                // network radio button changes.
                if (!this.nodeName.Items.Contains(computerName))
                    this.nodeName.Items.Add(computerName);
            }
        }

        /// <summary>
        /// The query object is built only to read its QueryName; the node text equals that name,
        /// which is the string disabledScanCategories stores. Every node made here starts checked.
        /// </summary>
        private TreeNode CreateCategoryNode(WMIQuery query, int iconIndex)
        {
            TreeNode node = new TreeNode(query.QueryName, iconIndex, iconIndex);
            node.Checked = true;
            return node;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            DirectoryObjectPicker dPicker = new DirectoryObjectPicker();
            if (dPicker.ShowDialog() == DialogResult.OK)
            {
                string s = dPicker.Selection;
                // Keeps the part after the first backslash, so CORP\HOST1 becomes HOST1; with no
                // backslash IndexOf gives -1, the start index becomes 0 and the whole selection is
                // kept.
                nodeName.Text = s.Substring(s.IndexOf(@"\", StringComparison.Ordinal) + 1);
                // If the button was not already checked, this raises
                // networkNodeButton_CheckedChanged and the category tree is rebuilt.
                this.networkNodeButton.Checked = true;
            }
        }

        /// <summary>
        /// Both radio buttons sit directly on the form, so checking one unchecks the other and this
        /// handler runs on either change. Local mode clears the target and credentials and disables
        /// the credential group.
        /// </summary>
        private void localNodeButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.localNodeButton.Checked)
            {
                this.nodeName.Text = "";
                this.accountName.Text = "";
                this.Password.Text = "";
                this.alternateGroup.Enabled = false;
            }
            else
            {
                // Moving focus to the combo box can raise nodeName_Enter, which may fill in saved
                // credentials.
                this.nodeName.Focus();
                this.alternateGroup.Enabled = true;
            }
        }

        /// <summary>
        /// The OK button carries DialogResult.Yes, so this runs as the dialog closes. The account
        /// name is saved even when empty; the computer name only when non-empty.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            UserOptions.LastAdminAccount = this.accountName.Text;

            if (!string.IsNullOrEmpty(nodeName.Text))
            {
                UserOptions.AddLastScannedComputer(nodeName.Text);
            }

            // would like to be able to just simply call _password.AppendChar(Password.Text).. but I can not :/
            if (!string.IsNullOrEmpty(this.Password.Text))
            {
                // SecureString takes one character at a time, so the text is copied in a loop; an
                // empty box leaves _password empty.
                foreach (char c in Password.Text.ToCharArray())
                    _password.AppendChar(c);
            }

            // Assigns the same SecureString instance to MainForm, and only when session saving is
            // on.
            if (UserOptions.SaveSessionPassword) MainForm.CredPassword = _password;
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
            // Any width other than exactly 720 counts as collapsed, so the first click from
            // another width widens the form to 720.
            if (this.Width == 720)
            {
                this.Width = 380;
                buttonAdvanced.Text = "&Advanced >>";
            }
            else
            {
                this.Width = 720;
                buttonAdvanced.Text = "&<< Advanced";
            }
            this.CenterToParent();
        }

        /// <summary>
        /// Entering the box means a networked target, so the network radio button is checked first.
        /// Saved credentials are filled in only while the account box is empty, so typed values are
        /// not overwritten.
        /// </summary>
        private void nodeName_Enter(object sender, EventArgs e)
        {
            this.networkNodeButton.Checked = true;
            
            if (this.accountName.Text == "")
            {
                this.accountName.Text = UserOptions.LastAdminAccount;
                // Turns MainForm.CredPassword back into plain text for the password box.
                Password.Text = Marshal.PtrToStringUni(Marshal.SecureStringToBSTR(MainForm.CredPassword));
            }
        }

        private void checkBoxPreservePassword_CheckedChanged(object sender, EventArgs e)
        {
            UserOptions.SaveSessionPassword = checkBoxPreservePassword.Checked;
        }

        /// <summary>
        /// Runs on both checking and unchecking, so any switch between local and network mode
        /// triggers a rebuild.
        /// </summary>
        private void networkNodeButton_CheckedChanged(object sender, EventArgs e)
        {
            PopulatePropertyTree();
        }

        /// <summary>
        /// Disables the tree while check states cascade, then records the clicked node itself,
        /// since ChangeChildNodeCheckBox only records descendants.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            treeView1.Enabled = false;

            ChangeChildNodeCheckBox(e.Node);
            CheckParentCheckBox(e.Node);
            
            treeView1.Enabled = true;

            Application.DoEvents();

            // Folder clicks are not recorded here; their leaves were already handled by the
            // cascade. The Contains checks keep each Text in the list at most once.
            if (e.Node.Name.ToUpperInvariant() != "FOLDER")
            {
                if (e.Node.Checked && disabledScanCategories.Contains(e.Node.Text))
                {
                    disabledScanCategories.Remove(e.Node.Text);
                }
                else if (!e.Node.Checked && !disabledScanCategories.Contains(e.Node.Text))
                {
                    disabledScanCategories.Add(e.Node.Text);
                }
            }

            this.WarnOnCheckingRegisteredDLL(e.Node);
        }

        /// <summary>
        /// Matches by Name, which only the Registered DLLs node carries, and shows the message only
        /// when that node is checked and UserOptions.ShowRegisteredDLLWarning is on.
        /// </summary>
        private void WarnOnCheckingRegisteredDLL(TreeNode node)
        {
            if (node.Name.ToUpperInvariant() == "REGISTERED DLLS" && node.Checked && UserOptions.ShowRegisteredDLLWarning)
            {
                RightAwareMessageBox.Show("Collecting Registered DLLs information is time consuming. " +
                    "It may take several minutes (up to 15 minutes) to collect this information on a remote computer. " +
                    "To disable this message for the future, turn off the alert in Preferences.", "Time Consuming Category Selected",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, "lengthyquery");
            }
        }

        /// <summary>
        /// Depth-first: each descendant takes the clicked node's Checked value and is added to or
        /// removed from the list. Checking Advanced Categories therefore also checks Registered
        /// DLLs and can raise its warning.
        /// </summary>
        private void ChangeChildNodeCheckBox(TreeNode node)
        {
            foreach (TreeNode childNode in node.Nodes)
            {
                childNode.Checked = node.Checked;

                if (childNode.Name.ToUpperInvariant() != "FOLDER")
                {
                    if (childNode.Checked && disabledScanCategories.Contains(childNode.Text))
                    {
                        disabledScanCategories.Remove(childNode.Text);
                    }
                    else if (!childNode.Checked && !disabledScanCategories.Contains(childNode.Text))
                    {
                        disabledScanCategories.Add(childNode.Text);
                    }
                }

                this.WarnOnCheckingRegisteredDLL(childNode);
                
                if (childNode.Nodes.Count > 0)
                {
                    ChangeChildNodeCheckBox(childNode);
                }
            }
        }
        
        /// <summary>
        /// Walks up one level per call, checking a parent only if all its children are checked.
        /// Example: unchecking one hardware category unchecks Hardware Categories, which in turn
        /// unchecks Standard Categories.
        /// </summary>
        private void CheckParentCheckBox(TreeNode node)
        {
            int checkedCount = 0;
            if (node.Parent != null)
            {
                foreach (TreeNode childNode in node.Parent.Nodes)
                {
                    if (childNode.Checked)
                    {
                        checkedCount++;
                    }
                }

                if (checkedCount == node.Parent.Nodes.Count)
                {
                    node.Parent.Checked = true;
                }
                else
                {
                    node.Parent.Checked = false;
                }
            }

            try
            {
                // At the root node.Parent is null, so the next call throws NullReferenceException
                // when it reads null.Parent, and this catch ends the walk.
                CheckParentCheckBox(node.Parent);
            }
            catch (NullReferenceException)
            {
                // Looped through all nodes.
            }
        }

        /// <summary>
        /// _password is disposed here along with the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                _password.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeChooser));
            this.localNodeButton = new System.Windows.Forms.RadioButton();
            this.networkNodeButton = new System.Windows.Forms.RadioButton();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.alternateGroup = new System.Windows.Forms.GroupBox();
            this.checkBoxPreservePassword = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Password = new System.Windows.Forms.TextBox();
            this.accountName = new System.Windows.Forms.TextBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.treeView1 = new System.Windows.Forms.NoDblClickTreeView();
            this.imageListTreeIcons = new System.Windows.Forms.ImageList(this.components);
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.nodeName = new System.Windows.Forms.ComboBox();
            this.alternateGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // localNodeButton
            // 
            this.localNodeButton.AutoSize = true;
            this.localNodeButton.Checked = true;
            this.localNodeButton.Location = new System.Drawing.Point(12, 17);
            this.localNodeButton.Name = "localNodeButton";
            this.localNodeButton.Size = new System.Drawing.Size(99, 17);
            this.localNodeButton.TabIndex = 1;
            this.localNodeButton.TabStop = true;
            this.localNodeButton.Text = "Local Computer";
            this.localNodeButton.UseVisualStyleBackColor = true;
            this.localNodeButton.CheckedChanged += new System.EventHandler(this.localNodeButton_CheckedChanged);
            // 
            // networkNodeButton
            // 
            this.networkNodeButton.AutoSize = true;
            this.networkNodeButton.Location = new System.Drawing.Point(12, 40);
            this.networkNodeButton.Name = "networkNodeButton";
            this.networkNodeButton.Size = new System.Drawing.Size(128, 17);
            this.networkNodeButton.TabIndex = 2;
            this.networkNodeButton.TabStop = true;
            this.networkNodeButton.Text = "Networked Computer:";
            this.networkNodeButton.UseVisualStyleBackColor = true;
            this.networkNodeButton.CheckedChanged += new System.EventHandler(this.networkNodeButton_CheckedChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(253, 243);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(103, 36);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonOk.Location = new System.Drawing.Point(138, 243);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(103, 36);
            this.buttonOk.TabIndex = 7;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 0;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            this.toolTip1.ToolTipTitle = "KNOWN ISSUE";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(277, 65);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(79, 23);
            this.buttonBrowse.TabIndex = 4;
            this.buttonBrowse.Text = "&Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // alternateGroup
            // 
            this.alternateGroup.Controls.Add(this.checkBoxPreservePassword);
            this.alternateGroup.Controls.Add(this.label2);
            this.alternateGroup.Controls.Add(this.label1);
            this.alternateGroup.Controls.Add(this.Password);
            this.alternateGroup.Controls.Add(this.accountName);
            this.alternateGroup.Enabled = false;
            this.alternateGroup.Location = new System.Drawing.Point(18, 98);
            this.alternateGroup.Name = "alternateGroup";
            this.alternateGroup.Size = new System.Drawing.Size(337, 131);
            this.alternateGroup.TabIndex = 5;
            this.alternateGroup.TabStop = false;
            this.alternateGroup.Text = "Alternate Credentials";
            // 
            // checkBoxPreservePassword
            // 
            this.checkBoxPreservePassword.AutoSize = true;
            this.checkBoxPreservePassword.Location = new System.Drawing.Point(92, 98);
            this.checkBoxPreservePassword.Name = "checkBoxPreservePassword";
            this.checkBoxPreservePassword.Size = new System.Drawing.Size(207, 17);
            this.checkBoxPreservePassword.TabIndex = 6;
            this.checkBoxPreservePassword.Text = "Remember Password For This Session";
            this.checkBoxPreservePassword.UseVisualStyleBackColor = true;
            this.checkBoxPreservePassword.CheckedChanged += new System.EventHandler(this.checkBoxPreservePassword_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Password:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "User name:";
            // 
            // Password
            // 
            this.Password.Location = new System.Drawing.Point(87, 62);
            this.Password.Name = "Password";
            this.Password.Size = new System.Drawing.Size(217, 20);
            this.Password.TabIndex = 5;
            this.Password.UseSystemPasswordChar = true;
            this.Password.WordWrap = false;
            // 
            // accountName
            // 
            this.accountName.Location = new System.Drawing.Point(87, 32);
            this.accountName.Name = "accountName";
            this.accountName.Size = new System.Drawing.Size(217, 20);
            this.accountName.TabIndex = 4;
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "SysCompare Help.chm";
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageListTreeIcons;
            this.treeView1.ItemHeight = 27;
            this.treeView1.Location = new System.Drawing.Point(393, 30);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(305, 250);
            this.treeView1.TabIndex = 9;
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // imageListTreeIcons
            // 
            this.imageListTreeIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListTreeIcons.ImageSize = new System.Drawing.Size(24, 24);
            this.imageListTreeIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttonAdvanced
            // 
            this.buttonAdvanced.Location = new System.Drawing.Point(41, 250);
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Size = new System.Drawing.Size(79, 23);
            this.buttonAdvanced.TabIndex = 10;
            this.buttonAdvanced.Text = "&Advanced >>";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Visible = false;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(391, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Categories To Scan:";
            // 
            // nodeName
            // 
            this.nodeName.FormattingEnabled = true;
            this.nodeName.Location = new System.Drawing.Point(148, 38);
            this.nodeName.Name = "nodeName";
            this.nodeName.Size = new System.Drawing.Size(207, 21);
            this.nodeName.TabIndex = 3;
            this.nodeName.Enter += new System.EventHandler(this.nodeName_Enter);
            // 
            // NodeChooser
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(710, 292);
            this.Controls.Add(this.nodeName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonAdvanced);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.alternateGroup);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.networkNodeButton);
            this.Controls.Add(this.localNodeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.HelpButton = true;
            this.helpProvider1.SetHelpKeyword(this, "110");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.TopicId);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NodeChooser";
            this.helpProvider1.SetShowHelp(this, true);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Computer to Scan";
            this.alternateGroup.ResumeLayout(false);
            this.alternateGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private ToolTip toolTip1;
        private System.Windows.Forms.RadioButton localNodeButton;
        private System.Windows.Forms.RadioButton networkNodeButton;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.GroupBox alternateGroup;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Plain-text password box; its text is copied into _password on OK.
        /// </summary>
        private System.Windows.Forms.TextBox Password;
        private System.Windows.Forms.TextBox accountName;
        private HelpProvider helpProvider1;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ImageList imageListTreeIcons;
        private ComboBox nodeName;
        private CheckBox checkBoxPreservePassword;
        private NoDblClickTreeView treeView1;
    }
}
