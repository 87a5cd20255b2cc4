/*
 * Describes a key-state panel to accessibility clients as a pane that adds the Checked state while
 * its key is toggled on.
 */
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;

using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.StatusBar
{
  internal class KeyStatePanelAccessibleObject : SmartItemAccessibleObject
  {
    public KeyStatePanelAccessibleObject( KeyStatePanel owner )
      : base( owner )
    {
    }

    protected override AccessibleRole GetRoleCore()
    {
      return AccessibleRole.Pane;
    }

    protected override AccessibleStates GetStateCore()
    {
      AccessibleStates state = base.GetStateCore();

      // The cast holds because the constructor only accepts a KeyStatePanel owner.
      if( ( (KeyStatePanel)this.Owner ).Activated )
        state |= AccessibleStates.Checked;

      return state;
    }
  }
}
