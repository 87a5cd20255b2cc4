/*
 * Shows a real window holding a two-group shortcut bar and drives it with pointer clicks. A click
 * on a group header swaps which group is open, and a click on a shortcut raises its Click with the
 * item as sender. Bounds are read through Ui.Run and waited on with Ui.WaitFor, because the clicks
 * are handled on the window thread after Ui.Click returns.
 */
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.OutlookShortcutBar;
using Xunit;

namespace Tests.SmartUI
{
  public class ShortcutBarTest
  {
    [Fact]
    public void ClickingAGroupOpensItAndAShortcutRaisesClick()
    {
      SmartOutlookShortcutBar bar = null;
      Group mail = new Group( "Mail" ), notes = new Group( "Notes" );
      SmartItem inbox = new SmartItem( "Inbox" ), note = new SmartItem( "Note" );
      mail.Items.Add( inbox );
      notes.Items.Add( note );
      object clicked = null;
      // The sender is stored so the test can check that the handler received the item itself.
      note.Click += ( sender, e ) => clicked = sender;
      Ui.Show( () =>
      {
        Form form = new Form();
        bar = new SmartOutlookShortcutBar();
        bar.Items.AddRange( new object[] { mail, notes } );
        form.Controls.Add( bar );
        return form;
      } );
      // The first group is open, the other one's header sits at the bottom.
      Assert.True( Ui.Run( () => inbox.Bounds.Top == mail.Bounds.Bottom && note.Bounds.IsEmpty
        && notes.Bounds.Bottom == bar.ClientSize.Height - 2 ) );

      // The click point is worked out on the window thread: 20 px in from the left and 5 px into
      // the Notes header.
      Ui.Click( bar, Ui.Run( () => new Point( 20, notes.Bounds.Y + 5 ) ) );
      // Once Notes opens, its header moves up directly under Mail's header, and Inbox loses its
      // bounds.
      Assert.True( Ui.WaitFor( () => notes.Bounds.Top == mail.Bounds.Bottom && inbox.Bounds.IsEmpty ) );
      Ui.Click( bar, Ui.Run( () => new Point( 20, note.Bounds.Y + 5 ) ) );
      Assert.True( Ui.WaitFor( () => clicked == note ) );
    }
  }
}
