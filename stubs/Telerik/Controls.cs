// Stand-in for Telerik WinControls: the editors and containers of Telerik.WinControls.UI, each built on
// the WinForms control that does the same work. Theme and styling members are accepted and not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On, Indeterminate }
    public enum SortStyle { None, Ascending, Descending }
    public enum WaitingBarStyles { Indeterminate, Throbber, Dash, LineRing, Custom }
}

namespace Telerik.WinControls.UI.Data
{
    public class PositionChangingCancelEventArgs : CancelEventArgs
    {
        public PositionChangingCancelEventArgs(int position) { Position = position; }
        public int Position { get; }
    }
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int position) { Position = position; }
        public int Position { get; }
    }
    public delegate void PositionChangingEventHandler(object sender, PositionChangingCancelEventArgs e);
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
}

namespace Telerik.WinControls.UI
{
    public enum ToggleStateMode { Click, ClickAndDrag, Drag }

    public class ValueChangingEventArgs : CancelEventArgs
    {
        public ValueChangingEventArgs(object newValue) : this(newValue, null) { }
        public ValueChangingEventArgs(object newValue, object oldValue) { NewValue = newValue; OldValue = oldValue; }
        public object NewValue { get; set; }
        public object OldValue { get; }
    }
    public delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);

    public class StateChangingEventArgs : CancelEventArgs
    {
        public StateChangingEventArgs(ToggleState oldValue, ToggleState newValue, bool cancel) : base(cancel) { OldValue = oldValue; NewValue = newValue; }
        public ToggleState OldValue { get; }
        public ToggleState NewValue { get; }
    }
    public delegate void StateChangingEventHandler(object sender, StateChangingEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ToggleState state) { ToggleState = state; }
        public ToggleState ToggleState { get; }
    }
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);

    public class CheckStateChangingEventArgs : CancelEventArgs
    {
        public CheckStateChangingEventArgs(CheckState oldValue, CheckState newValue) { OldValue = oldValue; NewValue = newValue; }
        public CheckState OldValue { get; }
        public CheckState NewValue { get; }
    }
    public delegate void CheckStateChangingEventHandler(object sender, CheckStateChangingEventArgs args);

    internal static class Toggle
    {
        public static ToggleState From(CheckState s) => s == CheckState.Checked ? ToggleState.On : s == CheckState.Indeterminate ? ToggleState.Indeterminate : ToggleState.Off;
        public static CheckState To(ToggleState s) => s == ToggleState.On ? CheckState.Checked : s == ToggleState.Indeterminate ? CheckState.Indeterminate : CheckState.Unchecked;
    }

    public class RadForm : Form, ISupportInitialize
    {
        public RadForm() { FormElement = new RadFormElement(); }
        /// <summary>
        /// The theme name is only stored, whereas Telerik restyles the form and its title bar from
        /// it.
        /// </summary>
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadFormElement FormElement { get; }
        public bool AllowResize { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>A form inside a hidden container of a shown window (a dock window whose tab is not selected) loads when it is first shown, as under .NET (Mono loads it at once, sized and laid out as hidden).</summary>
        protected override void OnLoad(EventArgs e)
        {
            if (Visible || Parent?.TopLevelControl?.Visible != true) { base.OnLoad(e); return; }
            EventHandler shown = null;
            shown = (s, a) => { if (Visible) { VisibleChanged -= shown; base.OnLoad(e); } };
            VisibleChanged += shown;
        }
    }

    /// <summary>The form's element tree: border, fill and a title bar whose layout holds the icon and the caption.</summary>
    public class RadFormElement : RadElement
    {
        public RadFormElement()
        {
            RadElement layout = new RadElement();
            layout.Children.Add(new RadElement());
            layout.Children.Add(new ImagePrimitive());
            layout.Children.Add(new TitleBarTextPrimitive());
            RadElement titleFill = new RadElement();
            titleFill.Children.Add(new FillPrimitive());
            titleFill.Children.Add(new BorderPrimitive());
            titleFill.Children.Add(layout);
            TitleBar = new RadElement();
            TitleBar.Children.Add(titleFill);
            Children.Add(new FillPrimitive());
            Children.Add(new BorderPrimitive());
            Children.Add(TitleBar);
        }
        public RadElement TitleBar { get; }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public ContentAlignment ImageAlignment { get => ImageAlign; set => ImageAlign = value; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public RadLabel() { AutoSize = true; LabelElement = new RadElement().Bind(this); RootElement = new RootRadElement().Bind(this); }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; }
        public RadElement LabelElement { get; }
        public ContentAlignment TextAlignment { get => TextAlign; set => TextAlign = value; }
        /// <summary>
        /// Only stored, so the label does not wrap from this flag. In Telerik, TextWrap wraps the
        /// label's text.
        /// </summary>
        public bool TextWrap { get; set; }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The text box part of an editor; text and caret go to its WinForms text box.</summary>
    public class RadTextBoxItem : RadItem
    {
        public Control TextBoxControl { get; internal set; }
        private TextBoxBase Box => TextBoxControl as TextBoxBase;
        public override string Text { get => TextBoxControl?.Text ?? base.Text; set { if (TextBoxControl != null) TextBoxControl.Text = value; else base.Text = value; } }
        public int SelectionStart { get => Box?.SelectionStart ?? 0; set { if (Box != null) Box.SelectionStart = value; } }
        public int SelectionLength { get => Box?.SelectionLength ?? 0; set { if (Box != null) Box.SelectionLength = value; } }
        public void SelectAll() => Box?.SelectAll();
    }

    public class RadTextBoxElement : RadItem
    {
        public RadTextBoxElement() { TextBoxItem = new RadTextBoxItem(); Children.Add(TextBoxItem); }
        public RadTextBoxItem TextBoxItem { get; }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        public RadTextBox()
        {
            TextBoxElement = new RadTextBoxElement().Bind(this);
            TextBoxElement.TextBoxItem.Bind(this).TextBoxControl = this;
            RootElement.Children.Add(TextBoxElement);
        }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadTextBoxElement TextBoxElement { get; }
        /// <summary>
        /// Only stored: nothing is drawn in the empty box, whereas Telerik shows NullText as hint
        /// text while the box is empty.
        /// </summary>
        public string NullText { get; set; }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Check box raising the cancelable Telerik state events before the state changes.</summary>
    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public RadCheckBox() { TextElement = new RadElement().Bind(this); AutoCheck = false; }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadElement TextElement { get; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Only stored, so the check box's caption does not wrap from this flag as it does in
        /// Telerik.
        /// </summary>
        public bool TextWrap { get; set; }
        public bool IsChecked { get => Checked; set => Checked = value; }
        public ContentAlignment CheckAlignment { get => CheckAlign; set => CheckAlign = value; }
        public ToggleState ToggleState { get => Toggle.From(CheckState); set => CheckState = Toggle.To(value); }
        public new CheckState CheckState
        {
            get => base.CheckState;
            set
            {
                if (value == base.CheckState) return;
                CheckStateChangingEventArgs c = new CheckStateChangingEventArgs(base.CheckState, value);
                CheckStateChanging?.Invoke(this, c);
                if (c.Cancel) return;
                StateChangingEventArgs s = new StateChangingEventArgs(Toggle.From(base.CheckState), Toggle.From(value), false);
                ToggleStateChanging?.Invoke(this, s);
                if (s.Cancel) return;
                base.CheckState = value;
                ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(Toggle.From(value)));
            }
        }
        public new bool Checked { get => base.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        public event CheckStateChangingEventHandler CheckStateChanging;
        public event StateChangingEventHandler ToggleStateChanging;
        public event StateChangedEventHandler ToggleStateChanged;
        protected override void OnClick(EventArgs e)
        {
            if (!ReadOnly) CheckState = base.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            base.OnClick(e);
        }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A check box element (drawn by the control that hosts it, e.g. a grid header cell).</summary>
    public class RadCheckBoxElement : RadItem
    {
        private ToggleState state;
        public RadCheckBoxElement() { TextElement = new RadItem(); Children.Add(TextElement); }
        public RadItem TextElement { get; }
        public ToggleState ToggleState
        {
            get => state;
            set
            {
                if (value == state) return;
                StateChangingEventArgs e = new StateChangingEventArgs(state, value, false);
                ToggleStateChanging?.Invoke(this, e);
                if (e.Cancel) return;
                state = value;
                ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(value));
            }
        }
        public CheckState CheckState { get => Toggle.To(ToggleState); set => ToggleState = Toggle.From(value); }
        public bool Checked { get => ToggleState == ToggleState.On; set => ToggleState = value ? ToggleState.On : ToggleState.Off; }
        public bool IsChecked { get => Checked; set => Checked = value; }
        public event StateChangingEventHandler ToggleStateChanging;
        public event StateChangedEventHandler ToggleStateChanged;
        protected override void OnClick(EventArgs e) { Checked = !Checked; base.OnClick(e); }
    }

    /// <summary>On/off switch: a push-like check box whose Value change can be cancelled.</summary>
    public class RadToggleSwitch : CheckBox, ISupportInitialize
    {
        private string onText = "ON", offText = "OFF";
        public RadToggleSwitch() { Appearance = Appearance.Button; AutoCheck = false; TextAlign = ContentAlignment.MiddleCenter; Text = offText; }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        /// <summary>
        /// Only stored: the switch changes only on a click, whereas Telerik's drag modes also let
        /// the thumb be dragged.
        /// </summary>
        public ToggleStateMode ToggleStateMode { get; set; }
        public bool ReadOnly { get; set; }
        public string OnText { get => onText; set { onText = value; ShowText(); } }
        public string OffText { get => offText; set { offText = value; ShowText(); } }
        public bool Value
        {
            get => Checked;
            set
            {
                if (value == Checked) return;
                ValueChangingEventArgs e = new ValueChangingEventArgs(value, Checked);
                ValueChanging?.Invoke(this, e);
                if (e.Cancel) return;
                SetToggleState(value);
            }
        }
        public ToggleState ToggleState { get => Checked ? ToggleState.On : ToggleState.Off; set => Value = value == ToggleState.On; }
        /// <summary>Sets the state without raising ValueChanging.</summary>
        public void SetToggleState(bool value)
        {
            if (value == Checked) return;
            Checked = value;
            ShowText();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
        private void ShowText() => Text = Checked ? onText : offText;
        public event ValueChangingEventHandler ValueChanging;
        public event EventHandler ValueChanged;
        protected override void OnClick(EventArgs e)
        {
            if (!ReadOnly) Value = !Value;
            base.OnClick(e);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadRadioButton : RadioButton, ISupportInitialize
    {
        public RadRadioButton() { AutoCheck = false; }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public bool IsChecked { get => Checked; set => ToggleState = value ? ToggleState.On : ToggleState.Off; }
        public CheckState CheckState { get => Checked ? CheckState.Checked : CheckState.Unchecked; set => IsChecked = value == CheckState.Checked; }
        public ToggleState ToggleState
        {
            get => Checked ? ToggleState.On : ToggleState.Off;
            set
            {
                if (value == ToggleState) return;
                StateChangingEventArgs s = new StateChangingEventArgs(ToggleState, value, false);
                ToggleStateChanging?.Invoke(this, s);
                if (s.Cancel) return;
                if (value == ToggleState.On && Parent != null)
                {
                    foreach (RadRadioButton other in Parent.Controls.OfType<RadRadioButton>())
                        if (other != this && other.Checked) other.ToggleState = ToggleState.Off;
                }
                Checked = value == ToggleState.On;
                ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(value));
            }
        }
        public event StateChangingEventHandler ToggleStateChanging;
        public event StateChangedEventHandler ToggleStateChanged;
        protected override void OnClick(EventArgs e)
        {
            if (!Checked) ToggleState = ToggleState.On;
            bool on = Checked;
            base.OnClick(e);
            // Mono's RadioButton turns a button that does not check itself over on a click; .NET leaves it.
            Checked = on;
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A push button that stays down; the change can be cancelled through ToggleStateChanging.</summary>
    public class RadToggleButton : CheckBox, ISupportInitialize
    {
        public RadToggleButton() { Appearance = Appearance.Button; AutoCheck = false; TextAlign = ContentAlignment.MiddleCenter; }
        public string ThemeName { get; set; }
        public ToggleState ToggleState
        {
            get => Toggle.From(CheckState);
            set
            {
                if (value == ToggleState) return;
                StateChangingEventArgs e = new StateChangingEventArgs(ToggleState, value, false);
                ToggleStateChanging?.Invoke(this, e);
                if (e.Cancel) return;
                CheckState = Toggle.To(value);
                ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(value));
            }
        }
        public bool IsChecked { get => Checked; set => ToggleState = value ? ToggleState.On : ToggleState.Off; }
        public event StateChangingEventHandler ToggleStateChanging;
        public event StateChangedEventHandler ToggleStateChanged;
        protected override void OnClick(EventArgs e) { ToggleState = ToggleState == ToggleState.On ? ToggleState.Off : ToggleState.On; base.OnClick(e); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public enum GroupBoxStyle { Standard, Office }

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public string HeaderText { get => Text; set => Text = value; }
        /// <summary>
        /// Only stored, so the box always draws as a plain WinForms group box. Telerik draws the
        /// Office style differently from the standard one.
        /// </summary>
        public GroupBoxStyle GroupBoxStyle { get; set; }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadPanelElement : RadItem
    {
        public RadPanelElement()
        {
            PanelFill = new FillPrimitive();
            PanelBorder = new BorderPrimitive();
            PanelText = new TextPrimitive();
            Children.Add(PanelFill);
            Children.Add(PanelBorder);
            Children.Add(PanelText);
        }
        public FillPrimitive PanelFill { get; }
        public BorderPrimitive PanelBorder { get; }
        public TextPrimitive PanelText { get; }
    }

    public class RadPanel : Panel, ISupportInitialize
    {
        public RadPanel()
        {
            PanelElement = new RadPanelElement().Bind(this);
            PanelElement.PanelFill.Bind(this);
            PanelElement.TextChanged += (s, e) => Invalidate();
            RootElement = new RootRadElement().Bind(this);
            RootElement.Children.Add(PanelElement);
        }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; }
        public RadPanelElement PanelElement { get; }
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = !string.IsNullOrEmpty(Text) ? Text : PanelElement.Text;
            if (!string.IsNullOrEmpty(text)) TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            if (PanelElement.PanelBorder.Visibility == ElementVisibility.Visible && BorderStyle == BorderStyle.None)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A thin horizontal or vertical line.</summary>
    public class RadSeparator : Control, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public Orientation Orientation { get; set; }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Orientation == Orientation.Horizontal)
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height / 2, Width, Height / 2);
            else
                e.Graphics.DrawLine(SystemPens.ControlDark, Width / 2, 0, Width / 2, Height);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadScrollablePanelElement : RadItem
    {
        public RadScrollablePanelElement() { Border = new BorderPrimitive(); Fill = new FillPrimitive(); Children.Add(Fill); Children.Add(Border); }
        public BorderPrimitive Border { get; }
        public FillPrimitive Fill { get; }
    }

    /// <summary>The panel holding a collapsible panel's controls.</summary>
    public class CollapsiblePanelControlsContainer : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public CollapsiblePanelControlsContainer() { PanelElement = new RadScrollablePanelElement().Bind(this); }
        public RadScrollablePanelElement PanelElement { get; }
        public CollapsiblePanelControlsContainer PanelContainer => this;
    }

    public class RadCollapsiblePanelElement : RadItem
    {
        private readonly RadCollapsiblePanel owner;
        internal RadCollapsiblePanelElement(RadCollapsiblePanel owner) { this.owner = owner; }
        public bool IsExpanded { get => owner.IsExpanded; set { if (value) owner.Expand(); else owner.Collapse(); } }
        /// <summary>
        /// The animation settings are only stored. Expanding and collapsing change the panel's
        /// height at once.
        /// </summary>
        public int AnimationInterval { get; set; }
        public int AnimationFrames { get; set; }
        public bool ShowHeaderLine { get; set; }
        public string HeaderText { get => owner.HeaderText; set => owner.HeaderText = value; }
    }

    /// <summary>A panel with a header button that folds its controls container away and back.</summary>
    public class RadCollapsiblePanel : RadControl
    {
        private readonly Button header = new Button { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft, FlatStyle = FlatStyle.Flat };
        private bool expanded = true;
        private int expandedHeight;

        public RadCollapsiblePanel()
        {
            PanelContainer = new CollapsiblePanelControlsContainer { Dock = DockStyle.Fill };
            CollapsiblePanelElement = new RadCollapsiblePanelElement(this);
            RootElement.Children.Add(CollapsiblePanelElement);
            Controls.Add(PanelContainer);
            Controls.Add(header);
            header.Click += (s, e) => { if (expanded) Collapse(); else Expand(); };
            ShowHeader();
        }

        public CollapsiblePanelControlsContainer PanelContainer { get; }
        public CollapsiblePanelControlsContainer ControlsContainer => PanelContainer;
        public RadCollapsiblePanelElement CollapsiblePanelElement { get; }
        public string HeaderText { get => header.Text.TrimStart('▼', '►', ' '); set { header.Text = value; ShowHeader(); } }
        /// <summary>The panel's text is its header's caption (a folded panel shows it beside its arrow).</summary>
        public override string Text { get => HeaderText; set => HeaderText = value; }
        public bool IsExpanded { get => expanded; set { if (value) Expand(); else Collapse(); } }
        /// <summary>
        /// Only stored, so no line is drawn beside the header, as Telerik draws when this is on.
        /// </summary>
        public bool ShowHeaderLine { get; set; }

        /// <summary>While collapsed the panel keeps the header's height and remembers the height asked for.</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!expanded && height != header.Height && (specified & BoundsSpecified.Height) != 0)
            {
                expandedHeight = height;
                height = header.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
        public Rectangle OwnerBoundsCache { get; set; }
        /// <summary>
        /// Only stored: Expand and Collapse set the height in one step, where Telerik can animate
        /// the change over these frames and interval.
        /// </summary>
        public int AnimationInterval { get; set; }
        public int AnimationFrames { get; set; }

        public event EventHandler Expanded;
        public event EventHandler Collapsed;
        public event CancelEventHandler Expanding;
        public event CancelEventHandler Collapsing;

        private void ShowHeader() => header.Text = (expanded ? "▼ " : "► ") + HeaderText;

        /// <summary>A panel collapsed before it shows hides its container once the container's controls have their
        /// window handles, so they marshal to the UI thread (under Mono a control without a handle answers InvokeRequired false).</summary>
        protected override void OnCreateControl() { base.OnCreateControl(); if (!expanded) PanelContainer.Visible = false; }

        public void Expand()
        {
            if (expanded) return;
            CancelEventArgs c = new CancelEventArgs();
            Expanding?.Invoke(CollapsiblePanelElement, c);
            if (c.Cancel) return;
            expanded = true;
            PanelContainer.Visible = true;
            Height = Math.Max(expandedHeight > header.Height ? expandedHeight : OwnerBoundsCache.Height, header.Height);
            ShowHeader();
            Expanded?.Invoke(CollapsiblePanelElement, EventArgs.Empty);
        }

        public void Collapse()
        {
            if (!expanded) return;
            CancelEventArgs c = new CancelEventArgs();
            Collapsing?.Invoke(CollapsiblePanelElement, c);
            if (c.Cancel) return;
            expanded = false;
            expandedHeight = Height;
            if (Created) PanelContainer.Visible = false;
            Height = header.Height;
            ShowHeader();
            Collapsed?.Invoke(CollapsiblePanelElement, EventArgs.Empty);
        }
    }

    public class RadSpinElement : RadItem
    {
        public RadSpinElement() { TextBoxItem = new RadTextBoxItem(); Children.Add(TextBoxItem); }
        public RadTextBoxItem TextBoxItem { get; }
    }

    /// <summary>Numeric editor whose value change can be cancelled through ValueChanging.</summary>
    public class RadSpinEditor : NumericUpDown
    {
        public RadSpinEditor()
        {
            SpinElement = new RadSpinElement().Bind(this);
            SpinElement.TextBoxItem.Bind(this).TextBoxControl = this;
            RootElement.Children.Add(SpinElement);
            // A typed value counts when the editor is left (Mono's box does not always check it then); an untyped one stays.
            Leave += (s, e) => { if (UserEdit) ValidateEditText(); };
        }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadSpinElement SpinElement { get; }
        private Control Buttons => Controls.Cast<Control>().FirstOrDefault(c => !(c is TextBoxBase));
        public bool ShowUpDownButtons { get => Buttons?.Visible ?? false; set { if (Buttons != null) Buttons.Visible = value; } }
        public decimal? NullableValue { get => Value; set => Value = value ?? Minimum; }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public new decimal Value
        {
            get => base.Value;
            set
            {
                decimal v = Math.Max(Minimum, Math.Min(Maximum, value));
                if (v == base.Value) return;
                ValueChangingEventArgs e = new ValueChangingEventArgs(v, base.Value);
                ValueChanging?.Invoke(this, e);
                if (e.Cancel) return;
                base.Value = v;
            }
        }
        public event ValueChangingEventHandler ValueChanging;
        public override void UpButton() { Value = Math.Min(Maximum, base.Value + Increment); }
        public override void DownButton() { Value = Math.Max(Minimum, base.Value - Increment); }
        protected override void ValidateEditText()
        {
            bool parsed = decimal.TryParse(Text, out decimal typed);
            UserEdit = false;
            if (parsed) Value = typed;
            UpdateEditText();
        }
    }

    public class RadListDataItem
    {
        public RadListDataItem() { }
        public RadListDataItem(string text) { Text = text; }
        public RadListDataItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        private object value;
        private bool valueSet;
        /// <summary>An item given no value stands for its text.</summary>
        public object Value { get => valueSet ? value : Text; set { this.value = value; valueSet = true; } }
        public object Tag { get; set; }
        public Image Image { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Selected { get; set; }
        public int Height { get; set; }
        public object DataBoundItem { get; internal set; }
        public override string ToString() => Text ?? string.Empty;
    }

    /// <summary>The items of a drop down list, kept in the combo box that shows them.</summary>
    public class RadListDataItemCollection : Collection<RadListDataItem>
    {
        private readonly ComboBox box;
        internal RadListDataItemCollection(ComboBox box) { this.box = box; }
        public void Add(string text) => Add(new RadListDataItem(text));
        public void AddRange(IEnumerable<RadListDataItem> items) { foreach (RadListDataItem i in items) Add(i); }
        protected override void InsertItem(int index, RadListDataItem item) { base.InsertItem(index, item); box.Items.Insert(index, item); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); box.Items.RemoveAt(index); }
        protected override void SetItem(int index, RadListDataItem item) { base.SetItem(index, item); box.Items[index] = item; }
        protected override void ClearItems() { base.ClearItems(); box.Items.Clear(); }
    }

    public class RadDropDownListElement : RadItem
    {
    }


    /// <summary>Drop down list on a combo box; the selection change can be cancelled through SelectedIndexChanging.</summary>
    public class RadDropDownList : ComboBox, ISupportInitialize
    {
        private int lastIndex = -1;
        private bool reverting;
        public RadDropDownList()
        {
            Items = new RadListDataItemCollection(this);
            DropDownListElement = new RadDropDownListElement().Bind(this);
            RootElement.Children.Add(DropDownListElement);
            base.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadDropDownListElement DropDownListElement { get; }
        public new RadListDataItemCollection Items { get; }
        public new RadDropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown;
            set => base.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }
        /// <summary>
        /// Only stored, so the list always opens without Telerik's drop down animation.
        /// </summary>
        public bool DropDownAnimationEnabled { get; set; }
        /// <summary>0 or less leaves the list its default height.</summary>
        public new int DropDownHeight { get => base.DropDownHeight; set => base.DropDownHeight = value > 0 ? value : 106; }
        public Size DropDownMinSize { get; set; }
        /// <summary>
        /// Only stored: an empty selection shows no hint text here, unlike Telerik, which displays
        /// NullText when nothing is selected.
        /// </summary>
        public string NullText { get; set; }
        public new RadListDataItem SelectedItem
        {
            get => base.SelectedItem as RadListDataItem ?? (SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null);
            set => SelectedIndex = value == null ? -1 : Items.IndexOf(value);
        }
        public new object SelectedValue
        {
            get => DataSource != null ? base.SelectedValue : SelectedItem?.Value;
            set
            {
                if (DataSource != null) { base.SelectedValue = value; return; }
                RadListDataItem item = Items.FirstOrDefault(i => Equals(i.Value, value));
                SelectedIndex = item == null ? -1 : Items.IndexOf(item);
            }
        }
        public event PositionChangingEventHandler SelectedIndexChanging;
        public new event PositionChangedEventHandler SelectedIndexChanged;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (reverting) return;
            int index = SelectedIndex;
            PositionChangingCancelEventArgs c = new PositionChangingCancelEventArgs(index);
            SelectedIndexChanging?.Invoke(this, c);
            if (c.Cancel)
            {
                reverting = true;
                try { SelectedIndex = lastIndex; } finally { reverting = false; }
                return;
            }
            lastIndex = index;
            base.OnSelectedIndexChanged(e);
            SelectedIndexChanged?.Invoke(this, new PositionChangedEventArgs(index));
        }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ScrollBarButtonElement : RadItem { }

    public class RadScrollBarElementOfBar : RadItem
    {
        internal RadScrollBarElementOfBar(int size) { FirstButton = new ScrollBarButtonElement { Size = new Size(size, size) }; SecondButton = new ScrollBarButtonElement { Size = new Size(size, size) }; }
        public ScrollBarButtonElement FirstButton { get; }
        public ScrollBarButtonElement SecondButton { get; }
    }

    /// <summary>Vertical scroll bar with the Telerik step methods; each step raises Scroll and ValueChanged.</summary>
    public class RadVScrollBar : VScrollBar, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public string ThemeName { get; set; }
        public RadScrollBarElementOfBar ScrollBarElement { get; } = new RadScrollBarElementOfBar(SystemInformation.VerticalScrollBarArrowHeight);
        public void PerformSmallIncrement(int count) => Step(SmallChange * count, ScrollEventType.SmallIncrement);
        public void PerformSmallDecrement(int count) => Step(-SmallChange * count, ScrollEventType.SmallDecrement);
        public void PerformLargeIncrement(int count) => Step(LargeChange * count, ScrollEventType.LargeIncrement);
        public void PerformLargeDecrement(int count) => Step(-LargeChange * count, ScrollEventType.LargeDecrement);
        private void Step(int delta, ScrollEventType type)
        {
            int old = Value;
            int max = Math.Max(Minimum, Maximum - LargeChange + 1);
            Value = Math.Max(Minimum, Math.Min(max, old + delta));
            OnScroll(new ScrollEventArgs(type, old, Value, ScrollOrientation.VerticalScroll));
        }
    }

    public class LineRingWaitingBarIndicatorElement : RadElement
    {
        public int ElementCount { get; set; } = 8;
    }

    public class WaitingBarIndicatorCollection : Collection<RadElement> { }

    /// <summary>A marquee progress bar that runs between StartWaiting and StopWaiting.</summary>
    public class RadWaitingBar : ProgressBar, ISupportInitialize
    {
        public RadWaitingBar() { Style = ProgressBarStyle.Continuous; }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        /// <summary>
        /// Only stored: every style shows as the same marquee bar, whereas Telerik draws a
        /// different indicator for each style.
        /// </summary>
        public WaitingBarStyles WaitingStyle { get; set; }
        public WaitingBarIndicatorCollection WaitingIndicators { get; } = new WaitingBarIndicatorCollection();
        public int WaitingSpeed { get => MarqueeAnimationSpeed; set => MarqueeAnimationSpeed = Math.Max(1, value); }
        /// <summary>
        /// Only stored, so the bar never draws its Text, unlike Telerik, where ShowText displays it
        /// over the indicator.
        /// </summary>
        public bool ShowText { get; set; }
        public bool IsWaiting { get; private set; }
        public void StartWaiting() { Style = ProgressBarStyle.Marquee; IsWaiting = true; }
        public void StopWaiting() { Style = ProgressBarStyle.Continuous; IsWaiting = false; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadProgressBar : ProgressBar, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public int Value1 { get => Value; set => Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadScrollablePanelContainer : Panel { }

    /// <summary>A panel whose PanelContainer scrolls its controls.</summary>
    public class RadScrollablePanel : RadControl
    {
        public RadScrollablePanel()
        {
            PanelContainer = new RadScrollablePanelContainer { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(PanelContainer);
        }
        public RadScrollablePanelContainer PanelContainer { get; }

        /// <summary>Controls added to the panel go into its PanelContainer.</summary>
        protected override Control.ControlCollection CreateControlsInstance() => new PanelContainerControls(this);

        private class PanelContainerControls : Control.ControlCollection
        {
            private readonly RadScrollablePanel owner;
            public PanelContainerControls(RadScrollablePanel owner) : base(owner) { this.owner = owner; }
            public override void Add(Control value)
            {
                if (owner.PanelContainer == null || value == owner.PanelContainer) base.Add(value);
                else owner.PanelContainer.Controls.Add(value);
            }
        }
    }
}
