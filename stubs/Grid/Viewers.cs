// Stands in for the grid library's cell viewer manager: the grid draws a cell in the look of its control.
using System.Windows.Forms;

namespace Xceed.Grid.Viewers
{
	/// <summary>Shows a cell's value in the look of a control; the grid draws a LinkLabel's as a link.</summary>
	public class CellViewerManager
	{
		public CellViewerManager(Control control, string propertyName)
		{
			Control = control;
		}

		public Control Control { get; }
	}
}
