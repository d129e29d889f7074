/*
 * Shows and edits one driver device in a docked settings form: its name, description, enabled,
 * simulated and backup flags, primary and backup timing, and a grid with one row per data block.
 * Initialize looks the device up by ID through the main form, fills the controls and rebuilds the
 * grid while the shared initialization flag is raised, then subscribes to the device's change
 * events. User edits flow the other way: Validating and Changing handlers ask the device to
 * validate the new value and cancel the edit when it is rejected, and Validated handlers write
 * accepted text back to the device. Device and data block events mirror changes made elsewhere
 * into the controls and grid rows, again under the initialization flag so the mirrored values are
 * not sent back as edits. Virtual hooks let forms for particular device kinds add columns, row
 * values and editor behavior, and the closing handler detaches the handlers attached along the
 * way.
 */
using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using LanbeVio.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.UI.Docking;

namespace LanbeVio
{
    /// <summary>
    /// Settings form for one device: name, description, flags, primary and backup timing, and the
    /// data block grid. The empty virtual members are hooks for forms of particular device kinds.
    /// </summary>
    public class CICSFormDevCfg_Common : CBaseCfgForm
    {
        /// <summary>
        /// The device being edited, fetched again from the main form by GetCurrentObject on each
        /// use. It is null before Initialize and after a failed lookup; the Validating and Changing
        /// handlers check it before they touch it.
        /// </summary>
        protected ICSDrvClassLibrary.CICSDrvDevice device;

        /// <summary>
        /// ID used to look the device up; 0 means no device, and GetCurrentObject then leaves the
        /// device reference as it is.
        /// </summary>
        protected uint deviceID = 0;
        /// <summary>
        /// Assigned only in Channel_PropertyValueChanged, from the channel name carried by that
        /// event.
        /// </summary>
        protected CICSDrvChannel channel = null;
        protected string channelName = String.Empty;
        /// <summary>
        /// Last known device name, taken from device change events and refreshed after a successful
        /// rename in txtDeviceName_Validating.
        /// </summary>
        protected string deviceName = String.Empty;
        /// <summary>
        /// Replaced by a new definition on each AddGeneralColumnsToGridView call; group 0 is the
        /// General group and holds the six general columns.
        /// </summary>
        protected ColumnGroupsViewDefinition columnGroupsView;

        /// <summary>
        /// Panel that SetBackupPanelEnableState enables or collapses and disables. It is null when
        /// Initialize got a control that is not a RadCollapsiblePanel.
        /// </summary>
        protected RadCollapsiblePanel backupPanel = null;

        /// <summary>
        /// Column names that key every cell access, so a rename here must match all lookups.
        /// </summary>
        protected const string CN_DB_NUMBER = "BlockNumber";
        /// <summary>
        /// The ID column holds DrvObjectID and is the column the closing handler reads to find each
        /// block again.
        /// </summary>
        protected const string CN_DB_ID = "ObjectID";
        /// <summary>
        /// The handle column stores no value; ViewCellFormatting draws its text from the row Tag.
        /// </summary>
        protected const string CN_DB_HANDLE = "Handle";
        protected const string CN_DB_NAME = "BlockName";
        protected const string CN_DB_DESC = "BlockDesc";
        /// <summary>
        /// The enabled column holds EnabledNum, the same 0/1 short the data block uses.
        /// </summary>
        protected const string CN_DB_ENABLED = "BlockEnabled";

        /// <summary>
        /// The collapsed heights are read from the panels in the Load handler.
        /// </summary>
        private int collapsedHeightGBDataBlockList = 0;
        private int expandedHeightGBDataBlockList = 0;
        private int collapsedHeightGBStatistics = 0;
        private int expandedHeightGBStatistics = 0;
        private int distBetweenDataBlockGridAndStatisticsPanel = 20;

        /// <summary>
        /// These column fields are replaced by new column objects on each
        /// AddGeneralColumnsToGridView call, so they always refer to the grid's current columns.
        /// </summary>
        private GridViewTextBoxColumn gridViewTextBoxColumnBlockNumber;
        private GridViewTextBoxColumn gridViewTextBoxColumnBlockID;
        private GridViewTextBoxColumn gridViewTextBoxColumnBlockHandle;
        private GridViewTextBoxColumn gridViewTextBoxColumnBlockName;
        private GridViewTextBoxColumn gridViewTextBoxColumnBlockDescription;
        private GridViewCheckBoxColumn gridViewCheckBoxColumnEnabled;
        private RadTextBox txtDeviceName;
        private RadLabel lblDeviceName;
        private RadTextBox txtDeviceDesc;
        private RadLabel lblDeviceDesc;
        private RadCheckBox cbEnabled;
        /// <summary>
        /// Interval 1000 ms, owned by components. The base class gets it through StatisticsTimer,
        /// and the Load handler attaches timer1_Tick.
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// GetAllGroupBoxesOfForm lists these four top to bottom; the constructor gives the last
        /// three an expander tied to the collapsible panel inside each.
        /// </summary>
        protected RadGroupBox gbPrimDevSettings;
        protected RadGroupBox gbBackDevSettings;
        protected RadGroupBox gbDataBlockList;
        protected RadGroupBox gbStatistics;

        protected RadCollapsiblePanel collapsiblePanelDataBlocks;
        protected RadGridView gridViewDataBlocks;
        protected RadCollapsiblePanel collapsiblePanelStatistics;
        protected RadSplitContainer splitContainer;
        protected RadCheckBox cbBackupEnabled;
        private RadLabel lblObjectID;
        private RadCheckBox cbSimulated;
        /// <summary>
        /// Default backup panel that the two-argument Initialize passes on; it holds the backup
        /// delay, timeout and retries controls.
        /// </summary>
        protected RadCollapsiblePanel collapsiblePanelBackupDevice;
        protected RadTextBox txtBackDelay;
        /// <summary>
        /// Read-only in the designer, so its text changes only through Initialize and device change
        /// events.
        /// </summary>
        protected RadTextBox txtBackTimeout;
        protected RadSpinEditor spinEditorBackRetries;
        protected RadLabel lblPrimRetries;
        protected RadLabel lblPrimTimeout;
        protected RadLabel lblPrimDelay;
        protected RadSpinEditor spinEditorPrimRetries;
        /// <summary>
        /// Read-only like the backup timeout box; filled from device.PrimaryReplyTimeout.
        /// </summary>
        protected RadTextBox txtPrimTimeout;
        protected RadTextBox txtPrimDelay;
        protected RadLabel lblBackTimeout;
        protected RadLabel lblBackRetries;
        protected RadLabel lblBackDelay;
        /// <summary>
        /// Upper pane with the name, flags, timing group boxes and data block list; linked to the
        /// Device_General_Properties help topic.
        /// </summary>
        protected SplitPanel splitPanel1;
        /// <summary>
        /// Lower pane holding only the statistics group box, linked to its own help topic.
        /// </summary>
        protected SplitPanel splitPanel2;

