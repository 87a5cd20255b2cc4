/*
 * Stacks visible items from the origin with no margin or spacing, placing each item's sub-items
 * beneath it. Stretching items get the larger of container width and widest ideal width, so they
 * share one row width.
 */
namespace Xceed.SmartUI.Controls.CheckedListBox {
  
  using System.Drawing;
  using System;

  public class CheckedListBoxLayout : SmartLayout {
    protected override void Layout() {
      Point itemLocation = Point.Empty;

      foreach( SmartItem item in VisibleSmartItems ) {
        Size idealSize = item.IdealSize;

        if( item.FitWidthToLayout ) {
          Size containerSize = ContainerSize;
          idealSize.Width = Math.Max( containerSize.Width, MaxIdealSize.Width );
        }

        SetSmartItemBounds( item, new Rectangle( itemLocation, idealSize ) );
        itemLocation.Y += idealSize.Height;
        itemLocation.Y += LayoutVerticalSubItems( item, itemLocation.Y, 0, 0 );
      }
    }
  }
}
