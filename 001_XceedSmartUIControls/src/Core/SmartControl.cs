/*
 * Hosts a tree of SmartItems and handles their layout, scrolling, painting and input routing. A
 * subclass supplies a SmartLayout through CreateDefaultLayout. PerformSmartLayout runs on size,
 * font, dock and parent changes and on every item or collection change; it asks the layout for
 * item bounds within an items area, then sizes and shows the two scroll bars. GetItemClientBounds
 * converts the stored bounds to client coordinates, and painting, hit testing, invalidation and
 * accessibility all share it. The mouse goes to the topmost item under it, keys go to the selected
 * item, and selection moves depth first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI.Collections;

namespace Xceed.SmartUI
{
  public enum ScrollBarVisibility
  {
    /// <summary>Shown only while the items do not fit.</summary>
    Auto,
    Visible
  }

  /// <summary>
  /// A control that keeps SmartItems, places them through its SmartLayout, paints them, scrolls
  /// them, keeps the selected one, and routes the mouse to the item under it and keys to the
  /// selected item.
  /// </summary>
  public class SmartControl : Control, ISupportInitialize
  {
    /// <summary>
    /// Null until a subclass's CreateDefaultLayout returns a layout; while null, no layout runs.
    /// </summary>
    private SmartLayout m_layout;
    private SmartItem m_selectedItem;
    /// <summary>
    /// The item under the mouse, tracked so each item gets exactly one enter and one leave.
    /// </summary>
    private SmartItem m_hotItem;
    /// <summary>
    /// The item a button was pressed on; it is cleared on mouse up.
    /// </summary>
    private SmartItem m_pressedItem;
    private ImageList m_itemsImageList;
    private Color m_backColor = Color.Empty;
    /// <summary>
    /// True between BeginInit and EndInit, holding back layouts.
    /// </summary>
    private bool m_initializing;
    /// <summary>
    /// The client rectangle where items are shown: inside borders and inner margins, and beside any
    /// visible scroll bars. Painting is clipped to it.
    /// </summary>
    private Rectangle m_itemsArea;
    private HScrollBar m_hScrollBar = new HScrollBar();
    private VScrollBar m_vScrollBar = new VScrollBar();

    public SmartControl()
    {
      this.SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
        | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true );
      this.Items = new SmartItemCollection( this, null );
      // CreateDefaultLayout is virtual and is called here, so an override runs before the derived
      // class's constructor body and cannot rely on fields that body sets.
      m_layout = this.CreateDefaultLayout();
      m_hScrollBar.Visible = m_vScrollBar.Visible = false;
      // Scrolling changes only the offset, not item bounds, so a repaint is enough.
      m_hScrollBar.ValueChanged += delegate { this.Invalidate(); };
      m_vScrollBar.ValueChanged += delegate { this.Invalidate(); };
      this.Controls.Add( m_hScrollBar );
      this.Controls.Add( m_vScrollBar );
    }

    protected SmartControl( Type callerType )
      : this()
    {
    }

    public SmartControl( IContainer components )
      : this()
    {
      components.Add( this );
    }

    public SmartItemCollection Items { get; private set; }

    public ImageList ItemsImageList
    {
      get { return m_itemsImageList; }
      set
      {
        m_itemsImageList = value;
        this.PerformSmartLayout();
      }
    }

    public SmartItem SelectedItem
    {
      get { return m_selectedItem; }
      set
      {
        // Setting the same item again does nothing, so there is no repaint or scroll.
        if( m_selectedItem == value )
          return;

        if( m_selectedItem != null )
          m_selectedItem.Invalidate();
        m_selectedItem = value;
        if( value != null )
        {
          // The new item is scrolled into view before it is repainted. The old item was repainted
          // above to drop its selected look.
          this.ScrollIntoView( value );
          value.Invalidate();
        }
      }
    }

    /// <summary>
    /// The first style, in the enum's order, that the control supports.
    /// </summary>
    public UIStyle.UIStyle UIStyle
    {
      get
      {
        // With the base IsUIStyleSupported this returns the first enum value; Office2003New is
        // returned only if a subclass refuses every style.
        foreach( UIStyle.UIStyle style in Enum.GetValues( typeof( UIStyle.UIStyle ) ) )
          if( this.IsUIStyleSupported( style ) )
            return style;
        return Xceed.SmartUI.UIStyle.UIStyle.Office2003New;
      }
    }

    protected virtual bool IsUIStyleSupported( UIStyle.UIStyle style )
    {
      return true;
    }

    protected virtual SmartLayout CreateDefaultLayout()
    {
      return null;
    }

    /// <summary>
    /// Design time only: the item types the designer offers first, and those it refuses.
    /// </summary>
    protected virtual Type[] PreferredSmartItemTypes
    {
      get { return null; }
    }

    protected virtual Type[] ExcludedSmartItemTypes
    {
      get { return null; }
    }

    protected new virtual Color DefaultBackColor
    {
      get { return SystemColors.Control; }
    }

    /// <summary>
    /// DefaultBackColor until a color is set.
    /// </summary>
    public override Color BackColor
    {
      // Setting Color.Empty brings back DefaultBackColor.
      get { return m_backColor.IsEmpty ? this.DefaultBackColor : m_backColor; }
      set
      {
        m_backColor = value;
        base.BackColor = value;
      }
    }

    protected virtual bool DefaultGainFocusOnMouseDown
    {
      get { return true; }
    }

    internal bool FocusCuesShown
    {
      get { return this.ShowFocusCues; }
    }

    protected override AccessibleObject CreateAccessibilityInstance()
    {
      return new SmartControlAccessibleObject( this );
    }

    public void BeginInit()
    {
      m_initializing = true;
    }

    public void EndInit()
    {
      m_initializing = false;
      // One layout covers all changes made during initialization.
      this.PerformSmartLayout();
    }

    // Every item, depth first: an item, then its sub-items, then the next item.
    internal virtual List<SmartItem> AllItems()
    {
      List<SmartItem> list = new List<SmartItem>();
      AddItems( list, this.Items );
      return list;
    }

    private static void AddItems( List<SmartItem> list, SmartItemCollection items )
    {
      foreach( SmartItem item in items )
      {
        list.Add( item );
        AddItems( list, item.Items );
      }
    }

    /// <summary>
    /// The item after the given one, depth first over every item, hidden ones too; null past the
    /// end.
    /// </summary>
    public SmartItem GetNextItem( SmartItem item )
    {
      // Example: for item A with sub-item A1, then item B, the list is A, A1, B, so the item after
      // A1 is B. Null or an item not in the list has index -1, so the result is the first item.
      List<SmartItem> list = this.AllItems();
      int index = list.IndexOf( item ) + 1;
      return ( index < list.Count ) ? list[ index ] : null;
    }

    public SmartItem GetPreviousItem( SmartItem item )
    {
      List<SmartItem> list = this.AllItems();
      // For null or an unknown item the index is -2, so the result is null.
      int index = list.IndexOf( item ) - 1;
      return ( index >= 0 ) ? list[ index ] : null;
    }

    public void SelectNextItem()
    {
      this.SelectFrom( true );
    }

    public void SelectPreviousItem()
    {
      this.SelectFrom( false );
    }

    // Selects the nearest item in the direction that can be selected; none keeps the selection.
    private void SelectFrom( bool next )
    {
      // With nothing selected, SelectNextItem picks the first selectable item and
      // SelectPreviousItem does nothing.
      SmartItem item = m_selectedItem;
      do
        item = next ? this.GetNextItem( item ) : this.GetPreviousItem( item );
      while( item != null && !item.CanBeSelected );

      if( item != null )
        this.SelectedItem = item;
    }

    // The items' ideal sizes while a layout runs.
    internal Dictionary<SmartItem, Size> IdealSizes { get; private set; }

    internal Rectangle ItemsArea
    {
      get { return m_itemsArea; }
    }

    private Point ScrollOffset
    {
      // A hidden scroll bar adds no offset, even if it still holds a value.
      get { return new Point( m_hScrollBar.Visible ? m_hScrollBar.Value : 0, m_vScrollBar.Visible ? m_vScrollBar.Value : 0 ); }
    }

    // Client rectangle of an item.
    internal Rectangle GetItemClientBounds( SmartItem item )
    {
      Rectangle bounds = item.Bounds;
      // Example: with the items area at (3, 3), an item at (0, 40) and the content scrolled down
      // 30, the client rectangle starts at (3, 13).
      bounds.Offset( m_itemsArea.X - this.ScrollOffset.X, m_itemsArea.Y - this.ScrollOffset.Y );
      return bounds;
    }

    internal void InvalidateItem( SmartItem item )
    {
      // Clipped to the items area, so borders, margins and scroll bars are not repainted.
      this.Invalidate( Rectangle.Intersect( this.GetItemClientBounds( item ), m_itemsArea ) );
    }

    /// <summary>
    /// The topmost laid-out visible item at a client point, or null.
    /// </summary>
    internal SmartItem GetItemAt( Point point )
    {
      if( !m_itemsArea.Contains( point ) )
        return null;

      List<SmartItem> list = this.AllItems();
      // Walked backwards so a sub-item wins over its parent, since it comes after the parent and
      // is painted over it. Items the layout left out have empty bounds and never contain the
      // point.
      for( int i = list.Count - 1; i >= 0; i-- )
      {
        if( list[ i ].IsVisible && this.GetItemClientBounds( list[ i ] ).Contains( point ) )
          return list[ i ];
      }
      return null;
    }

    private void ScrollIntoView( SmartItem item )
    {
      // Only vertical scrolling is adjusted, and an item the layout left out is not scrolled to.
      if( !m_vScrollBar.Visible || item.Bounds.IsEmpty )
        return;

      int value = m_vScrollBar.Value;
      if( item.Bounds.Top < value )
        value = item.Bounds.Top;
      else if( item.Bounds.Bottom > value + m_itemsArea.Height )
        value = item.Bounds.Bottom - m_itemsArea.Height;
      // Example: view height 100, value 0 and an item spanning 250 to 280 give 180, the least
      // scroll that shows its bottom. The clamp keeps the value within the bar's reach, Maximum -
      // LargeChange + 1.
      m_vScrollBar.Value = Math.Max( 0, Math.Min( value, m_vScrollBar.Maximum - m_vScrollBar.LargeChange + 1 ) );
    }

    /// <summary>
    /// Lays the items out again: the layout places them in the items area (inside the borders and
    /// inner margins, less the scroll bars); a scroll bar set to Auto shows when the items
    /// overflow, which runs the layout once more in the smaller area.
    /// </summary>
    internal void PerformSmartLayout()
    {
      if( m_initializing || m_layout == null || this.IsDisposed )
        return;

      int border = ( this.Items.Borders == null ) ? 0 : this.Items.Borders.Width;
      Rectangle inner = this.ClientRectangle;
      inner.Inflate( -border, -border );
      // A bar set to Visible is on from the start. Auto bars start off and are switched on below
      // when the content overflows.
      bool horizontal = this.Items.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible;
      bool vertical = this.Items.VerticalScrollBarVisibility == ScrollBarVisibility.Visible;
      Size content = Size.Empty;

      // IdealSize reads this cache, so each item is measured once across all passes.
      this.IdealSizes = new Dictionary<SmartItem, Size>();
      // Bars only ever switch on, so at most two passes change something and the third always ends
      // the loop. Example: a 200 by 100 area with Auto bars and content 150 high turns on the
      // vertical bar. If the narrower area then makes the content too wide, the horizontal bar
      // turns on in the next pass.
      for( int pass = 0; pass < 3; pass++ )
      {
        UIStyle.Margins innerMargins = this.Items.InnerMargins;
        m_itemsArea = new Rectangle( inner.X + innerMargins.Left, inner.Y + innerMargins.Top,
          Math.Max( 0, inner.Width - innerMargins.Left - innerMargins.Right - ( vertical ? m_vScrollBar.Width : 0 ) ),
          Math.Max( 0, inner.Height - innerMargins.Top - innerMargins.Bottom - ( horizontal ? m_hScrollBar.Height : 0 ) ) );

        List<SmartItem> list = this.AllItems();
        foreach( SmartItem item in list )
          item.Bounds = Rectangle.Empty;

        content = m_layout.PerformLayout( this );
        // When the layout returns an empty size, the content size becomes the extent of all item
        // bounds, measured from the origin.
        if( content.IsEmpty )
        {
          foreach( SmartItem item in list )
            content = new Size( Math.Max( content.Width, item.Bounds.Right ), Math.Max( content.Height, item.Bounds.Bottom ) );
        }

        bool needHorizontal = horizontal || content.Width > m_itemsArea.Width;
        bool needVertical = vertical || content.Height > m_itemsArea.Height;
        if( needHorizontal == horizontal && needVertical == vertical )
          break;
        horizontal = needHorizontal;
        vertical = needVertical;
      }
      // Cleared so that IdealSize measures afresh outside a layout.
      this.IdealSizes = null;

      // Scroll bar changes are batched; ResumeLayout(false) skips an immediate child layout.
      this.SuspendLayout();
      // When both bars show, the horizontal bar stops short by the vertical bar's width, leaving
      // the corner empty.
      m_hScrollBar.Bounds = new Rectangle( inner.X, inner.Bottom - m_hScrollBar.Height,
        inner.Width - ( vertical ? m_vScrollBar.Width : 0 ), m_hScrollBar.Height );
      m_vScrollBar.Bounds = new Rectangle( inner.Right - m_vScrollBar.Width, inner.Y,
        m_vScrollBar.Width, inner.Height - ( horizontal ? m_hScrollBar.Height : 0 ) );
      SetScrollBar( m_hScrollBar, horizontal, content.Width, m_itemsArea.Width );
      SetScrollBar( m_vScrollBar, vertical, content.Height, m_itemsArea.Height );
      this.ResumeLayout( false );
      this.Invalidate();
    }

    private static void SetScrollBar( ScrollBar bar, bool visible, int content, int view )
    {
      bar.Visible = visible;
      // A bar set to Visible while the content fits is shown disabled.
      bar.Enabled = content > view;
      // Example: content 500 and view 200 give Maximum 499 and LargeChange 200, so the reachable
      // values are 0 to 300. The current value is clamped to content - view, here 300; content
      // smaller than the view gives 0.
      bar.Maximum = Math.Max( 0, content - 1 );
      bar.LargeChange = Math.Max( 1, view );
      bar.SmallChange = 16;
      bar.Value = Math.Max( 0, Math.Min( bar.Value, content - view ) );
    }

    protected override void OnSizeChanged( EventArgs e )
    {
      base.OnSizeChanged( e );
      // A size change moves the items area and may switch scroll bars on, so a full layout runs.
      this.PerformSmartLayout();
    }

    protected override void OnFontChanged( EventArgs e )
    {
      base.OnFontChanged( e );
      this.PerformSmartLayout();
    }

    protected override void OnDockChanged( EventArgs e )
    {
      base.OnDockChanged( e );
      this.PerformSmartLayout();
    }

    protected override void OnParentChanged( EventArgs e )
    {
      base.OnParentChanged( e );
      this.PerformSmartLayout();
    }

    protected override void OnPaint( PaintEventArgs e )
    {
      base.OnPaint( e );
      if( this.Items.Borders != null )
        this.Items.Borders.Draw( e.Graphics, this.ClientRectangle );

      // Borders are drawn before the clip is set, so they stay outside it. Items are then drawn
      // depth first, so sub-items land over their parents.
      e.Graphics.SetClip( m_itemsArea );
      foreach( SmartItem item in this.AllItems() )
      {
        Rectangle bounds = this.GetItemClientBounds( item );
        // This skips hidden items, items the layout left out and items outside the region being
        // repainted.
        if( item.IsVisible && !item.Bounds.IsEmpty && bounds.IntersectsWith( e.ClipRectangle ) )
          item.Paint( e.Graphics, bounds.Location );
      }
    }

    protected override void OnGotFocus( EventArgs e )
    {
      base.OnGotFocus( e );
      // The whole control is repainted so focus cues follow the focus.
      this.Invalidate();
    }

    protected override void OnLostFocus( EventArgs e )
    {
      base.OnLostFocus( e );
      this.Invalidate();
    }

    private MouseEventArgs ToItem( SmartItem item, MouseEventArgs e )
    {
      Rectangle bounds = this.GetItemClientBounds( item );
      // Converts the control's mouse position to item-local coordinates, which is what item
      // handlers receive.
      return new MouseEventArgs( e.Button, e.Clicks, e.X - bounds.X, e.Y - bounds.Y, e.Delta );
    }

    protected override void OnMouseMove( MouseEventArgs e )
    {
      base.OnMouseMove( e );
      this.SetHotItem( this.GetItemAt( e.Location ) );
    }

    protected override void OnMouseLeave( EventArgs e )
    {
      base.OnMouseLeave( e );
      this.SetHotItem( null );
    }

    private void SetHotItem( SmartItem item )
    {
      // Enter and leave are raised only when the hot item changes, the old item's leave first.
      if( item == m_hotItem )
        return;
      if( m_hotItem != null )
        m_hotItem.RaiseMouseLeave();
      m_hotItem = item;
      if( item != null )
        item.RaiseMouseEnter();
    }

    protected override void OnMouseDown( MouseEventArgs e )
    {
      // Focus is taken before MouseDown handlers run, so they see the control focused.
      if( this.DefaultGainFocusOnMouseDown && this.CanFocus )
        this.Focus();
      base.OnMouseDown( e );

      m_pressedItem = this.GetItemAt( e.Location );
      if( m_pressedItem == null )
        return;
      // A press on an item that cannot be selected still reaches that item but leaves the
      // selection unchanged.
      if( m_pressedItem.CanBeSelected )
        this.SelectedItem = m_pressedItem;
      m_pressedItem.RaiseMouseDown( this.ToItem( m_pressedItem, e ) );
    }

    /// <summary>
    /// A left button released over the item it was pressed on clicks it.
    /// </summary>
    protected override void OnMouseUp( MouseEventArgs e )
    {
      base.OnMouseUp( e );
      // The pressed item is cleared before its handlers run. It gets MouseUp even when released
      // elsewhere, but a click needs the left button and the same item still under the mouse.
      SmartItem item = m_pressedItem;
      m_pressedItem = null;
      if( item == null )
        return;
      item.RaiseMouseUp( this.ToItem( item, e ) );
      if( e.Button == MouseButtons.Left && this.GetItemAt( e.Location ) == item )
        item.DoClick( ClickSource.Mouse );
    }

    /// <summary>
    /// Keys go to the selected item first.
    /// </summary>
    protected override void OnKeyDown( KeyEventArgs e )
    {
      // The item handles the key before the control's KeyDown event is raised. A selected item
      // that is disabled, itself or through an ancestor, gets no keys.
      if( m_selectedItem != null && m_selectedItem.IsEnabled )
        m_selectedItem.RaiseKeyDown( e );
      base.OnKeyDown( e );
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        // Every item, sub-items included, is disposed before the control's own disposal.
        foreach( SmartItem item in this.AllItems() )
          item.Dispose();
      }
      base.Dispose( disposing );
    }
  }
}
