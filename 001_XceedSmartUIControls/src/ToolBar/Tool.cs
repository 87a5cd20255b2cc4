/*
 * A tool-bar button that tracks hover and press through the mouse events and repaints after each
 * change. It pads its measured size by 6 by 4, draws a raised frame when hot and a sunken one when
 * down, and shifts its content one pixel right and down while it is down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>
  /// A button of a tool bar: its image, then its text; raised under the mouse, sunken while
  /// pressed.
  /// </summary>
  public class Tool : SmartItem
  {
    private bool m_hot;
    private bool m_pressed;

    public Tool()
    {
    }

    public Tool( string text )
      : base( text )
    {
    }

    internal virtual bool Down
    {
      // Down needs the mouse both over the tool and pressed, so dragging off a pressed tool drops
      // the sunken look, and a disabled tool never shows as down.
      get { return m_hot && m_pressed && this.IsEnabled; }
    }

    protected override void OnMouseEnter( EventArgs e ) { m_hot = true; this.Invalidate(); }
    protected override void OnMouseLeave( EventArgs e ) { m_hot = false; this.Invalidate(); }
    protected override void OnMouseDown( MouseEventArgs e ) { m_pressed = true; this.Invalidate(); }
    protected override void OnMouseUp( MouseEventArgs e ) { m_pressed = false; this.Invalidate(); }

    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      return base.CalculateSize( graphics, font, format ) + new Size( 6, 4 );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      bool down = this.Down;
      DrawFrame( e.SmartPaint, e.Bounds, m_hot && this.IsEnabled, down );
      // The content sits 3 pixels in, or 4 pixels in and 1 pixel down while down; its width loses
      // the 6 pixels that CalculateSize added.
      base.PaintForeground( new SmartItemPaintEventArgs( new Rectangle( down ? 4 : 3, down ? 1 : 0, e.Bounds.Width - 6, e.Bounds.Height ), e.SmartPaint ) );
    }

    /// <summary>
    /// A sunken frame when down, else a raised one when hot.
    /// </summary>
    internal static void DrawFrame( SmartPaint paint, Rectangle rect, bool hot, bool down )
    {
      if( down )
        paint.DrawBorder( SystemColors.ControlDark, SystemColors.ControlLightLight, rect );
      else if( hot )
        paint.DrawBorder( SystemColors.ControlLightLight, SystemColors.ControlDark, rect );
    }
  }
}
