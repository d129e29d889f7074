// Stand-in for Telerik WinControls: the ribbon bar (tabs of groups of buttons, and a backstage view
// opened by the File button) and the command bar, built from WinForms buttons, panels and a
// drop down list. Each element's text, image, enabled state and visibility show on its button.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI
{
    public enum ApplicationMenuStyle { ApplicationMenu, BackstageView }

    /// <summary>A list of elements that tells its owner when it changes.</summary>
    public class RadElementList<T> : Collection<T>
    {
        internal event EventHandler Changed;
        public void AddRange(params T[] items) { foreach (T i in items) Items.Add(i); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class RadButtonElement : RadItem
    {
        /// <summary>
        /// These three settings are only stored here: ButtonFor always lays the image before the
        /// text and applies neither alignment, unlike the library, which uses them when it draws
        /// the button.
        /// </summary>
        public TextImageRelation TextImageRelation { get; set; }
        public ContentAlignment ImageAlignment { get; set; }
        public ContentAlignment TextAlign { get; set; }
    }

    public class RadToggleButtonElement : RadButtonElement
    {
        private ToggleState state;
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
                Text = Text;
                ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(value));
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool IsChecked { get => ToggleState == ToggleState.On; set => ToggleState = value ? ToggleState.On : ToggleState.Off; }
        public event StateChangingEventHandler ToggleStateChanging;
        public event StateChangedEventHandler ToggleStateChanged;
        internal event EventHandler Changed;
        protected override void OnClick(EventArgs e)
        {
            ToggleState = ToggleState == ToggleState.On ? ToggleState.Off : ToggleState.On;
            base.OnClick(e);
        }
    }

    public class RadRibbonBarGroup : RadItem
    {
        public RadElementList<RadItem> Items { get; } = new RadElementList<RadItem>();
    }

    public class RibbonTab : RadItem
    {
        internal RadRibbonBar Ribbon;
        private bool selected;
        public RadElementList<RadItem> Items { get; } = new RadElementList<RadItem>();
        public bool IsSelected { get => selected; set { selected = value; if (value) Ribbon?.Select(this); } }
    }

    public class BackstageButtonItem : RadItem { }

    public class BackstageViewPage : Panel
    {
        public BackstageViewPage() { Dock = DockStyle.Fill; AutoScroll = true; }
    }

    public class BackstageTabItem : RadItem
    {
        public BackstageViewPage Page { get; } = new BackstageViewPage();
        /// <summary>
        /// Selected is only stored here: setting it shows no page, and SelectTab never changes it,
        /// whereas in the library it tells and sets which tab item the backstage shows.
        /// </summary>
        public bool Selected { get; set; }
    }

    /// <summary>The backstage: item buttons on the left, the selected tab item's page on the right.</summary>
    public class RadRibbonBarBackstageView : RadControl
    {
        private readonly FlowLayoutPanel menu = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 160, FlowDirection = FlowDirection.TopDown, BackColor = SystemColors.ControlDark };
        private readonly Panel content = new Panel { Dock = DockStyle.Fill };

        public RadRibbonBarBackstageView()
        {
            Visible = false;
            Controls.Add(content);
            Controls.Add(menu);
            Items.Changed += (s, e) => Build();
        }

        public RadElementList<RadItem> Items { get; } = new RadElementList<RadItem>();
        public BackstageTabItem SelectedItem { get; private set; }
        public event EventHandler BackstageViewOpened;
        public event EventHandler BackstageViewClosed;

        private void Build()
        {
            menu.Controls.Clear();
            Button back = new Button { Text = "←", Width = 150, FlatStyle = FlatStyle.Flat };
            back.Click += (s, e) => HidePopup();
            menu.Controls.Add(back);
            foreach (RadItem item in Items)
            {
                Button b = RadRibbonBar.ButtonFor(item, 150);
                if (item is BackstageTabItem tab) b.Click += (s, e) => SelectTab(tab);
                else b.Click += (s, e) => HidePopup();
                menu.Controls.Add(b);
            }
        }

        private void SelectTab(BackstageTabItem tab)
        {
            SelectedItem = tab;
            content.Controls.Clear();
            content.Controls.Add(tab.Page);
        }

        /// <summary>Covers the form's client area with the backstage.</summary>
        public void ShowPopup(Control owner)
        {
            Form form = owner?.FindForm();
            if (form == null) return;
            if (Parent != form) { form.Controls.Add(this); Dock = DockStyle.Fill; }
            if (SelectedItem == null && Items.OfType<BackstageTabItem>().FirstOrDefault() is BackstageTabItem first) SelectTab(first);
            Visible = true;
            BringToFront();
            BackstageViewOpened?.Invoke(this, EventArgs.Empty);
        }

        public void HidePopup()
        {
            if (!Visible) return;
            Visible = false;
            BackstageViewClosed?.Invoke(this, EventArgs.Empty);
        }

        public new void Hide() => HidePopup();
    }

    /// <summary>The ribbon: a strip of tab buttons (after the File button) over the selected tab's groups.</summary>
    public class RadRibbonBar : RadControl
    {
        private readonly FlowLayoutPanel tabStrip = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 26, WrapContents = false };
        private readonly FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
        private readonly Button file = new Button { Text = "File", Width = 60, Height = 22, FlatStyle = FlatStyle.Flat };
        private RadRibbonBarBackstageView backstage;

        public RadRibbonBar()
        {
            Dock = DockStyle.Top;
            Height = 128;
            Controls.Add(groups);
            Controls.Add(tabStrip);
            CommandTabs.Changed += (s, e) => Build();
            file.Click += (s, e) => backstage?.ShowPopup(this);
        }

        /// <summary>The ribbon's text is the window caption.</summary>
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); ShowCaption(); }
        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); ShowCaption(); }
        private void ShowCaption() { Form form = FindForm(); if (form != null && !string.IsNullOrEmpty(Text)) form.Text = Text; }

        public RadElementList<RadItem> CommandTabs { get; } = new RadElementList<RadItem>();
        /// <summary>
        /// Quick access items are kept but never shown here, unlike the library's ribbon, which
        /// puts them in its quick access toolbar.
        /// </summary>
        public RadElementList<RadItem> QuickAccessToolBarItems { get; } = new RadElementList<RadItem>();
        /// <summary>
        /// The style is only stored here: whenever BackstageControl is set, the File button opens
        /// it as a backstage, whereas in the library the ApplicationMenu style shows a drop down
        /// application menu instead.
        /// </summary>
        public ApplicationMenuStyle ApplicationMenuStyle { get; set; }
        public RadRibbonBarBackstageView BackstageControl { get => backstage; set { backstage = value; Build(); } }
        public RibbonTab SelectedCommandTab => CommandTabs.OfType<RibbonTab>().FirstOrDefault(t => t.IsSelected);

        private void Build()
        {
            tabStrip.Controls.Clear();
            if (backstage != null) tabStrip.Controls.Add(file);
            foreach (RibbonTab tab in CommandTabs.OfType<RibbonTab>())
            {
                tab.Ribbon = this;
                Button b = ButtonFor(tab, 0);
                b.AutoSize = true;
                b.Click += (s, e) => tab.IsSelected = true;
                tabStrip.Controls.Add(b);
            }
            RibbonTab selected = SelectedCommandTab ?? CommandTabs.OfType<RibbonTab>().FirstOrDefault();
            if (selected != null) Select(selected);
        }

        internal void Select(RibbonTab tab)
        {
            foreach (RibbonTab t in CommandTabs.OfType<RibbonTab>()) if (t != tab && t.IsSelected) t.IsSelected = false;
            groups.Controls.Clear();
            foreach (RadRibbonBarGroup group in tab.Items.OfType<RadRibbonBarGroup>())
            {
                GroupBox box = new GroupBox { Text = group.Text, Height = 92 };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true, FlowDirection = FlowDirection.TopDown, MaximumSize = new Size(0, 72) };
                // A group is as wide as its columns of buttons (Mono's flow panel sizes itself to one column) and its caption;
                // the Layout event comes before the panel places its buttons, so they are placed first.
                buttons.Layout += (s, e) =>
                {
                    buttons.LayoutEngine.Layout(buttons, e);
                    box.Width = Math.Max(TextRenderer.MeasureText(box.Text, box.Font).Width + 16, buttons.Left + buttons.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Right + c.Margin.Right).DefaultIfEmpty(0).Max() + box.Padding.Right);
                };
                foreach (RadItem item in group.Items) buttons.Controls.Add(ButtonFor(item, 0));
                box.Controls.Add(buttons);
                groups.Controls.Add(box);
            }
        }

        /// <summary>A button that clicks the item and shows its text, image, state and visibility.</summary>
        internal static Button ButtonFor(RadItem item, int width)
        {
            Button b = new Button { FlatStyle = FlatStyle.Flat, TextImageRelation = TextImageRelation.ImageBeforeText, AutoSize = width == 0, Height = 22 };
            if (width > 0) b.Width = width;
            void Show()
            {
                b.Text = item.Text;
                b.Image = item.Image;
                b.Enabled = item.Enabled;
                b.Visible = item.Visibility == ElementVisibility.Visible;
                b.ForeColor = item.IsSet("ForeColor") ? item.ForeColor : Color.Empty;
                if (item is RadToggleButtonElement t) b.BackColor = t.ToggleState == ToggleState.On ? SystemColors.ControlDark : Color.Empty;
            }
            Show();
            item.ValueChanged += (e, name) => Show();
            if (item is RadToggleButtonElement toggle) toggle.Changed += (s, e) => Show();
            if (!(item is RibbonTab) && !(item is BackstageTabItem)) b.Click += (s, e) => item.PerformClick();
            return b;
        }
    }

    public class RadCommandBarBaseItem : RadItem
    {
        internal virtual Control HostControl => null;
    }

    /// <summary>A drop down list in a command bar strip; its events come from this item.</summary>
    public class CommandBarDropDownList : RadCommandBarBaseItem
    {
        private readonly RadDropDownList list = new RadDropDownList { Width = 160 };
        public CommandBarDropDownList()
        {
            list.SelectedIndexChanging += (s, e) => SelectedIndexChanging?.Invoke(this, e);
            list.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
        }
        internal override Control HostControl => list;
        public RadListDataItemCollection Items => list.Items;
        public int SelectedIndex { get => list.SelectedIndex; set => list.SelectedIndex = value; }
        public RadListDataItem SelectedItem { get => list.SelectedItem; set => list.SelectedItem = value; }
        public override string Text { get => list.Text; set => list.Text = value; }
        public RadDropDownStyle DropDownStyle { get => list.DropDownStyle; set => list.DropDownStyle = value; }
        public event PositionChangingEventHandler SelectedIndexChanging;
        public event PositionChangedEventHandler SelectedIndexChanged;
    }


    public class CommandBarStripElement : RadItem
    {
        public RadElementList<RadCommandBarBaseItem> Items { get; } = new RadElementList<RadCommandBarBaseItem>();
    }

    public class CommandBarRowElement : RadItem
    {
        public RadElementList<CommandBarStripElement> Strips { get; } = new RadElementList<CommandBarStripElement>();
    }

    /// <summary>Rows of strips of items, laid out left to right.</summary>
    public class RadCommandBar : RadControl
    {
        /// <summary>
        /// Every strip of every row goes into this one left to right panel, so rows do not stack as
        /// separate lines as they do in the library's command bar, and the bar keeps a fixed height
        /// of 30.
        /// </summary>
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
        public RadCommandBar()
        {
            Height = 30;
            Controls.Add(panel);
            Rows.Changed += (s, e) => Build();
        }
        public RadElementList<CommandBarRowElement> Rows { get; } = new RadElementList<CommandBarRowElement>();

        private void Build()
        {
            panel.Controls.Clear();
            foreach (CommandBarRowElement row in Rows)
            {
                row.Strips.Changed -= Rebuild;
                row.Strips.Changed += Rebuild;
                foreach (CommandBarStripElement strip in row.Strips)
                {
                    strip.Items.Changed -= Rebuild;
                    strip.Items.Changed += Rebuild;
                    foreach (RadCommandBarBaseItem item in strip.Items)
                        panel.Controls.Add(item.HostControl ?? RadRibbonBar.ButtonFor(item, 0));
                }
            }
        }

        private void Rebuild(object sender, EventArgs e) => Build();
    }
}
