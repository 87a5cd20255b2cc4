/*
 * Copies the grid's selected rows to the clipboard as tab-separated text, under a header line
 * built from every column title. Each value is followed by a tab, so every line, the header
 * included, ends with a trailing tab.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Xceed.Grid;

namespace SysCompare
{
    static class Copy
    {
        internal static void ToClipboard(GridControl grid)
        {
            DataObject dataObject = new DataObject();
            StringBuilder builder = new StringBuilder();

            //Header line from the column titles
            foreach (Column column in grid.Columns)
            {
                // A title can span several lines, and a newline inside it would split the header
                // row, so each newline becomes a space.
                builder.Append(column.Title.Replace("\n", " ") + "\t");
            }
            builder.AppendLine();

            //One tab separated line per selected row
            foreach (CellRow row in grid.SelectedRows)
            {
                foreach (Cell cell in row.Cells)
                {
                    if (cell.Value != null)
                    {
                        builder.Append(cell.Value.ToString() + "\t");
                    }
                    else
                    {
                        // A null cell still emits its tab, which keeps the later values under the
                        // right column.
                        builder.Append("\t");
                    }
                }
                builder.AppendLine();
            }

            // The text is stored only under DataFormats.Text.
            dataObject.SetData(DataFormats.Text, builder.ToString());
            Clipboard.SetDataObject(dataObject);
        }
    }
}
