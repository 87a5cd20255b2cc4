/*
 * Shows a grid's report in a modal dialog, first titling the grid's report settings with the given
 * section name.
 */
using System.Media;
using Xceed.Grid;
using System.Windows.Forms;
using Xceed.Grid.Reporting;

namespace SysCompare
{
    static class PrintHandler
    {
        
        internal static void ShowReportForm(Xceed.Grid.GridControl outputGrid, string sectionName)
        {
            GenerateReportForm gnRepForm = new GenerateReportForm(outputGrid);
            outputGrid.ReportSettings.Title = "SysCompare Report - " + sectionName ;
            gnRepForm.ShowDialog();
            // A form shown with ShowDialog is not disposed when closed, so it is disposed here.
            gnRepForm.Dispose();
        }
    }
}
