/*
 * Base form for configuration forms. It keeps group boxes that hold collapsible panels sized and
 * stacked, sizes a split container inside pnlBase, and drives a separate vertical scroll bar for
 * that container. Derived forms supply their controls by overriding the virtual properties. They
 * register each collapsible group box with AddGroupBoxExpander, so the expand, collapse and
 * grid-resize handlers can map a sender back to its group box through groupBoxExpanderList and
 * shift the controls below it. The form also moves the caret across the dots of IP address text
 * and forwards statistics updates from other threads to the UI thread. It manages a grid of child
 * objects: a context menu, drag-and-drop reordering that is mirrored in the driver, and
 * resynchronisation when the driver reports list changes. BaseCfgForm_Load wires all of this up
 * after the derived form has created its controls.
 */
using ICSClassLibrary;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using ICSOPCUAClassLibrary;

namespace LanbeVio
{
    /// <summary>
    /// Almost every virtual member returns null, an empty string or a no-op by default. Each
    /// feature in this class therefore only works once a derived form overrides the properties that
    /// feature reads. The form also implements IFormUpdate, whose UpdateFormWithData is the entry
    /// point the main form calls with new driver data.
    /// </summary>
    public class CBaseCfgForm : Telerik.WinControls.UI.RadForm, IFormUpdate
    {
        // Variablen
        protected CICSFormMain      parent          = null;
        /// <summary>
        /// Set to true only while DriverObject_ChildListChanged builds grid rows in code, and reset
        /// right after each row is added. Code that runs during row creation can read it to tell
        /// programmatic rows from user edits.
        /// </summary>
        protected bool              initialization  = false;
        protected string            icsDrvErrorMsg  = string.Empty;
        protected Stack<object>     ourStack        = new Stack<object>();
        /// <summary>
        /// Every expander registered through AddGroupBoxExpander, in registration order. The
        /// expand, collapse and size-changed handlers search this list to find which group box a
        /// sender belongs to; an unregistered panel is ignored.
        /// </summary>
        private   List<CGroupBoxExpander> groupBoxExpanderList = new List<CGroupBoxExpander>();

        // ChildObject ContextMenu
        protected RadContextMenu childObjectRowContextMenu;
        /// <summary>
        /// Used as the Name of each context menu item created in BaseCfgForm_Load, so the items can
        /// be found by name later.
        /// </summary>
        protected const string CHILD_ROW_CONTEXT_ITEM_EDIT          = "OBJECT_EDIT";
        protected const string CHILD_ROW_CONTEXT_ITEM_APPEND        = "OBJECT_APPEND";
        protected const string CHILD_ROW_CONTEXT_ITEM_DUPLICATE     = "OBJECT_DUPLICATE";
        protected const string CHILD_ROW_CONTEXT_ITEM_INSERT_ABOVE  = "OBJECT_INSERT_ABOVE";
        protected const string CHILD_ROW_CONTEXT_ITEM_INSERT_BELOW  = "OBJECT_INSERT_BELOW";
        protected const string CHILD_ROW_CONTEXT_ITEM_DELETE        = "OBJECT_DELETE";

        // Events
        public delegate void ObjectNameChangedEventHandler(object sender, CObjectNameChangedEventArgs e);
        public delegate void ObjectEnableStateChangedEventHandler(object sender, CObjectEnableStateChangedEventArgs e);
        public delegate void ReloadDockWindowEventHandler(object sender, CReloadDockWindowEventArgs e);
        public delegate void ChildListOrderChangedEventHandler(object sender, CChildListOrderChangedEventArgs e);
        public delegate void StatisticPanelDisplayStateChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Matches ProcessStatisticsObjectCallback, so BeginInvoke can re-enter that method on the
        /// UI thread with the same two arguments.
        /// </summary>
        public delegate void ProcessStatisticsDataHelper(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType);
        /// <summary>
        /// Each event is raised through its protected On... method. That method catches and logs
        /// any exception thrown by a subscriber, so the exception never reaches the code that
        /// raised the event.
        /// </summary>
        public event         ObjectNameChangedEventHandler ObjectNameChanged;
        public event         ObjectEnableStateChangedEventHandler ObjectEnableStateChanged;
        public event         ReloadDockWindowEventHandler ReloadDockWindow;
        public event         ChildListOrderChangedEventHandler ChildListOrderChanged;
        public event         StatisticPanelDisplayStateChangedEventHandler StatisticPanelDisplayStateChanged;

        // Properties
        public List<RadGroupBox> AdditionalGroupBoxes { get; set; } = new List<RadGroupBox>();

        /// <summary>
        /// Child-object grid hooks. The context menu and drag-and-drop are only set up in
        /// BaseCfgForm_Load when ChildObjectListGridView is overridden to return a grid.
        /// DriverObject_ChildListChanged reads all three members without null checks.
        /// </summary>
        public virtual List<CICSDrvObjectBase> ChildObjectList              => null;
        public virtual RadGridView             ChildObjectListGridView      => null;
        /// <summary>
        /// Column that holds the child's name, used to find an existing row by name when a new
        /// child is inserted. With the default of -1, that lookup would index an invalid cell.
        /// </summary>
        public virtual int                     ChildObjectGridViewNameColumnIndex => -1;

        /// <summary>
        /// Texts for the six context menu items. They are read once when the menu is built in
        /// BaseCfgForm_Load, so changing them afterwards does not update the menu.
        /// </summary>
        public virtual string ChildObjectContextMenuItemText_Edit       => string.Empty;
        public virtual string ChildObjectContextMenuItemText_Append     => string.Empty;
        public virtual string ChildObjectContextMenuItemText_InsertAbove=> string.Empty;
        public virtual string ChildObjectContextMenuItemText_InsertBelow=> string.Empty;
        public virtual string ChildObjectContextMenuItemText_Duplicate  => string.Empty;
        public virtual string ChildObjectContextMenuItemText_Delete     => string.Empty;

        /// <summary>
        /// UpdateWidth right-aligns SymbolDockWindowButton inside SymbolGroupBox whenever the group
        /// box is non-null. A derived form that returns a group box must therefore also return the
        /// button.
        /// </summary>
        public virtual RadGroupBox SymbolGroupBox           => null;
        public virtual RadButton   SymbolDockWindowButton   => null;

        /// <summary>
        /// Placeholder header texts, returned unless a derived form overrides them.
        /// </summary>
        public virtual string SymbolTableSymbolColumnHeaderText => "Undefined!";
        public virtual string SymbolTableAddressColumnHeaderText => "Undefined!";

        public RadTreeNode ObjectTreeViewNode { get; set; } = null;

        /// <summary>
        /// UpdateUpperSplitPanelHeight reads these three without null checks whenever it runs
        /// outside design mode. Because Load calls it, every derived form that is shown at runtime
        /// must override them.
        /// </summary>
        public virtual RadSplitContainer SplitContainer     => null;
        public virtual SplitPanel        SplitPanelUpper    => null;
        public virtual SplitPanel        SplitPanelLower    => null;

        /// <summary>
        /// The panel, group box and timer that show statistics. Expanding or collapsing a panel
        /// registered with Statistics set starts or stops StatisticsTimer. Only the closing handler
        /// checks the timer for null.
        /// </summary>
        public virtual RadCollapsiblePanel  StatisticsCollapsiblePanel  => null;
        public virtual RadGroupBox          StatisticsGroupBox          => null;
        public virtual System.Windows.Forms.Timer StatisticsTimer       => null;

        /// <summary>
        /// Reads the overridden StatisticsCollapsiblePanel directly, so it needs that property to
        /// return a panel.
        /// </summary>
        public bool StatisticsPanelIsExpanded => StatisticsCollapsiblePanel.IsExpanded;
        
