/*
 * Exposes SmartControls and their SmartItems to accessibility clients as a tree. The control's
 * object lists the top-level items, and each item's object lists its sub-items and reports its
 * parent. Name, state, bounds and default action are read from the live SmartItem each time.
 * Sibling navigation is delegated to the parent's object, which must implement
 * IAccessibleChildNavigationSupport. Child lookups compare object identity, which works because
 * each item creates its accessible object once and caches it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  /// <summary>
  /// Implemented by a control's accessible object that navigates between its children.
  /// </summary>
  public interface IAccessibleChildNavigationSupport
  {
    AccessibleObject NavigateTo( AccessibleObject referenceChild, AccessibleNavigation direction );
  }

  /// <summary>
  /// A SmartItem's accessible object: its sub-items are its children, and its parent navigates
  /// between siblings.
  /// </summary>
  public class SmartItemAccessibleObject : AccessibleObject
  {
    public SmartItemAccessibleObject( SmartItem owner )
    {
      this.Owner = owner;
    }

    public SmartItem Owner { get; private set; }

    public override string Name
    {
      get { return this.Owner.Text; }
    }

    public override AccessibleRole Role
    {
      get { return this.GetRoleCore(); }
    }

    public override AccessibleStates State
    {
      get { return this.GetStateCore(); }
    }

    protected virtual AccessibleRole GetRoleCore()
    {
      return AccessibleRole.PushButton;
    }

    protected virtual AccessibleStates GetStateCore()
    {
      AccessibleStates state = AccessibleStates.None;
      // Flags combine: a selectable, selected item reports Focusable, Selectable, Focused and
      // Selected together. A disabled or hidden ancestor also makes the item Unavailable or
      // Invisible, because IsEnabled and IsVisible are inherited.
      if( this.Owner.CanBeSelected )
        state |= AccessibleStates.Focusable | AccessibleStates.Selectable;
      if( this.Owner.Selected )
        state |= AccessibleStates.Focused | AccessibleStates.Selected;
      if( !this.Owner.IsEnabled )
        state |= AccessibleStates.Unavailable;
      if( !this.Owner.IsVisible )
        state |= AccessibleStates.Invisible;
      return state;
    }

    public override string DefaultAction
    {
      get { return this.Owner.AccessibleDefaultActionDescription; }
    }

    public override void DoDefaultAction()
    {
      // DoClick raises Click only when the item and all its ancestors are enabled.
      this.Owner.DoClick();
    }

    public override AccessibleObject Parent
    {
      get
      {
        // A sub-item's parent is its owning item, a top-level item's parent is the control's
        // object, and a detached item has no parent.
        SmartItem parentItem = this.Owner.ParentItem;
        if( parentItem != null )
          return parentItem.AccessibilityObject;
        SmartControl control = this.Owner.ParentSmartControl;
        return ( control == null ) ? null : control.AccessibilityObject;
      }
    }

    public override Rectangle Bounds
    {
      get
      {
        SmartControl control = this.Owner.ParentSmartControl;
        // Item bounds are turned into client coordinates, including the items-area offset and
        // scrolling, then into screen coordinates.
        return ( control == null ) ? Rectangle.Empty : control.RectangleToScreen( control.GetItemClientBounds( this.Owner ) );
      }
    }

    public override int GetChildCount()
    {
      return this.Owner.Items.Count;
    }

    public override AccessibleObject GetChild( int index )
    {
      return ( index >= 0 && index < this.Owner.Items.Count ) ? this.Owner.Items[ index ].AccessibilityObject : null;
    }

    public override AccessibleObject Navigate( AccessibleNavigation navdir )
    {
      IAccessibleChildNavigationSupport parent = this.Parent as IAccessibleChildNavigationSupport;
      // Null when the parent's object does not implement IAccessibleChildNavigationSupport.
      return ( parent == null ) ? null : parent.NavigateTo( this, navdir );
    }
  }

  /// <summary>
  /// A SmartControl's accessible object: its items are its children.
  /// </summary>
  public class SmartControlAccessibleObject : Control.ControlAccessibleObject
  {
    private SmartControl m_owner;

    public SmartControlAccessibleObject( SmartControl owner )
      : base( owner )
    {
      m_owner = owner;
    }

    public override int GetChildCount()
    {
      return m_owner.Items.Count;
    }

    /// <summary>
    /// The item's object at index, or null out of range.
    /// </summary>
    public override AccessibleObject GetChild( int index )
    {
      return ( index >= 0 && index < m_owner.Items.Count ) ? m_owner.Items[ index ].AccessibilityObject : null;
    }

    /// <summary>
    /// The index of a child's object, or -1.
    /// </summary>
    protected int GetChildIndex( AccessibleObject child )
    {
      // Linear scan over the top-level items only; a sub-item's object is not found and gives -1.
      for( int i = 0; i < m_owner.Items.Count; i++ )
        if( m_owner.Items[ i ].AccessibilityObject == child )
          return i;
      return -1;
    }
  }
}
