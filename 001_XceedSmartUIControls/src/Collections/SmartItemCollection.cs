/*
 * Keeps an ordered list of SmartItems for either a control (the root collection) or an item (its
 * sub-items). Every change to its contents, margins, border or scroll bar settings becomes a
 * relayout of the control that ultimately owns it. Adding sets each item's ContainingCollection,
 * which is how an item later finds its parent item and its control. The owning control reads
 * Margins, Borders and the scroll bar settings from its root collection while laying out.
 */
using System.Collections;
using System.Collections.Generic;
using Xceed.SmartUI.UIStyle;

namespace Xceed.SmartUI.Collections
{
  /// <summary>
  /// The items of a SmartControl, or the sub-items of a SmartItem. The margin, border and scroll
  /// bar settings apply to a control's own collection.
  /// </summary>
  public class SmartItemCollection : IEnumerable
  {
    private List<SmartItem> m_items = new List<SmartItem>();
    private Margins m_innerMargins = new Margins( 0, 0, 0, 0 );
    private Borders m_borders;
    private ScrollBarVisibility m_horizontal;
    private ScrollBarVisibility m_vertical;

    internal SmartItemCollection( SmartControl control, SmartItem owner )
    {
      this.Control = control;
      this.Owner = owner;
    }

    internal SmartControl Control { get; private set; }
    internal SmartItem Owner { get; private set; }

    internal SmartControl ParentSmartControl
    {
      // A root collection returns its control. A sub-item collection asks its owner item, which
      // asks its own collection, so the walk climbs to the root; the result is null while the
      // chain is not attached to a control.
      get { return ( this.Owner == null ) ? this.Control : this.Owner.ParentSmartControl; }
    }

    public int Count { get { return m_items.Count; } }

    public SmartItem this[ int index ] { get { return m_items[ index ]; } }

    public int Add( SmartItem item )
    {
      this.AddRange( new object[] { item } );
      // The index of the item just appended, since AddRange only appends.
      return m_items.Count - 1;
    }

    public void AddRange( object[] items )
    {
      // Each element is cast to SmartItem, so any other object in the array throws
      // InvalidCastException. The relayout runs once for the whole array, not once per item.
      foreach( SmartItem item in items )
      {
        item.ContainingCollection = this;
        m_items.Add( item );
      }
      this.LayoutChanged();
    }

    public IEnumerator GetEnumerator()
    {
      return m_items.GetEnumerator();
    }

    /// <summary>
    /// First direct member that is visible; sub-items are not searched.
    /// </summary>
    public SmartItem GetFirstItem( SmartItemState state )
    {
      // Null when no member is visible.
      return m_items.Find( item => item.IsVisible );
    }

    public SmartItem GetLastItem( SmartItemState state )
    {
      return m_items.FindLast( item => item.IsVisible );
    }

    /// <summary>
    /// The whole space between the control's edge and its items: borders plus inner margins.
    /// </summary>
    public Margins Margins
    {
      get
      {
        // Example: a border of width 1 and an inner left margin of 4 give a left margin of 5. With
        // no borders, only the inner margins count.
        int border = ( m_borders == null ) ? 0 : m_borders.Width;
        return new Margins( border + m_innerMargins.Left, border + m_innerMargins.Right,
          border + m_innerMargins.Top, border + m_innerMargins.Bottom );
      }
    }

    public Margins InnerMargins
    {
      get { return m_innerMargins; }
      set { m_innerMargins = value; this.LayoutChanged(); }
    }

    public Borders Borders
    {
      get { return m_borders; }
      set { m_borders = value; this.LayoutChanged(); }
    }

    public ScrollBarVisibility HorizontalScrollBarVisibility
    {
      get { return m_horizontal; }
      set { m_horizontal = value; this.LayoutChanged(); }
    }

    public ScrollBarVisibility VerticalScrollBarVisibility
    {
      get { return m_vertical; }
      set { m_vertical = value; this.LayoutChanged(); }
    }

    internal void LayoutChanged()
    {
      SmartControl control = this.ParentSmartControl;
      // Without an owning control the change is only stored, and the next layout picks it up.
      if( control != null )
        control.PerformSmartLayout();
    }
  }
}
