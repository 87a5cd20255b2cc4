using System.Drawing;
using Xceed.SmartUI.Controls.ToolBar;

namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// An item of the menu bar: a press opens its items below it; without items it is clicked as
  /// any item. Disabled, it disables its whole menu.
  /// </summary>
  public class MainMenuItem : MenuItem
  {
    public MainMenuItem()
    {
    }

    public MainMenuItem( string text )
      : base( text )
    {
    }

    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      return Size.Ceiling( SmartPaint.MeasureString( graphics, this.Text, font, format ) ) + new Size( 14, 6 );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      Tool.DrawFrame( e.SmartPaint, e.Bounds, this.Hot, MenuPopup.IsOpen( this ) );
      e.SmartPaint.DrawString( this.Text, e.Bounds, ContentAlignment.MiddleCenter );
    }
  }
}
