/*
 * A SmartControl whose default layout is ExplorerTaskPaneLayout; it holds the group spacing and
 * the margin width, both starting from ExplorerTaskPaneConstants, and lays itself out again
 * whenever either one changes.
 */
using System.ComponentModel;

namespace Xceed.SmartUI.Controls.ExplorerTaskPane
{
  /// <summary>
  /// A pane of groups laid out by ExplorerTaskPaneLayout, inside a margin and with spacing between
  /// the groups.
  /// </summary>
  [ToolboxItem( true )]
  [Description( "Represents a SmartControl designed to be used as an explorer task pane." )]
  public class SmartExplorerTaskPane : SmartControl
  {
    private int m_groupSpacing = ExplorerTaskPaneConstants.GroupSpacing;
    private int m_marginWidth = ExplorerTaskPaneConstants.LeftMargin;

    public SmartExplorerTaskPane()
    {
    }

    public SmartExplorerTaskPane( IContainer components )
      : base( components )
    {
    }

    public int GroupSpacing
    {
      get { return m_groupSpacing; }
      set
      {
        m_groupSpacing = value;
        // Storing the field alone would leave the groups where they are until some later layout,
        // so every set is followed by a layout pass.
        this.PerformSmartLayout();
      }
    }

    public int MarginWidth
    {
      get { return m_marginWidth; }
      set
      {
        m_marginWidth = value;
        this.PerformSmartLayout();
      }
    }

    protected override SmartLayout CreateDefaultLayout()
    {
      return new ExplorerTaskPaneLayout();
    }
  }
}
