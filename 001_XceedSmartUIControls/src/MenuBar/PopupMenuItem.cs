namespace Xceed.SmartUI.Controls.MenuBar
{
  /// <summary>
  /// A menu item whose items open beside it when the mouse moves onto it.
  /// </summary>
  public class PopupMenuItem : MenuItem
  {
    public PopupMenuItem()
    {
    }

    public PopupMenuItem( string text )
      : base( text )
    {
    }
  }
}
