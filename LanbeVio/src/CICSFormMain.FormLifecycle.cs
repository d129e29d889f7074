/*
 * Drives the main form's lifecycle and its log viewer grid. When the form is first shown it builds
 * the message list columns, starts the background threads and connects to the driver; only if that
 * connection succeeds does it load the tree view, optionally connect to the OPC UA server and
 * start the status timer. On closing it offers to save an unsaved configuration, shows a wait
 * message and stops threads and connections through StopAndDisconnect. Each log level toggle
 * button keeps two things in step: a grid FilterDescriptor kept in the button's Tag, and the
 * matching filter flag on the message server. The power tool reinit and deinit handlers move
 * themselves onto the UI thread and then rebuild or tear down the driver connection in a fixed
 * order.
 */
using System;
using System.Windows.Forms;
using ICSErrorLogger;
using ICSClassLibrary;
using System.Collections.Generic;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.Data;
using System.Drawing;
using ICSForms;
using Telerik.WinControls;
using OPCUAClassLibrary;
using ICSDrvClassLibrary;
using System.Linq.Expressions;


namespace LanbeVio
{
    public partial class CICSFormMain : RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
    {
        private void RadFormMain_Shown(object sender, EventArgs e)
        {
            try
            {
                if (!DesignMode)
                {
                    // Setting TopMost on and then off again brings the form to the front once,
                    // without leaving it above other windows afterwards.
                    this.TopMost = true;
                    this.Activate();
                    this.TopMost = false;
                    // The driver config window is only created and set up here, not docked.
                    // CloseAndDispose means closing it disposes the instance, so it must be
                    // created again before it can be reused.
                    this.DockWindowDrvConfig = new Telerik.WinControls.UI.Docking.DocumentWindow();
                    this.DockWindowDrvConfig.Text = Properties.Strings.DockWindowNameDriverConfig;
                    this.DockWindowDrvConfig.Name = Properties.Strings.DockWindowNameDriverConfig;
                    this.DockWindowDrvConfig.CloseAction = Telerik.WinControls.UI.Docking.DockWindowCloseAction.CloseAndDispose;
                    this.DockWindowDrvConfig.DocumentButtons = DocumentStripButtons.None;

                    this.gridViewMessageList.DataSource = messageListGridItems;

                    // Binding the data source above may already have generated columns. They are
                    // cleared here and auto generation is turned off below, so only the columns
                    // added by hand appear.
                    this.gridViewMessageList.MasterTemplate.Columns.Clear();
                    this.gridViewMessageList.ShowRowHeaderColumn = false;
                    this.gridViewMessageList.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
                    // Filtering is enabled but the filter row stays hidden, so rows are filtered
                    // only by the descriptors the log level toggle buttons add.
                    this.gridViewMessageList.EnableFiltering = true;
                    this.gridViewMessageList.ShowFilteringRow = false;
                    this.gridViewMessageList.MasterTemplate.EnableFiltering = true;
                    this.gridViewMessageList.AutoGenerateColumns = false;

                    gridViewMessageList.TableElement.TableHeaderHeight = EVENT_LIST_ROW_HEIGHT;
                    gridViewMessageList.TableElement.RowHeight = EVENT_LIST_ROW_HEIGHT;

                    // Column names come from the bound CMessageListGridItem properties through an
                    // expression, so a property rename cannot leave a column bound to a stale
                    // name. The hidden Type column is the field the level filters compare against.
                    GridViewTextBoxColumn columnType = new GridViewTextBoxColumn(gridViewMessageList.GetPropertyName(() => CMessageListGridItem.dummy.Type));
                    columnType.IsVisible = false;
                    this.gridViewMessageList.Columns.Add(columnType);

                    GridViewImageColumn columnLogTypeIcon = new GridViewImageColumn(gridViewMessageList.GetPropertyName(() => CMessageListGridItem.dummy.TypeIcon));
                    columnLogTypeIcon.HeaderText = "";
                    columnLogTypeIcon.MinWidth = 30;
                    columnLogTypeIcon.MaxWidth = 30;
                    this.gridViewMessageList.Columns.Add(columnLogTypeIcon);

                    GridViewTextBoxColumn columnLogLineCount = new GridViewTextBoxColumn(gridViewMessageList.GetPropertyName(() => CMessageListGridItem.dummy.LogLineCount));
                    columnLogLineCount.HeaderText = Properties.Strings.Count_HeaderText;
                    columnLogLineCount.MinWidth = 50;
                    columnLogLineCount.MaxWidth = 50;
                    this.gridViewMessageList.Columns.Add(columnLogLineCount);

                    GridViewTextBoxColumn columnTimeStamp = new GridViewTextBoxColumn(gridViewMessageList.GetPropertyName(() => CMessageListGridItem.dummy.TimeStamp));
                    columnTimeStamp.HeaderText = Properties.Strings.TimeStamp_HeaderText;
                    columnTimeStamp.MinWidth = 130;
                    columnTimeStamp.MaxWidth = 180;
                    this.gridViewMessageList.Columns.Add(columnTimeStamp);

                    GridViewTextBoxColumn columnMessage = new GridViewTextBoxColumn(gridViewMessageList.GetPropertyName(() => CMessageListGridItem.dummy.Message));
                    columnMessage.HeaderText = Properties.Strings.Message_HeaderText;
                    this.gridViewMessageList.Columns.Add(columnMessage);

                    // Custom sorting is required because the TimeStamp cells would otherwise sort
                    // as text; GridViewMessageList_CustomSorting compares them as parsed dates.
                    this.gridViewMessageList.EnableCustomSorting = true;
                    this.gridViewMessageList.CustomSorting += GridViewMessageList_CustomSorting;


                    // Background threads start before the driver connection is tried. If
                    // ConnectToDriverBackground returns false, the tree view, OPC UA and the
                    // status timer are skipped, but the row heights at the end are still set.
                    StartBackgroundThreads();
                    if (ConnectToDriverBackground())
                    {
                        InitializeTreeViewAndStartDialog();

                        // connect to the OPCUA Server
                        if (appConfig.OPCUASrv_Port > 0)
                        {
                            ConnectToOPCUASrv();

                            CUAObjectBase.ICSDrvOPCUAWrapper.OPCUAClientThread.ConnectionStateChanged += OnOPCUAConnectionStateChanged;
                            // The handler is called once by hand with the disconnected state, so
                            // the UI starts out showing "disconnected" until the client thread
                            // reports a real change.
                            OnOPCUAConnectionStateChanged(this, COPCUAClientThread.EUAConnectionState.Discconnected);
                        }

                        // init cyclic status bits scanner
                        InitStatusUpdate();
                    }

                    // fit row height to ribbon bar height
                    gridViewUnresIOAddresses.TableElement.RowHeight = EVENT_LIST_ROW_HEIGHT;
                    gridViewUnresIOAddresses.TableElement.FilterRowHeight = EVENT_LIST_ROW_HEIGHT;
                }
            }
            catch (Exception excep)
            {
                // Any startup failure is logged, reported in a message box and then closes the
                // form, because the application cannot run half initialised.
                CErrorLogger.LogException(excep);
                RadMessageBox.Show(this, Properties.Strings.Abort_Error + CErrorLogger.SeeLogs, Properties.Strings.Initialization_Error, MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                this.Close();
            }
        }

        /// <summary>
        /// Orders two message rows by their TimeStamp cell text, parsed with DateTime.TryParse in
        /// the current culture. For example, 09:00:05 against 09:00:10 gives -1, and the reverse
        /// gives 1. If either text fails to parse, SortResult is not set by this handler.
        /// </summary>
        private void GridViewMessageList_CustomSorting(object sender, GridViewCustomSortingEventArgs e)
        {
            String popertyNameTimeStamp = gridViewMessageList.GetPropertyName(() => CMessageListGridItem.dummy.TimeStamp);
            String logViewercol1Value = e.Row1.Cells[popertyNameTimeStamp].Value.ToString();
            String logViewerCol2Value = e.Row2.Cells[popertyNameTimeStamp].Value.ToString();
            if (DateTime.TryParse(logViewercol1Value, out DateTime timestampObj1))
            {
                if (DateTime.TryParse(logViewerCol2Value, out DateTime timestampObj2))
                {
                    if (timestampObj1 > timestampObj2)
                    {
                        e.SortResult = 1;
                    }
                    else if (timestampObj1 < timestampObj2)
                    {
                        e.SortResult = -1;
                    }
                    else
                    {
                        e.SortResult = 0;
                    }
                }
            }
        }
        /// <summary>
        /// The save prompt appears only when a driver object exists and its last COM HRESULT is 0.
        /// Next comes the wait box, then the driver, OPC UA and EDA flags are all passed as true so
        /// everything shuts down.
        /// </summary>
        private void RadFormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // disconnect from driver
            if (icsDrv != null && icsDrv.Last_COM_HResult == 0)
            {
                CheckForDirtyConfigurationAndSaveIfRequired();
            }

            // message box
            this.DisplayWaitMessageBox(CLogViewerServer.EDisplayActions.displayWaitMsg, "Main Form", Properties.Strings.ProgramIsTerminating);

            // stop all threads and disconnect from driver and OPCUA server
            this.StopAndDisconnect(true, true, true);
        }
        /// <summary>
        /// Removes the wait message that FormClosing displayed.
        /// </summary>
        private void RadFormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // message box
            this.DisplayWaitMessageBox(CLogViewerServer.EDisplayActions.clearWaitMsg, "Main Form", "");
        }
        /// <summary>
        /// This is a one-shot Application.Idle handler. It unsubscribes itself first so the wait
        /// form is closed only on the first idle pass after loading.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            Application.Idle -= OnLoaded;
            this.WaitForm.Close();
        }
        /// <summary>
        /// Keeps the ribbon title equal to the configuration file name, adding a star while the
        /// file is unsaved. Trace with "a.xml" unsaved: if the title is something else, it becomes
        /// "a.xml" with no star. On the next call the title starts with "a.xml", so the target is
        /// "a.xml*" and the title is updated. Once the file is saved, the target is "a.xml" again.
        /// An empty file name leaves the title unchanged.
        /// </summary>
        private void SetConfigFilePathInWindowHeader()
        {
            String configFileName = icsDrv.FullConfigurationFileName;

            if (String.IsNullOrEmpty(configFileName) == false)
            {
                if (this.ribbonBar.Text.StartsWith(configFileName))
                {
                    if (icsDrv.FileSaved == false) configFileName += "*"; // added star to filename to indicated unsaved data
                }
                // The comparison avoids setting the title when it has not changed.
                if (this.ribbonBar.Text != configFileName) this.ribbonBar.Text = configFileName;
            }
        }
        private void RemoveOldestMessageFromLogViewer()
        {
            try
            {
                // Calls from other threads are re-posted to the UI thread with BeginInvoke and
                // return at once, because the bound list must only change on the UI thread.
                if (InvokeRequired)
                {
                    BeginInvoke(new RemoveOldestMessageFromLogViewerHelper(RemoveOldestMessageFromLogViewer));
                }
                else
                {
                    // Removes at most one item, the one at index 0, per call. A list that is
                    // several lines over Gp_View_Max_Lines needs that many calls to get back to
                    // the limit.
                    if (this.messageListGridItems.Count > this.AppConfig.Gp_View_Max_Lines)
                    {
                        this.messageListGridItems.RemoveAt(0);
                    }
                }
            }
            catch (Exception e)
            {
                CErrorLogger.LogException(e, String.Empty);
                RadMessageBox.Show(this, CErrorLogger.GetGenericError(), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// Turning a level on removes the exclusion filter stored in the button's Tag and turns the
        /// server flag back on. Turning it off adds an IsNotEqualTo filter for that level and turns
        /// the flag off. The Tag is what links the two states, so it must not be used for anything
        /// else on these buttons.
        /// </summary>
        private void btnLogViewerFilterToggle_ToggleStateChanging(object sender, StateChangingEventArgs args)
        {
            try
            {
                RadToggleButton buttonSender = sender as RadToggleButton;
                if (args.NewValue == Telerik.WinControls.Enumerations.ToggleState.On)
                {
                    if (buttonSender.Tag != null)
                    {
                        FilterDescriptor tag = buttonSender.Tag as FilterDescriptor;
                        if (tag != null)
                        {
                            // BeginUpdate and EndUpdate around the change make the grid refilter
                            // once instead of after each step.
                            this.gridViewMessageList.FilterDescriptors.BeginUpdate();
                            this.gridViewMessageList.FilterDescriptors.Remove(tag);
                            this.gridViewMessageList.FilterDescriptors.EndUpdate();
                            buttonSender.Tag = null;
                        }
                    }

                    if (sender == this.btnLogViewerError) icsDrvMessageServer.SetFilterErrors(true);
                    if (sender == this.btnLogViewerWarning) icsDrvMessageServer.SetFilterWarnings(true);
                    if (sender == this.btnLogViewerInformation) icsDrvMessageServer.SetFilterInfos(true);
                    if (sender == this.btnLogViewerDebug1) icsDrvMessageServer.SetFilterDebug1(true);
                }
                else if (args.NewValue == Telerik.WinControls.Enumerations.ToggleState.Off)
                {
                    this.gridViewMessageList.FilterDescriptors.BeginUpdate();
                    FilterDescriptor filter = new FilterDescriptor();
                    // "Type" must match the name of the hidden Type column built in
                    // RadFormMain_Shown, or the filter will not match any column.
                    filter.PropertyName = "Type";
                    filter.Operator = FilterOperator.IsNotEqualTo;
                    filter.IsFilterEditor = true;
                    if (sender == this.btnLogViewerError)
                    {
                        // The filter compares against the Int32 value of the error level, so the
                        // Type cell must hold that same numeric value for the row to be hidden.
                        filter.Value = (Int32)CICSDrvErrorHeader.ERROR_LEVELS.ERROR;
                        icsDrvMessageServer.SetFilterErrors(false);
                    }
                    if (sender == this.btnLogViewerWarning)
                    {
                        filter.Value = (Int32)CICSDrvErrorHeader.ERROR_LEVELS.WARNING;
                        icsDrvMessageServer.SetFilterWarnings(false);
                    }
                    if (sender == this.btnLogViewerInformation)
                    {
                        filter.Value = (Int32)CICSDrvErrorHeader.ERROR_LEVELS.INFORMATION;
                        icsDrvMessageServer.SetFilterInfos(false);
                    }
                    if (sender == this.btnLogViewerDebug1)
                    {
                        filter.Value = (Int32)CICSDrvErrorHeader.ERROR_LEVELS.DEBUG1;
                        icsDrvMessageServer.SetFilterDebug1(false);
                    }
                    this.gridViewMessageList.FilterDescriptors.Add(filter);
                    this.gridViewMessageList.FilterDescriptors.EndUpdate();

                    // The new descriptor is kept so the On branch can later remove exactly this
                    // filter instance.
                    buttonSender.Tag = filter;
                }
            }
            catch (Exception e)
            {
                CErrorLogger.LogException(e, String.Empty);
                RadMessageBox.Show(this, CErrorLogger.GetGenericError(), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// Empties the list and resets the counters. The line counter restarts at 1 while the per
        /// level counts restart at 0, and the four button captions are redrawn with the zero
        /// counts.
        /// </summary>
        private void btnLogViewerClear_Click(object sender, EventArgs e)
        {
            this.messageListGridItems.Clear();
            this.logLineCount = 1;
            this.logErrorLines = 0;
            this.logWarningLines = 0;
            this.logInfoLines = 0;
            this.logLinesDebug1 = 0;
            this.btnLogViewerInformation.Text = String.Format(Properties.Strings.LogViewerBtnInfo, this.logInfoLines);
            this.btnLogViewerWarning.Text = String.Format(Properties.Strings.LogViewerBtnWarning, this.logWarningLines);
            this.btnLogViewerError.Text = String.Format(Properties.Strings.LogViewerBtnError, this.logErrorLines);
            this.btnLogViewerDebug1.Text = String.Format(Properties.Strings.LogViewerBtnDebug1, this.logLinesDebug1);
        }
        private void logViewerButtonPausePlay_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            // The On state means the view is paused, so the button offers Play/Display. The Off
            // state shows Pause and writes an empty Info entry so the grid refreshes with whatever
            // came in meanwhile.
            if (this.logViewerButtonPausePlay.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On)
            {
                this.logViewerButtonPausePlay.Image = IconsFormMain.Play;
                this.logViewerButtonPausePlay.Text = Properties.Strings.Display;
            }
            else
            {
                this.logViewerButtonPausePlay.Image = IconsFormMain.Pause;
                this.logViewerButtonPausePlay.Text = Properties.Strings.Pause;
                // update screen
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Info, String.Empty, null, false, false);
            }
        }
        private void gridViewUnresIOAddresses_DataBindingComplete(object sender, GridViewBindingCompleteEventArgs e)
        {

        }
        private void btnUnresAddressListRefresh_Click(object sender, EventArgs e)
        {
            UpdateUnresIOAddressList();
        }
        private void btnUnresAddressListClear_Click(object sender, EventArgs e)
        {
            ClearUnresIOAddressList();
        }
        /// <summary>
        /// The base form reads nothing and reports false; a derived form can override this to load
        /// its configuration.
        /// </summary>
        protected virtual Boolean ReadAppConfig()
        {
            return false;
        }
        /// <summary>
        /// A failure to create the error message object goes to the log viewer instead of being
        /// thrown, so startup continues with icsDrvErrors left unset.
        /// </summary>
        private void InitICSDrvErrorMsgDll()
        {
            try
            {
                this.icsDrvErrors = new CICSDrv_Errors();
            }
            catch (Exception e)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(), e);
            }
        }
        #region Background/Status Update handling
        /// <summary>
        /// Attaches the tick handler and starts the status timer. StopAndDisconnect stops the timer
        /// when the driver is disconnected.
        /// </summary>
        private void InitStatusUpdate()
        {
            try
            {
                this.timerStatusUpdate.Tick += new EventHandler(timerStatusUpdate_Tick);
                this.timerStatusUpdate.Start();
            }
            catch (Exception e)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(), e);
            }
        }
        #endregion

        #region ICSDrvWrapper.Main Form.dll interface
        /// <summary>
        /// The power tool has read a new configuration file and reallocated the objects in the dll; so reattach to the driver
        /// </summary>
        private void PowerToolReinitWithNewConfig()
        {
            if (InvokeRequired)
            {
                // Re-posts itself to the UI thread, because the tree view and dock windows must
                // only be touched there.
                BeginInvoke(new InitICSDrvConnectionHelper(PowerToolReinitWithNewConfig));
            }
            else
            {
                // start bacground threads
                StartBackgroundThreads();
                // first: load the new dll or not loadable message
                if (ConnectToDriverBackground())
                {
                    // second: init the treeview with or without message
                    InitializeTreeViewAndStartDialog();
                    // third: init cyclic status bits scanner
                    this.InitStatusUpdate();
                }
            }
        }
        /// <summary>
        /// The power tool wants to write a new configuration; we need to free the object's handle bevore - also update the Main Form GUI and disable the GUI treeview event handlers
        /// </summary>
        private void PowerToolDeinitFromOldConfig()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DeinitICSDrvConnectionHelper(PowerToolDeinitFromOldConfig));
            }
            else
            {
                // The save prompt must run before the old configuration objects are released
                // below, otherwise unsaved changes would be lost.
                if (icsDrv != null && icsDrv.Last_COM_HResult == 0)
                {
                    CheckForDirtyConfigurationAndSaveIfRequired();
                }

                // remove events first!
                TreeView_ClearAndLoadRootEntry(icsDrv);
                // close dock windows
                this.CloseAllDockWindows();
                // clear dictionaries
                this.ClearDictionariesAndLists();
                // stop all threads and disconnect from driver
                this.StopAndDisconnect(true, false, false);
            }
        }
        /// <summary>
        /// Asks once whether an unsaved configuration should be saved and saves it only on Yes. The
        /// caller must make sure icsDrv is not null, since it is read without a check.
        /// </summary>
        private void CheckForDirtyConfigurationAndSaveIfRequired()
        {
            if (icsDrv.FileSaved == false)
            {
                DialogResult result = RadMessageBox.Show(this, Properties.Strings.IODrvConfNotSaved, "", MessageBoxButtons.YesNo, RadMessageIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    // save current configuration to xml file
                    icsDrv.SaveConfigurationOnline();
                }
            }
        }
        #endregion
        /// <summary>
        /// Each flag stops one part on its own. On the driver path, logViewerActive is cleared and
        /// the timer and background threads are stopped before disconnecting, so nothing polls the
        /// driver while it is being released.
        /// </summary>
        public virtual void StopAndDisconnect(Boolean disconnectFromICSDrv, Boolean disconnectFromOPCUASrv, Boolean disconnectFromEDA)
        {
            if (disconnectFromICSDrv)
            {
                logViewerActive = false;
                this.timerStatusUpdate.Stop();
                // close background thread for ICSDrv_DLLWrapped.dll and udt/device/vi tags update
                if (this.backgroundThreads != null)
                    this.backgroundThreads.Stop();
                // disconnect from driver
                this.DisconnectFromDriverBackground();
            }
            if (disconnectFromOPCUASrv)
            {
                this.DisconnectFromOPCUASrv();
            }
        }
    }
}
