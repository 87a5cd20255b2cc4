/*
 * Drives a shown checked list box of twelve items, with the first and last disabled, using real
 * mouse and key input. A click checks and selects item 1 and space unchecks it. The arrow, End,
 * Home, Next and Prior keys then move the selection past the disabled ends.
 */
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.CheckedListBox;
using Xunit;

namespace Tests.SmartUI
{
  public class CheckedListBoxTest
  {
    [Fact]
    public void ChecksByMouseAndSpaceAndMovesBySkippingDisabledItems()
    {
      SmartCheckedListBox box = null;
      Ui.Show( () =>
      {
        Form form = new Form();
        box = new SmartCheckedListBox();
        for( int i = 0; i < 12; i++ )
          box.Items.Add( new CheckedListBoxItem( "Item " + i ) );
        box.Items[ 0 ].Enabled = box.Items[ 11 ].Enabled = false;
        form.Controls.Add( box );
        return form;
      } );
      CheckedListBoxItem first = (CheckedListBoxItem)box.Items[ 1 ];
      // Bounds are read inside Ui.Run. The point is 30 pixels into item 1 and 5 pixels below its
      // top margin, so it lands on the item rather than the margin.
      Point point = Ui.Run( () => new Point( first.Bounds.X + 30, first.Bounds.Y + box.Items.Margins.Top + 5 ) );
      Ui.Click( box, point );
      Assert.True( Ui.WaitFor( () => first.Checked && first.Selected ) );

      Ui.Xdotool( "key space" );
      Assert.True( Ui.WaitFor( () => !first.Checked ) );

      string[] keys = { "Down", "Up", "Up", "End", "Home" };
      // Down goes from 1 to 2, then Up returns to 1. A second Up stays on 1 because item 0 is
      // disabled. End stops at 10, before disabled 11, and Home stops at 1.
      SmartItem[] selected = { box.Items[ 2 ], first, first, box.Items[ 10 ], first };
      for( int i = 0; i < selected.Length; i++ )
      {
        Ui.Xdotool( "key " + keys[ i ] );
        Assert.True( Ui.WaitFor( () => box.SelectedItem == selected[ i ] ), keys[ i ] );
      }
      Ui.Xdotool( "key Next" );
      // Next pages down, so the test only checks that the selection lies below item 3, not which
      // item it is.
      Assert.True( Ui.WaitFor( () => box.Items[ 3 ].Bounds.Y < box.SelectedItem.Bounds.Y ) );
      Ui.Xdotool( "key Prior" );
      Assert.True( Ui.WaitFor( () => box.SelectedItem == first ) );
    }
  }
}
