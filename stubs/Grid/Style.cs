// Stands in for the grid library's style sheets, splitter, row selector pane and licenser.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Xceed.Grid
{
	public class GridElementStyle
	{
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
	}

	public class VisualGridElementStyle : GridElementStyle
	{
	}

	/// <summary>Colours of a grid; data row i uses DataRows[i % Count]. A new sheet has no colours.</summary>
	public class StyleSheet
	{
		internal Color Header = SystemColors.Control, HeaderText = SystemColors.ControlText, Lines = SystemColors.ControlDark;

		public List<VisualGridElementStyle> DataRows { get; } = new List<VisualGridElementStyle>();

		private static StyleSheet Make(Color header, Color headerText, Color lines, Color text, params Color[] rows)
		{
			StyleSheet sheet = new StyleSheet { Header = header, HeaderText = headerText, Lines = lines };
			foreach (Color back in rows)
				sheet.DataRows.Add(new VisualGridElementStyle { BackColor = back, ForeColor = text });
			return sheet;
		}

		public static StyleSheet Office2007Blue
		{
			get { return Make(Color.FromArgb(208, 224, 245), Color.FromArgb(21, 66, 139), Color.FromArgb(158, 182, 206), Color.Black, Color.White); }
		}

		public static StyleSheet Army
		{
			get { return Make(Color.FromArgb(85, 107, 47), Color.White, Color.FromArgb(128, 128, 96), Color.Black, Color.FromArgb(240, 240, 220), Color.FromArgb(218, 218, 186)); }
		}

		public static StyleSheet Classic
		{
			get { return Make(SystemColors.Control, Color.Black, Color.Gray, Color.Black, Color.White); }
		}

		public static StyleSheet Gradient
		{
			get { return Make(Color.SteelBlue, Color.White, Color.LightSteelBlue, Color.Black, Color.FromArgb(240, 246, 255), Color.FromArgb(214, 230, 250)); }
		}

		public static StyleSheet InverseGreen
		{
			get { return Make(Color.FromArgb(0, 64, 0), Color.Lime, Color.DarkGreen, Color.Lime, Color.Black, Color.FromArgb(0, 32, 0)); }
		}

		public static StyleSheet Sunshine
		{
			get { return Make(Color.Orange, Color.Black, Color.Goldenrod, Color.Black, Color.LightYellow, Color.FromArgb(255, 236, 170)); }
		}

		public static StyleSheet Tan
		{
			get { return Make(Color.Tan, Color.Black, Color.BurlyWood, Color.Black, Color.Linen, Color.AntiqueWhite); }
		}

		public static StyleSheet Terminal
		{
			get { return Make(Color.DimGray, Color.White, Color.Gray, Color.Silver, Color.Black); }
		}

		public static StyleSheet TheBlues
		{
			get { return Make(Color.Navy, Color.White, Color.SteelBlue, Color.Navy, Color.FromArgb(224, 232, 250), Color.FromArgb(196, 212, 242)); }
		}

		public static StyleSheet TheLargeBlues
		{
			get { return Make(Color.MidnightBlue, Color.White, Color.RoyalBlue, Color.Black, Color.AliceBlue, Color.LightSteelBlue); }
		}
	}

	/// <summary>Splitter after the first Position columns, which then stay put when scrolling.</summary>
	public class FixedColumnSplitter
	{
		private readonly GridControl grid;
		private bool visible;
		private int position;

		internal FixedColumnSplitter(GridControl grid)
		{
			this.grid = grid;
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; grid.Changed(); }
		}

		public int Position
		{
			get { return position; }
			set
			{
				if (value < 0 || value > grid.Columns.Count)
					throw new ArgumentOutOfRangeException("value");
				position = value;
				grid.Changed();
			}
		}
	}

	/// <summary>The strip left of the rows that shows the error glyphs.</summary>
	public class RowSelectorPane
	{
		public int Width
		{
			get { return 20; }
		}
	}

	public static class Licenser
	{
		public static string LicenseKey { get; set; }
	}
}
