// Stand-in for Telerik WinControls: the grid's data model (template, columns, rows, cells),
// filter and sort descriptors, and the grid event arguments. RadGridView (Grid.cs) shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.Data
{
    /// <summary>
    /// Models a grid's data: a template owns its columns, its rows, and its filter and sort
    /// descriptor collections. Column edits report to the grid through ColumnsChanged. Row, filter
    /// and sort changes call RowsChanged, which, unless the grid defers it, rebuilds the shown
    /// view: visible rows that pass every filter, sorted by each descriptor in turn, with the rows'
    /// original order breaking ties. Setting DataSource binds an IList or IListSource, listens for
    /// IBindingList changes and rebuilds rows, keeping the existing row object for each item. Bound
    /// rows read and write cell values through property descriptors, and inserts and removals are
    /// copied into the bound list while a flag hides the list's own change event. Unbound rows keep
    /// their values in a per-row dictionary.
    /// </summary>
    public enum FilterOperator { None, IsLike, IsNotLike, IsLessThan, IsLessThanOrEqualTo, IsEqualTo, IsNotEqualTo, IsGreaterThanOrEqualTo, IsGreaterThan, StartsWith, EndsWith, Contains, NotContains, IsNull, IsNotNull }

    public class FilterDescriptor
    {
        public FilterDescriptor() { }
        public FilterDescriptor(string propertyName, FilterOperator filterOperator, object value) { PropertyName = propertyName; Operator = filterOperator; Value = value; }
        public string PropertyName { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
        public bool IsFilterEditor { get; set; }

        /// <summary>True when the value passes this filter.</summary>
        public bool Matches(object cell)
        {
            int cmp = Compare(cell, Value);
            string a = Convert.ToString(cell) ?? string.Empty, b = Convert.ToString(Value) ?? string.Empty;
            switch (Operator)
            {
                case FilterOperator.IsEqualTo: return cmp == 0;
                case FilterOperator.IsNotEqualTo: return cmp != 0;
                case FilterOperator.IsLessThan: return cmp < 0;
                case FilterOperator.IsLessThanOrEqualTo: return cmp <= 0;
                case FilterOperator.IsGreaterThan: return cmp > 0;
                case FilterOperator.IsGreaterThanOrEqualTo: return cmp >= 0;
                case FilterOperator.StartsWith: return a.StartsWith(b, StringComparison.CurrentCultureIgnoreCase);
                case FilterOperator.EndsWith: return a.EndsWith(b, StringComparison.CurrentCultureIgnoreCase);
                case FilterOperator.Contains: case FilterOperator.IsLike: return a.IndexOf(b, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case FilterOperator.NotContains: case FilterOperator.IsNotLike: return a.IndexOf(b, StringComparison.CurrentCultureIgnoreCase) < 0;
                case FilterOperator.IsNull: return cell == null || cell is DBNull;
                case FilterOperator.IsNotNull: return !(cell == null || cell is DBNull);
                default: return true;
            }
        }

        /// <summary>Compares two values, numerically where both are numbers or enums, else as text.</summary>
        internal static int Compare(object x, object y)
        {
            if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
            if (IsNumeric(x) && IsNumeric(y)) return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
            if (x.GetType() == y.GetType() && x is IComparable c) return c.CompareTo(y);
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        private static bool IsNumeric(object o) => o is Enum || o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal;
    }

    /// <summary>Filter descriptors; the grid re-filters when they change outside Begin/EndUpdate.</summary>
    public class FilterDescriptorCollection : Collection<FilterDescriptor>
    {
        private int updating;
        internal event EventHandler Changed;
        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (updating > 0) updating--; if (updating == 0) Changed?.Invoke(this, EventArgs.Empty); }
        private void Notify() { if (updating == 0) Changed?.Invoke(this, EventArgs.Empty); }
        protected override void InsertItem(int index, FilterDescriptor item) { base.InsertItem(index, item); Notify(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Notify(); }
        protected override void SetItem(int index, FilterDescriptor item) { base.SetItem(index, item); Notify(); }
        protected override void ClearItems() { base.ClearItems(); Notify(); }
    }

    public class SortDescriptor
    {
        public SortDescriptor() { }
        public SortDescriptor(string propertyName, ListSortDirection direction) { PropertyName = propertyName; Direction = direction; }
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class SortDescriptorCollection : Collection<SortDescriptor>
    {
        internal event EventHandler Changed;
        public void Add(string propertyName, ListSortDirection direction) => Add(new SortDescriptor(propertyName, direction));
        /// <summary>Replaces all descriptors with the given ones, as one change.</summary>
        internal void Reset(params SortDescriptor[] descriptors) { Items.Clear(); foreach (SortDescriptor d in descriptors) Items.Add(d); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void InsertItem(int index, SortDescriptor item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public enum NotifyCollectionChangedAction { Add, Remove, Replace, Move, Reset, Batch, ItemChanging, ItemChanged }
}

namespace Telerik.WinControls.UI
{
    public enum GridViewAutoSizeColumnsMode { None, Fill }
    public enum BestFitColumnMode { None, AllCells, DisplayedCells, HeaderCells }
    public enum GridViewSelectionMode { FullRowSelect, CellSelect }
    public enum SystemRowPosition { Top, Bottom }
    public enum ImageLayout { None, Tile, Center, Stretch, Zoom }

    public abstract class ViewDefinition { }
    public class TableViewDefinition : ViewDefinition { }

    public class GridViewColumnGroupRow
    {
        public List<string> ColumnNames { get; } = new List<string>();
        public int MinHeight { get; set; }
    }

    public class GridViewColumnGroup
    {
        public GridViewColumnGroup() { }
        public GridViewColumnGroup(string text) { Text = text; }
        public GridViewColumnGroup(string text, string name) { Text = text; Name = name; }
        public string Text { get; set; }
        public string Name { get; set; }
        public List<GridViewColumnGroupRow> Rows { get; } = new List<GridViewColumnGroupRow>();
        public List<GridViewColumnGroup> Groups { get; } = new List<GridViewColumnGroup>();
        public bool ShowHeader { get; set; } = true;
    }

    /// <summary>Column groups: a band above the columns' headers holds each group's caption across its columns.</summary>
    public class ColumnGroupsViewDefinition : ViewDefinition
    {
        public List<GridViewColumnGroup> ColumnGroups { get; } = new List<GridViewColumnGroup>();
        internal GridViewColumnGroup GroupOf(string columnName) =>
            ColumnGroups.FirstOrDefault(g => g.Rows.Any(r => r.ColumnNames.Contains(columnName)));
    }

    /// <summary>A grid column: header, width and the data field it shows.</summary>
    public class GridViewColumn
    {
        private string name, header;
        private int width = 100;
        private bool visible = true, readOnly, wrap;
        internal GridViewTemplate Owner;

        private string fieldName;
        public string Name { get => name ?? fieldName ?? string.Empty; set { name = value; Changed(); } }
        public string FieldName { get => fieldName; set { fieldName = value; Changed(); } }
        public string HeaderText { get => header ?? Name; set { header = value; Changed(); } }
        public int Width { get => width; set { width = value; Changed(); } }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public bool IsVisible { get => visible; set { visible = value; Changed(); } }
        public bool ReadOnly { get => readOnly; set { readOnly = value; Changed(); } }
        public bool WrapText { get => wrap; set { wrap = value; Changed(); } }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
        public bool AllowSort { get; set; } = true;
        public bool AllowResize { get; set; } = true;
        public bool AllowFiltering { get; set; } = true;
        public BestFitColumnMode AutoSizeMode { get; set; }
        public object Tag { get; set; }
        public int Index => Owner == null ? -1 : Owner.Columns.IndexOf((GridViewDataColumn)this);
        internal void Changed() => Owner?.ColumnsChanged();
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public GridViewDataColumn() { }
        public GridViewDataColumn(string fieldName) { FieldName = fieldName; }
        public GridViewDataColumn(string uniqueName, string fieldName) { Name = uniqueName; FieldName = fieldName; }
        public int RowSpan { get; set; }
        public Type DataType { get; set; }
        public string FormatString { get; set; }
        public IFormatProvider FormatInfo { get; set; }
        public object NullValue { get; set; }

        /// <summary>The text shown for a value.</summary>
        internal virtual string Format(object value)
        {
            if (value == null || value is DBNull) return NullValue?.ToString() ?? string.Empty;
            if (!string.IsNullOrEmpty(FormatString))
            {
                try { return string.Format(FormatInfo, FormatString, value); } catch (FormatException) { }
            }
            return value.ToString();
        }
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public GridViewTextBoxColumn() { }
        public GridViewTextBoxColumn(string fieldName) : base(fieldName) { }
        public GridViewTextBoxColumn(string uniqueName, string fieldName) : base(uniqueName, fieldName) { }
        public int MaxLength { get; set; }
    }

    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
        public GridViewCheckBoxColumn() { }
        public GridViewCheckBoxColumn(string fieldName) : base(fieldName) { }
        public bool EditMode { get; set; }
    }

    public class GridViewDecimalColumn : GridViewDataColumn
    {
        public GridViewDecimalColumn() { }
        public GridViewDecimalColumn(string fieldName) : base(fieldName) { }
        public int DecimalPlaces { get; set; }
        public decimal Minimum { get; set; } = decimal.MinValue;
        public decimal Maximum { get; set; } = decimal.MaxValue;
        public decimal Step { get; set; } = 1;
        public bool ShowUpDownButtons { get; set; } = true;
    }

    public class GridViewComboBoxColumn : GridViewDataColumn
    {
        public GridViewComboBoxColumn() { }
        public GridViewComboBoxColumn(string fieldName) : base(fieldName) { }
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public RadDropDownStyle DropDownStyle { get; set; } = RadDropDownStyle.DropDownList;

        /// <summary>The items of the data source as (value, text) pairs.</summary>
        internal IEnumerable<KeyValuePair<object, string>> Entries()
        {
            IList list = DataSource as IList ?? (DataSource as IListSource)?.GetList() ?? (DataSource as IEnumerable)?.Cast<object>().ToList();
            if (list == null) yield break;
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(list);
            PropertyDescriptor disp = string.IsNullOrEmpty(DisplayMember) ? null : props.Find(DisplayMember, true);
            PropertyDescriptor val = string.IsNullOrEmpty(ValueMember) ? null : props.Find(ValueMember, true);
            foreach (object item in list)
                yield return new KeyValuePair<object, string>(val != null ? val.GetValue(item) : item, Convert.ToString(disp != null ? disp.GetValue(item) : item));
        }

        internal override string Format(object value)
        {
            if (DataSource != null && value != null)
            {
                foreach (KeyValuePair<object, string> e in Entries())
                    if (Equals(e.Key, value)) return e.Value;
            }
            return base.Format(value);
        }
    }

    public class GridViewImageColumn : GridViewDataColumn
    {
        public GridViewImageColumn() { }
        public GridViewImageColumn(string fieldName) : base(fieldName) { }
        public ImageLayout ImageLayout { get; set; }
    }

    public class GridViewColumnCollection : Collection<GridViewDataColumn>
    {
        private readonly GridViewTemplate owner;
        internal GridViewColumnCollection(GridViewTemplate owner) { this.owner = owner; }
        public GridViewDataColumn this[string name] => this.FirstOrDefault(c => c.Name == name) ?? this.FirstOrDefault(c => c.FieldName == name);
        public bool Contains(string name) => this[name] != null;
        public int IndexOf(string name) => IndexOf(this[name]);
        public void AddRange(params GridViewDataColumn[] columns) { foreach (GridViewDataColumn c in columns) { c.Owner = owner; Items.Add(c); } owner.ColumnsChanged(); }
        public GridViewDataColumn Add(string name) { GridViewTextBoxColumn c = new GridViewTextBoxColumn(name) { Name = name }; Add(c); return c; }
        protected override void InsertItem(int index, GridViewDataColumn item) { item.Owner = owner; base.InsertItem(index, item); owner.ColumnsChanged(); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); owner.ColumnsChanged(); }
        protected override void SetItem(int index, GridViewDataColumn item) { item.Owner = owner; base.SetItem(index, item); owner.ColumnsChanged(); }
        protected override void ClearItems() { foreach (GridViewDataColumn c in this) c.Owner = null; base.ClearItems(); owner.ColumnsChanged(); }
    }

    /// <summary>One cell of a row: reads and writes the row's value for a column.</summary>
    public class GridViewCellInfo
    {
        internal GridViewCellInfo(GridViewRowInfo row, GridViewColumn column) { RowInfo = row; ColumnInfo = column; }
        public GridViewRowInfo RowInfo { get; }
        public GridViewColumn ColumnInfo { get; }
        public object Value { get => RowInfo.GetValue(ColumnInfo); set => RowInfo.SetValue(ColumnInfo, value); }
        public object Tag { get; set; }
        public bool ReadOnly { get; set; }
        public bool IsSelected { get; set; }
        public string ErrorText { get; set; }
        public void BeginEdit() => RowInfo.Grid?.BeginEditAt(RowInfo, ColumnInfo as GridViewDataColumn);
    }

    public class GridViewCellInfoCollection : IEnumerable<GridViewCellInfo>
    {
        private readonly GridViewRowInfo row;
        internal GridViewCellInfoCollection(GridViewRowInfo row) { this.row = row; }
        private IList<GridViewDataColumn> Columns => (IList<GridViewDataColumn>)row.ViewTemplate?.Columns ?? Array.Empty<GridViewDataColumn>();
        public int Count => Columns.Count;
        public GridViewCellInfo this[int index] => new GridViewCellInfo(row, Columns[index]);
        public GridViewCellInfo this[string name]
        {
            get
            {
                GridViewDataColumn c = row.ViewTemplate?.Columns[name];
                return c == null ? null : new GridViewCellInfo(row, c);
            }
        }
        public GridViewCellInfo this[GridViewColumn column] => new GridViewCellInfo(row, column);
        public IEnumerator<GridViewCellInfo> GetEnumerator() => Columns.Select(c => new GridViewCellInfo(row, c)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A grid row: values of an unbound row, or the bound item's properties.</summary>
    public class GridViewRowInfo
    {
        private readonly Dictionary<GridViewColumn, object> values = new Dictionary<GridViewColumn, object>();
        internal GridViewTemplate Template;
        private int height = -1;

        public GridViewRowInfo(GridViewInfo viewInfo) { Template = viewInfo?.ViewTemplate; Cells = new GridViewCellInfoCollection(this); }
        internal GridViewRowInfo(GridViewTemplate template, object item) { Template = template; DataBoundItem = item; Cells = new GridViewCellInfoCollection(this); }

        public GridViewTemplate ViewTemplate => Template;
        public GridViewCellInfoCollection Cells { get; }
        public object DataBoundItem { get; internal set; }
        public object Tag { get; set; }
        public int Index => Template == null ? -1 : Template.Rows.IndexOf(this);
        public bool IsVisible { get; set; } = true;
        public bool IsCurrent { get => Grid != null && Grid.CurrentRow == this; set { if (Grid != null) { if (value) Grid.CurrentRow = this; else if (Grid.CurrentRow == this) Grid.CurrentRow = null; } } }
        public bool IsSelected { get => Grid != null && Grid.IsRowSelected(this); set => Grid?.SelectRow(this, value); }
        public int Height { get => height < 0 ? (Grid?.TableElement.RowHeight ?? 24) : height; set { height = value; InvalidateRow(); } }
        public int MinHeight { get; set; }
        public bool AllowDrag { get; set; } = true;
        public object ErrorText { get; set; }
        internal RadGridView Grid => Template?.Grid;

        public void InvalidateRow() => Grid?.InvalidateRow(this);
        public void Delete() => Template?.Rows.Remove(this);
        public void EnsureVisible() => Grid?.EnsureVisible(this);

        internal object GetValue(GridViewColumn column)
        {
            if (DataBoundItem != null && column is GridViewDataColumn dc && !string.IsNullOrEmpty(dc.FieldName))
            {
                PropertyDescriptor p = Template?.Property(dc.FieldName);
                if (p != null) return p.GetValue(DataBoundItem);
            }
            return values.TryGetValue(column, out object v) ? v : null;
        }

        internal void SetValue(GridViewColumn column, object value)
        {
            if (DataBoundItem != null && column is GridViewDataColumn dc && !string.IsNullOrEmpty(dc.FieldName))
            {
                PropertyDescriptor p = Template?.Property(dc.FieldName);
                if (p != null && !p.IsReadOnly)
                {
                    p.SetValue(DataBoundItem, ConvertTo(value, p.PropertyType));
                    InvalidateRow();
                    return;
                }
            }
            values[column] = value;
            InvalidateRow();
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return value;
            if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
            TypeConverter conv = TypeDescriptor.GetConverter(t);
            if (value is string text && conv.CanConvertFrom(typeof(string))) return conv.ConvertFromString(text);
            return Convert.ChangeType(value, t);
        }
    }

    public class GridViewDataRowInfo : GridViewRowInfo
    {
        public GridViewDataRowInfo(GridViewInfo viewInfo) : base(viewInfo) { }
        internal GridViewDataRowInfo(GridViewTemplate template, object item) : base(template, item) { }
    }

    public class GridViewFilteringRowInfo : GridViewRowInfo
    {
        public GridViewFilteringRowInfo(GridViewInfo viewInfo) : base(viewInfo) { }
    }


    public class GridViewInfo
    {
        internal GridViewInfo(GridViewTemplate template) { ViewTemplate = template; }
        public GridViewTemplate ViewTemplate { get; }
        public GridViewRowCollection Rows => ViewTemplate.Rows;
        public IList<GridViewRowInfo> ChildRows => ViewTemplate.ChildRows;
    }

    public class GridViewRowCollection : Collection<GridViewRowInfo>
    {
        private readonly GridViewTemplate owner;
        internal GridViewRowCollection(GridViewTemplate owner) { this.owner = owner; }

        public new void Add(GridViewRowInfo row) => base.Add(row);

        /// <summary>Adds an unbound row holding the values in column order.</summary>
        public GridViewRowInfo Add(params object[] values)
        {
            GridViewDataRowInfo row = new GridViewDataRowInfo(owner.MasterViewInfo);
            for (int i = 0; i < values.Length && i < owner.Columns.Count; i++) row.SetValue(owner.Columns[i], values[i]);
            Add(row);
            return row;
        }

        /// <summary>A new unbound row of this template, not yet added.</summary>
        public GridViewDataRowInfo NewRow() => new GridViewDataRowInfo(owner.MasterViewInfo);

        public GridViewRowInfo AddNew()
        {
            GridViewDataRowInfo row = new GridViewDataRowInfo(owner.MasterViewInfo);
            Add(row);
            if (owner.Grid != null) owner.Grid.CurrentRow = row;
            return row;
        }

        public void AddRange(params GridViewRowInfo[] rows) { foreach (GridViewRowInfo r in rows) { r.Template = owner; Items.Add(r); } owner.RowsChanged(); }
        public void Move(int oldIndex, int newIndex) { GridViewRowInfo r = this[oldIndex]; Items.RemoveAt(oldIndex); Items.Insert(newIndex, r); owner.RowsChanged(); }

        internal void Reset(IEnumerable<GridViewRowInfo> rows) { Items.Clear(); foreach (GridViewRowInfo r in rows) Items.Add(r); }

        protected override void InsertItem(int index, GridViewRowInfo item)
        {
            item.Template = owner;
            base.InsertItem(index, item);
            if (!owner.WriteThrough(l => { if (item.DataBoundItem != null) l.Insert(Math.Min(index, l.Count), item.DataBoundItem); })) owner.RowsChanged();
        }
        protected override void RemoveItem(int index)
        {
            GridViewRowInfo r = this[index];
            base.RemoveItem(index);
            if (!owner.WriteThrough(l => { if (r.DataBoundItem != null) l.Remove(r.DataBoundItem); })) owner.RowsChanged();
        }
        protected override void SetItem(int index, GridViewRowInfo item) { item.Template = owner; base.SetItem(index, item); owner.RowsChanged(); }
        protected override void ClearItems() { base.ClearItems(); if (!owner.WriteThrough(l => l.Clear())) owner.RowsChanged(); }
    }

    /// <summary>The grid's template: columns, rows, bound data, filtering and sorting, and the options.</summary>
    public class GridViewTemplate : ISupportInitialize
    {
        /// <summary>Designer initialization batches the grid's updates.</summary>
        public void BeginInit() => Grid?.BeginUpdate();
        public void EndInit() => Grid?.EndUpdate();

        private object dataSource;
        private IList boundList;
        private PropertyDescriptorCollection properties;
        private bool writingThrough;
        internal RadGridView Grid;
        internal List<GridViewRowInfo> View = new List<GridViewRowInfo>();

        public GridViewTemplate()
        {
            Columns = new GridViewColumnCollection(this);
            Rows = new GridViewRowCollection(this);
            MasterViewInfo = new GridViewInfo(this);
            FilterDescriptors.Changed += (s, e) => RowsChanged();
            SortDescriptors.Changed += (s, e) => { RowsChanged(); Grid?.OnSortChanged(this); };
        }

        public GridViewColumnCollection Columns { get; }
        public GridViewRowCollection Rows { get; }
        /// <summary>The rows shown, after filtering and sorting.</summary>
        public IList<GridViewRowInfo> ChildRows => View.AsReadOnly();
        public GridViewInfo MasterViewInfo { get; }
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
        public SortDescriptorCollection SortDescriptors { get; } = new SortDescriptorCollection();
        public ViewDefinition ViewDefinition { get; set; } = new TableViewDefinition();
        public bool AllowAddNewRow { get; set; } = true;
        public bool AllowDeleteRow { get; set; } = true;
        public bool AllowEditRow { get; set; } = true;
        public bool AllowRowReorder { get; set; }
        public bool AllowRowResize { get; set; } = true;
        public bool AllowColumnReorder { get; set; } = true;
        public bool AllowDragToGroup { get; set; } = true;
        public bool AllowAutoSizeColumns { get; set; }
        public bool AutoGenerateColumns { get; set; } = true;
        public bool EnableGrouping { get; set; } = true;
        public bool EnableFiltering { get; set; }
        public bool EnableSorting { get; set; } = true;
        public bool EnableCustomSorting { get; set; }
        public bool ShowRowHeaderColumn { get => Grid?.ShowRowHeaderColumn ?? true; set { if (Grid != null) Grid.ShowRowHeaderColumn = value; } }
        public bool ShowFilteringRow { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool MultiSelect { get; set; }
        public bool ReadOnly { get; set; }
        public SystemRowPosition AddNewRowPosition { get; set; }
        private GridViewAutoSizeColumnsMode autoSize;
        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode { get => autoSize; set { autoSize = value; ColumnsChanged(); } }
        public GridViewSelectionMode SelectionMode { get; set; }
        public string Caption { get; set; }

        public object DataSource
        {
            get => dataSource;
            set
            {
                if (boundList is IBindingList old) old.ListChanged -= BoundListChanged;
                dataSource = value;
                boundList = value as IList ?? (value as IListSource)?.GetList();
                properties = boundList == null ? null : ListBindingHelper.GetListItemProperties(boundList);
                if (boundList is IBindingList bl) bl.ListChanged += BoundListChanged;
                if (boundList != null && AutoGenerateColumns && Columns.Count == 0 && properties != null)
                {
                    // Only bool properties get a check box column here; every other type, numbers
                    // and dates included, gets a text box column, whereas Telerik's
                    // auto-generation picks decimal, date-time and other typed columns by property
                    // type. The check box column is given no DataType or HeaderText, so its header
                    // falls back to the property name.
                    Columns.AddRange(properties.Cast<PropertyDescriptor>().Where(p => p.IsBrowsable)
                        .Select(p => (GridViewDataColumn)(p.PropertyType == typeof(bool) ? new GridViewCheckBoxColumn(p.Name) : new GridViewTextBoxColumn(p.Name) { DataType = p.PropertyType, HeaderText = p.DisplayName, Name = p.Name }))
                        .ToArray());
                }
                RebuildBoundRows();
                Grid?.OnDataBindingComplete(ListChangedType.Reset);
            }
        }

        internal PropertyDescriptor Property(string name)
        {
            if (properties != null) return properties.Find(name, true);
            return null;
        }

        private void BoundListChanged(object sender, ListChangedEventArgs e)
        {
            if (writingThrough) return;
            if (e.ListChangedType == ListChangedType.ItemChanged) { Grid?.InvalidateAll(); return; }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged) properties = ListBindingHelper.GetListItemProperties(boundList);
            RebuildBoundRows();
        }

        private void RebuildBoundRows()
        {
            if (boundList == null) { if (dataSource == null && Rows.Any(r => r.DataBoundItem != null)) { Rows.Reset(Enumerable.Empty<GridViewRowInfo>()); RowsChanged(); } return; }
            Dictionary<object, GridViewRowInfo> old = new Dictionary<object, GridViewRowInfo>();
            foreach (GridViewRowInfo r in Rows) if (r.DataBoundItem != null && !old.ContainsKey(r.DataBoundItem)) old[r.DataBoundItem] = r;
            Rows.Reset(boundList.Cast<object>().Select(item => old.TryGetValue(item, out GridViewRowInfo r) ? r : new GridViewDataRowInfo(this, item)));
            RowsChanged();
        }

        /// <summary>On a bound template, applies a row change to the bound list; false when unbound.</summary>
        internal bool WriteThrough(Action<IList> change)
        {
            if (boundList == null) return false;
            if (!boundList.IsReadOnly && !boundList.IsFixedSize)
            {
                writingThrough = true;
                try { change(boundList); } finally { writingThrough = false; }
            }
            RowsChanged();
            return true;
        }

        public void Refresh() { RowsChanged(); Grid?.InvalidateAll(); }

        internal void ColumnsChanged() => Grid?.OnColumnsChanged();

        internal void RowsChanged()
        {
            if (Grid != null && Grid.Deferred()) return;
            IEnumerable<GridViewRowInfo> rows = Rows.Where(r => r.IsVisible);
            if (FilterDescriptors.Count > 0)
                rows = rows.Where(r => FilterDescriptors.All(f => f.Matches(ValueByName(r, f.PropertyName))));
            List<GridViewRowInfo> view = rows.ToList();
            if (SortDescriptors.Count > 0)
            {
                Comparison<GridViewRowInfo> compare = (a, b) =>
                {
                    foreach (SortDescriptor s in SortDescriptors)
                    {
                        int c;
                        GridViewCustomSortingEventArgs custom = EnableCustomSorting ? Grid?.OnCustomSorting(this, a, b) : null;
                        if (custom != null && custom.Handled) c = custom.SortResult;
                        else c = FilterDescriptor.Compare(ValueByName(a, s.PropertyName), ValueByName(b, s.PropertyName));
                        if (c != 0) return s.Direction == ListSortDirection.Descending ? -c : c;
                    }
                    return Rows.IndexOf(a).CompareTo(Rows.IndexOf(b));
                };
                view.Sort(compare);
            }
            View = view;
            Grid?.OnRowsChanged();
        }

        private object ValueByName(GridViewRowInfo row, string name)
        {
            GridViewDataColumn c = Columns[name];
            if (c != null) return row.GetValue(c);
            PropertyDescriptor p = row.DataBoundItem == null ? null : Property(name);
            return p?.GetValue(row.DataBoundItem);
        }
    }

    // ---- event arguments ----

    public class GridViewCellEventArgsBase : EventArgs
    {
        public GridViewCellEventArgsBase(GridViewRowInfo row, GridViewColumn column) { Row = row; Column = column; }
        public GridViewRowInfo Row { get; }
        public GridViewColumn Column { get; }
        public int RowIndex => Row?.Index ?? -1;
        public int ColumnIndex => Column?.Index ?? -1;
    }

    public class GridViewCellEventArgs : GridViewCellEventArgsBase
    {
        public GridViewCellEventArgs(GridViewRowInfo row, GridViewColumn column, IInputEditor editor) : base(row, column) { ActiveEditor = editor; }
        public IInputEditor ActiveEditor { get; }
        public object Value => Row != null && Column != null ? Row.GetValue(Column) : null;
    }
    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);

    public class GridViewCellCancelEventArgs : GridViewCellEventArgs
    {
        public GridViewCellCancelEventArgs(GridViewRowInfo row, GridViewColumn column, IInputEditor editor) : base(row, column, editor) { }
        public bool Cancel { get; set; }
    }
    public delegate void GridViewCellCancelEventHandler(object sender, GridViewCellCancelEventArgs e);

    public class CellValidatingEventArgs : GridViewCellCancelEventArgs
    {
        public CellValidatingEventArgs(GridViewRowInfo row, GridViewColumn column, object value, object oldValue, IInputEditor editor) : base(row, column, editor) { Value = value; OldValue = oldValue; }
        public new object Value { get; set; }
        public object OldValue { get; }
    }
    public delegate void CellValidatingEventHandler(object sender, CellValidatingEventArgs e);

    public class CellValidatedEventArgs : GridViewCellEventArgsBase
    {
        public CellValidatedEventArgs(GridViewRowInfo row, GridViewColumn column, object value) : base(row, column) { Value = value; }
        public object Value { get; }
    }
    public delegate void CellValidatedEventHandler(object sender, CellValidatedEventArgs e);

    public class CellFormattingEventArgs : GridViewCellEventArgsBase
    {
        public CellFormattingEventArgs(GridCellElement cell) : base(cell.RowInfo, cell.ColumnInfo) { CellElement = cell; }
        public GridCellElement CellElement { get; }
    }
    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class GridViewCreateCellEventArgs : EventArgs
    {
        public GridViewCreateCellEventArgs(GridRowElement row, GridViewColumn column, Type cellType) { Row = row; Column = column; CellType = cellType; }
        public GridRowElement Row { get; }
        public GridViewColumn Column { get; }
        public Type CellType { get; set; }
        public GridCellElement CellElement { get; set; }
    }
    public delegate void GridViewCreateCellEventHandler(object sender, GridViewCreateCellEventArgs e);

    public class GridViewCollectionChangedEventArgs : EventArgs
    {
        public GridViewCollectionChangedEventArgs(GridViewTemplate template, NotifyCollectionChangedAction action) { GridViewTemplate = template; Action = action; }
        public GridViewTemplate GridViewTemplate { get; }
        public NotifyCollectionChangedAction Action { get; }
    }
    public delegate void GridViewCollectionChangedEventHandler(object sender, GridViewCollectionChangedEventArgs e);

    public class GridViewBindingCompleteEventArgs : EventArgs
    {
        public GridViewBindingCompleteEventArgs(ListChangedType type) { ListChangedType = type; }
        public ListChangedType ListChangedType { get; }
    }
    public delegate void GridViewBindingCompleteEventHandler(object sender, GridViewBindingCompleteEventArgs e);

    public class GridViewCustomSortingEventArgs : EventArgs
    {
        public GridViewCustomSortingEventArgs(GridViewTemplate template, GridViewRowInfo row1, GridViewRowInfo row2) { Template = template; Row1 = row1; Row2 = row2; }
        public GridViewTemplate Template { get; }
        public GridViewRowInfo Row1 { get; }
        public GridViewRowInfo Row2 { get; }
        public int SortResult { get; set; }
        public bool Handled { get; set; } = true;
    }
    public delegate void GridViewCustomSortingEventHandler(object sender, GridViewCustomSortingEventArgs e);

    public class GridViewClipboardEventArgs : CancelEventArgs
    {
        public GridViewClipboardEventArgs(bool cancel, string format, DataObject dataObject, GridViewTemplate template) : base(cancel) { Format = format; DataObject = dataObject; Template = template; }
        public string Format { get; }
        public DataObject DataObject { get; }
        public GridViewTemplate Template { get; }
    }
    public delegate void GridViewClipboardEventHandler(object sender, GridViewClipboardEventArgs e);

    public class EditorRequiredEventArgs : EventArgs
    {
        public EditorRequiredEventArgs(Type editorType) { EditorType = editorType; }
        public Type EditorType { get; set; }
        public IInputEditor Editor { get; set; }
    }
    public delegate void EditorRequiredEventHandler(object sender, EditorRequiredEventArgs e);

    public class CurrentRowChangedEventArgs : EventArgs
    {
        public CurrentRowChangedEventArgs(GridViewRowInfo oldRow, GridViewRowInfo currentRow) { OldRow = oldRow; CurrentRow = currentRow; }
        public GridViewRowInfo OldRow { get; }
        public GridViewRowInfo CurrentRow { get; }
    }
    public delegate void CurrentRowChangedEventHandler(object sender, CurrentRowChangedEventArgs e);

}
