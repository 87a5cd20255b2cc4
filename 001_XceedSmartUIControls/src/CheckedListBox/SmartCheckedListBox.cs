/*
 * A scrolling list control whose preferred item type is CheckedListBoxItem, laid out by
 * CheckedListBoxLayout and exposed to accessibility tools through
 * SmartCheckedListBoxAccessibleObject. Every constructor runs Initialize to set margins, scroll
 * bars and a sunken border. Home and End are handled here by picking the first or last selectable
 * item, while arrow and page keys are handled in CheckedListBoxItem.OnKeyDown. IsInputKey lets
 * these keys reach the key handlers.
 */
namespace Xceed.SmartUI.Controls.CheckedListBox {
  using System.Security.Permissions;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Drawing;

  using System;

  using Xceed.SmartUI.Controls;
  using Xceed.SmartUI.UIStyle;

  [ToolboxItem( true )]
  [Description( "Represents a SmartControl designed to be used as a CheckedListBox." )]
  public class SmartCheckedListBox : SmartControl
  {
    /// <summary>
    /// The link demand requires the immediate caller, and the inheritance demand any derived class,
    /// to be signed with the strong name whose public key is given; the other two constructors
    /// carry no such demand.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [StrongNameIdentityPermission( SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2" )]
    [StrongNameIdentityPermission( SecurityAction.InheritanceDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2" )]
    public SmartCheckedListBox( Type callerType )
      : base( callerType )
    {
      this.Initialize();
    }

    public SmartCheckedListBox()
    {
      this.Initialize();
    }

    public SmartCheckedListBox( IContainer components )
      : base( components )
    {
      this.Initialize();
    }

    /// <summary>
    /// Create the AccessibleObject of the SmartCheckedListBox
    /// </summary>
    protected override AccessibleObject CreateAccessibilityInstance() {
      return new SmartCheckedListBoxAccessibleObject( this );
    }

    /// <summary>
    /// Shared by all three constructors, so every instance starts with the same margins, scroll bar
    /// settings and border.
    /// </summary>
    private void Initialize()
    {
      this.Items.InnerMargins = new Xceed.SmartUI.UIStyle.Margins( 0, 0, 1, 0 );

      this.Items.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
      this.Items.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

      this.Items.Borders = new SunkenBorders();
    }

    protected override SmartLayout CreateDefaultLayout()
    {
      return new CheckedListBoxLayout();
    }

    /// <summary>
    /// Tells the base which item type this control is meant to hold.
    /// </summary>
    protected override Type[] PreferredSmartItemTypes
    {
      get
      {
        return new Type[] {
          typeof( CheckedListBoxItem ),
        };
      }
    }

    protected override Type[] ExcludedSmartItemTypes
    {
      get
      {
        return null;
      }
    }

    protected override Color DefaultBackColor
    {
      get
      {
        return SystemColors.Window;
      }
    }

    /// <summary>
    /// Classic is painted with a hand-drawn box in CheckedListBoxItem; the other three styles use
    /// the themed checkbox.
    /// </summary>
    protected override bool IsUIStyleSupported( Xceed.SmartUI.UIStyle.UIStyle style )
    {
      return ( style == Xceed.SmartUI.UIStyle.UIStyle.Classic ||
        style == Xceed.SmartUI.UIStyle.UIStyle.Xceed ||
        style == Xceed.SmartUI.UIStyle.UIStyle.ExplorerDotNet ||
        style == Xceed.SmartUI.UIStyle.UIStyle.OutlookDotNet );
    }

    protected override Size DefaultSize
    {
      get
      {
        return new Size( 144, 94 );
      }
    }

    // Key Support
    protected override bool IsInputKey( Keys keyData )
    {
      // True for Up, Down, Page Up, Page Down, Home and End makes Windows Forms deliver them to
      // OnKeyDown instead of using them for dialog navigation; other keys keep the base decision.
      switch( keyData )
      {
        case Keys.Up:
          return true;
        case Keys.Down:
          return true;
        case Keys.Prior:
          return true;
        case Keys.Next:
          return true;
        case Keys.Home:
          return true;
        case Keys.End:
          return true;
        default:
          return base.IsInputKey( keyData );
      }
    }

    protected override void OnKeyDown( KeyEventArgs e )
    {
      base.OnKeyDown( e );

      if( !e.Handled )
      {
        switch( e.KeyData )
        {
          // Starts at the first visible top-level item and walks forward to the first selectable
          // one; if none is found the selection is unchanged.
          case Keys.Home:
            {
              SmartItem itemToSelect = this.Items.GetFirstItem( SmartItemState.Visible );

              while( itemToSelect != null && !itemToSelect.CanBeSelected )
                itemToSelect = this.GetNextItem( itemToSelect );

              if( itemToSelect != null && itemToSelect.CanBeSelected )
                this.SelectedItem = itemToSelect;
              break;
            }

          case Keys.End:
            {
              SmartItem itemToSelect = this.Items.GetLastItem( SmartItemState.Visible );

              // Descends through last children so the search starts at the bottom-most nested
              // item, then walks backward to the nearest selectable item.
              while( itemToSelect != null && itemToSelect.Items.Count > 0 )
                itemToSelect = itemToSelect.Items[ itemToSelect.Items.Count - 1 ];

              while( itemToSelect != null && !itemToSelect.CanBeSelected )
                itemToSelect = this.GetPreviousItem( itemToSelect );

              if( itemToSelect != null && itemToSelect.CanBeSelected )
                this.SelectedItem = itemToSelect;

              break;
            }
        }
      }
    }
  }
}
