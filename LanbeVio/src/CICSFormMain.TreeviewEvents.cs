/*
 * Manages the main form's tree of driver objects: a driver root, channels below it, then devices
 * and data blocks. Each node's Tag holds its object ID, and placeholder children carry Tag -1.
 * Every handler maps a node back to its object with GetObjectByID and branches on the object's
 * type. Child lists are loaded lazily, on expansion or on edit, through TreeView_LoadDeviceList
 * and TreeView_LoadDataBlockList. Drag and drop shares the treeViewDragNode field between
 * ItemDrag, PreviewDragOver and DragEnded, and reorders siblings by sending their names to the
 * driver.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using ICSForms;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using LanbeVio.Properties;
using OPCUAClassLibrary;
using GalvaVan.Utilities.UI;
using Telerik.WinControls.UI.Data;

namespace LanbeVio
{
    public partial class CICSFormMain : RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
    {
        /// <summary>
        /// Opens the editor for the object behind a node. The driver gets its docked config form. A
        /// channel, device or data block first reads its Configuration properties and only on
        /// success shows its config panel, with preview passed through unchanged. A failed read
        /// shows an error box, which adds the view-errors text and Yes/No buttons when
        /// PropertiesWithErrors has entries.
        /// </summary>
        private void TreeViewNode_EditSelected(RadTreeNode node, bool preview = false)
        {
            bool result = true;
            try
            {
                // The node Tag holds the object ID, and the root node carries 0. A Tag of -1 would
                // make Convert.ToUInt32 throw an OverflowException, which the catch block below
                // logs.
                CICSDrvObjectBase objX = GetObjectByID(Convert.ToUInt32(node.Tag));
                if (objX != null)
                {
                    if (objX is CICSDrv)
                    {
                        ShowDrvConfigDialog((objX as CICSDrv));
                    }
                    else if (objX is CICSDrvChannel)
                    {
                        CICSDrvChannel channelX = objX as CICSDrvChannel;
                        if (channelX != null)
                        {
                            // The tree is refreshed and the panel shown only when the
                            // Configuration group is read without failure.
                            if (channelX.GetPropertyValues("Configuration"))
                            {
                                // The wait cursor covers both the child list reload and the panel
                                // build, and is restored when the using block disposes it.
                                using (CWaitCursor wait = new CWaitCursor())
                                {
                                    // BeginUpdate/EndUpdate bracket the reload so the tree is
                                    // refreshed once after all device nodes are replaced, not once
                                    // per node.
                                    treeViewObjects.BeginUpdate();
                                    // Reloading the device nodes first keeps the tree in step with
                                    // the device grid shown next. The result records whether that
                                    // load succeeded.
                                    result = TreeView_LoadDeviceList(node, channelX);
                                    treeViewObjects.EndUpdate();
                                    ShowChannelConfigPropsAndDeviceGridView(node, channelX, preview);
                                }
                            }
                            else
                            {
                                // If individual properties reported errors, the box appends the
                                // view-errors text and asks Yes/No. Otherwise a plain OK box names
                                // the channel.
                                if (channelX.PropertiesWithErrors.Count > 0)
                                {
                                    DialogResult dr = RadMessageBox.Show(this, string.Format(Strings.ReadAllPropChannelFailed_Error + Strings.ReadPropViewErrorsFailed_Error, channelX.Name), "", MessageBoxButtons.YesNo, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Yes)
                                    {
                                    }
                                }
                                else
                                {
                                    RadMessageBox.Show(this, string.Format(Strings.ReadAllPropChannelFailed_Error, channelX.Name), "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                    }
                    else if (objX is CICSDrvDevice)
                    {
                        CICSDrvDevice deviceX = objX as CICSDrvDevice;
                        if (deviceX != null)
                        {
                            if (deviceX.GetPropertyValues("Configuration"))
                            {
                                using (CWaitCursor wait = new CWaitCursor())
                                {
                                    treeViewObjects.BeginUpdate();
                                    // Same sequence as for channels, one level down: the data
                                    // block nodes under this device are reloaded before its data
                                    // block grid is shown.
                                    result = TreeView_LoadDataBlockList(node, deviceX);
                                    treeViewObjects.EndUpdate();
                                    ShowDeviceConfigPropsAndDataBlockGridView(node, deviceX, preview);
                                }
                            }
                            else
                            {
                                if (deviceX.PropertiesWithErrors.Count > 0)
                                {
                                    DialogResult dr = RadMessageBox.Show(this, string.Format(Strings.ReadAllPropDeviceFailed_Error + Strings.ReadPropViewErrorsFailed_Error, deviceX.Name), "", MessageBoxButtons.YesNo, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Yes)
                                    {
                                    }
                                }
                                else
                                {
                                    RadMessageBox.Show(this, string.Format(Strings.ReadAllPropDeviceFailed_Error, deviceX.Name), "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                    }
                    else if (objX is CICSDrvDataBlock)
                    {
                        CICSDrvDataBlock dataBlockX = objX as CICSDrvDataBlock;
                        if (dataBlockX != null)
                        {
                            if (dataBlockX.GetPropertyValues("Configuration"))
                            {
                                using (CWaitCursor wait = new CWaitCursor())
                                {
                                    // Data blocks have no child list in the tree, so only their
                                    // config panel is built.
                                    ShowDataBlockConfigProps(node, dataBlockX, preview);
                                }
                            }
                            else
                            {
                                if ((dataBlockX.PropertiesWithErrors != null) && (dataBlockX.PropertiesWithErrors.Count > 0))
                                {
                                    DialogResult dr = RadMessageBox.Show(this, string.Format(Strings.ReadAllPropDataBlockFailed_Error + Strings.ReadPropViewErrorsFailed_Error, dataBlockX.Name), "", MessageBoxButtons.YesNo, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Yes)
                                    {
                                    }
                                }
                                else
                                {
                                    RadMessageBox.Show(this, string.Format(Strings.ReadAllPropDataBlockFailed_Error, dataBlockX.Name), "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No object matched the node's Tag, so the node text names the entry in the
                    // message.
                    RadMessageBox.Show(this, string.Format(Strings.DrvObjNotFound_Error, node.Text), "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception xe)
            {
                // Any exception, including a failed Tag conversion, ends here and is logged rather
                // than rethrown.
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xe, false, false);
            }
        }

        #region "Treeview related Routines and EventHandlers"

        /// <summary>
        /// Loads a node's children just before it expands. If the load reports failure, Cancel
        /// keeps the node collapsed.
        /// </summary>
        private void treeViewObjects_NodeExpandedChanging(object sender, RadTreeViewCancelEventArgs e)
        {
            try
            {
                // An expanded node is about to collapse, so nothing needs loading.
                if (e.Node.Expanded)
                {
                    return;
                }
                // Placeholder nodes carry Tag -1. They are skipped before Convert.ToUInt32, which
                // would throw an OverflowException for -1.
                if (Convert.ToInt32(e.Node.Tag) == -1)
                {
                    return;
                }
                CICSDrvObjectBase objX = GetObjectByID(Convert.ToUInt32(e.Node.Tag));
                if (objX != null)
                {
                    if (objX is CICSDrvChannel)
                    {
                        CICSDrvChannel channelX = objX as CICSDrvChannel;
                        if (channelX != null)
                        {
                            treeViewObjects.BeginUpdate();
                            // Cancel is the inverse of the load result: false from
                            // TreeView_LoadDeviceList stops the expansion.
                            e.Cancel = !TreeView_LoadDeviceList(e.Node, channelX);
                            treeViewObjects.EndUpdate();
                        }
                    }
                    else if (objX is CICSDrvDevice)
                    {
                        CICSDrvDevice deviceX = objX as CICSDrvDevice;
                        if (deviceX != null)
                        {
                            treeViewObjects.BeginUpdate();
                            // As for channels: a failed data block list load keeps the device node
                            // collapsed.
                            e.Cancel = !TreeView_LoadDataBlockList(e.Node, deviceX);
                            treeViewObjects.EndUpdate();
                        }
                    }
                }
                else
                {
                    // A missing object only logs a warning. Cancel stays false, so the expansion
                    // still goes ahead.
                    Write2LogViewer(LOG_ENTRY_TYPES.Warning, string.Format("Driver Object with ID {0} not found!", e.Node.Tag), null, false, false);
                }
            }
            catch (Exception xc)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xc, false, false);
            }
        }

        /// <summary>
        /// Styles each node by its object's enabled state. EnabledNum == 1 keeps the theme's text
        /// colour, and any other value turns the text DarkGray. Channel and device text is 10 pt
        /// and data block text 9 pt, all in regular style.
        /// </summary>
        private void treeViewObjects_NodeFormatting(object sender, TreeNodeFormattingEventArgs e)
        {
            try
            {
                // Placeholder children (Tag -1) keep the default styling and must not reach
                // Convert.ToUInt32.
                if (Convert.ToInt32(e.Node.Tag) == -1)
                {
                    return;
                }
                CICSDrvObjectBase objX = GetObjectByID(Convert.ToUInt32(e.Node.Tag));
                if (objX != null)
                {
                    if (objX is CICSDrvChannel)
                    {
                        CICSDrvChannel channelX = objX as CICSDrvChannel;
                        if (channelX != null)
                        {
                            if (channelX.EnabledNum == 1)
                            {
                                // Telerik tree node elements are reused for different nodes as the
                                // view changes. A DarkGray set locally for a disabled node must
                                // therefore be reset, or it would carry over to an enabled node
                                // drawn in the same element.
                                e.NodeElement.ContentElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty, ValueResetFlags.Local);
                                Font f = e.NodeElement.ContentElement.Font;
                                // Only the family of the current font is kept; size and style are
                                // always set explicitly.
                                e.NodeElement.ContentElement.Font = new Font(f.FontFamily, 10f, FontStyle.Regular);
                            }
                            else
                            {
                                e.NodeElement.ContentElement.ForeColor = Color.DarkGray;
                                Font f = e.NodeElement.ContentElement.Font;
                                e.NodeElement.ContentElement.Font = new Font(f.FontFamily, 10f, FontStyle.Regular);
                            }
                        }
                    }
                    else if (objX is CICSDrvDevice)
                    {
                        CICSDrvDevice deviceX = objX as CICSDrvDevice;
                        if (deviceX != null)
                        {
                            if (deviceX.EnabledNum == 1)
                            {
                                e.NodeElement.ContentElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty, ValueResetFlags.Local);
                                Font f = e.NodeElement.ContentElement.Font;
                                e.NodeElement.ContentElement.Font = new Font(f.FontFamily, 10f, FontStyle.Regular);
                            }
                            else
                            {
                                e.NodeElement.ContentElement.ForeColor = Color.DarkGray;
                                Font f = e.NodeElement.ContentElement.Font;
                                e.NodeElement.ContentElement.Font = new Font(f.FontFamily, 10f, FontStyle.Regular);
                            }
                        }
                    }
                    else if (objX is CICSDrvDataBlock)
                    {
                        CICSDrvDataBlock dataBlockX = objX as CICSDrvDataBlock;
                        if (dataBlockX != null)
                        {
                            if (dataBlockX.EnabledNum == 1)
                            {
                                e.NodeElement.ContentElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty, ValueResetFlags.Local);
                                Font f = e.NodeElement.ContentElement.Font;
                                // Data blocks use 9 pt against 10 pt for channels and devices, so
                                // the deepest level reads smaller.
                                e.NodeElement.ContentElement.Font = new Font(f.FontFamily, 9f, FontStyle.Regular);
                            }
                            else
                            {
                                e.NodeElement.ContentElement.ForeColor = Color.DarkGray;
                                Font f = e.NodeElement.ContentElement.Font;
                                e.NodeElement.ContentElement.Font = new Font(f.FontFamily, 9f, FontStyle.Regular);
                            }
                        }
                    }
                }
            }
            catch (Exception xc)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xc, false, false);
            }
        }

        /// <summary>
        /// Allows a drop only onto a sibling of the dragged node, because the hit node's parent
        /// must contain treeViewDragNode. For example, a device dropped on another device of the
        /// same channel is accepted. A device dropped on a device of another channel, or on a
        /// channel, is refused. The root has no parent, so a drop on it is refused too.
        /// </summary>
        private void TreeViewDragDropService_PreviewDragOver(object sender, RadDragOverEventArgs e)
        {
            try
            {
                // CanDrop starts as false, so any hit target that is not a tree node element is
                // rejected.
                e.CanDrop = false;
                TreeNodeElement nodeElement = e.HitTarget as TreeNodeElement;
                if (nodeElement != null)
                {
                    if (nodeElement.Data.Parent != null)
                    {
                        if (nodeElement.Data.Parent.Nodes.Contains(treeViewDragNode))
                        {
                            e.CanDrop = true;
                        }
                    }
                }
            }
            catch (Exception xe)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xe, false, false);
            }
        }

        /// <summary>
        /// Remembers the dragged node. PreviewDragOver and DragEnded read this field, so it must be
        /// set before either of them runs.
        /// </summary>
        private void treeViewObjects_ItemDrag(object sender, RadTreeViewEventArgs e)
        {
            treeViewDragNode = e.Node;
        }

        /// <summary>
        /// After a drop, tells the driver the new order at the level of the dragged node. Level 1
        /// holds channels under the root, level 2 devices and level 3 data blocks. The names of all
        /// siblings are collected in their tree order and passed to the matching Sort method, which
        /// returns false when it rejects the order.
        /// </summary>
        private void treeViewObjects_DragEnded(object sender, RadTreeViewDragEventArgs e)
        {
            try
            {
                string msg;
                RadTreeNode targetNode = e.TargetNode;
                // Target and dragged node must share the same level; PreviewDragOver has already
                // limited drops to siblings.
                if ((targetNode.Level == 1) && (treeViewDragNode.Level == 1))
                {
                    Write2LogViewer(LOG_ENTRY_TYPES.Info, Strings.ChannelListResorted, null, false, false);
                    // The array is sized to the sibling count and filled in display order. For
                    // example, channels A, B and C with C dropped above A give {"C", "A", "B"}.
                    string[] channelSortIDs = new string[targetNode.Parent.Nodes.Count];
                    int i = 0;
                    foreach (RadTreeNode node in targetNode.Parent.Nodes)
                    {
                        // The node Text, not its Tag ID, identifies each entry in the sort
                        // request.
                        channelSortIDs[i++] = node.Text;
                    }
                    if (icsDrv.SortChannels(channelSortIDs))
                    {
                    }
                    else
                    {
                        msg = Strings.SortReqRejected_Error;
                        Write2LogViewer(LOG_ENTRY_TYPES.Error, msg, null, false, false);
                        RadMessageBox.Show(this, msg, "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else if ((targetNode.Level == 2) && (treeViewDragNode.Level == 2))
                {
                    // The parent's Tag gives the channel that owns the reordered devices. The cast
                    // expects level 2 nodes to sit under channel nodes.
                    CICSDrvChannel channelX = (CICSDrvChannel)GetObjectByID(Convert.ToUInt32(targetNode.Parent.Tag));
                    if (channelX != null)
                    {
                        Write2LogViewer(LOG_ENTRY_TYPES.Info, Strings.ResortDeviceList, null, false, false);
                        string[] deviceSortIDs = new string[targetNode.Parent.Nodes.Count];
                        int i = 0;
                        foreach (RadTreeNode node in targetNode.Parent.Nodes)
                        {
                            deviceSortIDs[i++] = node.Text;
                        }
                        // A false return means the driver refused the order; the error is logged
                        // and shown.
                        if (channelX.SortDevices(deviceSortIDs))
                        {
                        }
                        else
                        {
                            msg = Strings.SortReqRejected_Error;
                            Write2LogViewer(LOG_ENTRY_TYPES.Error, msg, null, false, false);
                            RadMessageBox.Show(this, msg, "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                    }
                    else
                    {
                        msg = Strings.ParChannelNotFound;
                        Write2LogViewer(LOG_ENTRY_TYPES.Error, msg, null, false, false);
                        RadMessageBox.Show(this, msg, "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else if ((targetNode.Level == 3) && (treeViewDragNode.Level == 3))
                {
                    // The parent's Tag gives the device that owns the reordered data blocks. The
                    // cast expects level 3 nodes to sit under device nodes.
                    CICSDrvDevice deviceX = (CICSDrvDevice)GetObjectByID(Convert.ToUInt32(targetNode.Parent.Tag));
                    if (deviceX != null)
                    {
                        Write2LogViewer(LOG_ENTRY_TYPES.Info, Strings.ResortDataBlockList, null, false, false);
                        string[] sortIDs = new string[targetNode.Parent.Nodes.Count];
                        int i = 0;
                        foreach (RadTreeNode node in targetNode.Parent.Nodes)
                        {
                            sortIDs[i++] = node.Text;
                        }
                        if (deviceX.SortDataBlocks(sortIDs))
                        {
                        }
                        else
                        {
                            msg = Strings.SortReqRejected_Error;
                            Write2LogViewer(LOG_ENTRY_TYPES.Error, msg, null, false, false);
                            RadMessageBox.Show(this, msg, "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                    }
                    else
                    {
                        msg = "Parent Device not found!";
                        Write2LogViewer(LOG_ENTRY_TYPES.Error, msg, null, false, false);
                        RadMessageBox.Show(this, msg, "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    // Any other pairing of levels only shows the not-implemented message.
                    RadMessageBox.Show(Strings.DragDropNotImpl, "", MessageBoxButtons.OK, Telerik.WinControls.RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception xe)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xe, false, false);
            }
        }

        #endregion "Treeview related"

        #region "Dock I/O_Driver Config and DataBlocks/Data-Items

        /// <summary>
        /// Shows the driver configuration form inside its dock window. The form is created on first
        /// use or when the previous one is disposed; otherwise the existing instance is
        /// reinitialized with drvObject and the root tree node.
        /// </summary>
        private void ShowDrvConfigDialog(CICSDrv drvObject)
        {
            try
            {
                // IsDisposed is checked as well as null, and the reference is cleared before
                // BuildNewDriverForm fills it again.
                if ((formDrvConfig == null) || formDrvConfig.IsDisposed)
                {
                    formDrvConfig = null;
                    BuildNewDriverForm(this.ICSDrv, out formDrvConfig);
                    if (formDrvConfig != null)
                    {
                        // A Form can be added to another control's Controls only when TopLevel is
                        // false. With no border and Fill docking, it fills the dock window.
                        formDrvConfig.FormBorderStyle = FormBorderStyle.None;
                        formDrvConfig.Dock = DockStyle.Fill;
                        formDrvConfig.TopLevel = false;
                        DockWindowDrvConfig.Controls.Add(formDrvConfig);
                        // Handlers are attached only when the form is created, so a reused form is
                        // never subscribed twice.
                        formDrvConfig.ObjectNameChanged += Object_NameChanged;
                        formDrvConfig.ObjectEnableStateChanged += Object_EnableStateChanged;
                        formDrvConfig.ChildListOrderChanged += ChildListOrderChanged;
                        formDrvConfig.StatisticPanelDisplayStateChanged += StatisticsPanelDisplayStateChanged;
                        formDrvConfig.ReloadDockWindow += ChannelCfgForm_ReloadDockWindow;
                        // The dock window is added as a document only on creation. Later calls
                        // just reinitialize and show the form.
                        dock.AddDocument(DockWindowDrvConfig);
                        // Tag 0 matches the Tag of the driver root node.
                        formDrvConfig.Tag = 0;
                        formDrvConfig.InitializeData(drvObject, treeViewObjects.Nodes[0]);
                        formDrvConfig.Show();
                    }
                }
                else
                {
                    formDrvConfig.InitializeData(drvObject, treeViewObjects.Nodes[0]);
                    formDrvConfig.Show();
                }
                // Runs on both paths, so the dock window ends up visible and in front either way.
                DockWindowDrvConfig.Image = drvIcon;
                DockWindowDrvConfig.Show();
                DockWindowDrvConfig.BringToFront();
            }
            catch (Exception xe)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xe, false, false);
            }
        }

        #endregion "Dock I/O_Driver Config and DataBlocks/Data-Items"

        #region "Tree View"

        /// <summary>
        /// Resets the tree to a single root node with the driver icon and the root context menu.
        /// The root's Tag 0 stands for the driver in the other handlers.
        /// </summary>
        private void TreeView_ClearAndLoadRootEntry(CICSDrv drvObject)
        {
            try
            {
                treeViewObjects.Nodes.Clear();
                treeViewObjects.ItemHeight = TREE_VIEW_ITEM_HEIGHT;
                RadTreeNode trNode = treeViewObjects.Nodes.Add(CICSFormMain.treeViewRootNodeName);
                trNode.ContextMenu = ctMenuRoot;
                trNode.Tag = 0;
                trNode.Image = drvIcon;
            }
            catch (Exception xc)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xc, false, false);
            }
        }

        /// <summary>
        /// Rebuilds the tree as the root plus one node per channel from drvObject.ChannelList once
        /// GetChannelList returns true. Each channel node is tagged with its DrvObjectID and given
        /// a placeholder child, so its devices are loaded on first expansion through
        /// treeViewObjects_NodeExpandedChanging.
        /// </summary>
        private void TreeView_LoadChannelList(CICSDrv drvObject)
        {
            try
            {
                treeViewObjects.Nodes.Clear();
                RadTreeNode trNode = treeViewObjects.Nodes.Add(CICSFormMain.treeViewRootNodeName);
                trNode.ContextMenu = ctMenuRoot;
                trNode.Tag = 0;
                trNode.Image = drvIcon;
                // With a null driver or a failed channel list read, the tree holds only the root.
                if (drvObject != null)
                {
                    if (drvObject.GetChannelList())
                    {
                        foreach (CICSDrvChannel channel in drvObject.ChannelList)
                        {
                            RadTreeNode trNodeChannel = new RadTreeNode(channel.Name);
                            trNodeChannel.Tag = channel.DrvObjectID;
                            // Reads EnabledNum for the channel; treeViewObjects_NodeFormatting
                            // tests this value to gray out disabled channels.
                            channel.GetPropertyValue<short>(() => channel.EnabledNum);
                            trNodeChannel.Image = IconsFormMain.Channel_16x16;
                            trNodeChannel.ContextMenu = ctMenuChannel;
                            trNode.Nodes.Add(trNodeChannel);

                            // The placeholder child has empty text and Tag -1. It makes the
                            // channel expandable before its devices are known, and the expand and
                            // formatting handlers skip it by that Tag.
                            RadTreeNode trNodeDummy = new RadTreeNode("");
                            trNodeDummy.Tag = -1;
                            trNodeChannel.Nodes.Add(trNodeDummy);
                        }
                        // Expands from the root once every channel node has been added.
                        trNode.ExpandAll();
                    }
                }
            }
            catch (Exception xc)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), xc, false, false);
            }
        }
        #endregion "Tree View"
    }
}
