using System.Drawing;

namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>
  /// Places a bar's visible items left to right at their ideal widths and the bar's height.
  /// </summary>
  internal class RowLayout : SmartLayout
  {
    protected override void Layout()
    {
      int x = 0;
      foreach( SmartItem item in VisibleSmartItems )
      {
        int width = item.IdealSize.Width;
        SetSmartItemBounds( item, new Rectangle( x, 0, width, ContainerSize.Height ) );
        x += width;
      }

      // A bar never scrolls.
      SetSizeForDrawingSmartItems( ContainerSize );
    }
  }
}
