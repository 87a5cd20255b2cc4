namespace Xceed.SmartUI.Controls.ExplorerTaskPane
{
  /// <summary>
  /// Default spacing of the explorer task pane, in pixels.
  /// </summary>
  public sealed class ExplorerTaskPaneConstants
  {
    public const int LeftMargin = 12;
    public const int GroupSpacing = 15;

    private ExplorerTaskPaneConstants()
    {
    }
  }
}
