/*
 * Checks core rules of the Xceed SmartUI library on controls built in memory. Each test runs
 * inside Ui.Run, so its controls are made and read on the window thread. Item navigation,
 * selection, the EnabledChanged event, status-bar layout and the shortcut bar's single open group
 * are read back from return values and item bounds. The last test instead shows a real window and
 * drives its menu bar with pointer presses and a key, polling until the drop-down appears or
 * vanishes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.MenuBar;
using Xceed.SmartUI.Controls.OutlookShortcutBar;
using Xceed.SmartUI.Controls.StatusBar;
using Xunit;
using MenuItem = Xceed.SmartUI.Controls.MenuBar.MenuItem;
using Panel = Xceed.SmartUI.Controls.StatusBar.Panel;

namespace Tests.SmartUI
{
  /// <summary>
  /// The rules of the library's core that its controls rest on.
  /// </summary>
  public class RuleTests
  {
    [Fact]
    public void NavigationWalksEveryItemAndSelectionSkipsHiddenAndDisabledOnes()
    {
      Ui.Run( () =>
      {
        SmartControl control = new SmartControl();
        // The tree is a(a1), b, c(c1), d(d1), e. After the next lines hide a and e and disable c,
        // navigation still walks all eight items, while selection can only reach b, d and d1.
        SmartItem a = new SmartItem( "a" ), a1 = new SmartItem( "a1" ), b = new SmartItem( "b" ), c = new SmartItem( "c" ),
          c1 = new SmartItem( "c1" ), d = new SmartItem( "d" ), d1 = new SmartItem( "d1" ), e = new SmartItem( "e" );
        a.Items.Add( a1 );
        c.Items.Add( c1 );
        d.Items.Add( d1 );
        control.Items.AddRange( new object[] { a, b, c, d, e } );
        a.Visible = e.Visible = c.Enabled = false;

        // Depth first, hidden items too, null past either end.
        Assert.Same( a1, control.GetNextItem( a ) );
        // The walk is depth first, so the item before d is the last descendant of c, which is c1,
        // even though c is disabled.
        Assert.Same( c1, control.GetPreviousItem( d ) );
        Assert.Null( control.GetPreviousItem( a ) );
        Assert.Null( control.GetNextItem( e ) );
        // Visible direct members only.
        Assert.Same( b, control.Items.GetFirstItem( SmartItemState.Visible ) );
        Assert.Same( d, control.Items.GetLastItem( SmartItemState.Visible ) );

        // Sub-items of a hidden or disabled item are skipped too; at the ends the selection stays.
        control.SelectedItem = b;
        // b is the first selectable item because a is hidden, so moving back keeps b selected
        // rather than clearing the selection.
        control.SelectPreviousItem();
        Assert.Same( b, control.SelectedItem );
        // From b, the next step skips c, which is disabled, and its child c1, and lands on d.
        control.SelectNextItem();
        Assert.Same( d, control.SelectedItem );
        // The first step goes from d into its child d1. The second finds nothing further to
        // select, since e is hidden, so d1 stays selected.
        control.SelectNextItem();
        control.SelectNextItem();
        Assert.Same( d1, control.SelectedItem );
        control.Dispose();
      } );
    }

    [Fact]
    public void EnabledChangeIsReportedOnceAndAClearedValueGivesTheDefault()
    {
      Ui.Run( () =>
      {
        SmartItem item = new SmartItem( "Save" );
        int changes = 0;
        item.EnabledChanged += delegate { changes++; };
        // Only the change from true to false raises the event, giving the count of 1. That count
        // also shows a new item starts enabled and that assigning the current value raises
        // nothing.
        item.Enabled = true;
        item.Enabled = false;
        item.Enabled = false;
        Assert.Equal( 1, changes );

        DateTimePanel time = new DateTimePanel();
        time.Format = "HH";
        // Assigning null does not store null: the getter falls back to the panel's default format,
        // "m".
        time.Format = null;
        Assert.Equal( "m", time.Format );
        time.Dispose();
      } );
    }

    [Fact]
    public void GripGoesToTheLastVisiblePanelOfABottomBarAndHiddenPanelsTakeNoRoom()
    {
      Ui.Run( () =>
      {
        Form form = new Form();
        SmartStatusBar bar = new SmartStatusBar();
        Panel a = new Panel( "x" ), b = new Panel( "x" ), c = new Panel( "x" );
        bar.Items.AddRange( new object[] { a, b, c } );
        form.Controls.Add( bar );
        // c is hidden after the bar is on the form. Its bounds become empty, and b, now the last
        // visible panel, reaches the bar's right edge.
        c.Visible = false;

        Assert.True( c.Bounds.IsEmpty );
        Assert.Equal( bar.Width, b.Bounds.Right );
        // a and b hold the same text, so the difference is the grip. In the bar's starting
        // position, b's ideal width is a's plus SystemInformation.VerticalScrollBarWidth.
        Assert.Equal( a.IdealSize.Width + SystemInformation.VerticalScrollBarWidth, b.IdealSize.Width );
        // Docked at the top, the bar draws no grip, so the two identical panels measure the same.
        bar.Dock = DockStyle.Top;
        Assert.Equal( a.IdealSize.Width, b.IdealSize.Width );
        form.Dispose();
      } );
    }

    [Fact]
    public void OnlyTheLastClickedGroupIsOpen()
    {
      Ui.Run( () =>
      {
        SmartOutlookShortcutBar bar = new SmartOutlookShortcutBar();
        // The bar is sized once up front, so the bounds checked below come from this 150 by 300
        // layout.
        bar.Size = new Size( 150, 300 );
        Group[] groups = { new Group( "Mail" ), new Group( "Notes" ), new Group( "Tasks" ) };
        foreach( Group group in groups )
          group.Items.Add( new SmartItem( "Open" ) );
        bar.Items.AddRange( groups );

        // Notes is clicked, then Tasks. Only Tasks' item ends with bounds, so each click closes
        // the group that was open before it, Mail included.
        groups[ 1 ].DoClick();
        groups[ 2 ].DoClick();
        Assert.Equal( new[] { true, true, false }, groups.Select( group => group.Items[ 0 ].Bounds.IsEmpty ) );
        // The last group has no next one.
        Assert.Null( bar.AccessibilityObject.GetChild( 2 ).Navigate( AccessibleNavigation.Next ) );
        bar.Dispose();
      } );
    }

    [Fact]
    public void OpenMenuClosesOnEscapeOnItsItemAndOnAPressOutside()
    {
      // The menu is built outside Ui.Show, and bar is captured from the window delegate so the
      // press helper can click on it.
      MainMenuItem file = new MainMenuItem( "File" );
      file.Items.Add( new MenuItem( "New" ) );
      SmartMenuBar bar = null;
      Form form = Ui.Show( () =>
      {
        Form window = new Form();
        bar = new SmartMenuBar();
        bar.Items.Add( file );
        window.Controls.Add( bar );
        return window;
      } );
      // File's location is read once on the window thread, and every press is placed relative to
      // it in the bar's coordinates.
      Point item = Ui.Run( () => file.Bounds.Location );
      // The drop-down is an owned form of the window, so the menu counts as open while any owned
      // form is visible.
      Func<bool> open = () => form.OwnedForms.Any( menu => menu.Visible );
      // xdotool waits for the pointer to move: each press is at another point.
      Action<int> press = x => Ui.Click( bar, new Point( item.X + x, item.Y + 5 ) );

      // The first round opens the menu with a press and closes it with Escape.
      press( 5 );
      Assert.True( Ui.WaitFor( open ) );
      Ui.Xdotool( "key Escape" );
      Assert.True( Ui.WaitFor( () => !open() ) );

      // The second round opens the menu and then presses the same item again to close it.
      press( 7 );
      Assert.True( Ui.WaitFor( open ) );
      press( 9 );
      Assert.True( Ui.WaitFor( () => !open() ) );

      press( 5 );
      Assert.True( Ui.WaitFor( open ) );
      // The third round opens the menu and closes it with a press on the form at (100, 150), away
      // from the File item.
      Ui.Click( form, new Point( 100, 150 ) );
      Assert.True( Ui.WaitFor( () => !open() ) );
    }
  }
}
