/*
 * Keeps the object tree view in step with the channel, device and datablock lists read from the
 * driver, opens configuration forms for tree objects in document tabs, and reacts to events that
 * those forms raise. The two load methods share one pattern: they note the names of the current
 * child nodes, ask the driver object for its list, add nodes for new entries, refresh the Tag of
 * nodes that still exist, then remove the nodes whose names were not seen, moving the progress bar
 * once per entry. The show methods call CheckPreviewedDockWindow, BuildNewDockWindow, a virtual
 * form builder, CheckIfPreviewFormCanBeReused and InitializeNewDockWindow in that order, and store
 * the resulting form in the driver object's Tag. The virtual builders in this class return null,
 * and a null form is reported to the user as an unsupported communication way. The event handlers
 * rename or reorder tree nodes, enable the counter-reset ribbon button, or rebuild a form in its
 * existing tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.Primitives;

using ICSErrorLogger;
using ICSDrvClassLibrary;
using LanbeVio.Properties;

namespace LanbeVio
{
    public partial class CICSFormMain : RadForm, IFormUpdate
    {
        /// <summary>
        /// Load the device list of a channel
        /// </summary>
        /// <param name="channelNode">Channel node</param>
        /// <param name="channelObject">Channel object</param>
        private bool TreeView_LoadDeviceList(RadTreeNode channelNode, CICSDrvChannel channelObject)
        {
            // Starts as true and becomes false only when the channel reports zero devices. A
            // caught exception still returns true.
            bool isDone = true;
            RadTreeNode deviceNode;
            RadTreeNode dummyNode;
            int i;
            List<string> deviceNodeNameList;

            try
            {
                //Step I: First record all devices that still exist in the current list of nodes
                deviceNodeNameList = new List<string>();
                // Snapshot of the names before reloading. Any name still left in this list after
                // the loop belongs to a device the driver no longer reports.
                foreach (RadTreeNode devNode in channelNode.Nodes)
                {
                    deviceNodeNameList.Add(devNode.Name);
                }

                //Step II: Load devices
                channelObject.GetDeviceList();


                // With an empty device list nothing is added or removed, so the existing child
                // nodes stay as they were.
                if (channelObject.DeviceList.Count > 0 )
                {
                    // The bar runs from 1 to Count. For example, three devices set Value1 to 1, 2
                    // and 3 in turn.
                    progressBar.Maximum = channelObject.DeviceList.Count;
                    i = 1;

                    //Add devices nodes to the channel that don't yet exist
                    foreach (CICSDrvDevice device in channelObject.DeviceList)
                    {
                        progressBar.Value1 = i++;
                        // Forces the bar to lay out and repaint on each step instead of only after
                        // the whole loop has finished.
                        progressBar.RootElement.UpdateLayout();
                        progressBar.Refresh();

                        deviceNode = null;
                        // Matching uses the node Name, not its Text. If two nodes share a name,
                        // the first one wins.
                        deviceNode = channelNode.Nodes.FirstOrDefault(X => X.Name == device.Name);

                        if ( deviceNode == null )
                        {
                            deviceNode = new RadTreeNode(device.Name);
                            // The Tag carries the driver object ID that other code uses to find
                            // the object behind the node.
                            deviceNode.Tag = device.DrvObjectID;
                            deviceNode.Image = IconsFormMain.Device_16x16;
                            deviceNode.ContextMenu = ctMenuDevice;

                            channelNode.Nodes.Add(deviceNode);

                            //Child nodes are not loaded yet - we have to add a dummy so the lazy loading mechanism will work
                            dummyNode = new RadTreeNode("");
                            // The placeholder gives the device node an expand glyph before its
                            // datablocks are read. The -1 tag lets the lazy loader tell the
                            // placeholder apart from real child nodes.
                            dummyNode.Tag = -1; //must be set to indicate that it isn't a 'real' device
                            deviceNode.Nodes.Add(dummyNode);
                        }
                        else
                        {
                            deviceNode.Tag = device.DrvObjectID; //this change is required to not invalidate the reference in the tag if the project file is loaded
                            // Taking the name off the snapshot marks this node as still valid, so
                            // the cleanup below keeps it.
                            deviceNodeNameList.Remove(device.Name);
                        }
                    }
                    
                    //Remove device nodes that don't exist any more
                    if ( deviceNodeNameList.Count > 0 )
                    {
                        foreach (string deviceName in deviceNodeNameList)
                        {
                            // Example: the nodes are A, B and C and the driver returns B, C and D.
                            // D is added, A is the only name left in the list, and A is removed
                            // here.
                            channelNode.Nodes.Remove(deviceName);
                        }
                    }
                }
                else
                {
                    isDone = false;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the partly updated tree stays as it is.
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }

            return isDone;
        }

        /// <summary>
        /// Load the datablock list of a device
        /// </summary>
        /// <param name="deviceNode">Device node</param>
        /// <param name="deviceObject">Device object</param>
        private bool TreeView_LoadDataBlockList(RadTreeNode deviceNode, CICSDrvDevice deviceObject)
        {
            // Follows the same rule as the device loader: it returns false only when the device
            // reports no datablocks.
            bool isDone = true;
            RadTreeNode datablockNode;
            int i;
            List<string> datablockNodeNameList;

            try
            {
                //Step I: First record all datablocks that still exist in the current list of nodes
                datablockNodeNameList = new List<string>();
                // Snapshot of the existing datablock node names. Names that remain after the loop
                // are removed below.
                foreach (RadTreeNode datablockNode_2 in deviceNode.Nodes)
                {
                    datablockNodeNameList.Add(datablockNode_2.Name);
                }

                //Step II: Load datablocks
                deviceObject.GetDataBlockList();

                // A device with zero datablocks leaves its current nodes untouched.
                if (deviceObject.DataBlockList.Count > 0)
                {
                    progressBar.Maximum = deviceObject.DataBlockList.Count;
                    i = 1;
                    foreach (CICSDrvDataBlock datablock in deviceObject.DataBlockList)
                    {
                        progressBar.Value1 = i++;
                        progressBar.RootElement.UpdateLayout();
                        progressBar.Refresh();

                        //Add datablock nodes to the device that don't yet exist
                        datablockNode = null;
                        // Looks up an existing node by Name. Unlike device nodes, datablock nodes
                        // get no placeholder child when they are created.
                        datablockNode = deviceNode.Nodes.FirstOrDefault(X => X.Name == datablock.Name);

                        if ( datablockNode == null )
                        {
                            datablockNode = new RadTreeNode(datablock.Name);
                            datablockNode.Tag = datablock.DrvObjectID; 
                            datablockNode.Image = IconsFormMain.DataBlock_16x16;
                            datablockNode.ContextMenu = ctMenuDataBlock;
                            
                            deviceNode.Nodes.Add(datablockNode);
                        }
                        else
                        {
                            // The ID is written again because an object loaded from the project
                            // file can carry a new ID under the same name.
                            datablockNode.Tag = datablock.DrvObjectID; //this change is required to not invalidate the reference in the tag if the project file is loaded
                            datablockNodeNameList.Remove(datablock.Name);
                        }
                    }
                    
                    //Remove datablock nodes that don't exist any more
                    if ( datablockNodeNameList.Count > 0 )
                    {
                        foreach (string datablockName in datablockNodeNameList)
                        {
                            // Removes by name each datablock node the driver no longer lists.
                            deviceNode.Nodes.Remove(datablockName);
                        }
                    }
                }
                else
                {
                    isDone = false;
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }

            return isDone;
        }

        #region Event handling
        /// <summary>
        /// Either brings an already open channel tab to the front, or builds a tab and form for the
        /// channel, possibly reusing the current preview tab.
        /// </summary>
        private void ShowChannelConfigPropsAndDeviceGridView(RadTreeNode node, CICSDrvChannel channel, bool preview)
        {
            try
            {
                // Tabs are found by object name, which works because BuildNewDockWindow names each
                // window after its driver object.
                DockWindow dockWindow = dock.DockWindows.FirstOrDefault(X => X.Name == channel.Name);
                DockWindow previewWindow = null;
                // previewWindow is set only when a preview is requested, this channel has no tab
                // yet, and some tab is already in preview state. A normal selection of the current
                // preview tab clears its preview flag instead.
                CheckPreviewedDockWindow(dockWindow, preview, out previewWindow);

                // Suspends dock layout while windows and forms are swapped, and it is resumed at
                // the end of the try block.
                dock.BeginUpdate();
                if (dockWindow == null)
                {
                    //the new object will be display in the primary document manager (materialized as Document tabstrips)
                    DocumentWindow newDocumentWindow = null;
                    CBaseCfgForm previewForm = null;
                    BuildNewDockWindow(channel, preview, previewWindow, out newDocumentWindow, out previewForm);
                    newDocumentWindow.TabStripItem.IsPreview = preview;

                    newDocumentWindow.Image = IconsFormMain.Channel_16x16;

                    //create the form for the channel
                    CBaseCfgForm newChannelForm = null;
                    // The base implementation returns null, so only an override that supplies a
                    // form leads to a displayed channel.
                    BuildNewChannelForm(channel, out newChannelForm);

                    if (newChannelForm != null)
                    {
                        // If the preview tab already holds a form of the same type, that form is
                        // refilled with this channel. Otherwise the old form is taken out of the
                        // window.
                        bool reuseForm = CheckIfPreviewFormCanBeReused(preview, newDocumentWindow, previewWindow, ref newChannelForm, previewForm);
                        InitializeNewDockWindow(newDocumentWindow, newChannelForm, reuseForm, channel.DrvObjectID, node);
                        // The channel's Tag holds its form, which links the driver object to its
                        // open form.
                        channel.Tag = newChannelForm;
                    }
                    else
                    {
                        // The message shows the channel name and the driver acronym.
                        RadMessageBox.Show(this, string.Format(Strings.CommWayNotSupported, channel.Name, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    CICSFormChanCfg_Common cfgForm = channel.Tag as CICSFormChanCfg_Common;

                    // An existing tab is only selected. Its form is not rebuilt or reloaded.
                    dockWindow.Select();

                }

                dock.EndUpdate();
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }




        #region Own event handling
        //Object name changed
        private void Object_NameChanged(object sender, CObjectNameChangedEventArgs e)
        {
            try
            {
                // Finds the node by its old display text, taking the first match.
                RadTreeNode selectedNode = treeViewObjects.Find(x => x.Text == e.ObjectNameOld);
                if (selectedNode != null)
                {
                    // Both Text and Name are updated because other lookups, such as GetNodeByName
                    // and the dock window search, go by Name.
                    selectedNode.Text = e.ObjectNameNew;
                    selectedNode.Name = e.ObjectNameNew;
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        //Enable state changed
        private void Object_EnableStateChanged(object sender, CObjectEnableStateChangedEventArgs e)
        {
            try
            {
                // Looks the node up by Name. The update call below asks the tree element to
                // refresh and changes no node data.
                RadTreeNode selectedNode = treeViewObjects.Find(x => x.Name == e.ObjectName);
                if (selectedNode != null)
                {
                    selectedNode.TreeViewElement.Update(RadTreeViewElement.UpdateActions.ExpandedChanged);
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        //Reload complete form
        private void ChannelCfgForm_ReloadDockWindow(object sender, CReloadDockWindowEventArgs e)
        {
            DockWindow dockWindow = null;
            CICSFormChanCfg_Common cfgForm = null;
            CICSDrvChannel channel = null;
            RadTreeNode node = null;

            try
            {
                //retrieve driver object and form
                try
                {
                    // The inner catch swallows lookup failures. For example, if the ID is not a
                    // channel, channel is null, channel.Name throws, and the check below then
                    // skips the reload because dockWindow stays null.
                    channel = GetObjectByID(e.ObjectID) as CICSDrvChannel;

                    //search form
                    foreach (DockWindow window in dock.DockWindows)
                    {
                        if (window.Name == channel.Name)
                        {
                            dockWindow = window;
                            break;
                        }
                    }

                    // The channel form is expected to be the first control of its tab.
                    cfgForm = dockWindow.Controls[0] as CICSFormChanCfg_Common;
                }
                catch (Exception)
                {
                }

                if (channel != null && dockWindow != null && cfgForm != null)
                {
                    //unsubscribe event links and destory form
                    cfgForm.Hide();
                    dockWindow.Controls.Remove(cfgForm);
                    cfgForm.UnsubscribeEvents();

                    //read channel properties
                    channel.GetPropertyValues("Configuration");

                    //read device list and refresh channel form
                    if (channel.GetDeviceList())
                    {
                        //read device props for all devices
                        if (channel.GetConfigPropertyValuesOfAllDevices())
                        {
                            // The node is looked up by channel name so that the new form gets the
                            // same tree node the old one had.
                            node = treeViewObjects.GetNodeByName(channel.Name);

                            CBaseCfgForm newChannelForm = null;
                            BuildNewChannelForm(channel, out newChannelForm);

                            if (newChannelForm != null)
                            {
                                cfgForm = newChannelForm as CICSFormChanCfg_Common;

                                //build and initialize a new channel form
                                cfgForm.Initialize(channel.DrvObjectID, node);

                                // The Tag is pointed at the new form so that later lookups through
                                // channel.Tag find it.
                                channel.Tag = cfgForm;

                                // The new form goes into the same tab that the old form occupied.
                                dockWindow.Controls.Add(cfgForm);
                                cfgForm.Visible = true;

                                //assign events
                                cfgForm.ObjectNameChanged += new CBaseCfgForm.ObjectNameChangedEventHandler(Object_NameChanged);
                                cfgForm.ObjectEnableStateChanged += new CBaseCfgForm.ObjectEnableStateChangedEventHandler(Object_EnableStateChanged);
                                cfgForm.ChildListOrderChanged += new CBaseCfgForm.ChildListOrderChangedEventHandler(ChildListOrderChanged);
                                cfgForm.ReloadDockWindow += new CBaseCfgForm.ReloadDockWindowEventHandler(ChannelCfgForm_ReloadDockWindow);
                            }
                            else
                            {
                                RadMessageBox.Show(this, string.Format(Strings.CommWayNotSupported, channel.Name, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                            }
                        }
                        else
                        {
                            RadMessageBox.Show(this, string.Format(Strings.ReadPropDeviceFailed_Error, channel.Name), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                    else
                    {
                        RadMessageBox.Show(this, string.Format(Strings.ReadDeviceListFailed_Error, channel.Name), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        //Childs order changed
        private void ChildListOrderChanged(object sender, CChildListOrderChangedEventArgs e)
        {
            string parentName = string.Empty;

            try
            {
                // An empty parent name means the reordered children sit directly under the root
                // node.
                if (e.ParentName != string.Empty)
                {
                    parentName = e.ParentName;
                }
                else
                {
                    // The first top-level node counts as the root. An empty tree makes this index
                    // throw, and the exception is caught and logged below.
                    parentName = treeViewObjects.Nodes[0].Name; //root node
                }

                if (parentName != string.Empty)
                {
                    RadTreeNode parentNode = treeViewObjects.GetNodeByName(parentName);

                    if (parentNode != null)
                    {
                        // BeginUpdate and EndUpdate wrap the Clear and re-add steps so the tree is
                        // not redrawn halfway through.
                        treeViewObjects.BeginUpdate();

                        // The children are copied before Clear so the node objects, with their
                        // tags and subtrees, can be added back.
                        List<RadTreeNode> childNodes = parentNode.Nodes.ToList();

                        parentNode.Nodes.Clear();

                        // Children are re-added in the order of e.ChildNames. Example: the
                        // children are A, B and C and the names are C and A, so the result is C,
                        // A, and B is no longer in the tree.
                        foreach (string name in e.ChildNames)
                        {
                            RadTreeNode childNode = childNodes.Find(x => x.Name == name);
                            if (childNode != null)
                            {
                                parentNode.Nodes.Add(childNode);
                            }
                        }

                        treeViewObjects.EndUpdate();
                    }
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }

        }

        //Statistics panel display state changed
        private void StatisticsPanelDisplayStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Without an active document, or with an empty one, the button keeps its current
                // state.
                if (dock.DocumentManager.ActiveDocument != null)
                {
                    DockWindow dockWindow = dock.DocumentManager.ActiveDocument;

                    if (dockWindow.Controls.Count > 0)
                    {
                        CBaseCfgForm cfgForm = dockWindow.Controls[0] as CBaseCfgForm;
                        if (cfgForm != null)
                        {
                            // The counter-reset button is enabled only while the active form shows
                            // its statistics panel.
                            buttonElementRibbonActionCounterReset.Enabled = cfgForm.StatisticsPanelIsExpanded;

                        }
                        else
                        {
                            // Content that is not a CBaseCfgForm cannot report a panel state, so
                            // the button is disabled.
                            buttonElementRibbonActionCounterReset.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }
        #endregion

        #region Shared (will be "overwritten" in the other version)
        
        /// <summary>
        /// The base builder yields null, so callers get no form unless an override supplies one.
        /// </summary>
        protected virtual void BuildNewDriverForm(CICSDrv drv, out CICSFormDrvConfig newDriverCfgForm) 
        {
            newDriverCfgForm = null;
        }

        
        /// <summary>
        /// A null result makes the callers show the unsupported-communication-way message instead
        /// of a form.
        /// </summary>
        protected virtual void BuildNewChannelForm(CICSDrvChannel channel, out CBaseCfgForm newChannelCfgForm) 
        {
            newChannelCfgForm = null;
        }
        
        /// <summary>
        /// Returns null in this class, and ShowDeviceConfigPropsAndDataBlockGridView treats that
        /// null as unsupported.
        /// </summary>
        protected virtual void BuildNewDeviceForm(CICSDrvDevice device, out CBaseCfgForm newDeviceCfgForm) 
        {
            newDeviceCfgForm = null;
        }

        /// <summary>
        /// Follows the same flow as the channel version, with device icon, device builder and
        /// device Tag.
        /// </summary>
        private void ShowDeviceConfigPropsAndDataBlockGridView(RadTreeNode node, CICSDrvDevice device, bool preview)
        {
            try
            {
                DockWindow dockWindow = dock.DockWindows.FirstOrDefault(X => X.Name == device.Name);
                DockWindow previewWindow = null; ;
                // The same preview rules apply as for channels: an unopened device may take over
                // the current preview tab.
                CheckPreviewedDockWindow(dockWindow, preview, out previewWindow);

                dock.BeginUpdate();
                if (dockWindow == null)
                {
                    //the new object will be display in the primary document manager (materialized as Document tabstrips)
                    DocumentWindow newDocumentWindow = null;
                    CBaseCfgForm previewForm = null;
                    BuildNewDockWindow(device, preview, previewWindow, out newDocumentWindow, out previewForm);
                    newDocumentWindow.TabStripItem.IsPreview = preview;

                    newDocumentWindow.Image = IconsFormMain.Device_16x16;

                    //create the form for the device
                    CBaseCfgForm newDeviceForm = null;
                    BuildNewDeviceForm(device, out newDeviceForm);

                    if (newDeviceForm != null)
                    {
                        bool reuseForm = CheckIfPreviewFormCanBeReused(preview, newDocumentWindow, previewWindow, ref newDeviceForm, previewForm);
                        InitializeNewDockWindow(newDocumentWindow, newDeviceForm, reuseForm, device.DrvObjectID, node);
                        device.Tag = newDeviceForm;
                    }
                    else
                    {
                        // The message names the device's channel, not the device itself.
                        RadMessageBox.Show(this, string.Format(Strings.CommWayNotSupported, device.Channel.Name, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    // Only the existing tab is selected. The form is left as it is.
                    CICSFormDevCfg_Common cfgForm = device.Tag as CICSFormDevCfg_Common;

                    dockWindow.Select();

                }
                dock.EndUpdate();
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }
        /// <summary>
        /// Rebuilds a device form in its existing tab. Unlike the channel reload, it takes the form
        /// from the event arguments and does not read any driver data again.
        /// </summary>
        private void DeviceCfgForm_ReloadDockWindow(object sender, CReloadDockWindowEventArgs e)
        {
            DockWindow dockWindow = null;
            CICSFormDevCfg_Common cfgForm = null;
            CICSDrvDevice device = null;
            RadTreeNode node = null;

            try
            {
                //retrieve driver object and form
                try
                {
                    device = GetObjectByID(e.ObjectID) as CICSDrvDevice;
                    // Uses the collection indexer by name. A failure here leaves dockWindow null,
                    // and the check below then skips the rebuild.
                    dockWindow = dock.DockWindows[device.Name];
                    cfgForm = e.Form as CICSFormDevCfg_Common;
                }
                catch (Exception)
                {
                }

                if (device != null && dockWindow != null && cfgForm != null)
                {
                    // The old form is closed instead of only hidden, then detached from the tab.
                    cfgForm.Close();
                    dockWindow.Controls.Remove(cfgForm);

                    node = treeViewObjects.GetNodeByName(device.Name);

                    CBaseCfgForm newDeviceForm = null;
                    BuildNewDeviceForm(device, out newDeviceForm);

                    cfgForm = newDeviceForm as CICSFormDevCfg_Common;

                    // The device form is initialized with a third argument of null, unlike the
                    // two-argument call used for channels.
                    cfgForm.Initialize(device.DrvObjectID, node, null);

                    device.Tag = cfgForm;

                    dockWindow.Controls.Add(cfgForm);
                    cfgForm.Visible = true;

                    //assign events
                    cfgForm.ObjectNameChanged += new CBaseCfgForm.ObjectNameChangedEventHandler(Object_NameChanged);
                    // Only the name-changed and reload events are attached to the rebuilt device
                    // form.
                    cfgForm.ReloadDockWindow += new CBaseCfgForm.ReloadDockWindowEventHandler(DeviceCfgForm_ReloadDockWindow);
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        /// <summary>
        /// Yields null in this class, and it takes a channel rather than a device.
        /// </summary>
        protected virtual void BuildNewDataBlockForm(CICSDrvChannel channel, out CBaseCfgForm newDataBlockCfgForm) 
        {
            newDataBlockCfgForm = null;
        }
        #endregion Shared

        #endregion


    }
}
