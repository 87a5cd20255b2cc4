/*
 * Reports every status-bar panel to accessibility clients with the Pane role and leaves all other
 * behavior to SmartItemAccessibleObject.
 */
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  internal class PanelAccessibleObject : SmartItemAccessibleObject
  {
    public PanelAccessibleObject( Panel owner )
      : base( owner )
    {
    }


    protected override AccessibleRole GetRoleCore()
    {
      return AccessibleRole.Pane;
    }
  }
}
