/*
 * Names the visual styles, a four-sided Margins value and the borders drawn around a control's
 * items area; each Borders kind pairs a pixel width with a 3D drawing call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI.UIStyle
{
  /// <summary>
  /// Visual styles. A control draws in the first style of this order that it supports.
  /// </summary>
  public enum UIStyle
  {
    Office2003New,
    Xceed,
    SmartUI,
    WindowsXP,
    WindowsVista,
    OutlookDotNet,
    ExplorerDotNet,
    Classic
  }

  public class Margins
  {
    /// <summary>
    /// Arguments go left, right, top, bottom, unlike Rectangle's left, top, right, bottom order; a
    /// swap passes unnoticed when all four are equal, as in Margins(2, 2, 2, 2).
    /// </summary>
    public Margins( int left, int right, int top, int bottom )
    {
      this.Left = left;
      this.Right = right;
      this.Top = top;
      this.Bottom = bottom;
    }

    public int Left { get; private set; }
    public int Right { get; private set; }
    public int Top { get; private set; }
    public int Bottom { get; private set; }
  }

  /// <summary>
  /// The border drawn around a control's items area.
  /// </summary>
  public abstract class Borders
  {
    internal abstract int Width { get; }
    internal abstract void Draw( Graphics graphics, Rectangle bounds );
  }

  public class SunkenBorders : Borders
  {
    /// <summary>
    /// Two pixels: the Sunken style paints an outer and an inner edge.
    /// </summary>
    internal override int Width { get { return 2; } }

    internal override void Draw( Graphics graphics, Rectangle bounds )
    {
      ControlPaint.DrawBorder3D( graphics, bounds, Border3DStyle.Sunken );
    }
  }

  public class SoftSunkenBorders : Borders
  {
    /// <summary>
    /// SunkenOuter paints only the outer edge, one pixel.
    /// </summary>
    internal override int Width { get { return 1; } }

    internal override void Draw( Graphics graphics, Rectangle bounds )
    {
      ControlPaint.DrawBorder3D( graphics, bounds, Border3DStyle.SunkenOuter );
    }
  }
}
