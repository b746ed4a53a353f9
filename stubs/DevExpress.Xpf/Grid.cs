// Stand-in for the control suite's grid: a list box whose focused and selected rows are the grid's
// rows, each showing its columns' values side by side.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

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

        /// <summary>
        /// Header is only stored here: this grid draws no column headers, while the real grid shows
        /// this value above its column.
        /// </summary>
        public object Header { get; set; }
    }

    public class TableView : FrameworkContentElement
    {
        internal GridControl Siatka;

        /// <summary>
        /// AllowEditing, ShowGroupPanel and AutoWidth are only stored here. The real view uses them
        /// to allow cell editing, show the group panel and fit the columns to its width.
        /// </summary>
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

        /// <summary>
        /// The row shows the values of the columns, read by FieldName as a binding path; with
        /// AutoGenerateColumns="AddNew" and no columns, the columns are the row type's public properties.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            IEnumerable<string> pola = Columns.Select(c => c.FieldName);
            if (Columns.Count == 0 && AutoGenerateColumns == AutoGenerateColumnsMode.AddNew)
            {
                pola = item.GetType().GetProperties().Select(p => p.Name);
            }
            FrameworkElementFactory wiersz = new FrameworkElementFactory(typeof(StackPanel));
            wiersz.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            foreach (string pole in pola)
            {
                FrameworkElementFactory wartosc = new FrameworkElementFactory(typeof(TextBlock));
                wartosc.SetBinding(TextBlock.TextProperty, new Binding(pole));
                wartosc.SetValue(TextBlock.MinWidthProperty, 100.0);
                wartosc.SetValue(TextBlock.MarginProperty, new Thickness(0, 0, 8, 0));
                wiersz.AppendChild(wartosc);
            }
            ((ListBoxItem)element).ContentTemplate = new DataTemplate { VisualTree = wiersz };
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
            // This refreshes every row, where the real grid refreshes only the row with the given
            // handle.
            Items.Refresh();
        }
    }
}
