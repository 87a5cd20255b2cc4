using System;
using System.Drawing;

namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// An item of a menu: its image, its text, and an arrow when it has sub-items; highlighted
  /// under the mouse.
  /// </summary>
  public class MenuItem : SmartItem
  {
    private bool m_hot;

    public MenuItem()
    {
    }

    public MenuItem( string text )
      : base( text )
    {
    }

    internal bool Hot
    {
      get { return m_hot && this.IsEnabled; }
    }

    protected override void OnMouseEnter( EventArgs e ) { m_hot = true; this.Invalidate(); }
    protected override void OnMouseLeave( EventArgs e ) { m_hot = false; this.Invalidate(); }

    /// <summary>
    /// An item with sub-items only opens them; any other closes the menu, then raises Click.
    /// </summary>
    protected override void OnClick( SmartItemClickEventArgs e )
    {
      if( this.Items.Count > 0 )
        return;
      MenuPopup.Close( 0 );
      base.OnClick( e );
    }

    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      Size text = Size.Ceiling( SmartPaint.MeasureString( graphics, this.Text, font, format ) );
      return new Size( text.Width + 48, Math.Max( text.Height, this.ImageSize.Height ) + 6 );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      int width = e.Bounds.Width, height = e.Bounds.Height;
      if( this.Hot )
      {
        e.SmartPaint.FillRectangle( SystemColors.Highlight, e.Bounds );
        e.SmartPaint.ForeColor = SystemColors.HighlightText;
      }
      e.SmartPaint.DrawImage( new Rectangle( 2, 0, 20, height ), ContentAlignment.MiddleCenter );
      e.SmartPaint.DrawString( this.Text, new Rectangle( 26, 0, width - 42, height ), ContentAlignment.MiddleLeft );

      // The arrow: columns of 7, 5, 3 and 1 pixels.
      if( this.Items.Count > 0 )
      {
        for( int i = 0; i < 4; i++ )
          e.SmartPaint.FillRectangle( e.SmartPaint.ForeColor, new Rectangle( width - 12 + i, height / 2 - 3 + i, 1, 7 - 2 * i ) );
      }
    }
  }
}
