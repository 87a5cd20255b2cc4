using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI.Controls.ToolBar;

namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// A menu bar docked at the top, with its main menu items in a row. A press on one opens its
  /// menu below it, or closes it when open; while a menu is open, moving onto another main item
  /// opens that one's.
  /// </summary>
  public class SmartMenuBar : SmartControl
  {
    public SmartMenuBar()
    {
      this.Dock = DockStyle.Top;
    }

    public SmartMenuBar( IContainer components )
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
      get { return new Size( 200, 24 ); }
    }

    // The sub-items show in the menus, so the bar holds only its main items.
    internal override List<SmartItem> AllItems()
    {
      List<SmartItem> list = new List<SmartItem>();
      foreach( SmartItem item in this.Items )
        list.Add( item );
      return list;
    }

    protected override void OnMouseDown( MouseEventArgs e )
    {
      SmartItem item = this.GetItemAt( e.Location );
      bool open = ( item != null ) && MenuPopup.IsOpen( item );
      MenuPopup.Close( 0 );
      base.OnMouseDown( e );
      if( !open && MenuPopup.HasMenu( item ) )
        MenuPopup.Open( item );
    }

    protected override void OnMouseMove( MouseEventArgs e )
    {
      base.OnMouseMove( e );
      SmartItem item = this.GetItemAt( e.Location );
      if( MenuPopup.IsOpenFrom( this ) && MenuPopup.HasMenu( item ) && !MenuPopup.IsOpen( item ) )
        MenuPopup.Open( item );
    }
  }
}
