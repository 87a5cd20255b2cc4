/*
 * Exposes the checked list box as a List and lets keyboard navigation move between its children by
 * index.
 */
namespace Xceed.SmartUI.Controls.CheckedListBox {
  using System.Windows.Forms;
  using System.Security.Permissions;

  // Accessibility Support for the SmartCheckedListBox
  internal class SmartCheckedListBoxAccessibleObject : SmartControlAccessibleObject, IAccessibleChildNavigationSupport {

    public SmartCheckedListBoxAccessibleObject(SmartCheckedListBox smartCheckedListBox) : base( smartCheckedListBox ) {
    }

    public override AccessibleRole Role {
      get {
        return AccessibleRole.List;
      }
    }


    // Keyboard Navigation Support
    AccessibleObject IAccessibleChildNavigationSupport.NavigateTo(AccessibleObject referenceChild, AccessibleNavigation direction) {

      // Up and Previous return the child just before the reference child's index, Down and Next
      // the one just after; any other direction yields null.
      switch (direction) {
        case AccessibleNavigation.Up:
        case AccessibleNavigation.Previous:{
            return GetChild( GetChildIndex( referenceChild ) - 1 );
          }

        case AccessibleNavigation.Down:
        case AccessibleNavigation.Next: {
            return GetChild( GetChildIndex( referenceChild ) + 1 );
          }

        default: {
            return null;
          }
      }
    }
  }
}