        /// <summary>
        /// Group box height applied by AddGroupBoxExpander to expanders created with
        /// setInitialHeight, before the first expand or collapse resizes the box.
        /// </summary>
        const int GROUP_BOX_HEIGHT_COLLASED = 53;

        /// <summary>
        /// Leaves parent null, so UpdateNameInTabStrip cannot be used on a form built this way.
        /// </summary>
        public CBaseCfgForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Stores the main form before the designer controls are created. UpdateNameInTabStrip
        /// later forwards name changes to this main form.
        /// </summary>
        public CBaseCfgForm(CICSFormMain parent)
        {
            this.parent = parent;
            this.InitializeComponent();
        }

        /// <summary>
        /// Diese Funktion wird vom Mainform aufgerufen, um den UI Elementen die neuen Werte zu übergeben
        /// </summary>
        /// <param name="icsDrvObject"></param>
        public void UpdateFormWithData(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption? option)
        {
            // Statistics
            ProcessStatisticsObjectCallback(icsDrvObject, requestType);
        }

        /// <summary>
        /// Both Initialize overloads and the getters below are no-ops for derived forms to
        /// override. GetObjectName feeds the parent name of ChildListOrderChanged after a
        /// drag-and-drop.
        /// </summary>
        public virtual void Initialize(uint id, RadTreeNode node) {}
        public virtual void Initialize(uint id, RadTreeNode node, RadControl panel) {}
        /// <summary>
        /// Returns null unless a derived form overrides it.
        /// </summary>
        public virtual CICSDrvObjectBase GetObject() { return null; }

        public virtual string GetObjectName() { return string.Empty; }
        public virtual uint GetObjectID() { return 0; }

        /// <summary>
        /// May be called from any thread. On a worker thread it posts itself to the UI thread and
        /// returns at once; on the UI thread it runs ProcessStatisticsObject directly.
        /// </summary>
        public void ProcessStatisticsObjectCallback(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            // A disposed form drops the update. The posted re-entry checks this again, so an
            // update queued just before the form closed is also dropped.
            if(!IsDisposed)
            {
                // InvokeRequired is true only when the caller is not on the thread that created
                // the form's handle.
                if(InvokeRequired)
                {
                    // BeginInvoke is asynchronous: the caller does not wait for the form to
                    // process the data. The two arguments are passed in delegate parameter order.
                    this.BeginInvoke(new ProcessStatisticsDataHelper(ProcessStatisticsObjectCallback), new object[] { icsDrvObject, requestType });
                }
                else
                {
                    // Only ever reached on the UI thread, so overrides may touch controls
                    // directly.
                    ProcessStatisticsObject(icsDrvObject, requestType);
                }
            }
        }

        /// <summary>
        /// Override to copy driver statistics into the form's controls. The base does nothing.
        /// </summary>
        public virtual void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType) { }

        // Public Funktionen
        public virtual void GetAllGroupBoxesOfForm(ref List<RadGroupBox> groupBoxes) { }

        /// <summary>
        /// Registers a group box and its collapsible panel. The panel is first forced collapsed,
        /// and only then are the handlers attached and the expander added to the list, so this
        /// initial collapse does not run CollapsiblePanel_Collapsed. Registering the same expander
        /// twice attaches its handlers twice.
        /// </summary>
        public void AddGroupBoxExpander(CGroupBoxExpander groupBoxExpander)
        {
            // Expander Border entfernen
            groupBoxExpander.CollapsiblePanel.ControlsContainer.PanelElement.Border.Visibility = ElementVisibility.Collapsed;

            // Every registered panel starts collapsed, whatever the designer set.
            if (groupBoxExpander.CollapsiblePanel.IsExpanded)
            {
                groupBoxExpander.CollapsiblePanel.IsExpanded = false;
            }

            // Without SetInitialHeight the group box keeps its designer height until the first
            // expand or collapse recalculates it.
            if (groupBoxExpander.SetInitialHeight)
            {
                int height = GROUP_BOX_HEIGHT_COLLASED;
                if(groupBoxExpander.GroupBox.Height != height) 
                {
                    groupBoxExpander.GroupBox.Height = height; // erst mal zusammengeklappten Zustand herstellen
                }
            }

            // These handlers receive the panel element, not the panel, and look the expander up in
            // groupBoxExpanderList.
            groupBoxExpander.CollapsiblePanel.Expanded += new EventHandler(CollapsiblePanel_Expanded);
            groupBoxExpander.CollapsiblePanel.Collapsed += new EventHandler(CollapsiblePanel_Collapsed);

            // Only expanders with an inner control follow that control's size changes through
            // GridView_SizeChanged.
            if (groupBoxExpander.GridView != null)
            {
                groupBoxExpander.GridView.SizeChanged += new EventHandler(GridView_SizeChanged);        
            }

            // Liste des Panels erweitern
            groupBoxExpanderList.Add(groupBoxExpander);
        }

        /// <summary>
        /// Both texts are empty unless a derived form supplies a caption and message.
        /// </summary>
        public virtual void GetWaitMessageBoxCaptionAndMessageText(out string captionText, out string messageText)
        {
            captionText = string.Empty;
            messageText = string.Empty;
        }

        // Form
        protected void UpdateUpperSplitPanelHeight(bool keepSplitterPosition = false)
        {
            // Recomputes the split container height from its contents, then shows or hides the
            // vertical scroll bar and sets its range. Skipped in design mode because the
            // overridden split panels are read without null checks.
            if(!DesignMode)
            {
                // Upper
                int height = 0;
                Control lastControl = null;

                // With keepSplitterPosition true, the upper panel keeps its current absolute
                // height. The splitter and resize handlers pass true so a user-dragged splitter
                // stays where it is.
                if (!keepSplitterPosition)
                {
                    // Picks the visible control with the largest Top, not the largest bottom edge.
                    // The strict comparison starting from 0 means a control at Top 0 is never
                    // chosen.
                    foreach (Control control in SplitPanelUpper.Controls)
                    {
                        // Example: visible controls at Top 10 (height 50) and Top 70 (height 100)
                        // end with height 70 and the second control as lastControl.
                        if(control.Visible && height < control.Top)
                        {
                            height = control.Top;
                            lastControl = control;
                        }
                    }

                    if (lastControl != null)
                    {
                        // The chosen control's height plus a 15 px margin is added. With the
                        // example above, 70 + 100 + 15 = 185 becomes the upper panel's absolute
                        // height.
                        int heightNew = height + lastControl.Height + 15;
                        SplitPanelUpper.SizeInfo.AbsoluteSize = new Size(SplitPanelUpper.Width, heightNew);
                    }
                }

                // Lower 
                height = 0;
                lastControl = null;
                // Same search for the lower panel. Its result is added to the upper panel's height
                // to get the whole container height.
                foreach (Control control in SplitPanelLower.Controls)
                {
                    if(control.Visible && height < control.Top)
                    {
                        height = control.Top;
                        lastControl = control;
                    }
                }

                if(lastControl != null)
                {
                    // Example: upper height 185 and a lower control at Top 20 with height 200 give
                    // 185 + 20 + 200 + 15 = 420.
                    int heightNew =  SplitPanelUpper.SizeInfo.AbsoluteSize.Height + height + lastControl.Height + 15;

                    // The container never becomes shorter than the visible base panel, so it
                    // always fills the view. A 300 px result with a 365 px panel becomes 365.
                    if(heightNew < pnlBase.Height) 
                    {
                        heightNew = pnlBase.Height;
                    }

                    this.SplitContainer.Height = heightNew;
                }

                // Only a container taller than pnlBase needs scrolling. In that case it is
                // narrowed by the scroll bar's width (23 px in the designer) so the bar does not
                // cover it.
                if (SplitContainer.Height > pnlBase.Height)
                {
                    // With the 420 px example and a 365 px base panel, the container is 990 - 23 =
                    // 967 px wide and the bar is shown.
                    SplitContainer.Width = pnlBase.Width - vScrollBar.Width;
                    vScrollBar.Visible = true;
                }
                else
                {
                    SplitContainer.Width = pnlBase.Width;
                    vScrollBar.Visible = false;
                }

                // VScrollbar configure
                bool performStep = false;
                // The scroll range is the overflow plus the height of the bar's first arrow
                // button. For 420 - 365 = 55 overflow and, say, an 18 px button, the maximum is
                // 73.
                int maxValue = SplitContainer.Height - pnlBase.Size.Height + vScrollBar.ScrollBarElement.FirstButton.Size.Height;
                // When the current value lies past the new, smaller maximum, a small step is
                // performed after the maximum is applied.
                if(vScrollBar.Value > maxValue)
                {
                    performStep = true;
                }
                vScrollBar.Maximum = maxValue;
                if (performStep)
                {
                    vScrollBar.PerformSmallIncrement(1);
                }
            }
        }

