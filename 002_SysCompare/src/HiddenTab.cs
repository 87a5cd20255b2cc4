using System.Drawing;
using System.Windows.Forms;

namespace HiddenTabs
{
	/// <summary>
	/// A tab control whose pages fill the whole control at run time, so the tab headers are
	/// hidden and the program switches pages itself.
	/// </summary>
	internal class HiddenTab : TabControl
	{
		public override Rectangle DisplayRectangle
		{
			get { return DesignMode ? base.DisplayRectangle : ClientRectangle; }
		}
	}
}
