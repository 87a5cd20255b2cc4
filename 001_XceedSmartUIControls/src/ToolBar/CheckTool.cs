namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>
  /// A tool that a click turns on or off before Click is raised; drawn sunken while on.
  /// </summary>
  public class CheckTool : Tool
  {
    private bool m_checked;

    public CheckTool()
    {
    }

    public CheckTool( string text )
      : base( text )
    {
    }

    /// <summary>
    /// Setting it raises no Click.
    /// </summary>
    public bool Checked
    {
      get { return m_checked; }
      set
      {
        m_checked = value;
        this.Invalidate();
      }
    }

    internal override bool Down
    {
      get { return m_checked || base.Down; }
    }

    protected override void OnClick( SmartItemClickEventArgs e )
    {
      this.Checked = !m_checked;
      base.OnClick( e );
    }
  }
}
