/*
 * A list row that paints a checkbox, an optional image and text, flips its Checked value when
 * clicked outside design mode, and moves the parent's selection on arrow and page keys. Checked
 * lives in the base property store under a private key; changing it raises CheckedChanged and
 * repaints, and the accessible object and default action description both read it. PaintForeground
 * and CalculateSize both use a 15-pixel checkbox column, so measured widths match what is painted.
 */
namespace Xceed.SmartUI.Controls.CheckedListBox {
  using System.Drawing;
  using Xceed.SmartUI.UIStyle;
  using System.Windows.Forms;
  using System.ComponentModel;

  using System;

  [Description( "Represents a SmartItem designed to be used as a checkbox for the SmartCheckedListBox SmartControl." )]
  public class CheckedListBoxItem : SmartItem
  {
    /// <summary>
    /// Private key for Checked in the base property store; a missing entry reads as false.
    /// </summary>
    private static readonly object CheckedPropertyKey = new object();

		[Browsable( true )]
    [Category( "Property Changed" )]
		[Description("Raised when the value of the Checked property is changed.")]
		public event EventHandler CheckedChanged;

    public CheckedListBoxItem()
    {
    }

    public CheckedListBoxItem( string text )
      : base( text )
    {
    }

    public CheckedListBoxItem( int imageIndex )
      : base( imageIndex )
    {
    }

    public CheckedListBoxItem( string text, int imageIndex )
      : base( text, imageIndex )
    {
    }

    /// <summary>
    /// Rows stretch across the layout; CheckedListBoxLayout widens such items to the container
    /// width or the widest ideal width.
    /// </summary>
    protected override bool DefaultFitWidthToLayout
    {
      get
      {
        return true; 
      }
    }

    protected override Color DefaultForeColor
    {
      get { return SystemColors.WindowText; }
    }

    /// <summary>
    /// Each pointer enter, leave, press and release forces a repaint before the base handling runs.
    /// </summary>
    protected override void OnMouseEnter( EventArgs e )
    {
      Invalidate();
      base.OnMouseEnter( e );
    }

    protected override void OnMouseLeave( EventArgs e )
    {
      Invalidate();
      base.OnMouseLeave( e );
    }

    protected override void OnMouseDown( MouseEventArgs e )
    {
      Invalidate();
      base.OnMouseDown( e );
    }

    protected override void OnMouseUp( MouseEventArgs e )
    {
      Invalidate();
      base.OnMouseUp( e );
    }

    protected override void OnKeyDown( KeyEventArgs e )
    {
      base.OnKeyDown( e );

      // Keys the base handlers mark as handled are ignored. Space and Return are treated alike, Up
      // and Down step through the parent's items, and Prior and Next (Page Up and Page Down) jump
      // about one visible page.
      if( !e.Handled )
      {
        switch( e.KeyData )
        {
          case Keys.Space:
            this.DoClick( ClickSource.Keyboard );
            break;

          case Keys.Return:
            this.DoClick( ClickSource.Keyboard );
            break;

          case Keys.Down:
            this.ParentSmartControl.SelectNextItem();
            break;

          case Keys.Up:
            ParentSmartControl.SelectPreviousItem();
            break;

          case Keys.Prior:
            DoPageScroll( false );
            break;

          case Keys.Next:
            DoPageScroll( true );
            break;
        }
      }
    }

    /// <summary>
    /// The first 15 pixels (a 13-pixel box plus 2) hold the checkbox and the rest is the content
    /// area for image and text. The Classic style draws its own 11x11 box and masked check mark;
    /// other styles use the painter's themed checkbox.
    /// </summary>
    protected override void PaintForeground( SmartItemPaintEventArgs e )
    {
      int checkBoxSize = 13;
      Rectangle contentBounds = new Rectangle( checkBoxSize + 2, 0, e.Bounds.Width - checkBoxSize - 2, e.Bounds.Height );

      if( e.SmartPaint.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.Classic )
      {
        // The box is centred vertically: for a 16-pixel row its top is 2 + (16 - 13) / 2 = 3.
        e.SmartPaint.DrawRectangle( SystemColors.ControlText, new Rectangle( 2, 2 + ( e.Bounds.Height - checkBoxSize ) / 2, checkBoxSize - 2, checkBoxSize - 2 ) );

        if( Checked )
        {
          // The check mark bitmap is loaded from a resource beside SmartItem and recoloured
          // through a ControlText mask; in a 16-pixel row it lands at (4, 5).
          using( Bitmap checkMark = new Bitmap( typeof( SmartItem ), "CheckMark.ico" ) )
          using( Bitmap mask = e.SmartPaint.CreateBitmapMask( SystemColors.ControlText, checkMark ) )
          {
            e.SmartPaint.DrawBitmap( mask, 1 + ( checkBoxSize - 7) / 2, ( e.Bounds.Height  / 2 ) - 3 );
          }
        }
      }
      else
      {
        e.SmartPaint.DrawCheckBox( new Rectangle( 1, 0, checkBoxSize, e.Bounds.Height ), Checked ? CheckState.Checked : CheckState.Unchecked );
      }

      if( this.HasImage )
      {
        e.SmartPaint.DrawImage( contentBounds, ContentAlignment.MiddleLeft );

        contentBounds.X += this.ImageSize.Width + 2;
        contentBounds.Width -= this.ImageSize.Width + 2;
      }

      // Only the content area is filled, so the checkbox is never highlighted; an unfocused parent
      // gets the muted Control colours.
      if( this.Selected && this.IsEnabled )
      {
        Color selectedColor = SystemColors.Highlight;
        Color selectedForeColor = SystemColors.HighlightText;

        if( !this.ParentSmartControl.Focused ) 
        {
          selectedColor = SystemColors.Control;
          selectedForeColor = SystemColors.ControlText;
        }

        e.SmartPaint.FillRectangle( selectedColor, contentBounds );
        e.SmartPaint.ForeColor = selectedForeColor;
        if( e.SmartPaint.ShowFocusCues )
          e.SmartPaint.DrawDottedRectangle( SystemColors.ControlText, e.SmartPaint.GetInvertedColor( SystemColors.Highlight ), contentBounds );
      }

      e.SmartPaint.DrawString( this.Text, contentBounds, ContentAlignment.MiddleLeft );
    }

