/*
 * Stacks visible items vertically inside a margin with group spacing between them, then reports
 * the total drawing size. Margin and spacing come from the SmartExplorerTaskPane when the control
 * is one, else from ExplorerTaskPaneConstants.
 */
namespace Xceed.SmartUI.Controls.ExplorerTaskPane {
  using System.Drawing;
  using System.Windows.Forms;
  using Xceed.SmartUI.Collections;


  public class ExplorerTaskPaneLayout : SmartLayout {
    protected override void Layout() {
      int marginWidth = ExplorerTaskPaneConstants.LeftMargin;
      int groupSpacing = ExplorerTaskPaneConstants.GroupSpacing;

      SmartExplorerTaskPane taskpane = SmartControl as SmartExplorerTaskPane;
      if ( taskpane != null ) {
        groupSpacing = taskpane.GroupSpacing;
        marginWidth = taskpane.MarginWidth;
      }

      Point itemLocation = new Point( marginWidth, marginWidth );
      int itemMaxWidth;
      foreach ( SmartItem item in VisibleSmartItems ) {
        Size idealSize = item.IdealSize;
        itemMaxWidth = ContainerSize.Width - itemLocation.X - marginWidth;
        // Stretching items, or any wider than the space between margins, are clamped to the
        // container width minus both margins.
        if ( ( item.FitWidthToLayout ) || ( idealSize.Width > itemMaxWidth ) ) {
          idealSize.Width = itemMaxWidth;
        }

        SetSmartItemBounds( item, new Rectangle( itemLocation, idealSize ) );
        itemLocation.Y += idealSize.Height;

        itemLocation.Y += LayoutVerticalSubItems( item, itemLocation.Y, itemLocation.X, marginWidth );

        itemLocation.Y += groupSpacing;
      }

      // The trailing spacing becomes a bottom margin: with margin 12, spacing 15 and two 50-pixel
      // items, Y ends at 142 and the height is 139.
      SetSizeForDrawingSmartItems( new Size( ContainerSize.Width, 
        itemLocation.Y + marginWidth - groupSpacing) );
    }
  }
}
