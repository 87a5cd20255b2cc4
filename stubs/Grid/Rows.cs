// Stands in for the grid library's rows, cells and columns: plain objects that the grid control paints.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xceed.Grid.Reporting;
using Xceed.Grid.Viewers;

namespace Xceed.Grid
{
	public enum ColumnTypes { All }

	public enum SortDirection { None, Ascending, Descending }

	public enum AutoHeightMode { None, Auto }

	/// <summary>A row of the grid: a header band or a data row.</summary>
	public abstract class Row
	{
	}

	/// <summary>Header band where columns would be dragged to group; painted as an empty band.</summary>
	public class GroupByRow : Row
	{
	}

	/// <summary>A row made of cells, one per column.</summary>
	public abstract class CellRow : Row
	{
		public List<Cell> Cells { get; } = new List<Cell>();
	}

	/// <summary>The header row that shows the column titles.</summary>
	public class ColumnManagerRow : CellRow
	{
		public bool WordWrap { get; set; }
		public AutoHeightMode AutoHeightMode { get; set; }
	}

	/// <summary>A data row, made by DataRows.AddNew or by SetDataBinding.</summary>
	public class DataRow : CellRow
	{
		internal GridControl Grid;
		internal bool Selected;
		private ReportStyle reportStyle;

		internal DataRow()
		{
		}

		/// <summary>Text of the error glyph shown in the row selector; null for none.</summary>
		public string ErrorDescription { get; set; }

		/// <summary>Text colour of the row; it wins over the style sheet when set.</summary>
		public Color ForeColor { get; set; }

		public ReportStyle ReportStyle
		{
			get { return reportStyle ?? (reportStyle = new ReportStyle()); }
		}

		public void EndEdit()
		{
			Grid.Changed();
		}
	}

	public abstract class Cell
	{
		public object Value { get; set; }
		public object Tag { get; set; }

		/// <summary>Shows the value through a control's look (a LinkLabel draws it as a link).</summary>
		public CellViewerManager CellViewerManager { get; set; }

		public event EventHandler Click, MouseEnter, MouseLeave;

		/// <summary>Raises Click (0), MouseEnter (1) or MouseLeave (2) with the cell as sender.</summary>
		internal void Raise(int kind)
		{
			EventHandler handler = kind == 0 ? Click : kind == 1 ? MouseEnter : MouseLeave;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	public class DataCell : Cell
	{
	}

	public class Column
	{
		internal GridControl Grid;
		private int width = 100;
		private SortDirection sortDirection;

		public Column(string fieldName)
		{
			Title = fieldName;
		}

		/// <summary>Header text; may hold "\n" line breaks.</summary>
		public string Title { get; set; }

		public int Width
		{
			get { return width; }
			set { width = value; Grid.Changed(); }
		}

		public SortDirection SortDirection
		{
			get { return sortDirection; }
			set { sortDirection = value; Grid.Changed(); }
		}

		/// <summary>Pixel width that fits the title and every cell of the column.</summary>
		public int GetFittedWidth()
		{
			Font font = Grid.Font;
			int index = Grid.Columns.IndexOf(this);
			int fitted = TextRenderer.MeasureText(Title, font).Width;
			foreach (string text in Grid.DataRows.Select(r => Convert.ToString(r.Cells[index].Value)).Distinct())
				fitted = Math.Max(fitted, TextRenderer.MeasureText(text, font).Width);
			return fitted + 8;
		}
	}

	public class ColumnList : List<Column>
	{
		private readonly GridControl grid;

		internal ColumnList(GridControl grid)
		{
			this.grid = grid;
		}

		public new void Add(Column column)
		{
			column.Grid = grid;
			base.Add(column);
			grid.Changed();
		}

		public void Clear(ColumnTypes types)
		{
			Clear();
			grid.Changed();
		}
	}

	public class DataRowList : List<DataRow>
	{
		private readonly GridControl grid;

		internal DataRowList(GridControl grid)
		{
			this.grid = grid;
		}

		/// <summary>Appends a row with one empty DataCell per column.</summary>
		public DataRow AddNew()
		{
			DataRow row = new DataRow { Grid = grid };
			foreach (Column column in grid.Columns)
				row.Cells.Add(new DataCell());
			Add(row);
			return row;
		}
	}

	/// <summary>The selected data rows, in display order.</summary>
	public class SelectedRowList : IEnumerable<DataRow>
	{
		private readonly GridControl grid;

		internal SelectedRowList(GridControl grid)
		{
			this.grid = grid;
		}

		public int Count
		{
			get { return Enumerable.Count(this); }
		}

		public void Clear()
		{
			grid.SelectRows(null, false, false);
		}

		public IEnumerator<DataRow> GetEnumerator()
		{
			return grid.DataRows.Where(r => r.Selected).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
