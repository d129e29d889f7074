/*
 * Keeps the main form in step with the driver and related services and exposes the calls that
 * start, stop and connect them. A timer tick reads the driver's connection and start state,
 * message filter bits and license data into the ribbon and config form. The same tick re-evaluates
 * tree node icons for one batch of visible objects at a time and posts a background request to
 * read the online state of every visible object. When the driver reports the disconnect HRESULT
 * the tick checks for, it offers a reconnect or closes the form. The other methods connect to and
 * disconnect from the driver and its log viewer, kill or stop and start the driver, run its
 * registration, control the OPC UA server service and client, create the background thread holder
 * and show or hide the progress bar. They share the icsDrv, icsDrvMessageServer, opcUASrv and
 * backgroundThreads fields, and ConnectToDriverBackground must succeed before a tick can show the
 * driver as connected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Resources;

//
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Data;
using Telerik.WinControls.Primitives;


namespace LanbeVio
{
    public partial class CICSFormMain : ICSForms.IParentInterface,OPCUAClassLibrary.IParentInterface
    {
        #region Events
        #region Delegates
        #region Delegates - Updating TreeView
        /// <summary>
        /// Signature matches SetNodeIcon so the icon update methods can marshal it through
        /// BeginInvoke when they run off the UI thread; the node and icon are passed as an object
        /// array in that order.
        /// </summary>
        public delegate void TreeViewNodeUpdateHelper(RadTreeNode node, Image icon);
        #endregion
        #endregion
        /// <summary>
        /// Polls driver state on every tick and refreshes the ribbon, filter buttons, license
        /// display and tree icons. The timer is stopped first so a slow tick, such as one that
        /// waits on the reconnect dialog, cannot overlap the next one. It is started again at the
        /// end unless the user declined to reconnect and the form is closing.
        /// </summary>
        private void timerStatusUpdate_Tick(Object sender, EventArgs e)
        {
            // Cleared only when the user refuses to reconnect; it also stays true after an
            // exception, so a failing tick does not stop later polling.
            bool startAgain;

            startAgain = true;
            try
            {
                // Stopping first also means the interval starts counting from the end of this
                // tick, not from its start.
                timerStatusUpdate.Stop();
                if (icsDrv != null)
                {
                    // Both conditions are required; a driver object that is connected but whose
                    // last COM call failed is shown as disconnected and takes the reconnect path
                    // below.
                    if ((icsDrv.IsConnected == true) && (icsDrv.Last_COM_HResult == 0))
                    {
                        SetConfigFilePathInWindowHeader();

                        // Ribbon bar : Display connection status
                        this.buttonElementRibbonActionDriverConnected.Text = LanbeVio.Properties.Strings.Connected;
                        this.buttonElementRibbonActionDriverConnected.ForeColor = Color.PaleGreen;

                        // Ribbon bar : Display start/stop state of ICSDrv
                        if (icsDrv.IsStarted == true)
                        {
                            // The two ribbon toggles are always set as a pair, one On and one Off,
                            // so they mirror the single IsStarted flag.
                            this.toggleButtonElementRibbonActionDriverStart.ToggleState = ToggleState.On;
                            this.toggleButtonElementRibbonActionDriverStop.ToggleState = ToggleState.Off;
                        }
                        else
                        {
                            // Ribbon bar : Display start/stop state of ICSDrv
                            this.toggleButtonElementRibbonActionDriverStart.ToggleState = ToggleState.Off;
                            this.toggleButtonElementRibbonActionDriverStop.ToggleState = ToggleState.On;
                        }

                        // Displays the filters for the messages;
                        int filter = 0;
                        // Without a message server the filter stays 0, which switches every level
                        // button below Off.
                        if (icsDrvMessageServer != null)
                        {
                            // The filter word is a bit mask read from the log server: 0x01
                            // information, 0x02 warning, 0x04 error and 0x10 debug level 1. For
                            // example 0x05 turns information and error On and warning and debug
                            // Off. Bit 0x08 is not read here.
                            icsDrvMessageServer.GetFilterWord(out filter);
                        }
                        //Ribbon bar : Display filter state of Information messages
                        if ((filter & 0x01) == 0x01)
                        {
                            btnLogViewerInformation.ToggleState = ToggleState.On;
                            // The view flags are kept equal to the toggle states so later log
                            // filtering uses the same values the buttons show.
                            viewInfo = true;
                        }
                        else
                        {
                            btnLogViewerInformation.ToggleState = ToggleState.Off;
                            viewInfo = false;
                        }
                        //Ribbon bar : Display filter state of Warning messages
                        if ((filter & 0x02) == 0x02)
                        {
                            btnLogViewerWarning.ToggleState = ToggleState.On;
                            viewWarn = true;
                        }
                        else
                        {
                            btnLogViewerWarning.ToggleState = ToggleState.Off;
                            viewWarn = false;
                        }
                        if ((filter & 0x04) == 0x04)
                        {
                            btnLogViewerError.ToggleState = ToggleState.On;
                            viewError = true;
                        }
                        else
                        {
                            btnLogViewerError.ToggleState = ToggleState.Off;
                            viewError = false;
                        }
                        if ((filter & 0x10) == 0x10)
                        {
                            btnLogViewerDebug1.ToggleState = ToggleState.On;
                            viewDebug1 = true;
                        }
                        else
                        {
                            btnLogViewerDebug1.ToggleState = ToggleState.Off;
                            viewDebug1 = false;
                        }

                        // Update the formDrvConfig with information about the licensing
                        if (formDrvConfig != null)
                        {
                            // Each property is requested through GetPropertyValue before its value
                            // is read and passed on, so the config form gets the values from this
                            // tick.
                            icsDrv.GetPropertyValue(() => icsDrv.LicenseInfo);
                            icsDrv.GetPropertyValue(() => icsDrv.LicenseOptionsStr);
                            icsDrv.GetPropertyValue(() => icsDrv.RuntimeModeCur);
                            formDrvConfig.UpdateLicenseAndRuntimeInfo(icsDrv.LicenseInfo, icsDrv.LicenseOptionsStr, icsDrv.RuntimeModeCur);
                        }

                        // Now for updating remaining stuff
                        List<uint> objectIDsOfVisibleNodes = new List<uint>();
                        // The list starts empty and the helper only appends, so it holds exactly
                        // the IDs found on this tick.
                        GetObjectIDsOfVisibleNodes(treeViewObjects, ref objectIDsOfVisibleNodes);
                        if (objectIDsOfVisibleNodes.Count > 0)
                        {
                            int maxUpdateSchedulCounter;
                            int objCount;
                            ICSDrvClassLibrary.CICSDrvObjectBase drvObject;
                            List<ICSDrvClassLibrary.CICSDrvObjectBase> updateObjects;
                            CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption onlineRequestOption;

                            // The tree nodes are refreshed in batches of ten: each tick refreshes the batch
                            // selected by statusUpdateSchedulCounter, which wraps after maxUpdateSchedulCounter ticks.
                            maxUpdateSchedulCounter = (int)objectIDsOfVisibleNodes.Count / 10 + 1;
                            // Incremented before the loop, so after a reset to 0 the first batch
                            // handled is number 1, which matches objCount/10+1 for the first ten
                            // objects.
                            statusUpdateSchedulCounter++;
                            //
                            updateObjects = new List<ICSDrvClassLibrary.CICSDrvObjectBase>();
                            // BeginUpdate and EndUpdate bracket all icon changes of this batch so
                            // the tree view is refreshed once instead of once per node.
                            this.treeViewObjects.BeginUpdate();
                            objCount = 0;
                            foreach (uint objectId in objectIDsOfVisibleNodes)
                            {
                                drvObject = null;
                                // An ID can fail to resolve, for example when the tree shows a
                                // node whose object is no longer in the driver's dictionaries;
                                // that case is only traced.
                                drvObject = GetObjectByID(objectId);
                                if (drvObject == null)
                                {
                                    System.Diagnostics.Trace.WriteLine("drvObject == null");
                                }

                                // objCount counts only resolved objects, so a missing object does
                                // not use up a place in a batch and batch boundaries shift past
                                // it.
                                if ((objCount / 10 + 1) == statusUpdateSchedulCounter)
                                {
                                    if (drvObject != null)
                                    {
                                        // The driver root object matches this first branch, which
                                        // does nothing, so the root node's icon is not changed by
                                        // the status update.
                                        if (drvObject is ICSDrvClassLibrary.CICSDrv)
                                        {
                                        }
                                        else if (drvObject is ICSDrvClassLibrary.CICSDrvChannel)
                                        {
                                            UpdateTreeNodeWithObjectStatus(drvObject);
                                        }
                                        else if (drvObject is ICSDrvClassLibrary.CICSDrvDevice)
                                        {
                                            UpdateTreeNodeWithObjectStatus(drvObject);
                                        }
                                        else if (drvObject is ICSDrvClassLibrary.CICSDrvDataBlock)
                                        {
                                            UpdateTreeNodeWithObjectStatus(drvObject);
                                        }
                                    }
                                    else
                                    {
                                        System.Diagnostics.Trace.WriteLine("drvObject == null");
                                    }
                                }
                                // Every resolved object is queued for the online read on every
                                // tick, not just the batch whose icons were refreshed above.
                                if (drvObject != null)
                                {
                                    updateObjects.Add(drvObject);
                                    objCount++;
                                }
                            }
                            this.treeViewObjects.EndUpdate();

                            // Uses >= rather than == so the cycle still wraps when fewer nodes are
                            // visible than on the tick that set the counter higher.
                            if (statusUpdateSchedulCounter >= maxUpdateSchedulCounter)
                            {
                                statusUpdateSchedulCounter = 0;
                            }

                            // The request is posted only if the request queue does not contain a request with the same parameters.
                            // If this restriction would not be implemented then the queue would be crammed with the same
                            // online requests.
                            if ((backgroundThreads != null) && (updateObjects.Count > 0))
                            {
                                // At most one pending ReadOnlineStateProperties request is kept in
                                // the queue, so ticks faster than the background reads do not
                                // stack duplicate requests.
                                if (backgroundThreads.ICSDrvThreadMsgQueueRequests.ContainsReqOfType(CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadOnlineStateProperties) == false)
                                {
                                    onlineRequestOption = CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption.None;
                                    // BeginUpdate is requested only when the queue is empty; when
                                    // other requests are still waiting, None is used instead.
                                    if (backgroundThreads.ICSDrvThreadMsgQueueRequests.Count == 0)
                                    {
                                        onlineRequestOption = CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption.BeginUpdate;
                                    }
                                    // The request carries the driver, the list of resolved objects
                                    // and this form as the parent that the background thread
                                    // reports back to.
                                    CICSDrvThreadMsgQueueRequests.COnlineRequest onlineReadStateProperties = new CICSDrvThreadMsgQueueRequests.COnlineRequest(
                                     CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadOnlineStateProperties,
                                        icsDrv,
                                        updateObjects,
                                    this,
                                    onlineRequestOption,
                                    null);

                                    backgroundThreads.ICSDrvThreadMsgQueueRequests.Add(onlineReadStateProperties);
                                }
                                else
                                {
                                    // Stopping and starting restarts the timer's interval, which
                                    // reschedules the tick while the earlier read request is still
                                    // queued.
                                    timerStatusUpdate.Stop();
                                    timerStatusUpdate.Start();  // Rescheduling of timerStatusUpdate_Tick()
                                }
                            }
                        }
                    }
                    else
                    {
                        // Ribbon bar : Display connection status
                        this.buttonElementRibbonActionDriverConnected.Text = LanbeVio.Properties.Strings.Disconnected;
                        // Disconnected state: the ribbon shows the disconnected text in crimson on
                        // every tick until the connection is restored.
                        this.buttonElementRibbonActionDriverConnected.ForeColor = Color.Crimson;

                        if (icsDrv != null)
                        {
                            // Only this one HRESULT leads to the reconnect dialog; any other
                            // failure code just keeps the disconnected display and waits for the
                            // next tick.
                            if (icsDrv.Last_COM_HResult == unchecked((int)0x800706BA))
                            {
                                // Old configuration state is released before asking the user, so
                                // it is already released whichever answer is given.
                                PowerToolDeinitFromOldConfig();
                                DialogResult result;

                                result = RadMessageBox.Show(
                                this,
                                string.Format(Properties.Strings.BackgroundReconnectQuestion, ICSDrvClassLibrary.CICSDrv.DrvAcronym),
                                "",
                                MessageBoxButtons.YesNo,
                                RadMessageIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);

                                if (result == DialogResult.Yes)
                                {
                                    // Yes rebuilds the tool from the new configuration; polling
                                    // then continues because startAgain stays true.
                                    PowerToolReinitWithNewConfig();
                                }
                                else
                                {
                                    // No closes the form; clearing startAgain keeps the timer from
                                    // restarting while the form closes.
                                    Close();
                                    startAgain = false;
                                }
                            }
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("Break");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the tick is logged to the log viewer with a generic error text
                // and does not end polling.
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex);
            }

            if (startAgain == true)
            {
                timerStatusUpdate.Start();
            }
        }

        /// <summary>
        /// Collects driver object IDs from the node elements held by the tree view element's first
        /// child container. These are the node elements the view itself holds, not every node of
        /// the tree. The IDs are appended to the list passed in, in element order.
        /// </summary>
        private void GetObjectIDsOfVisibleNodes(RadTreeView treeView, ref List<uint> objectIDsOfVisibleNodes)
        {
            foreach (RadElement element in treeView.TreeViewElement.Children[0].Children)
            {
                TreeNodeElement tnElement;
                // A direct cast, so each child of that container is expected to be a
                // TreeNodeElement.
                tnElement = (TreeNodeElement)element;

                // A Tag of -1 marks a node with no driver object behind it, and such nodes are
                // skipped. Convert.ToInt32 turns a null Tag into 0, so a node without a Tag gives
                // ID 0.
                if (Convert.ToInt32(tnElement.Data.Tag) == -1)
                {
                    continue;
                }
                objectIDsOfVisibleNodes.Add(Convert.ToUInt32(tnElement.Data.Tag));
            }
        }

        /// <summary>
        /// Finds the tree node by the object's name and picks the icon routine for data blocks,
        /// devices or channels. If no node has that name, nothing happens.
        /// </summary>
        private void UpdateTreeNodeWithObjectStatus(ICSDrvClassLibrary.CICSDrvObjectBase icsDrvObject)
        {
            RadTreeNode node;

            // Find the tree node
            node = treeViewObjects.Find(icsDrvObject.Name);

            if (node != null)
            {
                if (icsDrvObject is ICSDrvClassLibrary.CICSDrvDataBlock)
                {
                    UpdateTreeNodeWithDataBlockStatus(icsDrvObject as ICSDrvClassLibrary.CICSDrvDataBlock, node);
                }
                else if (icsDrvObject is ICSDrvClassLibrary.CICSDrvDevice)
                {
                    // A device is only re-evaluated when both its channel and the device itself
                    // are enabled, so a disabled device keeps its current icon through this path.
                    if (((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevice).Channel.EnabledNum == 1) &&
                            ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevice).EnabledNum == 1))
                    {
                        UpdateTreeNodeWithDeviceStatus(icsDrvObject as ICSDrvClassLibrary.CICSDrvDevice, node);
                    }
                }
                else if (icsDrvObject is ICSDrvClassLibrary.CICSDrvChannel)
                {
                    UpdateTreeNodeWithChannelStatus(icsDrvObject as ICSDrvClassLibrary.CICSDrvChannel, node);
                }
            }
        }

        /// <summary>
        /// Chooses a data block icon from its enabled flag, visualisation state and last error
        /// number, then sets it on the UI thread. Checks run in order and the first match wins. A
        /// disabled block always gets the plain icon. When the call comes from another thread,
        /// BeginInvoke queues the change and returns before the icon is set.
        /// </summary>
        private void UpdateTreeNodeWithDataBlockStatus(
            ICSDrvClassLibrary.CICSDrvDataBlock dataBlockObject,
            RadTreeNode node
            )
        {
            Image icon;
            if (dataBlockObject.EnabledNum == 1)
            {
                // Enabled example: VisuState ACTIVE_OK gives the OK icon whatever LastErrorNum
                // holds.
                if (dataBlockObject.VisuState == ICSDrvClassLibrary.CICSDrvDataBlock.EDbVisuState.ACTIVE_OK)
                {
                    icon = IconsFormMain.DataBlock_OK_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else if ((dataBlockObject.VisuState == ICSDrvClassLibrary.CICSDrvDataBlock.EDbVisuState.ACTIVE_ALARM_MASKED) |
                    (dataBlockObject.VisuState == ICSDrvClassLibrary.CICSDrvDataBlock.EDbVisuState.INACTIVE_NAN_MASKED))
                {
                    icon = IconsFormMain.DataBlock_Information_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else if ((dataBlockObject.VisuState == ICSDrvClassLibrary.CICSDrvDataBlock.EDbVisuState.ACTIVE_ALARM) &
                    (dataBlockObject.LastErrorNum != 0))
                {
                    icon = IconsFormMain.DataBlock_Error_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else if ((dataBlockObject.VisuState == ICSDrvClassLibrary.CICSDrvDataBlock.EDbVisuState.UNDEFINED) &
                    (dataBlockObject.LastErrorNum != 0))
                {
                    icon = IconsFormMain.DataBlock_Error_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else
                {
                    icon = IconsFormMain.DataBlock_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
            }
            else
            {
                icon = IconsFormMain.DataBlock_16x16;
                if (this.InvokeRequired == true)
                {
                    this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                }
                else
                {
                    SetNodeIcon(node, icon);
                }
            }
        }

        /// <summary>
        /// Chooses a device icon from the channel and device enabled flags, the connection state
        /// and the data block alarm sum, and sets it on the UI thread. If either flag is not 1, the
        /// plain icon is used.
        /// </summary>
        private void UpdateTreeNodeWithDeviceStatus(
            ICSDrvClassLibrary.CICSDrvDevice deviceObject,
            RadTreeNode node)
        {
            Image icon;
            if ((deviceObject.Channel.EnabledNum == 1) & (deviceObject.EnabledNum == 1))
            {
                // The error icon is used when the connection state class and number are both
                // non-zero, or when any data block alarm is summed up. Example: class 2, number 0
                // and no alarm sum gives the plain icon.
                if (((deviceObject.ConnStateClass != 0) & (deviceObject.ConnStateNum != 0)) | (deviceObject.DataBlockSumAlm == true))
                {
                    icon = IconsFormMain.Device_Error_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else
                {
                    if (deviceObject.DataBlockSumAlm == true)
                    {
                        icon = IconsFormMain.Device_Warning_16x16;
                        if (this.InvokeRequired == true)
                        {
                            this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                        }
                        else
                        {
                            SetNodeIcon(node, icon);
                        }
                    }
                    else
                    {
                        icon = IconsFormMain.Device_16x16;
                        if (this.InvokeRequired == true)
                        {
                            this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                        }
                        else
                        {
                            SetNodeIcon(node, icon);
                        }
                    }
                }
            }
            else
            {
                icon = IconsFormMain.Device_16x16;
                if (this.InvokeRequired == true)
                {
                    this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                }
                else
                {
                    SetNodeIcon(node, icon);
                }
            }
        }

        /// <summary>
        /// Chooses a channel icon. Enabled channels show error or plain depending on the device
        /// alarm sum. Disabled channels show the license icon when unlicensed and otherwise the
        /// plain icon.
        /// </summary>
        private void UpdateTreeNodeWithChannelStatus(
            ICSDrvClassLibrary.CICSDrvChannel channelObject,
            RadTreeNode node)
        {
            Image icon;
            if (channelObject.EnabledNum == 1)
            {
                if (channelObject.DevSumAlarm == true)
                {
                    icon = IconsFormMain.Channel_Error_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else
                {
                    icon = IconsFormMain.Channel_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
            }
            else
            {
                if (channelObject.LicensedNum == 0) // This channel is unlicensed.
                {
                    icon = IconsFormMain.Channel_License_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
                else // This channel is just disabled.
                {
                    icon = IconsFormMain.Channel_16x16;
                    if (this.InvokeRequired == true)
                    {
                        this.BeginInvoke(new TreeViewNodeUpdateHelper(this.SetNodeIcon), new object[] { node, icon });
                    }
                    else
                    {
                        SetNodeIcon(node, icon);
                    }
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread; the status methods call it directly only when InvokeRequired
        /// is false and otherwise post it through BeginInvoke.
        /// </summary>
        private void SetNodeIcon(RadTreeNode node, Image icon)
        {
            node.Image = icon;
        }
        #endregion

        #region Public Functions / Methods
        #region Driver connection/disconnection
        //'********************************************************************************************
        //' Connects to the driver in the background
        //'********************************************************************************************
        public virtual bool ConnectToDriverBackground()
        {
            bool rtn;
            string stringBuf;

            rtn = false;
            try
            {
                // StopAndDisconnect drops the driver object, so a reconnect creates a new one.
                if (icsDrv == null) icsDrv = CreateICSDrv();
                // Initialize runs even when the driver object already exists, for example after an
                // earlier failed connect.
                icsDrv.Initialize();
                if ((icsDrv != null) && (icsDrv.Last_COM_HResult == 0))
                {
                    // A new log server is created on each successful initialization and replaces
                    // any earlier one in icsDrvMessageServer, which the status tick then reads
                    // filter words from.
                    icsDrvMessageServer = new CICSFormMain.CLogViewerServer(this);
                    int lastError = 0;
                    logViewerActive = true;
                    // The cookie is passed by ref so the driver can return the registration handle
                    // that the later disconnect passes back.
                    lastError = icsDrv.ConnectToLogViewer(icsDrvMessageServer, ref icsDrvMessageServerCookie);
                    if (lastError != 0)
                    {
                        // {0:X} prints the error in hexadecimal without a 0x prefix, so a negative
                        // HRESULT shows as its eight hex digits.
                        stringBuf = string.Format("Failed to connect to " + ICSDrvClassLibrary.CICSDrv.DrvAcronym + "Drv log viewer interface! Error = {0:X}", lastError);
                        ICSErrorLogger.CErrorLogger.LogError(stringBuf);
                        Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, stringBuf);
                    }
                    else
                    {
                        // The wait-state handler is attached only after a successful connection,
                        // which is also the only path that returns true.
                        icsDrvMessageServer.ServerWaitStateChanged += new ServerWaitStateChangedEventHandler(LogViewerServer_ServerWaitStateChanged);
                        rtn = true;
                    }
                }
                else
                {
                    stringBuf = string.Format("Failed to connect to " + ICSDrvClassLibrary.CICSDrv.DrvAcronym + "Drv! Last COM error = {0:X}", icsDrv.Last_COM_HResult);
                    ICSErrorLogger.CErrorLogger.LogError(stringBuf);
                    Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, stringBuf);
                }
            }
            catch (Exception ex)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:ConnectToDriverBackground!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Disconnects from the driver in the background
        //'********************************************************************************************
        public void DisconnectFromDriverBackground()
        {
            try
            {
                if (icsDrv != null)
                {
                    logViewerActive = true;
                    icsDrv.DisconnectFromLogViewer(icsDrvMessageServerCookie);
                    // The cookie is reset to 0x80000000 after every disconnect, so it no longer
                    // holds the old registration handle.
                    icsDrvMessageServerCookie = 0x80000000;
                    if (icsDrvMessageServer != null)
                    {
                        // Removing a newly built delegate works because delegates compare equal
                        // when they share target and method.
                        icsDrvMessageServer.ServerWaitStateChanged -= new ServerWaitStateChangedEventHandler(LogViewerServer_ServerWaitStateChanged);
                    }
                    icsDrv.Deinitialize();
                    icsDrv = null;
                }
            }
            catch (Exception ex)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:DisconnectFromDriverBackground!\nSee Log File for detailed information");
            }
        }
        #endregion

        #region Driver Process Handling
        //'********************************************************************************************
        //' Kill the driver process
        //'********************************************************************************************
        public bool DriverProcessKill(int processId, out int lastWin32Error)
        {
            bool rtn;
            Process ICSdrvProcess;

            lastWin32Error = 0;
            rtn = false;
            try
            {
                ICSdrvProcess = null;
                try
                {
                    // GetProcessById throws when no process has that ID; the empty catch turns
                    // that into a null process and the not-running path.
                    ICSdrvProcess = Process.GetProcessById(processId);
                }
                catch (Exception)
                { }

                if (ICSdrvProcess != null)
                {
                    try
                    {
                        ICSdrvProcess.Kill();
                        // There is no timeout, so the UI thread waits here until the process is
                        // gone.
                        while (!ICSdrvProcess.HasExited)
                        {
                            System.Threading.Thread.Sleep(250);
                        }
                    }
                    catch (Exception ex)
                    {
                        ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                        RadMessageBox.Show(this, Properties.Strings.KillProcessFailed, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                    }

                    rtn = true;
                }
                else
                {
                    rtn = true;
                }
            }
            catch (Exception ex1)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex1, string.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:DriverProcessKill!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Stops the driver as a service
        //'********************************************************************************************
        public bool DriverServiceStop(int processId, out int lastWin32Error)
        {
            bool rtn;
            Process ICSdrvProcess;

            lastWin32Error = 0;
            rtn = false;
            try
            {
                ICSdrvProcess = null;
                try
                {
                    ICSdrvProcess = Process.GetProcessById(processId);
                    if (ICSdrvProcess != null)
                    {
                        // The service helper's state message is discarded; only its result and
                        // Win32 error code are used.
                        if (GalvaVan.Utilities.UI.CServiceManager.StopService(ICSDrvClassLibrary.CICSDrv.DrvAcronym + "Drv", out _, out lastWin32Error))
                        {
                            // No timeout: if the service reports stopped but the process keeps
                            // running, the caller blocks here.
                            while (!ICSdrvProcess.HasExited)
                            {
                                System.Threading.Thread.Sleep(250);
                            }
                            rtn = true;
                        }
                        else
                        {
                            ICSErrorLogger.CErrorLogger.LogError(string.Format(Properties.Strings.StopServiceFailed, ICSDrvClassLibrary.CICSDrv.DrvAcronym));
                            rtn = false;
                        }
                    }
                }
                catch (Exception)
                {
                    rtn = true;
                }
            }
            catch (Exception ex1)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex1, string.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:DriverServiceStop!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Begins the service for driver
        //'********************************************************************************************
        public bool DriverServiceStart()
        {
            bool rtn;
            string stateMessage;
            int lastWin32Error;

            rtn = false;
            try
            {
                if (GalvaVan.Utilities.UI.CServiceManager.StartService(ICSDrvClassLibrary.CICSDrv.DrvAcronym + "Drv", out stateMessage, out lastWin32Error))
                {
                    rtn = true;
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:DriverServiceStart!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Register/Unregister the driver
        //'********************************************************************************************
        public bool DriverRegister(string regCmdLine, ref int exitCode)
        {
            bool rtn;
            Process rProcess;
            ProcessStartInfo rInfo;

            rtn = false;
            rProcess = new Process();
            rInfo = new ProcessStartInfo(ICSDrvClassLibrary.CICSDrv.DrvAcronym + "Drv.exe", regCmdLine);
            // The executable is located relative to the application's base directory, not the
            // current working directory.
            rInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            rProcess.StartInfo = rInfo;
            rProcess.Start();
            rProcess.WaitForExit();
            // The exit code must be read before Close, which releases the process resources.
            exitCode = rProcess.ExitCode;
            rProcess.Close();
            return (true);
        }
        #endregion

        #region OPC UA Server Process Handling
        //'********************************************************************************************
        //' Stops the OPC UA Server as a service
        //'********************************************************************************************
        public bool OPCUAServiceStop(out int lastWin32Error)
        {
            bool rtn;

            lastWin32Error = 0;
            rtn = false;
            try
            {
                if (GalvaVan.Utilities.UI.CServiceManager.StopService(ICSDrvClassLibrary.CICSDrv.DrvAcronym + "OPCUAServer", out _, out lastWin32Error))
                {
                    rtn = true;
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:OPCUAServiceStop!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Begins the OPC UA Server as a service
        //'********************************************************************************************
        public bool OPCUAServiceStart(out int lastWin32Error)
        {
            bool rtn;

            lastWin32Error = 0;
            rtn = false;

            try
            {
                if (GalvaVan.Utilities.UI.CServiceManager.StartService(ICSDrvClassLibrary.CICSDrv.DrvAcronym + "OPCUAServer", out _, out lastWin32Error))
                {
                    rtn = true;
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:OPCUAServiceStart!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Reload the OPC UA Server
        //'********************************************************************************************
        public bool OPCUAServerReload()
        {
            bool rtn;
            OPCUAClassLibrary.OPCUAErrors.CServiceError serviceError;

            rtn = false;
            try
            {
                if (opcUASrv != null)
                {
                    serviceError = opcUASrv.ReloadServer();
                    if (serviceError.Status == OPCUAClassLibrary.OPCUAErrors.EBaseStatusCode.Success)
                    {
                        rtn = true;
                    }
                    else
                    {
                        string errorString = ICSForms.CGuiUtils.GetOPCUAErrorText(serviceError);
                        ICSErrorLogger.CErrorLogger.LogError(errorString);
                        Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, errorString, null, true);
                        rtn = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ICSErrorLogger.CErrorLogger.LogException(ex, System.String.Empty);
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, " Exception in FormMain:OPCUAServiceRestart!\nSee Log File for detailed information");
            }
            return (rtn);
        }

        //'********************************************************************************************
        //' Connectes the GUI as client to the OPC UA Server
        //'********************************************************************************************
        private void ConnectToOPCUASrv()
        {
            if (opcUASrv == null)
            {
                opcUASrv = new OPCUAClassLibrary.COPCUASrv();
                opcUASrv.Initialize(this, ICSDrvClassLibrary.CICSDrv.DrvAcronym, appConfig.OPCUASrv_Port);
            }
        }

        //'********************************************************************************************
        //' Disconnects the GUI as client to the OPC UA Server
        //'********************************************************************************************
        private void DisconnectFromOPCUASrv()
        {
            if (opcUASrv != null)
            {
                opcUASrv.Deinitialize();
            }
        }
        #endregion

        #region Background threads
        //'********************************************************************************************
        //' Creates a thread pool for processing threads running as backround services
        //'********************************************************************************************
        private void StartBackgroundThreads()
        {
            try
            {
                backgroundThreads = new CBackgroundThreads();
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex);
                backgroundThreads = null;
            }
        }
        #endregion

        /// <summary>
        /// Empties the driver's channel list and both object lookup dictionaries, by name and by
        /// ID. icsDrv must not be null when this is called.
        /// </summary>
        private void ClearDictionariesAndLists()
        {
            icsDrv.ClearChannelList();
            icsDrv.ObjectNameDictionary.Clear();
            icsDrv.ObjectIdDictionary.Clear();
        }
        #endregion

        #region Private Subs
        //'********************************************************************************************
        //' Show the progress bar
        //'********************************************************************************************
        private void ShowProgressBar()
        {
            progressBar.Top = this.Height / 2;
            progressBar.Left = this.Width / 2;
            progressBar.Show();
        }

        //'********************************************************************************************
        //' Hide the progress bar
        //'********************************************************************************************
        private void HideProgressBar()
        {
            progressBar.Hide();
        }
        #endregion
    }
}
