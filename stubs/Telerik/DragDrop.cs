// Stand-in for Telerik WinControls: the drag and drop service and its preview events, carried by
// WinForms DoDragDrop between the controls that show the dragged elements.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public class PreviewDragStartEventArgs : EventArgs
    {
        public PreviewDragStartEventArgs(ISupportDrag dragInstance) { DragInstance = dragInstance; }
        public ISupportDrag DragInstance { get; }
        public bool CanStart { get; set; } = true;
    }

    public class RadDragEventArgs : CancelEventArgs
    {
        public RadDragEventArgs(ISupportDrag dragInstance) { DragInstance = dragInstance; }
        public ISupportDrag DragInstance { get; }
    }

    public class RadDragOverEventArgs : RadDragEventArgs
    {
        public RadDragOverEventArgs(ISupportDrag dragInstance, object hitTarget) : base(dragInstance) { HitTarget = hitTarget; }
        public object HitTarget { get; }
        public bool CanDrop { get; set; }
    }

    public class RadDropEventArgs : RadDragEventArgs
    {
        public RadDropEventArgs(ISupportDrag dragInstance, object hitTarget, Point dropLocation) : base(dragInstance) { HitTarget = hitTarget; DropLocation = dropLocation; }
        public object HitTarget { get; }
        /// <summary>The drop point relative to the hit target.</summary>
        public Point DropLocation { get; }
        public bool Handled { get; set; }
    }

    public class PreviewDragHintEventArgs : RadDragEventArgs
    {
        public PreviewDragHintEventArgs(ISupportDrag dragInstance) : base(dragInstance) { }
        public Image DragHint { get; set; }
    }

    public enum RadServiceState { Initial, Working, Stopped }

    /// <summary>
    /// Drags an element: Start marks it, the first mouse move with the button held starts the
    /// WinForms drag, and the control under the mouse reports hit targets through the preview events.
    /// </summary>
    public class RadDragDropService
    {
        private ISupportDrag pending;
        private ISupportDrag dragged;   // the instance of the running drag: Mono's DoDragDrop may return before the drop

        public RadServiceState State { get; private set; }
        public bool AllowAutoScrollColumnsWhileDragging { get; set; }
        public bool AllowAutoScrollRowsWhileDragging { get; set; }
        public ISupportDrag DragInstance { get; private set; }

        public event EventHandler<PreviewDragStartEventArgs> PreviewDragStart;
        public event EventHandler<RadDragOverEventArgs> PreviewDragOver;
        public event EventHandler<RadDropEventArgs> PreviewDragDrop;
        public event EventHandler<PreviewDragHintEventArgs> PreviewDragHint;
        public event EventHandler<RadDropEventArgs> PreviewDragDropCompleted;
        public event EventHandler Started;
        public event EventHandler Stopped;

        public void Start(object dragInstance) => pending = dragInstance as ISupportDrag;

        /// <summary>
        /// The commit argument is ignored and stopping never drops, whereas Telerik's Stop(true)
        /// completes the drop on the current target.
        /// </summary>
        public void Stop(bool commit) { pending = null; DragInstance = null; if (State == RadServiceState.Working) { State = RadServiceState.Stopped; Stopped?.Invoke(this, EventArgs.Empty); } }

        /// <summary>Called by the source control on a mouse move with the button held: runs the drag.</summary>
        internal bool TryDrag(Control source)
        {
            if (pending == null) return false;
            ISupportDrag instance = pending;
            pending = null;
            PreviewDragStartEventArgs s = new PreviewDragStartEventArgs(instance);
            PreviewDragStart?.Invoke(this, s);
            if (!s.CanStart) return false;
            DragInstance = dragged = instance;
            State = RadServiceState.Working;
            Started?.Invoke(this, EventArgs.Empty);
            // A DragHint image that a handler sets is not used: this stub shows no hint while
            // dragging, unlike Telerik.
            PreviewDragHint?.Invoke(this, new PreviewDragHintEventArgs(instance));
            try { source.DoDragDrop(new DataObject(typeof(RadDragDropService).FullName, this), DragDropEffects.Move | DragDropEffects.Copy); }
            finally { Stop(false); }
            return true;
        }

        internal static RadDragDropService From(DragEventArgs e) => e.Data?.GetData(typeof(RadDragDropService).FullName) as RadDragDropService;

        internal void RaiseDragOver(RadDragOverEventArgs e) => PreviewDragOver?.Invoke(this, e);

        internal bool DragOver(object hitTarget)
        {
            RadDragOverEventArgs e = new RadDragOverEventArgs(DragInstance ?? dragged, hitTarget) { CanDrop = hitTarget != null };
            PreviewDragOver?.Invoke(this, e);
            return e.CanDrop && !e.Cancel;
        }

        internal bool Drop(object hitTarget, Point location)
        {
            RadDropEventArgs e = new RadDropEventArgs(DragInstance ?? dragged, hitTarget, location);
            dragged = null;
            PreviewDragDrop?.Invoke(this, e);
            PreviewDragDropCompleted?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public ToolTipTextNeededEventArgs(object item, string text) { Item = item; ToolTipText = text; }
        public object Item { get; }
        public string ToolTipText { get; set; }
        public ToolTip ToolTip { get; internal set; }
    }
    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);
}
