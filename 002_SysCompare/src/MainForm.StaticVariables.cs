/*
 * Holds the state shared by every MainForm instance as static fields, such as grid rows, style
 * sheets, image lists and a password buffer, and defines a tree view that drops one window message
 * before the base handler sees it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TreeNode = System.Windows.Forms.TreeNode;
namespace SysCompare
{
    internal partial class MainForm : Form
    {
        #region [ Variables ]

        #region Static Variables

        private static List<ComputerScan> _listOfNodes = new List<ComputerScan>();
        private static bool _forceComputeDifferences = false;

        private static ToolTip ToolTip = new ToolTip();

        /// <summary>
        /// All three slots start as null until nodes are assigned.
        /// </summary>
        private static TreeNode[] LeafNode = new TreeNode[3];

        private enum NavFolders
        {
            CurrentSystems = 0,
            SavedViews = 1,
            Differences = 2,    
            Home = 3,
            CustomFolder = 4,
            Category = 5
        };

        private static Xceed.Grid.GroupByRow _groupByRow = new Xceed.Grid.GroupByRow();
        private static Xceed.Grid.ColumnManagerRow _columnManagerRow = new Xceed.Grid.ColumnManagerRow();
        private static Xceed.Grid.StyleSheet _noStyle = new Xceed.Grid.StyleSheet();

        private static Xceed.Grid.StyleSheet _defaultStyle = new Xceed.Grid.StyleSheet();
        /// <summary>
        /// This starts as the same object as _defaultStyle, so it depends on _defaultStyle being
        /// declared above it; in the other order it would start as null.
        /// </summary>
        private static Xceed.Grid.StyleSheet _activeStyleSheet = _defaultStyle;
        private static int _quickLaunchStaticWidth = 633; //Used to compare how wide the user has the window if they hit the auto--hide tabs button. The width parameter can flucutate a little and can cause problems comparing.

        private static ImageList imagelistTreeIconsSmall = new ImageList();
        private static ImageList imagelistTreeIconsMedium = new ImageList();

        #endregion

        /// <summary>
        /// A single buffer shared by all instances and subclasses.
        /// </summary>
        protected static System.Security.SecureString _tempCredPwd = new System.Security.SecureString();

        #endregion
    }
}

namespace System.Windows.Forms
{
    public class NoDblClickTreeView : TreeView
    {
        protected override void WndProc(ref Message m)
        {
            // Message 0x203 is answered with a zero result and returned early, so TreeView's
            // default handling never runs for it.
            if (m.Msg == 0x203)
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
