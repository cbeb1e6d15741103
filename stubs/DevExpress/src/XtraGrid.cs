// Stand-in for DevExpress (not served by any registry here): the XtraGrid types that the programmer uses. A view shows
// the rows of its grid control's table in a WinForms DataGridView and edits them there.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraLayout;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Binds its MainView to the table named DataMember of the DataSource data set.
    /// </summary>
    public class GridControl : Control, ISupportInitialize
    {
        private object dataSource;
        private BaseView mainView;

        public string DataMember { get; set; }
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Bind(); }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set { mainView = value; Bind(); }
        }

        private void Bind()
        {
            ColumnView view = mainView as ColumnView;
            if (view == null || dataSource == null) return;
            DataTable table = dataSource as DataTable ?? ((DataSet)dataSource).Tables[DataMember];
            view.source.DataSource = new DataView(table);
            Controls.Clear();
            Controls.Add(view.grid);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ColumnView view = mainView as ColumnView;
            // Columns are built once, when the grid control is created, so columns added to the
            // view afterward never appear. DevExpress shows columns as they are added.
            if (view != null) view.CreateColumns();
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class AppearanceObject
    {
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class GridColumn : Component
    {
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
    }

    public class LayoutViewColumn : GridColumn
    {
        public LayoutViewField LayoutViewField { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// The view settings the designers set, for every kind of view; the stand-in keeps them.
    /// </summary>
    public class ViewOptions
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool AllowFilter { get; set; }
        public bool AllowColumnMoving { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowQuickHideColumns { get; set; }
        public bool ShowGroupCardCaptions { get; set; }
        public bool ShowGroupCardIndents { get; set; }
        public bool ShowGroupCards { get; set; }
        public bool ShowGroupFields { get; set; }
        public bool ShowGroupHiddenItems { get; set; }
        public bool ShowGroupLayout { get; set; }
        public bool ShowGroupLayoutTreeView { get; set; }
        public bool ShowGroupView { get; set; }
        public bool AllowColumnMRUFilterList { get; set; }
        public bool AllowFilterEditor { get; set; }
        public bool AllowMRUFilterList { get; set; }
        public bool EnableCarouselModeButton { get; set; }
        public bool EnableColumnModeButton { get; set; }
        public bool EnableCustomizeButton { get; set; }
        public bool EnableMultiColumnModeButton { get; set; }
        public bool EnableMultiRowModeButton { get; set; }
        public bool EnablePanButton { get; set; }
        public bool EnableRowModeButton { get; set; }
        public bool EnableSingleModeButton { get; set; }
        public bool ShowCarouselModeButton { get; set; }
        public bool ShowColumnModeButton { get; set; }
        public bool ShowCustomizeButton { get; set; }
        public bool ShowMultiColumnModeButton { get; set; }
        public bool ShowMultiRowModeButton { get; set; }
        public bool ShowPanButton { get; set; }
        public bool ShowRowModeButton { get; set; }
        public bool ShowSingleModeButton { get; set; }
        public bool StretchCardToViewWidth { get; set; }
        public CardsAlignment CardAlignment { get; set; }
        public LayoutCardArrangeRule CardArrangeRule { get; set; }
        public ContentAlignment ContentAlignment { get; set; }
        public bool ShowHeaderPanel { get; set; }
        public LayoutViewMode ViewMode { get; set; }
        public bool ShowDetailButtons { get; set; }
        public bool ShowGroupExpandCollapseButtons { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool EnableMasterViewMode { get; set; }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// Shows the rows of DataSource (a DataView of the grid control's table) in a DataGridView, one row a record.
    /// A row handle is the record's index there; the focused record is the only selected one.
    /// </summary>
    public class ColumnView : BaseView
    {
        internal DataGridView grid = new DataGridView();
        internal BindingSource source = new BindingSource();
        private int focused = -1;

        public ColumnView()
        {
            grid.Dock = DockStyle.Fill;
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Mono's DataGridView can add a grid row twice for one record (a view's AddNew, then the row's add to
            // the table): the rows are built again when the two counts differ, once the grid's own event is done.
            source.ListChanged += (s, e) =>
            {
                if (e.ListChangedType != ListChangedType.ItemAdded || !grid.IsHandleCreated) return;
                grid.BeginInvoke((MethodInvoker)(() =>
                {
                    if (grid.Rows.Count != source.Count) source.ResetBindings(false);
                }));
            };
            source.PositionChanged += (s, e) => RaiseFocusedRowChanged();
            grid.CellEndEdit += (s, e) =>
            {
                source.EndEdit();
                if (HiddenEditor != null) HiddenEditor(this, EventArgs.Empty);
            };
        }

        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        public bool ActiveFilterEnabled { get; set; }
        public ViewOptions OptionsBehavior { get; } = new ViewOptions();
        public ViewOptions OptionsCustomization { get; } = new ViewOptions();
        public ViewOptions OptionsFilter { get; } = new ViewOptions();
        public ViewOptions OptionsView { get; } = new ViewOptions();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event EventHandler HiddenEditor;

        public object DataSource
        {
            get { return source.DataSource; }
        }

        public int FocusedRowHandle
        {
            // An empty view gives -1 here, while DevExpress gives GridControl.InvalidRowHandle;
            // both are negative.
            get { return source.Count == 0 ? -1 : source.Position; }
        }

        public int SelectedRowsCount
        {
            get { return FocusedRowHandle < 0 ? 0 : 1; }
        }

        public Control ActiveEditor
        {
            get { return grid.EditingControl; }
        }

        protected virtual bool Shows(GridColumn column)
        {
            return column.Visible;
        }

        internal void CreateColumns()
        {
            // Columns come in list order and VisibleIndex is not read, unlike DevExpress, which
            // orders visible columns by VisibleIndex.
            foreach (GridColumn column in Columns)
            {
                if (!Shows(column)) continue;
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.DataPropertyName = column.FieldName;
                col.HeaderText = column.FieldName;
                col.Name = column.Name;
                grid.Columns.Add(col);
            }
            grid.DataSource = source;
        }

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < source.Count ? source[rowHandle] : null;
        }

        /// <summary>
        /// Adds an empty record to the table and focuses it.
        /// </summary>
        public void AddNewRow()
        {
            DataTable table = ((DataView)source.DataSource).Table;
            DataRow row = table.NewRow();
            // The record goes into the table at once. DevExpress keeps a new record in the view's
            // new item row until its edit ends.
            table.Rows.Add(row);
            for (int i = 0; i < source.Count; i++)
            {
                if (((DataRowView)source[i]).Row == row) source.Position = i;
            }
        }

        public void Focus()
        {
            grid.Focus();
        }

        public void ShowEditor()
        {
            int row = FocusedRowHandle;
            if (row < 0 || grid.Columns.Count == 0) return;
            // When the current cell is on another row, editing starts in the first grid column,
            // unlike DevExpress, which opens the focused column's editor.
            if (grid.CurrentCell == null || grid.CurrentCell.RowIndex != row) grid.CurrentCell = grid[0, row];
            grid.BeginEdit(true);
        }

        public void DeleteSelectedRows()
        {
            grid.EndEdit();
            if (FocusedRowHandle >= 0) source.RemoveCurrent();
            // Mono's BindingSource raises no PositionChanged when the last record goes and the position steps back.
            RaiseFocusedRowChanged();
        }

        private void RaiseFocusedRowChanged()
        {
            int row = FocusedRowHandle;
            if (row == focused) return;
            int prev = focused;
            focused = row;
            if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs(prev, row));
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : ColumnView
    {
        public ViewOptions OptionsDetail { get; } = new ViewOptions();
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    public enum CardsAlignment { Center, Near, Far }
    public enum LayoutCardArrangeRule { ShowWholeCards, AllowPartialCards }
    public enum LayoutViewMode { SingleRecord, Row, Column, MultiRow, MultiColumn, Carousel }

    public class LayoutViewField : LayoutControlItem
    {
        public int EditorPreferredWidth { get; set; }
    }

    public class LayoutViewCard : LayoutControlGroup
    {
        public GroupElementLocation ExpandButtonLocation { get; set; }
    }

    /// <summary>
    /// Shows each record's fields but its HiddenItems.
    /// </summary>
    public class LayoutView : ColumnView
    {
        public List<BaseLayoutItem> HiddenItems { get; } = new List<BaseLayoutItem>();
        public LayoutViewCard TemplateCard { get; set; }
        public ViewOptions OptionsHeaderPanel { get; } = new ViewOptions();
        public ViewOptions OptionsMultiRecordMode { get; } = new ViewOptions();
        public ViewOptions OptionsSingleRecordMode { get; } = new ViewOptions();

        protected override bool Shows(GridColumn column)
        {
            // Records still show as grid rows, not cards, and TemplateCard and the mode options
            // are kept but never read.
            return !HiddenItems.Contains(((LayoutViewColumn)column).LayoutViewField);
        }
    }
}
