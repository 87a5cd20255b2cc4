/*
 * Defines a SmartControl that starts out docked to the left, out of the tab order, with soft
 * sunken item borders and an OutlookShortcutBarLayout. Every constructor ends in Initialize, so
 * these defaults hold however the bar is created. The TabStop and Dock redeclarations carry
 * DefaultValue attributes that match those defaults. The bar prefers Group items, excludes no item
 * type and supports four UI styles. It takes its default back color from the active style and
 * hands accessibility to SmartOutlookShortcutBarAccessibleObject.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

using Xceed.SmartUI;
using Xceed.SmartUI.UIStyle;

namespace Xceed.SmartUI.Controls.OutlookShortcutBar
{
  [ToolboxItem(true)]
  [Description( "Represents a SmartControl designed to be used as an Outlook shortcut bar." )]
  public class SmartOutlookShortcutBar : SmartControl
  {
    public SmartOutlookShortcutBar()
      : base()
    {
      this.Initialize();
    }

    /// <summary>
    /// Hidden from editors, and guarded by link and inheritance demands so that only code signed
    /// with the listed strong-name key can call it or derive from it.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [StrongNameIdentityPermission( SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2" )]
    [StrongNameIdentityPermission( SecurityAction.InheritanceDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2" )]
    public SmartOutlookShortcutBar( Type callerType )
      : base( callerType )
    {
      this.Initialize();
    }

    public SmartOutlookShortcutBar( System.ComponentModel.IContainer components )
      : base( components )
    {
      this.Initialize();
    }


    /// <summary>
    /// Runs after the base constructor in all three constructors; setting TabStop to false here
    /// agrees with the TabStop DefaultValue below, so the designer does not serialize it.
    /// </summary>
    private void Initialize()
    {
      this.Items.Borders = new SoftSunkenBorders();
      this.TabStop = false;

      this.Dock = DockStyle.Left;
    }


    /// <summary>
    /// Redeclared only to give TabStop a DefaultValue of false, matching Initialize; get and set
    /// pass straight through to the base.
    /// </summary>
    [DefaultValue( false )]
    [Category( "Behavior" )]
    [Description( "Indicates if the user can give the focus to this control using the TAB key." )]
    public bool TabStop
    {
      get
      {
        return base.TabStop;
      }
      set
      {
        base.TabStop = value;
      }
    }

    protected override AccessibleObject CreateAccessibilityInstance()
    {
      return ( new SmartOutlookShortcutBarAccessibleObject( this ) );
    }

    protected override SmartLayout CreateDefaultLayout()
    {
      return new OutlookShortcutBarLayout();
    }

    protected override Type[] PreferredSmartItemTypes
    {
      get
      {
        return new Type[] { typeof( Group ) };
      }
    }

    protected override Type[] ExcludedSmartItemTypes
    {
      get
      {
        return null;
      }
    }


    [DefaultValue( DockStyle.Left )]
    public override DockStyle Dock
    {
      get
      {
        return base.Dock;
      }
      set
      {
        base.Dock = value;
      }
    }


    protected override System.Drawing.Color DefaultBackColor
    {
      get
      {
        // The SmartUI style uses the fixed system ControlDark color; every other style asks the
        // theme for its content-area back color against this control.
        if( this.UIStyle == Xceed.SmartUI.UIStyle.UIStyle.SmartUI )
          return System.Drawing.SystemColors.ControlDark;
        else
          return SmartPaint.GetColorFromTheme( ThemeColor.ContentAreaBackColor, this );
      }
    }

    /// <summary>
    /// Clicking the bar does not move focus to it, in line with it being kept out of the tab order.
    /// </summary>
    protected override bool DefaultGainFocusOnMouseDown
    {
      get
      {
        return false;
      }
    }


    protected override bool IsUIStyleSupported( Xceed.SmartUI.UIStyle.UIStyle style )
    {
      return ( ( style == Xceed.SmartUI.UIStyle.UIStyle.SmartUI )
        || ( style == Xceed.SmartUI.UIStyle.UIStyle.Office2003New )
        || ( style == Xceed.SmartUI.UIStyle.UIStyle.WindowsXP )
        || ( style == Xceed.SmartUI.UIStyle.UIStyle.WindowsVista ) );
    }


    protected override System.Drawing.Size DefaultSize
    {
      get
      {
        return new System.Drawing.Size( 96, 136 );
      }
    }
  }
}
