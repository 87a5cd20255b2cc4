using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  /// <summary>
  /// A status bar docked at the bottom, with its panels laid left to right; the last panel takes
  /// the rest of the width, so on a sizable form its size grip sits in the corner.
  /// </summary>
  [ToolboxItem( true )]
  [Description( "Represents a SmartControl designed to be used as a status bar." )]
  public class SmartStatusBar : SmartControl
  {
    public SmartStatusBar()
    {
      this.Dock = DockStyle.Bottom;
    }

    public SmartStatusBar( IContainer components )
      : base( components )
    {
      this.Dock = DockStyle.Bottom;
    }

    protected override SmartLayout CreateDefaultLayout()
    {
      return new StatusBarLayout();
    }

    protected override bool DefaultGainFocusOnMouseDown
    {
      get { return false; }
    }

    protected override Size DefaultSize
    {
      get { return new Size( 200, 22 ); }
    }

    private class StatusBarLayout : SmartLayout
    {
      protected override void Layout()
      {
        int x = 0;
        SmartItem last = null;
        foreach( SmartItem item in VisibleSmartItems )
        {
          Size size = item.IdealSize;
          if( item.FitHeightToLayout )
            size.Height = ContainerSize.Height;
          SetSmartItemBounds( item, new Rectangle( new Point( x, 0 ), size ) );
          x += size.Width;
          last = item;
        }

        if( last != null && x < ContainerSize.Width )
          SetSmartItemBounds( last, new Rectangle( last.Bounds.X, 0, ContainerSize.Width - last.Bounds.X, last.Bounds.Height ) );

        // The bar never scrolls: panels past its width are cut off.
        SetSizeForDrawingSmartItems( ContainerSize );
      }
    }
  }
}
