// Stand-in for Telerik WinControls: RadDock with document windows as the tabs of a TabControl,
// the dock's events, the tab context menu service and the window classes the GUI names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI.Docking
{
    /// <summary>
    /// A Hide close action only takes the tab away. The window then leaves DockWindows and keeps
    /// its DockState, whereas Telerik keeps a hidden window in the dock with DockState Hidden.
    /// </summary>
    public enum DockWindowCloseAction { Close, CloseAndDispose, Hide }
    public enum DockState { Docked, TabbedDocument, Floating, AutoHide, Hidden }
    public enum ContextMenuType { DockWindow, ActiveWindowList }
    [Flags] public enum DocumentStripButtons { None = 0, Close = 1, ActiveWindowList = 2, All = 3 }

    public class TabStripItem
    {
        private readonly DockWindow window;
        private bool preview;
        internal TabStripItem(DockWindow window) { this.window = window; }
        public string Text { get => window.Text; set => window.Text = value; }
        /// <summary>A preview tab shows its caption in italics.</summary>
        public bool IsPreview { get => preview; set { preview = value; window.Parent?.Invalidate(); } }
        /// <summary>
        /// Setting Visible changes nothing in this stub. In Telerik it shows or hides the window's
        /// tab.
        /// </summary>
        public bool Visible { get; set; } = true;
    }

    /// <summary>A window of the dock: a tab page of the document area.</summary>
    public class DockWindow : TabPage
    {
        private Image image;
        public DockWindow() { TabStripItem = new TabStripItem(this); UseVisualStyleBackColor = true; }
        public TabStripItem TabStripItem { get; }
        public DockWindowCloseAction CloseAction { get; set; } = DockWindowCloseAction.CloseAndDispose;
        public DocumentStripButtons DocumentButtons { get; set; } = DocumentStripButtons.All;
        public DockState DockState { get; internal set; } = DockState.TabbedDocument;
        public bool IsInFloatingMode => DockState == DockState.Floating;
        public DockTabStrip DockTabStrip => Parent as DockTabStrip;
        public RadDock DockManager => DockTabStrip?.DockOwner;
        public Image Image { get => image; set { image = value; DockManager?.ShowImage(this); } }
        public string Caption { get => Text; set => Text = value; }
        public void Close() { if (DockManager != null) DockManager.CloseWindow(this); else Dispose(); }

        /// <summary>Showing, selecting or bringing a dock window to the front activates its tab; tabs keep their order.</summary>
        public new void Show() { Visible = true; Activate(); }
        public new void BringToFront() => Activate();
        public new void Select() { Activate(); base.Select(); }
        private void Activate() { if (DockManager != null) DockManager.ActiveWindow = this; }

        protected override ControlCollection CreateControlsInstance() => new DockWindowControls(this);

        /// <summary>A form added to a dock window is shown inside it, filling it.</summary>
        private class DockWindowControls : ControlCollection
        {
            public DockWindowControls(Control owner) : base(owner) { }
            public override void Add(Control value)
            {
                if (value is Form form && form.TopLevel)
                {
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                    form.Dock = DockStyle.Fill;
                }
                base.Add(value);
            }
        }
    }

    public class DocumentWindow : DockWindow
    {
        public DocumentWindow() { }
        public DocumentWindow(string text) { Text = text; }
    }

    public class ToolWindow : DockWindow
    {
        /// <summary>
        /// A tool window gets DockState.Docked here but, like every window of this stub, is shown
        /// as a tab of the one document tab strip. Telerik docks tool windows at the dock's edges,
        /// outside the document area.
        /// </summary>
        public ToolWindow() { CloseAction = DockWindowCloseAction.Hide; DockState = DockState.Docked; }
        public ToolWindow(string text) : this() { Text = text; }
    }

    public class DockTabStrip : TabControl
    {
        internal RadDock DockOwner;
        /// <summary>
        /// Stored only: the tabs stay shown whatever its value, whereas Telerik hides the strip's
        /// tab row when it is false.
        /// </summary>
        public bool TabStripVisible { get; set; } = true;
        public DockWindow ActiveWindow => SelectedTab as DockWindow;
    }

    public class DocumentTabStrip : DockTabStrip
    {
        public DocumentTabStrip()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            SizeMode = TabSizeMode.Normal;
            Padding = new Point(12, 4);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (e.Index < 0 || !(TabPages[e.Index] is DockWindow w)) return;
            Rectangle r = e.Bounds;
            if (ImageList != null && w.ImageIndex >= 0 && w.ImageIndex < ImageList.Images.Count)
            {
                ImageList.Draw(e.Graphics, r.X + 3, r.Y + (r.Height - ImageList.ImageSize.Height) / 2, w.ImageIndex);
                r = new Rectangle(r.X + ImageList.ImageSize.Width + 3, r.Y, r.Width - ImageList.ImageSize.Width - 3, r.Height);
            }
            using (Font f = new Font(Font, w.TabStripItem.IsPreview ? FontStyle.Italic : FontStyle.Regular))
                TextRenderer.DrawText(e.Graphics, w.Text, f, r, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
        }
    }


    public class FloatingWindow : RadForm
    {
        public FloatingWindow() { FormBorderStyle = FormBorderStyle.SizableToolWindow; ShowInTaskbar = false; }
        public RadDock DockManager { get; internal set; }
    }

    public class DockWindowEventArgs : EventArgs
    {
        public DockWindowEventArgs(DockWindow window) { DockWindow = window; }
        public DockWindow DockWindow { get; }
    }
    public delegate void DockWindowEventHandler(object sender, DockWindowEventArgs e);

    public class DockWindowCancelEventArgs : CancelEventArgs
    {
        public DockWindowCancelEventArgs(DockWindow oldWindow, DockWindow newWindow) { OldWindow = oldWindow; NewWindow = newWindow; }
        public DockWindow OldWindow { get; }
        /// <summary>The window the operation is about (the window closing, or the window to activate).</summary>
        public DockWindow NewWindow { get; }
    }
    public delegate void DockWindowCancelEventHandler(object sender, DockWindowCancelEventArgs e);

    public class FloatingWindowEventArgs : EventArgs
    {
        public FloatingWindowEventArgs(FloatingWindow window) { Window = window; }
        public FloatingWindow Window { get; }
    }

    public class ContextMenuDisplayingEventArgs : CancelEventArgs
    {
        public ContextMenuDisplayingEventArgs(DockWindow window, List<RadMenuItemBase> items) { DockWindow = window; MenuItems = items; }
        /// <summary>
        /// Always DockWindow in this stub, which shows no active window list menu, unlike Telerik.
        /// </summary>
        public ContextMenuType MenuType { get; } = ContextMenuType.DockWindow;
        public DockWindow DockWindow { get; }
        public List<RadMenuItemBase> MenuItems { get; }
        public Point DisplayPosition { get; set; }
    }
    public delegate void ContextMenuDisplayingEventHandler(object sender, ContextMenuDisplayingEventArgs e);

    /// <summary>The context menu of a document tab: close, close all but this, close all.</summary>
    public class ContextMenuService
    {
        private readonly RadDock dock;
        internal ContextMenuService(RadDock dock) { this.dock = dock; }
        public bool AllowDocumentContextMenu { get; set; } = true;
        public event ContextMenuDisplayingEventHandler ContextMenuDisplaying;

        internal void Display(DockWindow window, Control owner, Point location)
        {
            if (!AllowDocumentContextMenu) return;
            // The two tab group items are added disabled, with no action. Telerik's document menu
            // splits the document area into a new horizontal or vertical tab group with them,
            // which this single-strip stub cannot show.
            List<RadMenuItemBase> items = new List<RadMenuItemBase>
            {
                Item("CloseWindow", "Close", () => dock.CloseWindow(window)),
                Item("CloseAllButThis", "Close All But This", () => { foreach (DockWindow w in dock.DockWindows.DocumentWindows.Where(x => x != window).ToArray()) dock.CloseWindow(w); }),
                Item("CloseAll", "Close All", () => { foreach (DockWindow w in dock.DockWindows.DocumentWindows.ToArray()) dock.CloseWindow(w); }),
                new RadMenuSeparatorItem { Name = "Separator" },
                Item("NewHTabGroup", "New Horizontal Tab Group", null),
                Item("NewVTabGroup", "New Vertical Tab Group", null),
            };
            ContextMenuDisplayingEventArgs e = new ContextMenuDisplayingEventArgs(window, items) { DisplayPosition = location };
            ContextMenuDisplaying?.Invoke(dock, e);
            if (e.Cancel || items.Count == 0) return;
            RadDropDownMenu menu = new RadDropDownMenu();
            foreach (RadMenuItemBase i in items) menu.Items.Add(i);
            menu.Closed += (s, a) => owner.BeginInvoke((Action)menu.Dispose);
            menu.Show(owner, location);
        }

        private static RadMenuItem Item(string name, string text, Action action)
        {
            RadMenuItem item = new RadMenuItem(text) { Name = name, Enabled = action != null };
            if (action != null) item.Click += (s, e) => action();
            return item;
        }
    }

    public class DocumentManager
    {
        private readonly RadDock dock;
        internal DocumentManager(RadDock dock) { this.dock = dock; }
        public DockWindow ActiveDocument => dock.DocumentTabStrip.SelectedTab as DockWindow;
    }

    public class DockWindowCollection : IEnumerable<DockWindow>
    {
        private readonly RadDock dock;
        internal DockWindowCollection(RadDock dock) { this.dock = dock; }
        private IEnumerable<DockWindow> All => dock.DocumentTabStrip.TabPages.OfType<DockWindow>();
        public DockWindow this[string name] => All.FirstOrDefault(w => w.Name == name);
        public int Count => All.Count();
        public DockWindow[] DocumentWindows => All.Where(w => w is DocumentWindow).ToArray();
        public IEnumerator<DockWindow> GetEnumerator() => All.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The dock: document windows are the tabs of one document tab strip.</summary>
    public class RadDock : RadControl
    {
        private readonly Dictionary<Image, int> images = new Dictionary<Image, int>();
        private DockWindow active;
        private bool suppress;

        public RadDock()
        {
            DocumentTabStrip = new DocumentTabStrip { Dock = DockStyle.Fill };
            DocumentTabStrip.DockOwner = this;
            DocumentTabStrip.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            DockWindows = new DockWindowCollection(this);
            DocumentManager = new DocumentManager(this);
            ContextMenuService = new ContextMenuService(this);
            Controls.Add(DocumentTabStrip);
            DocumentTabStrip.SelectedIndexChanged += (s, e) => { if (!suppress) Activate(DocumentTabStrip.SelectedTab as DockWindow); };
            DocumentTabStrip.MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Right) return;
                for (int i = 0; i < DocumentTabStrip.TabCount; i++)
                    if (DocumentTabStrip.GetTabRect(i).Contains(e.Location) && DocumentTabStrip.TabPages[i] is DockWindow w)
                        ContextMenuService.Display(w, DocumentTabStrip, e.Location);
            };
            DocumentTabStrip.MouseClick += (s, e) =>
            {
                if (e.Button != MouseButtons.Middle) return;
                for (int i = 0; i < DocumentTabStrip.TabCount; i++)
                    if (DocumentTabStrip.GetTabRect(i).Contains(e.Location) && DocumentTabStrip.TabPages[i] is DockWindow w && w.DocumentButtons != DocumentStripButtons.None)
                        CloseWindow(w);
            };
        }

        internal DocumentTabStrip DocumentTabStrip { get; }
        public DockWindowCollection DockWindows { get; }
        public DocumentManager DocumentManager { get; }
        public ContextMenuService ContextMenuService { get; }
        public DockWindow ActiveWindow { get => active; set { if (value != null) DocumentTabStrip.SelectedTab = value; } }

        public event DockWindowEventHandler DockWindowAdded;
        public event DockWindowCancelEventHandler DockWindowClosing;
        public event DockWindowEventHandler DockWindowClosed;
        public event DockWindowCancelEventHandler ActiveWindowChanging;
        public event DockWindowEventHandler ActiveWindowChanged;
        /// <summary>
        /// RadDock here never raises DockStateChanged or FloatingWindowCreated, as it neither moves
        /// windows between dock states nor makes floating windows. Telerik raises them when a
        /// window docks, floats or hides.
        /// </summary>
        public event DockWindowEventHandler DockStateChanged;
        public event EventHandler<FloatingWindowEventArgs> FloatingWindowCreated;

        public void BeginUpdate() => SuspendLayout();
        public void EndUpdate() => ResumeLayout(true);

        public void AddDocument(DockWindow window)
        {
            if (DocumentTabStrip.TabPages.Contains(window)) { ActiveWindow = window; return; }
            window.DockState = window is ToolWindow ? DockState.Docked : DockState.TabbedDocument;
            suppress = true;
            try { DocumentTabStrip.TabPages.Add(window); } finally { suppress = false; }
            ShowImage(window);
            DockWindowAdded?.Invoke(this, new DockWindowEventArgs(window));
            ActiveWindow = window;
            if (active != window) Activate(window);
        }


        public void CloseWindow(DockWindow window)
        {
            if (window == null || !DocumentTabStrip.TabPages.Contains(window)) return;
            DockWindowCancelEventArgs e = new DockWindowCancelEventArgs(null, window);
            DockWindowClosing?.Invoke(this, e);
            if (e.Cancel) return;
            int index = DocumentTabStrip.TabPages.IndexOf(window);
            suppress = true;
            try
            {
                // Focus leaves the window first: Mono's TabControl fails when focus moves into
                // a tab strip whose last page is being removed.
                if (window.ContainsFocus || ActiveControl == DocumentTabStrip)
                {
                    ActiveControl = null;
                    Form form = FindForm();
                    if (form != null && (form.ActiveControl == null || window.Contains(form.ActiveControl) || form.ActiveControl == DocumentTabStrip)) form.ActiveControl = null;
                }
                DocumentTabStrip.TabStop = false;
                DocumentTabStrip.TabPages.Remove(window);
            }
            finally { suppress = false; DocumentTabStrip.TabStop = true; }
            if (window.CloseAction == DockWindowCloseAction.CloseAndDispose) window.Dispose();
            DockWindowClosed?.Invoke(this, new DockWindowEventArgs(window));
            if (active == window)
            {
                active = null;
                if (DocumentTabStrip.TabCount > 0) DocumentTabStrip.SelectedIndex = Math.Min(index, DocumentTabStrip.TabCount - 1);
                Activate(DocumentTabStrip.SelectedTab as DockWindow);
            }
        }

        private void Activate(DockWindow window)
        {
            if (window == active) return;
            DockWindowCancelEventArgs c = new DockWindowCancelEventArgs(active, window);
            ActiveWindowChanging?.Invoke(this, c);
            if (c.Cancel && active != null && DocumentTabStrip.TabPages.Contains(active)) { DocumentTabStrip.SelectedTab = active; return; }
            active = window;
            if (window != null) ActiveWindowChanged?.Invoke(this, new DockWindowEventArgs(window));
        }

        internal void ShowImage(DockWindow window)
        {
            Image image = window.Image;
            if (image == null) { window.ImageIndex = -1; return; }
            if (!images.TryGetValue(image, out int index))
            {
                DocumentTabStrip.ImageList.Images.Add(image);
                images[image] = index = DocumentTabStrip.ImageList.Images.Count - 1;
            }
            window.ImageIndex = index;
        }
    }
}
