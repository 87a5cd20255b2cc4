/*
 * Ignores clicks, takes 7 pixels of height and no width of its own, and paints a sunken line.
 */
using System.Drawing;

namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// An etched line between groups of menu items.
  /// </summary>
  public class SeparatorMenuItem : MenuItem
  {
    protected override void OnClick( SmartItemClickEventArgs e )
    {
    }

    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      return new Size( 0, 7 );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      e.SmartPaint.DrawBorder( SystemColors.ControlDark, SystemColors.ControlLightLight, new Rectangle( 2, 3, e.Bounds.Width - 4, 2 ) );
    }
  }
}
