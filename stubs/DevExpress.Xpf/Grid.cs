// Stand-in for the control suite's grid: a list box whose focused and selected rows are the grid's
// rows; the columns are held but not drawn.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew
    }

    public enum MultiSelectMode
    {
        None,
        Row
    }

    public class GridColumn : FrameworkContentElement
    {
        public string FieldName { get; set; }

        public object Header { get; set; }
    }

    public class TableView : FrameworkContentElement
    {
        internal GridControl Siatka;

        public bool AllowEditing { get; set; }

        public bool ShowGroupPanel { get; set; }

        public bool AutoWidth { get; set; }

        public MultiSelectMode MultiSelectMode { get; set; }

        public int FocusedRowHandle
        {
            get { return Siatka == null ? -1 : Siatka.SelectedIndex; }
        }
    }

    public class GridControl : ListBox
    {
        private TableView widok;

        public List<GridColumn> Columns { get; } = new List<GridColumn>();

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }

        public TableView View
        {
            get { return widok; }
            set
            {
                widok = value;
                widok.Siatka = this;
                SelectionMode = widok.MultiSelectMode == MultiSelectMode.Row ? SelectionMode.Extended : SelectionMode.Single;
            }
        }

        public object GetFocusedRow()
        {
            return SelectedItem;
        }

        public object GetRow(int rowHandle)
        {
            return Items[rowHandle];
        }

        public int[] GetSelectedRowHandles()
        {
            return SelectedItems.Cast<object>().Select(Items.IndexOf).ToArray();
        }

        public void RefreshData()
        {
            Items.Refresh();
        }

        public void RefreshRow(int rowHandle)
        {
            Items.Refresh();
        }
    }
}
