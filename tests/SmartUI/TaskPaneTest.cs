/*
 * Lays out a task pane in memory and checks where its groups sit. The first group starts 12 px in
 * from the top-left corner, and its child begins right under the header. The next group starts 15
 * px below the end of the previous group's items.
 */
using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ExplorerTaskPane;
using Xunit;

namespace Tests.SmartUI
{
  public class TaskPaneTest
  {
    [Fact]
    public void GroupsSitInsideTheMarginsWithSpacingBetween()
    {
      Ui.Run( () =>
      {
        SmartExplorerTaskPane pane = new SmartExplorerTaskPane();
        pane.Size = new System.Drawing.Size( 200, 300 );
        SmartItem files = new SmartItem( "File tasks" ), places = new SmartItem( "Other places" ), rename = new SmartItem( "Rename" );
        files.Items.Add( rename );
        pane.Items.AddRange( new object[] { files, places } );

        Assert.Equal( new System.Drawing.Point( 12, 12 ), files.Bounds.Location );
        Assert.Equal( files.Bounds.Bottom, rename.Bounds.Top );
        // For example, places.Top must equal rename.Bottom + 15.
        Assert.Equal( rename.Bounds.Bottom + 15, places.Bounds.Top );
        pane.Dispose();
      } );
    }
  }
}