        /// <summary>
        /// Container created in InitializeComponent; it owns the timer, so Dispose frees the timer
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the controls only. Length limits, expanders and help links are set in the other
        /// constructor.
        /// </summary>
        public CICSFormDevCfg_Common()
        {
            // Unlike the other constructor, no fields are reset here; the field initializers
            // already give the same starting values.
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor runs first with the main form, which this class later uses for the
        /// progress bar, error messages, data block actions and background requests.
        /// </summary>
        public CICSFormDevCfg_Common(CICSFormMain parent)
            : base(parent)
        {
            // These resets repeat the field initializers, so every field holds its starting value
            // before the controls are built.
            deviceID = 0;
            channel = null;
            channelName = String.Empty;
            deviceName = String.Empty;

            backupPanel = null;

            collapsedHeightGBDataBlockList = 0;
            expandedHeightGBDataBlockList = 0;
            collapsedHeightGBStatistics = 0;
            expandedHeightGBStatistics = 0;
            distBetweenDataBlockGridAndStatisticsPanel = 20;

            // InitializeComponent assigns a new container to components right away.
            components = null;

            InitializeComponent();
            // Set after InitializeComponent, so these driver limits replace the MaxLength values
            // from the designer.
            txtDeviceName.MaxLength = CICSDrv.CONST_MAX_NAME_LEN_DEVICE;
            txtDeviceDesc.MaxLength = CICSDrv.CONST_MAX_OBJECT_TEXT_LEN_DESC;
            // Each expander ties a group box to the collapsible panel it contains; the data block
            // expander is also given the grid.
            AddGroupBoxExpander(new CGroupBoxExpander(gbBackDevSettings, collapsiblePanelBackupDevice));
            AddGroupBoxExpander(new CGroupBoxExpander(gbDataBlockList, collapsiblePanelDataBlocks, gridViewDataBlocks));
            // Only the statistics expander is marked as Statistics.
            AddGroupBoxExpander(new CGroupBoxExpander(gbStatistics, collapsiblePanelStatistics) { Statistics = true });

            //  Link help controls
            CHelpHandler.AddHelpContainerControl(splitPanel1, "Device_General_Properties");                        
            // The statistics pane gets a help topic of its own, separate from the general
            // properties topic.
            CHelpHandler.AddHelpContainerControl(splitPanel2, "Device_Statistics");
            // Each input control shares a key with its label, so both resolve to the same entry
            // within the general properties topic.
            CHelpHandler.AddHelpControls("Device_General_Properties", new Dictionary<Control, string> 
            { 
                { txtDeviceName 					, "NAME" }, 
                { lblDeviceName						, "NAME" }, 
                { txtDeviceDesc						, "DESC" }, 
                { lblDeviceDesc						, "DESC" }, 
                { cbEnabled							, "ENABLED" },
                { cbSimulated						, "SIMULATED" }
            });     
        }

        /// <summary>
        /// Captions the base form uses for the symbol and address columns of its symbol table,
        /// taken from the localized Strings resources.
        /// </summary>
        public override string SymbolTableSymbolColumnHeaderText
        {
            get
            {
                return Strings.HeaderText_SymbolName;
            }
        }

        public override string SymbolTableAddressColumnHeaderText
        {
            get
            {
                return Strings.HeaderText_PhysAddress;
            }
        }

        /// <summary>
        /// Returns null in this class even though the form has collapsiblePanelBackupDevice; an
        /// override can return a different panel.
        /// </summary>
        public virtual RadCollapsiblePanel CollapsiblePanelBackupDevice
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The device's data blocks typed as base objects, for the base class's child object
        /// handling. Needs a loaded device.
        /// </summary>
        public override List<CICSDrvObjectBase> ChildObjectList
        {
            get
            {
                // ToList makes a new list, so changing it does not change device.DataBlockList.
                return device.DataBlockList.ToList<CICSDrvObjectBase>();
            }
        }

        /// <summary>
        /// The grid the base class uses for child object work, including NewRow in
        /// InitializeChildObjectRow and the closing handler's row loop.
        /// </summary>
        public override RadGridView ChildObjectListGridView
        {
            get
            {
                return gridViewDataBlocks;
            }
        }

        public override int ChildObjectGridViewNameColumnIndex
        {
            get
            {
                // Looked up by name, so the index stays right when derived forms add columns.
                return gridViewDataBlocks.Columns[CN_DB_NAME].Index;
            }
        }

        /// <summary>
        /// These six captions label the data block context menu entries and come from the localized
        /// Strings resources.
        /// </summary>
        public override string ChildObjectContextMenuItemText_Edit
        {
            get
            {
                return Strings.EditDataBlock;
            }
        }

        public override string ChildObjectContextMenuItemText_Append
        {
            get
            {
                return Strings.AppendDataBlock;
            }
        }

        public override string ChildObjectContextMenuItemText_InsertAbove
        {
            get
            {
                return Strings.InsertDataBlockAbove;
            }
        }

        public override string ChildObjectContextMenuItemText_InsertBelow
        {
            get
            {
                return Strings.InsertDataBlockBelow;
            }
        }

        public override string ChildObjectContextMenuItemText_Duplicate
        {
            get
            {
                return Strings.DuplicateDataBlock;
            }
        }

        public override string ChildObjectContextMenuItemText_Delete
        {
            get
            {
                return Strings.DeleteDataBlock;
            }
        }

        /// <summary>
        /// The split container and its two panes are exposed so the base class can work with the
        /// upper settings and lower statistics areas.
        /// </summary>
        public override RadSplitContainer SplitContainer
        {
            get
            {
                return splitContainer;
            }
        }

        public override SplitPanel SplitPanelUpper
        {
            get
            {
                return splitPanel1;
            }
        }

        public override SplitPanel SplitPanelLower
        {
            get
            {
                return splitPanel2;
            }
        }

        /// <summary>
        /// Statistics panel, group box and timer handed to the base class; timer1_Tick queues
        /// requests only while this panel is expanded.
        /// </summary>
        public override RadCollapsiblePanel StatisticsCollapsiblePanel
        {
            get
            {
                return collapsiblePanelStatistics;
            }
        }

        public override RadGroupBox StatisticsGroupBox
        {
            get
            {
                return gbStatistics;
            }
        }

        public override System.Windows.Forms.Timer StatisticsTimer
        {
            get
            {
                return timer;
            }
        }

        /// <summary>
        /// Returns the device from the last GetCurrentObject call, which is null after a failed
        /// lookup.
        /// </summary>
        public override CICSDrvObjectBase GetObject()
        {
            return device as CICSDrvObjectBase;
        }

        /// <summary>
        /// Reads device directly, so a device must be loaded.
        /// </summary>
        public override string GetObjectName()
        {
            return device.Name;
        }

        /// <summary>
        /// Same precondition as GetObjectName: device must be loaded.
        /// </summary>
        public override uint GetObjectID()
        {
            return device.DrvObjectID;
        }

        /// <summary>
        /// The main form docks a device form with the object and its tree node; the backup panel
        /// is the form's own.
        /// </summary>
        public override void Initialize(uint deviceID, RadTreeNode objectTreeViewNode)
        {
            Initialize(deviceID, objectTreeViewNode, collapsiblePanelBackupDevice);
        }

        /// <summary>
        /// Loads the device with the given ID, fills every control, rebuilds the grid columns and
        /// one row per data block, and then subscribes to device events. Any exception is logged
        /// and swallowed, so a failure partway can leave the form partly filled.
        /// </summary>
        public override void Initialize(uint deviceID, RadTreeNode objectTreeViewNode, RadControl backupPanel)
        {
            try
            {
                // Stored before GetCurrentObject, which looks the device up by this field.
                this.deviceID = deviceID;
                this.ObjectTreeViewNode = objectTreeViewNode;
                // The `as` cast gives null for any control that is not a RadCollapsiblePanel; the
                // backup panel logic then does nothing.
                this.backupPanel = (backupPanel as RadCollapsiblePanel);

                // The current flag is saved on ourStack and restored in finally, so a nested call
                // leaves the caller's value intact. While the flag is true, the
                // Validating/Changing handlers skip their checks and writes. That keeps the
                // control updates below from being sent back to the device as user edits.
                ourStack.Push(initialization);
                initialization = true;

                // On a failed lookup device is null, an error box has been shown, and the whole
                // fill below is skipped.
                GetCurrentObject();

                if (device != null)
                {
                    gridViewDataBlocks.Hide();

                    // The ID label shows the raw driver object ID as a decimal number.
                    lblObjectID.Text = device.DrvObjectID.ToString();
                    txtDeviceName.Text = device.Name;
                    txtDeviceDesc.Text = device.Description;
                    // Only 1 means checked; any other stored value shows as unchecked.
                    cbEnabled.CheckState = (device.EnabledNum == 1) ? CheckState.Checked : CheckState.Unchecked;
                    cbSimulated.CheckState = (device.SimulatedNum == 1) ? CheckState.Checked : CheckState.Unchecked;
                    //  conditionally enable the backup panel
                    cbBackupEnabled.CheckState = (device.BackupEnabledNum == 1) ? CheckState.Checked : CheckState.Unchecked;
                    // Must come after the checkbox update; it reads device.BackupEnabledNum, not
                    // the checkbox, to enable or collapse the panel.
                    SetBackupPanelEnableState();
                    // Setting Text here does not raise Validating, which WinForms raises only when
                    // focus leaves a control.
                    txtPrimTimeout.Text = device.PrimaryReplyTimeout;
                    // Setting Value raises ValueChanging; the raised flag makes
                    // spinEditorRetries_ValueChanging skip validation. The int retries convert to
                    // the editor's decimal implicitly.
                    spinEditorPrimRetries.Value = device.PrimaryRetries;
                    txtPrimDelay.Text = device.PrimaryDelay;
                    txtBackDelay.Text = device.BackupDelay;
                    spinEditorBackRetries.Value = device.BackupRetries;
                    txtBackTimeout.Text = device.BackupReplyTimeout;

                    // Clearing between BeginUpdate and EndUpdate refreshes the grid once instead
                    // of once per removed row.
                    gridViewDataBlocks.BeginUpdate();
                    gridViewDataBlocks.Rows.Clear();
                    gridViewDataBlocks.EndUpdate();

                    if (device != null)
                    {
                        // Counts the rows built so far and drives the progress bar value.
                        int dataBlockIndex = 0;
                        // The bar's value is set to the index before each block, so it goes from 0
                        // to Count - 1.
                        parent.ProgressBar.Maximum = device.DataBlockList.Count;

                        // This update block spans the column rebuild and every row add, and ends
                        // with the EndUpdate after the loop.
                        gridViewDataBlocks.BeginUpdate();
                        // Columns are dropped and rebuilt on every Initialize. The general columns
                        // come first because the common row setup looks cells up by these names.
                        gridViewDataBlocks.MasterTemplate.Columns.Clear();

                        AddGeneralColumnsToGridView();
                        // Hook for derived forms; it runs after the general columns exist, so
                        // added columns come after them.
                        AddSpecificColumnsToGridView();

                        foreach (CICSDrvDataBlock dataBlock in device.DataBlockList)
                        {
                            // Example: with 3 blocks the bar's Maximum is 3 and it shows 0, 1 and
                            // 2 before each block in turn.
                            parent.ProgressBar.Value1 = dataBlockIndex;
                            parent.ProgressBar.RootElement.UpdateLayout();
                            // Refresh repaints the bar at once, so progress is visible while the
                            // loop is still running.
                            parent.ProgressBar.Refresh();
                            // Configuration values are loaded before the row is built, so the row
                            // shows them.
                            dataBlock.GetPropertyValues("Configuration");
                            // Builds the row and attaches the block's change handlers; the row is
                            // added to the grid only here.
                            GridViewRowInfo dataBlockRow = InitializeChildObjectRow(dataBlock);
                            gridViewDataBlocks.Rows.Add(dataBlockRow);
                            dataBlockIndex++;
                        }

                        gridViewDataBlocks.EndUpdate();
                    }
                }

                // Subscribe the events
                SubscribeEvents();
            }
            catch (Exception exc)
            {
                // Logged to the main form's log viewer together with the exception; the form stays
                // open.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc);
            }
            finally
            {
                // Runs even after an exception, so the form is never left stuck in initialization
                // mode.
                initialization = (bool)ourStack.Pop();
            }
        }

        /// <summary>
        /// Removing a newly constructed delegate works because delegates compare equal when they
        /// have the same target and method.
        /// </summary>
        public virtual void UnsubscribeEvents()
        {
            // With no loaded device there is nothing to detach.
            if (device != null)
            {
                device.PropertyValueChanged -= new ICSDrvClassLibrary.PropertyValueChangedEventHandler(Device_PropertyValueChanged);
                device.ObjectListChanged -= new ObjectListChangedEventHandler(DriverObject_ChildListChanged);
            }
        }

        /// <summary>
        /// Receives results of requests such as those queued by timer1_Tick. The ReadStatistics
        /// branch is empty in this class; an override can handle the result.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
            }
        }

        /// <summary>
        /// The group boxes are added in the order they appear on the form, top to bottom.
        /// </summary>
        public override void GetAllGroupBoxesOfForm(ref List<RadGroupBox> groupBoxes)
        {
            groupBoxes.Add(gbPrimDevSettings);
            groupBoxes.Add(gbBackDevSettings);
            groupBoxes.Add(gbDataBlockList);
            groupBoxes.Add(gbStatistics);
        }