    /// <summary>
    /// Width is the text width plus 15 for the checkbox column, plus image width and 2 when there
    /// is an image. Height is at least 16: a font 13.2 pixels high gives 14 + 2 = 16, and a
    /// 20-pixel image raises it to 20.
    /// </summary>
    protected override Size CalculateSize( Graphics graphics, Font font, StringFormat format )
    {
      Size s = new Size();

      s.Width = ( int ) Math.Ceiling( graphics.MeasureString( this.Text, font, 0, format ).Width ) + 15;

      if( this.HasImage ) s.Width += this.ImageSize.Width + 2;

      s.Height = Math.Max( 16, Math.Max( this.ImageSize.Height, ( int ) Math.Ceiling( font.GetHeight( graphics ) ) + 2 ) );

      return s;
    }

		/// <summary>
		/// Raises the CheckedChanged event.
		/// </summary>
		/// <param name="e">Contains event data.</param>
		protected virtual void OnCheckedChanged( EventArgs e )
		{
			if(this.CheckedChanged != null)
				this.CheckedChanged(this, e);
		}


		/// <summary>
		/// Gets or sets the value associated with the checkbox.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the SmartItem is in a checked state.")]
		[DefaultValue(false)]
		[Browsable(true)]
		[MergableProperty(true)]
		[Localizable(false)]
    public bool Checked
    {
			get
			{
				return (bool) GetPropertyValue( CheckedPropertyKey, false );
			}
      set
			{
				// Assigning the current value does nothing. On a change the value is stored before
				// CheckedChanged is raised, so handlers read the new state.
				if(this.Checked != value)
				{
					SetPropertyValue( CheckedPropertyKey, value );
					this.OnCheckedChanged(EventArgs.Empty);				
					Invalidate();
				}
			}
    }

    /// <summary>
    /// We need to create a custom AccessibleObject to override the 'Checked' state.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    protected override SmartItemAccessibleObject CreateAccessibilityInstance()
    {
      return new CheckedListBoxItemAccessibleObject( this );
    }

    /// <summary>
    /// Names the action a click would perform, the opposite of the current state.
    /// </summary>
    protected override string DefaultAccessibleDefaultActionDescription
    {
      get
      {
        return (Checked) ? "Uncheck" : "Check";
      }
    }

    protected override void OnClick( SmartItemClickEventArgs e )
    {
      // Only toggles the value of the item if we are not in design mode
      if( this.ParentSmartControl != null && !this.SmartDesignMode )
        this.Checked = !this.Checked;

      // Toggling comes before the base click handling, which therefore sees the new Checked value.
      base.OnClick( e );
    }

    /// <summary>
    /// scrollDelta is the client height less the items' top and bottom margins and this row's
    /// height. Walking from the neighbour, each visible item shorter than the space left becomes
    /// the candidate and uses up its height. Example: client 100, margins 1 and 1, 16-pixel rows:
    /// 82, then 66, 50, 34, 18, 2, so the fifth row is picked.
    /// </summary>
    private void DoPageScroll( bool pageDown )
    {
      SmartControl parent = this.ParentSmartControl;
      if( parent == null ) return;

      Size s = parent.ClientRectangle.Size;
      int scrollDelta = s.Height - parent.Items.Margins.Top - parent.Items.Margins.Bottom - this.Bounds.Height;

      SmartItem newItem = null;
      SmartItem iter = null;

      if( pageDown )
        newItem = parent.GetNextItem( this );
      else
        newItem = parent.GetPreviousItem( this );

      // The candidate starts as the immediate neighbour, so a page move still goes one item when
      // nothing fits.
      iter = newItem;

      while( newItem != null && newItem.Bounds.Height < scrollDelta )
      {
        if( newItem.IsVisible )
        {
          iter = newItem;
          scrollDelta -= newItem.Bounds.Height;
        }

        if( pageDown )
          newItem = parent.GetNextItem( newItem );
        else
          newItem = parent.GetPreviousItem( newItem );
      }

      // An unselectable candidate is replaced by the next selectable item further on, else by the
      // nearest one back toward this item; reaching this item means no move.
      if( iter != null && !iter.CanBeSelected )
      {
        newItem = iter;
        while( newItem != null )
        {
          if( newItem.CanBeSelected )
            break;
          else
          {
            if( pageDown )
              newItem = parent.GetNextItem( newItem );
            else
              newItem = parent.GetPreviousItem( newItem );
          }
        }

        if( newItem == null )
        {
          newItem = iter;
          while( newItem != this )
          {
            if( newItem.CanBeSelected )
              break;
            else
            {
              if( pageDown )
                newItem = parent.GetPreviousItem( newItem );
              else
                newItem = parent.GetNextItem( newItem );
            }
          }

          if( newItem == this ) newItem = null;
        }
        iter = newItem;
      }

      if( iter != null )
        parent.SelectedItem = iter;
    }
  }
}
