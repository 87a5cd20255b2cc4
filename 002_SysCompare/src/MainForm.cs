/*
 * Builds and runs the main window of the comparison tool. The constructor sets the Xceed license
 * keys, creates the designer controls, restores window placement, then builds the navigation tree
 * and the grid styling, in that order. On load the form adapts its title, status bar and enabled
 * menus to the edition in the static Edition field, showing an evaluation countdown or a
 * locked-down mode where needed. Static fields and properties hold license details, credentials,
 * the list of scans and refresh settings shared with the rest of the program. Tree helpers add
 * custom folders under the root, remove the scan that owns the selected node, and rebuild the tree
 * from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xceed.Grid;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;

namespace SysCompare
{
	/// <summary>
	/// Main application window.
	/// </summary>
	internal partial class MainForm : System.Windows.Forms.Form
	{
		#region private variables

		/// <summary>
		/// Read by MainForm_Load to choose between the Lite, Pro and restricted UI setups; any
		/// value other than Lite or Pro gets the restricted one.
		/// </summary>
		private static SoftwareEdition _edition;
		private static string _serialnum;
		private static string _customerName;
		private static string _licenseType;
		/// <summary>
		/// A non-null value is what marks a Pro evaluation; MainForm_Load parses it as a date and
		/// counts the days left until it.
		/// </summary>
		private static string _expirationDate;
		private static bool _disableUIUpdates;
		/// <summary>
		/// Set by MainForm_Load and used as the prefix of every title that UpdateApplicationTitle
		/// writes.
		/// </summary>
		private static string _applicationTitle;
		private static long refreshIntervalCounter;
		/// <summary>
		/// The computer node that AddNodeToTree builds and fills with its categories.
		/// </summary>
		private static TreeNode Leaf;
		private static DataRow _row;
		private System.Windows.Forms.Panel panelUpgradeNow;

		/// <summary>
		/// The same SecureString instance is stored and handed back, so anything a caller does to
		/// it, such as disposing or clearing it, is seen by every later reader.
		/// </summary>
		internal static SecureString CredPassword 
		{
			get { return _tempCredPwd; }
			set { _tempCredPwd = value; }
		}

		// SysCompare started with an initial file name as a command-line argument.
		private static string startupFileNameArg = null;

		/// <summary>
		/// Write-only: other code can set the startup file name, but only this class reads it
		/// through the private field.
		/// </summary>
		internal static string StartupFileNameArg
		{
			set
			{
				startupFileNameArg = value;
			}
		}

		internal static StyleSheet ActiveStyleSheet
		{
			get
			{
				return _activeStyleSheet;
			}
		}
		
		/// <summary>
		/// Write-only; stores the given value unchanged in refreshIntervalCounter.
		/// </summary>
		internal static long SetRefreshInterval
		{
			set
			{
				refreshIntervalCounter = value;
			}
		}

		/// <summary>
		/// Exposes the image list that InitializeTree sizes to 24x24 and fills, so callers can
		/// reuse the same icons as the tree's medium setting.
		/// </summary>
		internal static System.Windows.Forms.ImageList NavigationTreeIcons
		{
			get
			{
				return imagelistTreeIconsMedium;
			}
		}

		#endregion

		#region private WinForm controls

		private System.Windows.Forms.TreeView NavigationTree;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListTreeIconsLarge;
		private System.Windows.Forms.StatusBar statusBar;
		private Xceed.SmartUI.Controls.MenuBar.SmartMenuBar smartMenuBar1;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItem1;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItem2;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItemFile;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemNew;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItem5;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemOpen;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItem4;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemSave;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemSaveAs;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemPageSetup;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemPrint;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem3;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemExit;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItemEdit;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemCopy;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem4;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemRemove;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItemView;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemRefreshNode;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItemHelp;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemAbout;
		private Xceed.SmartUI.Controls.MenuBar.PopupMenuItem popupMenuItemColor;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemNoColor;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemBlueGrey;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem5;
		private System.Windows.Forms.ContextMenuStrip contextMenuNodes;
		private System.Windows.Forms.ToolStripMenuItem removeNodeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem refreshNodeToolStripMenuItem;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemArmy;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemClassic;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemGradient;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemInverseGreen;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemSunshine;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemArmy;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemTan;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemTerminal;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemTheBlues;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemTheLargeBlues;
		private Xceed.SmartUI.Controls.TabStrip.Tab tab1;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolNewScan;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemExportExcel;
		private Xceed.SmartUI.Controls.ToolBar.ComboBoxTool comboBoxTool1;
		private System.Windows.Forms.ImageList iconListToolBar;
		private System.Windows.Forms.ImageList imageMenuBar;
		private Xceed.SmartUI.Controls.ToolBar.SmartToolBar smartToolBar1;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolBarAddNode;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolBarRemoveSystem;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool1;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolBarSave;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolBarOpen;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool3;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool2;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolBarPrint;
		private Xceed.SmartUI.Controls.TabStrip.Tab tab2;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool5;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemScanANode;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem6;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem MenuWebsite;
		/// <summary>
		/// statusBarPanel1 shows the edition name and statusBarPanel2 the evaluation countdown;
		/// both are written in MainForm_Load.
		/// </summary>
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem8;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemVersionCheck;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemOnlineHelp;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemBuy;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItemBuySeparator;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemApplyLicense;
		private RegistryKey key;
		private Xceed.SmartUI.Controls.ToolBar.Tool toolBarRefreshServer;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem10;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem BulkImportNodesList;
		private System.Windows.Forms.Timer RefreshTimer;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItem3;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem11;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem12;
		private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool6;
		private Xceed.SmartUI.Controls.ToolBar.CheckTool checkToolAutoScan;
		private StatusBarPanel statusBarPanel3;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemOptions;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemCreateCustomView;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItemCreateCustom;
		private Xceed.Grid.GridControl gridControlExportUse;
		private Panel panelRightNavigation;
		private System.Windows.Forms.Button buttonAddServer;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonQueryAD;
		private System.Windows.Forms.Button buttonOpenScan;
		private System.Windows.Forms.Button buttonImportList;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonScanIP;
		private System.Windows.Forms.Label label6;
		private SeparatorTool separatorTool4;
		private Tool toolBarExportExcel;
		private SeparatorTool separatorTool8;
		private Label labelPurchaseLicense;
		private Button buttonPurchaseLicense;
		private SplitContainer splitContainer1;
		private Xceed.SmartUI.Controls.MenuBar.MainMenuItem mainMenuItemActivities;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemIPScan;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemADScan;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemBulkScan;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemActivitiesOptions;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem1;
		private Splitter splitterHighlights;
		private Panel panelHighLightsArea;
		private Label labelHighLightLine1;
		private Label labelHighLightLine3;
		private Label labelHighLightLine2;
		private PictureBox pictureBoxHighLight;
		private Label labelHighLightBigLine;
		private System.Windows.Forms.ToolStripMenuItem createCustomComparisonFolderToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeFoldertoolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportToExcelToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem copyNodeNamesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveNamesToFiletoolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemCopyNodeNames;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemSaveNodeNames;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem9;
		private Xceed.SmartUI.Controls.MenuBar.PopupMenuItem popupMenuItemExperts;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemLanmanServer;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemTCP;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem13;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemMemoryMgmt;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemLanmanWorkstation;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemTerminalServer;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemFileSystem;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemAutoScan;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemOpenHelp;
		private HelpProvider helpProvider1;
		private SeparatorTool separatorTool7;
		private CheckTool checkToolExpandColumns;
		private CheckTool checkToolSplitter;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem7;
		private Xceed.SmartUI.Controls.MenuBar.PopupMenuItem popupMenuItemIconSize;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemLargeIcons;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemSmallIcons;
		private PictureBox pictureBoxCloseHighLights;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemMediumIcons;
		private Panel panelMissingCategory;
		private Label label9;
		private Label label8;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.LinkLabel linkLabelVisitGALMELIA;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button buttonUpgrade;
		private System.Windows.Forms.Panel panelStatusPopUp;
		private Label Waitlabel;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem14;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem15;
		private Xceed.SmartUI.Controls.MenuBar.CheckMenuItem checkMenuItemShowHexValues;
		private HiddenTabs.HiddenTab hiddenTabControl;
		private TabPage QuickLaunchTab;
		private TabPage MissingItemTab;
		private TabPage LiteLimitTab;
		private TabPage GridTab;
		private GridControl DetailsPane;
		private TabPage ExportGridTab;
		private TabPage tabPageNoProperties;
		private Panel panel3;
		private PictureBox pictureBox2;
		private Label label10;
		private TabPage GraphicDisplay;
		private ImageList imageListGraphicIcons;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemSendDiagLog;
		private Xceed.SmartUI.Controls.MenuBar.SeparatorMenuItem separatorMenuItem16;
		private Xceed.SmartUI.Controls.MenuBar.MenuItem menuItemCustomQueryDialog;

		#endregion

		/// <summary>
		/// Whether passwords of alternate credentials are saved
		/// </summary>
		internal static bool PreservePasswords
		{
			get
			{
				// Not cached here; each read goes to UserOptions, so it reflects the option's
				// current value.
				return (UserOptions.SaveAlternateCredentialPasswords);
			}
		}

		/// <summary>
		/// Array List for all nodes.
		/// </summary>
		internal static List<ComputerScan> ArrayOfNodes
		{
			get
			{
				// Returns the shared list itself, not a copy, so adding or removing scans through
				// it changes the program-wide set.
				return _listOfNodes;
			}
		}

		/// <summary>
		/// Force recomputation of differences for the next scan
		/// </summary>
		internal static bool RecomputeDifferences
		{
			set
			{
				_forceComputeDifferences = value;
			}
		}

		#region public product variables

		/// <summary>
		/// The licensed customer's name.
		/// </summary>
		internal static string CustomerName
		{
			get 
			{ 
				return _customerName; 
			}
			set { _customerName = value; }
		}
		
		/// <summary>
		/// Return the license type.
		/// </summary>
		internal static string LicenseType
		{
			get { return _licenseType; }
			set { _licenseType = value; }
		}

		/// <summary>
		/// If an eval license this is when it expires
		/// </summary>
		internal static string ExpirationDate
		{
			get { return _expirationDate; }
			set { _expirationDate = value; }
		}

		/// <summary>
		/// Set the edition of SysCompare (pro or lite) based on the current registry information
		/// </summary>
		internal static SoftwareEdition Edition
		{
			get { return _edition; }
			set { _edition = value; }
		}

		/// <summary>
		/// This is a simple function to show modal messages when the feature is used and if we are lite
		/// </summary>
		internal void UnlicensedFeatureAlert()
		{
			// using the new always on top mechanism
			RightAwareMessageBox.Show ("This feature is available only in the licensed SysCompare Pro version. Please visit our website for information about SysCompare Pro at http://www.software-vendor.example.", 
				"SysCompare Lite Warning", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, "Lite");
		}

		/// <summary>
		/// Get the serial number as entered in the about box.
		/// </summary>
		internal static string SerialNumber
		{
			get { return _serialnum; }
			set
			{
				_serialnum = value;
			}
		}
		#endregion

		private ArrayList selectedNodes = new ArrayList();

		/// <summary>
		/// Constructor
		/// </summary>		
		internal MainForm()
		{
			// The order in which everything happens is important for this routine.
			// Don't move things around. User configurable items are before 
			// product edition specific items.

			// initialize the licensing keys.
			Xceed.SmartUI.Licenser.LicenseKey = "YOUR-XCEED-SMARTUI-LICENSE-KEY";
			// Both license keys are assigned before InitializeComponent, which creates the SmartUI
			// menus and toolbars and the Grid controls.
			Xceed.Grid.Licenser.LicenseKey = "YOUR-XCEED-GRID-LICENSE-KEY";			
			// Debug-file markers like this one, "Grid Init" and "Tree Init" record how far startup
			// got.
			FileHandler.WriteToDebugFile ("Initializing");
			// InitializeComponent creates NavigationTree, DetailsPane and the menu items, so it
			// has to run before InitializeTree, which uses all of them.
			InitializeComponent();

			// We manage our own window sizing and placement
			RestoreWindow();
		
			// This custom initializes the topology tree, and the data grid
			InitializeTree();
			InitializeGrid();
		}

		/// <summary>
		/// Initializes the data grid,
		/// </summary>
		private static void InitializeGrid()
		{
			// Initialize a style sheet for the grid			
			_defaultStyle = StyleSheet.Office2007Blue;
			// Adds a row style to the sheet's data row styles; the next two lines then recolor the
			// entries at indexes 0 and 1 to light blue and light gray.
			_defaultStyle.DataRows.Add(new VisualGridElementStyle());
			((GridElementStyle)_defaultStyle.DataRows[0]).BackColor = Color.LightBlue;
			((GridElementStyle)_defaultStyle.DataRows[1]).BackColor = Color.LightGray;
			
			// To allow the captions to word wrap, we need to set AutoHeightMode to Auto.
			_columnManagerRow.WordWrap = true;
			_columnManagerRow.AutoHeightMode = AutoHeightMode.Auto;

			// ActiveStyleSheet returns this same sheet, so other code that reads it gets the
			// recolored style.
			_activeStyleSheet = _defaultStyle;
			
			FileHandler.WriteToDebugFile ("Grid Init");
		}

		/// <summary>
		/// This function creates the tree on the left hand side of the app
		/// </summary>
		private void InitializeTree()
		{
			// create the current systems node
			LeafNode[0] = new TreeNode ("Current Scans",0,0);
			// Each fixed folder carries a NavFolders value in Tag, which lets code tell folder
			// nodes apart from scan nodes whose Tag is a ComputerScan, as RemoveCurrentNode does.
			LeafNode[0].Tag = NavFolders.CurrentSystems;
			LeafNode[1] = new TreeNode ("Saved SysCompare Scans",0,0);
			LeafNode[1].Tag = NavFolders.SavedViews;
			LeafNode[2] = new TreeNode ("Computed Differences", 10, 10);
			LeafNode[2].Tag = NavFolders.Differences;

			// The three folders become children of one root; CreateCustomFolder relies on this
			// root being Nodes[0].
			TreeNode rootNode = new TreeNode("Scanned Computers", 30, 30, LeafNode);			
			rootNode.Tag = NavFolders.Home;
			NavigationTree.Nodes.Add(rootNode);

			NavigationTree.ExpandAll();

			// Disable certain menu items.
			menuItemPrint.Enabled = false;
			// These actions start disabled; because RemoveNodesFromTree calls this method, a
			// rebuild resets them to disabled as well.
			menuItemRefreshNode.Enabled = false;
			menuItemExportExcel.Enabled = false;
			menuItemCreateCustomView.Enabled = false;
			menuItemRemove.Enabled = false;

			FileHandler.WriteToDebugFile ("Tree Init");
			
			// apply the current style sheet
			DetailsPane.ApplyStyleSheet (_defaultStyle);


			// Need smaller icons to fit in the navigation tree area.
			imagelistTreeIconsSmall.ImageSize = new Size (16, 16);
			// The small and medium lists receive every image from the large list, scaled to 16x16
			// and 24x24, so an image index means the same picture whichever list the tree uses.
			imagelistTreeIconsMedium.ImageSize = new Size (24, 24);

			// Add the icons in imageListTreeIconsLarge to the smaller
			// image lists
			foreach (Image tempImage in this.imageListTreeIconsLarge.Images)
			{
				imagelistTreeIconsSmall.Images.Add (tempImage);
				imagelistTreeIconsMedium.Images.Add (tempImage);
			}

			// Setup the UI for deciding what set of icons we need to use.
			// Icon Small
			if (UserOptions.IconSize == UserOptions.SmallIcon)
			{
				// Indent grows with the icon width (19 for 16-pixel icons, 27 for 24-pixel, 35 for
				// the large list), and the matching menu item is checked so the menu shows the
				// saved choice. If IconSize matches none of the three constants, no block runs and
				// the tree keeps the ImageList and Indent set by the designer.
				NavigationTree.ImageList = imagelistTreeIconsSmall;
				NavigationTree.Indent = 19;
				checkMenuItemSmallIcons.Checked = true;
			}

			// Icon Large
			if(UserOptions.IconSize == UserOptions.LargeIcon)
			{
				NavigationTree.ImageList = imageListTreeIconsLarge;
				NavigationTree.Indent = 35;
				this.checkMenuItemLargeIcons.Checked = true;
			}

			//Icon Medium
			if(UserOptions.IconSize == UserOptions.MediumIcon)
			{
				NavigationTree.ImageList = imagelistTreeIconsMedium;
				NavigationTree.Indent = 27;
				checkMenuItemMediumIcons.Checked = true;
			}
		}

		/// <summary>
		/// This function is called when the main form loads.
		/// It modifies the UI based on the edition and the state
		/// of the license
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			FileHandler.WriteToDebugFile ("Main Loading");
			// If the product is Lite, then the title and status bar change
			if (Edition == SoftwareEdition.Lite)
			{
				FileHandler.WriteToDebugFile ("Lite Mode UI Setup");
				statusBarPanel1.Text = "SysCompare Lite";
				_applicationTitle = "SysCompare Lite";
				// ShowPurchaseIcon is called for Lite, for a Pro evaluation and for the restricted
				// mode, but not for a fully licensed Pro.
				ShowPurchaseIcon();
			}
			else if(Edition == SoftwareEdition.Pro)
			{
				FileHandler.WriteToDebugFile ("Pro Mode UI Setup");
				statusBarPanel1.Text = "SysCompare Pro";
				_applicationTitle = "SysCompare Pro";
				// A fully licensed Pro hides the buy item; the evaluation branch below makes it
				// visible again.
				menuItemBuy.Visible = false;

				// If the edition is an evaluation status it needs to be updated from the time
				// remaining
				if (_expirationDate != null)
				{
					FileHandler.WriteToDebugFile ("Eval UI Setup");
					// Parsed with invariant culture and adjusted to UTC, then compared with the
					// current UTC time, so the result does not depend on the machine's locale or
					// time zone. TimeSpan.Days drops the partial day: an expiry 10 days and 5
					// hours ahead shows "10 days remaining".
					DateTime dt     =   DateTime.Parse(ExpirationDate, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AdjustToUniversal);
					
					TimeSpan comp   =   dt - DateTime.Now.ToUniversalTime();
					statusBarPanel1.Text = "SysCompare Pro Evaluation Version";
					statusBarPanel2.Text = comp.Days + " days remaining in the evaluation period. Visit www.software-vendor.example for licensing information.";	
					menuItemBuy.Visible = true;
					_applicationTitle = "SysCompare Pro " + Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(0, 3) + 
						"  (Evaluation Edition) - GALMELIA Software";
					ShowPurchaseIcon();
				}
			}
			else
			{
				FileHandler.WriteToDebugFile ("Safe Mode UI Setup");
				// Reached for any edition value other than Lite or Pro. The File, Edit, View and
				// Activities menus, the Options item and the toolbar are disabled, while the Help
				// menu and the buy item stay available.
				statusBarPanel1.Text = "SysCompare (Safe Mode) - Licensing Information Required";
				_applicationTitle = "SysCompare (Safe Mode)";
				menuItemBuy.Visible = true;
				mainMenuItemEdit.Enabled = false;
				mainMenuItemFile.Enabled = false;
				smartToolBar1.Enabled = false;
				mainMenuItemView.Enabled = false;
				menuItemOptions.Enabled = false;
				mainMenuItemActivities.Enabled = false;
				ShowPurchaseIcon();
			}

			// The title set here has no file name; UpdateApplicationTitle appends one later.
			this.Text = _applicationTitle;

			// turn on splitter?
			splitterHighlights.Visible = UserOptions.ShowHighlights;
	
			// Restore the expert views and display options
			checkMenuItemLanmanServer.Checked = UserOptions.ExpertLanmanServer;
			checkMenuItemLanmanWorkstation.Checked = UserOptions.ExpertLanmanWorkstation;
			checkMenuItemMemoryMgmt.Checked = UserOptions.ExpertMemoryMgmt;
			checkMenuItemTCP.Checked = UserOptions.ExpertTCPIP;
			checkMenuItemTerminalServer.Checked = UserOptions.ExpertTerminalServer;
			checkMenuItemFileSystem.Checked = UserOptions.ExpertFileSystem;
			checkToolExpandColumns.Checked = UserOptions.DisplayColumnsFullWidth;
			checkToolSplitter.Checked = UserOptions.FixedColumnSplitter;
			checkMenuItemShowHexValues.Checked = UserOptions.ShowHexValues;
		}

		/// <summary>
		/// Update the title of the main form to the current saved/remembered 
		/// file name
		/// </summary>
		private void UpdateApplicationTitle()
		{
			// Depends on _applicationTitle being set in MainForm_Load. If it is called before
			// that, the null title concatenates as an empty string and the text starts with " - ".
			this.Text = _applicationTitle + " - " + FileHandler.CurrentFileName;
		}

		/// <summary>
		/// Appends a folder tagged CustomFolder, shown with image index 3, under the root Nodes[0],
		/// and returns its index among the root's children. Right after InitializeTree the root
		/// holds the three fixed folders, so the first custom folder returns 3 and the next returns
		/// 4.
		/// </summary>
		private int CreateCustomFolder (string folderName)
		{
			TreeNode tn = new TreeNode (folderName, 3, 3);
			tn.Tag = NavFolders.CustomFolder;
			NavigationTree.Nodes[0].Nodes.Add(tn);			
			// Expands the root so the new folder is visible at once.
			NavigationTree.Nodes[0].Expand ();
			return NavigationTree.Nodes[0].Nodes.Count  - 1;
		}

		/// <summary>
		/// Walks from the selected node up through its parents and detaches the first node whose
		/// Tag is a ComputerScan, returning that scan. The loop runs Level + 1 times, exactly
		/// enough to reach the root. For example, with a node at level 3 whose parent holds a scan,
		/// it checks the node, then the parent, removes the parent and returns its scan. Returns
		/// null when nothing on the path holds a scan. A node must be selected, because
		/// SelectedNode is dereferenced.
		/// </summary>
		private ComputerScan RemoveCurrentNode()
		{
			TreeNode tn = NavigationTree.SelectedNode;
			ComputerScan cs;

			for (int i = 0; i <= NavigationTree.SelectedNode.Level; i++)
			{
				if (tn.Tag is ComputerScan)
				{
					cs = tn.Tag as ComputerScan;
					tn.Remove();
					return cs;
				}				
				// Moving to the parent before the next pass; at the root, Level + 1 passes have
				// already run, so the loop ends before Parent would be null.
				tn = tn.Parent;
			}			

			return null;
		}

		/// <summary>
		/// This enables a user to clear the entire tree quickly
		/// </summary>
		private void RemoveNodesFromTree() 
		{
			// Clearing drops every tree node, scans included; InitializeTree then recreates the
			// root and the three fixed folders, disables the same menu items again and reapplies
			// the icon size.
			NavigationTree.Nodes.Clear ();
			InitializeTree();
		}
	}
}
