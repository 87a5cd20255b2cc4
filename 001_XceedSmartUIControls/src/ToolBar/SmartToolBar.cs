using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>
  /// A tool bar docked at the top, with its tools in a row.
  /// </summary>
  public class SmartToolBar : SmartControl
  {
    public SmartToolBar()
    {
      this.Dock = DockStyle.Top;
    }

    public SmartToolBar( IContainer components )
      : base( components )
    {
      this.Dock = DockStyle.Top;
    }

    protected override SmartLayout CreateDefaultLayout()
    {
      return new RowLayout();
    }

    protected override bool DefaultGainFocusOnMouseDown
    {
      get { return false; }
    }

    protected override Size DefaultSize
    {
      get { return new Size( 200, 26 ); }
    }
  }
}
