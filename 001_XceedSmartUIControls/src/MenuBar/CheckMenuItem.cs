using System.Drawing;

namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// A menu item with a check mark that a click turns on or off before Click is raised.
  /// </summary>
  public class CheckMenuItem : MenuItem
  {
    private bool m_checked;

    public CheckMenuItem()
    {
    }

    public CheckMenuItem( string text )
      : base( text )
    {
    }

    /// <summary>
    /// Setting it raises no Click.
    /// </summary>
    public bool Checked
    {
      get { return m_checked; }
      set
      {
        m_checked = value;
        this.Invalidate();
      }
    }

    protected override void OnClick( SmartItemClickEventArgs e )
    {
      this.Checked = !m_checked;
      base.OnClick( e );
    }

    /// <summary>
    /// The check mark, in the text's color, in the image column: 3-pixel columns down, then up.
    /// </summary>
    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      base.PaintForeground( e );
      if( m_checked )
      {
        for( int i = 0; i < 7; i++ )
          e.SmartPaint.FillRectangle( e.SmartPaint.ForeColor, new Rectangle( 9 + i, e.Bounds.Height / 2 - 3 + ( ( i <= 2 ) ? 2 + i : 6 - i ), 1, 3 ) );
      }
    }
  }
}
