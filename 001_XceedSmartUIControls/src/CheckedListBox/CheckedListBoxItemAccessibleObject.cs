/*
 * Reports the ListItem role and adds the Checked flag to the base states whenever the owning
 * CheckedListBoxItem is checked.
 */
namespace Xceed.SmartUI.Controls.CheckedListBox {
  using System.Windows.Forms;

  internal class CheckedListBoxItemAccessibleObject : SmartItemAccessibleObject {
    public CheckedListBoxItemAccessibleObject(CheckedListBoxItem owner) : base(owner) {      
    }

    protected override AccessibleRole GetRoleCore() {
      return AccessibleRole.ListItem;
    }

    protected override AccessibleStates GetStateCore() {
      AccessibleStates state = base.GetStateCore();
      CheckedListBoxItem item = Owner as CheckedListBoxItem;
      if (item != null && item.Checked) {
        state |= AccessibleStates.Checked;
      }

      return state;
    }
  }
}
