/*
 * Lists every scan in MainForm.ArrayOfNodes as a check box, next to a name box preset to "Custom
 * Comparison". When OK is clicked, the ticked entries are copied into SelectedNodes, which the
 * caller reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SysCompare
{
    /// <summary>
    /// Picks some of the scanned computers and a name for the custom comparison folder that
    /// MainForm then makes from them.
    /// </summary>
    internal class CustomDifferenceSelector : Form
    {
        private CheckedListBox listNodes = new CheckedListBox();
        private TextBox textViewName = new TextBox();
        private List<ComputerScan> selectedNodes = new List<ComputerScan>();

        /// <summary>
        /// The ticked computers, filled when OK is clicked.
        /// </summary>
        internal List<ComputerScan> SelectedNodes
        {
            get { return selectedNodes; }
        }

        /// <summary>
        /// The name of the custom comparison folder.
        /// </summary>
        internal string ViewName
        {
            get { return textViewName.Text; }
        }

        internal CustomDifferenceSelector()
        {
            InitializeComponent();
            foreach (ComputerScan node in MainForm.ArrayOfNodes)
            {
                // Items are added in ArrayOfNodes order, so a checked index maps straight back to
                // the same scan in buttonOK_Click.
                listNodes.Items.Add(node.Name + " at " + node.ScannedTime);
            }
        }

        private void InitializeComponent()
        {
            TableLayoutPanel page = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            Label label = new Label { Text = "Computers to compare:", AutoSize = true };
            listNodes.Dock = DockStyle.Fill;
            listNodes.Height = 150;
            listNodes.CheckOnClick = true;
            textViewName.Text = "Custom Comparison";
            textViewName.Width = 220;
            Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttonOK.Click += new EventHandler(buttonOK_Click);
            page.Controls.Add(label);
            page.SetColumnSpan(label, 2);
            page.Controls.Add(listNodes);
            page.SetColumnSpan(listNodes, 2);
            page.Controls.Add(new Label { Text = "View name", AutoSize = true, Anchor = AnchorStyles.Left });
            page.Controls.Add(textViewName);
            page.Controls.Add(buttonOK);
            page.Controls.Add(buttonCancel);
            this.Controls.Add(page);
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(320, 300);
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Custom Comparison";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // This relies on ArrayOfNodes keeping the order and length it had when the list was
            // filled.
            foreach (int index in listNodes.CheckedIndices)
            {
                selectedNodes.Add(MainForm.ArrayOfNodes[index]);
            }
        }
    }
}
