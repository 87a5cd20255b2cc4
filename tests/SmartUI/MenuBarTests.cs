/*
 * Exercises SmartUI menu and tool bar items: a click travels through a shown menu bar, its
 * drop-down and a popup sub-menu to the item's Click handler, closing both menus. Check items
 * toggle before raising Click, and a disabled main item opens nothing and blocks its items'
 * clicks. A check tool turns on when clicked, and a hidden tool leaves no gap. Window, Click and
 * OpenMenu are the shared steps: show a window, click an item's centre, then wait for the visible
 * owned form that the click opens.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.SmartUI.Controls.MenuBar;
using Xceed.SmartUI.Controls.ToolBar;
using Xunit;
using MenuItem = Xceed.SmartUI.Controls.MenuBar.MenuItem;

namespace Tests.SmartUI
{
  /// <summary>
  /// The menu bar's and tool bar's items as a main window uses them.
  /// </summary>
  public class MenuBarTests
  {
    // A shown window with a menu bar holding the main menu item.
    private static Form Window( MainMenuItem main, out SmartMenuBar bar )
    {
      // Assigned inside the Ui.Show callback so that the bar built there can be handed back
      // through the out parameter.
      SmartMenuBar menuBar = null;
      Form form = Ui.Show( () =>
      {
        Form window = new Form();
        menuBar = new SmartMenuBar();
        menuBar.Items.AddRange( new object[] { main } );
        window.Controls.Add( menuBar );
        return window;
      } );
      bar = menuBar;
      return form;
    }

    // Clicks the middle of an item on the control that shows it.
    private static void Click( Control control, Xceed.SmartUI.SmartItem item )
    {
      // The centre comes from the item's Bounds, read in Ui.Run, relative to the control passed
      // in; for example, Bounds 10,0,40,20 give the point 30,10.
      Ui.Click( control, Ui.Run( () => new Point( item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2 ) ) );
    }

    private static Form OpenMenu( Form owner )
    {
      Form menu = null;
      // A drop-down is any visible form owned by the opener, kept by the assignment inside the
      // lambda. The test waits because the menu appears only after the click is handled.
      Assert.True( Ui.WaitFor( () => ( menu = owner.OwnedForms.FirstOrDefault( form => form.Visible ) ) != null ) );
      return menu;
    }

    [Fact]
    public void MenuItemClickReachesItsHandlerThroughTheMenus()
    {
      MainMenuItem file = new MainMenuItem( "File" );
      PopupMenuItem recent = new PopupMenuItem( "Recent" );
      MenuItem one = new MenuItem( "one.txt" );
      recent.Items.AddRange( new object[] { new MenuItem( "zero.txt" ), one } );
      file.Items.AddRange( new object[] { new MenuItem( "New" ), new SeparatorMenuItem(), recent } );
      object sender = null;
      one.Click += ( s, e ) => sender = s;
      SmartMenuBar bar;
      Form form = Window( file, out bar );

      Click( bar, file );
      Form menu = OpenMenu( form );
      // A drop-down's items are clicked on its first control. The popup it opens is owned by this
      // menu, not by the window.
      Click( menu.Controls[ 0 ], recent );
      Form popup = OpenMenu( menu );
      Click( popup.Controls[ 0 ], one );
      // A leaf click must raise Click with the item as sender and close every menu in the chain.
      Assert.True( Ui.WaitFor( () => sender == one && !menu.Visible && !popup.Visible ) );
    }

    [Fact]
    public void CheckItemTogglesBeforeClickAndNotWhenSetInCode()
    {
      CheckMenuItem item = new CheckMenuItem( "Auto" );
      bool? checkedInClick = null;
      // Records Checked as it is inside the handler, to show whether the toggle happens before
      // Click.
      item.Click += ( s, e ) => checkedInClick = item.Checked;
      item.Checked = true;
      // Setting Checked in code raises no Click.
      Assert.Null( checkedInClick );
      item.DoClick();
      // DoClick flipped Checked from true to false before the handler ran.
      Assert.False( checkedInClick );
      Assert.False( item.Checked );
    }

    [Fact]
    public void DisabledMainMenusItemsRaiseNoClick()
    {
      MainMenuItem file = new MainMenuItem( "File" );
      MenuItem open = new MenuItem( "Open" );
      file.Items.AddRange( new object[] { open } );
      int changes = 0;
      bool clicked = false;
      file.EnabledChanged += delegate { changes++; };
      open.Click += delegate { clicked = true; };
      SmartMenuBar bar;
      Form form = Window( file, out bar );

      Ui.Run( () => file.Enabled = false );
      Click( bar, file );
      // A click on a disabled main item leaves no owned form visible.
      Assert.False( Ui.Run( () => form.OwnedForms.Any( menu => menu.Visible ) ) );
      Ui.Run( () => open.DoClick() );
      Assert.False( clicked );
      // Disabling raised EnabledChanged exactly once.
      Assert.Equal( 1, changes );
    }

    [Fact]
    public void DoClickOnCheckToolTurnsItOnAndRaisesClick()
    {
      CheckTool tool = new CheckTool( "AutoScan" );
      bool clicked = false;
      tool.Click += delegate { clicked = true; };
      tool.DoClick();
      Assert.True( tool.Checked );
      Assert.True( clicked );
    }

    [Fact]
    public void HiddenItemTakesNoRoomInItsBar()
    {
      SmartToolBar bar = new SmartToolBar();
      Tool first = new Tool( "First" ), second = new Tool( "Second" ), third = new Tool( "Third" );
      bar.Items.AddRange( new object[] { first, second, third } );
      // Second's X is taken while it is visible; once it is hidden, third must move into that
      // place.
      int x = second.Bounds.X;
      second.Visible = false;
      Assert.Equal( x, third.Bounds.X );
    }
  }
}
