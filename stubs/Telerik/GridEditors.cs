// Stand-in for Telerik WinControls: cell editors (drop down list, spin, text, custom grid editors)
// and the grid's cell, row and table elements. Each editor works through a WinForms control that
// RadGridView places over the cell being edited.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI
{
    public interface IInputEditor
    {
        object Value { get; set; }
        void BeginEdit();
        bool EndEdit();
        bool Validate();
        bool IsModified { get; }
        Type DataType { get; }
        void Initialize(object owner, object value);
    }

    /// <summary>An element that is drawn by a WinForms control.</summary>
    internal interface IHostedElement
    {
        Control Control { get; }
    }

    public abstract class BaseInputEditor : IInputEditor
    {
        private RadElement element;
        private object originalValue;

        public RadElement EditorElement => element ?? (element = CreateEditorElement());
        public RadElement OwnerElement { get; private set; }
        public bool IsInEditMode { get; private set; }
        public virtual Type DataType => typeof(string);
        public virtual bool IsModified => !Equals(originalValue, Value);
        public virtual object Value { get; set; }

        protected abstract RadElement CreateEditorElement();

        public virtual void Initialize(object owner, object value) { OwnerElement = owner as RadElement; originalValue = value; Value = value; }
        public virtual void BeginEdit() { IsInEditMode = true; }
        public virtual bool EndEdit() { IsInEditMode = false; return true; }
        public virtual bool CancelEdit() { IsInEditMode = false; return true; }
        public virtual bool Validate() => true;

        public event ValueChangingEventHandler ValueChanging;
        public event EventHandler ValueChanged;
        protected virtual void OnValueChanging(ValueChangingEventArgs e) => ValueChanging?.Invoke(this, e);
        protected virtual void OnValueChanged() => ValueChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>The control that edits the value.</summary>
        internal Control HostControl => (EditorElement as IHostedElement)?.Control;
    }

    public abstract class BaseGridEditor : BaseInputEditor { }

    public class RadTextBoxEditorElement : RadTextBoxElement, IHostedElement
    {
        internal readonly TextBox Box = new TextBox { BorderStyle = BorderStyle.FixedSingle };
        public RadTextBoxEditorElement() { TextBoxItem.TextBoxControl = Box; this.Bind(Box); }
        public Control Control => Box;
        public int MaxLength { get => Box.MaxLength; set => Box.MaxLength = value > 0 ? value : 32767; }
        public override string Text { get => Box.Text; set => Box.Text = value ?? string.Empty; }
    }

    public class RadTextBoxEditor : BaseGridEditor
    {
        private RadTextBoxEditorElement Element => (RadTextBoxEditorElement)EditorElement;
        protected override RadElement CreateEditorElement() => new RadTextBoxEditorElement();
        public override object Value { get => Element.Text; set => Element.Text = Convert.ToString(value); }
        public int MaxLength { get => Element.MaxLength; set => Element.MaxLength = value; }
        public override void BeginEdit() { base.BeginEdit(); Element.Box.SelectAll(); }
    }

    public enum MaskType { None, Standard, Regex, IP, EMail, DateTime, Numeric }

    public interface IMaskProvider
    {
        string Mask { get; }
        bool Validate(string value);
    }

    /// <summary>Mask of an IPv4 address: four dot-separated numbers 0 to 255.</summary>
    public class IPMaskTextBoxProvider : IMaskProvider
    {
        public string Mask => "###.###.###.###";
        public bool Validate(string value)
        {
            string[] parts = (value ?? string.Empty).Replace(" ", string.Empty).Split('.');
            return parts.Length == 4 && parts.All(p => byte.TryParse(p, out byte _));
        }
    }

    /// <summary>Masked text box element; KeyDown comes with this element as the sender.</summary>
    public class RadMaskedEditBoxEditorElement : RadTextBoxEditorElement
    {
        private MaskType maskType;
        public RadMaskedEditBoxEditorElement() { Box.KeyDown += (s, e) => KeyDown?.Invoke(this, e); }
        public string Mask { get; set; }
        public MaskType MaskType { get => maskType; set { maskType = value; Provider = value == MaskType.IP ? new IPMaskTextBoxProvider() : null; } }
        public IMaskProvider Provider { get; private set; }
        public event KeyEventHandler KeyDown;
    }

    public class GridSpinEditorElement : RadItem, IHostedElement
    {
        internal readonly RadSpinEditor Spin = new RadSpinEditor();
        public Control Control => Spin;
        public decimal Minimum { get => Spin.Minimum; set => Spin.Minimum = value; }
        public decimal Maximum { get => Spin.Maximum; set => Spin.Maximum = value; }
        public decimal Step { get => Spin.Increment; set => Spin.Increment = value; }
        public int DecimalPlaces { get => Spin.DecimalPlaces; set => Spin.DecimalPlaces = value; }
        public decimal Value { get => Spin.Value; set => Spin.Value = value; }
        public bool ShowUpDownButtons { get => Spin.ShowUpDownButtons; set => Spin.ShowUpDownButtons = value; }
    }

    public class GridSpinEditor : BaseGridEditor
    {
        private GridSpinEditorElement Element => (GridSpinEditorElement)EditorElement;
        protected override RadElement CreateEditorElement() => new GridSpinEditorElement();
        public override Type DataType => typeof(decimal);
        public decimal MinValue { get => Element.Minimum; set => Element.Minimum = value; }
        public decimal MaxValue { get => Element.Maximum; set => Element.Maximum = value; }
        public override object Value
        {
            get => Element.Value;
            set
            {
                decimal d = 0;
                if (value != null && !(value is DBNull)) { try { d = Convert.ToDecimal(value); } catch (FormatException) { } }
                Element.Value = Math.Max(Element.Minimum, Math.Min(Element.Maximum, d));
            }
        }
    }

    public class RadListVisualItem : RadItem
    {
        public RadListDataItem Data { get; internal set; }
    }

    public class VisualItemFormattingEventArgs : EventArgs
    {
        public VisualItemFormattingEventArgs(RadListVisualItem item) { VisualItem = item; }
        public RadListVisualItem VisualItem { get; }
    }
    public delegate void VisualListItemFormattingEventHandler(object sender, VisualItemFormattingEventArgs args);

    /// <summary>The drop down list of a grid cell; its events come from this element.</summary>
    public class RadDropDownListEditorElement : RadDropDownListElement, IHostedElement
    {
        internal readonly RadDropDownList List = new RadDropDownList { DrawMode = DrawMode.OwnerDrawFixed };

        public RadDropDownListEditorElement()
        {
            List.SelectedIndexChanging += (s, e) => SelectedIndexChanging?.Invoke(this, e);
            List.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
            List.DrawItem += DrawItem;
        }

        public Control Control => List;
        public RadListDataItemCollection Items => List.Items;
        public object DataSource { get => List.DataSource; set { List.DataSource = value; } }
        public string DisplayMember { get => List.DisplayMember; set => List.DisplayMember = value; }
        public string ValueMember { get => List.ValueMember; set => List.ValueMember = value; }
        public int SelectedIndex { get => List.SelectedIndex; set => List.SelectedIndex = value; }
        public RadListDataItem SelectedItem { get => List.SelectedItem; set => List.SelectedItem = value; }
        public object SelectedValue { get => List.SelectedValue; set => List.SelectedValue = value; }
        public override string Text { get => List.Text; set => List.Text = value; }
        public RadDropDownStyle DropDownStyle { get => List.DropDownStyle; set => List.DropDownStyle = value; }
        public int DropDownHeight { get => List.DropDownHeight; set => List.DropDownHeight = Math.Max(1, value); }
        /// <summary>Sorts the items by text; None leaves them in the order added.</summary>
        public Telerik.WinControls.Enumerations.SortStyle SortStyle
        {
            get => sortStyle;
            set
            {
                sortStyle = value;
                if (value == Telerik.WinControls.Enumerations.SortStyle.None || List.DataSource != null) return;
                RadListDataItem selected = SelectedItem;
                var sorted = value == Telerik.WinControls.Enumerations.SortStyle.Ascending ? Items.OrderBy(i => i.Text).ToList() : Items.OrderByDescending(i => i.Text).ToList();
                Items.Clear();
                Items.AddRange(sorted);
                if (selected != null) SelectedItem = selected;
            }
        }
        private Telerik.WinControls.Enumerations.SortStyle sortStyle;
        public object Value { get => SelectedValue ?? SelectedItem?.Text; set { SelectedValue = value; } }
        public Size DropDownMinSize { get; set; }
        public bool IsPopupOpen => List.DroppedDown;
        public void ShowPopup() => List.DroppedDown = true;
        public void ClosePopup() => List.DroppedDown = false;
        public void BeginUpdate() => List.BeginUpdate();
        public void EndUpdate() => List.EndUpdate();

        public event PositionChangingEventHandler SelectedIndexChanging;
        public event PositionChangedEventHandler SelectedIndexChanged;
        public event VisualListItemFormattingEventHandler VisualItemFormatting;

        private void DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0) return;
            object raw = List.DataSource != null ? ((ComboBox)List).Items[e.Index] : null;
            RadListDataItem data = raw == null && e.Index < Items.Count ? Items[e.Index] : new RadListDataItem(List.GetItemText(raw)) { DataBoundItem = raw };
            RadListVisualItem visual = new RadListVisualItem { Data = data, Text = data.Text };
            VisualItemFormatting?.Invoke(this, new VisualItemFormattingEventArgs(visual));
            Color fore = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : visual.ForeColor.IsEmpty ? List.ForeColor : visual.ForeColor;
            if (!visual.Enabled) fore = SystemColors.GrayText;
            TextRenderer.DrawText(e.Graphics, visual.Text, visual.Font ?? e.Font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.SingleLine);
            e.DrawFocusRectangle();
        }
    }

    public class RadDropDownListEditor : BaseGridEditor
    {
        private RadDropDownListEditorElement Element => (RadDropDownListEditorElement)EditorElement;
        protected override RadElement CreateEditorElement() => new RadDropDownListEditorElement();
        public RadDropDownStyle DropDownStyle { get => Element.DropDownStyle; set => Element.DropDownStyle = value; }
        public override Type DataType => typeof(object);

        public override object Value
        {
            get
            {
                RadDropDownListEditorElement el = Element;
                if (el.DataSource != null && !string.IsNullOrEmpty(el.ValueMember)) return el.SelectedValue;
                if (el.SelectedItem != null) return el.SelectedItem.Value ?? el.SelectedItem.Text;
                return el.DropDownStyle == RadDropDownStyle.DropDown ? el.Text : null;
            }
            set
            {
                RadDropDownListEditorElement el = Element;
                if (el.DataSource != null && !string.IsNullOrEmpty(el.ValueMember)) { el.SelectedValue = value; return; }
                string text = Convert.ToString(value);
                for (int i = 0; i < el.Items.Count; i++)
                {
                    if (Equals(el.Items[i].Value, value) || el.Items[i].Text == text) { el.SelectedIndex = i; return; }
                }
                if (el.DataSource != null) { el.List.SelectedIndex = el.List.FindStringExact(text); return; }
                el.SelectedIndex = -1;
                if (el.DropDownStyle == RadDropDownStyle.DropDown) el.Text = text;
            }
        }
    }

    // ---- grid elements ----

    public class GridCellElement : RadItem
    {
        public GridCellElement(GridViewColumn column, GridRowElement row) { ColumnInfo = column; RowElement = row; }
        public GridViewColumn ColumnInfo { get; internal set; }
        public GridRowElement RowElement { get; internal set; }
        public GridViewRowInfo RowInfo => RowElement?.RowInfo;
        public int RowIndex => RowInfo?.Index ?? -1;
        public int ColumnIndex => ColumnInfo?.Index ?? -1;
        public object Value { get => RowInfo != null && ColumnInfo != null ? RowInfo.GetValue(ColumnInfo) : null; set { if (RowInfo != null && ColumnInfo != null) RowInfo.SetValue(ColumnInfo, value); } }
        public IInputEditor Editor { get; internal set; }
        public bool IsCurrent { get; internal set; }
        public bool IsSelected { get; internal set; }
        public RadGridView GridControl => ElementTree?.Control as RadGridView;
        public virtual bool IsCompatible(GridViewColumn data, object context) => true;
        public virtual void Initialize(GridViewColumn column, GridRowElement row) { ColumnInfo = column; RowElement = row; }
    }

    public class GridDataCellElement : GridCellElement
    {
        public GridDataCellElement(GridViewColumn column, GridRowElement row) : base(column, row) { }
    }

    public class GridHeaderCellElement : GridCellElement
    {
        public GridHeaderCellElement(GridViewColumn column, GridRowElement row) : base(column, row) { }
    }

    public class GridFilterCellElement : GridDataCellElement
    {
        public GridFilterCellElement(GridViewDataColumn column, GridRowElement row) : base(column, row) { }
    }

    public class GridRowElement : RadItem, ISupportDrag
    {
        public virtual object GetDataContext() => RowInfo;
        public virtual bool CanDrag(Point dragStartPoint) => RowInfo != null && RowInfo.AllowDrag;
        public virtual Image GetDragHint() => null;
        public GridRowElement(GridViewRowInfo row) { RowInfo = row; }
        public GridViewRowInfo RowInfo { get; internal set; }
        public GridTableElement TableElement => Parent as GridTableElement;
    }

    public class GridDataRowElement : GridRowElement
    {
        public GridDataRowElement(GridViewRowInfo row) : base(row) { }
    }

    public class GridTableHeaderRowElement : GridRowElement
    {
        public GridTableHeaderRowElement() : base(null) { }
    }

    public class GridSummaryRowElement : GridRowElement
    {
        public GridSummaryRowElement() : base(null) { }
    }


    /// <summary>The grid's body: row height and the rows in view.</summary>
    public class GridTableElement : RadItem
    {
        private readonly RadGridView grid;
        internal GridTableElement(RadGridView grid) { this.grid = grid; VScrollBar = new RadScrollBarElement(grid, true); HScrollBar = new RadScrollBarElement(grid, false); }
        /// <summary>The height of the rows; the shown rows are made again from the new template.</summary>
        public int RowHeight { get => grid.Host.RowTemplate.Height; set { grid.Host.RowTemplate.Height = Math.Max(2, value); grid.RebuildHostRows(); } }
        public int TableHeaderHeight { get => grid.Host.ColumnHeadersHeight; set => grid.Host.ColumnHeadersHeight = Math.Max(4, value); }
        public int FilterRowHeight { get; set; }
        public RadScrollBarElement VScrollBar { get; }
        public RadScrollBarElement HScrollBar { get; }
        public GridViewTemplate ViewTemplate => grid.MasterTemplate;

        /// <summary>The data rows currently on screen.</summary>
        public IList<GridRowElement> VisualRows
        {
            // Only data rows are listed, starting at the first one scrolled into view and
            // including rows that are partly shown. The list is empty when the grid shows no rows.
            // In Telerik, VisualRows also holds the header, filter and new-row elements on screen.
            get
            {
                DataGridView g = grid.Host;
                int first = g.FirstDisplayedScrollingRowIndex, count = g.DisplayedRowCount(true);
                List<GridRowElement> rows = new List<GridRowElement>();
                for (int i = 0; first >= 0 && i < count && first + i < g.RowCount; i++) rows.Add(grid.RowElementAt(first + i));
                return rows.AsReadOnly();
            }
        }
    }


    public class RadScrollBarElement : RadItem
    {
        private readonly RadGridView grid;
        private readonly bool vertical;
        internal RadScrollBarElement(RadGridView grid, bool vertical) { this.grid = grid; this.vertical = vertical; }
        /// <summary>
        /// For the vertical bar, Value and Maximum count rows here, and setting Value scrolls to
        /// that row index. In Telerik the grid's vertical scroll bar measures in pixels.
        /// </summary>
        public int Value { get => vertical ? Math.Max(0, grid.Host.FirstDisplayedScrollingRowIndex) : grid.Host.HorizontalScrollingOffset; set { if (vertical) grid.ScrollToRow(value); else grid.Host.HorizontalScrollingOffset = value; } }
        public int Maximum => vertical ? grid.Host.RowCount : grid.Host.Columns.GetColumnsWidth(DataGridViewElementStates.Visible);
        /// <summary>
        /// The four Perform methods do nothing on the horizontal bar, unlike Telerik's scroll bar
        /// element, which steps its value in either orientation. A large step here is the count of
        /// fully shown rows, and at least one.
        /// </summary>
        public void PerformLargeIncrement(int count) { if (vertical) grid.ScrollToRow(Value + count * Math.Max(1, grid.Host.DisplayedRowCount(false))); }
        public void PerformSmallIncrement(int count) { if (vertical) grid.ScrollToRow(Value + count); }
        public void PerformLargeDecrement(int count) { if (vertical) grid.ScrollToRow(Value - count * Math.Max(1, grid.Host.DisplayedRowCount(false))); }
        public void PerformSmallDecrement(int count) { if (vertical) grid.ScrollToRow(Value - count); }
    }

    public class RadGridViewElement : RadItem
    {
        private readonly RadGridView grid;
        internal RadGridViewElement(RadGridView grid) { this.grid = grid; }
        public GridTableElement TableElement => grid.TableElement;
        public GridViewTemplate Template => grid.MasterTemplate;
        public T GetService<T>() where T : class => grid.DragDropService as T;
    }

    // ---- behaviours ----

    /// <summary>Mouse handling for rows of one kind; the grid asks it before its own handling.</summary>
    public class GridRowBehavior
    {
        internal RadGridView Grid;
        public RadGridView GridControl => Grid;
        public RadGridViewElement GridViewElement => Grid?.GridViewElement;
        public GridViewTemplate MasterTemplate => Grid?.MasterTemplate;
        public GridRowElement GetRowAtPoint(Point point) => Grid?.RowElementAtPoint(point);
        public RadElement GetCellAtPoint(Point point) => Grid?.CellElementAtPoint(point);
        /// <summary>
        /// The defaults here do nothing and return false for every button. Telerik's
        /// GridRowBehavior acts on the press itself, changing the current cell and the selection,
        /// so an override that calls the base gets none of that in this stub.
        /// </summary>
        public virtual bool OnMouseDown(MouseEventArgs e) => e.Button == MouseButtons.Left ? OnMouseDownLeft(e) : e.Button == MouseButtons.Right && OnMouseDownRight(e);
        protected virtual bool OnMouseDownLeft(MouseEventArgs e) => false;
        protected virtual bool OnMouseDownRight(MouseEventArgs e) => false;
        public virtual bool OnMouseUp(MouseEventArgs e) => false;
        public virtual bool OnMouseMove(MouseEventArgs e) => false;
    }

    public class GridDataRowBehavior : GridRowBehavior { }

    public interface IGridBehavior { }

    public class BaseGridBehavior : IGridBehavior
    {
        /// <summary>
        /// The map starts empty, so GetBehavior gives null for any row type until one is
        /// registered. Telerik's BaseGridBehavior comes with behaviors already registered for its
        /// built-in row types.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Type, GridRowBehavior> behaviors = new System.Collections.Generic.Dictionary<Type, GridRowBehavior>();
        private readonly RadGridView grid;
        internal BaseGridBehavior(RadGridView grid) { this.grid = grid; }
        public void RegisterBehavior(Type rowType, GridRowBehavior behavior) { behavior.Grid = grid; behaviors[rowType] = behavior; }
        public void UnregisterBehavior(Type rowType) => behaviors.Remove(rowType);
        public GridRowBehavior GetBehavior(Type rowType) => behaviors.TryGetValue(rowType, out GridRowBehavior b) ? b : null;
    }
}
