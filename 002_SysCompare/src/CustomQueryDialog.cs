/*
 * Edits two stored collections from UserOptions, the custom WMI queries and the custom registry
 * queries, through a four-column table of lists, input rows and Add/Remove buttons. Every Add or
 * Remove reads the whole dictionary from UserOptions, changes it, assigns it back and then refills
 * both lists with ShowQueries, so the lists follow what was stored. Entries are keyed by query
 * name, which is also each list's first column and the key that Remove uses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SysCompare
{
    /// <summary>
    /// Lists, adds and removes the custom WMI queries (run in root\CIMV2) and the custom registry
    /// queries in UserOptions; each change is stored at once and the next scan runs them.
    /// </summary>
    internal class CustomQueryDialog : Form
    {
        private ListView listWmi = new ListView(), listRegistry = new ListView();
        private TextBox textWmiName = new TextBox(), textWql = new TextBox(), textRegistryName = new TextBox(), textKey = new TextBox();
        private ComboBox comboHive = new ComboBox();
        private CheckBox checkSubKeys = new CheckBox();

        internal CustomQueryDialog()
        {
            InitializeComponent();
            ShowQueries();
        }

        /// <summary>
        /// Controls fill the four-column table left to right in the order they are added, so the
        /// order of the AddList, AddRow and AddButtons calls is the order on screen; the hive list
        /// starts on LocalMachine.
        /// </summary>
        private void InitializeComponent()
        {
            TableLayoutPanel page = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4 };
            comboHive.DropDownStyle = ComboBoxStyle.DropDownList;
            comboHive.Items.AddRange(new object[] { RegistryHive.LocalMachine, RegistryHive.CurrentUser, RegistryHive.ClassesRoot,
                RegistryHive.CurrentConfig, RegistryHive.Users });
            comboHive.SelectedIndex = 0;
            checkSubKeys.Text = "Include subkeys";
            AddList(page, listWmi, "WMI queries (root\\CIMV2)", "Name", "Query");
            AddRow(page, "Name", textWmiName, "Query", textWql);
            AddButtons(page, new EventHandler(buttonAddWmi_Click), new EventHandler(buttonRemoveWmi_Click));
            AddList(page, listRegistry, "Registry queries", "Name", "Hive", "Key", "Subkeys");
            AddRow(page, "Name", textRegistryName, "Hive", comboHive);
            AddRow(page, "Key", textKey, "", checkSubKeys);
            AddButtons(page, new EventHandler(buttonAddRegistry_Click), new EventHandler(buttonRemoveRegistry_Click));
            Button buttonClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            page.Controls.Add(buttonClose);
            page.SetColumnSpan(buttonClose, 4);
            this.Controls.Add(page);
            this.CancelButton = buttonClose;
            this.ClientSize = new System.Drawing.Size(600, 480);
            this.MaximizeBox = this.MinimizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Custom Queries";
        }

        /// <summary>
        /// The title and the details list each span all four columns, so each takes a whole row;
        /// every column is 130 pixels wide.
        /// </summary>
        private void AddList(TableLayoutPanel page, ListView list, string title, params string[] columns)
        {
            Label label = new Label { Text = title, AutoSize = true };
            page.Controls.Add(label);
            page.SetColumnSpan(label, 4);
            list.View = View.Details;
            list.FullRowSelect = list.HideSelection = true;
            list.MultiSelect = false;
            list.Dock = DockStyle.Fill;
            list.Height = 120;
            foreach (string column in columns)
            {
                list.Columns.Add(column, 130);
            }
            page.Controls.Add(list);
            page.SetColumnSpan(list, 4);
        }

        /// <summary>
        /// Takes exactly one table row of four cells, which keeps the rows after it aligned.
        /// </summary>
        private void AddRow(TableLayoutPanel page, string label1, Control field1, string label2, Control field2)
        {
            page.Controls.Add(new Label { Text = label1, AutoSize = true, Anchor = AnchorStyles.Left });
            page.Controls.Add(field1);
            page.Controls.Add(new Label { Text = label2, AutoSize = true, Anchor = AnchorStyles.Left });
            page.Controls.Add(field2);
            field1.Width = field2.Width = 220;
        }

        private void AddButtons(TableLayoutPanel page, EventHandler add, EventHandler remove)
        {
            Button buttonAdd = new Button { Text = "Add" }, buttonRemove = new Button { Text = "Remove" };
            buttonAdd.Click += add;
            buttonRemove.Click += remove;
            page.Controls.Add(buttonAdd);
            page.Controls.Add(buttonRemove);
            // Remove spans the last three columns, so Add and Remove fill one row and the next
            // control starts a fresh row.
            page.SetColumnSpan(buttonRemove, 3);
        }

        /// <summary>
        /// Fills both lists from the stored queries.
        /// </summary>
        private void ShowQueries()
        {
            listWmi.Items.Clear();
            // Rows appear in the dictionary's enumeration order and are not sorted.
            foreach (WMIQuery query in UserOptions.CustomQueries.Values)
            {
                listWmi.Items.Add(new ListViewItem(new string[] { query.QueryName, query.QuerySyntax }));
            }
            listRegistry.Items.Clear();
            foreach (WMIRegistry query in UserOptions.CustomRegistryQueries.Values)
            {
                listRegistry.Items.Add(new ListViewItem(new string[] { query.QueryName, query.RegistryBase.ToString(), query.QuerySyntax,
                    query.IncludeSubRegistryKeys.ToString() }));
            }
        }

        /// <summary>
        /// The names become registry key names under the options key, so they are stripped of
        /// special characters.
        /// </summary>
        private void buttonAddWmi_Click(object sender, EventArgs e)
        {
            // The indexer assigns by key, so an existing name is overwritten rather than
            // duplicated: adding "Disks" twice leaves one entry that holds the second query.
            Dictionary<string, WMIQuery> queries = UserOptions.CustomQueries;
            WMIQuery query = new WMIQuery();
            query.QueryName = MainForm.RemoveSpecialCharacters(textWmiName.Text);
            query.QuerySyntax = textWql.Text;
            queries[query.QueryName] = query;
            // The changed dictionary is assigned back, so UserOptions stores it before the lists
            // are refilled.
            UserOptions.CustomQueries = queries;
            ShowQueries();
        }

        private void buttonRemoveWmi_Click(object sender, EventArgs e)
        {
            Dictionary<string, WMIQuery> queries = UserOptions.CustomQueries;
            foreach (ListViewItem item in listWmi.SelectedItems)
            {
                // item.Text is the first column, the stripped name, so it matches the dictionary
                // key; MultiSelect is off, so at most one entry is removed.
                queries.Remove(item.Text);
            }
            UserOptions.CustomQueries = queries;
            ShowQueries();
        }

        private void buttonAddRegistry_Click(object sender, EventArgs e)
        {
            Dictionary<string, WMIRegistry> queries = UserOptions.CustomRegistryQueries;
            WMIRegistry query = new WMIRegistry();
            query.QueryName = MainForm.RemoveSpecialCharacters(textRegistryName.Text);
            // The list is a drop-down list that cannot be typed into and starts on index 0, so the
            // cast gets one of the five hives.
            query.RegistryBase = (RegistryHive)comboHive.SelectedItem;
            query.QuerySyntax = textKey.Text;
            query.IncludeSubRegistryKeys = checkSubKeys.Checked;
            queries[query.QueryName] = query;
            UserOptions.CustomRegistryQueries = queries;
            ShowQueries();
        }

        private void buttonRemoveRegistry_Click(object sender, EventArgs e)
        {
            Dictionary<string, WMIRegistry> queries = UserOptions.CustomRegistryQueries;
            foreach (ListViewItem item in listRegistry.SelectedItems)
            {
                // As with the WMI removal, the first column holds the key.
                queries.Remove(item.Text);
            }
            UserOptions.CustomRegistryQueries = queries;
            ShowQueries();
        }
    }
}
