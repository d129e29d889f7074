// Stand-in for Telerik WinControls: RadGridView, a DataGridView in virtual mode that shows the
// template's rows and columns, raises the Telerik cell, edit, selection, sort and context menu
// events, places the Telerik editors over the edited cell and drags rows through the drag service.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public class RadGridViewDragDropService : RadDragDropService { }

    /// <summary>The DataGridView that draws the grid.</summary>
    internal class GridHost : DataGridView
    {
        public GridHost()
        {
            VirtualMode = true;
            DoubleBuffered = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AutoGenerateColumns = false;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersWidth = 24;
            BackgroundColor = SystemColors.Window;
            AllowDrop = true;
            StandardTab = true;
        }

        internal ScrollBar VScroll => VerticalScrollBar;
        /// <summary>The width the columns can take: beside the row headers and a shown vertical scroll bar.</summary>
        internal int ColumnRoom => ClientSize.Width - (RowHeadersVisible ? RowHeadersWidth : 0) - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0);
    }

    /// <summary>A button that does not take the focus from the cell editor.</summary>
    internal class CellButton : Button
    {
        public CellButton() { SetStyle(ControlStyles.Selectable, false); FlatStyle = FlatStyle.Flat; Text = "…"; }
    }

    public class RadGridView : RadControl
    {
        internal readonly GridHost Host = new GridHost { Dock = DockStyle.Fill };
        private readonly GridViewTemplate template = new GridViewTemplate();
        private readonly Dictionary<Type, BaseInputEditor> editors = new Dictionary<Type, BaseInputEditor>();
        private readonly Dictionary<GridViewColumn, GridCellElement> headerCells = new Dictionary<GridViewColumn, GridCellElement>();
        private readonly HashSet<Control> wiredHosts = new HashSet<Control>();
        private readonly CellButton popupButton = new CellButton();
        private int updating;
        private bool rowsDirty, columnsDirty, syncing, filling;
        private GridViewRowInfo currentRow;
        private GridDataCellElement currentCell;
        private BaseInputEditor activeEditor;
        private GridViewRowInfo editRow;
        private GridViewDataColumn editColumn;
        private object editOldValue;
        private Point mouseDownAt;
        private bool ending;

        public RadGridView()
        {
            template.Grid = this;
            GridViewElement = new RadGridViewElement(this);
            TableElement = new GridTableElement(this);
            RootElement.Children.Add(GridViewElement);
            GridViewElement.Children.Add(TableElement);
            BaseGridBehavior behavior = new BaseGridBehavior(this);
            behavior.RegisterBehavior(typeof(GridViewDataRowInfo), new GridDataRowBehavior());
            GridBehavior = behavior;
            Controls.Add(Host);
            // A binding context of its own: Mono's DataGridView rebinds, and moves its current
            // cell, whenever a binding context is first created above it.
            BindingContext = new BindingContext();
            popupButton.Click += (s, e) => ShowCellPopup();

            Host.CellValueNeeded += HostCellValueNeeded;
            Host.CellFormatting += HostCellFormatting;
            Host.CellPainting += HostCellPainting;
            Host.CurrentCellChanged += (s, e) => SyncCurrentFromHost();
            Host.SelectionChanged += (s, e) => { if (!syncing) SelectionChanged?.Invoke(this, EventArgs.Empty); };
            Host.CellClick += HostCellClick;
            Host.CellContentClick += HostCellContentClick;
            Host.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) { CellDoubleClick?.Invoke(this, CellArgs(e.RowIndex, e.ColumnIndex)); BeginEdit(); } };
            Host.ColumnHeaderMouseClick += HostHeaderClick;
            // In fill mode the grid works the widths out (a width the user gives a column is its new share), so they are
            // not copied into the columns, which would rebuild them.
            Host.ColumnWidthChanged += (s, e) =>
            {
                if (syncing || filling || !(e.Column.Tag is GridViewColumn c)) return;
                if (template.AutoSizeColumnsMode == GridViewAutoSizeColumnsMode.Fill) FillColumns(e.Column); else c.Width = e.Column.Width;
            };
            Host.SizeChanged += (s, e) => FillColumns(null);
            Host.VScroll.VisibleChanged += (s, e) => FillColumns(null);
            Host.MouseDown += HostMouseDown;
            Host.MouseMove += HostMouseMove;
            Host.MouseUp += (s, e) => { Behavior(RowElementAtPoint(e.Location))?.OnMouseUp(e); };
            Host.KeyDown += HostKeyDown;
            Host.KeyPress += HostKeyPress;
            Host.Scroll += (s, e) => EndEdit();
            Host.DragOver += HostDragOver;
            Host.DragDrop += HostDragDrop;
            Host.GotFocus += (s, e) => OnGotFocus(e);
        }

        // ---- template and options ----

        public GridViewTemplate MasterTemplate => template;
        public GridViewInfo MasterView => template.MasterViewInfo;
        public GridViewColumnCollection Columns => template.Columns;
        public GridViewRowCollection Rows => template.Rows;
        public IList<GridViewRowInfo> ChildRows => template.ChildRows;
        public int RowCount => template.Rows.Count;
        public object DataSource { get => template.DataSource; set => template.DataSource = value; }
        public bool AutoGenerateColumns { get => template.AutoGenerateColumns; set => template.AutoGenerateColumns = value; }
        public bool ReadOnly { get => template.ReadOnly; set => template.ReadOnly = value; }
        public bool MultiSelect { get => Host.MultiSelect; set { Host.MultiSelect = value; template.MultiSelect = value; } }
        public GridViewSelectionMode SelectionMode
        {
            get => template.SelectionMode;
            set { template.SelectionMode = value; Host.SelectionMode = value == GridViewSelectionMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect; }
        }
        public bool EnableSorting { get => template.EnableSorting; set => template.EnableSorting = value; }
        public bool EnableFiltering { get => template.EnableFiltering; set => template.EnableFiltering = value; }
        public bool EnableGrouping { get => template.EnableGrouping; set => template.EnableGrouping = value; }
        public bool EnableCustomSorting { get => template.EnableCustomSorting; set => template.EnableCustomSorting = value; }
        public bool AllowRowReorder { get => template.AllowRowReorder; set => template.AllowRowReorder = value; }
        public bool AllowAddNewRow { get => template.AllowAddNewRow; set => template.AllowAddNewRow = value; }
        public bool AllowDeleteRow { get => template.AllowDeleteRow; set => template.AllowDeleteRow = value; }
        public bool AllowEditRow { get => template.AllowEditRow; set => template.AllowEditRow = value; }
        public bool AllowColumnReorder { get => Host.AllowUserToOrderColumns; set => Host.AllowUserToOrderColumns = value; }
        /// <summary>
        /// Stored only: no group panel is shown whatever its value, whereas Telerik shows the panel
        /// that columns are dragged to in order to group rows.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool ShowFilteringRow { get => template.ShowFilteringRow; set => template.ShowFilteringRow = value; }
        public bool ShowRowHeaderColumn { get => Host.RowHeadersVisible; set => Host.RowHeadersVisible = value; }
        public bool ShowColumnHeaders { get => Host.ColumnHeadersVisible; set => Host.ColumnHeadersVisible = value; }
        /// <summary>
        /// Stored only: the selection stays drawn when the grid loses focus whatever its value,
        /// whereas in Telerik true hides it then.
        /// </summary>
        public bool HideSelection { get; set; }
        public FilterDescriptorCollection FilterDescriptors => template.FilterDescriptors;
        public SortDescriptorCollection SortDescriptors => template.SortDescriptors;
        public ViewDefinition ViewDefinition { get => template.ViewDefinition; set { template.ViewDefinition = value; OnColumnsChanged(); } }
        public GridTableElement TableElement { get; }
        public RadGridViewElement GridViewElement { get; }
        public IGridBehavior GridBehavior { get; set; }
        internal RadGridViewDragDropService DragDropService { get; } = new RadGridViewDragDropService();
        public override Color BackColor { get => Host.BackgroundColor; set { base.BackColor = value; Host.BackgroundColor = value; } }

        // ---- events ----

        public event GridViewCellEventHandler CellClick;
        public event GridViewCellEventHandler CellDoubleClick;
        public event GridViewCellCancelEventHandler CellBeginEdit;
        public event GridViewCellEventHandler CellEndEdit;
        public event GridViewCellEventHandler CellEditorInitialized;
        public event GridViewCellEventHandler CellValueChanged;
        public event EditorRequiredEventHandler EditorRequired;
        public event ValueChangingEventHandler ValueChanging;
        public event EventHandler ValueChanged;
        public event CellValidatingEventHandler CellValidating;
        public event CellValidatedEventHandler CellValidated;
        public event CellFormattingEventHandler CellFormatting;
        public event CellFormattingEventHandler ViewCellFormatting;
        public event GridViewCreateCellEventHandler CreateCell;
        public event ContextMenuOpeningEventHandler ContextMenuOpening;
        public event CurrentRowChangedEventHandler CurrentRowChanged;
        public event EventHandler CurrentCellChanged;
        public event EventHandler SelectionChanged;
        public event GridViewBindingCompleteEventHandler DataBindingComplete;
        public event GridViewCollectionChangedEventHandler SortChanged;
        public event GridViewCustomSortingEventHandler CustomSorting;
        public event GridViewClipboardEventHandler Copying;

        // ---- update batching ----

        public void BeginUpdate() => updating++;
        public void EndUpdate() => EndUpdate(true);
        public void EndUpdate(bool performUpdate)
        {
            if (updating > 0) updating--;
            if (updating > 0) return;
            // OnColumnsChanged shows the rows it has; rows reset meanwhile still need their view.
            bool rows = rowsDirty;
            if (columnsDirty) OnColumnsChanged();
            if (rows || rowsDirty) template.RowsChanged();
        }

        /// <summary>True (and remembers the pending row refresh) while updates are batched.</summary>
        internal bool Deferred() { if (updating > 0) { rowsDirty = true; return true; } return false; }

        internal void OnColumnsChanged()
        {
            if (updating > 0) { columnsDirty = true; return; }
            columnsDirty = false;
            EndEdit();
            syncing = true;
            try
            {
                Host.Rows.Clear();
                Host.Columns.Clear();
                headerCells.Clear();
                ColumnGroupsViewDefinition groups = template.ViewDefinition as ColumnGroupsViewDefinition;
                foreach (GridViewDataColumn col in template.Columns)
                {
                    DataGridViewColumn dc = col is GridViewCheckBoxColumn ? new DataGridViewCheckBoxColumn()
                        : col is GridViewImageColumn ? new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom }
                        : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                    dc.Name = col.Name;
                    dc.HeaderText = col.HeaderText;
                    dc.MinimumWidth = Math.Max(dc.MinimumWidth, col.MinWidth);
                    dc.Width = Math.Max(dc.MinimumWidth, col.Width);
                    dc.FillWeight = Math.Max(1, col.Width);
                    dc.Visible = col.IsVisible;
                    dc.Tag = col;
                    dc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    dc.DefaultCellStyle.Alignment = Align(col.TextAlignment);
                    dc.DefaultCellStyle.WrapMode = col.WrapText ? DataGridViewTriState.True : DataGridViewTriState.False;
                    Host.Columns.Add(dc);
                    // CreateCell is raised here only for header cells, once per column each time
                    // the columns are rebuilt. Telerik raises it for data cells too and draws the
                    // elements handlers return, whereas this stub keeps only the header elements,
                    // for its header check boxes and hit tests.
                    GridViewCreateCellEventArgs cc = new GridViewCreateCellEventArgs(new GridTableHeaderRowElement { Parent = TableElement }, col, typeof(GridHeaderCellElement));
                    CreateCell?.Invoke(this, cc);
                    if (cc.CellElement != null) { cc.CellElement.Parent = TableElement; headerCells[col] = cc.CellElement; }
                }
            }
            finally { syncing = false; }
            FillColumns(null);
            OnRowsChanged();
        }

        private static DataGridViewContentAlignment Align(ContentAlignment a) => (DataGridViewContentAlignment)(int)a;

        /// <summary>
        /// Fill mode: the shown columns share the grid's width in proportion to their widths (a width the user
        /// gives a column stays and becomes its share), each between its MinWidth and MaxWidth. Where they do not
        /// fit at their minimums, each keeps its own width and the grid scrolls sideways.
        /// </summary>
        private void FillColumns(DataGridViewColumn kept)
        {
            if (filling || syncing || template.AutoSizeColumnsMode != GridViewAutoSizeColumnsMode.Fill || Host.ColumnRoom <= 0) return;
            List<DataGridViewColumn> shown = Host.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).ToList();
            Dictionary<DataGridViewColumn, int> widths = shown.ToDictionary(c => c, c => Clamp(c, c == kept ? c.Width : (int)c.FillWeight));
            List<DataGridViewColumn> free = shown.Where(c => c != kept).ToList();
            // A share outside its column's range is pinned at the range's end, and the others share again.
            if (shown.Sum(c => c != kept && (c.Tag as GridViewColumn)?.MinWidth > 0 ? c.MinimumWidth : widths[c]) <= Host.ColumnRoom)
                while (free.Count > 0)
                {
                    float left = Host.ColumnRoom - shown.Except(free).Sum(c => widths[c]), weights = free.Sum(c => c.FillWeight);
                    foreach (DataGridViewColumn c in free) widths[c] = (int)(left * c.FillWeight / weights);
                    DataGridViewColumn pinned = free.FirstOrDefault(c => Clamp(c, widths[c]) != widths[c]);
                    if (pinned == null) { widths[free[free.Count - 1]] += (int)left - free.Sum(c => widths[c]); break; }
                    widths[pinned] = Clamp(pinned, widths[pinned]);
                    free.Remove(pinned);
                }
            filling = true;
            try
            {
                foreach (DataGridViewColumn c in shown)
                {
                    c.Width = widths[c];
                    if (kept != null) c.FillWeight = Math.Max(1, c.Width);
                }
            }
            finally { filling = false; }
        }

        private static int Clamp(DataGridViewColumn c, int width)
        {
            int max = (c.Tag as GridViewColumn)?.MaxWidth ?? 0;
            return Math.Max(c.MinimumWidth, max > 0 ? Math.Min(max, width) : width);
        }

        internal void OnRowsChanged()
        {
            if (updating > 0) { rowsDirty = true; return; }
            rowsDirty = false;
            GridViewRowInfo old = currentRow;
            if (activeEditor != null && !template.ChildRows.Contains(editRow)) CancelEdit();
            int oldIndex = Host.CurrentCell?.RowIndex ?? -1;
            syncing = true;
            try
            {
                int count = Host.ColumnCount > 0 ? template.ChildRows.Count : 0;
                if (Host.RowCount != count)
                {
                    if (count == 0) Host.Rows.Clear(); else Host.RowCount = count;
                }
                // Column groups: the header row takes the groups' band above the columns' own (wrapped) texts.
                if (template.ViewDefinition is ColumnGroupsViewDefinition)
                {
                    int text;
                    using (Bitmap b = new Bitmap(1, 1))
                    using (Graphics g = Graphics.FromImage(b))
                        text = Host.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => (int)Math.Ceiling(g.MeasureString(c.HeaderText, HeaderFont, Math.Max(1, c.Width - 4), HeaderFormat(c)).Height)).DefaultIfEmpty(0).Max();
                    if (Host.ColumnHeadersHeight != GroupBand + text + 8) Host.ColumnHeadersHeight = GroupBand + text + 8;
                }
                Host.Invalidate();
                // A current row that went away passes to the row now at its place.
                IList<GridViewRowInfo> view = template.ChildRows;
                GridViewRowInfo next = currentRow != null && view.Contains(currentRow) ? currentRow
                    : view.Count == 0 ? null : view[Math.Max(0, Math.Min(oldIndex, view.Count - 1))];
                currentRow = next;
                SelectHostRow(next);
            }
            finally { syncing = false; }
            if (old != currentRow) RaiseCurrentRowChanged(old);
        }

        /// <summary>Makes the shown rows again (after the row template changed).</summary>
        internal void RebuildHostRows()
        {
            syncing = true;
            try { Host.Rows.Clear(); } finally { syncing = false; }
            OnRowsChanged();
        }

        private void SelectHostRow(GridViewRowInfo row)
        {
            int idx = row == null ? -1 : template.ChildRows.IndexOf(row);
            if (idx < 0 || idx >= Host.RowCount) { if (Host.RowCount == 0 || row == null) Host.ClearSelection(); return; }
            int col = Host.CurrentCell != null && Host.Columns[Host.CurrentCell.ColumnIndex].Visible ? Host.CurrentCell.ColumnIndex : FirstVisibleColumn();
            if (col < 0) return;
            if (Host.CurrentCell == null || Host.CurrentCell.RowIndex != idx) Host.CurrentCell = Host[col, idx];
            if (!Host.Rows[idx].Selected && !Host.MultiSelect) { Host.ClearSelection(); Host.Rows[idx].Selected = true; }
        }

        private int FirstVisibleColumn() => Host.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Index).DefaultIfEmpty(-1).First();

        internal void OnDataBindingComplete(ListChangedType type) => DataBindingComplete?.Invoke(this, new GridViewBindingCompleteEventArgs(type));
        internal void OnSortChanged(GridViewTemplate t)
        {
            foreach (DataGridViewColumn c in Host.Columns)
            {
                SortDescriptor s = c.Tag is GridViewColumn col ? t.SortDescriptors.FirstOrDefault(d => d.PropertyName == col.Name) : null;
                c.HeaderCell.SortGlyphDirection = s == null ? SortOrder.None : s.Direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            }
            SortChanged?.Invoke(this, new GridViewCollectionChangedEventArgs(t, NotifyCollectionChangedAction.Reset));
        }
        internal GridViewCustomSortingEventArgs OnCustomSorting(GridViewTemplate t, GridViewRowInfo a, GridViewRowInfo b)
        {
            if (CustomSorting == null) return null;
            GridViewCustomSortingEventArgs e = new GridViewCustomSortingEventArgs(t, a, b);
            CustomSorting(this, e);
            return e;
        }

        internal void InvalidateRow(GridViewRowInfo row)
        {
            int idx = template.ChildRows.IndexOf(row);
            if (idx >= 0 && idx < Host.RowCount) Host.InvalidateRow(idx);
        }
        internal void InvalidateAll() => Host.Invalidate();
        internal void EnsureVisible(GridViewRowInfo row) { int idx = template.ChildRows.IndexOf(row); if (idx >= 0 && idx < Host.RowCount && !Host.Rows[idx].Displayed) Host.FirstDisplayedScrollingRowIndex = idx; }
        internal void ScrollToRow(int index) { if (Host.RowCount > 0) Host.FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(Host.RowCount - 1, index)); }

        // ---- current row, cell and selection ----

        public GridViewRowInfo CurrentRow
        {
            get => currentRow;
            set
            {
                if (value == currentRow) return;
                EndEdit();
                GridViewRowInfo old = currentRow;
                currentRow = value;
                syncing = true;
                try { SelectHostRow(value); } finally { syncing = false; }
                RaiseCurrentRowChanged(old);
            }
        }

        public GridViewDataColumn CurrentColumn
        {
            get => Host.CurrentCell == null ? null : Host.Columns[Host.CurrentCell.ColumnIndex].Tag as GridViewDataColumn;
            set
            {
                int idx = value == null ? -1 : Host.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == value)?.Index ?? -1;
                int row = Host.CurrentCell?.RowIndex ?? (currentRow == null ? -1 : template.ChildRows.IndexOf(currentRow));
                if (idx >= 0 && row >= 0 && Host.Columns[idx].Visible) Host.CurrentCell = Host[idx, row];
            }
        }

        /// <summary>The current cell's element (it draws its own text, so it starts without children); it keeps its children while the cell stays current.</summary>
        public GridDataCellElement CurrentCell
        {
            get
            {
                GridViewDataColumn col = CurrentColumn;
                if (currentRow == null || col == null) return null;
                if (currentCell == null || currentCell.RowInfo != currentRow || currentCell.ColumnInfo != col)
                {
                    currentCell = new GridDataCellElement(col, RowElementFor(currentRow)) { IsCurrent = true };
                    currentCell.Parent = currentCell.RowElement;
                    currentCell.Children.Changed += (s, e) => ShowPopupButton();
                }
                return currentCell;
            }
        }

        public ReadOnlyCollection<GridViewRowInfo> SelectedRows
        {
            get
            {
                List<GridViewRowInfo> rows = Host.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Union(Host.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex))
                    .Where(i => i >= 0 && i < template.ChildRows.Count).Distinct().OrderBy(i => i).Select(i => template.ChildRows[i]).ToList();
                return rows.AsReadOnly();
            }
        }

        public void ClearSelection() => Host.ClearSelection();
        internal bool IsRowSelected(GridViewRowInfo row) { int i = template.ChildRows.IndexOf(row); return i >= 0 && i < Host.RowCount && Host.Rows[i].Selected; }
        internal void SelectRow(GridViewRowInfo row, bool selected) { int i = template.ChildRows.IndexOf(row); if (i >= 0 && i < Host.RowCount) Host.Rows[i].Selected = selected; }

        private void RaiseCurrentRowChanged(GridViewRowInfo old)
        {
            currentCell = null;
            CurrentRowChanged?.Invoke(this, new CurrentRowChangedEventArgs(old, currentRow));
            CurrentCellChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SyncCurrentFromHost()
        {
            if (syncing) return;
            int idx = Host.CurrentCell?.RowIndex ?? -1;
            GridViewRowInfo row = idx >= 0 && idx < template.ChildRows.Count ? template.ChildRows[idx] : null;
            if (activeEditor != null && row == editRow && CurrentColumn == editColumn) return;
            EndEdit();
            if (row == currentRow) { currentCell = null; CurrentCellChanged?.Invoke(this, EventArgs.Empty); return; }
            GridViewRowInfo old = currentRow;
            currentRow = row;
            RaiseCurrentRowChanged(old);
        }

        // ---- elements ----

        internal GridRowElement RowElementAt(int viewIndex)
        {
            GridViewRowInfo row = template.ChildRows[viewIndex];
            GridDataRowElement e = new GridDataRowElement(row) { Parent = TableElement };
            e.Size = new Size(Host.Width, viewIndex < Host.RowCount ? Host.Rows[viewIndex].Height : Host.RowTemplate.Height);
            return e;
        }

        private GridRowElement RowElementFor(GridViewRowInfo row)
        {
            int i = template.ChildRows.IndexOf(row);
            return i >= 0 ? RowElementAt(i) : new GridDataRowElement(row) { Parent = TableElement };
        }

        internal GridRowElement RowElementAtPoint(Point p)
        {
            DataGridView.HitTestInfo hit = Host.HitTest(p.X, p.Y);
            return hit.RowIndex >= 0 && hit.RowIndex < template.ChildRows.Count ? RowElementAt(hit.RowIndex) : null;
        }

        internal RadElement CellElementAtPoint(Point p)
        {
            DataGridView.HitTestInfo hit = Host.HitTest(p.X, p.Y);
            if (hit.ColumnIndex < 0) return null;
            GridViewColumn col = Host.Columns[hit.ColumnIndex].Tag as GridViewColumn;
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                return headerCells.TryGetValue(col, out GridCellElement h) ? h : new GridHeaderCellElement(col, new GridTableHeaderRowElement { Parent = TableElement }) { Parent = TableElement };
            if (hit.RowIndex < 0 || hit.RowIndex >= template.ChildRows.Count) return null;
            GridRowElement row = RowElementAt(hit.RowIndex);
            if (currentCell != null && currentCell.RowInfo == row.RowInfo && currentCell.ColumnInfo == col) return currentCell;
            return new GridDataCellElement(col, row) { Parent = row };
        }

        private GridRowBehavior Behavior(GridRowElement row)
        {
            BaseGridBehavior b = GridBehavior as BaseGridBehavior;
            if (b == null || row?.RowInfo == null) return null;
            return b.GetBehavior(row.RowInfo.GetType()) ?? b.GetBehavior(typeof(GridViewDataRowInfo));
        }

        // ---- drawing ----

        private GridViewCellEventArgs CellArgs(int rowIndex, int columnIndex) =>
            new GridViewCellEventArgs(template.ChildRows[rowIndex], Host.Columns[columnIndex].Tag as GridViewColumn, activeEditor);

        private void HostCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= template.ChildRows.Count || !(Host.Columns[e.ColumnIndex].Tag is GridViewDataColumn col)) return;
            object value = template.ChildRows[e.RowIndex].GetValue(col);
            if (col is GridViewCheckBoxColumn)
            {
                bool on = false;
                if (value is bool b) on = b;
                else if (value != null && !(value is DBNull)) { try { on = Convert.ToBoolean(value); } catch (Exception) { on = value.ToString() == "On"; } }
                e.Value = on;
            }
            else if (col is GridViewImageColumn) e.Value = value as Image;
            else e.Value = col.Format(value);
        }

        private void HostCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= template.ChildRows.Count) return;
            if (CellFormatting == null && ViewCellFormatting == null) return;
            // Each call gets a new cell element, and only its text and its set BackColor,
            // ForeColor and Font reach the drawn cell; in Telerik handlers act on the element that
            // is drawn, so its other properties take effect too. ViewCellFormatting here sees data
            // cells only, after CellFormatting and with the same arguments, while in Telerik it
            // also covers header and other cells.
            GridRowElement rowElement = RowElementAt(e.RowIndex);
            GridDataCellElement cell = new GridDataCellElement(Host.Columns[e.ColumnIndex].Tag as GridViewColumn, rowElement) { Parent = rowElement };
            string text = e.Value as string;
            cell.Text = text ?? string.Empty;
            CellFormattingEventArgs args = new CellFormattingEventArgs(cell);
            CellFormatting?.Invoke(this, args);
            ViewCellFormatting?.Invoke(this, args);
            ApplyStyle(cell, e.CellStyle);
            if (text != null && cell.Text != text) { e.Value = cell.Text; e.FormattingApplied = true; }
        }

        private static void ApplyStyle(RadElement element, DataGridViewCellStyle style)
        {
            if (element.IsSet("BackColor") && !element.BackColor.IsEmpty) style.BackColor = element.BackColor;
            if (element.IsSet("ForeColor") && !element.ForeColor.IsEmpty) style.ForeColor = element.ForeColor;
            if (element.IsSet("Font") && element.Font != null) style.Font = element.Font;
        }

        // ---- mouse and keys ----

        private void HostCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= template.ChildRows.Count) return;
            CellClick?.Invoke(this, CellArgs(e.RowIndex, e.ColumnIndex));
        }

        private void HostCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= template.ChildRows.Count) return;
            if (!(Host.Columns[e.ColumnIndex].Tag is GridViewCheckBoxColumn col) || !CanEdit(col)) return;
            GridViewRowInfo row = template.ChildRows[e.RowIndex];
            object old = row.GetValue(col);
            bool on = old is bool b ? b : false;
            CommitValue(row, col, !on, old, null);
        }

        private RadCheckBoxElement HeaderCheckBox(int columnIndex)
        {
            GridViewColumn col = columnIndex >= 0 ? Host.Columns[columnIndex].Tag as GridViewColumn : null;
            return col != null && headerCells.TryGetValue(col, out GridCellElement cell) ? cell.Children.OfType<RadCheckBoxElement>().FirstOrDefault() : null;
        }

        /// <summary>Draws a header cell that holds a check box element: the box and its text.</summary>
        private void HostCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0) return;
            RadCheckBoxElement box = HeaderCheckBox(e.ColumnIndex);
            if (box == null) { PaintGroupHeader(e); return; }
            e.PaintBackground(e.CellBounds, false);
            Size glyph = CheckBoxRenderer.GetGlyphSize(e.Graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            Point at = new Point(e.CellBounds.X + 4, e.CellBounds.Y + (e.CellBounds.Height - glyph.Height) / 2);
            CheckBoxRenderer.DrawCheckBox(e.Graphics, at, box.Checked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            Rectangle text = new Rectangle(at.X + glyph.Width + 4, e.CellBounds.Y, e.CellBounds.Width - glyph.Width - 12, e.CellBounds.Height);
            TextRenderer.DrawText(e.Graphics, box.Text, e.CellStyle.Font, text, e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            e.Handled = true;
        }

        private Font HeaderFont => Host.ColumnHeadersDefaultCellStyle.Font ?? Host.Font;
        private int GroupBand => template.ViewDefinition is ColumnGroupsViewDefinition ? HeaderFont.Height + 8 : 0;

        /// <summary>A header text centred, on more lines where its column wraps its text.</summary>
        private static StringFormat HeaderFormat(DataGridViewColumn c) => new StringFormat
        {
            Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter,
            FormatFlags = (c.Tag as GridViewColumn)?.WrapText == true ? 0 : StringFormatFlags.NoWrap
        };

        /// <summary>
        /// Column groups view: a header cell shows its column's text below a band that holds its group's caption,
        /// drawn once across the group's shown columns.
        /// </summary>
        private void PaintGroupHeader(DataGridViewCellPaintingEventArgs e)
        {
            ColumnGroupsViewDefinition view = template.ViewDefinition as ColumnGroupsViewDefinition;
            DataGridViewColumn dc = Host.Columns[e.ColumnIndex];
            GridViewColumnGroup group = view?.GroupOf(dc.Name);
            if (group == null) return;
            List<DataGridViewColumn> shown = Host.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            int at = shown.IndexOf(dc), first = at, last = at;
            while (first > 0 && view.GroupOf(shown[first - 1].Name) == group) first--;
            while (last < shown.Count - 1 && view.GroupOf(shown[last + 1].Name) == group) last++;
            Rectangle cell = e.CellBounds, band = new Rectangle(cell.X, cell.Y, cell.Width - (at == last ? 1 : 0), GroupBand);
            Rectangle caption = new Rectangle(cell.X - shown.Skip(first).Take(at - first).Sum(c => c.Width), cell.Y, shown.Skip(first).Take(last - first + 1).Sum(c => c.Width), GroupBand);
            e.Paint(cell, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);
            e.Graphics.SetClip(cell);
            using (SolidBrush back = new SolidBrush(e.CellStyle.BackColor)) e.Graphics.FillRectangle(back, band);
            using (Pen line = new Pen(Host.GridColor)) e.Graphics.DrawLine(line, cell.X, band.Bottom, cell.Right, band.Bottom);
            using (SolidBrush fore = new SolidBrush(e.CellStyle.ForeColor))
            {
                e.Graphics.DrawString(group.Text, e.CellStyle.Font, fore, caption, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap });
                e.Graphics.DrawString(dc.HeaderText, e.CellStyle.Font, fore, new RectangleF(cell.X + 2, band.Bottom + 1, cell.Width - 4, cell.Bottom - band.Bottom - 2), HeaderFormat(dc));
            }
            e.Graphics.ResetClip();
            e.Handled = true;
        }

        private void HostHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            RadCheckBoxElement box = HeaderCheckBox(e.ColumnIndex);
            if (box != null && e.Button == MouseButtons.Left) { box.PerformClick(); Host.InvalidateCell(e.ColumnIndex, -1); return; }
            if (e.Button != MouseButtons.Left || !template.EnableSorting || !(Host.Columns[e.ColumnIndex].Tag is GridViewDataColumn col) || !col.AllowSort) return;
            EndEdit();
            SortDescriptor current = template.SortDescriptors.FirstOrDefault(s => s.PropertyName == col.Name);
            if (current == null) template.SortDescriptors.Reset(new SortDescriptor(col.Name, ListSortDirection.Ascending));
            else if (current.Direction == ListSortDirection.Ascending) template.SortDescriptors.Reset(new SortDescriptor(col.Name, ListSortDirection.Descending));
            else template.SortDescriptors.Reset();
        }

        private void HostMouseDown(object sender, MouseEventArgs e)
        {
            mouseDownAt = e.Location;
            DataGridView.HitTestInfo hit = Host.HitTest(e.X, e.Y);
            GridRowElement row = RowElementAtPoint(e.Location);
            if (e.Button == MouseButtons.Right)
            {
                if (hit.RowIndex >= 0 && hit.ColumnIndex >= 0 && !IsRowSelected(row.RowInfo)) CurrentRow = row.RowInfo;
                RadElement provider = CellElementAtPoint(e.Location) ?? TableElement;
                ContextMenuOpeningEventArgs args = new ContextMenuOpeningEventArgs(provider, DefaultMenu(provider));
                ContextMenuOpening?.Invoke(this, args);
                if (!args.Cancel && args.ContextMenu != null) args.ContextMenu.Show(Host, e.Location);
                return;
            }
            if (e.Button != MouseButtons.Left || row == null) return;
            bool wasCurrent = row.RowInfo == currentRow && Host.CurrentCell != null && Host.CurrentCell.ColumnIndex == hit.ColumnIndex;
            bool handled = Behavior(row)?.OnMouseDown(e) ?? false;
            if (!handled && template.AllowRowReorder) DragDropService.Start(row);
            if (!handled && wasCurrent && activeEditor == null && (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
                BeginInvoke((Action)(() => BeginEdit()));
        }

        /// <summary>The grid's own menu: copy for cells, sorting for sortable column headers.</summary>
        private RadDropDownMenu DefaultMenu(RadElement provider)
        {
            Localization.RadGridLocalizationProvider strings = Telerik.WinControls.Localization.LocalizationProvider<Localization.RadGridLocalizationProvider>.CurrentProvider;
            RadDropDownMenu menu = new RadDropDownMenu();
            menu.Closed += (s, e) => BeginInvoke((Action)menu.Dispose);
            // The default menu holds only Copy for data cells and the three sort items for
            // sortable headers. Telerik's default menus offer more, such as editing, clearing or
            // pasting cell values, deleting rows and hiding or choosing columns.
            if (provider is GridDataCellElement)
            {
                RadMenuItem copy = new RadMenuItem(strings.GetLocalizedString(Localization.RadGridStringId.CopyMenuItem)) { Name = "CopyMenuItem" };
                copy.Click += (s, e) => Copy();
                menu.Items.Add(copy);
            }
            else if (provider is GridHeaderCellElement header && header.ColumnInfo is GridViewDataColumn col && template.EnableSorting && col.AllowSort)
            {
                void Sort(ListSortDirection? direction)
                {
                    if (direction.HasValue) template.SortDescriptors.Reset(new SortDescriptor(col.Name, direction.Value));
                    else template.SortDescriptors.Reset();
                }
                RadMenuItem up = new RadMenuItem(strings.GetLocalizedString(Localization.RadGridStringId.SortAscendingMenuItem));
                up.Click += (s, e) => Sort(ListSortDirection.Ascending);
                RadMenuItem down = new RadMenuItem(strings.GetLocalizedString(Localization.RadGridStringId.SortDescendingMenuItem));
                down.Click += (s, e) => Sort(ListSortDirection.Descending);
                RadMenuItem clear = new RadMenuItem(strings.GetLocalizedString(Localization.RadGridStringId.ClearSortingMenuItem));
                clear.Click += (s, e) => Sort(null);
                menu.Items.Add(up);
                menu.Items.Add(down);
                menu.Items.Add(clear);
            }
            return menu.Items.Count > 0 ? menu : null;
        }

        private void HostMouseMove(object sender, MouseEventArgs e)
        {
            Behavior(RowElementAtPoint(e.Location))?.OnMouseMove(e);
            if (e.Button != MouseButtons.Left) return;
            Size drag = SystemInformation.DragSize;
            if (Math.Abs(e.X - mouseDownAt.X) > drag.Width || Math.Abs(e.Y - mouseDownAt.Y) > drag.Height) DragDropService.TryDrag(Host);
        }

        private object HitTarget(Point client, out Point local)
        {
            local = client;
            DataGridView.HitTestInfo hit = Host.HitTest(client.X, client.Y);
            if (hit.RowIndex >= 0 && hit.RowIndex < template.ChildRows.Count && hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader)
            {
                Rectangle r = Host.GetRowDisplayRectangle(hit.RowIndex, false);
                local = new Point(client.X - r.X, client.Y - r.Y);
                return RowElementAt(hit.RowIndex);
            }
            if (hit.Type == DataGridViewHitTestType.ColumnHeader) return CellElementAtPoint(client);
            return TableElement;
        }

        private void HostDragOver(object sender, DragEventArgs e)
        {
            RadDragDropService svc = RadDragDropService.From(e);
            if (svc == null) { e.Effect = DragDropEffects.None; return; }
            object target = HitTarget(Host.PointToClient(new Point(e.X, e.Y)), out Point _);
            e.Effect = svc.DragOver(target) ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void HostDragDrop(object sender, DragEventArgs e)
        {
            RadDragDropService svc = RadDragDropService.From(e);
            if (svc == null) return;
            object target = HitTarget(Host.PointToClient(new Point(e.X, e.Y)), out Point local);
            // The result of Drop is ignored and no row is moved here, so with AllowRowReorder a
            // PreviewDragDrop handler must do the reordering. Telerik moves rows of an unbound
            // grid itself.
            svc.Drop(target, local);
        }

        private void HostKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2) { BeginEdit(); e.Handled = true; }
            else if (e.Control && e.KeyCode == Keys.C) { Copy(); e.Handled = true; }
        }

        private void HostKeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar) || activeEditor != null) return;
            if (BeginEdit() && activeEditor?.HostControl is TextBoxBase box)
            {
                box.Text = e.KeyChar.ToString();
                box.SelectionStart = 1;
                e.Handled = true;
            }
        }

        private void Copy()
        {
            StringBuilder text = new StringBuilder();
            foreach (GridViewRowInfo row in SelectedRows)
                text.AppendLine(string.Join("\t", template.Columns.Where(c => c.IsVisible).Select(c => c.Format(row.GetValue(c)))));
            DataObject data = new DataObject(DataFormats.Text, text.ToString());
            GridViewClipboardEventArgs args = new GridViewClipboardEventArgs(false, DataFormats.Text, data, template);
            Copying?.Invoke(this, args);
            if (!args.Cancel) Clipboard.SetDataObject(data, true);
        }

        // ---- editing ----

        public IInputEditor ActiveEditor => activeEditor;
        public bool IsInEditMode => activeEditor != null;

        private bool CanEdit(GridViewDataColumn col) => col != null && !template.ReadOnly && !col.ReadOnly && template.AllowEditRow;

        public bool BeginEdit() => BeginEditAt(currentRow, CurrentColumn);

        internal bool BeginEditAt(GridViewRowInfo row, GridViewDataColumn col)
        {
            if (activeEditor != null && !EndEdit()) return false;
            if (row == null || !CanEdit(col) || col is GridViewCheckBoxColumn || col is GridViewImageColumn) return false;
            if (row != currentRow) CurrentRow = row;
            if (CurrentColumn != col) CurrentColumn = col;
            int viewIndex = template.ChildRows.IndexOf(row);
            int colIndex = Host.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == col)?.Index ?? -1;
            if (viewIndex < 0 || colIndex < 0) return false;

            // Only combo box and decimal columns get their own editor type; every other column
            // gets RadTextBoxEditor. Telerik chooses by more column types, such as
            // RadDateTimeEditor for date columns.
            Type type = col is GridViewComboBoxColumn ? typeof(RadDropDownListEditor) : col is GridViewDecimalColumn ? typeof(GridSpinEditor) : typeof(RadTextBoxEditor);
            EditorRequiredEventArgs req = new EditorRequiredEventArgs(type);
            EditorRequired?.Invoke(this, req);
            BaseInputEditor editor = req.Editor as BaseInputEditor ?? EditorOf(req.EditorType);
            if (editor == null) return false;
            Configure(editor, col);

            // The editor is the active one while CellBeginEdit runs, so handlers can fill it.
            editRow = row;
            editColumn = col;
            editOldValue = row.GetValue(col);
            activeEditor = editor;
            GridViewCellCancelEventArgs begin = new GridViewCellCancelEventArgs(row, col, editor);
            CellBeginEdit?.Invoke(this, begin);
            if (begin.Cancel || activeEditor != editor)
            {
                if (activeEditor == editor) { activeEditor = null; editRow = null; editColumn = null; }
                return false;
            }

            GridDataCellElement cell = CurrentCell;
            cell.Editor = editor;
            editor.Initialize(cell, editOldValue);
            editor.BeginEdit();

            Rectangle bounds = Host.GetCellDisplayRectangle(colIndex, viewIndex, false);
            Control host = editor.HostControl;
            if (host != null)
            {
                host.Bounds = bounds;
                if (wiredHosts.Add(host))
                {
                    host.KeyDown += EditorKeyDown;
                    host.PreviewKeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) e.IsInputKey = true; };
                    host.Leave += (s, e) => { if (activeEditor?.HostControl == host && !popupButton.Focused) EndEdit(); };
                }
                syncing = true;
                try
                {
                    Host.Controls.Add(host);
                    host.Visible = true;
                    ShowPopupButton();
                    if (Host.CurrentCell == null || Host.CurrentCell.RowIndex != viewIndex || Host.CurrentCell.ColumnIndex != colIndex) Host.CurrentCell = Host[colIndex, viewIndex];
                    host.Focus();
                }
                finally { syncing = false; }
            }
            CellEditorInitialized?.Invoke(this, new GridViewCellEventArgs(row, col, editor));
            // A handler may have filled the list only now: the cell's value is selected again.
            if (editor is RadDropDownListEditor && editor.EditorElement is RadDropDownListEditorElement el && el.SelectedIndex < 0) editor.Value = editOldValue;
            return true;
        }

        /// <summary>
        /// While the current cell holds a popup editor element, a button beside the cell editor
        /// opens that element's popup.
        /// </summary>
        private void ShowPopupButton()
        {
            Control host = activeEditor?.HostControl;
            if (host == null || host.Parent != Host) return;
            int viewIndex = template.ChildRows.IndexOf(editRow);
            int colIndex = Host.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == editColumn)?.Index ?? -1;
            if (viewIndex < 0 || colIndex < 0) return;
            Rectangle bounds = Host.GetCellDisplayRectangle(colIndex, viewIndex, false);
            if (currentCell != null && currentCell.Children.OfType<RadPopupEditorElement>().Any())
            {
                host.Bounds = new Rectangle(bounds.X, bounds.Y, Math.Max(10, bounds.Width - bounds.Height), bounds.Height);
                popupButton.Bounds = new Rectangle(bounds.Right - bounds.Height, bounds.Y, bounds.Height, bounds.Height);
                if (popupButton.Parent != Host) Host.Controls.Add(popupButton);
            }
            else
            {
                host.Bounds = bounds;
                Host.Controls.Remove(popupButton);
            }
        }

        private BaseInputEditor EditorOf(Type type)
        {
            if (type == null || !typeof(BaseInputEditor).IsAssignableFrom(type)) return null;
            if (!editors.TryGetValue(type, out BaseInputEditor e))
            {
                if (type.GetConstructor(Type.EmptyTypes) == null) return null;
                editors[type] = e = (BaseInputEditor)Activator.CreateInstance(type);
            }
            return e;
        }

        private static void Configure(BaseInputEditor editor, GridViewDataColumn col)
        {
            if (editor.EditorElement is RadDropDownListEditorElement list && col is GridViewComboBoxColumn combo)
            {
                list.DataSource = null;
                list.Items.Clear();
                list.DropDownStyle = combo.DropDownStyle;
                foreach (KeyValuePair<object, string> entry in combo.Entries()) list.Items.Add(new RadListDataItem(entry.Value, entry.Key));
            }
            else if (editor is GridSpinEditor && editor.EditorElement is GridSpinEditorElement spin && col is GridViewDecimalColumn dec)
            {
                spin.Minimum = dec.Minimum;
                spin.Maximum = dec.Maximum;
                spin.Step = dec.Step;
                spin.DecimalPlaces = dec.DecimalPlaces;
                spin.ShowUpDownButtons = dec.ShowUpDownButtons;
            }
            else if (editor.EditorElement is RadTextBoxEditorElement text && col is GridViewTextBoxColumn tc)
            {
                text.MaxLength = tc.MaxLength;
            }
        }

        /// <summary>
        /// Tab ends the edit but leaves the current cell where it is, whereas in Telerik Tab moves
        /// on to the next cell.
        /// </summary>
        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.Handled = e.SuppressKeyPress = true; EndEdit(); }
            else if (e.KeyCode == Keys.Escape) { e.Handled = e.SuppressKeyPress = true; CancelEdit(); }
            else if (e.KeyCode == Keys.Tab) { e.Handled = e.SuppressKeyPress = true; EndEdit(); }
        }

        private void ShowCellPopup()
        {
            RadPopupEditorElement popup = currentCell?.Children.OfType<RadPopupEditorElement>().FirstOrDefault();
            if (popup == null) return;
            if (popup.IsPopupOpen) { popup.ClosePopup(); return; }
            popup.ShowPopupAt(Host, Host.PointToScreen(new Point(popupButton.Left - (activeEditor?.HostControl?.Width ?? 0), popupButton.Bottom)));
        }

        /// <summary>Commits the editor's value; false when validation keeps the editor open.</summary>
        public bool EndEdit()
        {
            if (activeEditor == null || ending) return true;
            ending = true;
            try
            {
                BaseInputEditor editor = activeEditor;
                if (!editor.Validate()) return false;
                object value = editor.Value;
                if (editor.EditorElement is RadDropDownListEditorElement list && list.SelectedIndex < 0 && list.DropDownStyle == RadDropDownStyle.DropDownList) value = editOldValue;
                if (!CommitValue(editRow, editColumn, value, editOldValue, editor)) return false;
                Finish();
                return true;
            }
            finally { ending = false; }
        }

        public bool CancelEdit()
        {
            if (activeEditor == null || ending) return true;
            ending = true;
            try
            {
                activeEditor.CancelEdit();
                Finish();
                return true;
            }
            finally { ending = false; }
        }

        private bool CommitValue(GridViewRowInfo row, GridViewDataColumn col, object value, object old, BaseInputEditor editor)
        {
            bool changed = !Equals(value, old) && !(value is string s && old != null && s == col.Format(old) && !(old is string));
            if (changed && ValueChanging != null)
            {
                ValueChangingEventArgs vc = new ValueChangingEventArgs(value, old);
                ValueChanging((object)editor ?? this, vc);
                if (vc.Cancel) changed = false;
                else value = vc.NewValue;
            }
            CellValidatingEventArgs cv = new CellValidatingEventArgs(row, col, changed ? value : old, old, editor);
            CellValidating?.Invoke(this, cv);
            if (cv.Cancel) return editor == null;
            if (changed)
            {
                // A value the row cannot take is dropped without notice and the cell keeps its old
                // value. RadGridView here raises no DataError event, while Telerik reports such
                // conversion failures through DataError.
                try { row.SetValue(col, cv.Value); }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException || ex is NotSupportedException) { changed = false; }
            }
            if (changed)
            {
                ValueChanged?.Invoke((object)editor ?? this, EventArgs.Empty);
                CellValueChanged?.Invoke(this, new GridViewCellEventArgs(row, col, editor));
            }
            CellValidated?.Invoke(this, new CellValidatedEventArgs(row, col, row.GetValue(col)));
            InvalidateRow(row);
            return true;
        }

        private void Finish()
        {
            BaseInputEditor editor = activeEditor;
            GridViewRowInfo row = editRow;
            GridViewDataColumn col = editColumn;
            editor.EndEdit();
            Control host = editor.HostControl;
            bool refocus = host != null && host.ContainsFocus;
            if (host != null) Host.Controls.Remove(host);
            Host.Controls.Remove(popupButton);
            // A popup of the cell closes with its editor.
            currentCell?.Children.OfType<RadPopupEditorElement>().FirstOrDefault()?.ClosePopup();
            CellEndEdit?.Invoke(this, new GridViewCellEventArgs(row, col, editor));
            activeEditor = null;
            editRow = null;
            editColumn = null;
            if (currentCell != null) currentCell.Editor = null;
            InvalidateRow(row);
            if (refocus) Host.Focus();
        }
    }
}
