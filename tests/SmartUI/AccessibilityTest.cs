/*
 * Checks the accessibility objects of three SmartUI controls, none of them placed on a form, all
 * inside one Ui.Run. The checked list box gives a List with ListItem children that carry Checked
 * and navigate Down. The shortcut bar's groups navigate to the previous group, and a status bar
 * panel is a Pane.
 */
using System.Windows.Forms;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.CheckedListBox;
using Xceed.SmartUI.Controls.OutlookShortcutBar;
using Xceed.SmartUI.Controls.StatusBar;
using Xunit;

namespace Tests.SmartUI
{
  public class AccessibilityTest
  {
    [Fact]
    public void ControlsGiveTheirItemsObjectsAndNavigateBetweenThem()
    {
      Ui.Run( () =>
      {
        SmartCheckedListBox box = new SmartCheckedListBox();
        CheckedListBoxItem first = new CheckedListBoxItem( "First" );
        first.Checked = true;
        box.Items.AddRange( new object[] { first, new CheckedListBoxItem( "Second" ) } );
        AccessibleObject list = box.AccessibilityObject;
        Assert.Equal( AccessibleRole.List, list.Role );
        Assert.Equal( 2, list.GetChildCount() );
        AccessibleObject item = list.GetChild( 0 );
        Assert.Equal( AccessibleRole.ListItem, item.Role );
        // State is masked so that other flags set on the item do not affect the comparison; only
        // the Checked bit is tested.
        Assert.Equal( AccessibleStates.Checked, item.State & AccessibleStates.Checked );
        // Assert.Same requires navigation to return the very object that GetChild returns, not
        // just an equal one.
        Assert.Same( list.GetChild( 1 ), item.Navigate( AccessibleNavigation.Down ) );
        // From the first item, Up and Left both give null.
        Assert.Null( item.Navigate( AccessibleNavigation.Up ) );
        Assert.Null( item.Navigate( AccessibleNavigation.Left ) );

        SmartOutlookShortcutBar bar = new SmartOutlookShortcutBar();
        bar.Items.AddRange( new object[] { new Group( "Mail" ), new Group( "Notes" ) } );
        AccessibleObject groups = bar.AccessibilityObject;
        Assert.Same( groups.GetChild( 0 ), groups.GetChild( 1 ).Navigate( AccessibleNavigation.Previous ) );

        SmartStatusBar status = new SmartStatusBar();
        status.Items.Add( new NumStatePanel() );
        Assert.Equal( AccessibleRole.Pane, status.AccessibilityObject.GetChild( 0 ).Role );
        // The controls are disposed inside the same Ui.Run that created them.
        box.Dispose();
        bar.Dispose();
        status.Dispose();
      } );
    }
  }
}