        /// <summary>
        /// The help topic is "Device_" followed by the postfix. It is linked to both timing group
        /// boxes and their controls.
        /// </summary>
        protected virtual void AddHelpControls(string topicPostfix)
        {
            string topicId = "Device_" + topicPostfix;

            //  Link help controls
            CHelpHandler.AddHelpContainerControl(gbPrimDevSettings, topicId);                        
            // Both timing group boxes share one topic, so primary and backup controls resolve
            // within the same help topic.
            CHelpHandler.AddHelpContainerControl(gbBackDevSettings, topicId);                        
            // Control and label pairs share a key; primary and backup settings get separate keys.
            CHelpHandler.AddHelpControls(topicId, new Dictionary<Control, string> 
            { 
                { txtPrimTimeout 				    , "PRIM_TIMEOUT" }, 
                { lblPrimTimeout				    , "PRIM_TIMEOUT" }, 
                { spinEditorPrimRetries             , "PRIM_RETRIES" }, 
                { lblPrimRetries				    , "PRIM_RETRIES" }, 
                { txtPrimDelay						, "PRIM_DELAY" }, 
                { lblPrimDelay						, "PRIM_DELAY" }, 
                { txtBackTimeout 				    , "BACK_TIMEOUT" }, 
                { lblBackTimeout				    , "BACK_TIMEOUT" }, 
                { spinEditorBackRetries             , "BACK_RETRIES" }, 
                { lblBackRetries				    , "BACK_RETRIES" }, 
                { txtBackDelay						, "BACK_DELAY" }, 
                { lblBackDelay						, "BACK_DELAY" }
            });
        }

