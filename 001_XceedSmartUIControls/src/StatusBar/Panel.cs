/*
 * Base status-bar panel item. It keeps BackColor and BorderColor in the item's property storage,
 * measures itself from its text, its image and an optional size gripper, and paints according to
 * the UI style. HasGripper decides whether the panel is the last visible one on a bottom-docked
 * bar of a sizable form in the normal state. When it is, CalculateSize and PaintForeground both
 * reserve gripper width on the right. Each color change and each mouse enter, leave, press and
 * release invalidates the panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Xceed.SmartUI;
using Xceed.SmartUI.UIStyle;

namespace Xceed.SmartUI.Controls.StatusBar
{
  [Description( "Represents a SmartItem designed to be used as a panel for the SmartStatusBar SmartControl." )]
  public class Panel : SmartItem
  {
    #region Static Fields

    /// <summary>
    /// Transparent doubles as the unset back color: the XP and Vista styles skip the fill when
    /// BackColor equals it.
    /// </summary>
    private static readonly Color DefaultBackColor = Color.Transparent;

    //object keys for the property storage dictionaries

    private static readonly object BackColorPropertyKey = new object();
    private static readonly object BorderColorPropertyKey = new object();

    #endregion Static Fields

    public Panel()
    {
    }

    public Panel( string text )
      : base( text )
    {
    }

    public Panel( int imageIndex )
      : base( imageIndex )
    {
    }

    public Panel( string text, int imageIndex )
      : base( text, imageIndex )
    {
    }


    #region BackColor Property

    [Category( "Property Changed" )]
    [Browsable( true )]
    [Description( "Raised when the value of the BackColor property is changed." )]
    public event EventHandler BackColorChanged;

    [Category( "Appearance" )]
    [DefaultValue( typeof( Color ), "Transparent" )]
    [Browsable( true )]
    [Description( "The background color of the SmartItem." )]
    [Localizable( false )]
    [MergableProperty( true )]
    public Color BackColor
    {
      get
      {
        return (Color)this.GetPropertyValue( BackColorPropertyKey, DefaultBackColor );
      }
      set
      {
        if( this.BackColor != value )
        {
          // Color.Empty is stored as Transparent, so BackColor never reads back as Empty.
          this.SetPropertyValue( BackColorPropertyKey, ( value == Color.Empty ) ? DefaultBackColor : value );
          this.OnBackColorChanged( EventArgs.Empty );
          this.Invalidate();
        }
      }
    }

    protected virtual void OnBackColorChanged( EventArgs e )
    {
      if( this.BackColorChanged != null )
        this.BackColorChanged( this, e );
    }

    #endregion BackColor Property


    #region BorderColor Property

    [Category( "Property Changed" )]
    [Browsable( true )]
    [Description( "Raised when the value of the BorderColor property is changed." )]
    public event EventHandler BorderColorChanged;

    [Category( "Appearance" )]
    [Browsable( true )]
    [Description( "The color of the panel's border." )]
    [Localizable( false )]
    [MergableProperty( true )]
    public Color BorderColor
    {
      get
      {
        // With no stored value the getter falls back to DefaultBorderColor, which is worked out
        // from the current parent control on every read, so an unset border color follows that
        // control's theme.
        return (Color)this.GetPropertyValue( BorderColorPropertyKey, this.DefaultBorderColor );
      }
      set
      {
        if( this.BorderColor != value )
        {
          this.SetPropertyValue( BorderColorPropertyKey, value );
          this.OnBorderColorChanged( EventArgs.Empty );
          this.Invalidate();
        }
      }
    }

    /// <summary>
    /// True only when a border color has been stored; the XP and Vista styles also use this to
    /// decide whether to draw a border at all.
    /// </summary>
    private bool ShouldSerializeBorderColor()
    {
      return ( this.GetPropertyValue( BorderColorPropertyKey, null ) != null );
    }

    private void ResetBorderColor()
    {
      // Storing null is what ShouldSerializeBorderColor reads as no color set.
      this.SetPropertyValue( BorderColorPropertyKey, null );
    }

    protected virtual void OnBorderColorChanged( EventArgs e )
    {
      if( this.BorderColorChanged != null )
        this.BorderColorChanged( this, e );
    }


    protected virtual Color DefaultBorderColor
    {
      get
      {
        SmartControl smartControl = this.ParentSmartControl;
        // A panel that is not yet on a control has no theme to ask and gets Color.Empty.
        if( smartControl == null )
          return Color.Empty;

        return SmartPaint.GetColorFromTheme( ThemeColor.PanelSeparatorColor, smartControl );
      }
    }

    #endregion BorderColor Property

    public override bool CanBeSelected
    {
      get
      {
        return this.SmartDesignMode;
      }
    }

    protected override bool DefaultFitHeightToLayout
    {
      get
      {
        return true;
      }
    }


    [EditorBrowsable( EditorBrowsableState.Never )]
    protected override SmartItemAccessibleObject CreateAccessibilityInstance()
    {
      return new PanelAccessibleObject( this );
    }

    protected override string DefaultAccessibleDefaultActionDescription
    {
      get
      {
        return null;
      }
    }

    protected override void OnMouseEnter( EventArgs e )
    {
      this.Invalidate();
      base.OnMouseEnter( e );
    }

    protected override void OnMouseLeave( EventArgs e )
    {
      this.Invalidate();
      base.OnMouseLeave( e );
    }

    protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
    {
      this.Invalidate();
      base.OnMouseDown( e );
    }

    protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs e )
    {
      this.Invalidate();
      base.OnMouseUp( e );
    }

    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      // The gripper area is the system vertical scroll bar width, but never under 13 pixels; for
      // example, at 17 a 100-pixel panel keeps 83 pixels for its frame and content.
      int vScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
      if( vScrollBarWidth < 13 )
        vScrollBarWidth = 13;

      Rectangle rect = e.Bounds;
      e.SmartPaint.StringFormat.Trimming = StringTrimming.EllipsisCharacter;

      switch( e.SmartPaint.UIStyle )
      {
        case Xceed.SmartUI.UIStyle.UIStyle.WindowsXP:
        case Xceed.SmartUI.UIStyle.UIStyle.WindowsVista:
          {
            if( this.HasGripper )
            {
              e.SmartPaint.DrawThemePart( ThemePart.StatusBarPanelGripPart, rect );
              e.SmartPaint.DrawThemePart( ThemePart.StatusBarPanelGripShadingPart, rect );
              rect.Width -= vScrollBarWidth;
            }
            else
              e.SmartPaint.DrawThemePart( ThemePart.StatusBarPanelPart, rect );

            if( this.ShouldSerializeBorderColor() )
              e.SmartPaint.DrawRectangle( this.BorderColor, rect );

            // The fill is inset one pixel on each side so it stays inside the frame; for example,
            // bounds of 0,0,100,20 give a fill of 1,1,98,18.
            if( this.BackColor != DefaultBackColor )
              e.SmartPaint.FillRectangle( this.BackColor, new Rectangle( rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2 ) );
          }
          break;
        case Xceed.SmartUI.UIStyle.UIStyle.SmartUI:
          {
            if( this.HasGripper )
              rect.Width -= vScrollBarWidth;

            // The SmartUI style fills the whole area with BackColor, then edges it with a darker
            // and a lighter shade of that same color.
            Color darkColor = System.Windows.Forms.ControlPaint.Dark( this.BackColor );
            Color lightColor = System.Windows.Forms.ControlPaint.LightLight( this.BackColor );
            e.SmartPaint.FillRectangle( this.BackColor, rect );
            e.SmartPaint.DrawBorder( darkColor, lightColor, rect );
            // The size grip goes in the rightmost 12 pixels of the full bounds, not the narrowed
            // rect, so it sits inside the space kept free for the gripper.
            if( this.HasGripper )
              e.SmartPaint.DrawSizeGrip( new Rectangle( e.Bounds.Right - 12, e.Bounds.Y, 12, e.Bounds.Height ), this.BackColor );
          }
          break;

        // Office2003New and any unlisted style draw BorderColor as a frame and always fill inside
        // it with BackColor, even when that is Transparent.
        case Xceed.SmartUI.UIStyle.UIStyle.Office2003New:
        default:
          {
            if( this.HasGripper )
              rect.Width -= vScrollBarWidth;

            e.SmartPaint.DrawRectangle( this.BorderColor, rect );
            e.SmartPaint.FillRectangle( this.BackColor, new Rectangle( rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2 ) );

            if( this.HasGripper )
            {
              // ParentSmartControl cannot be null here, because HasGripper returns false without
              // one.
              SmartControl parentSmartControl = this.ParentSmartControl;
              e.SmartPaint.DrawSizeGrip( new Rectangle( e.Bounds.Right - 12, e.Bounds.Y, 12, e.Bounds.Height ), parentSmartControl.BackColor );
            }
          }
          break;
      }

      // With both text and image, the image goes at the left of a rect inset by 3 pixels and the
      // text starts after it; for example, bounds at X 0 with width 100 and a 16-pixel image put
      // the text at X 19 with width 78.
      if( this.Text.Length > 0 && this.HasImage )
      {
        rect.Inflate( -3, 0 );
        e.SmartPaint.DrawImage( rect, ContentAlignment.MiddleLeft );
        rect.X += this.ImageSize.Width;
        rect.Width -= this.ImageSize.Width;
        e.SmartPaint.DrawString( this.Text, rect, ContentAlignment.MiddleLeft );
      }
      else
      {
        rect.Inflate( -2, 0 );
        if( this.Text.Length > 0 )
          e.SmartPaint.DrawString( this.Text, rect, ContentAlignment.MiddleLeft );

        if( this.HasImage )
          e.SmartPaint.DrawImage( rect, ContentAlignment.MiddleLeft );
      }
    }

    /// <summary>
    /// True only for the last visible item in its collection, on a control docked at the bottom of
    /// a form that is in the Normal window state with a Sizable or SizableToolWindow border; a
    /// maximized form, for example, gets no gripper.
    /// </summary>
    protected bool HasGripper
    {
      get
      {
        if( this.ContainingCollection == null )
          return false;

        SmartControl smartControl = this.ParentSmartControl;
        if( smartControl == null )
          return false;

        Form form = smartControl.FindForm();
        if( ( this.ContainingCollection.GetLastItem( SmartItemState.Visible ) == this )
            && ( smartControl.Dock == DockStyle.Bottom )
            && ( form != null ) )
        {
          return ( ( form.WindowState == FormWindowState.Normal )
          && ( ( form.FormBorderStyle == FormBorderStyle.Sizable )
          || ( form.FormBorderStyle == FormBorderStyle.SizableToolWindow ) ) );
        }

        return false;
      }
    }


    protected override Size CalculateSize( System.Drawing.Graphics graphics, System.Drawing.Font font, System.Drawing.StringFormat format )
    {
      Size size = new Size();

      // An item with no image still reserves the height of a 16-pixel one.
      int imageHeight = this.ImageSize.Height;
      if( imageHeight == 0 )
        imageHeight = 16;

      // Height is the larger of the image height plus 5 and the rounded-up font height plus 2; for
      // example, no image and a 13.3-pixel font give max(21, 16) = 21.
      size.Height = Math.Max( imageHeight + 5, ( (int)Math.Ceiling( font.GetHeight( graphics ) ) + 2 ) );

      // Width is the rounded-up text width plus 4, plus the image width and 2 more when there is
      // an image; for example, 40.2 pixels of text and a 16-pixel image give 41 + 4 + 18 = 63.
      size.Width = (int)Math.Ceiling( SmartPaint.MeasureString( graphics, this.Text, font, format ).Width ) + 4;

      if( this.HasImage )
        size.Width += ( this.ImageSize.Width + 2 );

      // Check for the gripper
      if( this.HasGripper )
        size.Width += SystemInformation.VerticalScrollBarWidth;

      return size;
    }
    
  }
}
