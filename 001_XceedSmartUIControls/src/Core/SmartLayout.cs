using System;
using System.Collections;
using System.Drawing;

namespace Xceed.SmartUI
{
  /// <summary>
  /// Places a SmartControl's items: Layout() sets each laid-out item's bounds in the items area.
  /// </summary>
  public abstract class SmartLayout
  {
    private SmartControl m_control;
    private Size m_drawingSize;

    protected SmartLayout()
    {
    }

    protected abstract void Layout();

    // Runs Layout() for a control; returns the size set by SetSizeForDrawingSmartItems, or empty.
    internal Size PerformLayout( SmartControl control )
    {
      m_control = control;
      m_drawingSize = Size.Empty;
      this.Layout();
      return m_drawingSize;
    }

    protected SmartControl SmartControl
    {
      get { return m_control; }
    }

    /// <summary>
    /// The visible top-level items, in order.
    /// </summary>
    protected IEnumerable VisibleSmartItems
    {
      get
      {
        ArrayList items = new ArrayList();
        foreach( SmartItem item in m_control.Items )
          if( item.IsVisible )
            items.Add( item );
        return items;
      }
    }

    protected Size ContainerSize
    {
      get { return m_control.ItemsArea.Size; }
    }

    protected Size MaxIdealSize
    {
      get
      {
        Size max = Size.Empty;
        foreach( SmartItem item in this.VisibleSmartItems )
        {
          Size size = item.IdealSize;
          max = new Size( Math.Max( max.Width, size.Width ), Math.Max( max.Height, size.Height ) );
        }
        return max;
      }
    }

    protected void SetSmartItemBounds( SmartItem item, Rectangle bounds )
    {
      item.Bounds = bounds;
    }

    /// <summary>
    /// The scrollable size of the laid-out items; without it, the extent of their bounds.
    /// </summary>
    protected void SetSizeForDrawingSmartItems( Size size )
    {
      m_drawingSize = size;
    }

    /// <summary>
    /// Stacks the item's visible sub-items (and theirs) from top, from left to the container width
    /// less rightMargin for those that fit the layout width; returns the height used.
    /// </summary>
    protected int LayoutVerticalSubItems( SmartItem item, int top, int left, int rightMargin )
    {
      int y = top;
      foreach( SmartItem subItem in item.Items )
      {
        if( !subItem.IsVisible )
          continue;

        Size size = subItem.IdealSize;
        if( subItem.FitWidthToLayout )
          size.Width = this.ContainerSize.Width - left - rightMargin;
        this.SetSmartItemBounds( subItem, new Rectangle( left, y, size.Width, size.Height ) );
        y += size.Height;
        y += this.LayoutVerticalSubItems( subItem, y, left, rightMargin );
      }
      return y - top;
    }
  }
}
