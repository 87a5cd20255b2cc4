namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>
  /// A tool for a drop-down list; only its construction and text are used.
  /// </summary>
  public class ComboBoxTool : Tool
  {
    public ComboBoxTool()
    {
    }

    public ComboBoxTool( string text )
      : base( text )
    {
    }
  }
}
