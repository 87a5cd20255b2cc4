namespace Xceed.SmartUI.Controls.TabStrip
{
  /// <summary>
  /// A tab of a tab strip; only its construction and text are used.
  /// </summary>
  public class Tab : SmartItem
  {
    public Tab()
    {
    }

    public Tab( string text )
      : base( text )
    {
    }
  }
}
