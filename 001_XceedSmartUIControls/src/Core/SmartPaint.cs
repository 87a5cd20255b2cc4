using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  public enum ThemeColor
  {
    ContentAreaBackColor,
    PanelSeparatorColor
  }

  public enum ThemePart
  {
    StatusBarPanelPart,
    StatusBarPanelGripPart,
    StatusBarPanelGripShadingPart
  }

  public class SmartItemPaintEventArgs : EventArgs
  {
    public SmartItemPaintEventArgs( Rectangle bounds, SmartPaint smartPaint )
    {
      this.Bounds = bounds;
      this.SmartPaint = smartPaint;
    }

    /// <summary>
    /// The item's rectangle; it starts at 0, 0.
    /// </summary>
    public Rectangle Bounds { get; private set; }

    public SmartPaint SmartPaint { get; private set; }
  }

  /// <summary>
  /// Draws one item on its control's graphics, in the item's style, fore color and font.
  /// </summary>
  public class SmartPaint : IDisposable
  {
    private Graphics m_graphics;
    private SmartItem m_item;
    private SmartControl m_control;

    internal SmartPaint( Graphics graphics, SmartItem item )
    {
      m_graphics = graphics;
      m_item = item;
      m_control = item.ParentSmartControl;
      this.ForeColor = item.IsEnabled ? item.ForeColor : SystemColors.GrayText;
      this.StringFormat = CreateStringFormat();
    }

    internal static StringFormat CreateStringFormat()
    {
      return new StringFormat( StringFormatFlags.NoWrap );
    }

    public UIStyle.UIStyle UIStyle
    {
      get { return m_control.UIStyle; }
    }

    public Color ForeColor { get; set; }

    public StringFormat StringFormat { get; private set; }

    public bool ShowFocusCues
    {
      get { return m_control.Focused && m_control.FocusCuesShown; }
    }

    public void Dispose()
    {
      this.StringFormat.Dispose();
    }

    /// <summary>
    /// Outlines the rectangle inside its bounds.
    /// </summary>
    public void DrawRectangle( Color color, Rectangle rect )
    {
      using( Pen pen = new Pen( color ) )
        m_graphics.DrawRectangle( pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1 );
    }

    public void FillRectangle( Color color, Rectangle rect )
    {
      using( SolidBrush brush = new SolidBrush( color ) )
        m_graphics.FillRectangle( brush, rect );
    }

    /// <summary>
    /// A dotted outline in color over a solid one in backColor.
    /// </summary>
    public void DrawDottedRectangle( Color color, Color backColor, Rectangle rect )
    {
      this.DrawRectangle( backColor, rect );
      using( Pen pen = new Pen( color ) )
      {
        pen.DashStyle = DashStyle.Dot;
        m_graphics.DrawRectangle( pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1 );
      }
    }

    public Color GetInvertedColor( Color color )
    {
      return Color.FromArgb( color.A, 255 - color.R, 255 - color.G, 255 - color.B );
    }

    /// <summary>
    /// A copy of the bitmap with every opaque pixel in color.
    /// </summary>
    public Bitmap CreateBitmapMask( Color color, Bitmap bitmap )
    {
      Bitmap mask = new Bitmap( bitmap.Width, bitmap.Height );
      for( int x = 0; x < bitmap.Width; x++ )
        for( int y = 0; y < bitmap.Height; y++ )
          if( bitmap.GetPixel( x, y ).A > 127 )
            mask.SetPixel( x, y, color );
      return mask;
    }

    public void DrawBitmap( Bitmap bitmap, int x, int y )
    {
      m_graphics.DrawImageUnscaled( bitmap, x, y );
    }

    /// <summary>
    /// A 13-pixel check box centred vertically in rect.
    /// </summary>
    public void DrawCheckBox( Rectangle rect, CheckState state )
    {
      ButtonState buttonState = ( state == CheckState.Unchecked ) ? ButtonState.Normal : ButtonState.Checked;
      if( !m_item.IsEnabled )
        buttonState |= ButtonState.Inactive;
      ControlPaint.DrawCheckBox( m_graphics, rect.X, rect.Y + ( rect.Height - 13 ) / 2, 13, 13, buttonState );
    }

    /// <summary>
    /// Draws the item's image, from its control's ItemsImageList, aligned in rect.
    /// </summary>
    public void DrawImage( Rectangle rect, ContentAlignment alignment )
    {
      Image image = m_item.Image;
      if( image == null )
        return;

      Rectangle imageRect = Align( image.Size, rect, alignment );
      if( m_item.IsEnabled )
        m_graphics.DrawImage( image, imageRect );
      else
        ControlPaint.DrawImageDisabled( m_graphics, image, imageRect.X, imageRect.Y, Color.Transparent );
    }

    private static Rectangle Align( Size size, Rectangle rect, ContentAlignment alignment )
    {
      int x = rect.X, y = rect.Y;
      int align = (int)alignment;
      // ContentAlignment: bits 0-3 top row, 4-7 middle, 8-11 bottom; left, center, right in each.
      if( ( align & 0x222 ) != 0 ) x += ( rect.Width - size.Width ) / 2;
      if( ( align & 0x444 ) != 0 ) x += rect.Width - size.Width;
      if( ( align & 0x070 ) != 0 ) y += ( rect.Height - size.Height ) / 2;
      if( ( align & 0x700 ) != 0 ) y += rect.Height - size.Height;
      return new Rectangle( new Point( x, y ), size );
    }

    /// <summary>
    /// Draws text in ForeColor with StringFormat, aligned in rect.
    /// </summary>
    public void DrawString( string text, Rectangle rect, ContentAlignment alignment )
    {
      int align = (int)alignment;
      this.StringFormat.Alignment = ( ( align & 0x222 ) != 0 ) ? StringAlignment.Center
        : ( ( align & 0x444 ) != 0 ) ? StringAlignment.Far : StringAlignment.Near;
      this.StringFormat.LineAlignment = ( ( align & 0x070 ) != 0 ) ? StringAlignment.Center
        : ( ( align & 0x700 ) != 0 ) ? StringAlignment.Far : StringAlignment.Near;
      using( SolidBrush brush = new SolidBrush( this.ForeColor ) )
        m_graphics.DrawString( text, m_control.Font, brush, rect, this.StringFormat );
    }

    /// <summary>
    /// Draws a part of a status bar without visual styles: a panel frame, a grip, or no shading.
    /// </summary>
    public void DrawThemePart( ThemePart part, Rectangle rect )
    {
      if( part == ThemePart.StatusBarPanelPart )
        this.DrawBorder( SystemColors.ControlDark, SystemColors.ControlLightLight, rect );
      else if( part == ThemePart.StatusBarPanelGripPart )
        this.DrawSizeGrip( new Rectangle( rect.Right - 12, rect.Y, 12, rect.Height ), m_control.BackColor );
    }

    /// <summary>
    /// A sunken frame: dark at the top and left, light at the bottom and right.
    /// </summary>
    public void DrawBorder( Color darkColor, Color lightColor, Rectangle rect )
    {
      ControlPaint.DrawBorder( m_graphics, rect, darkColor, 1, ButtonBorderStyle.Solid, darkColor, 1, ButtonBorderStyle.Solid,
        lightColor, 1, ButtonBorderStyle.Solid, lightColor, 1, ButtonBorderStyle.Solid );
    }

    /// <summary>
    /// The size grip in the bottom-right corner of rect.
    /// </summary>
    public void DrawSizeGrip( Rectangle rect, Color backColor )
    {
      int size = Math.Min( rect.Width, rect.Height );
      ControlPaint.DrawSizeGrip( m_graphics, backColor, rect.Right - size, rect.Bottom - size, size, size );
    }

    public static Color GetColorFromTheme( ThemeColor color, Control control )
    {
      return ( color == ThemeColor.ContentAreaBackColor ) ? SystemColors.Window : SystemColors.ControlDark;
    }

    public static SizeF MeasureString( Graphics graphics, string text, Font font, StringFormat format )
    {
      return graphics.MeasureString( text, font, PointF.Empty, format );
    }
  }
}
