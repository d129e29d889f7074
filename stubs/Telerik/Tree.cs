// Stand-in for Telerik WinControls: RadTreeView and RadTreeNode on the WinForms TreeView, with the
// Telerik selection, expansion, mouse, formatting, tool tip and drag events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum RadTreeViewAction { Unknown, ByMouse, ByKeyboard, Expand, Collapse }

    public class RadTreeViewEventArgs : EventArgs
    {
        public RadTreeViewEventArgs(RadTreeNode node) : this(node, RadTreeViewAction.Unknown) { }
        public RadTreeViewEventArgs(RadTreeNode node, RadTreeViewAction action) { Node = node; Action = action; }
        public RadTreeNode Node { get; }
        public RadTreeViewAction Action { get; }
        public RadTreeView TreeView => Node?.TreeView;
    }

    public class RadTreeViewCancelEventArgs : CancelEventArgs
    {
        public RadTreeViewCancelEventArgs(RadTreeNode node) : this(node, RadTreeViewAction.Unknown) { }
        public RadTreeViewCancelEventArgs(RadTreeNode node, RadTreeViewAction action) { Node = node; Action = action; }
        public RadTreeNode Node { get; }
        public RadTreeViewAction Action { get; }
    }

    public class RadTreeViewDragEventArgs : RadTreeViewEventArgs
    {
        public RadTreeViewDragEventArgs(RadTreeNode node, RadTreeNode targetNode) : base(node) { TargetNode = targetNode; }
        public RadTreeNode TargetNode { get; }
        public DropPosition DropPosition { get; internal set; }
    }

    public enum DropPosition { None, BeforeNode, AfterNode, AsChildNode }

    public class TreeNodeContentElement : RadItem { }

    /// <summary>The element of one shown node; its content element's font and colour are applied to the node.</summary>
    public class TreeNodeElement : RadItem, ISupportDrag
    {
        public object GetDataContext() => Data;
        public bool CanDrag(Point dragStartPoint) => true;
        public Image GetDragHint() => null;
        public TreeNodeElement(RadTreeNode node) { Data = node; ContentElement = new TreeNodeContentElement(); Children.Add(ContentElement); }
        public RadTreeNode Data { get; }
        public TreeNodeContentElement ContentElement { get; }
        public bool IsSelected => Data.IsSelected;
        public bool IsExpanded => Data.IsExpanded;
    }

    public class TreeNodeFormattingEventArgs : EventArgs
    {
        public TreeNodeFormattingEventArgs(TreeNodeElement nodeElement) { NodeElement = nodeElement; }
        public TreeNodeElement NodeElement { get; }
        public RadTreeNode Node => NodeElement.Data;
    }
    public delegate void TreeNodeFormattingEventHandler(object sender, TreeNodeFormattingEventArgs e);

    public class TreeViewDragDropService : RadDragDropService { }

    /// <summary>The container of the node elements on screen.</summary>
    internal class TreeNodesContainer : RadElement
    {
        private readonly RadTreeView tree;
        internal TreeNodesContainer(RadTreeView tree) { this.tree = tree; }
        public override RadElementCollection Children
        {
            get
            {
                RadElementCollection list = base.Children;
                list.Clear();
                foreach (RadTreeNode n in tree.VisibleNodes()) list.Add(tree.ElementOf(n));
                return list;
            }
        }
    }

    public class RadTreeViewElement : RadItem
    {
        private readonly RadTreeView tree;
        internal RadTreeViewElement(RadTreeView tree) { this.tree = tree; Children.Add(new TreeNodesContainer(tree)); }
        public TreeViewDragDropService DragDropService { get; } = new TreeViewDragDropService();
        public int ItemHeight { get => tree.ItemHeight; set => tree.ItemHeight = value; }
        /// <summary>
        /// The action is ignored here: every kind only schedules NodeFormatting again, whereas the
        /// library refreshes its view according to the action given.
        /// </summary>
        public void Update(UpdateActions action) => tree.RequestFormatting();
        public enum UpdateActions { Reset, Resume, ExpandedChanged, ExpandedChangedUsingAnimation, StateChanged, ItemAdded, ItemRemoved, ItemMoved, SortChanged }
    }

    /// <summary>Child nodes of a tree or a node, over the TreeView's own node collection.</summary>
    public class RadTreeNodeCollection : IEnumerable<RadTreeNode>
    {
        private readonly TreeNodeCollection nodes;
        private readonly Func<RadTreeView> tree;
        internal RadTreeNodeCollection(TreeNodeCollection nodes, Func<RadTreeView> tree) { this.nodes = nodes; this.tree = tree; }

        public int Count => nodes.Count;
        public RadTreeNode this[int index] => (RadTreeNode)nodes[index];
        public RadTreeNode this[string name] => this.FirstOrDefault(n => n.Name == name);

        public RadTreeNode Add(string text) { RadTreeNode n = new RadTreeNode(text); Add(n); return n; }
        public void Add(RadTreeNode node) { nodes.Add(node); tree()?.NodeAdded(node); }
        public void AddRange(params RadTreeNode[] items) { foreach (RadTreeNode n in items) Add(n); }
        public void Insert(int index, RadTreeNode node) { nodes.Insert(index, node); tree()?.NodeAdded(node); }
        public void Remove(RadTreeNode node) { if (node != null && nodes.Contains(node)) Updating(() => nodes.Remove(node)); }
        public bool Remove(string name) { RadTreeNode n = this[name]; if (n == null) return false; Updating(() => nodes.Remove(n)); return true; }
        public void RemoveAt(int index) => Updating(() => nodes.RemoveAt(index));
        public void Clear() => Updating(nodes.Clear);
        /// <summary>Removals repaint the tree instead of scrolling its window: Mono collapses a removed selected node, and its
        /// X11 scroll waits for an event that another UI thread (the wait box's) can read first, so the UI thread hung.</summary>
        private void Updating(Action remove) { RadTreeView t = tree(); t?.BeginUpdate(); try { remove(); } finally { t?.EndUpdate(); } }
        public bool Contains(RadTreeNode node) => node != null && nodes.Contains(node);
        public bool Contains(string name) => this[name] != null;
        public int IndexOf(RadTreeNode node) => nodes.IndexOf(node);
        public int IndexOf(string name) => IndexOf(this[name]);
        public IEnumerator<RadTreeNode> GetEnumerator() => nodes.Cast<RadTreeNode>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadTreeNode : TreeNode
    {
        private Image image;
        private TreeNodeElement element;

        public RadTreeNode() { Nodes = new RadTreeNodeCollection(base.Nodes, () => TreeView); }
        public RadTreeNode(string text) : this() { Text = text; Name = text; }
        public RadTreeNode(string text, Image image) : this(text) { Image = image; }

        public new RadTreeNodeCollection Nodes { get; }
        public new RadTreeNode Parent => base.Parent as RadTreeNode;
        public new RadTreeNode PrevNode => base.PrevNode as RadTreeNode;
        public new RadTreeNode NextNode => base.NextNode as RadTreeNode;
        public new RadTreeView TreeView => base.TreeView as RadTreeView;
        public new RadContextMenu ContextMenu { get; set; }
        public bool Expanded { get => IsExpanded; set { if (value) Expand(); else Collapse(); } }
        public bool Selected
        {
            get => IsSelected;
            set
            {
                if (TreeView == null) return;
                if (value) TreeView.SelectedNode = this;
                else if (IsSelected) TreeView.SelectedNode = null;
            }
        }
        /// <summary>
        /// Enabled is only stored here: a node set to false can still be selected, expanded and
        /// clicked and is drawn as usual, whereas the library shows such a node as disabled.
        /// </summary>
        public bool Enabled { get; set; } = true;
        public object Value { get; set; }
        public Image Image { get => image; set { image = value; TreeView?.ShowImage(this); } }
        public new string FullPath => base.FullPath;
        public RadTreeViewElement TreeViewElement => TreeView?.TreeViewElement;

        internal TreeNodeElement Element => element ?? (element = new TreeNodeElement(this));
    }

    /// <summary>Tree on the WinForms TreeView; node images come from an image list it keeps.</summary>
    public class RadTreeView : TreeView, ISupportInitialize
    {
        public delegate void TreeViewEventHandler(object sender, RadTreeViewEventArgs e);
        public delegate void RadTreeViewCancelEventHandler(object sender, RadTreeViewCancelEventArgs e);
        public delegate void TreeViewDragEventHandler(object sender, RadTreeViewDragEventArgs e);

        private readonly Dictionary<Image, string> imageKeys = new Dictionary<Image, string>();
        private readonly ToolTip toolTip = new ToolTip();
        private RadTreeNode hovered;
        private bool allowDragDrop;

        public RadTreeView()
        {
            Nodes = new RadTreeNodeCollection(base.Nodes, () => this);
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            TreeViewElement = new RadTreeViewElement(this);
            RootElement = new RootRadElement { ElementTree = new ComponentThemableElementTree(this) };
            RootElement.Children.Add(TreeViewElement);
            HideSelection = false;
        }

        /// <summary>
        /// The theme name is only stored here; no theme is applied to the tree.
        /// </summary>
        public string ThemeName { get; set; }
        public RootRadElement RootElement { get; }
        public RadTreeViewElement TreeViewElement { get; }
        public new RadTreeNodeCollection Nodes { get; }
        private bool selecting;
        /// <summary>
        /// Selecting a node raises no expansion inside the call (the TreeView's own expansion is
        /// cancelled); collapsed parents of the selected node are expanded afterwards, with their
        /// events, once the caller has finished.
        /// </summary>
        public new RadTreeNode SelectedNode
        {
            get => base.SelectedNode as RadTreeNode;
            set
            {
                List<TreeNode> collapsed = new List<TreeNode>();
                for (TreeNode p = value?.Parent; p != null; p = p.Parent) if (!p.IsExpanded) collapsed.Insert(0, p);
                selecting = true;
                try { base.SelectedNode = value; } finally { selecting = false; }
                if (collapsed.Count > 0 && IsHandleCreated)
                    BeginInvoke((Action)(() => { if (base.SelectedNode == value) foreach (TreeNode p in collapsed) p.Expand(); }));
            }
        }
        /// <summary>
        /// At most the one selected node is listed, and MultiSelect is only stored, so several
        /// nodes can never be selected at once here, unlike the library's tree.
        /// </summary>
        public IList<RadTreeNode> SelectedNodes => SelectedNode == null ? new RadTreeNode[0] : new[] { SelectedNode };
        public bool AllowDragDrop { get => allowDragDrop; set { allowDragDrop = value; AllowDrop = value; } }
        public bool MultiSelect { get; set; }
        public bool ShowLines { get => base.ShowLines; set => base.ShowLines = value; }

        public event TreeViewEventHandler NodeMouseClick;
        public event TreeViewEventHandler NodeMouseDoubleClick;
        public event RadTreeViewCancelEventHandler SelectedNodeChanging;
        public event TreeViewEventHandler SelectedNodeChanged;
        public event TreeViewEventHandler SelectedNodesChanged;
        public event RadTreeViewCancelEventHandler NodeExpandedChanging;
        public event TreeViewEventHandler NodeExpandedChanged;
        public new event TreeViewEventHandler ItemDrag;
        public event TreeViewDragEventHandler DragEnded;
        public event TreeNodeFormattingEventHandler NodeFormatting;
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;
        public event EventHandler Initialized;

        private bool initialized;
        public void BeginInit() { }
        public void EndInit() => RaiseInitialized();
        protected override void OnCreateControl() { base.OnCreateControl(); RaiseInitialized(); }
        private void RaiseInitialized() { if (initialized) return; initialized = true; Initialized?.Invoke(this, EventArgs.Empty); }

        /// <summary>Finds the first node (depth first) whose text, or else name, is the given one.</summary>
        public RadTreeNode Find(string text) => All(Nodes).FirstOrDefault(n => n.Text == text) ?? GetNodeByName(text);
        public RadTreeNode Find(Predicate<RadTreeNode> match) => All(Nodes).FirstOrDefault(n => match(n));
        public RadTreeNode GetNodeByName(string name) => All(Nodes).FirstOrDefault(n => n.Name == name);
        public new RadTreeNode GetNodeAt(Point point) => base.GetNodeAt(point) as RadTreeNode;
        public RadTreeNode GetNodeAt(int x, int y) => GetNodeAt(new Point(x, y));

        private static IEnumerable<RadTreeNode> All(IEnumerable<RadTreeNode> nodes)
        {
            foreach (RadTreeNode n in nodes)
            {
                yield return n;
                foreach (RadTreeNode c in All(n.Nodes)) yield return c;
            }
        }

        internal IEnumerable<RadTreeNode> VisibleNodes()
        {
            RadTreeNode n = TopNode as RadTreeNode;
            int shown = VisibleCount + 1;
            while (n != null && shown-- > 0)
            {
                yield return n;
                n = n.NextVisibleNode as RadTreeNode;
            }
        }

        internal TreeNodeElement ElementOf(RadTreeNode node)
        {
            TreeNodeElement e = node.Element;
            if (e.Parent == null) e.ElementTree = RootElement.ElementTree;
            return e;
        }

        internal void ShowImage(RadTreeNode node)
        {
            Image image = node.Image;
            if (image == null) { node.ImageKey = node.SelectedImageKey = null; return; }
            if (!imageKeys.TryGetValue(image, out string key))
            {
                key = "img" + imageKeys.Count;
                imageKeys[image] = key;
                ImageList.Images.Add(key, image);
            }
            node.ImageKey = node.SelectedImageKey = key;
        }

        internal void NodeAdded(RadTreeNode node)
        {
            ShowImage(node);
            foreach (RadTreeNode c in All(node.Nodes)) ShowImage(c);
            RequestFormatting();
        }

        /// <summary>Raises NodeFormatting for a node and shows the font and colour its content element got.</summary>
        private void Format(RadTreeNode node)
        {
            if (NodeFormatting == null) return;
            TreeNodeElement e = ElementOf(node);
            if (!e.ContentElement.IsSet("Font")) e.ContentElement.Font = node.NodeFont ?? Font;
            NodeFormatting(this, new TreeNodeFormattingEventArgs(e));
            Color fore = e.ContentElement.IsSet("ForeColor") ? e.ContentElement.ForeColor : Color.Empty;
            if (node.ForeColor != fore) node.ForeColor = fore;
            Font font = e.ContentElement.Font;
            if (font != null && !font.Equals(node.NodeFont ?? Font)) node.NodeFont = font;
        }

        private bool formattingRequested;

        /// <summary>
        /// NodeFormatting runs later on the UI thread, as when nodes are drawn, and not inside the
        /// call that added or changed the nodes.
        /// </summary>
        internal void RequestFormatting()
        {
            if (NodeFormatting == null || formattingRequested || !IsHandleCreated) return;
            formattingRequested = true;
            BeginInvoke((Action)(() => { formattingRequested = false; ApplyFormatting(); }));
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); RequestFormatting(); }

        /// <summary>
        /// NodeFormatting runs here for every node in the tree, collapsed or scrolled out of view
        /// too, each with its own element that keeps whatever an earlier run set on it; the library
        /// raises it only for the node elements being shown and reuses those elements for other
        /// nodes as the view scrolls.
        /// </summary>
        private void ApplyFormatting()
        {
            if (NodeFormatting == null) return;
            foreach (RadTreeNode n in All(Nodes)) Format(n);
        }

        public new void EndUpdate() { base.EndUpdate(); RequestFormatting(); }
        public override void Refresh() { RequestFormatting(); base.Refresh(); }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            RadTreeViewCancelEventArgs a = new RadTreeViewCancelEventArgs(e.Node as RadTreeNode, Map(e.Action));
            SelectedNodeChanging?.Invoke(this, a);
            e.Cancel = a.Cancel;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            RadTreeViewEventArgs a = new RadTreeViewEventArgs(e.Node as RadTreeNode, Map(e.Action));
            SelectedNodeChanged?.Invoke(this, a);
            SelectedNodesChanged?.Invoke(this, a);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (selecting) { e.Cancel = true; return; }
            base.OnBeforeExpand(e);
            e.Cancel = ExpandChanging(e.Node, RadTreeViewAction.Expand);
        }
        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e) { base.OnBeforeCollapse(e); e.Cancel = ExpandChanging(e.Node, RadTreeViewAction.Collapse); }
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            RequestFormatting();
            NodeExpandedChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode, RadTreeViewAction.Expand));
        }
        protected override void OnAfterCollapse(TreeViewEventArgs e) { base.OnAfterCollapse(e); NodeExpandedChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode, RadTreeViewAction.Collapse)); }

        private bool ExpandChanging(TreeNode node, RadTreeViewAction action)
        {
            RadTreeViewCancelEventArgs a = new RadTreeViewCancelEventArgs(node as RadTreeNode, action);
            NodeExpandedChanging?.Invoke(this, a);
            return a.Cancel;
        }

        private static RadTreeViewAction Map(TreeViewAction a) => a == TreeViewAction.ByMouse ? RadTreeViewAction.ByMouse : a == TreeViewAction.ByKeyboard ? RadTreeViewAction.ByKeyboard : RadTreeViewAction.Unknown;

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            RadTreeNode node = e.Node as RadTreeNode;
            if (e.Button == MouseButtons.Right && node != null)
            {
                SelectedNode = node;
                if (SelectedNode == node) node.ContextMenu?.Show(this, e.Location);
            }
            NodeMouseClick?.Invoke(this, new RadTreeViewEventArgs(node, RadTreeViewAction.ByMouse));
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            NodeMouseDoubleClick?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode, RadTreeViewAction.ByMouse));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            RadTreeNode node = GetNodeAt(e.Location);
            if (node == hovered) return;
            hovered = node;
            if (node == null || ToolTipTextNeeded == null) { toolTip.SetToolTip(this, null); return; }
            ToolTipTextNeededEventArgs a = new ToolTipTextNeededEventArgs(ElementOf(node), node.ToolTipText) { ToolTip = toolTip };
            ToolTipTextNeeded(this, a);
            toolTip.SetToolTip(this, a.ToolTipText);
        }

        // ---- dragging nodes among their siblings ----

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (!allowDragDrop || !(e.Item is RadTreeNode node)) return;
            ItemDrag?.Invoke(this, new RadTreeViewEventArgs(node, RadTreeViewAction.ByMouse));
            DoDragDrop(node, DragDropEffects.Move);
        }

        private RadTreeNode DropTarget(DragEventArgs e, out bool after)
        {
            Point p = PointToClient(new Point(e.X, e.Y));
            RadTreeNode target = GetNodeAt(p);
            after = target != null && p.Y > target.Bounds.Top + target.Bounds.Height / 2;
            return target;
        }

        /// <summary>The node this tree drags (DoDragDrop hands it as the drag data).</summary>
        private RadTreeNode DragNode(DragEventArgs e) => e.Data?.GetData(typeof(RadTreeNode)) is RadTreeNode node && node.TreeView == this ? node : null;

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            RadTreeNode dragNode = DragNode(e);
            if (dragNode == null) { e.Effect = DragDropEffects.None; return; }
            RadTreeNode target = DropTarget(e, out bool _);
            RadDragOverEventArgs a = new RadDragOverEventArgs(ElementOf(dragNode), target == null ? (object)TreeViewElement : ElementOf(target)) { CanDrop = target != null && target != dragNode };
            TreeViewElement.DragDropService.RaiseDragOver(a);
            e.Effect = a.CanDrop ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            RadTreeNode node = DragNode(e);
            RadTreeNode target = DropTarget(e, out bool after);
            if (node == null || target == null || target == node) return;
            // Dropping only moves the node among the target's siblings, before or after the target
            // by which half of it the pointer is over, and DropPosition is never AsChildNode,
            // unlike the library's tree, which can also drop a node onto another as its child;
            // DragNode refuses nodes of any other tree.
            TreeNodeCollection siblings = target.Parent != null ? ((TreeNode)target.Parent).Nodes : base.Nodes;
            BeginUpdate();
            node.Remove();
            int index = siblings.IndexOf(target) + (after ? 1 : 0);
            siblings.Insert(index, node);
            base.EndUpdate();
            SelectedNode = node;
            DragEnded?.Invoke(this, new RadTreeViewDragEventArgs(node, target) { DropPosition = after ? DropPosition.AfterNode : DropPosition.BeforeNode });
        }
    }
}
