/*
 * Ignores clicks, takes 8 pixels of width and no height of its own, and paints a sunken vertical
 * line.
 */
using System.Drawing;

namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>
  /// An etched vertical line between groups of tools.
  /// </summary>
  public class SeparatorTool : Tool
  {
    protected override void OnClick( SmartItemClickEventArgs e )
    {
    }

    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      return new Size( 8, 0 );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      e.SmartPaint.DrawBorder( SystemColors.ControlDark, SystemColors.ControlLightLight, new Rectangle( 3, 2, 2, e.Bounds.Height - 4 ) );
    }
  }
}
