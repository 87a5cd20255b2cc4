using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.MenuBar;
using Xceed.SmartUI.Controls.ToolBar;
using MenuItem = Xceed.SmartUI.Controls.MenuBar.MenuItem;

namespace SysCompare
{
	internal partial class MainForm
	{
		// Items declared with the layout; the other controls are declared in MainForm.cs.
		private MenuItem menuItemScanNew;
		private MenuItem menuItemDoDifference;
		private MenuItem menuItemExportXML;
		private MenuItem menuItemRefreshAll;
		private MainMenuItem mainMenuItemOptions;
		private Tool toolADScan;
		private Tool toolIPScan;
		private Tool toolBarBulkScan;

		/// <summary>
		/// Creates and lays out the window: menu bar, tool bar, the navigation tree on the left, the
		/// highlights area and the page control on the right, the status bar; wires every handler.
		/// Icons are blank placeholders.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.smartMenuBar1 = new SmartMenuBar(this.components);
			this.smartToolBar1 = new SmartToolBar(this.components);
			this.statusBar = new StatusBar();
			this.statusBarPanel1 = new StatusBarPanel();
			this.statusBarPanel2 = new StatusBarPanel();
			this.statusBarPanel3 = new StatusBarPanel();
			this.splitContainer1 = new SplitContainer();
			this.NavigationTree = new TreeView();
			this.imageListTreeIconsLarge = new ImageList(this.components);
			this.contextMenuNodes = new ContextMenuStrip(this.components);
			this.removeNodeToolStripMenuItem = new ToolStripMenuItem("Remove Computer");
			this.removeFoldertoolStripMenuItem = new ToolStripMenuItem("Remove Folder");
			this.refreshNodeToolStripMenuItem = new ToolStripMenuItem("Refresh");
			this.copyNodeNamesToolStripMenuItem = new ToolStripMenuItem("Copy Computer Names");
			this.saveNamesToFiletoolStripMenuItem = new ToolStripMenuItem("Save Computer Names to Text File");
			this.createCustomComparisonFolderToolStripMenuItem = new ToolStripMenuItem("Create Custom Comparison Folder");
			this.exportToExcelToolStripMenuItem = new ToolStripMenuItem("Export to Excel");
			this.copyToolStripMenuItem = new ToolStripMenuItem("Copy");
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.splitterHighlights = new Splitter();
			this.panelHighLightsArea = new Panel();
			this.pictureBoxHighLight = new PictureBox();
			this.pictureBoxCloseHighLights = new PictureBox();
			this.labelHighLightLine1 = new Label();
			this.labelHighLightLine2 = new Label();
			this.labelHighLightLine3 = new Label();
			this.labelHighLightBigLine = new Label();
			this.hiddenTabControl = new HiddenTabs.HiddenTab();
			this.QuickLaunchTab = new TabPage();
			this.MissingItemTab = new TabPage();
			this.LiteLimitTab = new TabPage();
			this.GridTab = new TabPage();
			this.ExportGridTab = new TabPage();
			this.tabPageNoProperties = new TabPage();
			this.GraphicDisplay = new TabPage();
			this.panelRightNavigation = new Panel();
			this.label1 = new Label();
			this.labelPurchaseLicense = new Label();
			this.buttonPurchaseLicense = new Button();
			this.linkLabelVisitGALMELIA = new LinkLabel();
			this.panelMissingCategory = new Panel();
			this.label8 = new Label();
			this.panelUpgradeNow = new Panel();
			this.label7 = new Label();
			this.buttonUpgrade = new Button();
			this.label10 = new Label();
			this.DetailsPane = new Xceed.Grid.GridControl();
			this.gridControlExportUse = new Xceed.Grid.GridControl();
			this.panelStatusPopUp = new Panel();
			this.Waitlabel = new Label();
			this.RefreshTimer = new Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.smartMenuBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.smartToolBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DetailsPane)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlExportUse)).BeginInit();
			this.SuspendLayout();
			//
			// menu bar: File
			//
			this.mainMenuItemFile = new MainMenuItem("File");
			this.menuItemNew = Item("New", this.menuItemNew_Click);
			this.menuItemScanNew = Item("New Scan...", this.menuItemScanNew_Click);
			this.menuItemOpen = Item("Open...", this.menuItemOpen_Click);
			this.menuItemSave = Item("Save", this.menuItemSave_Click);
			this.menuItemSaveAs = Item("Save As...", this.menuItemSaveAs_Click);
			this.menuItemPrint = Item("Print...", this.menuItemPrint_Click);
			this.menuItemExportExcel = Item("Export to Excel", this.menuItemExportToExcel);
			this.menuItemExportXML = Item("Export to XML...", this.menuItemExportXML_Click);
			this.menuItemExit = Item("Exit", this.menuItemExit_Click);
			this.menuItemSave.EnabledChanged += this.menuItemSave_EnabledChanged;
			this.menuItemPrint.EnabledChanged += this.menuItemPrint_EnabledChanged;
			this.menuItemExportExcel.EnabledChanged += this.menuItemExportExcel_EnabledChanged;
			this.mainMenuItemFile.Items.AddRange(new object[] {
				this.menuItemNew, this.menuItemScanNew, this.menuItemOpen, new SeparatorMenuItem(),
				this.menuItemSave, this.menuItemSaveAs, new SeparatorMenuItem(), this.menuItemPrint, new SeparatorMenuItem(),
				this.menuItemExportExcel, this.menuItemExportXML, new SeparatorMenuItem(), this.menuItemExit});
			//
			// Edit
			//
			this.mainMenuItemEdit = new MainMenuItem("Edit");
			this.menuItemCopy = Item("Copy", this.menuItemCopy_Click);
			this.menuItemCopyNodeNames = Item("Copy Computer Names", this.menuItemCopyNodeNames_Click);
			this.menuItemSaveNodeNames = Item("Save Computer Names to Text File", this.menuItemSaveNodeNames_Click);
			this.menuItemRemove = Item("Remove", this.menuItemRemove_Click);
			this.menuItemOptions = Item("Preferences...", this.menuItemOptions_Click);
			this.menuItemRemove.EnabledChanged += this.menuItemRemove_EnabledChanged;
			this.mainMenuItemEdit.Items.AddRange(new object[] {
				this.menuItemCopy, this.menuItemCopyNodeNames, this.menuItemSaveNodeNames, new SeparatorMenuItem(),
				this.menuItemRemove, new SeparatorMenuItem(), this.menuItemOptions});
			//
			// View, with the colour, expert and icon size popups
			//
			this.mainMenuItemView = new MainMenuItem("View");
			this.menuItemRefreshNode = Item("Refresh", this.menuItemRefreshNode_Click);
			this.menuItemRefreshAll = Item("Refresh All", this.menuItemRefreshAll_Click);
			this.menuItemRefreshNode.EnabledChanged += this.menuItemRefreshNode_EnabledChanged;
			// Refresh All refreshes the selection too, so it is enabled with Refresh.
			this.menuItemRefreshNode.EnabledChanged += delegate { this.menuItemRefreshAll.Enabled = this.menuItemRefreshNode.Enabled; };
			this.popupMenuItemColor = new PopupMenuItem("Color Scheme");
			this.checkMenuItemNoColor = Check("No Color", this.checkMenuItemNoColor_Click);
			this.checkMenuItemBlueGrey = Check("Blue Grey", this.checkMenuItemBlueGrey_Click);
			this.checkMenuItemArmy = Check("Army", this.checkMenuItemArmy_Click);
			this.checkMenuItemClassic = Check("Classic", this.checkMenuItemClassic_Click);
			this.checkMenuItemGradient = Check("Gradient", this.checkMenuItemGradient_Click);
			this.checkMenuItemInverseGreen = Check("Inverse Green", this.checkMenuItemInverseGreen_Click);
			this.checkMenuItemSunshine = Check("Sunshine", this.checkMenuItemSunshine_Click);
			this.checkMenuItemTan = Check("Tan", this.checkMenuItemTan_Click);
			this.checkMenuItemTerminal = Check("Terminal", this.checkMenuItemTerminal_Click);
			this.checkMenuItemTheBlues = Check("The Blues", this.checkMenuItemTheBlues_Click);
			this.checkMenuItemTheLargeBlues = Check("The Large Blues", this.checkMenuItemTheLargeBlues_Click);
			this.checkMenuItemBlueGrey.Checked = true;
			this.popupMenuItemColor.Items.AddRange(new object[] {
				this.checkMenuItemNoColor, this.checkMenuItemBlueGrey, this.checkMenuItemArmy, this.checkMenuItemClassic,
				this.checkMenuItemGradient, this.checkMenuItemInverseGreen, this.checkMenuItemSunshine, this.checkMenuItemTan,
				this.checkMenuItemTerminal, this.checkMenuItemTheBlues, this.checkMenuItemTheLargeBlues});
			this.popupMenuItemExperts = new PopupMenuItem("Registry Experts");
			this.checkMenuItemLanmanServer = Check("Lanman Server", this.checkMenuItemLanmanServer_Click);
			this.checkMenuItemLanmanWorkstation = Check("Lanman Workstation", this.checkMenuItemLanmanWorkstation_Click);
			this.checkMenuItemTCP = Check("TCP-IP", this.checkMenuItemTCP_Click);
			this.checkMenuItemMemoryMgmt = Check("Memory Management", this.checkMenuItemMemoryMgmt_Click);
			this.checkMenuItemTerminalServer = Check("Terminal Server", this.checkMenuItemTerminalServer_Click);
			this.checkMenuItemFileSystem = Check("File System", this.checkMenuItemFileSystem_Click);
			this.popupMenuItemExperts.Items.AddRange(new object[] {
				this.checkMenuItemLanmanServer, this.checkMenuItemLanmanWorkstation, this.checkMenuItemTCP, new SeparatorMenuItem(),
				this.checkMenuItemMemoryMgmt, this.checkMenuItemTerminalServer, this.checkMenuItemFileSystem});
			this.popupMenuItemIconSize = new PopupMenuItem("Icon Size");
			this.checkMenuItemSmallIcons = Check("Small Icons", this.checkMenuItemSmallIcons_Click);
			this.checkMenuItemMediumIcons = Check("Medium Icons", this.checkMenuItemMediumIcons_Click);
			this.checkMenuItemLargeIcons = Check("Large Icons", this.checkMenuItemLargeIcons_Click);
			this.popupMenuItemIconSize.Items.AddRange(new object[] {
				this.checkMenuItemSmallIcons, this.checkMenuItemMediumIcons, this.checkMenuItemLargeIcons});
			this.checkMenuItemShowHexValues = Check("Show Hex Values", this.checkMenuItemShowHexValues_Click);
			this.mainMenuItemView.Items.AddRange(new object[] {
				this.menuItemRefreshNode, this.menuItemRefreshAll, new SeparatorMenuItem(), this.popupMenuItemColor,
				this.popupMenuItemExperts, this.popupMenuItemIconSize, new SeparatorMenuItem(), this.checkMenuItemShowHexValues});
			//
			// Activities
			//
			this.mainMenuItemActivities = new MainMenuItem("Activities");
			this.menuItemScanANode = Item("Scan a Computer...", this.menuItemScanANode_Click);
			this.menuItemBulkScan = Item("Bulk Scan...", this.menuItemBulkScan_Click);
			this.menuItemIPScan = Item("IP Subnet Scan...", this.menuItemIPScan_Click);
			this.menuItemADScan = Item("Active Directory Scan...", this.menuItemADScan_Click);
			this.BulkImportNodesList = Item("Bulk Import Computer List...", this.BulkImportNodesList_Click);
			this.menuItemDoDifference = Item("Compute Differences", this.menuItemDoDifference_Click);
			this.menuItemCreateCustomView = Item("Create Custom Comparison View...", this.menuItemCreateCustomView_Click);
			this.menuItemCustomQueryDialog = Item("Custom Queries...", this.menuItemCustomQueryDialog_Click);
			this.menuItemActivitiesOptions = Item("Options...", this.menuItemActivitiesOptions_Click);
			this.checkMenuItemAutoScan = Check("AutoScan", this.checkMenuItemAutoScan_Click);
			this.mainMenuItemActivities.Items.AddRange(new object[] {
				this.menuItemScanANode, this.menuItemBulkScan, this.menuItemIPScan, this.menuItemADScan, this.BulkImportNodesList,
				new SeparatorMenuItem(), this.menuItemDoDifference, this.menuItemCreateCustomView, new SeparatorMenuItem(),
				this.menuItemCustomQueryDialog, this.menuItemActivitiesOptions, this.checkMenuItemAutoScan});
			//
			// Options, a menu bar command, and Help
			//
			this.mainMenuItemOptions = new MainMenuItem("Options");
			this.mainMenuItemOptions.Click += this.mainMenuItemOptions_Click;
			this.mainMenuItemHelp = new MainMenuItem("Help");
			this.menuItemOpenHelp = Item("SysCompare Help", this.menuItemOpenHelp_Click);
			this.menuItemOnlineHelp = Item("Online Help", this.menuItemOnlineHelp_Click);
			this.MenuWebsite = Item("GALMELIA Software Website", this.MenuWebsite_Click);
			this.menuItemVersionCheck = Item("Check for Updates", this.menuItemVersionCheck_Click);
			this.menuItemBuy = Item("Buy SysCompare Pro", this.menuItemBuy_Click);
			this.menuItemApplyLicense = Item("Apply License File...", this.menuItemApplyLicense_Click);
			this.menuItemSendDiagLog = Item("Send Diagnostic Log", this.menuItemSendDiagLog_Click);
			this.menuItemAbout = Item("About SysCompare", this.menuItemAbout_Click);
			this.mainMenuItemHelp.Items.AddRange(new object[] {
				this.menuItemOpenHelp, this.menuItemOnlineHelp, new SeparatorMenuItem(), this.MenuWebsite, this.menuItemVersionCheck,
				new SeparatorMenuItem(), this.menuItemBuy, this.menuItemApplyLicense, this.menuItemSendDiagLog, new SeparatorMenuItem(),
				this.menuItemAbout});
			this.smartMenuBar1.Items.AddRange(new object[] {
				this.mainMenuItemFile, this.mainMenuItemEdit, this.mainMenuItemView, this.mainMenuItemActivities,
				this.mainMenuItemOptions, this.mainMenuItemHelp});
			this.smartMenuBar1.Dock = DockStyle.Top;
			this.smartMenuBar1.Name = "smartMenuBar1";
			this.smartMenuBar1.Size = new Size(993, 24);
			//
			// tool bar
			//
			this.toolBarAddNode = ToolItem("Add Computer", this.toolBarAddNode_Click);
			this.toolNewScan = ToolItem("New Scan", this.toolNewScan_Click);
			this.toolBarBulkScan = ToolItem("Bulk Scan", this.toolBarBulkScan_Click);
			this.toolIPScan = ToolItem("IP Scan", this.toolIPScan_Click);
			this.toolADScan = ToolItem("AD Scan", this.toolADScan_Click);
			this.toolBarOpen = ToolItem("Open", this.toolBarOpen_Click);
			this.toolBarSave = ToolItem("Save", this.toolBarSave_Click);
			this.toolBarPrint = ToolItem("Print", this.toolBarPrint_Click);
			this.toolBarExportExcel = ToolItem("Excel", this.toolBarExportExcel_Click);
			this.toolBarRemoveSystem = ToolItem("Remove", this.toolBarRemoveSystem_Click);
			this.toolBarRefreshServer = ToolItem("Refresh", this.toolBarRefreshServer_Click);
			this.checkToolAutoScan = new CheckTool("AutoScan");
			this.checkToolAutoScan.Click += this.checkToolAutoRefresh_Click;
			this.checkToolAutoScan.EnabledChanged += this.checkToolAutoScan_EnabledChanged;
			this.checkToolExpandColumns = new CheckTool("Full Width Columns");
			this.checkToolExpandColumns.Click += this.checkToolExpandColumns_Click;
			this.checkToolSplitter = new CheckTool("Column Splitter");
			this.checkToolSplitter.Click += this.checkToolSplitter_Click;
			this.smartToolBar1.Items.AddRange(new object[] {
				this.toolBarAddNode, this.toolNewScan, this.toolBarBulkScan, this.toolIPScan, this.toolADScan, new SeparatorTool(),
				this.toolBarOpen, this.toolBarSave, this.toolBarPrint, this.toolBarExportExcel, new SeparatorTool(),
				this.toolBarRemoveSystem, this.toolBarRefreshServer, new SeparatorTool(),
				this.checkToolAutoScan, this.checkToolExpandColumns, this.checkToolSplitter});
			this.smartToolBar1.Dock = DockStyle.Top;
			this.smartToolBar1.Name = "smartToolBar1";
			this.smartToolBar1.Size = new Size(993, 26);
			// Nothing to save, copy or scan automatically until a computer is scanned or selected.
			this.menuItemSave.Enabled = false;
			this.menuItemSaveAs.Enabled = false;
			this.menuItemCopy.Enabled = false;
			this.menuItemCopyNodeNames.Enabled = false;
			this.menuItemSaveNodeNames.Enabled = false;
			this.checkToolAutoScan.Enabled = false;
			//
			// status bar: panel 3 is shown while AutoScan is on
			//
			this.statusBarPanel1.AutoSize = StatusBarPanelAutoSize.Contents;
			this.statusBarPanel2.AutoSize = StatusBarPanelAutoSize.Spring;
			this.statusBarPanel3.AutoSize = StatusBarPanelAutoSize.Contents;
			this.statusBar.Panels.AddRange(new StatusBarPanel[] { this.statusBarPanel1, this.statusBarPanel2 });
			this.statusBar.ShowPanels = true;
			this.statusBar.Name = "statusBar";
			//
			// navigation tree, its icons and its context menu
			//
			Bitmap blank = new Bitmap(32, 32);
			this.imageListTreeIconsLarge.ImageSize = new Size(32, 32);
			for (int i = 0; i < 48; i++)
				this.imageListTreeIconsLarge.Images.Add(blank);
			this.removeNodeToolStripMenuItem.Click += this.removeNodeToolStripMenuItem_Click;
			this.removeFoldertoolStripMenuItem.Click += this.removeFoldertoolStripMenuItem_Click;
			this.refreshNodeToolStripMenuItem.Click += this.refreshNodeToolStripMenuItem_Click;
			this.copyNodeNamesToolStripMenuItem.Click += this.toolStripMenuItemCopyNodeNames_Click;
			this.saveNamesToFiletoolStripMenuItem.Click += this.saveNamesToFiletoolStripMenuItem_Click;
			this.createCustomComparisonFolderToolStripMenuItem.Click += this.createCustomComparisonFolderToolStripMenuItem_Click;
			this.exportToExcelToolStripMenuItem.Click += this.exportToExcelToolStripMenuItem_Click;
			this.copyToolStripMenuItem.Click += this.copyToolStripMenuItem_Click;
			this.contextMenuNodes.Opening += this.contextMenuNodes_Opening;
			this.NavigationTree.ContextMenuStrip = this.contextMenuNodes;
			this.NavigationTree.Dock = DockStyle.Fill;
			this.NavigationTree.HideSelection = false;
			this.NavigationTree.Name = "NavigationTree";
			this.NavigationTree.AfterSelect += this.NavigationTree_AfterSelect;
			this.NavigationTree.NodeMouseClick += this.NavigationTree_NodeMouseClick;
			this.NavigationTree.KeyDown += this.NavigationTree_KeyDown;
			this.NavigationTree.MouseDown += this.NavigationTree_MouseDown;
			//
			// highlights area: the splitter holds the panel, so hiding the splitter hides both
			//
			Bitmap close = new Bitmap(12, 12);
			using (Graphics g = Graphics.FromImage(close))
			{
				g.DrawLine(Pens.Black, 2, 2, 9, 9);
				g.DrawLine(Pens.Black, 9, 2, 2, 9);
			}
			this.pictureBoxCloseHighLights.Image = close;
			this.pictureBoxCloseHighLights.Dock = DockStyle.Right;
			this.pictureBoxCloseHighLights.Width = 20;
			this.pictureBoxCloseHighLights.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureBoxCloseHighLights.Click += this.pictureBoxCloseHighLights_Click;
			this.pictureBoxCloseHighLights.Click += this.buttonHighlightsClose_Click;
			this.pictureBoxHighLight.Image = blank;
			this.pictureBoxHighLight.SetBounds(6, 6, 32, 32);
			this.labelHighLightLine1.Font = new Font(this.Font, FontStyle.Bold);
			this.labelHighLightLine1.SetBounds(46, 4, 330, 18);
			this.labelHighLightLine2.SetBounds(46, 22, 330, 18);
			this.labelHighLightLine3.SetBounds(46, 40, 330, 18);
			this.labelHighLightBigLine.Font = new Font(this.Font.FontFamily, 11F, FontStyle.Bold);
			this.labelHighLightBigLine.Dock = DockStyle.Right;
			this.labelHighLightBigLine.Width = 300;
			this.labelHighLightBigLine.TextAlign = ContentAlignment.MiddleRight;
			this.panelHighLightsArea.Controls.AddRange(new Control[] {
				this.pictureBoxHighLight, this.labelHighLightLine1, this.labelHighLightLine2, this.labelHighLightLine3,
				this.labelHighLightBigLine, this.pictureBoxCloseHighLights});
			this.panelHighLightsArea.BackColor = SystemColors.Window;
			this.panelHighLightsArea.Dock = DockStyle.Fill;
			this.splitterHighlights.Controls.Add(this.panelHighLightsArea);
			this.splitterHighlights.Dock = DockStyle.Top;
			this.splitterHighlights.Height = 62;
			this.splitterHighlights.SplitterMoved += this.splitter_SplitterMoved;
			//
			// quick-launch page
			//
			this.label1.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
			this.label1.Text = "Quick Launch";
			this.label1.SetBounds(20, 16, 400, 30);
			this.buttonAddServer = QuickButton("Scan a Computer", 0, this.buttonAddServer_Click);
			this.buttonImportList = QuickButton("Bulk Import Computer List", 1, this.buttonBulkImport_Click);
			this.buttonOpenScan = QuickButton("Open Saved Scans", 2, this.buttonOpenScan_Click);
			this.buttonQueryAD = QuickButton("Scan Computers from Active Directory", 3, this.buttonQueryAD_Click);
			this.buttonScanIP = QuickButton("Scan an IP Subnet", 4, this.buttonScanIP_Click);
			this.labelPurchaseLicense.Text = "Compare any number of computers with SysCompare Pro.";
			this.labelPurchaseLicense.SetBounds(20, 300, 400, 20);
			this.labelPurchaseLicense.Visible = false;
			this.buttonPurchaseLicense.Text = "Buy SysCompare Pro";
			this.buttonPurchaseLicense.SetBounds(20, 322, 180, 28);
			this.buttonPurchaseLicense.Visible = false;
			this.buttonPurchaseLicense.Click += this.buttonBuyLicense_Click;
			this.linkLabelVisitGALMELIA.Text = "Visit GALMELIA Software";
			this.linkLabelVisitGALMELIA.SetBounds(20, 366, 300, 20);
			this.linkLabelVisitGALMELIA.LinkClicked += this.linkLabelVisitGALMELIA_LinkClicked;
			this.panelRightNavigation.Controls.AddRange(new Control[] {
				this.label1, this.buttonAddServer, this.buttonImportList, this.buttonOpenScan, this.buttonQueryAD, this.buttonScanIP,
				this.labelPurchaseLicense, this.buttonPurchaseLicense, this.linkLabelVisitGALMELIA});
			this.panelRightNavigation.Dock = DockStyle.Fill;
			this.panelRightNavigation.EnabledChanged += this.panelRightNavigation_EnabledChanged;
			this.QuickLaunchTab.Controls.Add(this.panelRightNavigation);
			//
			// missing item, Lite limit and no-properties pages
			//
			this.label8.Text = "No information is available for this item: the computer could not be reached or this category was not scanned.";
			this.label8.SetBounds(20, 20, 560, 40);
			this.panelMissingCategory.Controls.Add(this.label8);
			this.panelMissingCategory.Dock = DockStyle.Fill;
			this.MissingItemTab.Controls.Add(this.panelMissingCategory);
			this.label7.Text = "This category is available only in the licensed SysCompare Pro version.";
			this.label7.SetBounds(20, 20, 560, 40);
			this.buttonUpgrade.Text = "Upgrade to SysCompare Pro";
			this.buttonUpgrade.SetBounds(20, 64, 200, 28);
			this.buttonUpgrade.Click += this.buttonUpgrade_Click;
			this.panelUpgradeNow.Controls.AddRange(new Control[] { this.label7, this.buttonUpgrade });
			this.panelUpgradeNow.Dock = DockStyle.Fill;
			this.LiteLimitTab.Controls.Add(this.panelUpgradeNow);
			this.label10.Text = "No properties were found for this item.";
			this.label10.SetBounds(20, 20, 560, 40);
			this.tabPageNoProperties.Controls.Add(this.label10);
			//
			// the two grids
			//
			this.DetailsPane.Name = "DetailsPane";
			this.DetailsPane.Dock = DockStyle.Fill;
			this.DetailsPane.ContextMenuStrip = this.contextMenuNodes;
			this.DetailsPane.KeyDown += this.DetailsPane_KeyDown;
			this.DetailsPane.SelectedRowsChanged += this.DetailsPane_SelectedRowsChanged;
			this.GridTab.Controls.Add(this.DetailsPane);
			this.gridControlExportUse.Name = "gridControlExportUse";
			this.gridControlExportUse.Dock = DockStyle.Fill;
			this.ExportGridTab.Controls.Add(this.gridControlExportUse);
			//
			// page control with hidden headers
			//
			this.hiddenTabControl.TabPages.AddRange(new TabPage[] {
				this.QuickLaunchTab, this.MissingItemTab, this.LiteLimitTab, this.GridTab, this.ExportGridTab,
				this.tabPageNoProperties, this.GraphicDisplay});
			this.hiddenTabControl.Dock = DockStyle.Fill;
			this.hiddenTabControl.Name = "hiddenTabControl";
			this.hiddenTabControl.KeyDown += this.hiddenTabControl_KeyDown;
			//
			// split between tree and pages
			//
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.Size = new Size(993, 520);
			this.splitContainer1.SplitterDistance = 260;
			this.splitContainer1.Panel1.Controls.Add(this.NavigationTree);
			this.splitContainer1.Panel2.Controls.Add(this.hiddenTabControl);
			this.splitContainer1.Panel2.Controls.Add(this.splitterHighlights);
			this.splitContainer1.SplitterMoved += this.splitContainer1_SplitterMoved;
			this.splitContainer1.Panel2.Resize += this.splitContainer1_Panel2_Resize;
			//
			// loading message, shown over the window while scanning or exporting
			//
			this.Waitlabel.Dock = DockStyle.Fill;
			this.Waitlabel.TextAlign = ContentAlignment.MiddleCenter;
			this.panelStatusPopUp.Controls.Add(this.Waitlabel);
			this.panelStatusPopUp.BorderStyle = BorderStyle.FixedSingle;
			this.panelStatusPopUp.BackColor = SystemColors.Info;
			this.panelStatusPopUp.Anchor = AnchorStyles.None;
			this.panelStatusPopUp.SetBounds(346, 260, 300, 60);
			this.panelStatusPopUp.Visible = false;
			//
			// RefreshTimer ticks every second for AutoScan
			//
			this.RefreshTimer.Interval = 1000;
			this.RefreshTimer.Tick += this.RefreshTimer_Tick;
			//
			// MainForm
			//
			this.ClientSize = new Size(993, 614);
			this.Controls.Add(this.panelStatusPopUp);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.smartToolBar1);
			this.Controls.Add(this.smartMenuBar1);
			this.Name = "MainForm";
			this.Text = "SysCompare";
			this.Load += this.MainForm_Load;
			this.Shown += this.MainForm_Shown;
			this.FormClosing += this.MainForm_FormClosing;
			this.Resize += this.MainForm_Resize;
			((System.ComponentModel.ISupportInitialize)(this.smartMenuBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.smartToolBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DetailsPane)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlExportUse)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A menu item with its click handler.
		/// </summary>
		private static MenuItem Item(string text, SmartItemClickEventHandler click)
		{
			MenuItem item = new MenuItem(text);
			item.Click += click;
			return item;
		}

		/// <summary>
		/// A check menu item with its click handler.
		/// </summary>
		private static CheckMenuItem Check(string text, SmartItemClickEventHandler click)
		{
			CheckMenuItem item = new CheckMenuItem(text);
			item.Click += click;
			return item;
		}

		/// <summary>
		/// A tool with its click handler.
		/// </summary>
		private static Tool ToolItem(string text, SmartItemClickEventHandler click)
		{
			Tool tool = new Tool(text);
			tool.Click += click;
			return tool;
		}

		/// <summary>
		/// A quick-launch button in row <paramref name="row"/>, added to the quick-launch panel later.
		/// </summary>
		private static Button QuickButton(string text, int row, System.EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(20, 60 + row * 44, 300, 34);
			button.Click += click;
			return button;
		}
	}
}
