/*
 * Runs the driver-level configuration page: it shows a driver object's static information, its
 * channels in a grid, its symbol table and its live statistics. InitializeData fills the page from
 * a CICSDrv and subscribes to driver and channel events, so the grid follows later list, name and
 * property changes. Grid edits are checked against the live channel object fetched by ID through
 * CICSFormMain.GetObjectByIDStatic. A shared initialization flag, saved and restored through
 * ourStack, keeps programmatic cell writes out of ValueChanging validation. Once a second the
 * timer queues a ReadStatistics request while the statistics panel is open, and
 * ProcessStatisticsObject displays the result. Channel commands go to the parent form or the
 * driver object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;
using ICSErrorLogger;
using ICSDrvClassLibrary;
using ICSForms;

namespace LanbeVio {
	/// <summary>
	/// Class that provides the functionality of the driver configuration form.
	/// </summary>
	public partial class CICSFormDrvConfig : CBaseCfgForm {
        // Simple property overrides...
        public override string SymbolTableSymbolColumnHeaderText                => Properties.Strings.HeaderText_SymbolName;
        /// <summary>
        /// Each override hands the base form one of this page's designer controls or caption
        /// strings, so the shared base logic for the symbol group, the child-object grid, its
        /// context menu, the split panels and the statistics panel works on this form's controls.
        /// </summary>
        public override string SymbolTableAddressColumnHeaderText               => Properties.Strings.HeaderText_PhysAddress;
        public override RadGroupBox SymbolGroupBox                              => gbSymbols;
        public override RadButton SymbolDockWindowButton                        => btnSymbolDocWindow;
        public override RadGridView ChildObjectListGridView                     => gridViewChannels;
        public override string ChildObjectContextMenuItemText_Edit              => Properties.Strings.EditChannel;
        public override string ChildObjectContextMenuItemText_Append            => Properties.Strings.AppendChannel;
        public override string ChildObjectContextMenuItemText_InsertAbove       => Properties.Strings.InsertChannelAbove;
        public override string ChildObjectContextMenuItemText_InsertBelow       => Properties.Strings.InsertChannelBelow;
        public override string ChildObjectContextMenuItemText_Duplicate         => Properties.Strings.DuplicateChannel;
        public override string ChildObjectContextMenuItemText_Delete            => Properties.Strings.DeleteChannel;
        public override RadSplitContainer SplitContainer                        => splitContainer;
        public override SplitPanel SplitPanelUpper                              => splitPanel1;
        public override SplitPanel SplitPanelLower                              => splitPanel2;
        public override RadCollapsiblePanel StatisticsCollapsiblePanel          => collapsiblePanelStatistics;
        public override RadGroupBox StatisticsGroupBox                          => gbStatistics;
        /// <summary>
        /// This is the designer timer with a 1000 ms interval. Its Tick handler is attached in
        /// FormDrvConfig_Load, and only when a parent form is present.
        /// </summary>
        public override System.Windows.Forms.Timer StatisticsTimer {get { return timer; }}
        // Constants...
        protected ColumnGroupsViewDefinition columnGroupsView;
        /// <summary>
        /// Column names shared by column creation, cell access and the event handlers. The
        /// CN_CHAN_ID column holds each channel's DrvObjectID, and every row lookup in this class
        /// matches on that value.
        /// </summary>
        protected const string CN_CHAN_NUMBER           = "ChanNumber";
        protected const string CN_CHAN_ID               = "ObjectID";
        protected const string CN_CHAN_NAME             = "ChanName";
        protected const string CN_CHAN_DESC             = "ChanDesc";
        protected const string CN_CHAN_ENABLED          = "ChanEnabled";
        protected const string CN_CHAN_COMM_WAY         = "ChanCommWay";

        // Generic grid view columns.
        private GridViewTextBoxColumn gridViewTextBoxColumnNumber;
        /// <summary>
        /// Hidden column that carries the channel ID. Rows are found by comparing its value,
        /// converted to UInt32, against object IDs from events.
        /// </summary>
        private GridViewTextBoxColumn gridViewTextBoxColumnID;
        private GridViewTextBoxColumn gridViewTextBoxColumnName;
        private GridViewTextBoxColumn gridViewTextBoxColumnDescription;
        private GridViewCheckBoxColumn gridViewCheckBoxColumnEnabled;
        private GridViewComboBoxColumn gridViewComboBoxColumnCommWay;
        /// <summary>
        /// The driver whose page this is. It is null until InitializeData runs, and the timer, the
        /// symbol button, sorting and channel moves all use it.
        /// </summary>
        private CICSDrv driverObject;
        /// <summary>
        /// Created together with the form and docked to fill the first statistics page by the full
        /// constructor. Every statistics result is passed to it before this form fills its own
        /// fields.
        /// </summary>
        private UserControlDrvStat userControlDrvStat = new UserControlDrvStat { Dock = DockStyle.Fill };

        /// <summary>
        /// Simple constructor.
        /// </summary>
        public CICSFormDrvConfig() {
			// This constructor builds only the designer layout. Expanders, the statistics control,
			// caption formatting and help mappings are set up only by the constructor that takes a
			// parent.
			driverObject	= null;

			// Required designer variable.
			components = null;
			InitializeComponent();
		}

        /// <summary>
        /// Full constructor.
        /// </summary>
        /// <param name="parent"></param>
        public CICSFormDrvConfig(CICSFormMain parent) {
            driverObject							= null;

            // Required designer variable.
            components								= null;
            // The parent is stored before InitializeComponent. Later handlers call it for channel
            // commands, error messages, the ribbon context and the background request queue.
            this.parent								= parent;
            InitializeComponent();

            // Add members to list of GroupBox expanders (that will change a group box size from and to default when expanded due to its content).
            AddGroupBoxExpander(new CGroupBoxExpander(gbChannelList, collapsiblePanelChannels, gridViewChannels, true));
            AddGroupBoxExpander(new CGroupBoxExpander(gbSymbols, collapsiblePanelSymbols, userControlDrvSymbols, true));
            AddGroupBoxExpander(new CGroupBoxExpander(gbStatistics, collapsiblePanelStatistics, null, true) { Statistics = true });
            // The statistics user control goes on the first page, while the second page keeps the
            // designer's reference and write-queue text boxes.
            pageViewPageStat1.Controls.Add(userControlDrvStat);

            // Change some field captions...
            gbGlobalInfo.Text		= string.Format(gbGlobalInfo.Text, CICSDrv.DrvAcronym);
            lblIsConnected.Text		= string.Format(lblIsConnected.Text, CICSDrv.DrvAcronym);

            // Help context...
            CHelpHandler.AddHelpContainerControl(splitPanel1, "Server_Properties");
            CHelpHandler.AddHelpControls("Server_Properties", new Dictionary<Control, string>() {
                {	txtConfigName,						"CONFIG_NAME_FIELD"											},
                {	lblConfigName,						"CONFIG_NAME_FIELD"											},
                {	txtApplicationName,					"NAME_FIELD"												},
                {	lblApplicationName,					"NAME_FIELD"												},
                {	txtProgramPathAndName,				"PATH_FIELD"												},
                {	lblProgramPathAndName,				"PATH_FIELD"												},
                {	txtIsRunningAs,						"RUN_AS_FIELD"												},
                {	lblIsRunningAs,						"RUN_AS_FIELD"												},
                {	txtIntegrityLevel,					"INTEGRITY_LEVEL"											},
                {	lblIntegrityLevel,					"INTEGRITY_LEVEL"											},
                {	txtLicenseInfo,						"LICENSE_FIELD"												},
                {	lblLicense,							"LICENSE_FIELD"												},
                {	txtRuntimeInfo,						"LICENSE_FIELD"												},
                {	txtLicenseOptions,					"LICENSE_OPTIONS_FIELD"										},
                {	lblLicenseOptions,					"LICENSE_OPTIONS_FIELD"										},
            });
        }

        /// <summary>
        /// Returns an empty string for this form rather than a driver or channel name.
        /// </summary>
        public override string GetObjectName() {
            return string.Empty;
        }

        /// <summary>
        /// Show the statistic values read from the driver.
        /// </summary>
        /// <param name="icsDrvObject">Driver object.</param>
        /// <param name="requestType">Type of the online request.</param>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType) {
            // The statistics control receives every request type. Only ReadStatistics results also
            // fill the reference and write-queue fields below.
            userControlDrvStat.ProcessStatisticsObject(icsDrvObject, requestType);
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics) {
                // The object is cast to CICSDrv, and its counters are shown as plain ToString text
                // with no formatting.
                CICSDrv drv                 = icsDrvObject as CICSDrv;
                txtStatRefNIO.Text          = drv.RefsNIO.ToString();
                txtStatRefOPC.Text          = drv.RefsOPC.ToString();
                txtStatRefPollStub.Text     = drv.RefsPoll.ToString();
                txtStatRefWsactask.Text     = drv.RefsFIXSAC.ToString();
                txtStatRefCimplicity.Text   = drv.RefsCIMDev.ToString();
                txtStatWriteReqPool.Text    = drv.WriteQueuePoolCurr.ToString();
                txtStatWriteReqQueue.Text   = drv.WriteQueueQueueNumCurr.ToString();
                txtStatWriteReqTotal.Text   = drv.TotalWriteRequests.ToString();
                // DrvRuntime is already a string and is shown as it is.
                txtStatDrvRuntime.Text      = drv.DrvRuntime;
            }
        }

        /// <summary>
        /// Appends the four group boxes in display order to the caller's list without clearing it,
        /// so the list must already exist.
        /// </summary>
        public override void GetAllGroupBoxesOfForm(ref List<RadGroupBox> gbes) {
            gbes.Add(gbGlobalInfo);
            gbes.Add(gbChannelList);
            gbes.Add(gbSymbols);
            gbes.Add(gbStatistics);
        }

        /// <summary>
        /// Only update License+RuntimeInfo (due to possible Parameter changes).
        /// </summary>
        /// <param name="licenseInfo"></param>
        public void UpdateLicenseAndRuntimeInfo(string licenseInfo, string licenseOptions, string runtimeInfo) {
            // Rewrites only the three license and runtime boxes, leaving the rest of the page and
            // the channel grid as they are.
            txtLicenseInfo.Text          = licenseInfo;
            txtLicenseOptions.Text       = licenseOptions;
            txtRuntimeInfo.Text          = runtimeInfo;
        }

        /// <summary>
        /// Initialize Configuration Form with data of the driver configuration.
        /// </summary>
        /// <param name="driverObject">Driver object.</param>
        /// <param name="objectTreeViewNode">The tree view node of the driver object.</param>
        public virtual void InitializeData(CICSDrv driverObject, RadTreeNode objectTreeViewNode) {
            try {
                // The old flag value is pushed before the flag is set, so the finally block
                // restores it exactly, even when this call is nested inside another
                // initialization.
                ourStack.Push(initialization);
                initialization = true;
                // Update driver properties.
                this.driverObject		    = driverObject;
                this.ObjectTreeViewNode	    = objectTreeViewNode;

                // Init static information.
                txtConfigName.Text          = driverObject.FullConfigurationFileName;
                txtApplicationName.Text     = driverObject.Name;
                txtProgramPathAndName.Text  = driverObject.ProgramPathAndName;
                // Chooses between the two localized texts from the boolean IsRunningAsService.
                txtIsRunningAs.Text			= driverObject.IsRunningAsService ? Properties.Strings.DriverIsRunningAsService : Properties.Strings.DriverIsRunningAsUserProcess;
                txtIntegrityLevel.Text      = driverObject.IntegrityLevel;
                txtLicenseInfo.Text			= driverObject.LicenseInfo;
                txtRuntimeInfo.Text			= driverObject.RuntimeModeCur;

                // Setup child grid view and get all it's members.
                gridViewChannels.BeginUpdate();
                // Columns are created only on the first call. Rows are cleared every time, so
                // calling this method again does not duplicate channels.
                AddGenericColumsToGridView();
                gridViewChannels.Rows.Clear();
                // First get all channels if not yet done.
                if(driverObject.ChannelList.Count == 0) {
                    driverObject.GetChannelList();
                }
                // Fill grid.
                foreach(CICSDrvChannel channel in driverObject.ChannelList) {
                    // Loads the channel's "Configuration" properties before its name, description,
                    // enabled state and comm way are copied into the row.
                    channel.GetPropertyValues("Configuration");
                    // AddNew appends a row to the grid, and its cells are then filled by column
                    // name.
                    GridViewRowInfo gridViewRowInfo		    = gridViewChannels.Rows.AddNew();
                    gridViewRowInfo.Height					= 25;
                    gridViewRowInfo.Cells[CN_CHAN_ID].Value	    = channel.DrvObjectID;
                    gridViewRowInfo.Cells[CN_CHAN_NAME].Value	= channel.Name;
                    gridViewRowInfo.Cells[CN_CHAN_DESC].Value	= channel.Description;
                    // EnabledNum is a short (1 or 0) and goes into the check box column.
                    gridViewRowInfo.Cells[CN_CHAN_ENABLED].Value= channel.EnabledNum;
                    gridViewRowInfo.Cells[CN_CHAN_COMM_WAY].Value = channel.CommWayName;
                    // Add property changed and name changed event handler to channel object.
                    CICSDrvChannel reqChangesChannelObject = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(channel.DrvObjectID);
                    if (reqChangesChannelObject != null) {
                        reqChangesChannelObject.PropertyValueChanged    += Channel_PropertyValueChanged;
                        reqChangesChannelObject.ObjectsNameChanged      += Channel_NameChanged;
                    }
                    // The row Tag keeps the channel. Cell formatting, editing, sorting and the
                    // channel commands all read the channel from here.
                    gridViewRowInfo.Tag					        = channel;
                }
                gridViewChannels.EndUpdate();

                // Delete and add event handler "DriverObject_ChannelListChanged" to driver object channel list.
                driverObject.ObjectListChanged      -= DriverObject_ChannelListChanged;
                driverObject.ObjectListChanged      += DriverObject_ChannelListChanged;

                // The symbol control shows six columns: validity icon, EGU type, symbol name,
                // device name, physical address and current value. The driver object is passed in
                // two parameter positions.
                userControlDrvSymbols.InitializeData(parent, driverObject, (CUserControlDrvSymbols.EGridColumns.ValidityIconColumn | CUserControlDrvSymbols.EGridColumns.EguTypeColumn | CUserControlDrvSymbols.EGridColumns.SymbolNameColumn | CUserControlDrvSymbols.EGridColumns.DeviceNameColumn | CUserControlDrvSymbols.EGridColumns.PhysAddressColumn | CUserControlDrvSymbols.EGridColumns.CurrentValueColumn), driverObject, null);
            }
            catch (Exception exc) {
                // Any exception during setup is logged, not rethrown, so the page may stay partly
                // filled.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
            }
            finally {
                // Restores the flag saved at the start, on success and after an exception alike.
                initialization = (bool)ourStack.Pop();
            }
        }

        protected virtual void AddHelpControls(string topicPostfix) {
            // The postfix is appended to the statistics topic. For example, "Main" gives the topic
            // "Server_Statistics_Main", which is used for splitPanel2 and each statistics field.
            string helpTopic = "Server_Statistics_" + topicPostfix;
            CHelpHandler.AddHelpContainerControl(splitPanel2, helpTopic);
            CHelpHandler.AddHelpControls(helpTopic, new Dictionary<Control, string>() {            
                {	txtStatRefNIO,				        "IFIX_NIO"											},
                {	lblStatRefNIO,				        "IFIX_NIO"											},
                {	txtStatRefOPC,				        "OPC_CLIENTS"										},
                {	lblStatRefOPC,				        "OPC_CLIENTS"										},
                {	txtStatRefPollStub,			        "POLL_STUB"											},
                {	lblStatRefPollStub,			        "POLL_STUB"											},
                {	txtStatRefWsactask,			        "IFIX_WSACTASK"										},
                {	lblStatRefWsactask,			        "IFIX_WSACTASK"										},
                {	txtStatRefCimplicity,		        "CIMPLICITY_HMI"									},
                {	lblStatRefCimplicity,		        "CIMPLICITY_HMI"									},
                {	txtStatWriteReqPool,		        "REQUEST_POOL"										},
                {	lblStatWriteReqPool,		        "REQUEST_POOL"										},
                {	txtStatWriteReqQueue,		        "WRITE_QUEUE"										},
                {	lblStatWriteReqQueue,		        "WRITE_QUEUE"										},
                {	txtStatWriteReqTotal,		        "TOTAL_WRITE_REQUESTS"								},
                {	lblStatWriteReqTotal,		        "TOTAL_WRITE_REQUESTS"								},
                {	txtStatDrvRuntime,		            "RUNTIME"										    },
                {	lblStatDrvRuntime,		            "RUNTIME"										    },
            });
        }

        protected override bool MoveObjectInICSDRV(int moveHandle, bool insertBefore, int targetHandle) {
            // Passes the move to the driver and returns its success flag unchanged.
            bool result = driverObject.MoveChannel(moveHandle, insertBefore, targetHandle);
            return result;
        }

        protected override void EditObject(uint objectID) {
            // Edits the channel of the first selected row, taken from its Tag, rather than the
            // objectID argument. With no selection, nothing happens.
            if (gridViewChannels.SelectedRows != null && gridViewChannels.SelectedRows.Count > 0) {
                parent.EditChannel((gridViewChannels.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID);
            }
        }

        protected override void DuplicateObject(uint objectID) {
            if (gridViewChannels.SelectedRows != null && gridViewChannels.SelectedRows.Count > 0) { 
                // Yes and No both duplicate the selected channel and differ only in the second
                // flag passed to DuplicateChannel. Cancel, or closing the box, does nothing.
                DialogResult req = RadMessageBox.Show(this, Properties.Strings.DuplicateChannelDeviceDataBlock, "", MessageBoxButtons.YesNoCancel, RadMessageIcon.Question, MessageBoxDefaultButton.Button1);
                switch (req) {
                    case DialogResult.Yes:
                        parent.DuplicateChannel((gridViewChannels.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, true, false);
                        break;
                    case DialogResult.No:
                        parent.DuplicateChannel((gridViewChannels.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false, false);
                        break;
                }
            }
            else {
                // With no row selected, a new channel is added with ID 0 as the reference, instead
                // of duplicating one.
                parent.AddChannel(0, false);
            }
        }

        protected override void AppendObject(uint objectID) {
            // Appends after the first selected channel, or with reference ID 0 when nothing is
            // selected.
            if (gridViewChannels.SelectedRows != null && gridViewChannels.SelectedRows.Count > 0) {
                parent.AddChannel((gridViewChannels.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else {
                parent.AddChannel(0, false);
            }
        }

        protected override void InsertObjectAbove(uint objectID) {
            // Inserts above the selected channel. With no selection, 0 is passed as the reference
            // ID.
            if (gridViewChannels.SelectedRows != null && gridViewChannels.SelectedRows.Count > 0) {
                parent.InsertChannel(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, (gridViewChannels.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else {
                parent.InsertChannel(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, 0, false);
            }
        }

        protected override void InsertObjectBelow(uint objectID) {
            // Same pattern as InsertObjectAbove, with INSERT_BELOW.
            if (gridViewChannels.SelectedRows != null && gridViewChannels.SelectedRows.Count > 0) {
                parent.InsertChannel(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, (gridViewChannels.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else {
                parent.InsertChannel(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, 0, false);
            }
        }

        protected override bool DeleteObject(uint objectID) {
            // Deletion uses the objectID argument directly and returns the parent's result.
            return parent.DeleteChannel(objectID);
        }

        /// <summary>
        /// Called when the channel list of the driver object has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected bool DriverObject_ChannelListChanged(object sender, CObjectListChangedEventArgs e) {
            // Keeps the grid in step with the driver's channel list. Each list operation changes
            // only the rows it affects, except Changed, which rebuilds the whole grid.
            switch (e.ListOperation) {
                // List cleared -> Remove all objects.
                case CObjectListChangedEventArgs.EListChangedAction.Reset:
                    // Tags are cleared before the rows are removed, so no removed row still points
                    // at a channel object.
                    foreach (GridViewRowInfo gridViewRow in gridViewChannels.Rows) {
                        gridViewRow.Tag = null;
                    }
                    gridViewChannels.Rows.Clear();
                    break;
                // Item deleted.
                case CObjectListChangedEventArgs.EListChangedAction.ItemDeleted:
                    GridViewRowInfo deleteRow = null;
                    foreach (GridViewRowInfo gridViewRow in gridViewChannels.Rows) {
                        // Finds the first row whose hidden ID cell equals the deleted object ID.
                        // If no row matches, the grid stays unchanged.
                        if (Convert.ToUInt32(gridViewRow.Cells[CN_CHAN_ID].Value) == e.ObjectID) {
                            deleteRow = gridViewRow;
                            break;
                        }
                    }
                    if (deleteRow != null) {
                        gridViewChannels.Rows.Remove(deleteRow);
                    }
                    break;
                // Item added.
                case CObjectListChangedEventArgs.EListChangedAction.ItemAdded:
                    // The new channel is fetched by ID. If the lookup returns null, no row is
                    // added.
                    CICSDrvChannel newChannel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(e.ObjectID);
                    if (newChannel != null) {
                        newChannel.GetPropertyValues("Configuration");
                        // Find row after the row to add.
                        CICSDrvChannel prevChannel = null, nextChannel = null;
                        // An ID of 0 means there is no neighbour on that side.
                        if (e.PreviousObjectID != 0) {
                            prevChannel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(e.PreviousObjectID);
                        }
                        if (e.NextObjectID != 0) {
                            nextChannel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(e.NextObjectID);
                        }
                        // Position rules: with only a next neighbour, or with both neighbours, the
                        // row goes at the next channel's index, so it lands before that channel.
                        // With only a previous neighbour it is appended. With neither, it goes at
                        // index 0. For example, rows with IDs 5, 7, 9 and a new channel with
                        // previous 7 and next 9 give index 2, so the order becomes 5, 7, new, 9.
                        // If the next channel's row is not found, rowPos stays 0.
                        int rowPos = 0; bool bLastPos = false;
                        if (prevChannel == null && nextChannel != null) {
                            // SingleOrDefault expects at most one row per ID and returns null when
                            // none matches.
                            GridViewRowInfo gridViewRow = gridViewChannels.Rows.SingleOrDefault(X => Convert.ToUInt32(X.Cells[CN_CHAN_ID].Value) == nextChannel.DrvObjectID);
                            if (gridViewRow != null) {
                                rowPos = gridViewRow.Index;
                            }
                        }
                        else if (prevChannel != null && nextChannel == null) {
                            bLastPos = true;
                        }
                        else if (prevChannel != null && nextChannel != null) {
                            GridViewRowInfo gridViewRow = gridViewChannels.Rows.SingleOrDefault(X => Convert.ToUInt32(X.Cells[CN_CHAN_ID].Value) == nextChannel.DrvObjectID);
                            if (gridViewRow != null) {
                                rowPos = gridViewRow.Index;
                            }
                        }
                        // The flag is raised while the new row's cells are written, so
                        // ValueChanging ignores these writes.
                        ourStack.Push(initialization);
                        initialization = true;
                        // The row is built on the master view and fully filled before it is
                        // inserted, so it appears with all its values at once.
                        GridViewDataRowInfo gridViewChannelRow	    = new GridViewDataRowInfo(gridViewChannels.MasterView);
                        gridViewChannelRow.Height					= 25;
                        gridViewChannelRow.Cells[CN_CHAN_ID].Value	= newChannel.DrvObjectID;
                        gridViewChannelRow.Cells[CN_CHAN_NAME].Value = newChannel.Name;
                        gridViewChannelRow.Cells[CN_CHAN_DESC].Value = newChannel.Description;
                        gridViewChannelRow.Cells[CN_CHAN_ENABLED].Value = newChannel.EnabledNum;
                        gridViewChannelRow.Cells[CN_CHAN_COMM_WAY].Value= newChannel.CommWayName;
                        if (!bLastPos)
                            gridViewChannels.Rows.Insert(rowPos, gridViewChannelRow);
                        else
                            gridViewChannels.Rows.Add(gridViewChannelRow);
                        initialization = (bool)ourStack.Pop();
                        // Add property changed event handler.
                        CICSDrvChannel reqChangesChannelObject = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(newChannel.DrvObjectID);
                        if (reqChangesChannelObject != null) {
                            reqChangesChannelObject.PropertyValueChanged             += Channel_PropertyValueChanged;
                        }
                        // The Tag is set after insertion, and cell formatting reads it to decide
                        // whether the row is editable.
                        gridViewChannelRow.Tag					    = newChannel;
                    }
                    break;
                // List changed totally -> Remove all objects and refill them again.
                case CObjectListChangedEventArgs.EListChangedAction.Changed:
                    // Rebuilds every row from driverObject.ChannelList in list order. Unlike
                    // InitializeData, it does not reload channel properties or attach handlers.
                    gridViewChannels.Rows.Clear();
                    foreach (CICSDrvChannel channel in driverObject.ChannelList) {
                        GridViewRowInfo gridViewRowInfo		    = gridViewChannels.Rows.AddNew();
                        gridViewRowInfo.Height					= 25;
                        gridViewRowInfo.Cells[CN_CHAN_ID].Value	= channel.DrvObjectID;
                        gridViewRowInfo.Cells[CN_CHAN_NAME].Value = channel.Name;
                        gridViewRowInfo.Cells[CN_CHAN_DESC].Value = channel.Description;
                        gridViewRowInfo.Cells[CN_CHAN_ENABLED].Value = channel.EnabledNum;
                        gridViewRowInfo.Cells[CN_CHAN_COMM_WAY].Value = channel.CommWayName;
                        gridViewRowInfo.Tag					    = channel;
                    }
                    break;
            }
            // Returns true in every case, including operations not handled here.
            return true;
        }

        /// <summary>
        /// Called when any of the channels have changed their name.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected bool Channel_NameChanged(object sender, CObjectsNameChangedEventArgs e) {
            ourStack.Push(initialization);
            // The flag is set so that renaming a cell is not treated as a user edit.
            initialization = true;
            foreach (GridViewRowInfo gridViewRow in gridViewChannels.Rows) {
                // Rows are matched by their current name text, not by ID, and only the first row
                // with the old name is renamed.
                if (gridViewRow.Cells[CN_CHAN_NAME].Value.ToString() == e.ObjectNameOld) {
                    gridViewRow.Cells[CN_CHAN_NAME].Value = e.ObjectNameNew;
                    break;
                }
            }
            initialization = (bool)ourStack.Pop();
            return true;
        }

        /// <summary>
        /// Called when any of the channels have changed a property value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected bool Channel_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e) {
            ourStack.Push(initialization);
            initialization = true;
            // The live channel is looked up by the event's object ID, and its row is found through
            // the hidden ID column.
            CICSDrvChannel channel = (CICSFormMain.GetObjectByIDStatic(e.ObjectID) as CICSDrvChannel);
            GridViewRowInfo gridViewChannelRow = null;
            foreach (GridViewRowInfo gridViewRow in gridViewChannels.Rows) {
                if (Convert.ToUInt32(gridViewRow.Cells[CN_CHAN_ID].Value) == channel.DrvObjectID) {
                    gridViewChannelRow = gridViewRow;
                    break;
                }
            }
            if (gridViewChannelRow != null) {
                // Property names come from GetPropertyName over lambda expressions rather than
                // string literals, so they follow the channel's real property names. Only the one
                // matching column is updated.
                if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => channel.Name))
                    gridViewChannelRow.Cells[CN_CHAN_NAME].Value = channel.Name;
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => channel.Description))
                    gridViewChannelRow.Cells[CN_CHAN_DESC].Value = channel.Description;
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<short>(() => channel.EnabledNum))
                    gridViewChannelRow.Cells[CN_CHAN_ENABLED].Value = channel.EnabledNum;
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<CICSDrvChannel.ECommWay_t>(() => channel.CommWay)) {
                    // A comm-way change shows the new name and sets the Tag to the current object,
                    // so cell formatting reads the new CommWaySupported state.
                    gridViewChannelRow.Cells[CN_CHAN_COMM_WAY].Value = channel.CommWayName;
                    gridViewChannelRow.Tag = channel;
                }
            }
            initialization = (bool)ourStack.Pop();
            return true;
        }

        /// <summary>
        /// Add generic columns to grid view.
        /// </summary>
        protected void AddGenericColumsToGridView() {
            try {
                // The row header is hidden and grid sorting is turned off each time this runs.
                gridViewChannels.ShowRowHeaderColumn = false;
                gridViewChannels.EnableSorting = false;
                // Columns are created only while the template has none, so repeated InitializeData
                // calls reuse the existing columns.
                if (gridViewChannels.MasterTemplate.Columns.Count == 0) {
                    gridViewTextBoxColumnNumber				        = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnNumber.HeaderText			= Properties.Strings.Number_HeaderText;
                    gridViewTextBoxColumnNumber.Name				= CN_CHAN_NUMBER;
                    gridViewTextBoxColumnNumber.Width				= 40;
                    gridViewTextBoxColumnNumber.TextAlignment       = ContentAlignment.MiddleCenter;
                    // The number column is read-only. Its text is computed in ViewCellFormatting,
                    // and the int type makes it sort numerically.
                    gridViewTextBoxColumnNumber.ReadOnly            = true;
                    gridViewTextBoxColumnNumber.DataType            = typeof(int);                                  // Added for proper sorting.

                    gridViewTextBoxColumnID					        = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnID.Name					= CN_CHAN_ID;
                    gridViewTextBoxColumnID.IsVisible				= false;

                    gridViewTextBoxColumnName				        = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnName.HeaderText			= Properties.Strings.Name_HeaderText;
                    gridViewTextBoxColumnName.Name					= CN_CHAN_NAME;
                    // The name and description editors are limited to the driver's maximum name
                    // and description lengths.
                    gridViewTextBoxColumnName.MaxLength				= CICSDrv.CONST_MAX_NAME_LEN_CHANNEL;
                    gridViewTextBoxColumnName.Width					= 80;

                    gridViewTextBoxColumnDescription				= new GridViewTextBoxColumn();
                    gridViewTextBoxColumnDescription.HeaderText	    = Properties.Strings.Description_HeaderText;
                    gridViewTextBoxColumnDescription.Name			= CN_CHAN_DESC;
                    gridViewTextBoxColumnDescription.MaxLength		= CICSDrv.CONST_MAX_OBJECT_TEXT_LEN_DESC;
                    gridViewTextBoxColumnDescription.Width			= 230;

                    gridViewCheckBoxColumnEnabled					= new GridViewCheckBoxColumn();
                    gridViewCheckBoxColumnEnabled.HeaderText	    = Properties.Strings.Enabled_HeaderText;
                    gridViewCheckBoxColumnEnabled.Name				= CN_CHAN_ENABLED;
                    gridViewCheckBoxColumnEnabled.Width				= 40;

                    gridViewComboBoxColumnCommWay					= new GridViewComboBoxColumn();
                    gridViewComboBoxColumnCommWay.HeaderText		= Properties.Strings.CommWay_HeaderText;
                    gridViewComboBoxColumnCommWay.Name			    = CN_CHAN_COMM_WAY;
                    gridViewComboBoxColumnCommWay.Width				= 160;

                    // The columns are added in this order: number, hidden ID, name, description,
                    // enabled, comm way.
                    gridViewChannels.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] {
                        gridViewTextBoxColumnNumber, gridViewTextBoxColumnID,
                        gridViewTextBoxColumnName, gridViewTextBoxColumnDescription,
                        gridViewCheckBoxColumnEnabled, gridViewComboBoxColumnCommWay
                    });
                    // Assigns the columnGroupsView field as the grid's view definition.
                    gridViewChannels.ViewDefinition = columnGroupsView;
                }
			}
			catch (Exception exc) {
				CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
			}
		}

        private void FormDrvConfig_Load(object sender, EventArgs e) {
			// The statistics Tick is attached only when a parent exists, because Tick queues
			// requests on the parent's background threads.
			if (parent != null) {
			    timer.Tick		+= timer1_Tick;
            }
		}

		private void timer1_Tick(object sender, EventArgs e) {
			// No request is queued while the statistics panel is collapsed, so closed statistics
			// create no background traffic.
			if (collapsiblePanelStatistics.IsExpanded) {
				// Builds a ReadStatistics request for this driver, with this form as the target
				// and no options. ProcessStatisticsObject is the override on this form that
				// displays ReadStatistics results.
				CICSDrvThreadMsgQueueRequests.COnlineRequest onlineRequest = new CICSDrvThreadMsgQueueRequests.COnlineRequest(CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics, driverObject, this, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption.None, null);
				parent.BackgroundThreads.ICSDrvThreadMsgQueueRequests.Add(onlineRequest);
			}
		}

        private void btnSymbolDocWindow_Click(object sender, EventArgs e) {
            // Opens the symbol dialog for the driver, which is passed as both owner and context,
            // together with the table currently loaded in the embedded symbol control.
            parent.ShowDrvSymbolDialog(this, Properties.Strings.GlobalSymbolsTabCaption, driverObject, driverObject, userControlDrvSymbols.SymbolTable);
        }

        private void gridViewChannels_Enter(object sender, EventArgs e) {
            // When the grid gets focus, the ribbon's channel actions are routed to the base
            // class's child-object handlers for this form.
            CCommonRibbonActionDelegates ctx = new CCommonRibbonActionDelegates(Properties.Strings.RibbonBarActionsChannel);
            ctx.RibbonActionButtonAppend_Click          = ChildObjectAppend_Click;
            ctx.RibbonActionButtonDuplicate_Click       = ChildObjectDuplicate_Click;
            ctx.RibbonActionButtonInsertAbove_Click     = ChildObjectInsertAbove_Click;
            ctx.RibbonActionButtonInsertBelow_Click     = ChildObjectInsertBelow_Click;
            ctx.RibbonActionButtonEdit_Click            = ChildObjectEdit_Click;
            ctx.RibbonActionButtonDelete_Click          = ChildObjectDelete_Click;
            parent.ActiveRibbonContext                  = ctx;
        }

        private void gridViewChannels_SortChanged(object sender, GridViewCollectionChangedEventArgs e) {
            // A non-null template is required. The new row order is then sent to the driver as
            // channel names in display order.
            GridViewTemplate template = e.GridViewTemplate;
            if (template != null) {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Info, Properties.Strings.ChannelListResorted, null, false, false);
                // The array is sized to the total row count and filled in ChildRows order.
                // ChildRows are the rows as shown after sorting and filtering.
                string[] sortedChannelNames = new string[template.Rows.Count];
                int nameIndex = 0;
                // Is there a channel name for every table row?
                if (template.Rows.Count == template.ChildRows.Count) {
                    // Yes, then create the sorted array to put into the driver object.
                    foreach (GridViewRowInfo gridViewRow in template.ChildRows) {
                        // Each name comes from the channel in the row Tag, so rows must carry
                        // their channel objects.
                        sortedChannelNames[nameIndex++] = (gridViewRow.Tag as CICSDrvObjectBase).Name;
                    }
                    // Only when the driver accepts the new order are listeners told about the
                    // changed child order.
                    if (driverObject.SortChannels(sortedChannelNames)) {
                        OnChildListOrderChanged(driverObject.Name, new List<string>(sortedChannelNames));
                    }
                    else {
                        // The failure message includes the driver's last COM HRESULT.
                        RadMessageBox.Show(this, string.Format(Properties.Strings.SendSortReqFailed_Error, CICSDrv.DrvAcronym, driverObject.Last_COM_HResult), "", MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else {
                    // Shown when the displayed rows differ in count from all rows, for example
                    // while a filter hides some, because a partial order cannot be sent.
                    RadMessageBox.Show(this, string.Format(Properties.Strings.UnableSendSortReq_Error, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }

        private void gridViewChannels_CellFormatting(object sender, CellFormattingEventArgs e) {
            // Only rows whose Tag is a channel are formatted, so rows without a channel keep the
            // default look.
            if (e.Row.Tag != null && e.Row.Tag is CICSDrvChannel) {
                // The cell info for this column in this row is fetched so its ReadOnly state can
                // follow the channel's comm way.
                GridViewCellInfo c = e.CellElement.RowInfo.Cells[e.CellElement.ColumnInfo.Name];
                // A cell is editable when the channel's comm way is supported or still UNKNOWN.
                // Otherwise every cell of the row becomes read-only and is drawn in the disabled
                // colours.
                if ((e.Row.Tag as CICSDrvChannel).CommWaySupported || (e.Row.Tag as CICSDrvChannel).CommWay == CICSDrvChannel.ECommWay_t.UNKNOWN) {
                    c.ReadOnly = false;
                    // The grid reuses cell elements while scrolling, so the local fill settings
                    // from a disabled row must be cleared, or they would show on an editable row.
                    e.CellElement.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                    e.CellElement.ResetValue(LightVisualElement.NumberOfColorsProperty, ValueResetFlags.Local);
                    e.CellElement.ResetValue(LightVisualElement.DrawFillProperty, ValueResetFlags.Local);
                }
                else {
                    c.ReadOnly = true;
                    // Change color.
                    if (e.Row.IsSelected) {
                        // Selected and unselected disabled rows get different single fill colours
                        // from CGuiUtils.
                        e.CellElement.DrawFill = true;
                        e.CellElement.BackColor = CGuiUtils.GridViewBackColor_SelectedDisabled;
                        e.CellElement.NumberOfColors = 1;
                    }
                    else {
                        e.CellElement.DrawFill = true;
                        e.CellElement.BackColor = CGuiUtils.GridViewBackColor_Disabled;
                        e.CellElement.NumberOfColors = 1;
                    }
                }
            }
        }

        private void gridViewChannels_ViewCellFormatting(object sender, CellFormattingEventArgs e) {
            if (e.Column.Name == CN_CHAN_NUMBER) {
                // The row number is display-only and comes from the row's visual index. For
                // example, the third row, at index 2, shows "3".
                e.CellElement.Text = (e.CellElement.RowIndex + 1).ToString();
            }
        }

        private void gridViewChannels_CellEditorInitialized(object sender, GridViewCellEventArgs e) {
            try {
                // Only the comm-way column gets extra editor setup.
                switch (e.Column.Name) {
                    case CN_CHAN_COMM_WAY: {
                            GridViewComboBoxColumn col = e.Column as GridViewComboBoxColumn;
                            RadDropDownListEditor editor = e.ActiveEditor as RadDropDownListEditor;
                            RadDropDownListEditorElement element = (RadDropDownListEditorElement)editor.EditorElement;
                            // The filter row's drop-down gets no data source.
                            if (e.Row is GridViewFilteringRowInfo) {
                                element.DataSource = null;
                            }
                            else {
                                // The handler is removed before it is added, so an editor used for
                                // several edits keeps a single subscription.
                                element.SelectedIndexChanging -= gridViewChannels_DropDownList_SelectedIndexChanging;
                                element.SelectedIndexChanging += gridViewChannels_DropDownList_SelectedIndexChanging;
                                // Clears the editor's selection. SelectedIndexChanging ignores
                                // negative positions, so this reset is not validated as a choice.
                                element.SelectedValue = null;       // Reset selection.
                            }
                            break;
                        }
                }
            }
            catch (Exception exc) {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
			}
        }

        protected void gridViewChannels_CellBeginEdit(object sender, GridViewCellCancelEventArgs e) {
            try {
                // Items are filled only when the active editor is a drop-down list.
                if (gridViewChannels.ActiveEditor is RadDropDownListEditor) {
                    CICSDrvChannel channel = gridViewChannels.CurrentRow.Tag as CICSDrvChannel;
                    if (channel != null) {
                        // The Tag's channel is replaced by the live object with the same ID. If
                        // none is found, an error is logged and the editor stays empty.
                        channel = (CICSDrvChannel) CICSFormMain.GetObjectByIDStatic(channel.DrvObjectID);
                        if (channel != null) {
                            RadDropDownListEditor editor = gridViewChannels.ActiveEditor as RadDropDownListEditor;
                            RadDropDownListEditorElement element = editor.EditorElement as RadDropDownListEditorElement;
                            switch (e.Column.Name) {
                                case CN_CHAN_COMM_WAY: {
                                        // One item is added per entry of the name-to-enum
                                        // dictionary, with the name as text and the enum value as
                                        // an int in the Tag.
                                        foreach (var pair in CICSDrvChannel.CommWayName2EnumDictionary) {
                                            RadListDataItem dataItem = new RadListDataItem();
                                            dataItem.Text = pair.Key;
                                            dataItem.Tag = (int)pair.Value;
                                            element.Items.Add(dataItem);
                                        }
                                        // The channel's current comm way is mapped back to its
                                        // name and preselected. If no name is found, value stays
                                        // null and nothing is selected.
                                        CICSDrvChannel.CommWayEnum2NameDictionary.TryGetValue(channel.CommWay, out string value);
                                        element.SelectedValue = value;
                                        break;
                                    }
                            }
                        }
                        else {
                            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Properties.Strings.ChannelObjInvalid_Error, null, false, false);
                        }
                    }
                }
            }
            catch (Exception exc) {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
            }
        }

        private void gridViewChannels_CellEndEdit(object sender, GridViewCellEventArgs e) {
            try {
                // A null value ends the edit without any change or validation.
                if (e.Value != null) {
                    CICSDrvChannel channel = gridViewChannels.CurrentRow.Tag as CICSDrvChannel;
                    if (channel != null) {
                        // Edits are checked against the live channel found by ID, not against the
                        // Tag object.
                        channel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(channel.DrvObjectID);
                        if (channel != null) {
                            // The old name is captured before validation, so the name dictionary
                            // and the listeners get the previous name.
                            string prevChanName = channel.Name;
                            switch (e.Column.Name) {
                                case CN_CHAN_NAME: {
                                        // On success, the cell is rewritten with the name the
                                        // channel object reports. The parent's name dictionary is
                                        // then updated, followed by the property-changed and
                                        // name-changed notices.
                                        if (channel.ValidatePropertyValue(false, () => channel.Name, e.Value)) {
                                            gridViewChannels.CurrentCell.Value = channel.Name;
                                            parent.UpdateChannelNameInDictionary(prevChanName, channel.Name);
                                            OnObjectPropertyValueChanged(channel, () => channel.Name);
                                            OnObjectNameChanged(prevChanName, channel.Name);
                                        }
                                        else {
                                            parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                            // On failure, the errors are shown and the cell goes
                                            // back to the channel's current name.
                                            gridViewChannels.CurrentCell.Value = channel.Name;
                                        }
                                        break;
                                    }
                                case CN_CHAN_DESC: {
                                        // Unlike the name case, a valid description is written to
                                        // the channel here, and the cell keeps what the user
                                        // typed.
                                        if (channel.ValidatePropertyValue(true, () => channel.Description, e.Value)) {
                                            channel.Description = e.Value.ToString();
                                        }
                                        else {
                                            parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                            gridViewChannels.CurrentCell.Value = channel.Description;
                                        }
                                        break;
                                    }
                            }
                        }
                        else {
                            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Properties.Strings.ChannelObjInvalid_Error, null, false, false);
                        }
                    }
                    else {
                        CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Properties.Strings.ChannelObjInvalid_Error, null, false, false);
                    }
                }
            }
            catch (Exception exc) {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
            }
        }

        private void gridViewChannels_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e) {
            ChildObjectGridView_ContextMenuOpening(sender, e);
        }

        private void gridViewChannels_ValueChanging(object sender, ValueChangingEventArgs e) {
            try {
                // Programmatic writes made while initialization is true skip all validation.
                if (!initialization) {
                    // The column name is read from the sender through CGuiUtils, because the event
                    // does not give the column directly.
                    string columnName = CGuiUtils.GetGridViewColumnName(sender);
                    if (gridViewChannels.CurrentRow != null) {
                        CICSDrvChannel channel = gridViewChannels.CurrentRow.Tag as CICSDrvChannel;
                        if (channel != null) {
                            channel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(channel.DrvObjectID);
                            if (channel != null) {
                                switch (columnName) {
                                    case CN_CHAN_ENABLED: {
                                            // The check box state is turned into the short form
                                            // the channel uses: checked gives 1, unchecked gives
                                            // 0.
                                            if (!channel.ValidatePropertyValue(true, () => channel.EnabledNum, Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0)) {
                                                parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                                // Cancelling keeps the old check box value after an
                                                // invalid change.
                                                e.Cancel = true;
                                            }
                                            else {
                                                // Only a validated change is reported, with the
                                                // channel name and its EnabledNum.
                                                OnObjectEnableStateChanged(channel.Name, channel.EnabledNum);
                                            }
                                            break;
                                        }
                                }
                            }
                            else {
                                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Properties.Strings.ChannelObjInvalid_Error, null, false, false);
                            }
                        }
                    }
                }
            }
            catch (Exception exc) {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
            }
        }

        protected void gridViewChannels_DropDownList_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e) {
            try {
                // Negative positions, such as when the selection is cleared, end the handler
                // without validation.
                if (e.Position >= 0) {
                    CICSDrvChannel channel = gridViewChannels.CurrentRow.Tag as CICSDrvChannel;
                    if (channel != null) {
                        channel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(channel.DrvObjectID);
                        if (channel != null) {
                            if (e.Position >= 0) {
                                switch (gridViewChannels.CurrentCell.ColumnInfo.Name) {
                                    case CN_CHAN_COMM_WAY: {
                                            // The chosen item's text is mapped back to the enum.
                                            // Text not found in the dictionary is ignored.
                                            if (CICSDrvChannel.CommWayName2EnumDictionary.TryGetValue((sender as RadDropDownListEditorElement).Items[e.Position].Text, out CICSDrvChannel.ECommWay_t value)) {
                                                if (!channel.ValidatePropertyValue(true, () => channel.CommWay, value)) {
                                                    parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                                    // On failure, the cell is reset to the channel's
                                                    // comm way and the change is cancelled.
                                                    gridViewChannels.CurrentCell.Value = channel.CommWay;
                                                    e.Cancel = true;
                                                }
                                                else {
                                                    // After validation, the channel is fetched again by
                                                    // name through its driver and passed by ref, so
                                                    // channel may point to a new object from here on. A
                                                    // null result skips the reload.
                                                    channel.DrvObject.GetChannelByNameAndCreateCommWaySpecInstance(channel.Name, ref channel);
                                                    if (channel != null) {
                                                        // The new instance reloads its configuration
                                                        // properties and device list, and the dock window
                                                        // for that channel ID is reloaded.
                                                        channel.GetPropertyValues("Configuration");
                                                        channel.GetDeviceList();
                                                        OnReloadDockWindow(channel.DrvObjectID);
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        else {
                            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Properties.Strings.ChannelObjInvalid_Error, null, false, false);
                        }
                    }
                }
            }
            catch (Exception exc) {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc, false, false);
            }
        }

    }
}
