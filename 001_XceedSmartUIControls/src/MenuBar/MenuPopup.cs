using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI.UIStyle;

namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// The menu of a main or popup menu item: a borderless window below or beside the item with
  /// the item's sub-items in a column. The open menus form one chain; a press outside them and
  /// the menu bars, or Escape, closes it.
  /// </summary>
  internal class MenuPopup : SmartControl, IMessageFilter
  {
    private static List<MenuPopup> s_open = new List<MenuPopup>();
    private SmartItem m_owner;
    private Form m_form = new MenuForm();

    private MenuPopup( SmartItem owner )
    {
      m_owner = owner;
      this.Dock = DockStyle.Fill;
      this.Items.InnerMargins = new Margins( 2, 2, 2, 2 );
      m_form.FormBorderStyle = FormBorderStyle.None;
      m_form.ShowInTaskbar = false;
      m_form.StartPosition = FormStartPosition.Manual;
      m_form.Controls.Add( this );
    }

    internal static bool HasMenu( SmartItem item )
    {
      return ( item != null ) && item.IsEnabled && ( item.Items.Count > 0 );
    }

    internal static bool IsOpen( SmartItem owner )
    {
      return s_open.Exists( popup => popup.m_owner == owner );
    }

    internal static bool IsOpenFrom( SmartControl bar )
    {
      return ( s_open.Count > 0 ) && ( s_open[ 0 ].m_owner.ParentSmartControl == bar );
    }

    /// <summary>
    /// Opens the item's menu, below a main menu item or beside an item of an open menu, after
    /// closing the menus at its depth and deeper.
    /// </summary>
    internal static void Open( SmartItem owner )
    {
      int level = s_open.FindIndex( popup => popup.m_owner == owner.ParentItem ) + 1;
      Close( level );
      SmartControl host = ( level == 0 ) ? owner.ParentSmartControl : s_open[ level - 1 ];
      Rectangle bounds = host.RectangleToScreen( host.GetItemClientBounds( owner ) );
      MenuPopup menu = new MenuPopup( owner );
      Size size = new Size( 4, 4 );
      foreach( SmartItem item in menu.AllItems() )
      {
        Size ideal = item.IsVisible ? item.IdealSize : Size.Empty;
        size = new Size( Math.Max( size.Width, ideal.Width + 4 ), size.Height + ideal.Height );
      }
      menu.m_form.Bounds = new Rectangle( ( level == 0 ) ? new Point( bounds.Left, bounds.Bottom ) : new Point( bounds.Right, bounds.Top ), size );
      menu.m_form.Owner = host.FindForm();
      if( level == 0 )
        Application.AddMessageFilter( menu );
      s_open.Add( menu );
      menu.m_form.Show();
      owner.Invalidate();
    }

    /// <summary>
    /// Closes the open menus from this depth on (0: all); each window goes once the current
    /// message is handled.
    /// </summary>
    internal static void Close( int level )
    {
      while( s_open.Count > level )
      {
        MenuPopup menu = s_open[ s_open.Count - 1 ];
        s_open.Remove( menu );
        Application.RemoveMessageFilter( menu );
        menu.OnMouseLeave( EventArgs.Empty );
        menu.m_owner.Invalidate();
        menu.m_form.Hide();
        menu.m_form.BeginInvoke( new MethodInvoker( menu.m_form.Dispose ) );
      }
    }

    public bool PreFilterMessage( ref Message m )
    {
      // WM_KEYDOWN; WM_LBUTTONDOWN, WM_RBUTTONDOWN, WM_NCLBUTTONDOWN.
      bool escape = ( m.Msg == 0x100 ) && ( (Keys)m.WParam.ToInt32() == Keys.Escape );
      Control target = Control.FromChildHandle( m.HWnd );
      if( escape || ( ( m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0xA1 ) && !( target is MenuPopup || target is SmartMenuBar ) ) )
        Close( 0 );
      return escape;
    }

    // The owner's sub-items, not the sub-items of those, which open in menus of their own.
    internal override List<SmartItem> AllItems()
    {
      List<SmartItem> list = new List<SmartItem>();
      if( m_owner != null )
      {
        foreach( SmartItem item in m_owner.Items )
          list.Add( item );
      }
      return list;
    }

    protected override SmartLayout CreateDefaultLayout()
    {
      return new ColumnLayout();
    }

    protected override bool DefaultGainFocusOnMouseDown
    {
      get { return false; }
    }

    /// <summary>
    /// Moving onto an item closes the deeper menus and opens its own, if it has one; a closed
    /// menu ignores the mouse.
    /// </summary>
    protected override void OnMouseMove( MouseEventArgs e )
    {
      if( !s_open.Contains( this ) )
        return;
      base.OnMouseMove( e );
      this.Invalidate();
      SmartItem item = this.GetItemAt( e.Location );
      if( item != null && !IsOpen( item ) )
      {
        Close( s_open.IndexOf( this ) + 1 );
        if( HasMenu( item ) )
          Open( item );
      }
    }

    protected override void OnMouseLeave( EventArgs e )
    {
      base.OnMouseLeave( e );
      this.Invalidate();
    }

    protected override void OnPaint( PaintEventArgs e )
    {
      base.OnPaint( e );
      e.Graphics.ResetClip();
      ControlPaint.DrawBorder3D( e.Graphics, this.ClientRectangle, Border3DStyle.Raised );
    }

    // A menu closed from outside, with its window, leaves the chain; its items stay the owner's.
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        s_open.Remove( this );
        Application.RemoveMessageFilter( this );
      }
      m_owner = null;
      base.Dispose( disposing );
    }

    // The window of a menu leaves the active window active.
    private class MenuForm : Form
    {
      protected override bool ShowWithoutActivation
      {
        get { return true; }
      }
    }

    private class ColumnLayout : SmartLayout
    {
      protected override void Layout()
      {
        int y = 0;
        foreach( SmartItem item in ( (MenuPopup)SmartControl ).AllItems() )
        {
          if( item.IsVisible )
          {
            int height = item.IdealSize.Height;
            SetSmartItemBounds( item, new Rectangle( 0, y, ContainerSize.Width, height ) );
            y += height;
          }
        }
      }
    }
  }
}