        /// <summary>
        /// Stretches the derived form's group boxes to the form width, then fits each registered
        /// collapsible panel, its inner control and the symbol button to the new box widths. Group
        /// boxes must be resized first because the later widths are derived from them.
        /// </summary>
        protected void UpdateWidth(bool keepSplitterPosition = false)
        {
            if(!DesignMode)
            {
                // Add groupboxes
                List<RadGroupBox> groupBoxes = new List<RadGroupBox>();
                // The base implementation adds nothing, so only derived forms that fill the list
                // get their group boxes resized here.
                GetAllGroupBoxesOfForm(ref groupBoxes);

                if (groupBoxes != null)
                {
                    foreach (RadGroupBox groupBox in groupBoxes)
                    {
                        // Example: a 1000 px wide form gives 937 px group boxes.
                        groupBox.Width = this.Width - 63;
                    }
                }

                // The collapsible panel keeps 25 px less than its group box; a 937 px box holds a
                // 912 px panel.
                foreach (CGroupBoxExpander groupBoxExpander in groupBoxExpanderList)
                {
                    // Get PanelWidth (edge = 12, scrollbar = 25)
                    groupBoxExpander.CollapsiblePanel.Width = groupBoxExpander.GroupBox.Width - 25;
                    
                    if(groupBoxExpander.GridView != null)
                    {
                        // MaximumSize is widened before Width is set, so the new width is not
                        // clipped by an older, smaller maximum. The maximum height is kept.
                        groupBoxExpander.GridView.MaximumSize = new Size(groupBoxExpander.CollapsiblePanel.Width, groupBoxExpander.GridView.MaximumSize.Height);
                        groupBoxExpander.GridView.Width = groupBoxExpander.CollapsiblePanel.Width;
                    }
                }

                if(SymbolGroupBox != null) 
                {
                    // Keeps the dock button 12 px from the right edge of the symbol group box. For
                    // example, a 300 px box and a 24 px button put the button at 264.
                    SymbolDockWindowButton.Left = SymbolGroupBox.Width - SymbolDockWindowButton.Width - 12;
                }
            }
        }

