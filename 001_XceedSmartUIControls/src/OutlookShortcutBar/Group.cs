/*
 * A header for a group of shortcuts that stretches to the layout's width and paints as a raised
 * button with centred text, 4 pixels taller than its text. Clicking it sets m_open on itself and
 * clears it on every other Group in the same collection, so only the clicked group is left open,
 * and then it asks that collection to lay out again.
 */
using System.ComponentModel;
using System.Drawing;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.OutlookShortcutBar
{
  /// <summary>
  /// A group of a SmartOutlookShortcutBar: a header button whose sub-items are its shortcuts.
  /// Clicking the header opens the group and closes the others.
  /// </summary>
  [Description( "Represents a SmartItem designed to be used as a group of shortcuts for the SmartOutlookShortcutBar SmartControl." )]
  public class Group : SmartItem
  {
    /// <summary>
    /// True for the group clicked last among its sibling groups.
    /// </summary>
    internal bool m_open;

    public Group()
    {
    }

    public Group( string text )
      : base( text )
    {
    }

    protected override bool DefaultFitWidthToLayout
    {
      get { return true; }
    }

    protected override void OnClick( SmartItemClickEventArgs e )
    {
      foreach( SmartItem item in this.ContainingCollection )
      {
        Group group = item as Group;
        if( group != null )
          group.m_open = ( group == this );
      }
      // The layout is redone only after every flag is set, so it sees a single open group.
      this.ContainingCollection.LayoutChanged();
      base.OnClick( e );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      e.SmartPaint.FillRectangle( SystemColors.Control, e.Bounds );
      e.SmartPaint.DrawBorder( SystemColors.ControlLightLight, SystemColors.ControlDark, e.Bounds );
      e.SmartPaint.DrawString( this.Text, e.Bounds, ContentAlignment.MiddleCenter );
    }

    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      Size size = base.CalculateSize( graphics, font, format );
      size.Height += 4;
      return size;
    }
  }
}
