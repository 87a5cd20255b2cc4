using System.Collections.Generic;
using System.Drawing;

namespace Xceed.SmartUI.Controls.OutlookShortcutBar
{
  /// <summary>
  /// Stacks the group headers: those up to the open group at the top, the rest at the bottom, and
  /// the open group's shortcuts between them. The open group is the last one clicked, or the first.
  /// </summary>
  public class OutlookShortcutBarLayout : SmartLayout
  {
    protected override void Layout()
    {
      List<SmartItem> groups = new List<SmartItem>();
      foreach( SmartItem item in VisibleSmartItems )
        groups.Add( item );

      int open = groups.FindIndex( item => item is Group && ( (Group)item ).m_open );
      if( open < 0 )
        open = 0;

      int width = ContainerSize.Width;
      int top = 0;
      for( int i = 0; i <= open && i < groups.Count; i++ )
      {
        int height = groups[ i ].IdealSize.Height;
        SetSmartItemBounds( groups[ i ], new Rectangle( 0, top, width, height ) );
        top += height;
      }

      int bottom = ContainerSize.Height;
      for( int i = groups.Count - 1; i > open; i-- )
      {
        int height = groups[ i ].IdealSize.Height;
        bottom -= height;
        SetSmartItemBounds( groups[ i ], new Rectangle( 0, bottom, width, height ) );
      }

      if( groups.Count > 0 )
        LayoutVerticalSubItems( groups[ open ], top, 0, 0 );

      // The bar fills its area; shortcuts that do not fit are hidden under the lower headers.
      SetSizeForDrawingSmartItems( ContainerSize );
    }
  }
}
