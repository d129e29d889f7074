// Stand-in for Telerik WinControls: split container, page view, menus and the popup editor,
// built on WinForms panels, TabControl, ContextMenuStrip and a borderless popup form.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.Docking;

namespace Telerik.WinControls.UI.Docking
{
    public enum SplitPanelSizeMode { Auto, Absolute, Relative, Fill, FitToSpace, FillRemainingSpace }
}

namespace Telerik.WinControls.UI
{
    public class SplitPanelSizeInfo
    {
        public SplitPanelSizeMode SizeMode { get; set; }
        public Size AbsoluteSize { get; set; }
        public SizeF AutoSizeScale { get; set; }
        public Size SplitterCorrection { get; set; }
        public Size MinimumSize { get; set; }
    }

    public class SplitPanel : Panel, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public SplitPanelSizeInfo SizeInfo { get; } = new SplitPanelSizeInfo();
        public bool Collapsed { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The split panels in order; adding one adds it to the container's controls.</summary>
    public class SplitPanelCollection : Collection<SplitPanel>
    {
        private readonly RadSplitContainer owner;
        internal SplitPanelCollection(RadSplitContainer owner) { this.owner = owner; }
        public void AddRange(params SplitPanel[] panels) { foreach (SplitPanel p in panels) Add(p); }
        protected override void InsertItem(int index, SplitPanel item) { base.InsertItem(index, item); if (item.Parent != owner) owner.Controls.Add(item); owner.PerformLayout(); }
        protected override void RemoveItem(int index) { SplitPanel p = this[index]; base.RemoveItem(index); owner.Controls.Remove(p); }
    }

    /// <summary>Lays its split panels out side by side (or stacked) with a draggable splitter between them.</summary>
    public class RadSplitContainer : Panel, ISupportInitialize
    {
        private int dragPanel = -1, dragStart;
        public RadSplitContainer() { SetStyle(ControlStyles.ResizeRedraw, true); SplitPanels = new SplitPanelCollection(this); }
        private SplitPanel[] Panels => Controls.OfType<SplitPanel>().OrderBy(p => SplitPanels.IndexOf(p) < 0 ? int.MaxValue : SplitPanels.IndexOf(p)).ThenBy(p => Controls.GetChildIndex(p)).ToArray();
        /// <summary>
        /// The theme name is only stored here, while Telerik applies the named theme to the
        /// control.
        /// </summary>
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public Orientation Orientation { get; set; } = Orientation.Vertical;
        public int SplitterWidth { get; set; } = 4;
        public SplitPanelCollection SplitPanels { get; }
        public event SplitterEventHandler SplitterMoved;

        private bool Horizontal => Orientation == Orientation.Horizontal;
        private int Extent(Size s) => Horizontal ? s.Height : s.Width;
        // The form sizes a fit/fill panel to its content through AbsoluteSize, and the container around it.
        private static bool Fixed(SplitPanel p) => p.SizeInfo.SizeMode == SplitPanelSizeMode.Absolute || p.SizeInfo.SizeMode == SplitPanelSizeMode.FitToSpace || p.SizeInfo.SizeMode == SplitPanelSizeMode.FillRemainingSpace;

        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); PerformLayout(); }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            SplitPanel[] panels = Panels.Where(p => p.Visible && !p.Collapsed).ToArray();
            if (panels.Length == 0) return;
            int total = Extent(ClientSize) - SplitterWidth * (panels.Length - 1);
            int fixedSum = panels.Where(Fixed).Sum(p => Extent(p.SizeInfo.AbsoluteSize));
            int flexible = panels.Count(p => !Fixed(p));
            // Auto and Relative panels both get an equal share of the space the fixed panels
            // leave. In Telerik, a Relative panel is sized by its ratio, which this stub's size
            // info does not hold.
            int each = flexible == 0 ? 0 : Math.Max(0, (total - fixedSum) / flexible);
            int pos = 0;
            for (int i = 0; i < panels.Length; i++)
            {
                SplitPanel p = panels[i];
                int size = Fixed(p) ? Extent(p.SizeInfo.AbsoluteSize) : Math.Max(0, each + Extent(p.SizeInfo.SplitterCorrection));
                if (i == panels.Length - 1) size = Math.Max(0, total - pos + SplitterWidth * i);
                p.Bounds = Horizontal ? new Rectangle(0, pos, ClientSize.Width, size) : new Rectangle(pos, 0, size, ClientSize.Height);
                pos += size + SplitterWidth;
            }
        }

        private int SplitterAt(Point pt)
        {
            SplitPanel[] panels = Panels.Where(p => p.Visible && !p.Collapsed).ToArray();
            for (int i = 0; i < panels.Length - 1; i++)
            {
                int edge = Horizontal ? panels[i].Bottom : panels[i].Right;
                int at = Horizontal ? pt.Y : pt.X;
                if (at >= edge && at <= edge + SplitterWidth) return i;
            }
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); dragPanel = SplitterAt(e.Location); dragStart = Horizontal ? e.Y : e.X; }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = dragPanel >= 0 || SplitterAt(e.Location) >= 0 ? (Horizontal ? Cursors.HSplit : Cursors.VSplit) : Cursors.Default;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragPanel < 0) return;
            SplitPanel p = Panels.Where(x => x.Visible && !x.Collapsed).ElementAt(dragPanel);
            int size = Math.Max(0, Extent(p.Size) + (Horizontal ? e.Y : e.X) - dragStart);
            p.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;
            p.SizeInfo.AbsoluteSize = Horizontal ? new Size(p.Width, size) : new Size(size, p.Height);
            dragPanel = -1;
            PerformLayout();
            SplitterMoved?.Invoke(this, new SplitterEventArgs(e.X, e.Y, e.X, e.Y));
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    [Flags]
    public enum StripViewButtons { None = 0, Scroll = 1, Close = 2, ItemList = 4, Auto = 8, All = 15 }

    public class RadPageViewStripElement : RadItem
    {
        /// <summary>
        /// These strip options are only stored and never read, so the tabs show no pin, close,
        /// scroll or item list buttons. Telerik shows the buttons these options turn on.
        /// </summary>
        public bool ShowItemPinButton { get; set; }
        public bool ShowItemCloseButton { get; set; }
        public StripViewButtons StripButtons { get; set; }
    }

    public class RadPageViewPage : TabPage
    {
        public RadPageViewPage() { }
        public RadPageViewPage(string text) : base(text) { }
        public Image Image { get; set; }
    }

    public class RadPageViewPageCollection : System.Collections.Generic.IEnumerable<RadPageViewPage>
    {
        private readonly RadPageView view;
        internal RadPageViewPageCollection(RadPageView view) { this.view = view; }
        public int Count => view.TabPages.Count;
        public RadPageViewPage this[int index] => (RadPageViewPage)view.TabPages[index];
        public RadPageViewPage this[string name] => this.FirstOrDefault(p => p.Name == name);
        public void Add(RadPageViewPage page) => view.TabPages.Add(page);
        public void Remove(RadPageViewPage page) => view.TabPages.Remove(page);
        public bool Contains(RadPageViewPage page) => view.TabPages.Contains(page);
        public System.Collections.Generic.IEnumerator<RadPageViewPage> GetEnumerator() => view.TabPages.OfType<RadPageViewPage>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Pages shown as tabs of a TabControl.</summary>
    public class RadPageView : TabControl, ISupportInitialize
    {
        public RadPageView() { ViewElement = new RadPageViewStripElement(); RootElement.Children.Add(ViewElement); }
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; } = new RootRadElement();
        public RadPageViewStripElement ViewElement { get; }
        public RadPageViewPage SelectedPage { get => SelectedTab as RadPageViewPage; set => SelectedTab = value; }
        public RadPageViewPageCollection Pages => new RadPageViewPageCollection(this);
        public event EventHandler SelectedPageChanged;
        protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); SelectedPageChanged?.Invoke(this, e); }
        public RadElement GetChildAt(int index) => RootElement.GetChildAt(index);
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadItemOwnerCollection : Collection<RadItem>
    {
        public RadItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        public void AddRange(params RadItem[] items) { foreach (RadItem i in items) Add(i); }
    }

    public class RadMenuItemBase : RadItem
    {
        public RadItemOwnerCollection Items { get; } = new RadItemOwnerCollection();
        public TextImageRelation TextImageRelation { get; set; }
    }

    public class RadMenuItem : RadMenuItemBase
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) { Text = text; }
        public RadMenuItem(string text, object tag) { Text = text; Tag = tag; }
        public bool IsChecked { get; set; }
    }

    public class RadMenuSeparatorItem : RadMenuItemBase { }

    /// <summary>A context menu whose Rad items become tool strip items each time it opens.</summary>
    public class RadDropDownMenu : ContextMenuStrip
    {
        public new RadItemOwnerCollection Items { get; } = new RadItemOwnerCollection();
        public string ThemeName { get; set; }

        /// <summary>
        /// Rad items become tool strip items only when the menu opens, so a Rad item changed while
        /// the menu is open shows the change only at the next opening. Telerik's menu items are
        /// live elements.
        /// </summary>
        protected override void OnOpening(CancelEventArgs e)
        {
            base.Items.Clear();
            foreach (ToolStripItem t in Build(Items)) base.Items.Add(t);
            base.OnOpening(e);
        }

        private static ToolStripItem[] Build(RadItemOwnerCollection items) => items.Select(item =>
        {
            if (item is RadMenuSeparatorItem) return (ToolStripItem)new ToolStripSeparator { Visible = item.IsVisible };
            ToolStripMenuItem t = new ToolStripMenuItem(item.Text, item.Image) { Enabled = item.Enabled, Visible = item.IsVisible, Tag = item.Tag };
            if (item is RadMenuItem m)
            {
                t.Checked = m.IsChecked;
                if (m.Items.Count > 0) t.DropDownItems.AddRange(Build(m.Items));
                else t.Click += (s, e) => m.PerformClick();
            }
            else t.Click += (s, e) => item.PerformClick();
            return t;
        }).ToArray();
    }

    public class RadContextMenu : Component
    {
        public RadContextMenu() { }
        public RadContextMenu(IContainer container) { container?.Add(this); }
        public RadDropDownMenu DropDown { get; } = new RadDropDownMenu();
        public RadItemOwnerCollection Items => DropDown.Items;
        public string ThemeName { get; set; }
        public void Show(Control control, Point location) => DropDown.Show(control, location);
        public void Show(Point screenLocation) => DropDown.Show(screenLocation);
        protected override void Dispose(bool disposing) { if (disposing) DropDown.Dispose(); base.Dispose(disposing); }
    }

    public class ContextMenuOpeningEventArgs : CancelEventArgs
    {
        public ContextMenuOpeningEventArgs(object provider, RadDropDownMenu menu) { ContextMenuProvider = provider; ContextMenu = menu; }
        public object ContextMenuProvider { get; }
        public RadDropDownMenu ContextMenu { get; set; }
    }
    public delegate void ContextMenuOpeningEventHandler(object sender, ContextMenuOpeningEventArgs e);

    /// <summary>The popup's window; the private field <c>panel</c> holds the content it shows.</summary>
    public class RadPopupContainerForm : Form
    {
        private Panel panel;
        public RadPopupContainerForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (panel != null && panel.Parent == this) panel.Dock = DockStyle.Fill;
        }
    }

    public class RadPopupClosingEventArgs : CancelEventArgs
    {
        public RadPopupClosingEventArgs(RadPopupCloseReason reason) { CloseReason = reason; }
        public RadPopupCloseReason CloseReason { get; }
    }
    public enum RadPopupCloseReason { Mouse, Keyboard, CloseCalled, AppFocusChange }
    public delegate void RadPopupClosingEventHandler(object sender, RadPopupClosingEventArgs args);

    /// <summary>The popup editor's element: opens and closes the popup form.</summary>
    public class RadPopupEditorElement : RadItem
    {
        private readonly RadPopupEditor owner;
        private bool closing;
        internal RadPopupEditorElement(RadPopupEditor owner) { this.owner = owner; }

        public RadPopupContainerForm PopupContainerForm { get; private set; }
        public RadPopupContainerForm PopupForm => PopupContainerForm ?? (PopupContainerForm = CreateForm());
        public override string Text { get => owner.TextBoxElement.TextBoxItem.TextBoxControl.Text; set => owner.TextBoxElement.TextBoxItem.TextBoxControl.Text = value; }
        public bool IsPopupOpen => PopupContainerForm != null && PopupContainerForm.Visible;

        private RadPopupContainerForm CreateForm()
        {
            RadPopupContainerForm form = new RadPopupContainerForm();
            form.Deactivate += (s, e) => ClosePopup(RadPopupCloseReason.Mouse);
            form.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) ClosePopup(RadPopupCloseReason.Keyboard); };
            form.VisibleChanged += (s, e) => { if (!form.Visible && !closing) PopupClosed?.Invoke(this, EventArgs.Empty); };
            return form;
        }

        public void ShowPopup() => ShowPopupAt(owner, owner.PointToScreen(new Point(0, owner.Height)));

        /// <summary>Opens the popup at a screen location below the control that shows this element.</summary>
        internal void ShowPopupAt(Control anchor, Point screenLocation)
        {
            RadPopupContainerForm form = PopupForm;
            CancelEventArgs c = new CancelEventArgs();
            PopupOpening?.Invoke(this, c);
            if (c.Cancel) return;
            if (form.Controls.Count == 0 && owner.AssociatedControl != null)
            {
                form.Size = owner.AssociatedControl.Size;
                form.BackColor = owner.AssociatedControl.BackColor;
                Control content = owner.AssociatedControl.Controls.Count > 0 ? owner.AssociatedControl.Controls[0] : owner.AssociatedControl.PanelContainer;
                form.Controls.Add(content);
            }
            form.Location = screenLocation;
            form.Show(anchor.FindForm());
            PopupOpened?.Invoke(this, EventArgs.Empty);
        }

        public event CancelEventHandler PopupOpening;
        public event EventHandler PopupOpened;
        public event RadPopupClosingEventHandler PopupClosing;
        public event EventHandler PopupClosed;

        public void ClosePopup() => ClosePopup(RadPopupCloseReason.CloseCalled);

        public void ClosePopup(RadPopupCloseReason reason)
        {
            if (!IsPopupOpen || closing) return;
            RadPopupClosingEventArgs c = new RadPopupClosingEventArgs(reason);
            PopupClosing?.Invoke(this, c);
            if (c.Cancel) return;
            closing = true;
            try { PopupContainerForm.Hide(); } finally { closing = false; }
            PopupClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A text box with a drop button that opens the associated container in a popup.</summary>
    public class RadPopupEditor : RadControl
    {
        private readonly TextBox text = new TextBox { Dock = DockStyle.Fill };
        private readonly Button drop = new Button { Dock = DockStyle.Right, Width = 20, Text = "▾", FlatStyle = FlatStyle.Flat };

        public RadPopupEditor()
        {
            TextBoxElement = new RadTextBoxElement().Bind(text);
            TextBoxElement.TextBoxItem.TextBoxControl = text;
            text.TextChanged += (s, e) => { TextBoxElement.Text = text.Text; OnTextChanged(e); };
            PopupEditorElement = new RadPopupEditorElement(this);
            RootElement.Children.Add(PopupEditorElement);
            Controls.Add(text);
            Controls.Add(drop);
            Height = text.PreferredHeight;
            drop.Click += (s, e) => { if (PopupEditorElement.IsPopupOpen) PopupEditorElement.ClosePopup(); else PopupEditorElement.ShowPopup(); };
        }

        public RadTextBoxElement TextBoxElement { get; }
        public RadPopupEditorElement PopupEditorElement { get; }
        public RadPopupContainer AssociatedControl { get; set; }
        public RadDropDownStyle DropDownStyle { get => text.ReadOnly ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; set => text.ReadOnly = value == RadDropDownStyle.DropDownList; }
        public override string Text { get => text.Text; set => text.Text = value; }

        public event CancelEventHandler PopupOpening { add => PopupEditorElement.PopupOpening += value; remove => PopupEditorElement.PopupOpening -= value; }
        public event EventHandler PopupOpened { add => PopupEditorElement.PopupOpened += value; remove => PopupEditorElement.PopupOpened -= value; }
        public event RadPopupClosingEventHandler PopupClosing { add => PopupEditorElement.PopupClosing += value; remove => PopupEditorElement.PopupClosing -= value; }
        public event EventHandler PopupClosed { add => PopupEditorElement.PopupClosed += value; remove => PopupEditorElement.PopupClosed -= value; }
    }

    public class RadPopupContainer : RadScrollablePanel { }

    /// <summary>Wraps a control so that an element tree (a grid cell editor) can host it.</summary>
    public class RadHostItem : RadItem
    {
        public RadHostItem(Control hostedControl) { HostedControl = hostedControl; }
        public Control HostedControl { get; }
    }
}
