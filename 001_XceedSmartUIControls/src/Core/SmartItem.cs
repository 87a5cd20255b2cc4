/*
 * A SmartItem is a component with text, an image index, enabled and visible flags and sub-items,
 * living in a SmartControl's item tree. Its ContainingCollection links it to its parent item and
 * control, and enabled and visible state are inherited down that chain. Changes to text, image or
 * visibility relayout the control, while an enabled change only repaints. The layout reads
 * IdealSize, cached per layout, and sets Bounds. The control then calls Paint at the item's client
 * origin and forwards input through the internal Raise methods to the protected virtual handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xceed.SmartUI.Collections;

namespace Xceed.SmartUI
{
  public enum ClickSource
  {
    Mouse,
    Keyboard
  }

  public enum SmartItemState
  {
    Visible
  }

  public class SmartItemClickEventArgs : EventArgs
  {
    public SmartItemClickEventArgs( ClickSource clickSource )
    {
      this.ClickSource = clickSource;
    }

    public ClickSource ClickSource { get; private set; }
  }

  public delegate void SmartItemClickEventHandler( object sender, SmartItemClickEventArgs e );

  /// <summary>
  /// An item of a SmartControl. Its owning control lays it out, paints it in item-local
  /// coordinates, and routes to it the mouse events over it and, when it is selected, the keys.
  /// </summary>
  public class SmartItem : Component
  {
    private string m_text;
    /// <summary>
    /// -1 means no image.
    /// </summary>
    private int m_imageIndex = -1;
    private bool m_enabled = true;
    private bool m_visible = true;
    /// <summary>
    /// Storage behind GetPropertyValue and SetPropertyValue; a missing key means the caller's
    /// default applies.
    /// </summary>
    private Hashtable m_properties = new Hashtable();
    private SmartItemAccessibleObject m_accessibilityObject;

    public SmartItem()
    {
      // A sub-item collection has no control of its own and finds the control through this item.
      this.Items = new SmartItemCollection( null, this );
    }

    public SmartItem( string text )
      : this()
    {
      m_text = text;
    }

    public SmartItem( int imageIndex )
      : this()
    {
      m_imageIndex = imageIndex;
    }

    public SmartItem( string text, int imageIndex )
      : this( text )
    {
      m_imageIndex = imageIndex;
    }

    public event SmartItemClickEventHandler Click;
    public event EventHandler EnabledChanged;

    /// <summary>
    /// The text; while none is set, DefaultText.
    /// </summary>
    public string Text
    {
      // Setting null brings back DefaultText.
      get { return m_text ?? this.DefaultText; }
      set
      {
        m_text = value;
        this.LayoutChanged();
      }
    }

    public int ImageIndex
    {
      get { return m_imageIndex; }
      set
      {
        m_imageIndex = value;
        this.LayoutChanged();
      }
    }

    public bool Enabled
    {
      get { return m_enabled; }
      set
      {
        // Only a real change raises EnabledChanged and repaints. Size is unaffected, so there is
        // no relayout.
        if( m_enabled != value )
        {
          m_enabled = value;
          if( this.EnabledChanged != null )
            this.EnabledChanged( this, EventArgs.Empty );
          this.Invalidate();
        }
      }
    }

    public bool Visible
    {
      get { return m_visible; }
      set
      {
        m_visible = value;
        // Visibility decides which items take space, so the control lays out again.
        this.LayoutChanged();
      }
    }

    public SmartItemCollection Items { get; private set; }

    public SmartItemCollection ContainingCollection { get; internal set; }

    public SmartControl ParentSmartControl
    {
      // Null for an item not yet added to a collection, or in a tree not attached to a control.
      get { return ( this.ContainingCollection == null ) ? null : this.ContainingCollection.ParentSmartControl; }
    }

    internal SmartItem ParentItem
    {
      get { return ( this.ContainingCollection == null ) ? null : this.ContainingCollection.Owner; }
    }

    /// <summary>
    /// The place given by the last layout, in the coordinates of the control's scrolled items
    /// area; empty when the layout left the item out.
    /// </summary>
    public Rectangle Bounds { get; internal set; }

    public bool IsEnabled
    {
      // Example: a sub-item whose own flag is true but whose parent is disabled reports false, so
      // it can be neither clicked nor selected.
      get { return m_enabled && ( this.ParentItem == null || this.ParentItem.IsEnabled ); }
    }

    public bool IsVisible
    {
      get { return m_visible && ( this.ParentItem == null || this.ParentItem.IsVisible ); }
    }

    public bool Selected
    {
      // False when detached, since there is no control to hold a selection.
      get { return ( this.ParentSmartControl != null ) && ( this.ParentSmartControl.SelectedItem == this ); }
    }

    public virtual bool CanBeSelected
    {
      get { return this.IsVisible && this.IsEnabled; }
    }

    internal Image Image
    {
      get
      {
        SmartControl control = this.ParentSmartControl;
        ImageList list = ( control == null ) ? null : control.ItemsImageList;
        // There is no image without a control, an image list, and an index inside the list; the
        // default -1 always gives none.
        if( list == null || m_imageIndex < 0 || m_imageIndex >= list.Images.Count )
          return null;
        return list.Images[ m_imageIndex ];
      }
    }

    public bool HasImage
    {
      get { return this.Image != null; }
    }

    public Size ImageSize
    {
      // The list's common image size, so every item with an image reserves the same space.
      get { return this.HasImage ? this.ParentSmartControl.ItemsImageList.ImageSize : Size.Empty; }
    }

    /// <summary>
    /// CalculateSize in the control's font; measured once per layout.
    /// </summary>
    public Size IdealSize
    {
      get
      {
        SmartControl control = this.ParentSmartControl;
        Dictionary<SmartItem, Size> sizes = ( control == null ) ? null : control.IdealSizes;
        Size size;
        // During PerformSmartLayout the control holds a dictionary, so an item read in several
        // passes is measured once.
        if( sizes != null && sizes.TryGetValue( this, out size ) )
          return size;

        // A 1 by 1 bitmap supplies a Graphics to measure with; all three objects are disposed
        // right here.
        using( Bitmap bitmap = new Bitmap( 1, 1 ) )
        using( Graphics graphics = Graphics.FromImage( bitmap ) )
        using( StringFormat format = SmartPaint.CreateStringFormat() )
          size = this.CalculateSize( graphics, ( control == null ) ? Control.DefaultFont : control.Font, format );
        // Outside a layout nothing is cached, so later reads measure again.
        if( sizes != null )
          sizes[ this ] = size;
        return size;
      }
    }

    public bool FitWidthToLayout
    {
      get { return this.DefaultFitWidthToLayout; }
    }

    public bool FitHeightToLayout
    {
      get { return this.DefaultFitHeightToLayout; }
    }

    protected virtual bool DefaultFitWidthToLayout
    {
      get { return false; }
    }

    protected virtual bool DefaultFitHeightToLayout
    {
      get { return false; }
    }

    protected virtual Color DefaultForeColor
    {
      get { return SystemColors.ControlText; }
    }

    internal Color ForeColor
    {
      get { return this.DefaultForeColor; }
    }

    protected virtual string DefaultText
    {
      get { return string.Empty; }
    }

    protected virtual string DefaultAccessibleDefaultActionDescription
    {
      get { return "Click"; }
    }

    internal string AccessibleDefaultActionDescription
    {
      get { return this.DefaultAccessibleDefaultActionDescription; }
    }

    protected bool SmartDesignMode
    {
      get
      {
        SmartControl control = this.ParentSmartControl;
        return ( control != null ) && ( control.Site != null ) && control.Site.DesignMode;
      }
    }

    public AccessibleObject AccessibilityObject
    {
      get
      {
        // Created once and kept, so repeated reads return the same object; the identity checks in
        // the accessibility code depend on this.
        if( m_accessibilityObject == null )
          m_accessibilityObject = this.CreateAccessibilityInstance();
        return m_accessibilityObject;
      }
    }

    protected virtual SmartItemAccessibleObject CreateAccessibilityInstance()
    {
      return new SmartItemAccessibleObject( this );
    }

    /// <summary>
    /// Returns the stored value, or defaultValue when none is stored.
    /// </summary>
    protected object GetPropertyValue( object key, object defaultValue )
    {
      // Because SetPropertyValue never stores null, a key is present exactly when it has a
      // non-null value.
      return m_properties.ContainsKey( key ) ? m_properties[ key ] : defaultValue;
    }

    /// <summary>
    /// Stores a value; null removes it.
    /// </summary>
    protected void SetPropertyValue( object key, object value )
    {
      if( value == null )
        m_properties.Remove( key );
      else
        m_properties[ key ] = value;
    }

    /// <summary>
    /// Acts as a user's click.
    /// </summary>
    public void DoClick()
    {
      // This overload always reports ClickSource.Mouse; the protected internal overload lets
      // callers pass Keyboard.
      this.DoClick( ClickSource.Mouse );
    }

    /// <summary>
    /// Raises Click unless the item or one of its ancestors is disabled.
    /// </summary>
    protected internal void DoClick( ClickSource clickSource )
    {
      // Example: clicking a sub-item of a disabled group does nothing, because IsEnabled climbs
      // the parents.
      if( this.IsEnabled )
        this.OnClick( new SmartItemClickEventArgs( clickSource ) );
    }

    protected virtual void OnClick( SmartItemClickEventArgs e )
    {
      if( this.Click != null )
        this.Click( this, e );
    }

    /// <summary>
    /// Repaints the item on its control.
    /// </summary>
    protected internal void Invalidate()
    {
      SmartControl control = this.ParentSmartControl;
      if( control != null )
        control.InvalidateItem( this );
    }

    private void LayoutChanged()
    {
      // A detached item has nothing to relayout. Once the item is added, its containing collection
      // passes the change up to the control.
      if( this.ContainingCollection != null )
        this.ContainingCollection.LayoutChanged();
    }

    // Mouse positions are relative to the item's top-left corner.
    protected virtual void OnMouseEnter( EventArgs e ) { }
    protected virtual void OnMouseLeave( EventArgs e ) { }
    protected virtual void OnMouseDown( MouseEventArgs e ) { }
    protected virtual void OnMouseUp( MouseEventArgs e ) { }
    protected virtual void OnKeyDown( KeyEventArgs e ) { }

    internal void RaiseMouseEnter() { this.OnMouseEnter( EventArgs.Empty ); }
    internal void RaiseMouseLeave() { this.OnMouseLeave( EventArgs.Empty ); }
    internal void RaiseMouseDown( MouseEventArgs e ) { this.OnMouseDown( e ); }
    internal void RaiseMouseUp( MouseEventArgs e ) { this.OnMouseUp( e ); }
    internal void RaiseKeyDown( KeyEventArgs e ) { this.OnKeyDown( e ); }

    /// <summary>
    /// Paints the item at origin (item-local coordinates start there).
    /// </summary>
    internal void Paint( Graphics graphics, Point origin )
    {
      // The state is saved so the translation and clip are undone before the next item. The clip
      // is the item's own size, so drawing cannot spill onto neighbours.
      GraphicsState state = graphics.Save();
      graphics.TranslateTransform( origin.X, origin.Y );
      graphics.IntersectClip( new Rectangle( Point.Empty, this.Bounds.Size ) );
      // The SmartPaint is disposed after painting, and PaintForeground gets a rectangle starting
      // at (0, 0).
      using( SmartPaint paint = new SmartPaint( graphics, this ) )
        this.PaintForeground( new SmartItemPaintEventArgs( new Rectangle( Point.Empty, this.Bounds.Size ), paint ) );
      graphics.Restore( state );
    }

    /// <summary>
    /// Draws the image at the left and the text after it.
    /// </summary>
    protected virtual void PaintForeground( SmartItemPaintEventArgs e )
    {
      Rectangle rect = e.Bounds;
      // Example: bounds 100 wide give a 96-wide rectangle starting at x 2. A 16-pixel image then
      // moves the text to x 20, leaving a width of 78.
      rect.Inflate( -2, 0 );
      if( this.HasImage )
      {
        e.SmartPaint.DrawImage( rect, ContentAlignment.MiddleLeft );
        rect.X += this.ImageSize.Width + 2;
        rect.Width -= this.ImageSize.Width + 2;
      }
      e.SmartPaint.DrawString( this.Text, rect, ContentAlignment.MiddleLeft );
    }

    protected virtual Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      // Example: text measuring 50.3 by 15.2 rounds up to 51 by 16, and the width becomes 55. The
      // extra 4 covers the 2-pixel insets PaintForeground leaves on each side.
      Size size = Size.Ceiling( SmartPaint.MeasureString( graphics, this.Text, font, format ) );
      size.Width += 4;
      // With a 16 by 16 image the width grows by 18, to 73 in the example above.
      if( this.HasImage )
        size.Width += this.ImageSize.Width + 2;
      // ImageSize is empty without an image, so the height is then the text height plus 4; in the
      // example, max(16, 16) + 4 = 20.
      size.Height = Math.Max( size.Height, this.ImageSize.Height ) + 4;
      return size;
    }
  }
}
