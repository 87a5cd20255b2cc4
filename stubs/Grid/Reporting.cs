// Stands in for the grid library's reporting: a print preview of a grid with a Print button.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Xceed.Grid.Reporting
{
	public class ReportSettings
	{
		public string Title { get; set; }
	}

	public class ReportStyle
	{
		public Color ForeColor { get; set; }
	}

	/// <summary>Previews the grid's title, column titles and rows as pages, and prints them.</summary>
	public class GenerateReportForm : Form
	{
		private readonly GridControl grid;
		private readonly PrintPreviewControl preview = new PrintPreviewControl { Dock = DockStyle.Fill };
		private int nextRow;

		public GenerateReportForm(GridControl grid)
		{
			this.grid = grid;
			Size = new Size(800, 700);
			ToolStrip tools = new ToolStrip();
			tools.Items.Add("Print", null, (s, e) => NewDocument().Print());
			Controls.Add(preview);
			Controls.Add(tools);
		}

		/// <summary>The title is set after the constructor, so the preview is made here.</summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Text = grid.ReportSettings.Title;
			preview.Document = NewDocument();
		}

		/// <summary>A document of its own for each use: Mono's preview keeps its controller on the document it shows.</summary>
		private PrintDocument NewDocument()
		{
			PrintDocument document = new PrintDocument { DocumentName = Text };
			document.BeginPrint += (s, e) => nextRow = 0;
			document.PrintPage += PrintPage;
			return document;
		}

		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			// Mono draws text in points on a printer and in hundredths of an inch in a preview, whatever
			// the page unit, so the page unit follows.
			Graphics g = e.Graphics;
			float unit = ((PrintDocument)sender).PrintController.IsPreview ? 1 : 0.72f;
			g.PageUnit = unit < 1 ? GraphicsUnit.Point : GraphicsUnit.Display;
			RectangleF margins = new RectangleF(e.MarginBounds.X * unit, e.MarginBounds.Y * unit, e.MarginBounds.Width * unit, e.MarginBounds.Height * unit);
			float y = margins.Top, lineHeight = grid.Font.GetHeight(g) + 3 * unit;
			float scale = Math.Min(unit * 100 / 96, margins.Width / Math.Max(1, grid.Columns.Sum(c => c.Width)));
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter };
			if (nextRow == 0)
			{
				using (Font titleFont = new Font(grid.Font.FontFamily, 14, FontStyle.Bold))
				{
					g.DrawString(Text, titleFont, Brushes.Black, margins.Left, y);
					y += titleFont.GetHeight(g) + 8;
				}
			}
			using (Font bold = new Font(grid.Font, FontStyle.Bold))
				DrawLine(g, grid.Columns.Select(c => c.Title.Replace("\n", " ")).ToArray(), bold, Brushes.Black, margins.Left, y, lineHeight, scale, format);
			y += lineHeight;
			g.DrawLine(Pens.Black, margins.Left, y, margins.Right, y);
			for (y += 2; nextRow < grid.DataRows.Count && y + lineHeight <= margins.Bottom; nextRow++, y += lineHeight)
			{
				DataRow row = grid.DataRows[nextRow];
				using (Brush brush = new SolidBrush(row.ReportStyle.ForeColor.IsEmpty ? Color.Black : row.ReportStyle.ForeColor))
					DrawLine(g, row.Cells.Select(c => Convert.ToString(c.Value)).ToArray(), grid.Font, brush, margins.Left, y, lineHeight, scale, format);
			}
			e.HasMorePages = nextRow < grid.DataRows.Count;
		}

		private void DrawLine(Graphics g, string[] texts, Font font, Brush brush, float x, float y, float height, float scale, StringFormat format)
		{
			for (int i = 0; i < texts.Length && i < grid.Columns.Count; i++)
			{
				float width = grid.Columns[i].Width * scale;
				g.DrawString(texts[i], font, brush, new RectangleF(x, y, width - 3, height), format);
				x += width;
			}
		}
	}
}
