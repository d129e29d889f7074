// Stand-in for Telerik WinControls: the element model (elements, items, properties), RadControl,
// themes and the message box, built on plain Windows Forms. Styling is accepted and not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum RadAutoSizeMode { Auto, FitToAvailableSize, WrapAroundChildren }
    public enum RadDropDownStyle { DropDown, DropDownList }
    public enum RadMessageIcon { None, Info, Question, Error, Exclamation }
    [Flags] public enum ValueResetFlags { None = 0, Local = 1, Style = 2, Animation = 4, Inherited = 8, All = 15 }

    /// <summary>A named element property; ResetValue and SetValue address element values by it.</summary>
    public sealed class RadProperty
    {
        public RadProperty(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Collection of child elements that keeps each child's Parent.</summary>
    public class RadElementCollection : Collection<RadElement>
    {
        private readonly RadElement owner;
        public RadElementCollection(RadElement owner) { this.owner = owner; }
        internal event EventHandler Changed;
        protected override void InsertItem(int index, RadElement item) { base.InsertItem(index, item); item.Parent = owner; Changed?.Invoke(this, EventArgs.Empty); }
        protected override void SetItem(int index, RadElement item) { base.SetItem(index, item); item.Parent = owner; Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>An element: a bag of visual values and child elements. Controls read the values they show.</summary>
    public class RadElement
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public RadElement() { Children = new RadElementCollection(this); }

        public virtual RadElementCollection Children { get; }
        public RadElement Parent { get; internal set; }
        public object Tag { get; set; }
        public string Name { get; set; }
        public bool Enabled { get => !(Get(nameof(Enabled)) is bool b) || b; set => Set(nameof(Enabled), value); }
        public ElementVisibility Visibility { get => Get(nameof(Visibility)) is ElementVisibility v ? v : ElementVisibility.Visible; set => Set(nameof(Visibility), value); }
        public bool IsVisible => Visibility == ElementVisibility.Visible;
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public RadAutoSizeMode AutoSizeMode { get; set; }
        public Padding Padding { get; set; }
        public bool DrawFill { get; set; }
        public bool DrawBorder { get; set; }
        public int NumberOfColors { get; set; }
        public Color BorderColor { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public Size Size { get; set; }
        public string ToolTipText { get; set; }

        private ComponentThemableElementTree tree;
        /// <summary>The tree of the control that shows this element.</summary>
        public ComponentThemableElementTree ElementTree { get => tree ?? Parent?.ElementTree; internal set => tree = value; }

        public virtual string Text
        {
            get => (string)Get(nameof(Text)) ?? string.Empty;
            set { if (Text != value) { Set(nameof(Text), value); TextChanged?.Invoke(this, EventArgs.Empty); } }
        }
        public Color BackColor { get => (Color)(Get(nameof(BackColor)) ?? Color.Empty); set => Set(nameof(BackColor), value); }
        public Color ForeColor { get => (Color)(Get(nameof(ForeColor)) ?? Color.Empty); set => Set(nameof(ForeColor), value); }
        public Font Font { get => (Font)Get(nameof(Font)); set => Set(nameof(Font), value); }
        public Image Image { get => (Image)Get(nameof(Image)); set => Set(nameof(Image), value); }

        public event EventHandler TextChanged;

        /// <summary>Raised with the value's name when a visual value changes, so the owning control can show it.</summary>
        internal event Action<RadElement, string> ValueChanged;

        private object Get(string name) => values.TryGetValue(name, out object v) ? v : null;
        private void Set(string name, object value) { values[name] = value; ValueChanged?.Invoke(this, name); }

        /// <summary>True when the named value was set locally (and not reset).</summary>
        public bool IsSet(string name) => values.ContainsKey(name);

        public RadElement GetChildAt(int index) => Children[index];
        public void ResetValue(RadProperty property) => ResetValue(property, ValueResetFlags.Local);
        /// <summary>
        /// In this stub the flags are ignored: only the locally set value is removed, and
        /// ValueChanged fires only when there was one. Telerik's ResetValue clears the value layers
        /// that the flags name.
        /// </summary>
        public void ResetValue(RadProperty property, ValueResetFlags flags) { if (values.Remove(property.Name)) ValueChanged?.Invoke(this, property.Name); }
        public void SetValue(RadProperty property, object value) => Set(property.Name, value);
        public object GetValue(RadProperty property) => Get(property.Name);
        /// <summary>
        /// Both do nothing in this stub. In Telerik, UpdateLayout measures and arranges the element
        /// again, and Invalidate repaints it.
        /// </summary>
        public virtual void UpdateLayout() { }
        public virtual void Invalidate() { }
    }

    /// <summary>Shows an element's colours and font on the WinForms control that draws it.</summary>
    internal static class ElementBinding
    {
        public static T Bind<T>(this T element, Control control) where T : RadElement
        {
            element.ValueChanged += (e, name) =>
            {
                switch (name)
                {
                    case "BackColor": control.BackColor = e.IsSet(name) ? e.BackColor : Color.Empty; break;
                    case "ForeColor": control.ForeColor = e.IsSet(name) ? e.ForeColor : Color.Empty; break;
                    case "Font": control.Font = e.Font; break;
                }
            };
            return element;
        }
    }

    /// <summary>An element that can be dragged; its data context is what it shows (a grid row, a tree node).</summary>
    public interface ISupportDrag
    {
        bool CanDrag(Point dragStartPoint);
        object GetDataContext();
        Image GetDragHint();
    }

    public class VisualElement : RadElement
    {
        public static readonly RadProperty ForeColorProperty = new RadProperty("ForeColor");
        public static readonly RadProperty BackColorProperty = new RadProperty("BackColor");
    }

    public static class LightVisualElement
    {
        public static readonly RadProperty BackColorProperty = VisualElement.BackColorProperty;
        public static readonly RadProperty ForeColorProperty = VisualElement.ForeColorProperty;
        public static readonly RadProperty DrawFillProperty = new RadProperty("DrawFill");
        public static readonly RadProperty NumberOfColorsProperty = new RadProperty("NumberOfColors");
    }

    /// <summary>An element that can be clicked (menu items, ribbon buttons, ...).</summary>
    public class RadItem : VisualElement
    {
        public event EventHandler Click;
        public void PerformClick() => OnClick(EventArgs.Empty);
        protected virtual void OnClick(EventArgs e) => Click?.Invoke(this, e);
    }

    /// <summary>The element at the root of a control's element tree.</summary>
    public class RootRadElement : RadElement
    {
        public bool ApplyShapeToControl { get; set; }
        /// <summary>The size limits of the root are the control's size limits (0 = no limit).</summary>
        public new Size MaxSize { get => base.MaxSize; set { base.MaxSize = value; if (ElementTree?.Control is Control c) c.MaximumSize = value; } }
        public new Size MinSize { get => base.MinSize; set { base.MinSize = value; if (ElementTree?.Control is Control c) c.MinimumSize = value; } }
    }

    public class ComponentThemableElementTree
    {
        public ComponentThemableElementTree(Control control) { Control = control; }
        public Control Control { get; }
    }

    /// <summary>Base of the stand-in controls that are not built on a more specific WinForms control.</summary>
    public class RadControl : UserControl, ISupportInitialize
    {
        public RadControl() { RootElement = new RootRadElement { ElementTree = new ComponentThemableElementTree(this) }; }
        public RootRadElement RootElement { get; }
        public string ThemeName { get; set; }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public virtual void BeginInit() { }
        public virtual void EndInit() { }

        /// <summary>
        /// Focus moves into a child only when it could leave the control that had it, as with the
        /// controls stood in for (no container controls): under Mono a refused Validating was
        /// asked again and left that control as this one's active control, and a later focus threw.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            IContainerControl container = Parent?.GetContainerControl();
            if (container != null)
            {
                container.ActiveControl = this;
                if (container.ActiveControl != this) return;
            }
            if (directed) SelectNextControl(null, forward, true, true, false);
        }
    }

    /// <summary>Theme registry: theme names are accepted and change nothing visible.</summary>
    public static class ThemeResolutionService
    {
        /// <summary>
        /// Empty in this stub. Telerik applies the named theme to the control and its child
        /// controls at this call.
        /// </summary>
        public static void ApplyThemeToControlTree(Control control, string themeName) { }
    }

    /// <summary>The message box window: a modal dialog with the text, an icon and the buttons asked for.</summary>
    public class RadMessageBoxForm : Form
    {
        private readonly Label label = new Label { AutoSize = true, MaximumSize = new Size(520, 0), Location = new Point(64, 20) };
        private readonly PictureBox icon = new PictureBox { Location = new Point(16, 16), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.StretchImage };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(6) };

        public RadMessageBoxForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            Controls.Add(label);
            Controls.Add(icon);
            Controls.Add(buttons);
        }

        public string ThemeName { get; set; }

        private static EventHandler shown;
        /// <summary>
        /// Raised when a message box window is shown; a box opened while another is showing gets a
        /// window of its own and raises this too (with itself as the sender).
        /// </summary>
        public new event EventHandler Shown { add => shown += value; remove => shown -= value; }
        protected override void OnShown(EventArgs e) { base.OnShown(e); shown?.Invoke(this, e); }

        internal void Setup(string text, string caption, MessageBoxButtons messageButtons, RadMessageIcon messageIcon, MessageBoxDefaultButton defaultButton)
        {
            Text = caption ?? string.Empty;
            label.Text = text ?? string.Empty;
            switch (messageIcon)
            {
                case RadMessageIcon.Info: icon.Image = SystemIcons.Information.ToBitmap(); break;
                case RadMessageIcon.Question: icon.Image = SystemIcons.Question.ToBitmap(); break;
                case RadMessageIcon.Error: icon.Image = SystemIcons.Error.ToBitmap(); break;
                case RadMessageIcon.Exclamation: icon.Image = SystemIcons.Exclamation.ToBitmap(); break;
                default: icon.Image = null; break;
            }
            DialogResult[] results;
            switch (messageButtons)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                default: results = new[] { DialogResult.OK }; break;
            }
            buttons.Controls.Clear();
            AcceptButton = CancelButton = null;
            for (int i = results.Length - 1; i >= 0; i--)
            {
                // Button captions are the DialogResult names, such as "OK", "Yes" or "Cancel".
                // Telerik's message box takes its button texts from its localization provider
                // instead.
                Button b = new Button { Text = results[i].ToString(), DialogResult = results[i] };
                buttons.Controls.Add(b);
                if (results[i] == DialogResult.Cancel || results[i] == DialogResult.No || results.Length == 1) CancelButton = b;
            }
            int def = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            if (def >= results.Length) def = 0;
            Button defButton = (Button)buttons.Controls[results.Length - 1 - def];
            AcceptButton = defButton;
            ActiveControl = defButton;
            label.Location = new Point(icon.Image == null ? 16 : 64, 20);
            ClientSize = new Size(Math.Max(280, label.Right + 24), Math.Max(label.Bottom, 48) + 24 + buttons.Height);
        }
    }

    /// <summary>Modal message box returning the button the user pressed.</summary>
    public static class RadMessageBox
    {
        private static RadMessageBoxForm instance;

        public static RadMessageBoxForm Instance => instance ?? (instance = new RadMessageBoxForm());
        public static string ThemeName { get => Instance.ThemeName; set => Instance.ThemeName = value; }

        public static DialogResult Show(string text) => Show(null, text, string.Empty, MessageBoxButtons.OK, RadMessageIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption) => Show(null, text, caption, MessageBoxButtons.OK, RadMessageIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show(null, text, caption, buttons, RadMessageIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon) => Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon, MessageBoxDefaultButton defaultButton) => Show(null, text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window parent, string text) => Show(parent, text, string.Empty, MessageBoxButtons.OK, RadMessageIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window parent, string text, string caption) => Show(parent, text, caption, MessageBoxButtons.OK, RadMessageIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window parent, string text, string caption, MessageBoxButtons buttons) => Show(parent, text, caption, buttons, RadMessageIcon.None, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window parent, string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon) => Show(parent, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        public static DialogResult Show(IWin32Window parent, string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon, MessageBoxDefaultButton defaultButton)
            => Show(parent, text, caption, buttons, icon, defaultButton, RightToLeft.No);
        public static DialogResult Show(IWin32Window parent, string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon, MessageBoxDefaultButton defaultButton, RightToLeft rtl)
            => Show(parent, text, caption, buttons, icon, defaultButton, rtl, null);
        public static DialogResult Show(IWin32Window parent, string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon, MessageBoxDefaultButton defaultButton, RightToLeft rtl, string detailsText)
        {
            // A message box opened while another is showing gets a window of its own.
            RadMessageBoxForm form = Instance.Visible ? new RadMessageBoxForm { TopMost = Instance.TopMost } : Instance;
            form.RightToLeft = rtl;
            // In this stub, details text is added to the message after a blank line. Telerik shows
            // it in a separate details section that the user expands.
            form.Setup(string.IsNullOrEmpty(detailsText) ? text : text + Environment.NewLine + Environment.NewLine + detailsText, caption, buttons, icon, defaultButton);
            Control owner = parent as Control;
            if (owner != null && owner.IsDisposed) parent = null;
            return parent != null ? form.ShowDialog(parent) : form.ShowDialog();
        }
    }
}