        /// <summary>
        /// Does nothing when no object exists for the ID. Any exception, such as the object not
        /// being a data block, is logged and not rethrown.
        /// </summary>
        protected void UnsubscribeForDataBlockEvents(uint dbID)
        {
            try
            {
                CICSDrvDataBlock db = (CICSDrvDataBlock)CICSFormMain.GetObjectByIDStatic(dbID);
                if (db != null)
                {
                    // Removes the same two handlers that InitializeChildObjectRow attached to this
                    // block.
                    db.PropertyValueChanged -= new ICSDrvClassLibrary.PropertyValueChangedEventHandler(DataBlock_PropertyValueChanged);
                    db.ObjectsNameChanged -= DataBlock_NameChanged;
                }
            }
            catch (Exception exc)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc);
            }
        }

        /// <summary>
        /// Builds one grid row for a data block. Common values are set before the specific ones, so
        /// a derived form can overwrite them. Handlers are attached to the instance found by ID,
        /// while the Tag holds the passed block. The Tag is set last, so if an earlier step throws,
        /// the row has no Tag.
        /// </summary>
        protected override GridViewRowInfo InitializeChildObjectRow(CICSDrvObjectBase dataBlock)
        {
            // Stays null if NewRow itself throws; the method then returns null.
            GridViewRowInfo dataBlockRow = null;

            try
            {
                // NewRow makes a row that matches the grid's current columns, so the columns must
                // already exist; the row is not yet added to the grid.
                dataBlockRow = ChildObjectListGridView.Rows.NewRow();
                // Every row is built at a fixed height of 25; the designer also turns off row
                // resizing.
                dataBlockRow.Height = 25;
                // The casts throw for an object that is not a data block; the catch logs that and
                // the row is returned without a Tag.
                SetCommonDataBlockProperties(dataBlockRow, (CICSDrvDataBlock)dataBlock);
                SetSpecificDataBlockProperties(dataBlockRow, (CICSDrvDataBlock)dataBlock);

                #region Events
                // If no object is found for the ID, the row is still built but gets no change
                // handlers.
                CICSDrvDataBlock cdb = (CICSDrvDataBlock)(CICSFormMain.GetObjectByIDStatic(dataBlock.DrvObjectID));
                if (cdb != null)
                {
                    cdb.PropertyValueChanged += new ICSDrvClassLibrary.PropertyValueChangedEventHandler(DataBlock_PropertyValueChanged);
                    cdb.ObjectsNameChanged += new ObjectsNameChangedEventHandler(DataBlock_NameChanged);
                }
                #endregion

                dataBlockRow.Tag = dataBlock;
            }
            catch (Exception exc)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc);
            }
            return dataBlockRow;
        }

        /// <summary>
        /// Empty hook; derived forms fill their own columns here. It runs after the common values
        /// for each row.
        /// </summary>
        protected virtual void SetSpecificDataBlockProperties(GridViewRowInfo dataBlockRow, CICSDrvObjectBase dataBlock)
        {
        }

        /// <summary>
        /// Collapses the panel before disabling it, so a disabled backup panel is never left open.
        /// Does nothing when no panel was passed to Initialize. Reads device, so it needs a loaded
        /// device.
        /// </summary>
        protected void SetBackupPanelEnableState()
        {
            if (backupPanel != null)
            {
                // Only 1 counts as enabled, matching the checkbox mapping in Initialize.
                if (device.BackupEnabledNum == 1)
                {
                    backupPanel.Enabled = true;
                }
                else
                {
                    backupPanel.Collapse();
                    backupPanel.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A deviceID of 0 leaves the current device reference as it is. A lookup that fails sets
        /// device to null and shows an error box. The handlers call this first so they always act
        /// on the instance the main form holds now.
        /// </summary>
        protected void GetCurrentObject()
        {
            if (deviceID != 0)
            {
                device = (CICSDrvDevice)CICSFormMain.GetObjectByIDStatic(deviceID);
                if (device == null)
                {
                    // The missing ID is formatted into the localized error text.
                    RadMessageBox.Show(this, String.Format(Strings.DeviceIdNotFound_Error, deviceID), "", MessageBoxButtons.OK, RadMessageIcon.Error);
                }
            }
        }

        /// <summary>
        /// Mirrors one changed device property into its control. Returns true only for the
        /// properties listed here; any other property, SimulatedNum included, returns false. The
        /// initialization flag is set so these control updates do not trigger the write-back
        /// handlers.
        /// </summary>
        protected virtual bool Device_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Stays false for any property not matched below, which tells the caller or an
            // override that this class did not handle it.
            bool handled = false;

            ourStack.Push(initialization);
            initialization = true;

            // The name is taken from the event before the device is looked up again.
            deviceName = e.ObjectName;
            GetCurrentObject();

            // Each branch compares the event's property name with the name GetPropertyName returns
            // for a property of device; only the first match runs.
            if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.Name))
            {
                string oldName = txtDeviceName.Text;
                // Setting Text does not raise Validating, so this update does not go through
                // txtDeviceName_Validating.
                txtDeviceName.Text = device.Name;
                // The tab strip is renamed only on a real change, so an event for an unchanged
                // name leaves it alone.
                if (oldName != device.Name)
                {
                    UpdateNameInTabStrip(oldName, device.Name);
                }
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.Description))
            {
                txtDeviceDesc.Text = device.Description;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.EnabledNum))
            {
                // Same 0/1 mapping as Initialize: only 1 shows as checked.
                cbEnabled.CheckState = (device.EnabledNum == 1) ? CheckState.Checked : CheckState.Unchecked;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.PrimaryReplyTimeout))
            {
                txtPrimTimeout.Text = device.PrimaryReplyTimeout;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.PrimaryDelay))
            {
                txtPrimDelay.Text = device.PrimaryDelay;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.PrimaryRetries))
            {
                // Setting Value raises ValueChanging; the raised flag keeps
                // spinEditorRetries_ValueChanging from validating it again.
                spinEditorPrimRetries.Value = device.PrimaryRetries;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.BackupEnabledNum))
            {
                // Changing CheckState raises CheckStateChanging; the raised flag keeps
                // cbBackupEnabled_CheckStateChanging from validating again.
                cbBackupEnabled.CheckState = (device.BackupEnabledNum == 1) ? CheckState.Checked : CheckState.Unchecked;
                //  conditionally enable/disable the backup panel
                SetBackupPanelEnableState();
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.BackupReplyTimeout))
            {
                txtBackTimeout.Text = device.BackupReplyTimeout;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.BackupDelay))
            {
                txtBackDelay.Text = device.BackupDelay;
                handled = true;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => device.BackupRetries))
            {
                spinEditorBackRetries.Value = device.BackupRetries;
                handled = true;
            }

            // Pops the flag value pushed at the start of this method.
            initialization = (bool)ourStack.Pop();
            return handled;
        }

        /// <summary>
        /// Rows are matched by the name shown in the cell, and only the first match is renamed. If
        /// the cell already holds the new name, no row matches and nothing changes. Always reports
        /// the event as handled.
        /// </summary>
        protected bool DataBlock_NameChanged(object sender, CObjectsNameChangedEventArgs e)
        {
            // The flag is raised because writing the cell value below is a mirrored change, not a
            // user edit.
            ourStack.Push(initialization);
            initialization = true;

            string oldName, newName;

            #region property iteration
            foreach (GridViewRowInfo dataBlockRow in ChildObjectListGridView.Rows)
            {
                // Example: a rename from DB1 to DB2 stops at the first row whose name cell reads
                // DB1 and writes DB2 there; other rows named DB1 keep their text.
                oldName = dataBlockRow.Cells[CN_DB_NAME].Value.ToString();
                if (oldName == e.ObjectNameOld)
                {
                    newName = e.ObjectNameNew;
                    dataBlockRow.Cells[CN_DB_NAME].Value = newName;
                    break;
                }
            }
            #endregion

            initialization = (bool)ourStack.Pop();
            return true;
        }

        /// <summary>
        /// Rows are matched by reference between the row Tag and the instance returned for
        /// e.ObjectID. The result is false only when a row is found and the property is not name,
        /// description or enabled. An unknown block returns true.
        /// </summary>
        protected virtual bool DataBlock_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Starts true, so an event for a block with no matching row counts as handled.
            bool handled = true;

            ourStack.Push(initialization);
            initialization = true;

            // The as cast gives null for an unknown ID or an object of another type; a null result
            // matches only a row whose Tag is null.
            CICSDrvDataBlock dataBlock = CICSFormMain.GetObjectByIDStatic(e.ObjectID) as CICSDrvDataBlock;
            GridViewRowInfo dataBlockRow = null;

            #region get the row id
            foreach (GridViewRowInfo dataBlockRowItt in gridViewDataBlocks.Rows)
            {
                // == on object compares references, so a separate object with equal values does
                // not match.
                if (dataBlockRowItt.Tag == dataBlock)
                {
                    dataBlockRow = dataBlockRowItt;
                    break;
                }
            }
            #endregion

            // No row found means no cell changes, and handled stays true.
            if (dataBlockRow != null)
            {
                if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.Name))
                {
                    dataBlockRow.Cells[CN_DB_NAME].Value = dataBlock.Name;
                }
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.Description))
                {
                    dataBlockRow.Cells[CN_DB_DESC].Value = dataBlock.Description;
                }
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.EnabledNum))
                {
                    // The 0/1 value is written into the checkbox column as stored on the block.
                    dataBlockRow.Cells[CN_DB_ENABLED].Value = dataBlock.EnabledNum;
                }
                else
                {
                    handled = false;
                }
            }

            initialization = (bool)ourStack.Pop();
            return handled;
        }

        protected void AddGeneralColumnsToGridView()
        {
            // Hides the row header column of the grid.
            gridViewDataBlocks.ShowRowHeaderColumn = false;
            // Sorting by header is turned off; row order is changed only through the device.
            gridViewDataBlocks.EnableSorting = false;

            #region columns
            // Number column: read-only, 40 wide and centered. It stores no value;
            // ViewCellFormatting draws the row number.
            gridViewTextBoxColumnBlockNumber = new GridViewTextBoxColumn();
            gridViewTextBoxColumnBlockNumber.HeaderText = Strings.Number_HeaderText;
            gridViewTextBoxColumnBlockNumber.Name = CN_DB_NUMBER;
            gridViewTextBoxColumnBlockNumber.Width = 40;
            gridViewTextBoxColumnBlockNumber.TextAlignment = ContentAlignment.MiddleCenter;
            gridViewTextBoxColumnBlockNumber.ReadOnly = true;
            gridViewTextBoxColumnBlockNumber.DataType = typeof(Int32);

            gridViewTextBoxColumnBlockID = new GridViewTextBoxColumn();
            // Hidden, but read when the form closes to find each block and remove its handlers.
            gridViewTextBoxColumnBlockID.Name = CN_DB_ID;
            gridViewTextBoxColumnBlockID.IsVisible = false;

            // Handle column: hidden and read-only; ViewCellFormatting takes its text from the row
            // Tag.
            gridViewTextBoxColumnBlockHandle = new GridViewTextBoxColumn();
            gridViewTextBoxColumnBlockHandle.HeaderText = Strings.Handle_HeaderText;
            gridViewTextBoxColumnBlockHandle.Name = CN_DB_HANDLE;
            gridViewTextBoxColumnBlockHandle.Width = 40;
            gridViewTextBoxColumnBlockHandle.TextAlignment = ContentAlignment.MiddleRight;
            gridViewTextBoxColumnBlockHandle.ReadOnly = true;
            gridViewTextBoxColumnBlockHandle.DataType = typeof(Int32);
            gridViewTextBoxColumnBlockHandle.IsVisible = false;

            // Name column: editable, limited to the driver's data block name length; CellEndEdit
            // validates each edit.
            gridViewTextBoxColumnBlockName = new GridViewTextBoxColumn();
            gridViewTextBoxColumnBlockName.HeaderText = Strings.BlockName_HeaderText;
            gridViewTextBoxColumnBlockName.Name = CN_DB_NAME;
            gridViewTextBoxColumnBlockName.Width = 80;
            gridViewTextBoxColumnBlockName.MaxLength = CICSDrv.CONST_MAX_NAME_LEN_DATABLOCK;

            // Description column: editable, limited to the same driver length as the device
            // description box.
            gridViewTextBoxColumnBlockDescription = new GridViewTextBoxColumn();
            gridViewTextBoxColumnBlockDescription.HeaderText = Strings.BlockDesc_HeaderText;
            gridViewTextBoxColumnBlockDescription.Name = CN_DB_DESC;
            gridViewTextBoxColumnBlockDescription.Width = 180;
            gridViewTextBoxColumnBlockDescription.MaxLength = CICSDrv.CONST_MAX_OBJECT_TEXT_LEN_DESC;

            // Enabled column: a checkbox showing the block's 0/1 EnabledNum. CellEndEdit in this
            // class handles only name and description, so edits to it are not passed to the block
            // here.
            gridViewCheckBoxColumnEnabled = new GridViewCheckBoxColumn();
            gridViewCheckBoxColumnEnabled.HeaderText = Strings.BlockEnabled_HeaderText;
            gridViewCheckBoxColumnEnabled.Name = CN_DB_ENABLED;
            gridViewCheckBoxColumnEnabled.Width = 40;

            //  add all columns
            this.gridViewDataBlocks.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] 
            {
                gridViewTextBoxColumnBlockNumber,
                gridViewTextBoxColumnBlockID,
                gridViewTextBoxColumnBlockHandle,
                gridViewTextBoxColumnBlockName,
                gridViewTextBoxColumnBlockDescription,
                gridViewCheckBoxColumnEnabled
            });

            #endregion

            // A new definition on each call, so groups from an earlier Initialize do not carry
            // over.
            columnGroupsView = new ColumnGroupsViewDefinition();
            columnGroupsView.ColumnGroups.Add(new GridViewColumnGroup(Strings.General_HeaderText));
            // The definition is new, so group 0 is the General group and row 0 its only row; all
            // six general columns go there.
            columnGroupsView.ColumnGroups[0].Rows.Add(new GridViewColumnGroupRow());

            #region add column names
            // Names are read back through the grid's columns, so each lookup needs its column to
            // have been added above.
            columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_NUMBER].Name);
            columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_ID].Name);
            columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_HANDLE].Name);
            columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_NAME].Name);
            columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_DESC].Name);
            columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_ENABLED].Name);
            #endregion
        }

        /// <summary>
        /// Empty here, so the base grid has only the six general columns.
        /// </summary>
        protected virtual void AddSpecificColumnsToGridView()
        {
        }

        /// <summary>
        /// The number and handle cells are left empty here; their text comes from
        /// gridViewDataBlocks_ViewCellFormatting.
        /// </summary>
        protected virtual void SetCommonDataBlockProperties(GridViewRowInfo row, CICSDrvDataBlock dataBlock)
        {
            // Values are set by column name, so they land in the right cells whatever the column
            // order.
            row.Cells[CN_DB_NAME].Value = dataBlock.Name;
            // The ID stored here is what the closing handler converts back to uint to unsubscribe
            // the block.
            row.Cells[CN_DB_ID].Value = dataBlock.DrvObjectID;
            row.Cells[CN_DB_DESC].Value = dataBlock.Description;
            row.Cells[CN_DB_ENABLED].Value = dataBlock.EnabledNum;
        }

        /// <summary>
        /// Validates a new backup retry count before the spin editor takes it; a rejected value
        /// cancels the change and shows the device's error list. Skipped while the initialization
        /// flag is raised.
        /// </summary>
        protected void spinEditorBackRetries_ValueChanging(object sender, Telerik.WinControls.UI.ValueChangingEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Convert.ToInt32 turns the editor's new value into the int the property
                    // expects. The first argument is true here and for description, delay and flag
                    // checks, but false for name checks.
                    if (!device.ValidatePropertyValue<int>(true, () => device.BackupRetries, Convert.ToInt32(e.NewValue)))
                    {
                        parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only validates. The text is written to the device in txtBackDelay_Validated, which
        /// WinForms does not raise when Validating sets Cancel. A rejected value therefore never
        /// reaches the device.
        /// </summary>
        protected void txtBackDelay_Validating(object sender, CancelEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Reads the text from the sender, which the designer wires to txtBackDelay.
                    if (!device.ValidatePropertyValue<string>(true, () => device.BackupDelay, (sender as RadTextBox).Text))
                    {
                        parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            }
        }

        protected void txtBackDelay_Validated(object sender, EventArgs e)
        {
            if (!initialization)
            {
                // Uses the device that the Validating handler fetched just before.
                device.BackupDelay = (sender as RadTextBox).Text;
            }
        }

        /// <summary>
        /// Empty hook wired to CellEditorInitialized; a derived form can call
        /// InitializeGridViewDropDown from here for drop-down cells.
        /// </summary>
        protected virtual void gridViewDataBlocks_CellEditorInitialized(object sender, GridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Empty hook wired to CellBeginEdit; an override can stop an edit by setting e.Cancel.
        /// </summary>
        protected virtual void gridViewDataBlocks_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
        }

        /// <summary>
        /// Applies a finished name or description edit to the data block in the current row.
        /// Rejected values show the block's error list and put the stored value back in the cell;
        /// errors are logged, not thrown.
        /// </summary>
        protected virtual void gridViewDataBlocks_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
            try
            {
                // A null cell value ends the edit with no change. Only the name and description
                // columns are handled here.
                if (e.Value != null)
                {
                    // The block is looked up again by its ID, so the edit goes to the instance
                    // currently held by the main form rather than a copy kept in the row Tag.
                    CICSDrvDataBlock dataBlock = (gridViewDataBlocks.CurrentRow.Tag as CICSDrvDataBlock);
                    dataBlock = (CICSDrvDataBlock)CICSFormMain.GetObjectByIDStatic(dataBlock.DrvObjectID);

                    if (dataBlock != null)
                    {
                        // Saved before validation, because the success branch reads the new name
                        // from dataBlock.Name and needs the old one for the dictionary and
                        // notifications.
                        string oldName = dataBlock.Name;

                        // Dispatches on the edited cell's column; any column other than name or
                        // description makes no change.
                        switch ((e as GridViewCellEventArgs).Column.Name)
                        {
                            case CN_DB_NAME:
                                // As with the device name, the success branch reads the new value
                                // from dataBlock.Name after validation. The cell is set to that
                                // value on both paths, so a rejected name reverts to the stored
                                // one.
                                if (!dataBlock.ValidatePropertyValue<string>(false, () => dataBlock.Name, e.Value))
                                {
                                    parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                                    gridViewDataBlocks.CurrentCell.Value = dataBlock.Name;
                                }
                                else
                                {
                                    gridViewDataBlocks.CurrentCell.Value = dataBlock.Name;
                                    // The dictionary is updated first, then the property change
                                    // and name change notifications go out, the same order the
                                    // device rename uses after its tab strip update.
                                    parent.UpdateDataBlockNameInDictionary(oldName, dataBlock.Name);
                                    OnObjectPropertyValueChanged(dataBlock, () => dataBlock.Name);
                                    this.OnObjectNameChanged(oldName, dataBlock.Name);
                                }
                                break;
                            case CN_DB_DESC:
                                // Passes true as the first argument, like the device description
                                // check.
                                if (!dataBlock.ValidatePropertyValue<string>(true, () => dataBlock.Description, e.Value))
                                {
                                    parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                                    gridViewDataBlocks.CurrentCell.Value = dataBlock.Description;
                                }
                                else
                                {
                                    // Unlike the name branch, the description is assigned to the
                                    // block explicitly after validation.
                                    dataBlock.Description = e.Value.ToString();
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Reached when the block's ID no longer resolves in the main form; the
                        // edit is dropped and only a log entry is written.
                        CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DeviceObjInvalid_Error, null);
                    }
                }
            }
            catch (Exception exc)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc);
            }
        }

        /// <summary>
        /// Telerik reuses cell elements while scrolling. Every non-read-only cell therefore resets
        /// the local fill and color values. Otherwise a recycled element would keep the disabled
        /// color of the cell it showed before.
        /// </summary>
        protected void gridViewDataBlocks_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            try
            {
                // The cell info is taken from the data row by column name, so ReadOnly reflects
                // the cell itself rather than the visual element.
                GridViewCellInfo curCell = e.CellElement.RowInfo.Cells[e.CellElement.ColumnInfo.Name];
                GridViewDataColumn colInfo = e.CellElement.ColumnInfo as GridViewDataColumn;

                // A cell counts as disabled when either the cell or its whole column is read-only.
                // Selected rows get their own disabled color so the selection stays visible.
                if (curCell.ReadOnly || colInfo.ReadOnly)
                {
                    //Cell = database/tag is disabled
                    if (e.Row.IsSelected)
                    {
                        //Set background and number of colors property
                        e.CellElement.DrawFill = true;
                        e.CellElement.BackColor = CGuiUtils.GridViewBackColor_SelectedDisabled;
                        e.CellElement.NumberOfColors = 1;
                    }
                    else
                    {
                        //Set background and number of colors property
                        e.CellElement.DrawFill = true;
                        e.CellElement.BackColor = CGuiUtils.GridViewBackColor_Disabled;
                        e.CellElement.NumberOfColors = 1;
                    }
                }
                else
                {
                    e.CellElement.ResetValue(LightVisualElement.BackColorProperty, Telerik.WinControls.ValueResetFlags.Local);
                    e.CellElement.ResetValue(LightVisualElement.NumberOfColorsProperty, Telerik.WinControls.ValueResetFlags.Local);
                    e.CellElement.ResetValue(LightVisualElement.DrawFillProperty, Telerik.WinControls.ValueResetFlags.Local);
                }
            }
            catch (Exception exc)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc);
            }
        }

        /// <summary>
        /// Empty hook wired to the grid's ValueChanging; an override can cancel a cell value
        /// change.
        /// </summary>
        protected virtual void gridViewDataBlocks_ValueChanging(object sender, Telerik.WinControls.UI.ValueChangingEventArgs e)
        {
        }

        /// <summary>
        /// Called when the grid's sort changes. The device is sent the data block names in the new
        /// view order. Only when it accepts them are the underlying Rows moved to match that order,
        /// so the grid and the device never disagree about the order. If the device rejects the
        /// list, the rows are left as they were and an error box shows the device's last COM
        /// result.
        /// </summary>
        protected virtual void gridViewDataBlocks_SortChanged(object sender, GridViewCollectionChangedEventArgs e)
        {
            GridViewTemplate template = e.GridViewTemplate;
            
            if (template != null)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Info, Strings.ResortDataBlockList);
                // Sized to every row of the template; it is filled only when all rows are visible.
                string[] dataBlockNames = new string[template.Rows.Count];

                int dataBlockIndex = 0;

                // ChildRows holds only the rows the view shows, in view order. When some rows are
                // hidden, the counts differ and the name list would be incomplete, so no sort
                // request is sent.
                if (template.Rows.Count == template.ChildRows.Count)
                {
                    #region collect sorted DataBlock names
                    foreach (GridViewRowInfo dataBlockRow in template.ChildRows)
                    {
                        // Names come from the row Tags, so every row needs a data block Tag here.
                        dataBlockNames[dataBlockIndex++] = (dataBlockRow.Tag as CICSDrvObjectBase).Name;
                    }
                    #endregion

                    if (device.SortDataBlocks(dataBlockNames))
                    {
                        // Listeners get the new order as a list copied from the name array.
                        OnChildListOrderChanged(device.Name, new List<string>(dataBlockNames));

                        #region Sort the gridview
                        // Each pass moves the row that belongs at position i into place. Positions
                        // 0..i-1 already match, so the source index is always at or after i.
                        // Example: Rows [A,B,C] with view order [C,A,B]. Pass 0 moves C from 2 to
                        // 0, giving [C,A,B]. Passes 1 and 2 then move A and B onto their own
                        // positions.
                        for (int dataBlockRowIndex = 0; dataBlockRowIndex < template.ChildRows.Count; dataBlockRowIndex++)
                        {
                            GridViewRowInfo dataBlockRow = template.ChildRows[dataBlockRowIndex];
                            int srcDataBlockIndex = -1;

                            // Linear search for the row's current index in Rows; n rows cost up to
                            // n times n comparisons over the whole sort.
                            for (int masterRowIndex = 0; masterRowIndex < template.Rows.Count; masterRowIndex++)
                            {
                                if (template.Rows[masterRowIndex] == template.ChildRows[dataBlockRowIndex])
                                {
                                    srcDataBlockIndex = masterRowIndex;
                                    break;
                                }
                            }

                            template.Rows.Move(srcDataBlockIndex, dataBlockRowIndex);
                        }
                        #endregion
                    }
                    else
                    {
                        // The driver acronym and the device's last COM result are formatted into
                        // the localized error text.
                        RadMessageBox.Show(this, String.Format(Strings.SendSortReqFailed_Error, CICSDrv.DrvAcronym, device.Last_COM_HResult), "", MessageBoxButtons.OK, RadMessageIcon.Error);
                    }
                }
                else
                {
                    RadMessageBox.Show(this, String.Format(Strings.UnableSendSortReq_Error, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Error);
                }
            }
        }

        /// <summary>
        /// Hands the event to the base class's context menu handler; an override can change the
        /// menu first.
        /// </summary>
        protected virtual void gridViewDataBlocks_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            ChildObjectGridView_ContextMenuOpening(sender, e);
        }

        /// <summary>
        /// Called by the base class to move one block before or after another, identified by
        /// handles; the device's result is returned as is.
        /// </summary>
        protected override bool MoveObjectInICSDRV(int moveHandle, bool insertBefore, int targetHandle)
        {
            return device.MoveDataBlock(moveHandle, insertBefore, targetHandle);
        }

        /// <summary>
        /// The objectID argument is not used; the first selected row is the target. MultiSelect is
        /// off, so at most one row is selected.
        /// </summary>
        protected override void EditObject(uint objectID)
        {
            // With nothing selected the call does nothing.
            if (gridViewDataBlocks.SelectedRows != null && gridViewDataBlocks.SelectedRows.Count > 0)
            {
                parent.EditDataBlock((gridViewDataBlocks.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID);
            }
        }

        /// <summary>
        /// Same selection rule as EditObject; the selected row's block ID goes to the main form
        /// with false as the last argument.
        /// </summary>
        protected override void DuplicateObject(uint objectID)
        {
            if (gridViewDataBlocks.SelectedRows != null && gridViewDataBlocks.SelectedRows.Count > 0)
            {
                parent.DuplicateDataBlock((gridViewDataBlocks.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
        }

        /// <summary>
        /// The parent ID is the block ID with its last four decimal digits cleared by integer
        /// division. Example: 30017 / 10000 = 3, times 10000 gives 30000.
        /// </summary>
        protected override void AppendObject(uint dataBlockObjectID)
        {
            uint devObjID = (dataBlockObjectID / 10000) * 10000;
            // Appends a block to the device ID worked out above, with false as the second
            // argument.
            parent.AddDataBlock(devObjID, false);
        }

        protected override void InsertObjectAbove(uint objectID)
        {
            if (gridViewDataBlocks.SelectedRows != null && gridViewDataBlocks.SelectedRows.Count > 0)
            {
                // With a selected row, the new block is placed relative to that row's block. With
                // no selection, 0 is passed as the reference.
                parent.InsertDataBlock(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, deviceID, (gridViewDataBlocks.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else
            {
                parent.InsertDataBlock(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, deviceID, 0, false);
            }
        }

        protected override void InsertObjectBelow(uint objectID)
        {
            if (gridViewDataBlocks.SelectedRows != null && gridViewDataBlocks.SelectedRows.Count > 0)
            {
                parent.InsertDataBlock(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, deviceID, (gridViewDataBlocks.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else
            {
                parent.InsertDataBlock(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, deviceID, 0, false);
            }
        }

        /// <summary>
        /// Unlike the other actions, this one uses the objectID it is given and returns the main
        /// form's result.
        /// </summary>
        protected override bool DeleteObject(uint objectID)
        {
            return parent.DeleteDataBlock(objectID);
        }

        /// <summary>
        /// The collapsed heights are taken at load time, while both panels are still collapsed as
        /// set in the designer.
        /// </summary>
        private void FormDevCfg_Common_Load(object sender, EventArgs e)
        {
            collapsedHeightGBDataBlockList = collapsiblePanelDataBlocks.Height;
            collapsedHeightGBStatistics = collapsiblePanelStatistics.Height;

            // Rows can be dragged to reorder. Full-row, single selection keeps SelectedRows to at
            // most one row for the edit, duplicate and insert actions.
            gridViewDataBlocks.AllowRowReorder = true;
            gridViewDataBlocks.SelectionMode = GridViewSelectionMode.FullRowSelect;
            gridViewDataBlocks.MultiSelect = false;
            gridViewDataBlocks.AutoScroll = true;

            #region timer
            // The tick is subscribed here. The timer is handed to the base class through
            // StatisticsTimer.
            timer.Tick += new System.EventHandler(this.timer1_Tick);
            #endregion
        }

        /// <summary>
        /// Handlers are removed for every block still in the grid, using the hidden ID column, and
        /// then for the device. Exceptions are swallowed so closing the form is never blocked.
        /// </summary>
        private void FormDevCfg_Common_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Each row's hidden ID cell is converted back to uint to find its block.
                foreach (GridViewRowInfo dataBlockRow in this.ChildObjectListGridView.Rows)
                {
                    uint objectID = Convert.ToUInt32(dataBlockRow.Cells[CN_DB_ID].Value);
                    UnsubscribeForDataBlockEvents(objectID);
                }

                UnsubscribeEvents();
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling Initialize again leaves exactly
        /// one subscription. Removing a handler that is not attached does nothing in C#.
        /// </summary>
        private void SubscribeEvents()
        {
            device.PropertyValueChanged -= new ICSDrvClassLibrary.PropertyValueChangedEventHandler(Device_PropertyValueChanged);
            device.PropertyValueChanged += new ICSDrvClassLibrary.PropertyValueChangedEventHandler(Device_PropertyValueChanged);
            device.ObjectListChanged -= new ObjectListChangedEventHandler(DriverObject_ChildListChanged);
            device.ObjectListChanged += new ObjectListChangedEventHandler(DriverObject_ChildListChanged);
        }

        /// <summary>
        /// For future use
        /// </summary>
        private bool Channel_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Always returns false after storing the channel looked up by the event's object name.
            bool handled = false;

            ourStack.Push(initialization);
            initialization = true;
            channel = parent.GetChannel(e.ObjectName);
            initialization = (bool)ourStack.Pop();
            return handled;
        }

        /// <summary>
        /// Runs only when the text differs from the current name. On failure, the old name is put
        /// back and selected, and focus stays in the box. On success, the code reads the new name
        /// back from device.Name, so it depends on the validation call having stored it. The
        /// dictionary is updated first, then the tab strip, then both change notifications.
        /// </summary>
        private void txtDeviceName_Validating(object sender, CancelEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Leaving the box without changing the name does nothing, so no rename events
                    // are raised.
                    if (txtDeviceName.Text != device.Name)
                    {
                        // Saved before validation, because the success branch reads the new name
                        // from device.Name.
                        string oldName = device.Name;

                        // Passes false as the first argument, like the data block name check.
                        if (!device.ValidatePropertyValue<string>(false, () => device.Name, txtDeviceName.Text))
                        {
                            parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                            txtDeviceName.Text = oldName;
                            // Selects the restored name so the user can retype it while Cancel
                            // keeps focus in the box.
                            txtDeviceName.Select(0, oldName.Length);
                            e.Cancel = true;
                        }
                        else
                        {
                            // The cached name is updated before any notification goes out.
                            deviceName = device.Name;
                            parent.UpdateDeviceNameInDictionary(oldName, device.Name);
                            UpdateNameInTabStrip(oldName, device.Name);
                            OnObjectPropertyValueChanged(device, () => device.Name);
                            this.OnObjectNameChanged(oldName, device.Name);
                            // Simulate name change event to update old references in live statistics
                            ((CICSDrvObjectBase)device).OnObjectNameChanged(oldName, device.Name);
                            e.Cancel = false;
                        }
                    }
                }
            }
        }

        private void txtDeviceDesc_Validating(object sender, CancelEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Unchanged text skips validation; since nothing is cancelled, Validated still
                    // runs and writes the same text back.
                    if (txtDeviceDesc.Text != device.Description)
                    {
                        if (!device.ValidatePropertyValue<string>(true, () => device.Description, txtDeviceDesc.Text))
                        {
                            parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                            e.Cancel = true;
                        }
                        else
                        {
                            e.Cancel = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reached only after txtDeviceDesc_Validating did not cancel, so the description written
        /// here has already passed validation.
        /// </summary>
        private void txtDeviceDesc_Validated(object sender, EventArgs e)
        {
            if (!initialization)
            {
                device.Description = txtDeviceDesc.Text;
            }
        }

        /// <summary>
        /// Nothing happens when the new state equals EnabledNum, where 1 means checked. A rejected
        /// value cancels the check change. On success, the notification passes EnabledNum as read
        /// back from the device after validation.
        /// </summary>
        private void cbEnabled_CheckStateChanging(object sender, Telerik.WinControls.UI.CheckStateChangingEventArgs args)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Maps the new state to 0 or 1: checked gives 1, and any other state,
                    // indeterminate included, gives 0.
                    short checkValue = (args.NewValue == CheckState.Checked) ? (short)1 : (short)0;
                    if (checkValue != device.EnabledNum)
                    {
                        if (!device.ValidatePropertyValue<short>(true, () => device.EnabledNum, checkValue))
                        {
                            parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            args.Cancel = false;
                            // Only this checkbox sends an enable-state notification, passing the
                            // device name and the value read back from the device.
                            OnObjectEnableStateChanged(device.Name, device.EnabledNum);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the flag really changes and validation passes, the same 0/1 value is set on every
        /// data block of the device as well.
        /// </summary>
        private void cbSimulated_CheckStateChanging(object sender, Telerik.WinControls.UI.CheckStateChangingEventArgs args)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    short checkValue = (args.NewValue == CheckState.Checked) ? (short)1 : (short)0;
                    // No validation and no propagation happen when the new value equals the stored
                    // flag.
                    if (checkValue != device.SimulatedNum)
                    {
                        if (!device.ValidatePropertyValue<short>(true, () => device.SimulatedNum, checkValue))
                        {
                            parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            args.Cancel = false;
                            //  propagate the change to the data blocks

                            foreach (CICSDrvDataBlock db in device.DataBlockList)
                            {
                                // Each block's SimulatedNum is set through SetPropertyValue, with
                                // no per-block validation in this loop.
                                db.SetPropertyValue<short>(() => db.SimulatedNum, checkValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This handler does not touch the backup panel. The panel's state is set by
        /// SetBackupPanelEnableState, which runs from Initialize and Device_PropertyValueChanged.
        /// </summary>
        private void cbBackupEnabled_CheckStateChanging(object sender, Telerik.WinControls.UI.CheckStateChangingEventArgs args)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Example: unchecking while BackupEnabledNum is 1 gives checkValue 0, which
                    // differs, so validation runs.
                    short checkValue = (args.NewValue == CheckState.Checked) ? (short)1 : (short)0;
                    if (checkValue != device.BackupEnabledNum)
                    {
                        if (!device.ValidatePropertyValue<short>(true, () => device.BackupEnabledNum, checkValue))
                        {
                            parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            args.Cancel = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Primary retry counterpart of spinEditorBackRetries_ValueChanging, with the same
        /// validate-or-cancel flow against PrimaryRetries.
        /// </summary>
        private void spinEditorRetries_ValueChanging(object sender, Telerik.WinControls.UI.ValueChangingEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    if (!device.ValidatePropertyValue<int>(true, () => device.PrimaryRetries, Convert.ToInt32(e.NewValue)))
                    {
                        parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the primary delay text; cancelling keeps focus in the box and stops
        /// txtDelay_Validated from running.
        /// </summary>
        private void txtDelay_Validating(object sender, CancelEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                if (device != null)
                {
                    // Reads txtPrimDelay directly instead of the sender.
                    if (!device.ValidatePropertyValue<string>(true, () => device.PrimaryDelay, txtPrimDelay.Text))
                    {
                        parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reached only when txtDelay_Validating did not cancel.
        /// </summary>
        private void txtDelay_Validated(object sender, EventArgs e)
        {
            if (!initialization)
            {
                device.PrimaryDelay = txtPrimDelay.Text;
            }
        }

        /// <summary>
        /// The number column shows RowIndex + 1, so row 0 shows 1. It is worked out on every
        /// format, so reordered rows are renumbered with nothing stored. The handle is read from
        /// the row Tag, and only on data rows.
        /// </summary>
        private void gridViewDataBlocks_ViewCellFormatting(object sender, CellFormattingEventArgs e)
        {
            if (e.Column.Name == CN_DB_NUMBER)
            {
                // the formatting for the additional column (enumeration only)
                e.CellElement.Text = (e.CellElement.RowIndex + 1).ToString();
            }
            if (e.Column.Name == CN_DB_HANDLE)
            {
                // the formatting for the additional Handle column
                if (e.CellElement.RowElement is GridDataRowElement && e.CellElement.RowElement.RowInfo.Tag is CICSDrvObjectBase)
                {
                    e.CellElement.Text = (e.CellElement.RowElement.RowInfo.Tag as CICSDrvObjectBase).Handle.ToString();
                }
            }
        }

        /// <summary>
        /// Empty hook that InitializeGridViewDropDown attaches to drop-down editors; an override
        /// can cancel a selection change.
        /// </summary>
        protected virtual void gridViewDataBlocks_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Fires every 1000 ms. A ReadStatistics request carrying this form is queued only while
        /// the statistics panel is expanded; otherwise the tick does nothing.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (collapsiblePanelStatistics.IsExpanded)
            {
                // The request carries the device to read and this form.
                CICSDrvThreadMsgQueueRequests.COnlineRequest request = new CICSDrvThreadMsgQueueRequests.COnlineRequest(CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics, device, this);
                parent.BackgroundThreads.ICSDrvThreadMsgQueueRequests.Add(request);
            }
        }

        /// <summary>
        /// Each time the grid gets focus, the ribbon's append, insert, duplicate, edit and delete
        /// buttons are pointed at the data block actions.
        /// </summary>
        private void gridViewDataBlocks_Enter(object sender, EventArgs e)
        {
            // The ribbon group caption comes from the localized data block text.
            CCommonRibbonActionDelegates context = new CCommonRibbonActionDelegates(Strings.RibbonBarActionsDataBlock);
            context.RibbonActionButtonAppend_Click = ChildObjectAppend_Click;
            context.RibbonActionButtonDuplicate_Click = ChildObjectDuplicate_Click;
            context.RibbonActionButtonInsertAbove_Click = ChildObjectInsertAbove_Click;
            context.RibbonActionButtonInsertBelow_Click = ChildObjectInsertBelow_Click;
            context.RibbonActionButtonEdit_Click = ChildObjectEdit_Click;
            context.RibbonActionButtonDelete_Click = ChildObjectDelete_Click;

            // Assigning the context replaces the ribbon actions that were active before.
            parent.ActiveRibbonContext = context;
        }

        /// <summary>
        /// The filter row gets no items. For other rows, the handler is removed before it is added,
        /// so an editor that is reused does not collect extra subscriptions. SelectedValue is
        /// cleared so no earlier choice stays selected.
        /// </summary>
        protected void InitializeGridViewDropDown(GridViewCellEventArgs e)
        {
            // Expects the active editor to be a drop-down editor, so call it only for drop-down
            // cells.
            RadDropDownListEditor editor = e.ActiveEditor as RadDropDownListEditor;

            if (e.Row is GridViewFilteringRowInfo)
            {
                (editor.EditorElement as RadDropDownListEditorElement).DataSource = null;
            }
            else
            {
                (editor.EditorElement as RadDropDownListEditorElement).SelectedIndexChanging -= new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.gridViewDataBlocks_SelectedIndexChanging);
                (editor.EditorElement as RadDropDownListEditorElement).SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.gridViewDataBlocks_SelectedIndexChanging);
                (editor.EditorElement as RadDropDownListEditorElement).SelectedValue = null;
            }
        }

        /// <summary>
        /// Frees the components owned by the container, the timer among them, before the base form
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, loads their sizes and texts from the form's resources, sets the
        /// timer to 1000 ms and the retry editors' maximum to 10, and wires the grid, text box,
        /// checkbox, spin editor, Load and FormClosing events to the handlers in this class.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormDevCfg_Common));
            this.collapsiblePanelStatistics = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.collapsiblePanelDataBlocks = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.gridViewDataBlocks = new Telerik.WinControls.UI.RadGridView();
            this.collapsiblePanelBackupDevice = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.txtBackDelay = new Telerik.WinControls.UI.RadTextBox();
            this.txtBackTimeout = new Telerik.WinControls.UI.RadTextBox();
            this.spinEditorBackRetries = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblBackTimeout = new Telerik.WinControls.UI.RadLabel();
            this.lblBackRetries = new Telerik.WinControls.UI.RadLabel();
            this.lblBackDelay = new Telerik.WinControls.UI.RadLabel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.gbPrimDevSettings = new Telerik.WinControls.UI.RadGroupBox();
            this.lblPrimRetries = new Telerik.WinControls.UI.RadLabel();
            this.lblPrimTimeout = new Telerik.WinControls.UI.RadLabel();
            this.txtPrimTimeout = new Telerik.WinControls.UI.RadTextBox();
            this.txtPrimDelay = new Telerik.WinControls.UI.RadTextBox();
            this.lblPrimDelay = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorPrimRetries = new Telerik.WinControls.UI.RadSpinEditor();
            this.cbBackupEnabled = new Telerik.WinControls.UI.RadCheckBox();
            this.cbEnabled = new Telerik.WinControls.UI.RadCheckBox();
            this.lblDeviceDesc = new Telerik.WinControls.UI.RadLabel();
            this.txtDeviceDesc = new Telerik.WinControls.UI.RadTextBox();
            this.lblDeviceName = new Telerik.WinControls.UI.RadLabel();
            this.txtDeviceName = new Telerik.WinControls.UI.RadTextBox();
            this.gbBackDevSettings = new Telerik.WinControls.UI.RadGroupBox();
            this.gbDataBlockList = new Telerik.WinControls.UI.RadGroupBox();
            this.gbStatistics = new Telerik.WinControls.UI.RadGroupBox();
            this.splitContainer = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
            this.cbSimulated = new Telerik.WinControls.UI.RadCheckBox();
            this.lblObjectID = new Telerik.WinControls.UI.RadLabel();
            this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
            this.collapsiblePanelStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelDataBlocks)).BeginInit();
            this.collapsiblePanelDataBlocks.PanelContainer.SuspendLayout();
            this.collapsiblePanelDataBlocks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDataBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDataBlocks.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBackupDevice)).BeginInit();
            this.collapsiblePanelBackupDevice.PanelContainer.SuspendLayout();
            this.collapsiblePanelBackupDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtBackDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBackTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorBackRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBackTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBackRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBackDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbPrimDevSettings)).BeginInit();
            this.gbPrimDevSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrimRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrimTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrimTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrimDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrimDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBackupEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDeviceDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDeviceName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbBackDevSettings)).BeginInit();
            this.gbBackDevSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbDataBlockList)).BeginInit();
            this.gbDataBlockList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
            this.gbStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
            this.splitPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbSimulated)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblObjectID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
            this.splitPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // pnlBase
            // 
            this.pnlBase.Controls.Add(this.splitContainer);
            resources.ApplyResources(this.pnlBase, "pnlBase");
            this.pnlBase.Controls.SetChildIndex(this.splitContainer, 0);
            // 
            // collapsiblePanelStatistics
            // 
            this.collapsiblePanelStatistics.AnimationFrames = 0;
            this.collapsiblePanelStatistics.AnimationInterval = 0;
            resources.ApplyResources(this.collapsiblePanelStatistics, "collapsiblePanelStatistics");
            this.collapsiblePanelStatistics.IsExpanded = false;
            this.collapsiblePanelStatistics.Name = "collapsiblePanelStatistics";
            this.collapsiblePanelStatistics.OwnerBoundsCache = new System.Drawing.Rectangle(13, 21, 768, 267);
            resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
            this.collapsiblePanelStatistics.ShowHeaderLine = false;
            // 
            // collapsiblePanelDataBlocks
            // 
            this.collapsiblePanelDataBlocks.AnimationFrames = 0;
            this.collapsiblePanelDataBlocks.AnimationInterval = 0;
            this.collapsiblePanelDataBlocks.IsExpanded = false;
            resources.ApplyResources(this.collapsiblePanelDataBlocks, "collapsiblePanelDataBlocks");
            this.collapsiblePanelDataBlocks.Name = "collapsiblePanelDataBlocks";
            this.collapsiblePanelDataBlocks.OwnerBoundsCache = new System.Drawing.Rectangle(13, 18, 769, 200);
            this.collapsiblePanelDataBlocks.PanelContainer.Controls.Add(this.gridViewDataBlocks);
            resources.ApplyResources(this.collapsiblePanelDataBlocks.PanelContainer, "collapsiblePanelDataBlocks.PanelContainer");
            this.collapsiblePanelDataBlocks.ShowHeaderLine = false;
            // 
            // gridViewDataBlocks
            // 
            resources.ApplyResources(this.gridViewDataBlocks, "gridViewDataBlocks");
            this.gridViewDataBlocks.MasterTemplate.AllowAddNewRow = false;
            this.gridViewDataBlocks.MasterTemplate.AllowColumnReorder = false;
            this.gridViewDataBlocks.MasterTemplate.AllowDeleteRow = false;
            this.gridViewDataBlocks.MasterTemplate.AllowDragToGroup = false;
            this.gridViewDataBlocks.MasterTemplate.AllowRowResize = false;
            this.gridViewDataBlocks.MasterTemplate.EnableGrouping = false;
            this.gridViewDataBlocks.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.gridViewDataBlocks.Name = "gridViewDataBlocks";
            this.gridViewDataBlocks.RootElement.MaxSize = new System.Drawing.Size(0, 400);
            this.gridViewDataBlocks.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.gridViewDataBlocks.CellFormatting += new CellFormattingEventHandler(this.gridViewDataBlocks_CellFormatting);
            this.gridViewDataBlocks.ViewCellFormatting += new CellFormattingEventHandler(this.gridViewDataBlocks_ViewCellFormatting);
            this.gridViewDataBlocks.CellBeginEdit += new GridViewCellCancelEventHandler(this.gridViewDataBlocks_CellBeginEdit);
            this.gridViewDataBlocks.CellEditorInitialized += new GridViewCellEventHandler(this.gridViewDataBlocks_CellEditorInitialized);
            this.gridViewDataBlocks.CellEndEdit += new GridViewCellEventHandler(this.gridViewDataBlocks_CellEndEdit);
            this.gridViewDataBlocks.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.gridViewDataBlocks_ValueChanging);
            this.gridViewDataBlocks.ContextMenuOpening += new ContextMenuOpeningEventHandler(this.gridViewDataBlocks_ContextMenuOpening);
            this.gridViewDataBlocks.SortChanged += new GridViewCollectionChangedEventHandler(this.gridViewDataBlocks_SortChanged);
            this.gridViewDataBlocks.Enter += new EventHandler(this.gridViewDataBlocks_Enter);
            // 
            // collapsiblePanelBackupDevice
            // 
            resources.ApplyResources(this.collapsiblePanelBackupDevice, "collapsiblePanelBackupDevice");
            this.collapsiblePanelBackupDevice.IsExpanded = false;
            this.collapsiblePanelBackupDevice.Name = "collapsiblePanelBackupDevice";
            this.collapsiblePanelBackupDevice.OwnerBoundsCache = new System.Drawing.Rectangle(13, 19, 786, 130);
            this.collapsiblePanelBackupDevice.PanelContainer.Controls.Add(this.txtBackDelay);
            this.collapsiblePanelBackupDevice.PanelContainer.Controls.Add(this.txtBackTimeout);
            this.collapsiblePanelBackupDevice.PanelContainer.Controls.Add(this.spinEditorBackRetries);
            this.collapsiblePanelBackupDevice.PanelContainer.Controls.Add(this.lblBackTimeout);
            this.collapsiblePanelBackupDevice.PanelContainer.Controls.Add(this.lblBackRetries);
            this.collapsiblePanelBackupDevice.PanelContainer.Controls.Add(this.lblBackDelay);
            resources.ApplyResources(this.collapsiblePanelBackupDevice.PanelContainer, "collapsiblePanelBackupDevice.PanelContainer");
            this.collapsiblePanelBackupDevice.ShowHeaderLine = false;
            // 
            // txtBackDelay
            // 
            resources.ApplyResources(this.txtBackDelay, "txtBackDelay");
            this.txtBackDelay.MaxLength = 4;
            this.txtBackDelay.Name = "txtBackDelay";
            this.txtBackDelay.Validating += new System.ComponentModel.CancelEventHandler(this.txtBackDelay_Validating);
            this.txtBackDelay.Validated += new System.EventHandler(this.txtBackDelay_Validated);
            // 
            // txtBackTimeout
            // 
            resources.ApplyResources(this.txtBackTimeout, "txtBackTimeout");
            this.txtBackTimeout.Name = "txtBackTimeout";
            this.txtBackTimeout.ReadOnly = true;
            // 
            // spinEditorBackRetries
            // 
            resources.ApplyResources(this.spinEditorBackRetries, "spinEditorBackRetries");
            this.spinEditorBackRetries.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorBackRetries.Name = "spinEditorBackRetries";
            this.spinEditorBackRetries.NullableValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorBackRetries.TabStop = false;
            this.spinEditorBackRetries.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorBackRetries.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorBackRetries_ValueChanging);
            // 
            // lblBackTimeout
            // 
            resources.ApplyResources(this.lblBackTimeout, "lblBackTimeout");
            this.lblBackTimeout.Name = "lblBackTimeout";
            // 
            // lblBackRetries
            // 
            resources.ApplyResources(this.lblBackRetries, "lblBackRetries");
            this.lblBackRetries.Name = "lblBackRetries";
            // 
            // lblBackDelay
            // 
            resources.ApplyResources(this.lblBackDelay, "lblBackDelay");
            this.lblBackDelay.Name = "lblBackDelay";
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            // 
            // gbPrimDevSettings
            // 
            this.gbPrimDevSettings.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbPrimDevSettings.Controls.Add(this.lblPrimRetries);
            this.gbPrimDevSettings.Controls.Add(this.lblPrimTimeout);
            this.gbPrimDevSettings.Controls.Add(this.txtPrimTimeout);
            this.gbPrimDevSettings.Controls.Add(this.txtPrimDelay);
            this.gbPrimDevSettings.Controls.Add(this.lblPrimDelay);
            this.gbPrimDevSettings.Controls.Add(this.spinEditorPrimRetries);
            resources.ApplyResources(this.gbPrimDevSettings, "gbPrimDevSettings");
            this.gbPrimDevSettings.Name = "gbPrimDevSettings";
            // 
            // lblPrimRetries
            // 
            resources.ApplyResources(this.lblPrimRetries, "lblPrimRetries");
            this.lblPrimRetries.Name = "lblPrimRetries";
            // 
            // lblPrimTimeout
            // 
            resources.ApplyResources(this.lblPrimTimeout, "lblPrimTimeout");
            this.lblPrimTimeout.Name = "lblPrimTimeout";
            // 
            // txtPrimTimeout
            // 
            resources.ApplyResources(this.txtPrimTimeout, "txtPrimTimeout");
            this.txtPrimTimeout.Name = "txtPrimTimeout";
            this.txtPrimTimeout.ReadOnly = true;
            // 
            // txtPrimDelay
            // 
            resources.ApplyResources(this.txtPrimDelay, "txtPrimDelay");
            this.txtPrimDelay.Name = "txtPrimDelay";
            this.txtPrimDelay.Validating += new System.ComponentModel.CancelEventHandler(this.txtDelay_Validating);
            this.txtPrimDelay.Validated += new System.EventHandler(this.txtDelay_Validated);
            // 
            // lblPrimDelay
            // 
            resources.ApplyResources(this.lblPrimDelay, "lblPrimDelay");
            this.lblPrimDelay.Name = "lblPrimDelay";
            // 
            // spinEditorPrimRetries
            // 
            resources.ApplyResources(this.spinEditorPrimRetries, "spinEditorPrimRetries");
            this.spinEditorPrimRetries.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorPrimRetries.Name = "spinEditorPrimRetries";
            this.spinEditorPrimRetries.NullableValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorPrimRetries.TabStop = false;
            this.spinEditorPrimRetries.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorPrimRetries.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorRetries_ValueChanging);
            // 
            // cbBackupEnabled
            // 
            resources.ApplyResources(this.cbBackupEnabled, "cbBackupEnabled");
            this.cbBackupEnabled.Name = "cbBackupEnabled";
            this.cbBackupEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbBackupEnabled_CheckStateChanging);
            // 
            // cbEnabled
            // 
            resources.ApplyResources(this.cbEnabled, "cbEnabled");
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbEnabled_CheckStateChanging);
            // 
            // lblDeviceDesc
            // 
            resources.ApplyResources(this.lblDeviceDesc, "lblDeviceDesc");
            this.lblDeviceDesc.Name = "lblDeviceDesc";
            // 
            // txtDeviceDesc
            // 
            resources.ApplyResources(this.txtDeviceDesc, "txtDeviceDesc");
            this.txtDeviceDesc.MaxLength = 50;
            this.txtDeviceDesc.Name = "txtDeviceDesc";
            this.txtDeviceDesc.Validating += new System.ComponentModel.CancelEventHandler(this.txtDeviceDesc_Validating);
            this.txtDeviceDesc.Validated += new System.EventHandler(this.txtDeviceDesc_Validated);
            // 
            // lblDeviceName
            // 
            resources.ApplyResources(this.lblDeviceName, "lblDeviceName");
            this.lblDeviceName.Name = "lblDeviceName";
            // 
            // txtDeviceName
            // 
            resources.ApplyResources(this.txtDeviceName, "txtDeviceName");
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.Validating += new System.ComponentModel.CancelEventHandler(this.txtDeviceName_Validating);
            // 
            // gbBackDevSettings
            // 
            this.gbBackDevSettings.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbBackDevSettings.Controls.Add(this.cbBackupEnabled);
            this.gbBackDevSettings.Controls.Add(this.collapsiblePanelBackupDevice);
            resources.ApplyResources(this.gbBackDevSettings, "gbBackDevSettings");
            this.gbBackDevSettings.Name = "gbBackDevSettings";
            // 
            // gbDataBlockList
            // 
            this.gbDataBlockList.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbDataBlockList.Controls.Add(this.collapsiblePanelDataBlocks);
            resources.ApplyResources(this.gbDataBlockList, "gbDataBlockList");
            this.gbDataBlockList.Name = "gbDataBlockList";
            // 
            // gbStatistics
            // 
            this.gbStatistics.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbStatistics.Controls.Add(this.collapsiblePanelStatistics);
            resources.ApplyResources(this.gbStatistics, "gbStatistics");
            this.gbStatistics.Name = "gbStatistics";
            // 
            // splitContainer
            // 
            this.splitContainer.Controls.Add(this.splitPanel1);
            this.splitContainer.Controls.Add(this.splitPanel2);
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.splitContainer.TabStop = false;
            // 
            // splitPanel1
            // 
            this.splitPanel1.Controls.Add(this.gbBackDevSettings);
            this.splitPanel1.Controls.Add(this.cbSimulated);
            this.splitPanel1.Controls.Add(this.lblObjectID);
            this.splitPanel1.Controls.Add(this.gbDataBlockList);
            this.splitPanel1.Controls.Add(this.txtDeviceName);
            this.splitPanel1.Controls.Add(this.lblDeviceName);
            this.splitPanel1.Controls.Add(this.gbPrimDevSettings);
            this.splitPanel1.Controls.Add(this.txtDeviceDesc);
            this.splitPanel1.Controls.Add(this.cbEnabled);
            this.splitPanel1.Controls.Add(this.lblDeviceDesc);
            resources.ApplyResources(this.splitPanel1, "splitPanel1");
            this.splitPanel1.Name = "splitPanel1";
            this.splitPanel1.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(914, 355);
            this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, -0.07279237F);
            this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.FillRemainingSpace;
            this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, -181);
            this.splitPanel1.TabStop = false;
            // 
            // cbSimulated
            // 
            resources.ApplyResources(this.cbSimulated, "cbSimulated");
            this.cbSimulated.Name = "cbSimulated";
            this.cbSimulated.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbSimulated_CheckStateChanging);
            // 
            // lblObjectID
            // 
            resources.ApplyResources(this.lblObjectID, "lblObjectID");
            this.lblObjectID.Name = "lblObjectID";
            // 
            // splitPanel2
            // 
            this.splitPanel2.Controls.Add(this.gbStatistics);
            resources.ApplyResources(this.splitPanel2, "splitPanel2");
            this.splitPanel2.Name = "splitPanel2";
            this.splitPanel2.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, 0.2512953F);
            this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 181);
            this.splitPanel2.TabStop = false;
            // 
            // FormDevCfg_Common
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSFormDevCfg_Common";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDevCfg_Common_FormClosing);
            this.Load += new System.EventHandler(this.FormDevCfg_Common_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
            this.collapsiblePanelStatistics.ResumeLayout(false);
            this.collapsiblePanelDataBlocks.PanelContainer.ResumeLayout(false);
            this.collapsiblePanelDataBlocks.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelDataBlocks)).EndInit();
            this.collapsiblePanelDataBlocks.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDataBlocks.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDataBlocks)).EndInit();
            this.collapsiblePanelBackupDevice.PanelContainer.ResumeLayout(false);
            this.collapsiblePanelBackupDevice.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBackupDevice)).EndInit();
            this.collapsiblePanelBackupDevice.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtBackDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBackTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorBackRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBackTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBackRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBackDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbPrimDevSettings)).EndInit();
            this.gbPrimDevSettings.ResumeLayout(false);
            this.gbPrimDevSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrimRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrimTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrimTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPrimDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPrimDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbBackupEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDeviceDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDeviceName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDeviceName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbBackDevSettings)).EndInit();
            this.gbBackDevSettings.ResumeLayout(false);
            this.gbBackDevSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbDataBlockList)).EndInit();
            this.gbDataBlockList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
            this.gbStatistics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
            this.splitPanel1.ResumeLayout(false);
            this.splitPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbSimulated)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblObjectID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
            this.splitPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
