/*
 * Exposes the shortcut bar to accessibility clients as a list whose children can be walked one
 * step at a time.
 */
using System.Windows.Forms;

namespace Xceed.SmartUI.Controls.OutlookShortcutBar
{
  internal class SmartOutlookShortcutBarAccessibleObject : SmartControlAccessibleObject, IAccessibleChildNavigationSupport
  {
    public SmartOutlookShortcutBarAccessibleObject( SmartOutlookShortcutBar smartOutlookShortcutBar )
      : base( smartOutlookShortcutBar )
    {
    }

    public override AccessibleRole Role
    {
      get
      {
        return AccessibleRole.List;
      }
    }

    /// <summary>
    /// Up and Previous both give the child just before referenceChild, and Down and Next the one
    /// just after, by its index among this object's children; any other direction returns null.
    /// </summary>
    AccessibleObject IAccessibleChildNavigationSupport.NavigateTo( AccessibleObject referenceChild, AccessibleNavigation direction )
    {
      switch( direction )
      {
        case AccessibleNavigation.Up:
        case AccessibleNavigation.Previous:
          {
            return this.GetChild( this.GetChildIndex( referenceChild ) -1 );
          }
        case AccessibleNavigation.Down:
        case AccessibleNavigation.Next:
          {
            return this.GetChild( this.GetChildIndex( referenceChild ) +1 );
          }
      }
      return null;
    }
  }
}
