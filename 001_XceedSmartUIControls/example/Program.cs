/*
 * Builds one window holding four SmartUI controls and runs it. The status bar is filled first, so
 * its first panel exists when the shared click handler is created. That handler writes the clicked
 * item's Text into the panel and is attached only to the nine shortcut items. The list box gets
 * eight fruits: the third is disabled, and the first is both checked and selected. The task pane
 * gets two groups of three sub-items. All controls are added to the form before Application.Run,
 * which blocks until the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Xceed.SmartUI;
using Xceed.SmartUI.Controls.CheckedListBox;
using Xceed.SmartUI.Controls.ExplorerTaskPane;
using Xceed.SmartUI.Controls.OutlookShortcutBar;
using Xceed.SmartUI.Controls.StatusBar;
using Panel = Xceed.SmartUI.Controls.StatusBar.Panel;

namespace SmartUIExample
{
  /// <summary>
  /// One form with a shortcut bar, a checked list box, a task pane and a status bar; a click on a
  /// shortcut or an item shows in the status bar's first panel.
  /// </summary>
  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
      Form form = new Form();
      form.Text = "SmartUI example";
      form.ClientSize = new Size( 560, 320 );

      SmartStatusBar statusBar = new SmartStatusBar();
      Panel message = new Panel( "Ready" );
      message.BackColor = Color.LightYellow;
      message.BorderColor = Color.SteelBlue;
      DateTimePanel time = new DateTimePanel();
      time.Format = "T";
      statusBar.Items.AddRange( new object[] { message, new CapsStatePanel(), new NumStatePanel(), new InsStatePanel(), time } );
      // The handler closes over message. Sender is the clicked SmartItem, because
      // SmartItem.OnClick passes itself as sender.
      SmartItemClickEventHandler show = delegate( object sender, SmartItemClickEventArgs e ) { message.Text = ( (SmartItem)sender ).Text; };

      SmartOutlookShortcutBar shortcutBar = new SmartOutlookShortcutBar();
      shortcutBar.Width = 130;
      foreach( string name in new string[] { "Mail", "Calendar", "Contacts" } )
      {
        Group group = new Group( name );
        // Three shortcuts per group, named "Mail 1" to "Mail 3" and so on, each wired to the same
        // handler.
        for( int i = 1; i <= 3; i++ )
        {
          SmartItem shortcut = new SmartItem( name + " " + i );
          shortcut.Click += show;
          group.Items.Add( shortcut );
        }
        shortcutBar.Items.Add( group );
      }

      SmartCheckedListBox listBox = new SmartCheckedListBox();
      listBox.SetBounds( 140, 10, 180, 120 );
      foreach( string name in new string[] { "Apples", "Pears", "Plums", "Cherries", "Grapes", "Lemons", "Limes", "Figs" } )
        listBox.Items.Add( new CheckedListBoxItem( name ) );
      // Index 2 is "Plums"; while disabled it cannot be selected or clicked.
      listBox.Items[ 2 ].Enabled = false;
      ( (CheckedListBoxItem)listBox.Items[ 0 ] ).Checked = true;
      listBox.SelectedItem = listBox.Items[ 0 ];

      SmartExplorerTaskPane taskPane = new SmartExplorerTaskPane();
      taskPane.SetBounds( 330, 10, 220, 270 );
      taskPane.BackColor = Color.LightSteelBlue;
      foreach( string name in new string[] { "File tasks", "Other places" } )
      {
        // A plain SmartItem serves as a task pane group here; its three sub-items go into its own
        // Items collection.
        SmartItem group = new SmartItem( name );
        group.Items.AddRange( new object[] { new SmartItem( "Rename" ), new SmartItem( "Move" ), new SmartItem( "Delete" ) } );
        taskPane.Items.Add( group );
      }

      form.Controls.AddRange( new Control[] { listBox, taskPane, shortcutBar, statusBar } );
      Application.Run( form );
    }
  }
}