        // IP Eingabe
        public static void IP_Address_EditBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Static KeyDown handler for a RadTextBox holding dotted IP text. Left and Right
            // arrows jump over a dot or space next to the caret instead of stopping on it. Any
            // exception, including a sender that is not a RadTextBox, is logged and leaves the key
            // to its default handling.
            try
            {
                // Parameter ableiten
                RadTextBox textBox = (RadTextBox)sender;

                // Sonderzeichen und Zahlen im Punkttext erkennen
                if (textBox.Text != null)
                {
                    const int octetLength = 4;
                    // Parts are taken from splitting on '.'. Each digitStart entry is the absolute
                    // text position of a part's first digit and each digitEnde entry that of its
                    // last digit. Entries for parts that are missing stay 0.
                    string[] ipOctets = textBox.Text.Split(new   Char[] { '.' });
                    int[] digitStart = new int[octetLength] { 0, 0, 0, 0 };
                    int[] digitEnde = new int[octetLength] { 0, 0, 0, 0 };
                    // Only ASCII digits count as digits. A part without any digit falls back to
                    // offset 0, its own start.
                    Char[] chars = new Char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

                    int index;

                    // 1. Oktet
                    index = ipOctets[0].IndexOfAny(chars);
                    digitStart[0] = index != -1 ? index : 0;

                    index = ipOctets[0].LastIndexOfAny(chars);
                    digitEnde[0] = index != -1 ? index : 0;

                    if (ipOctets.GetLength(0) >= 2)
                    {
                        // 2. Oktet
                        index = ipOctets[1].IndexOfAny(chars);
                        digitStart[1] = (ipOctets[0].Length + 1) + (index != -1 ? index : 0);

                        index = ipOctets[1].LastIndexOfAny(chars);
                        digitEnde[1] = (ipOctets[0].Length + 1) + (index != -1 ? index : 0);

                        if (ipOctets.GetLength(0) >= 3)
                        {
                            // 3. Oktet
                            index = ipOctets[2].IndexOfAny(chars);
                            digitStart[2] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + (index != -1 ? index : 0);

                            index = ipOctets[2].LastIndexOfAny(chars);
                            digitEnde[2] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + (index != -1 ? index : 0);

                            if (ipOctets.GetLength(0) >= 4)
                            {
                                // 4. Oktet
                                index = ipOctets[3].IndexOfAny(chars);
                                digitStart[3] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + ipOctets[2].Length + 1 + (index != -1 ? index : 0);

                                index = ipOctets[3].LastIndexOfAny(chars);
                                digitEnde[3] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + ipOctets[2].Length + 1 + (index != -1 ? index : 0);
                            }
                        }
                    }

                    // 1. ausfiltern
                    e.Handled = false;

                    // Pfeil Rechts gedrückt
                    if (e.KeyCode == Keys.Right)
                    {
                        // SelectionStart is the caret position. The character at cursorPosition +
                        // 1 is the one after the character the caret is about to pass.
                        int cursorPosition = textBox.SelectionStart;

                        // Needs at least two characters to the right of the caret, so the index
                        // read below stays inside the text.
                        if (cursorPosition + 1 < textBox.Text.Length)
                        {
                            int digitIndex = 0;
                            foreach (int digit in digitStart)
                            {
                                if (digit > cursorPosition)
                                {
                                    break;
                                }
                                digitIndex++;
                            }

                            // A space is treated like a dot, so padded text behaves the same.
                            if (textBox.Text.ToCharArray()[cursorPosition + 1] == '.' || textBox.Text.ToCharArray()[cursorPosition + 1] == ' ')
                            {
                                // Index 0 means no part starts at or before the caret; index 4
                                // means every entry was counted, including unfilled zero entries
                                // of missing parts. In both cases the key keeps its default
                                // behaviour.
                                if (digitIndex > 0 && digitIndex <= 3)
                                {
                                    // Continuing the example, the caret moves from 2 straight to
                                    // 4, the first digit of "168", skipping the dot at 3. Handled
                                    // stops the default one-character move.
                                    textBox.SelectionStart = digitStart[digitIndex];
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                    // Pfeil Links gedrückt
                    else if (e.KeyCode == Keys.Left)
                    {
                        // Mirror of the Right case, counting parts that start strictly before the
                        // caret.
                        int cursorPosition = textBox.SelectionStart;

                        // At position 0 the key is swallowed so nothing happens.
                        if (cursorPosition > 0)
                        {
                            int digitIndex = 0;
                            foreach (int digit in digitStart)
                            {
                                if (digit >= cursorPosition)
                                {
                                    break;
                                }
                                digitIndex++;
                            }

                            // Looks at the character just left of the caret, which the default
                            // move would step onto.
                            if (textBox.Text.ToCharArray()[cursorPosition - 1] == '.' || textBox.Text.ToCharArray()[cursorPosition - 1] == ' ')
                            {
                                if (digitIndex > 0 && digitIndex <= 3)
                                {
                                    // The caret goes to digitEnde of the previous part. That is
                                    // the index of its last digit, so it lands in front of that
                                    // digit: from 4 it moves to 2, before the final '2' of "192".
                                    digitIndex--;
                                    textBox.SelectionStart = digitEnde[digitIndex];
                                    e.Handled = true;
                                }
                            }
                        }
                        else
                        {
                            // With the caret already at the start, the key is swallowed.
                            e.Handled = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        // IP Eingabe
        protected void MaskTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Parameter ableiten
            RadMaskedEditBoxEditorElement maskTextBoxEditorElement = (RadMaskedEditBoxEditorElement)sender;
            // Same arrow-key jumping as IP_Address_EditBox_KeyDown, applied to the text box item
            // inside a masked edit box editor element. This handler has no try block, so a sender
            // of another type throws to the caller.
            RadTextBoxItem textBoxItem = maskTextBoxEditorElement.TextBoxItem;

            // Sonderzeichen und Zahlen im Punkttext erkennen
            string[] ipOctets = textBoxItem.Text.Split(new   Char[] { '.' });
            // Requires text that splits into at least four parts on '.'. All four parts are
            // indexed without a count check, and fewer parts throw IndexOutOfRangeException.
            // Offsets are computed exactly as in the static handler.
            int[] digitStart = new int[4] { 0, 0, 0, 0 };
            int[] digitEnde = new int[4] { 0, 0, 0, 0 };
            Char[] chars = new Char[10] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

            int index;

            // 1. Oktet
            index = ipOctets[0].IndexOfAny(chars);
            digitStart[0] = index != -1 ? index : 0;

            index = ipOctets[0].LastIndexOfAny(chars);
            digitEnde[0] = index != -1 ? index : 0;

            // 2. Oktet
            index = ipOctets[1].IndexOfAny(chars);
            digitStart[1] = (ipOctets[0].Length + 1) + (index != -1 ? index : 0);

            index = ipOctets[1].LastIndexOfAny(chars);
            digitEnde[1] = (ipOctets[0].Length + 1) + (index != -1 ? index : 0);

            // 3. Oktet
            index = ipOctets[2].IndexOfAny(chars);
            digitStart[2] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + (index != -1 ? index : 0);

            index = ipOctets[2].LastIndexOfAny(chars);
            digitEnde[2] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + (index != -1 ? index : 0);

            // 4. Oktet
            index = ipOctets[3].IndexOfAny(chars);
            digitStart[3] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + ipOctets[2].Length + 1 + (index != -1 ? index : 0);

            index = ipOctets[3].LastIndexOfAny(chars);
            digitEnde[3] = (ipOctets[0].Length + 1) + ipOctets[1].Length + 1 + ipOctets[2].Length + 1 + (index != -1 ? index : 0);
            
            // The cast requires the editor's provider to be an IPMaskTextBoxProvider; any other
            // provider throws InvalidCastException here.
            IPMaskTextBoxProvider provider = (IPMaskTextBoxProvider)maskTextBoxEditorElement.Provider;

            // 1. ausfiltern
            e.Handled = false;

            // Pfeil Rechts gedrückt
            if (e.KeyCode == Keys.Right)
            {
                // From here on the Right and Left handling matches the static handler, applied to
                // textBoxItem.
                int cursorPosition = textBoxItem.SelectionStart;

                if (cursorPosition + 1 < textBoxItem.Text.Length)
                {
                    int digitIndex = 0;
                    foreach (int digit in digitStart)
                    {
                        if (digit > cursorPosition)
                        {
                            break;
                        }
                        digitIndex++;
                    }

                    if (textBoxItem.Text.ToCharArray()[cursorPosition + 1] == '.' || textBoxItem.Text.ToCharArray()[cursorPosition + 1] == ' ')
                    {
                        // Jumps only when a following part exists within the first four.
                        if (digitIndex > 0 && digitIndex <= 3)
                        {
                            textBoxItem.SelectionStart = digitStart[digitIndex];
                            e.Handled = true;
                        }
                    }
                }
            }
            // Pfeil Links gedrückt
            else if (e.KeyCode == Keys.Left)
            {
                int cursorPosition = textBoxItem.SelectionStart;

                if (cursorPosition > 0)
                {
                    int digitIndex = 0;
                    foreach (int digit in digitStart)
                    {
                        if (digit >= cursorPosition)
                        {
                            break;
                        }
                        digitIndex++;
                    }

                    if (textBoxItem.Text.ToCharArray()[cursorPosition - 1] == '.' || textBoxItem.Text.ToCharArray()[cursorPosition - 1] == ' ')
                    {
                        // As in the static handler, the caret lands in front of the last digit of
                        // the previous part.
                        if (digitIndex > 0 && digitIndex <= 3)
                        {
                            digitIndex--;
                            textBoxItem.SelectionStart = digitEnde[digitIndex];
                            e.Handled = true;
                        }
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Forwards to the main form, so it needs the form to have been built with the constructor
        /// that takes the parent.
        /// </summary>
        protected void UpdateNameInTabStrip(string nameOld, string nameNew)
        {
            this.parent.UpdateDockWindowNameAndTabStrip(nameOld, nameNew);
        }

        // Notify callback changes
        protected void OnObjectPropertyValueChanged<TValue>(CICSDrvObjectBase driverObject, Expression<Func<TValue>> propertyExpressionTree)
        {
            // Forwards the property expression tree, unevaluated, to the driver object. A null
            // driver object is ignored, and any exception from the driver is logged instead of
            // thrown.
            try
            {
                if (driverObject != null)
                {
                    driverObject.OnPropertyValueChanged<TValue>(propertyExpressionTree);
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Each On... method below raises one event. It checks for subscribers first and logs any
        /// subscriber exception. When a subscriber throws, the subscribers after it in the
        /// invocation list are not called.
        /// </summary>
        protected void OnObjectNameChanged(string objectNameOld, string objectNameNew)
        {
            try
            {
                if(this.ObjectNameChanged != null)
                {
                    this.ObjectNameChanged(this, new CObjectNameChangedEventArgs(objectNameOld, objectNameNew));
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        protected void OnObjectEnableStateChanged(string objectName, short objectEnableState)
        {
            try
            {
                if (this.ObjectEnableStateChanged != null)
                {
                    this.ObjectEnableStateChanged(this, new CObjectEnableStateChangedEventArgs(objectName, objectEnableState));
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// The event arguments carry the channel ID together with this form.
        /// </summary>
        protected void OnReloadDockWindow(uint channelID)
        {
            try
            {
                if(this.ReloadDockWindow != null)
                {
                    this.ReloadDockWindow(this, new CReloadDockWindowEventArgs(channelID, this));
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Raised after a drag-and-drop reorder, with this form's object name and the children's
        /// names in their new grid order.
        /// </summary>
        protected void OnChildListOrderChanged(string parentName, List<string> childNames)
        {
            try
            {
                if (this.ChildListOrderChanged != null)
                {
                    this.ChildListOrderChanged(this, new CChildListOrderChangedEventArgs(parentName, childNames));
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Raised whenever a statistics panel is expanded or collapsed.
        /// </summary>
        protected void OnStatisticPanelDisplayStateChanged()
        {
            try
            {
                if(StatisticPanelDisplayStateChanged != null)
                {
                    StatisticPanelDisplayStateChanged(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        // Childs
        protected virtual bool MoveObjectInICSDRV(int  moveHandle, bool insertBefore, int targetHandle)
        {
            // The base accepts every move without touching the driver. Dropping rows therefore
            // only reorders the grid and raises ChildListOrderChanged until a derived form
            // overrides this.
            return true;
        }

        /// <summary>
        /// Applies a driver list change to the child grid: remove one row, insert one row, or
        /// rebuild all rows. It always returns true, and other operations are ignored.
        /// </summary>
        protected bool DriverObject_ChildListChanged(object sender, CObjectListChangedEventArgs e)
        {
            switch (e.ListOperation)
            {
                // Finds the row whose tagged object has the reported driver ID. Only the first
                // match is removed, and no match leaves the grid as it is.
                case CObjectListChangedEventArgs.EListChangedAction.ItemDeleted:
                    GridViewRowInfo rowToDelete = null;
                    foreach (GridViewRowInfo row in this.ChildObjectListGridView.Rows)
                    {
                        if((row.Tag as CICSDrvObjectBase).DrvObjectID == e.ObjectID)
                        {
                            rowToDelete = row;
                            break;
                        }
                    }
                    if(rowToDelete != null)
                    {
                        this.ChildObjectListGridView.Rows.Remove(rowToDelete);
                    }
                    break;

                case CObjectListChangedEventArgs.EListChangedAction.ItemAdded:
                    // The new object is looked up by ID; if the main form does not know it,
                    // nothing is inserted.
                    CICSDrvObjectBase objectInserted = CICSFormMain.GetObjectByIDStatic(e.ObjectID);
                    if(objectInserted != null)
                    {
                        // Child Objects auslesen
                        objectInserted.GetPropertyValues("Configuration");

                        // Position im Grid suchen
                        CICSDrvObjectBase previousObject = null;
                        CICSDrvObjectBase nextObject     = null;

                        // An ID of 0 means no neighbour on that side.
                        if (e.PreviousObjectID != 0)
                        {
                            previousObject = CICSFormMain.GetObjectByIDStatic(e.PreviousObjectID);
                        }

                        if (e.NextObjectID != 0)
                        {
                            nextObject = CICSFormMain.GetObjectByIDStatic(e.NextObjectID);
                        }

                        // Position rules: a previous neighbour without a next one appends at the
                        // end. A next neighbour inserts at that neighbour's row index, which
                        // pushes it one row down. No neighbours, or a next neighbour with no
                        // matching row, inserts at index 0.
                        int insertIndex = 0;
                        bool addToGrid = false;
                        if(previousObject != null && nextObject == null || previousObject != null && nextObject == null)
                        {
                            addToGrid = true;
                        }
                        else if (previousObject == null && nextObject != null || previousObject != null && nextObject != null)
                        {
                            // The next neighbour's row is matched by name in the name column.
                            // SingleOrDefault throws if two rows carry that name. Example: next
                            // neighbour "B" in row 3 gives insertIndex 3.
                            GridViewRowInfo nextRow = this.ChildObjectListGridView.Rows.SingleOrDefault(X => (string)X.Cells[ChildObjectGridViewNameColumnIndex].Value == nextObject.Name);
                            if(nextRow != null)
                            {
                                insertIndex = nextRow.Index;
                            }
                        }

                        // Marks the row as created in code while it is built and added.
                        this.initialization = true;

                        GridViewRowInfo newRow = this.ChildObjectListGridView.Rows.NewRow();
                        newRow = InitializeChildObjectRow(objectInserted);

                        // Insert is used for a found position or the top of the grid; Add appends.
                        if(!addToGrid)
                        {
                            this.ChildObjectListGridView.Rows.Insert(insertIndex, newRow);
                        }
                        else
                        {
                            this.ChildObjectListGridView.Rows.Add(newRow);
                        }

                        this.initialization = false;
                    }
                    break;

                case CObjectListChangedEventArgs.EListChangedAction.Reset:
                    // Rebuilds every row from ChildObjectList in list order, so after a reset the
                    // grid order matches the driver's list.
                    this.ChildObjectListGridView.Rows.Clear();
                    foreach (CICSDrvObjectBase device in this.ChildObjectList)
                    {
                        this.initialization = true;

                        GridViewRowInfo newRow = this.ChildObjectListGridView.Rows.NewRow();

                        // Eintrag mit Standardwerten füllen
                        newRow.Height = 25;
                        newRow = InitializeChildObjectRow(device);
                        this.ChildObjectListGridView.Rows.Add(newRow);

                        this.initialization = false;

                        // The row's Tag is what the context menu and drag-and-drop read back as
                        // the driver object.
                        newRow.Tag = device;
                    }
                    break;

                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Derived forms build a filled row for the given object here. The base returns null.
        /// </summary>
        protected virtual GridViewRowInfo InitializeChildObjectRow(CICSDrvObjectBase device)
        {
            return null;
        }

        // ContextMenu
        protected void ChildObjectEdit_Click(object sender, EventArgs e)
        {
            // Every context menu action below works on the first selected row only and passes its
            // tagged object's driver ID to the matching virtual method. Exceptions are logged.
            try
            {
                if (this.ChildObjectListGridView.SelectedRows != null)
                {
                    uint drvObjectID = (this.ChildObjectListGridView.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID;
                    this.EditObject(drvObjectID);
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        protected void ChildObjectDuplicate_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ChildObjectListGridView.SelectedRows != null)
                {
                    uint drvObjectID = (this.ChildObjectListGridView.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID;
                    this.DuplicateObject(drvObjectID);
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        protected void ChildObjectAppend_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ChildObjectListGridView.SelectedRows != null)
                {
                    uint drvObjectID = (this.ChildObjectListGridView.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID;
                    this.AppendObject(drvObjectID);
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        protected void ChildObjectInsertAbove_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ChildObjectListGridView.SelectedRows != null)
                {
                    uint drvObjectID = (this.ChildObjectListGridView.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID;
                    this.InsertObjectAbove(drvObjectID);
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        protected void ChildObjectInsertBelow_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ChildObjectListGridView.SelectedRows != null)
                {
                    uint drvObjectID = (this.ChildObjectListGridView.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID;
                    this.InsertObjectBelow(drvObjectID);
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        protected void ChildObjectDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ChildObjectListGridView.SelectedRows != null)
                {
                    uint drvObjectID = (this.ChildObjectListGridView.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID;
                    // The row is not removed here; it is removed once the driver reports
                    // ItemDeleted through DriverObject_ChildListChanged.
                    if(this.DeleteObject(drvObjectID))
                    {
                        // Deleted on change message from icsdrv
                    }
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Shows the child-object menu only when the right-click hit a data cell. Everywhere else
        /// the menu is replaced by none.
        /// </summary>
        protected void ChildObjectGridView_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            try
            {
                if (e.ContextMenuProvider is GridDataCellElement)
                {
                    e.ContextMenu = childObjectRowContextMenu.DropDown;
                }
                else
                {
                    e.ContextMenu = null as RadDropDownMenu;
                }
            }
            catch (Exception ex)
            {
                // Eintrag in den Errorlogger
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// The action methods are no-ops, and DeleteObject returns false, until a derived form
        /// overrides them.
        /// </summary>
        protected virtual void EditObject(uint objectID)
        {
        }
        
        protected virtual void DuplicateObject(uint objectID)
        {
        }

        protected virtual void AppendObject(uint objectID)
        {
        }

        protected virtual void InsertObjectAbove(uint objectID)
        {
        }

        protected virtual void InsertObjectBelow(uint objectID)
        {
        }

        protected virtual bool DeleteObject(uint objectID)
        {
            return false;
        }

        // Statistics Control Events
        protected void CollapsiblePanel_Expanded(object sender, EventArgs e)
        {
            // Runs when a registered panel expands. It starts statistics if needed, sizes the
            // panel and its group box to the content, moves every sibling below the box down by
            // the height gained, and then recomputes the split container.
            try
            {
                // Wir muessen das Panel referenzieren, da sender das CollapsiblePanelElement ist. Das entsprechende CollapsiblePanel von uns wird gesucht.
                CGroupBoxExpander panel = groupBoxExpanderList.FirstOrDefault(x => x.CollapsiblePanel.CollapsiblePanelElement == sender);

                // Panel gefunden
                if (panel != null)
                {
                    // Statistics are polled only while their panel is open; collapsing stops the
                    // timer again.
                    if (panel.Statistics)
                    {
                        StatisticsTimer.Start();

                        // Notify
                        OnStatisticPanelDisplayStateChanged();
                    }

                    // The panel is sized to the inner control plus 30 px and made 23 px narrower
                    // than its group box.
                    if (panel.GridView != null)
                    {
                        if(!panel.GridView.Visible)
                        {
                            panel.GridView.Show();
                        }

                        // Example: a 200 px grid gives a 230 px panel.
                        int height = panel.GridView.Height + 30;
                        panel.CollapsiblePanel.Height = height;
                        panel.CollapsiblePanel.Width = panel.GroupBox.Width - 23;
                        panel.GridView.MaximumSize = new Size(panel.CollapsiblePanel.Width, panel.GridView.MaximumSize.Height);
                    }

                    // Parameter ermitteln
                    int height_old = panel.GroupBox.Height;

                    // GroupBox auf die neue Höhe setzen
                    if (panel.CollapsiblePanel.PanelContainer.Controls.Count >= 1 && 
                        panel.CollapsiblePanel.PanelContainer.Controls[0].Dock != DockStyle.Fill)
                    {
                        // Höhe über das höchste Control im PanelContainer ermitteln
                        int heightMax = 0;
                        // When the panel's content is not a single filled control, the height
                        // comes from the lowest visible bottom edge in the container. This
                        // overrides the panel height set above.
                        foreach (Control control in panel.CollapsiblePanel.PanelContainer.Controls)
                        {
                            if (control.Visible)
                            {
                                // Example: visible controls ending at 80 and 120 give heightMax
                                // 120, so the container becomes 120, the panel 150 and the group
                                // box 180.
                                int bottom = control.Location.Y + control.Height;

                                if (bottom > heightMax)
                                {
                                    heightMax = bottom;
                                }
                            }
                        }

                        int height = heightMax;
                            
                        // PanelContainer auf die neue Höhe anpassen
                        panel.CollapsiblePanel.PanelContainer.Height = height;

                        height += 30; // Abstand für den Header (24) und einen generischer Abstand von 6

                        // CollapsiblePanel
                        panel.CollapsiblePanel.Height = height;

                        height += 30; // Abstand für die GroupBox

                        // GroupBox
                        panel.GroupBox.Height = height;
                    }
                    else
                    {
                        // Wenn das PanelContainer nicht existiert, dann ist eine gridview ein fill, dann nehen wir die height des collapsiblepanels + Die Header (24)
                        panel.GroupBox.Height = panel.CollapsiblePanel.Top + panel.CollapsiblePanel.Height + 5; // Abstand für die GroupBox
                    }

                    // Alle Elemente darunter um deltaHeight verschieben
                    foreach (Control control in panel.GroupBox.Parent.Controls)
                    {
                        // Only visible controls starting below this group box in the same parent
                        // are moved. Example: old height 53 and new height 180 move each of them
                        // down by 127.
                        if (control.Visible && panel.GroupBox.Top < control.Top)
                        {
                            control.Top += (panel.GroupBox.Height - height_old);
                        }
                    }

                    // Runs after the moves so the recomputed container height includes the new
                    // positions.
                    this.UpdateUpperSplitPanelHeight(false);
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Reverse of the expand handler. The group box shrinks to the collapsed panel plus 12 px,
        /// and the controls below it move up by the height lost.
        /// </summary>
        protected void CollapsiblePanel_Collapsed(object sender, EventArgs e)
        {
            try
            {
                // Wir muessen das Panel referenzieren, da sender das CollapsiblePanelElement ist. Das entsprechende CollapsiblePanel von uns wird gesucht.
                CGroupBoxExpander panel = groupBoxExpanderList.FirstOrDefault(x => x.CollapsiblePanel.CollapsiblePanelElement == sender);

                // Panel gefunden
                if (panel != null)
                {
                    // Stops statistics polling when its panel closes.
                    if (panel.Statistics)
                    {
                        StatisticsTimer.Stop();

                        // Notify
                        OnStatisticPanelDisplayStateChanged();
                    }

                    // The inner control is hidden so it no longer takes space while collapsed.
                    if (panel.GridView != null)
                    {
                        if (panel.GridView.Visible)
                        {
                            panel.GridView.Hide();
                        }
                    }

                    // Parameter ermitteln
                    int height_old = panel.GroupBox.Height;

                    // GroupBox auf die neue Höhe setzen
                    panel.GroupBox.Height = (panel.CollapsiblePanel.Top + panel.CollapsiblePanel.Height) + 12;

                    // Alle Elemente darunter um deltaHeight verschieben
                    foreach (Control control in panel.GroupBox.Parent.Controls)
                    {
                        // Example: panel Top 20 and collapsed height 24 give a 56 px box. Coming
                        // from 180, every visible control below moves by 56 - 180 = -124.
                        if (control.Visible && panel.GroupBox.Top < control.Top)
                        {
                            control.Top += (panel.GroupBox.Height - height_old);
                        }
                    }

                    // Shrinks the split container to match the moved controls.
                    this.UpdateUpperSplitPanelHeight(false);
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Keeps an expanded panel and its group box following the inner control's height;
        /// collapsed panels are left alone. Example: a 200 px grid gives a 230 px panel and a 260
        /// px group box, and the controls below move by the change in box height.
        /// </summary>
        protected void GridView_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Wir muessen die Gridview referenzieren, da sender das GridViewElement ist. Die entsprechende CollapsiblePanel von uns wird gesucht.
                CGroupBoxExpander panel = groupBoxExpanderList.FirstOrDefault(x => x.GridView == sender);

                // Panel gefunden
                if (panel != null)
                {
                    int heightGridView = panel.GridView.Height + 30;

                    if (panel.CollapsiblePanel.IsExpanded)
                    {
                        panel.CollapsiblePanel.Height = heightGridView;

                        // Parameter ermitteln
                        int height_old = panel.GroupBox.Height;

                        // GroupBox auf die neue Höhe setzen
                        panel.GroupBox.Height = (panel.CollapsiblePanel.Height + 30);

                        // Alle Elemente darunter um deltaHeight verschieben
                        foreach (Control control in panel.GroupBox.Parent.Controls)
                        {
                            if (control.Visible && panel.GroupBox.Top < control.Top)
                            {
                                control.Top += (panel.GroupBox.Height - height_old);
                            }
                        }

                        // Recomputes the split container after the moves.
                        this.UpdateUpperSplitPanelHeight(false);
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }
        
        // Form Events
        private void BaseCfgForm_Load(object sender, EventArgs e)
        {
            // ChildObjectListGridView
            if(this.ChildObjectListGridView != null)
            {
                // add to drag and drop manager
                RadDragDropService dragDropService = ChildObjectListGridView.GridViewElement.GetService<RadDragDropService>();
                // Drag-and-drop handling is attached to the grid element's own drag service, so it
                // covers drags inside this child grid.
                dragDropService.PreviewDragStart += new EventHandler<PreviewDragStartEventArgs>(dragDropService_PreviewDragStart);
                dragDropService.PreviewDragDrop += new EventHandler<RadDropEventArgs>(dragDropService_PreviewDragDrop);
                dragDropService.PreviewDragOver += new EventHandler<RadDragOverEventArgs>(dragDropService_PreviewDragOver);
                dragDropService.PreviewDragHint += new EventHandler<PreviewDragHintEventArgs>(dragDropService_PreviewDragHint);

                // RowSelection Grid Behavior register
                BaseGridBehavior behavior = (BaseGridBehavior)this.ChildObjectListGridView.GridBehavior;
                // Data-row input handling is swapped for CRowSelectionGridBehavior. Unregistering
                // first avoids registering two behaviours for the same row type.
                behavior.UnregisterBehavior(typeof(GridViewDataRowInfo));
                behavior.RegisterBehavior(typeof(GridViewDataRowInfo), new CRowSelectionGridBehavior());

                // Kontextmen einfügen
                this.childObjectRowContextMenu = new RadContextMenu();
                RadMenuItem subItem;

                // Macro edit
                subItem = new RadMenuItem(this.ChildObjectContextMenuItemText_Edit);
                // Each item combines a fixed name, the overridable text, a click handler and an
                // icon. The separator sits between the insert items and delete.
                subItem.Name = CHILD_ROW_CONTEXT_ITEM_EDIT;
                subItem.Click += new EventHandler(this.ChildObjectEdit_Click);
                subItem.Image = IconsBaseCfgForm.Append_24x24;
                subItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.childObjectRowContextMenu.Items.Add(subItem);

                // Mikro dupicate
                subItem = new RadMenuItem(this.ChildObjectContextMenuItemText_Duplicate);
                subItem.Name = CHILD_ROW_CONTEXT_ITEM_DUPLICATE;
                subItem.Click += new EventHandler(this.ChildObjectDuplicate_Click);
                subItem.Image = IconsBaseCfgForm.Duplicate_24x24;
                subItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.childObjectRowContextMenu.Items.Add(subItem);

                // Child append
                subItem = new RadMenuItem(this.ChildObjectContextMenuItemText_Append);
                subItem.Name = CHILD_ROW_CONTEXT_ITEM_APPEND;
                subItem.Click += new EventHandler(this.ChildObjectAppend_Click);
                subItem.Image = IconsBaseCfgForm.Edit_24x24;
                subItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.childObjectRowContextMenu.Items.Add(subItem);

                // Child insert above
                subItem = new RadMenuItem(this.ChildObjectContextMenuItemText_InsertAbove);
                subItem.Name = CHILD_ROW_CONTEXT_ITEM_INSERT_ABOVE;
                subItem.Click += new EventHandler(this.ChildObjectInsertAbove_Click);
                subItem.Image = IconsBaseCfgForm.Insert_above_24x24;
                subItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.childObjectRowContextMenu.Items.Add(subItem);

                // Child insert below
                subItem = new RadMenuItem(this.ChildObjectContextMenuItemText_InsertBelow);
                subItem.Name = CHILD_ROW_CONTEXT_ITEM_INSERT_BELOW;
                subItem.Click += new EventHandler(this.ChildObjectInsertBelow_Click);
                subItem.Image = IconsBaseCfgForm.Insert_below_24x24;
                subItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.childObjectRowContextMenu.Items.Add(subItem);

                // Seperator
                this.childObjectRowContextMenu.Items.Add(new RadMenuSeparatorItem());

                // Child delete
                subItem = new RadMenuItem(this.ChildObjectContextMenuItemText_Delete);
                subItem.Name = CHILD_ROW_CONTEXT_ITEM_DELETE;
                subItem.Click += new EventHandler(this.ChildObjectDelete_Click);
                subItem.Image = IconsBaseCfgForm.Delete_24x24;
                subItem.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                this.childObjectRowContextMenu.Items.Add(subItem);
            }

            // Groupbox Größe und Locations anpassen
            if(!this.DesignMode)
            {
                // Updates
                this.UpdateUpperSplitPanelHeight(false);
                // Height is recalculated before widths, so the split container exists at its full
                // height when the group boxes are stretched.
                this.UpdateWidth(false);

                // SplitterControl
                if (this.SplitContainer != null)
                {
                    // Only SplitterMoved is guarded by a null check. The size calculation above
                    // already reads the split panels directly.
                    this.SplitContainer.SplitterMoved += new SplitterEventHandler(this.splitContainer_SplitterMoved);
                }
                // Resizing the view keeps a user-positioned splitter but refits the widths.
                this.pnlBase.SizeChanged += new EventHandler(this.BasePanel_SizeChanged);
                this.vScrollBar.Scroll += new ScrollEventHandler(this.radVScrollBar1_Scroll);
                // Wheel input anywhere on the form scrolls the split container by the bar's large
                // step (30 px in the designer).
                this.MouseWheel += new MouseEventHandler(this.radVScrollBar1_MouseWheel);

                // Splitpanel Scroll
                SplitPanelUpper.Scroll += new ScrollEventHandler(SplitPanel_Scroll);
                // Both split panels repaint on scroll.
                SplitPanelLower.Scroll += new ScrollEventHandler(SplitPanel_Scroll);

                // Default Cursor Icon beim Öffnen einer Configurationsform anzeigen
                this.Cursor = Cursors.Default;
            }
        }

        // Stop updating CallBack Statistics
        private void CBaseCfgForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the timer so no further statistics ticks run once the form closes.
            if(StatisticsTimer != null)
            {
                StatisticsTimer.Stop();
            }
        }

        // dragDropService Events
        #region dragDropService

        private void dragDropService_PreviewDragOver(object sender, RadDragOverEventArgs e)
        {
            // Only rows dragged from a data grid are checked. A drop is allowed onto a data row,
            // the empty table area or a summary row.
            if (e.DragInstance is GridDataRowElement)
            {
                e.CanDrop = ((e.HitTarget is GridDataRowElement || e.HitTarget is GridTableElement) || e.HitTarget is GridSummaryRowElement);
            }
        }

        /// <summary>
        /// Returns early for anything other than a dragged data row; otherwise the service's
        /// default hint is kept.
        /// </summary>
        private void dragDropService_PreviewDragHint(object sender, PreviewDragHintEventArgs e)
        {
            GridDataRowElement gridRowElement = e.DragInstance as GridDataRowElement;
            if (gridRowElement == null)
            {
                return;
            }

            GridViewRowInfo rowInfo = e.DragInstance.GetDataContext() as GridViewRowInfo;
        }

        /// <summary>
        /// Reorders rows within one grid. Every selected row is first moved in the driver relative
        /// to a target handle. Only if all of those moves succeed are the grid rows moved and the
        /// new order announced; otherwise an error box is shown and the grid stays unchanged.
        /// </summary>
        private void dragDropService_PreviewDragDrop(object sender, RadDropEventArgs e)
        {
            // True when the rows go in front of the target; false when they follow the last row.
            bool insertBefore = false;

            // get the element being dragged and return if it is not a GridRowElement
            GridDataRowElement gridRowElement = e.DragInstance as GridDataRowElement;
            if (gridRowElement == null)
            {
                return;
            }

            // get the grid element being dragged in case the current element is a header or something similar
            // get the HitTarget as RadItem and get its parent grid as the dropTarget
            RadItem hit = e.HitTarget as RadItem;
            // The grid under the drop point. A drop outside any RadGridView is ignored.
            RadGridView dropTarget = hit.ElementTree.Control as RadGridView;
            if (dropTarget == null)
            {
                return;
            }

            // get the drag source grid and set the Handled property if we are going to handle the drop event
            RadGridView dragGrid = gridRowElement.ElementTree.Control as RadGridView;
            // Marks the drop as handled so the drag service does not apply its own move.
            e.Handled = true;

            // Drops from another grid are marked handled and do nothing else.
            if(dropTarget == dragGrid)
            {
                e.Handled = true;

                // get the hit element to determine if we are hitting a row or a cell
                // get the row info of the row we are dragging (using its DataContext property)
                GridDataRowElement hitItem = hit as GridDataRowElement;
                GridViewRowInfo rowInfo = gridRowElement.RowInfo;

                // get the index of the target row if we hover over a row or select the last position
                int targetRowIndex = hit is GridDataRowElement ? this.GetTargetRowIndex(hitItem, e.DropLocation) : dragGrid.RowCount;
                // A drop on the table area, not on a row, targets the position after the last row.
                int targetHandle = 0;

                // Example with rows 0 to 4: dragging row 1 onto the lower half of row 3 gives
                // target 4. Since 4 < 5, the rows are inserted before the object of row 4.
                if (targetRowIndex < dragGrid.RowCount)
                {
                    insertBefore = true;
                    targetHandle = (dropTarget.Rows[targetRowIndex].Tag as CICSDrvObjectBase).Handle;
                }
                else
                {
                    // When the target is past the end, the rows are placed after the object of the
                    // last row.
                    insertBefore = false;
                    targetHandle = (dropTarget.Rows[targetRowIndex-1].Tag as CICSDrvObjectBase).Handle;
                }

                // Removing a dragged row above the target shifts the target up by one. In the
                // example, target 4 becomes 3, so row 1 ends in front of the old row 4.
                if (dragGrid.SelectedRows[0].Index < targetRowIndex)
                {
                    targetRowIndex--;
                }
                
                List<GridViewRowInfo> rowsToMove = new List<GridViewRowInfo>();
                bool result = true;

                // With &=, every selected row's move is still attempted after an earlier one has
                // failed.
                foreach(GridViewRowInfo row in dragGrid.SelectedRows)
                {
                    rowsToMove.Add(row);
                    result &= MoveObjectInICSDRV((row.Tag as CICSDrvObjectBase).Handle, insertBefore, targetHandle);
                }

                if(result)
                {
                    // Filled from the grid after the move, so the names are in the new display
                    // order.
                    string[] childNames = new string[dragGrid.Rows.Count];

                    MoveRowsInGridView(dragGrid, rowsToMove, targetRowIndex);

                    int i = 0;

                    foreach(GridViewRowInfo row in dragGrid.Rows)
                    {
                        childNames[i++] = (row.Tag as CICSDrvObjectBase).Name;
                    }
                    OnChildListOrderChanged(GetObjectName(), new List<string>(childNames));
                }
                else
                {
                    // Move failed
                    DialogResult dialog;
                    // Failure is only reported to the user; the grid rows are not moved.
                    dialog = RadMessageBox.Show(this, LanbeVio.Properties.Strings.MoveObjectFailed_Error, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Retrieves the index of the target row 
        /// and produces the index of the grid view row where the current instance should be positioned. We check to see if the drop position is above/below the half height of the item.
        /// </summary>
        /// <param name="row">the row element we are hovering over</param>
        /// <param name="dropLocation">the drop position compared top-down to the element</param>
        /// <returns>the index of the target row</returns>
        private int GetTargetRowIndex(GridDataRowElement row, Point dropLocation)
        {
            // Integer half height. A drop exactly on the midpoint stays on the hovered row's
            // index.
            int halfHeight = row.Size.Height / 2;
            int targetRowIndex = row.RowInfo.Index;

            // Example: a 24 px row has halfHeight 12. A drop at Y 15 targets the next index and a
            // drop at Y 12 targets the hovered row.
            if (dropLocation.Y > halfHeight)
            {
                targetRowIndex++;
            }

            return targetRowIndex;
        }

        private void dragDropService_PreviewDragStart(object sender, PreviewDragStartEventArgs e)
        {
            // Every drag from the grid may start; DragOver decides where it may land.
            e.CanStart = true;
        }

        /// <summary>
        /// Moves the given rows one by one to consecutive positions starting at targetIndex,
        /// keeping their relative order.
        /// </summary>
        private void MoveRowsInGridView(RadGridView dragGrid, List<GridViewRowInfo> rowsToMove, int targetIndex)
        {
            // Dragged row Indices are asc. and may have gabs!!
            // The targetIndex has no Gab and moves down-up or up-down dependend on order
            // Rows sind nicht sortierbar da sich ansonsten die zu aktualisierenden Adressen des POU ändern

            for (int i = 0; i < rowsToMove.Count; i++) 
            {
                GridViewRowInfo rowInfo = rowsToMove[i];

                // get the original index
                int oldIndex = -1;

                // Finds the row's current index, which changes after each earlier move.
                for (int j = dragGrid.Rows.Count - 1; j >= 0; j--)
                {
                    if (dragGrid.Rows[j] == rowsToMove[i])
                    {
                        oldIndex = j;
                        break;
                    }
                }

                Trace.WriteLine(string.Format("oldIndex = {0}, targetIndex = {1}\n", oldIndex, targetIndex));
                // Example moving up: rows at 4 and 6 with target 1. Row 4 moves to 1 and the
                // target becomes 2, then row 6 moves to 2.
                dragGrid.Rows.Move(oldIndex, targetIndex);

                // necessary for dragging down
                if (oldIndex > targetIndex)
                {
                    // Moving down needs no increment. Example: rows 1 and 2 with target 5. Row 1
                    // moves to 5, the other row slides to index 1, and moving it to 5 leaves the
                    // first row at 4 and the second at 5.
                    targetIndex++;
                }
            }
        }

        #endregion dragDropService

        private void SplitPanel_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints the scrolled split panel.
            SplitPanel panel = sender as SplitPanel;
            panel.Invalidate();
        }

        private void BasePanel_SizeChanged(object sender, EventArgs e)
        {
            // A resize keeps the splitter position and refits widths.
            this.UpdateUpperSplitPanelHeight(true);
            this.UpdateWidth(false);
        }

        private void radVScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            // Scrolling is done by sliding the whole split container upward inside pnlBase. A bar
            // value of 60 puts the container at Top -60.
            this.SplitContainer.Top = -this.vScrollBar.Value;
        }

        private void radVScrollBar1_MouseWheel(object sender, MouseEventArgs e)
        {
            // A positive wheel delta (away from the user) scrolls up by a large step; any other
            // delta scrolls down.
            if (e.Delta > 0)
            {
                this.vScrollBar.PerformLargeDecrement(1);
            }
            else
            {
                this.vScrollBar.PerformLargeIncrement(1);
            }
        }

        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Only the total container height is recomputed; the upper panel keeps the size the
            // user dragged it to.
            this.UpdateUpperSplitPanelHeight(true);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only when disposing explicitly, then lets the base
            // form dispose its controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBase = new Telerik.WinControls.UI.RadPanel();
            this.vScrollBar = new Telerik.WinControls.UI.RadVScrollBar();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vScrollBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBase
            // 
            this.pnlBase.Controls.Add(this.vScrollBar);
            this.pnlBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBase.Location = new System.Drawing.Point(0, 0);
            this.pnlBase.Name = "pnlBase";
            this.pnlBase.Size = new System.Drawing.Size(990, 365);
            this.pnlBase.TabIndex = 0;
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.LargeChange = 30;
            this.vScrollBar.Location = new System.Drawing.Point(967, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(23, 365);
            this.vScrollBar.SmallChange = 10;
            this.vScrollBar.TabIndex = 0;
            // 
            // CBaseCfgForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(990, 365);
            this.Controls.Add(this.pnlBase);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CBaseCfgForm";
            this.RootElement.ApplyShapeToControl = true;
            this.Text = "BaseCfgForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CBaseCfgForm_FormClosing);
            this.Load += new System.EventHandler(this.BaseCfgForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vScrollBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer container disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fills the form. The split container's height is compared with this panel to decide
        /// whether scrolling is needed.
        /// </summary>
        protected Telerik.WinControls.UI.RadPanel pnlBase;

        /// <summary>
        /// Docked to the right of pnlBase. Its value is the number of pixels the split container is
        /// shifted up.
        /// </summary>
        private Telerik.WinControls.UI.RadVScrollBar vScrollBar;
    }
}
