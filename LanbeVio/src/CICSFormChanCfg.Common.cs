/*
 * Provides the docked form that edits one driver channel. The upper panel shows the channel's ID,
 * name, description, enabled flag and comm way. For channel objects of a derived type, it also
 * shows a grid of the channel's devices with their primary and backup timing settings. Initialize
 * looks the channel up by ID, fills the controls and builds the grid while the shared
 * initialization flag is raised, then subscribes to the channel's events. InitializeChildObjectRow
 * builds each row and subscribes that row's device. User edits in the text boxes, checkbox,
 * drop-down and grid cells are validated against the driver objects before they count, and driver
 * property and name events are written back into the controls and rows. A timer queues statistics
 * reads while the statistics panel is expanded, and FormClosing removes the device and channel
 * handlers again.
 */
using ICSClassLibrary;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Configuration form for one channel. It edits the channel's name, description, enabled state
    /// and comm way, lists its devices in a grid and requests its statistics.
    /// </summary>
    public class CICSFormChanCfg_Common : CBaseCfgForm
    {
        /// <summary>
        /// The driver channel this form edits. GetCurrentObject replaces it with a fresh lookup
        /// whenever channelID is not 0, so most handlers re-read it before use.
        /// dropDownListCommWay_SelectedIndexChanged passes it by ref, and that call may replace it
        /// with a comm-way-specific instance.
        /// </summary>
        protected CICSDrvChannel channel;
        /// <summary>
        /// Column-group view of the device grid. AddGenericColumsToGridView creates a new one
        /// holding only group 0. Initialize then adds groups 1 and 2, and
        /// AddTimeoutColumsToGridView fills them by index.
        /// </summary>
        protected ColumnGroupsViewDefinition columnGroupsView;

        protected object orgValue; // used to temp. store original value of an edited cell, to be able to restore it if new value is not valid

        // grid col names
        protected const string CN_DEV_NUMBER = "DevNumber";
        /// <summary>
        /// Each constant is both the Name given to a grid column and the key used in every
        /// Cells[...] and Columns[...] lookup, so changing one value changes both together.
        /// </summary>
        protected const string CN_DEV_ID = "ObjectID";
        protected const string CN_DEV_NAME = "DevName";
        protected const string CN_DEV_DESC = "DevDesc";
        protected const string CN_DEV_ENABLED = "DevEnabled";
        protected const string CN_DEV_PRIM_TIMEOUT = "DevPrimTimeout";
        protected const string CN_DEV_PRIM_RETRIES = "DevPrimRetries";
        protected const string CN_DEV_PRIM_DELAY = "DevPrimDelay";
        protected const string CN_DEV_BACK_ENABLED = "Back_Enabled";
        protected const string CN_DEV_BACK_TIMEOUT = "DevBackTimeout";
        protected const string CN_DEV_BACK_RETRIES = "DevBackRetries";
        protected const string CN_DEV_BACK_DELAY = "DevBackDelay";

        /// <summary>
        /// The column objects are created anew each time the two column-building methods run, so
        /// these fields point at the columns of the most recent build.
        /// </summary>
        private GridViewTextBoxColumn gridViewTextBoxColumnDevNumber;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevID;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevName;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevDescription;
        private GridViewCheckBoxColumn gridViewCheckBoxColumnEnabled;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevPrimTimeout;
        private GridViewDecimalColumn gridViewDecimalColumnDevPrimRetries;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevPrimDelay;
        private GridViewCheckBoxColumn gridViewDecimalColumnDevBackEnabled;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevBackTimeout;
        private GridViewDecimalColumn gridViewDecimalColumnDevBackRetries;
        private GridViewTextBoxColumn gridViewTextBoxColumnDevBackDelay;

        private CollapsiblePanelControlsContainer collapsiblePanelControlsContainer;

        private RadTextBox txtChannelName;
        private RadLabel lblChannelName;
        private RadTextBox txtChannelDesc;
        private RadLabel lblChannelDesc;
        private RadCheckBox cbEnabled;
        /// <summary>
        /// Ticks run timer1_Tick, which Load attaches. The designer sets a 1000 ms interval, and
        /// the base class reaches this timer through StatisticsTimer.
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// Initialize shows or hides this box together with gbStatistics, depending on the
        /// channel's runtime type.
        /// </summary>
        protected RadGroupBox gbDeviceList;
        protected RadGroupBox gbStatistics;

        private RadCollapsiblePanel collapsiblePanelDevices;

        protected RadGridView gridViewDevices;
        protected RadSplitContainer splitContainer;
        private RadLabel lblObjectID;
        protected RadCollapsiblePanel collapsiblePanelStatistics;
        protected RadGroupBox gbCommonSettings;
        protected RadDropDownList dropDownListCommWay;
        protected RadLabel lblCommWay;
        protected Telerik.WinControls.UI.SplitPanel splitPanel1;
        protected Telerik.WinControls.UI.SplitPanel splitPanel2;

        /// <summary>
        /// GetCurrentObject does nothing while this is 0, so the channel reference is then left as
        /// it is.
        /// </summary>
        protected uint channelID = 0; // created new channel: shall be 0
        /// <summary>
        /// The last channel name this form has seen. Channel_PropertyValueChanged looks the channel
        /// up again whenever an event reports a different name. Because the field starts empty, the
        /// first event with a non-empty object name always causes a new lookup.
        /// </summary>
        protected string channelName = string.Empty;
        private CICSDrvChannel.ECommWay_t currentCommWay = CICSDrvChannel.ECommWay_t.UNKNOWN;

        /// <summary>
        /// FormChanCfg_Common_Load sets this from the device panel's height while that panel is
        /// still collapsed.
        /// </summary>
        private int collapsedHeightGBDeviceList = 0;
        private int expandedHeightGBDeviceList = 0;

        private int collapsedHeightGBStatistics = 0;
        private int expandedHeightGBStatistics = 0;

        private int distBetweenDeviceGridAndStatisticsPanel = 20;


        /// <summary>
        /// Builds only the designer controls. It does not fill the comm-way list, register
        /// expanders or help topics, and it leaves parent unset.
        /// </summary>
        public CICSFormChanCfg_Common()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the controls, replaces designer limits with the driver's length limits, fills the
        /// comm-way list, registers both group-box expanders and sets up the F1 help mapping. No
        /// channel is loaded here; Initialize does that later.
        /// </summary>
        public CICSFormChanCfg_Common(CICSFormMain parent) : base(parent)
        {
            this.parent = parent;
            InitializeComponent();

            // The driver limits replace the designer's fixed MaxLength of 50.
            this.txtChannelName.MaxLength = CICSDrv.CONST_MAX_NAME_LEN_CHANNEL;
            this.txtChannelDesc.MaxLength = CICSDrv.CONST_MAX_OBJECT_TEXT_LEN_DESC;

            // Clearing first removes any designer items, so the list ends up with exactly one
            // entry for each CommWayName2EnumDictionary entry.
            dropDownListCommWay.Items.Clear();
            foreach (var e in CICSDrvChannel.CommWayName2EnumDictionary)
            {
                // Text is the dictionary key, and Tag is the enum value cast to int.
                // dropDownListCommWay_SelectedIndexChanging casts that Tag back to ECommWay_t.
                var item = new RadListDataItem { Text = e.Key, Tag = (int)e.Value };
                dropDownListCommWay.Items.Add(item);
            }
            // Sizes the drop-down to fit every entry, replacing the designer height. For example,
            // 5 entries give 2 + 5 * 18 = 92 pixels.
            dropDownListCommWay.DropDownHeight = 2 + (dropDownListCommWay.Items.Count * 18);

            // The device expander gets the grid as its content. The statistics expander gets null
            // and is marked with Statistics = true.
            AddGroupBoxExpander(new CGroupBoxExpander(gbDeviceList, collapsiblePanelDevices, gridViewDevices, true));
            AddGroupBoxExpander(new CGroupBoxExpander(gbStatistics, collapsiblePanelStatistics, null, true) { Statistics = true });

            // associate help topics with container controls (for F1, Ctrl+F1 is inactive)
            ICSForms.CHelpHandler.AddHelpContainerControl(this.splitPanel1, "Channel_General_Properties");

            // associate help topics with indiviual controls (for Ctrl+F1, includes F1 w. focused control)
            ICSForms.CHelpHandler.AddHelpControls("Channel_General_Properties",
                new Dictionary<Control, string> { { txtChannelName, "NAME" }, { lblChannelName, "NAME" }, { txtChannelDesc, "DESC" }, { lblChannelDesc, "DESC" },
                { cbEnabled, "ENABLED" }, { dropDownListCommWay, "COMM_WAY" }, { lblCommWay, "COMM_WAY" } });
        }

        /// <summary>
        /// Header texts for the symbol table columns as shown for this channel type.
        /// </summary>
        public override string SymbolTableSymbolColumnHeaderText => Properties.Strings.HeaderText_SymbolName;
        public override string SymbolTableAddressColumnHeaderText => Properties.Strings.HeaderText_PhysAddress;

        /// <summary>
        /// Returns a new list, so changing it does not change the channel's device list.
        /// </summary>
        public override List<CICSDrvObjectBase> ChildObjectList => channel.DeviceList.ToList<CICSDrvObjectBase>();

        /// <summary>
        /// The base class uses this grid for its shared child-object operations, such as the
        /// context menu, row building and reordering.
        /// </summary>
        public override RadGridView ChildObjectListGridView => gridViewDevices;

        /// <summary>
        /// The index is looked up by name on each call. With the order built in
        /// AddGenericColumsToGridView (number, name, ID, description, enabled), the name column has
        /// index 1.
        /// </summary>
        public override int ChildObjectGridViewNameColumnIndex => gridViewDevices.Columns[CN_DEV_NAME].Index;

        /// <summary>
        /// Menu texts for the device commands in the shared child-object context menu.
        /// </summary>
        public override string ChildObjectContextMenuItemText_Edit => Properties.Strings.EditDevice;
        public override string ChildObjectContextMenuItemText_Append => Properties.Strings.AppendDevice;
        public override string ChildObjectContextMenuItemText_InsertAbove => Properties.Strings.InsertDeviceAbove;
        public override string ChildObjectContextMenuItemText_InsertBelow => Properties.Strings.InsertDeviceBelow;
        public override string ChildObjectContextMenuItemText_Duplicate => Properties.Strings.DuplicateDevice;
        public override string ChildObjectContextMenuItemText_Delete => Properties.Strings.DeleteDevice;

        /// <summary>
        /// These overrides give the base class the split layout, the statistics panel and group
        /// box, and the timer it manages.
        /// </summary>
        public override RadSplitContainer SplitContainer => splitContainer;

        public override SplitPanel SplitPanelUpper => splitPanel1;

        public override SplitPanel SplitPanelLower => splitPanel2;

        public override RadCollapsiblePanel StatisticsCollapsiblePanel 
            => collapsiblePanelStatistics;

        public override RadGroupBox StatisticsGroupBox => gbStatistics;

        public override System.Windows.Forms.Timer StatisticsTimer => timer;

        /// <summary>
        /// Returns the current reference, which is null after a lookup of an unknown ID.
        /// </summary>
        public override CICSDrvObjectBase GetObject()
        {
            return channel;
        }

        /// <summary>
        /// Reads channel directly, so it throws NullReferenceException while channel is null.
        /// </summary>
        public override string GetObjectName()
        {
            return channel.Name;
        }

        /// <summary>
        /// Like GetObjectName, this dereferences channel without a check.
        /// </summary>
        public override uint GetObjectID()
        {
            return channel.DrvObjectID;
        }

        /// <summary>
        /// Main entry after construction. It records the ID and tree node, loads the channel, fills
        /// the upper controls and, for derived channel types, rebuilds the device grid; then it
        /// subscribes to channel events. Exceptions are logged and not rethrown. A second call
        /// rebuilds columns and rows from scratch.
        /// </summary>
        public override void Initialize(uint channelID, RadTreeNode objectTreeViewNode)
        {
            try
            {
                this.channelID = channelID;
                ObjectTreeViewNode = objectTreeViewNode;
                // The current initialization flag is saved on the stack and restored in finally.
                // This lets a nested caller that also set it keep its value. Handlers check the
                // flag and ignore the control changes made here.
                ourStack.Push(initialization);
                initialization = true;
                // With channelID 0, the lookup is skipped and the existing channel reference is
                // used.
                GetCurrentObject();

                // If the channel was not found, channel is null and this line throws. The
                // exception is logged, and the flag is still restored.
                this.lblObjectID.Text = channel.DrvObjectID.ToString();
                this.txtChannelName.Text = channel.Name;
                this.txtChannelDesc.Text = channel.Description;
                // Only EnabledNum 1 counts as checked; any other value shows unchecked.
                this.cbEnabled.CheckState = channel.EnabledNum == 1 ? CheckState.Checked : CheckState.Unchecked;

                // A comm way that has a display name is selected by that name. Otherwise one of
                // two fixed texts is shown instead.
                if (CICSDrvChannel.CommWayEnum2NameDictionary.TryGetValue(channel.CommWay, out var commWay))
                {
                    // Setting the selection fires the drop-down's changing and changed events.
                    // Both handlers skip their driver work while initialization is true.
                    dropDownListCommWay.SelectedValue = commWay;
                }
                else
                {
                    // Used when the comm way has no entry in the name dictionary, which
                    // distinguishes a comm way that is not yet chosen from one that is unknown.
                    if (channel.CommWay == CICSDrvChannel.ECommWay_t.UNKNOWN) dropDownListCommWay.SelectedText = Properties.Strings.NotYetSpecified;
                    else dropDownListCommWay.SelectedText = Properties.Strings.NotSupported;
                }

                // Only channel objects of a derived channel type get the device grid and the
                // statistics. A plain CICSDrvChannel hides both group boxes.
                if (channel.GetType().IsSubclassOf(typeof(CICSDrvChannel)))
                {
                    // Columns are cleared before they are rebuilt, so running Initialize again
                    // does not add them a second time.
                    gridViewDevices.Hide();
                    gridViewDevices.MasterTemplate.Columns.Clear();
                    // AddGenericColumsToGridView creates a new columnGroupsView, so the groups
                    // added below go into the new definition and any groups from an earlier build
                    // are dropped.
                    AddGenericColumsToGridView();
                    // A device row also shows the primary and the backup connection's timeout,
                    // retries and delay, each under a group of its own.
                    columnGroupsView.ColumnGroups.Add(new GridViewColumnGroup(Properties.Strings.Primary) { Rows = { new GridViewColumnGroupRow() } });
                    columnGroupsView.ColumnGroups.Add(new GridViewColumnGroup(Properties.Strings.Backup) { Rows = { new GridViewColumnGroupRow() } });
                    // Primary first, then backup. The final column order is number, name, ID,
                    // description, enabled, then primary timeout, retries and delay, then backup
                    // enabled, timeout, retries and delay.
                    AddTimeoutColumsToGridView(true);
                    AddTimeoutColumsToGridView(false);
                    // The rows come from the channel's device list (opening the form sends no list change).
                    DriverObject_ChildListChanged(channel, new CObjectListChangedEventArgs(CObjectListChangedEventArgs.EListChangedAction.Reset, 0, 0, 0));
                    gbDeviceList.Visible = true;
                    gbStatistics.Visible = true;
                }
                else
                {
                    gbDeviceList.Visible = false;
                    gbStatistics.Visible = false;
                }

                // This runs only if no earlier line threw, so a channel that was not found is
                // never subscribed.
                SubscribeEvents();
            }
            catch (Exception ex)
            {
                // Errors are logged with a generic message. The form stays open with whatever was
                // filled before the failure.
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
            finally { initialization = (bool)ourStack.Pop(); }
        }

        /// <summary>
        /// Removes only the channel handlers; FormClosing removes the device handlers row by row. A
        /// null channel is skipped.
        /// </summary>
        public virtual void UnsubscribeEvents()
        {
            if (channel != null)
            {
                channel.PropertyValueChanged -= Channel_PropertyValueChanged;
                channel.ObjectListChanged -= DriverObject_ChildListChanged;
            }
        }

        /// <summary>
        /// No statistics are shown at this level.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
        }

        /// <summary>
        /// Appends to the caller's list in the order common settings, device list, statistics.
        /// </summary>
        public override void GetAllGroupBoxesOfForm(ref List<RadGroupBox> gbes)
        {
            gbes.Add(gbCommonSettings);
            gbes.Add(gbDeviceList);
            gbes.Add(gbStatistics);
        }

        // helper function for statistics configuration of all channels
        protected virtual void AddHelpControls(string topicPostfix)
        {
            // For example, the postfix "Serial" gives the topic "Channel_Statistics_Serial".
            string topic = "Channel_Statistics_" + topicPostfix;
            // Registers the statistics help topic on the lower split panel, so F1 anywhere in that
            // panel uses it.
            ICSForms.CHelpHandler.AddHelpContainerControl(this.splitPanel2, topic);
        }

        /// <summary>
        /// An ID that resolves to no object is ignored, and lookup errors are logged.
        /// </summary>
        protected void SubscribeForDeviceEvents(uint deviceID)
        {
            try
            {
                // The cast throws InvalidCastException if the ID belongs to an object that is not
                // a device. The catch below logs it.
                var device = (CICSDrvDevice)CICSFormMain.GetObjectByIDStatic(deviceID);
                if (device != null)
                {
                    device.PropertyValueChanged += Device_PropertyValueChanged;
                    device.ObjectsNameChanged += Device_NameChanged;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        /// <summary>
        /// Mirror of SubscribeForDeviceEvents. Removing a handler that was never added has no
        /// effect in .NET, so calling this for an unsubscribed device is harmless.
        /// </summary>
        protected void UnsubscribeForDeviceEvents(uint deviceID)
        {
            try
            {
                var device = (CICSDrvDevice)CICSFormMain.GetObjectByIDStatic(deviceID);
                if (device != null)
                {
                    device.PropertyValueChanged -= Device_PropertyValueChanged;
                    device.ObjectsNameChanged -= Device_NameChanged;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }


        /// <summary>
        /// Builds one grid row from a device. The device's configuration values are read first,
        /// then the common and the type-specific cells are filled. The row is returned even if
        /// filling failed part-way; it is null only if NewRow itself failed.
        /// </summary>
        protected override GridViewRowInfo InitializeChildObjectRow(CICSDrvObjectBase device)
        {
            // Remains null only when NewRow throws; any later failure still returns the partly
            // filled row.
            GridViewRowInfo deviceRow = null;

            try
            {
                deviceRow = ChildObjectListGridView.Rows.NewRow();
                // Every device row gets a fixed height of 25.
                deviceRow.Height = 25;

                // Reads the device's "Configuration" property group from the driver before any
                // cell is filled, so the cells show the values just read.
                device.GetPropertyValues("Configuration");

                // Both setters cast to CICSDrvDevice, so a non-device object throws here and the
                // error is logged.
                SetCommonDeviceProperties(deviceRow, (CICSDrvDevice)device);
                SetSpecificDeviceProperties(deviceRow, (CICSDrvDevice)device);

                // subscribe for device events, esp. device name changes
                SubscribeForDeviceEvents(device.DrvObjectID);

                // The Tag holds the device object itself. Property updates, edit, duplicate and
                // sort all read the device back from it.
                deviceRow.Tag = device;
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }

            // The caller receives the row even after a logged error, with the cells that were set
            // before the failure.
            return deviceRow;
        }


        /// <summary>
        /// Does nothing when channelID is 0, so a new channel keeps its current reference. If the
        /// ID is unknown, a message is shown and channel becomes null.
        /// </summary>
        protected void GetCurrentObject()
        {
            // The ID is 0 for a channel that is still being created, and then no lookup is made.
            if (channelID != 0)
            {
                // The cast throws if the ID names a non-channel object. Initialize and
                // Channel_PropertyValueChanged catch and log that; the Validating and drop-down
                // handlers have no catch around it.
                channel = (CICSDrvChannel)CICSFormMain.GetObjectByIDStatic(channelID);

                if (channel == null)
                {
                    RadMessageBox.Show(this,
                        string.Format(Properties.Strings.ChannelIdNotFound_Error, channelID),
                        System.String.Empty, MessageBoxButtons.OK,
                        RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }


        /// <summary>
        /// Creates the five general columns and a fresh column-group view whose only group, group
        /// 0, holds them. Initialize calls it after clearing the columns.
        /// </summary>
        protected void AddGenericColumsToGridView()
        {
            try
            {
                // Sorting is switched off so the grid order stays the device order in the driver.
                gridViewDevices.ShowRowHeaderColumn = false;
                // The row header column is hidden as well, so the number column is the leftmost
                // one shown.
                gridViewDevices.EnableSorting = false;

                // The number column is read-only and typed int, but
                // gridViewDevices_ViewCellFormatting replaces its text with the row position.
                gridViewTextBoxColumnDevNumber = new GridViewTextBoxColumn();
                gridViewTextBoxColumnDevNumber.HeaderText = Properties.Strings.Number_HeaderText;
                gridViewTextBoxColumnDevNumber.Name = CN_DEV_NUMBER;
                gridViewTextBoxColumnDevNumber.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                gridViewTextBoxColumnDevNumber.Width = 40;
                gridViewTextBoxColumnDevNumber.ReadOnly = true;
                gridViewTextBoxColumnDevNumber.DataType = typeof(int);

                gridViewTextBoxColumnDevID = new GridViewTextBoxColumn();
                gridViewTextBoxColumnDevID.Name = CN_DEV_ID;
                // Hidden, but it holds each device's DrvObjectID, which FormClosing reads to
                // unsubscribe the device events.
                gridViewTextBoxColumnDevID.IsVisible = false;

                // Name and description lengths are capped by the driver constants, the same limits
                // used for the channel text boxes.
                gridViewTextBoxColumnDevName = new GridViewTextBoxColumn();
                gridViewTextBoxColumnDevName.HeaderText = Properties.Strings.Name_HeaderText;
                gridViewTextBoxColumnDevName.Name = CN_DEV_NAME;
                gridViewTextBoxColumnDevName.Width = 80;
                gridViewTextBoxColumnDevName.MaxLength = CICSDrv.CONST_MAX_NAME_LEN_DEVICE;

                gridViewTextBoxColumnDevDescription = new GridViewTextBoxColumn();
                gridViewTextBoxColumnDevDescription.HeaderText = Properties.Strings.Description_HeaderText;
                gridViewTextBoxColumnDevDescription.Name = CN_DEV_DESC;
                gridViewTextBoxColumnDevDescription.Width = 180;
                gridViewTextBoxColumnDevDescription.MaxLength = CICSDrv.CONST_MAX_OBJECT_TEXT_LEN_DESC;

                gridViewCheckBoxColumnEnabled = new GridViewCheckBoxColumn();
                gridViewCheckBoxColumnEnabled.HeaderText = Properties.Strings.Enabled_HeaderText;
                gridViewCheckBoxColumnEnabled.Name = CN_DEV_ENABLED;
                gridViewCheckBoxColumnEnabled.Width = 40;

                // add columns to gridview
                this.ChildObjectListGridView.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] {
                    gridViewTextBoxColumnDevNumber,
                    gridViewTextBoxColumnDevName,
                    gridViewTextBoxColumnDevID,
                    gridViewTextBoxColumnDevDescription,
                    gridViewCheckBoxColumnEnabled });

                // Replaces any earlier definition. Groups 1 and 2 from a previous build are
                // dropped with it.
                columnGroupsView = new ColumnGroupsViewDefinition();

                columnGroupsView.ColumnGroups.Add(new GridViewColumnGroup(Properties.Strings.General_HeaderText));
                columnGroupsView.ColumnGroups[0].Rows.Add(new GridViewColumnGroupRow());
                // The order of names in group 0's row sets the order shown: number, name, hidden
                // ID, description, enabled.
                columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_NUMBER].Name);
                columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_NAME].Name);
                columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_ID].Name);
                columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_DESC].Name);
                columnGroupsView.ColumnGroups[0].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_ENABLED].Name);

                // The definition is assigned only after group 0 is filled. Groups added later go
                // into the same object that the grid is already using.
                ChildObjectListGridView.ViewDefinition = columnGroupsView;

                // Columns[0] is the number column because it is the first column added above.
                ChildObjectListGridView.Columns[0].RowSpan = 30;
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        /// <summary>
        /// Adds either the primary or the backup timing columns and files them into group 1 or
        /// group 2. True selects primary.
        /// </summary>
        protected void AddTimeoutColumsToGridView(bool primary)
        {
            try
            {
                if (primary)
                {
                    // Timeout cells are read-only and wrap their text. Retries use a decimal
                    // column, and delay is a free text column that gridViewDevices_ValueChanging
                    // validates.
                    gridViewTextBoxColumnDevPrimTimeout = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnDevPrimTimeout.HeaderText = Properties.Strings.TimeOut_HeaderText;
                    gridViewTextBoxColumnDevPrimTimeout.Name = CN_DEV_PRIM_TIMEOUT;
                    gridViewTextBoxColumnDevPrimTimeout.Width = 80;
                    gridViewTextBoxColumnDevPrimTimeout.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    gridViewTextBoxColumnDevPrimTimeout.ReadOnly = true;
                    gridViewTextBoxColumnDevPrimTimeout.WrapText = true;

                    gridViewDecimalColumnDevPrimRetries = new GridViewDecimalColumn();
                    gridViewDecimalColumnDevPrimRetries.HeaderText = Properties.Strings.Retries_HeaderText;
                    gridViewDecimalColumnDevPrimRetries.Name = CN_DEV_PRIM_RETRIES;
                    gridViewDecimalColumnDevPrimRetries.Width = 80;
                    gridViewDecimalColumnDevPrimRetries.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    // Minimum 0 and no decimal places keep retries to non-negative whole numbers,
                    // which ValueChanging then converts with Convert.ToInt32.
                    gridViewDecimalColumnDevPrimRetries.Minimum = 0;
                    gridViewDecimalColumnDevPrimRetries.DecimalPlaces = 0;

                    gridViewTextBoxColumnDevPrimDelay = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnDevPrimDelay.HeaderText = Properties.Strings.Delay_HeaderText;
                    gridViewTextBoxColumnDevPrimDelay.Name = CN_DEV_PRIM_DELAY;
                    gridViewTextBoxColumnDevPrimDelay.Width = 80;
                    gridViewTextBoxColumnDevPrimDelay.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

                    // Columns are added to the master template first, so the Columns[...] lookups
                    // below find them by name.
                    this.ChildObjectListGridView.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] {
                    gridViewTextBoxColumnDevPrimTimeout,
                    gridViewDecimalColumnDevPrimRetries,
                    gridViewTextBoxColumnDevPrimDelay});

                    // ColumnGroups[1] and [2] must already exist with a first row.
                    // AddGenericColumsToGridView creates only group 0, so the caller has to add
                    // them before calling this. A missing group throws, and the error is logged.
                    columnGroupsView.ColumnGroups[1].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_PRIM_TIMEOUT].Name);
                    columnGroupsView.ColumnGroups[1].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_PRIM_RETRIES].Name);
                    columnGroupsView.ColumnGroups[1].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_PRIM_DELAY].Name);
                }
                else
                {
                    // Only the backup set has its own enabled checkbox.
                    // BackupEnabledNum_PropertyValueChanged keys the backup retries and delay
                    // cells off this column.
                    gridViewDecimalColumnDevBackEnabled = new GridViewCheckBoxColumn();
                    gridViewDecimalColumnDevBackEnabled.HeaderText = Properties.Strings.BackupDeviceEnabled_HeaderText;
                    gridViewDecimalColumnDevBackEnabled.Name = CN_DEV_BACK_ENABLED;
                    gridViewDecimalColumnDevBackEnabled.Width = 50;
                    gridViewDecimalColumnDevBackEnabled.WrapText = true;
                    gridViewDecimalColumnDevBackEnabled.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

                    gridViewTextBoxColumnDevBackTimeout = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnDevBackTimeout.HeaderText = Properties.Strings.TimeOut_HeaderText;
                    gridViewTextBoxColumnDevBackTimeout.Name = CN_DEV_BACK_TIMEOUT;
                    gridViewTextBoxColumnDevBackTimeout.Width = 80;
                    gridViewTextBoxColumnDevBackTimeout.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    gridViewTextBoxColumnDevBackTimeout.ReadOnly = true;
                    gridViewTextBoxColumnDevBackTimeout.WrapText = true;

                    gridViewDecimalColumnDevBackRetries = new GridViewDecimalColumn();
                    gridViewDecimalColumnDevBackRetries.HeaderText = Properties.Strings.Retries_HeaderText;
                    gridViewDecimalColumnDevBackRetries.Name = CN_DEV_BACK_RETRIES;
                    gridViewDecimalColumnDevBackRetries.Width = 80;
                    gridViewDecimalColumnDevBackRetries.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    gridViewDecimalColumnDevBackRetries.Minimum = 0;
                    gridViewDecimalColumnDevBackRetries.DecimalPlaces = 0;

                    gridViewTextBoxColumnDevBackDelay = new GridViewTextBoxColumn();
                    gridViewTextBoxColumnDevBackDelay.HeaderText = Properties.Strings.Delay_HeaderText;
                    gridViewTextBoxColumnDevBackDelay.Name = CN_DEV_BACK_DELAY;
                    gridViewTextBoxColumnDevBackDelay.Width = 80;
                    gridViewTextBoxColumnDevBackDelay.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

                    // The four backup columns are added in the order enabled, timeout, retries,
                    // delay.
                    this.ChildObjectListGridView.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] {
                    gridViewDecimalColumnDevBackEnabled,
                    gridViewTextBoxColumnDevBackTimeout,
                    gridViewDecimalColumnDevBackRetries,
                    gridViewTextBoxColumnDevBackDelay});

                    // Insert(0) puts the backup-enabled checkbox ahead of any column names already
                    // present in group 2.
                    columnGroupsView.ColumnGroups[2].Rows[0].ColumnNames.Insert(0, ChildObjectListGridView.Columns[CN_DEV_BACK_ENABLED].Name);
                    // Group 2 must already exist with one row, which Initialize adds. Otherwise
                    // the index throws and the catch logs it.
                    columnGroupsView.ColumnGroups[2].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_BACK_TIMEOUT].Name);
                    columnGroupsView.ColumnGroups[2].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_BACK_RETRIES].Name);
                    columnGroupsView.ColumnGroups[2].Rows[0].ColumnNames.Add(ChildObjectListGridView.Columns[CN_DEV_BACK_DELAY].Name);
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }


        /// <summary>
        /// Expects the primary timeout, retries and delay columns to exist. A missing column
        /// throws, and the cells after it stay empty.
        /// </summary>
        protected void SetCommonDeviceProperties(GridViewRowInfo deviceRow, CICSDrvDevice device)
        {
            // Fills the general cells, then the primary timing cells, then the backup cells when
            // the device has backup parameters.
            try
            {
                // The hidden ID cell is what FormClosing reads to unsubscribe each device.
                deviceRow.Cells[CN_DEV_ID].Value = device.DrvObjectID;
                deviceRow.Cells[CN_DEV_NAME].Value = device.Name;
                deviceRow.Cells[CN_DEV_DESC].Value = device.Description;
                deviceRow.Cells[CN_DEV_ENABLED].Value = device.EnabledNum;

                // These lines run for every device, so the primary columns must exist even for
                // device types that never show them.
                deviceRow.Cells[CN_DEV_PRIM_TIMEOUT].Value = device.PrimaryReplyTimeout;
                deviceRow.Cells[CN_DEV_PRIM_RETRIES].Value = device.PrimaryRetries;
                deviceRow.Cells[CN_DEV_PRIM_DELAY].Value = device.PrimaryDelay;

                // Backup cells are filled only for devices that have backup parameters.
                if (device.HasBackupParams)
                {
                    // For devices without backup parameters, these cells keep whatever the new row
                    // starts with.
                    deviceRow.Cells[CN_DEV_BACK_ENABLED].Value = device.BackupEnabledNum;
                    deviceRow.Cells[CN_DEV_BACK_TIMEOUT].Value = device.BackupReplyTimeout;
                    deviceRow.Cells[CN_DEV_BACK_RETRIES].Value = device.BackupRetries;
                    deviceRow.Cells[CN_DEV_BACK_DELAY].Value = device.BackupDelay;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        /// <summary>
        /// Hook for derived forms to fill their own columns. It runs after the common cells are
        /// set.
        /// </summary>
        protected virtual void SetSpecificDeviceProperties(GridViewRowInfo deviceRow, CICSDrvDevice device) { }

        #region Event Handler Implementations

        /// <summary>
        /// Writes a channel property change into the matching control. The initialization flag is
        /// saved and raised first, so the control handlers treat these writes as programmatic. The
        /// return value tells the caller whether grid data changed.
        /// </summary>
        protected virtual bool Channel_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            bool gridViewDataChanged = false;

            try
            {
                // The flag is pushed instead of stored in a local, so nested handlers each restore
                // the value they found.
                ourStack.Push(initialization);
                initialization = true;

                // A differing object name means the cached reference may be stale, so the channel
                // is fetched again by ID.
                if (channelName != e.ObjectName)
                {
                    channelName = e.ObjectName;
                    GetCurrentObject();
                }

                // The event's property name is compared with the name GetPropertyName derives from
                // the lambda. Each branch then reads the new value back from channel.
                if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => channel.Name))
                {
                    string current = this.txtChannelName.Text;
                    // The old text is kept to detect a real rename; for example, "Ch1" to "Ch2"
                    // renames the tab, while "Ch1" to "Ch1" does not.
                    this.txtChannelName.Text = channel.Name;

                    // The tab strip is renamed only on a real change. The text box is updated
                    // either way.
                    if (current != channel.Name)
                    {
                        UpdateNameInTabStrip(current, channel.Name);
                    }
                }
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => channel.Description))
                {
                    this.txtChannelDesc.Text = channel.Description;
                    // Only description and enabled changes report true. A name change is handled
                    // through the tab strip and returns false.
                    gridViewDataChanged = true;
                }
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<short>(() => channel.EnabledNum))
                {
                    // The same rule as in Initialize applies: only EnabledNum 1 checks the box.
                    this.cbEnabled.CheckState = channel.EnabledNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                    gridViewDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
            finally { initialization = (bool)ourStack.Pop(); }

            return gridViewDataChanged;
        }

        /// <summary>
        /// Handles a device's ObjectsNameChanged event. The first row whose name cell equals the
        /// old name gets the new name.
        /// </summary>
        protected bool Device_NameChanged(object sender, CObjectsNameChangedEventArgs e)
        {
            ourStack.Push(initialization);
            initialization = true;

            // The loop walks every row of the grid. A rename that matches no row changes nothing,
            // but the method still returns true.
            foreach (GridViewRowInfo r in ChildObjectListGridView.Rows)
            {
                // Rows are matched by the old name string, and only the first matching row is
                // renamed.
                if (r.Cells[CN_DEV_NAME].Value.ToString() == e.ObjectNameOld)
                {
                    r.Cells[CN_DEV_NAME].Value = e.ObjectNameNew;
                    break;
                }
            }

            // There is no try/finally here, so the flag is restored only when the loop completes
            // without throwing.
            initialization = (bool)ourStack.Pop();
            return true; // changes to grid cell values -> re-sort grid
        }

        // default variant: always device has backup parameters
        protected virtual bool Device_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Derived forms whose devices have no backup columns can override this and call
            // Device_PropertyValueChanged2 with false.
            return Device_PropertyValueChanged2(sender, e, withBackupParams: true);
        }

        /// <summary>
        /// Looks up the device by the event's ObjectID, finds its row, and copies the one changed
        /// property into that row's cell. With withBackupParams false, backup property events
        /// change nothing and return false. It returns true whenever a cell was written.
        /// </summary>
        protected bool Device_PropertyValueChanged2(object sender, CPropertyValueChangedEventArgs e, bool withBackupParams)
        {
            bool dataGridChanged = false;

            try
            {
                ourStack.Push(initialization);
                initialization = true;

                // The as-cast gives null when the ID belongs to a non-device object.
                CICSDrvDevice device = CICSFormMain.GetObjectByIDStatic(e.ObjectID) as CICSDrvDevice;

                GridViewRowInfo deviceRow = null;

                // The loop stops at the first row whose Tag is the same object as the device.
                foreach (GridViewRowInfo r in ChildObjectListGridView.Rows)
                {
                    // Matching is by reference. A row is found only when the lookup returns the
                    // same instance stored in the row's Tag; otherwise nothing is updated and
                    // false is returned.
                    if (r.Tag == device)
                    {
                        deviceRow = r;
                        break;
                    }
                }

                if (deviceRow != null)
                {
                    // Property names are distinct, so at most one branch applies to each event.
                    if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => device.Name))
                    {
                        deviceRow.Cells[CN_DEV_NAME].Value = device.Name;
                        dataGridChanged = true;
                    }
                    else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => device.Description))
                    {
                        deviceRow.Cells[CN_DEV_DESC].Value = device.Description;
                        dataGridChanged = true;
                    }
                    else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<short>(() => device.EnabledNum))
                    {
                        deviceRow.Cells[CN_DEV_ENABLED].Value = device.EnabledNum;
                        dataGridChanged = true;
                    }
                    else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => device.PrimaryReplyTimeout))
                    {
                        deviceRow.Cells[CN_DEV_PRIM_TIMEOUT].Value = device.PrimaryReplyTimeout;
                        dataGridChanged = true;
                    }
                    else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<int>(() => device.PrimaryRetries))
                    {
                        deviceRow.Cells[CN_DEV_PRIM_RETRIES].Value = device.PrimaryRetries;
                        dataGridChanged = true;
                    }
                    else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => device.PrimaryDelay))
                    {
                        deviceRow.Cells[CN_DEV_PRIM_DELAY].Value = device.PrimaryDelay;
                        dataGridChanged = true;
                    }
                    else if (withBackupParams)
                    {
                        // The backup-enabled case goes through a virtual method, because it also
                        // changes which cells are editable.
                        if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<short>(() => device.BackupEnabledNum))
                        {
                            BackupEnabledNum_PropertyValueChanged(device, deviceRow);
                            dataGridChanged = true;
                        }
                        else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => device.BackupReplyTimeout))
                        {
                            deviceRow.Cells[CN_DEV_BACK_TIMEOUT].Value = device.BackupReplyTimeout;
                            dataGridChanged = true;
                        }
                        else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<int>(() => device.BackupRetries))
                        {
                            deviceRow.Cells[CN_DEV_BACK_RETRIES].Value = device.BackupRetries;
                            dataGridChanged = true;
                        }
                        else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => device.BackupDelay))
                        {
                            deviceRow.Cells[CN_DEV_BACK_DELAY].Value = device.BackupDelay;
                            dataGridChanged = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }

            // The pop is placed after the catch, and the catch takes every Exception, so the flag
            // is restored on both paths.
            initialization = (bool)ourStack.Pop();

            return dataGridChanged;
        }

        /// <summary>
        /// Writes the new backup-enabled value and switches the backup retries and delay cells
        /// between editable and read-only. For example, BackupEnabledNum 0 locks both cells, and 1
        /// unlocks them.
        /// </summary>
        protected virtual void BackupEnabledNum_PropertyValueChanged(CICSDrvDevice device, GridViewRowInfo deviceRow)
        {
            // Rows of devices without backup columns return null here and are left untouched.
            if (deviceRow.Cells[CN_DEV_BACK_ENABLED] != null)
            {
                deviceRow.Cells[CN_DEV_BACK_ENABLED].Value = device.BackupEnabledNum;
                // Retries and delay are editable only while backup is enabled. The timeout columns
                // are already read-only at column level.
                if (device.BackupEnabledNum == 0)
                {
                    deviceRow.Cells[CN_DEV_BACK_RETRIES].ReadOnly = true;
                    deviceRow.Cells[CN_DEV_BACK_DELAY].ReadOnly = true;
                }
                else
                {
                    deviceRow.Cells[CN_DEV_BACK_RETRIES].ReadOnly = false;
                    deviceRow.Cells[CN_DEV_BACK_DELAY].ReadOnly = false;
                }
                // The refresh makes CellFormatting repaint the new read-only colours.
                gridViewDevices.MasterTemplate.Refresh();
            }
        }


        /// <summary>
        /// Empty hook, attached in the designer, for derived forms to adjust cell editors.
        /// </summary>
        protected virtual void gridViewDevices_CellEditorInitialized(object sender, GridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Empty hook, attached in the designer, for derived forms to cancel or prepare a cell
        /// edit.
        /// </summary>
        protected virtual void gridViewDevices_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
        }

        /// <summary>
        /// Commits name and description edits when a cell editor closes. Numeric and checkbox
        /// columns are handled in gridViewDevices_ValueChanging instead.
        /// </summary>
        protected virtual void gridViewDevices_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
            try
            {
                // A null edit value leaves the device untouched.
                if (e.Value != null)
                {
                    // The row's Tag must hold a device. The device is fetched again by its ID, so
                    // edits go to the instance the driver currently holds.
                    var device = gridViewDevices.CurrentRow.Tag as CICSDrvDevice;
                    device = (CICSDrvDevice) CICSFormMain.GetObjectByIDStatic(device.DrvObjectID);

                    if (device != null)
                    {
                        // Captured before validation, because the dictionary update and the
                        // name-change notifications need both the old and the new name.
                        string oldName = device.Name;

                        // Only the name and description columns are handled here. Edits in other
                        // columns pass through this switch without effect.
                        switch (e.Column.Name)
                        {
                            case CN_DEV_NAME:
                                if (!device.ValidatePropertyValue(false, () => device.Name, e.Value))
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    // On rejection, the cell goes back to the device's current
                                    // name.
                                    gridViewDevices.CurrentCell.Value = device.Name;
                                    return;
                                }
                                // On success, the cell is set from device.Name and not from the
                                // raw edit value.
                                gridViewDevices.CurrentCell.Value = device.Name;
                                // The parent's name dictionary is updated before the change and
                                // rename events are raised.
                                parent.UpdateDeviceNameInDictionary(oldName, device.Name);

                                OnObjectPropertyValueChanged(device, () => device.Name);
                                OnObjectNameChanged(oldName, device.Name);
                                break;

                            case CN_DEV_DESC:
                                if (!device.ValidatePropertyValue(true, () => device.Description, e.Value))
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    gridViewDevices.CurrentCell.Value = device.Description;
                                    return;
                                }
                                // The description is assigned from the edit text only after
                                // validation has passed.
                                device.Description = e.Value.ToString();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        /// <summary>
        /// Validates checkbox and numeric cell changes while the editor value changes. Setting
        /// e.Cancel rejects the change and keeps the old cell value.
        /// </summary>
        protected virtual void gridViewDevices_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            try
            {
                // Cell values written by code while initializing are not validated.
                if (this.initialization == false)
                {
                    // CGuiUtils resolves the column from the sender, which here is the active
                    // editor, not the grid.
                    string columnName = CGuiUtils.GetGridViewColumnName(sender);

                    // Like CellEndEdit, this needs a device in the current row's Tag and then
                    // fetches the driver's current instance by ID.
                    var device = gridViewDevices.CurrentRow.Tag as CICSDrvDevice;
                    device = (CICSDrvDevice) CICSFormMain.GetObjectByIDStatic(device.DrvObjectID);

                    if (device != null)
                    {
                        switch (columnName)
                        {
                            case CN_DEV_ENABLED:
                                // The checkbox state is mapped to the 0/1 short that EnabledNum
                                // uses.
                                if (device.ValidatePropertyValue(true, () => device.EnabledNum, Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0) == false)
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                                else
                                {
                                    // Listeners get the device name and its EnabledNum as read at
                                    // this point.
                                    OnObjectEnableStateChanged(device.Name, device.EnabledNum);
                                    e.Cancel = false;
                                }
                                break;

                            case CN_DEV_PRIM_RETRIES:
                                // Convert.ToInt32 turns the decimal editor value into an int. For
                                // example, 3m becomes 3.
                                if (device.ValidatePropertyValue(true, () => device.PrimaryRetries, Convert.ToInt32(e.NewValue)) == false)
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                                else
                                {
                                    device.SetPropertyValue(() => device.PrimaryRetries, device.PrimaryRetries);
                                    e.Cancel = false;
                                }
                                break;

                            case CN_DEV_PRIM_DELAY:
                                // The delay is validated as the string form of the new editor
                                // value.
                                if (device.ValidatePropertyValue(true, () => device.PrimaryDelay, e.NewValue.ToString()) == false)
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                                else
                                {
                                    device.SetPropertyValue(() => device.PrimaryDelay, device.PrimaryDelay);
                                    e.Cancel = false;
                                }
                                break;

                            case CN_DEV_BACK_ENABLED:
                                // Convert.ToInt16 maps the checkbox's bool to 1 for true and 0 for
                                // false.
                                if (device.ValidatePropertyValue(true, () => device.BackupEnabledNum, Convert.ToInt16(e.NewValue)) == false)
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                                break;

                            case CN_DEV_BACK_RETRIES:
                                if (device.ValidatePropertyValue(true, () => device.BackupRetries, Convert.ToInt32(e.NewValue)) == false)
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                                else
                                {
                                    device.SetPropertyValue(() => device.BackupRetries, device.BackupRetries);
                                    e.Cancel = false;
                                }
                                break;

                            case CN_DEV_BACK_DELAY:
                                if (device.ValidatePropertyValue(true, () => device.BackupDelay, e.NewValue.ToString()) == false)
                                {
                                    parent.ShowPropertyErrorMessage(device.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                                else
                                {
                                    device.SetPropertyValue(() => device.BackupDelay, device.BackupDelay);
                                    e.Cancel = false;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        protected void gridViewDevices_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Cell elements can be reused for other cells, so the local fill values set for
            // read-only cells are reset on every other cell. Without the reset, grey backgrounds
            // would show up on editable cells. A cell counts as read-only if either the cell or
            // its column is read-only.
            GridViewCellInfo cell = e.CellElement.RowInfo.Cells[e.CellElement.ColumnInfo.Name];
            GridViewDataColumn column = e.CellElement.ColumnInfo as GridViewDataColumn;

            // check if cell is disabled
            if (cell.ReadOnly || column.ReadOnly)
            {
                // Read-only cells in the selected row get the selected-disabled colour, and all
                // other read-only cells get the plain disabled colour.
                if (e.Row.IsSelected)
                {
                    // set background color for selected disabled cell
                    e.CellElement.DrawFill = true;
                    // NumberOfColors 1 gives a solid fill with BackColor alone, with no gradient.
                    e.CellElement.BackColor = CGuiUtils.GridViewBackColor_SelectedDisabled;
                    e.CellElement.NumberOfColors = 1;
                }
                else
                {
                    // set background color for standard disabled cell
                    e.CellElement.DrawFill = true;
                    e.CellElement.BackColor = CGuiUtils.GridViewBackColor_Disabled;
                    e.CellElement.NumberOfColors = 1;
                }
            }
            else
            {
                // reset colors for non-disabled cells
                e.CellElement.ResetValue(LightVisualElement.BackColorProperty, Telerik.WinControls.ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.NumberOfColorsProperty, ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.DrawFillProperty, ValueResetFlags.Local);
            }
        }

        /// <summary>
        /// Only the number column is changed; every other column keeps the grid's default text.
        /// </summary>
        protected virtual void gridViewDevices_ViewCellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            if (e.Column.Name == CN_DEV_NUMBER)
            {
                // The number shown is the 1-based row index, not a stored value, so rows renumber
                // themselves after a reorder.
                e.CellElement.Text = (e.CellElement.RowIndex + 1).ToString();
                return;
            }
        }


        #endregion

        /// <summary>
        /// Runs after the grid's row order changes. It sends the new device order by name to the
        /// driver and publishes it only if the driver accepts it.
        /// </summary>
        protected virtual void gridViewDevices_SortChanged(object sender, GridViewCollectionChangedEventArgs e)
        {
            // A null template means there is nothing to re-sort, and the handler does nothing.
            var template = e.GridViewTemplate;

            if (template != null)
            {
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Debug1, "Device List has to be re-sorted!");

                // The array is sized by Rows.Count and filled from ChildRows, which is the
                // displayed order after sorting.
                string[] deviceNames = new string[template.Rows.Count];
                // Index into deviceNames; it advances once for each displayed row.
                int i = 0;

                // Names are sent only when every row is shown. Otherwise the array would have
                // unfilled slots and the driver would get an incomplete order.
                if (template.Rows.Count == template.ChildRows.Count)
                {
                    foreach (var deviceRow in template.ChildRows)
                    {
                        // For example, rows shown as Dev2, Dev1, Dev3 give the array {"Dev2",
                        // "Dev1", "Dev3"} that is sent to SortDevices.
                        deviceNames[i++] = (deviceRow.Tag as CICSDrvObjectBase).Name;
                    }

                    // forward new sort order of grid row to the driver
                    if (channel.SortDevices(deviceNames))
                    {
                        // The new order is published only after the driver accepted it. On
                        // failure, the message shows the channel's last COM HRESULT.
                        OnChildListOrderChanged(channel.Name, new List<string>(deviceNames));
                    }
                    else
                    {
                        // The driver rejected the order, so no order-changed event is raised.
                        RadMessageBox.Show(this,
                            String.Format(Properties.Strings.SendSortReqFailed_Error, CICSDrv.DrvAcronym, channel.Last_COM_HResult),
                            String.Empty, MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    // Shown when some rows are not displayed, for example because of a filter, so
                    // the counts differ and nothing is sent.
                    RadMessageBox.Show(this,
                        String.Format(Properties.Strings.UnableSendSortReq_Error, CICSDrv.DrvAcronym),
                        String.Empty, MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Delegates to the base class's shared child-object menu handler.
        /// </summary>
        protected virtual void gridViewDevices_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            ChildObjectGridView_ContextMenuOpening(sender, e);
        }



        /// <summary>
        /// Returns whether newValue is a well-formed hex subnet value, either as one part like "5"
        /// or as "upper-subnet" like "0000-0005". subnetID is filled only for the full
        /// two-times-four-digit form.
        /// </summary>
        protected bool CheckValidSubnetID(string newValue, out uint? subnetID)
        {
            // Set to false by any failed check. Later checks are skipped once it is false.
            bool valid = true;

            // check for given upper/subnet value ("5" vs. "0000-0005")
            bool subnet = false;
            bool upper = false;

            uint subnetVal = 0;
            uint upperVal = 0;

            // Every path starts with null; only the full two-part form assigns a value.
            subnetID = null;

            // The input is split on '-'. Three or more parts are invalid. An empty input gives a
            // single empty part, which uint.TryParse rejects.
            string[] value = newValue.Split('-');


            // With two parts, each part may be empty or hold up to four hex digits. An empty part
            // is skipped and does not make the value invalid.
            if (value.GetLength(0) == 2)
            {
                // A part longer than four characters fails, for example "12345-0001".
                if (value[0].Length <= 4 && value[1].Length <= 4)
                {
                    if (value[0].Length >= 1)
                    {
                        // HexNumber accepts the digits 0-9, a-f and A-F, so "00Ff" parses to 255.
                        if (uint.TryParse(value[0], System.Globalization.NumberStyles.HexNumber,
                            null, out upperVal))
                        {
                            // Only a part of exactly four digits sets the flag. "1-0005" is valid
                            // but yields no ID.
                            if (value[0].Length == 4)
                            {
                                upper = true;
                            }
                        }
                        else
                        {
                            valid = false;
                        }
                    }

                    if (valid)
                    {
                        if (value[1].Length >= 1)
                        {
                            if (uint.TryParse(value[1], System.Globalization.NumberStyles.HexNumber,
                                null, out subnetVal))
                            {
                                if (value[1].Length == 4)
                                {
                                    subnet = true;
                                }
                            }
                            else
                                valid = false;
                        }

                        // An ID is built only when both halves have exactly four digits. "1-5" or
                        // "-0005" is still reported as valid, but subnetID stays null.
                        if (valid && upper && subnet)
                        {
                            // Both halves are at most four hex digits, so upperVal is at most
                            // 0xFFFF and the shift cannot overflow a uint. For example,
                            // "0001-0005" gives 0x00010005, which is 65541.
                            subnetID = (uint)(((upperVal << 16)) | subnetVal);
                        }
                    }
                    else
                    {
                        valid = false;
                    }
                }
                else
                    valid = false;
            }
            else if (value.GetLength(0) == 1)
            {
                // A single part is checked for up to four hex digits only, and subnetID is never
                // set on this path.
                if (value[0].Length <= 4)
                {
                    // The parsed value is only used to decide validity; for example, "ABCD" is
                    // valid and "XYZ" is not.
                    if (uint.TryParse(value[0], System.Globalization.NumberStyles.HexNumber,
                                null, out upperVal))
                    {
                    }
                    else
                    {
                        valid = false;
                    }
                }
                else
                    valid = false;
            }
            else
                valid = false;

            // A true result does not mean subnetID was set; callers must check it for null.
            return valid;
        }


        /// <summary>
        /// Called by the base class when a row is moved. It forwards the handles and position to
        /// the driver channel and returns the driver's result.
        /// </summary>
        protected override bool MoveObjectInICSDRV(int moveHandle, bool insertBefore, int targetHandle)
        {
            return channel.MoveDevice(moveHandle, insertBefore, targetHandle);
        }


        /// <summary>
        /// Edits the first selected device through the parent. It does nothing when no row is
        /// selected.
        /// </summary>
        protected override void EditObject(uint objectID)
        {
            // The objectID argument is ignored; the selected row decides which device is edited.
            if (gridViewDevices.SelectedRows != null && gridViewDevices.SelectedRows.Count > 0)
            {
                // The device ID comes from the row's Tag object.
                parent.EditDevice((gridViewDevices.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID);
            }
        }

        /// <summary>
        /// The objectID argument is ignored here too; the selected row decides which device is
        /// duplicated.
        /// </summary>
        protected override void DuplicateObject(uint objectID)
        {
            if (gridViewDevices.SelectedRows != null && gridViewDevices.SelectedRows.Count > 0)
            {
                // Cancel, or closing the box, matches neither case below, so nothing is
                // duplicated.
                DialogResult result = RadMessageBox.Show(this,
                Properties.Strings.DuplicateDeviceDataBlock, String.Empty, MessageBoxButtons.YesNoCancel,
                    RadMessageIcon.Question, MessageBoxDefaultButton.Button1);

                // Yes duplicates the device with its data blocks and No without them.
                switch (result)
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        parent.DuplicateDevice((gridViewDevices.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, withChilds: true);
                        break;
                    case System.Windows.Forms.DialogResult.No:
                        parent.DuplicateDevice((gridViewDevices.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, withChilds: false);
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike the insert methods, this gets the channel from the ID argument and not from the
        /// channelID field.
        /// </summary>
        protected override void AppendObject(uint deviceObjectID)
        {
            // Integer division drops the lower six decimal digits of the device ID, and the result
            // is passed as the channel ID. For example, device 3002005 becomes 3000000.
            uint channelObjectID = (deviceObjectID / 1000000) * 1000000;
            parent.AddDevice(channelObjectID, false);
        }

        /// <summary>
        /// Inserts a device above the selected row, in the channel named by channelID.
        /// </summary>
        protected override void InsertObjectAbove(uint objectID)
        {
            if (gridViewDevices.SelectedRows != null && gridViewDevices.SelectedRows.Count > 0)
            {
                parent.InsertDevice(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE,
                    channelID, (gridViewDevices.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else
            {
                // With no selection, 0 is passed as the reference device.
                parent.InsertDevice(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE,
                    channelID, 0, false);
            }
        }

        /// <summary>
        /// Same as InsertObjectAbove, but below the selected row.
        /// </summary>
        protected override void InsertObjectBelow(uint objectID)
        {
            if (gridViewDevices.SelectedRows != null && gridViewDevices.SelectedRows.Count > 0)
            {
                parent.InsertDevice(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW,
                    channelID, (gridViewDevices.SelectedRows[0].Tag as CICSDrvObjectBase).DrvObjectID, false);
            }
            else
            {
                parent.InsertDevice(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW,
                    channelID, 0, false);
            }
        }

        /// <summary>
        /// Passes the given ID straight to the parent and returns the parent's result.
        /// </summary>
        protected override bool DeleteObject(uint objectID)
        {
            return parent.DeleteDevice(objectID);
        }

        #region Event-Handler Implementations

        /// <summary>
        /// Records the collapsed panel heights, configures the grid's selection and reordering, and
        /// attaches the timer handler.
        /// </summary>
        private void FormChanCfg_Common_Load(object sender, EventArgs e)
        {
            // Both panels are still collapsed at load, as set in the designer, so these heights
            // are the collapsed ones.
            this.collapsedHeightGBDeviceList = this.collapsiblePanelDevices.Height;
            this.collapsedHeightGBStatistics = this.collapsiblePanelStatistics.Height;

            // Rows can be dragged to a new position, while EnableSorting is switched off in
            // AddGenericColumsToGridView.
            this.gridViewDevices.AllowRowReorder = true;
            // Single full-row selection fits EditObject, DuplicateObject and the insert methods,
            // which all use SelectedRows[0].
            this.gridViewDevices.SelectionMode = Telerik.WinControls.UI.GridViewSelectionMode.FullRowSelect;
            this.gridViewDevices.MultiSelect = false;
            this.gridViewDevices.AutoScroll = true;

            // Subscribed once per load. The designer sets the interval to 1000 ms.
            this.timer.Tick += timer1_Tick;
        }

        private void FormChanCfg_Common_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Device handlers are removed through the hidden ID column before the channel handlers
            // are removed.
            foreach (GridViewRowInfo r in ChildObjectListGridView.Rows)
            {
                // The ID cell was filled by SetCommonDeviceProperties. Convert.ToUInt32 turns the
                // stored object back into the device ID.
                UnsubscribeForDeviceEvents(Convert.ToUInt32(r.Cells[CN_DEV_ID].Value));
            }

            // The channel handlers are removed last, after the loop over the rows.
            UnsubscribeEvents();
        }

        /// <summary>
        /// Each handler is removed and then added again. Delegates built from the same target and
        /// method compare equal, so the removal cancels any earlier add.
        /// </summary>
        private void SubscribeEvents()
        {
            // unsubscribe first to avoid duplicate event subscriptions
            this.channel.PropertyValueChanged -= new ICSDrvClassLibrary.PropertyValueChangedEventHandler(Channel_PropertyValueChanged);
            this.channel.PropertyValueChanged += new ICSDrvClassLibrary.PropertyValueChangedEventHandler(Channel_PropertyValueChanged);

            this.channel.ObjectListChanged -= new ObjectListChangedEventHandler(DriverObject_ChildListChanged);
            this.channel.ObjectListChanged += new ObjectListChangedEventHandler(DriverObject_ChildListChanged);
        }

        private void InitializeRegOffsetButtons()
        {
        }

        /// <summary>
        /// On leaving the name box, outside initialization, the channel is fetched again and a
        /// changed name is validated. A rejected name sets e.Cancel so focus stays in the box. An
        /// accepted name updates the parent dictionary and the tab strip and raises the rename
        /// events.
        /// </summary>
        private void txtChannelName_Validating(object sender, CancelEventArgs e)
        {
            if (initialization == false)
            {
                // Fetched again so the comparison below uses the driver's current instance.
                GetCurrentObject();

                if (channel != null)
                {
                    if (this.txtChannelName.Text != channel.Name)
                    {
                        // Taken before validation, because the dictionary update and the rename
                        // events need the old name.
                        string oldName = channel.Name;

                        if (!channel.ValidatePropertyValue(false, () => channel.Name, this.txtChannelName.Text))
                        {
                            parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                            e.Cancel = true;
                        }
                        else
                        {
                            // Recording the new name here stops Channel_PropertyValueChanged from
                            // fetching the channel again when an event reports this same name.
                            channelName = channel.Name;

                            // inform parent about changed channelName which changes have to be stored in dict .NameDrvObject2TreeViewNode
                            parent.UpdateChannelNameInDictionary(oldName, channel.Name);
                            // The tab strip is renamed here directly, because the later property
                            // event sees no difference and skips the rename.
                            UpdateNameInTabStrip(oldName, channel.Name);

                            OnObjectPropertyValueChanged(channel, () => channel.Name);
                            OnObjectNameChanged(oldName, channel.Name);
                            // Both the form and the channel object raise the name change.
                            channel.OnObjectNameChanged(oldName, channel.Name);
                            e.Cancel = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates a changed description when the box loses focus. A rejected text sets e.Cancel,
        /// so focus stays in the box.
        /// </summary>
        private void txtChannelDesc_Validating(object sender, CancelEventArgs e)
        {
            if (initialization == false)
            {
                GetCurrentObject();

                if (channel != null)
                {
                    // An unchanged text skips validation completely.
                    if (this.txtChannelDesc.Text != channel.Description)
                    {
                        if (!channel.ValidatePropertyValue(true, () => channel.Description, this.txtChannelDesc.Text))
                        {
                            parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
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
        /// Checks a new enabled state with the channel before the checkbox accepts it. On success,
        /// listeners are told the channel's name and its EnabledNum.
        /// </summary>
        private void cbEnabled_CheckStateChanging(object sender, CheckStateChangingEventArgs e)
        {
            if (initialization == false)
            {
                GetCurrentObject();

                // Any state other than Checked, including Indeterminate, maps to 0.
                var enabled = e.NewValue == CheckState.Checked ? (short)1 : (short)0;

                // Validation runs only when the state really changes.
                if (enabled != channel.EnabledNum)
                {
                    // A rejected value sets e.Cancel, so the checkbox keeps its old state.
                    if (channel.ValidatePropertyValue(true, () => channel.EnabledNum, enabled) == false)
                    {
                        parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                        OnObjectEnableStateChanged(channel.Name, channel.EnabledNum);
                    }
                }
            }
        }

        private void dropDownListCommWay_SelectedIndexChanging(object sender, Telerik.WinControls.UI.Data.PositionChangingCancelEventArgs e)
        {
            // Position is -1 when the selection is cleared, and that case is not checked.
            if (e.Position >= 0)
            {
                // The item Tag holds the enum as an int, which the constructor stored.
                var newCommWay = (CICSDrvChannel.ECommWay_t)dropDownListCommWay.Items[e.Position].Tag;

                // During initialization, the selection is taken without validation.
                if (initialization == false)
                {
                    GetCurrentObject();

                    if (channel != null)
                    {
                        // The new comm way is validated against the channel before the selection
                        // moves.
                        if (!channel.ValidatePropertyValue(true, () => channel.CommWay, newCommWay))
                        {
                            parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                            e.Cancel = true;
                        }
                        else
                        {
                            e.Cancel = false;
                        }
                    }
                    else
                    {
                        // Without a channel, the comm way cannot change.
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// After a comm way is accepted, the channel may be swapped for a comm-way-specific driver
        /// object, its data is reloaded, and the dock window is reloaded for it.
        /// </summary>
        private void dropDownListCommWay_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            if (initialization == false)
            {
                // create CommWay specific driver object (only if not already created)
                channel.DrvObject.GetChannelByNameAndCreateCommWaySpecInstance(channel.Name, ref channel);

                // The lookup call takes channel by ref and may replace it with a comm-way-specific
                // instance. Its configuration and device list are then loaded before the window is
                // reloaded for that ID.
                if (channel != null)
                {
                    // The configuration is read again because the channel instance may be new.
                    channel.GetPropertyValues("Configuration");
                    // also get the list of devices associated to driver object
                    channel.GetDeviceList();

                    // The window is reloaded with the channel's current ID, which may belong to
                    // the new instance.
                    OnReloadDockWindow(channel.DrvObjectID);
                }
            }
        }

        /// <summary>
        /// Runs every timer interval. It does nothing while the statistics panel is collapsed.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // A statistics read is queued only while the panel is expanded, and this form is
            // passed as the requester.
            if (collapsiblePanelStatistics.IsExpanded)
            {
                var r = new CICSDrvThreadMsgQueueRequests.COnlineRequest(
                    CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics,
                    channel, this, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption.None, null);
                // The request goes into the parent's background request queue, and the tick
                // returns at once.
                parent.BackgroundThreads.ICSDrvThreadMsgQueueRequests.Add(r);
            }
        }

        /// <summary>
        /// Each time the grid gets focus, the ribbon actions are pointed at this form's device
        /// commands.
        /// </summary>
        private void gridViewDevices_Enter(object sender, EventArgs e)
        {
            // Focusing the grid points the ribbon's action buttons at the device operations of
            // this form.
            CCommonRibbonActionDelegates contextDelegates =
                new CCommonRibbonActionDelegates(Properties.Strings.RibbonBarActionsDevice);

            // Each ribbon button is mapped to the base class's matching child-object handler.
            contextDelegates.RibbonActionButtonAppend_Click = ChildObjectAppend_Click;
            contextDelegates.RibbonActionButtonDuplicate_Click = ChildObjectDuplicate_Click;
            contextDelegates.RibbonActionButtonInsertAbove_Click = ChildObjectInsertAbove_Click;
            contextDelegates.RibbonActionButtonInsertBelow_Click = ChildObjectInsertBelow_Click;
            contextDelegates.RibbonActionButtonEdit_Click = ChildObjectEdit_Click;
            contextDelegates.RibbonActionButtonDelete_Click = ChildObjectDelete_Click;

            // Replaces whatever ribbon context was active before.
            this.parent.ActiveRibbonContext = contextDelegates;
        }

        #endregion


        #region Designer code
        /// <summary>
        /// Disposes the component container, which includes the timer, and then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is created with this container, so disposing the form disposes the timer as
        /// well.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Creates the controls, applies the localized resources and attaches the grid, drop-down,
        /// checkbox, text box and form events. The constructor that takes a parent later replaces
        /// the drop-down height of 130 and the description MaxLength of 50.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormChanCfg_Common));
            this.collapsiblePanelStatistics = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.collapsiblePanelDevices = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.gridViewDevices = new RadGridView();
            this.collapsiblePanelControlsContainer = new Telerik.WinControls.UI.CollapsiblePanelControlsContainer();
            this.timer = new System.Windows.Forms.Timer(components);
            this.dropDownListCommWay = new RadDropDownList();
            this.cbEnabled = new RadCheckBox();
            this.lblChannelDesc = new RadLabel();
            this.txtChannelDesc = new RadTextBox();
            this.lblChannelName = new RadLabel();
            this.txtChannelName = new RadTextBox();
            this.gbCommonSettings = new RadGroupBox();
            this.lblCommWay = new RadLabel();
            this.gbDeviceList = new RadGroupBox();
            this.gbStatistics = new RadGroupBox();
            this.splitContainer = new RadSplitContainer();
            this.splitPanel1 = new SplitPanel();
            this.lblObjectID = new RadLabel();
            this.splitPanel2 = new SplitPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
            this.collapsiblePanelStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelDevices)).BeginInit();
            this.collapsiblePanelDevices.PanelContainer.SuspendLayout();
            this.collapsiblePanelDevices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDevices.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelControlsContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListCommWay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblChannelDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblChannelName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbCommonSettings)).BeginInit();
            this.gbCommonSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblCommWay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbDeviceList)).BeginInit();
            this.gbDeviceList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
            this.gbStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
            this.splitPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblObjectID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
            this.splitPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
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
            this.collapsiblePanelStatistics.OwnerBoundsCache = new System.Drawing.Rectangle(13, 21, 768, 256);
            resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
            this.collapsiblePanelStatistics.ShowHeaderLine = false;
            // 
            // collapsiblePanelDevices
            // 
            this.collapsiblePanelDevices.AnimationFrames = 0;
            this.collapsiblePanelDevices.AnimationInterval = 0;
            this.collapsiblePanelDevices.IsExpanded = false;
            resources.ApplyResources(this.collapsiblePanelDevices, "collapsiblePanelDevices");
            this.collapsiblePanelDevices.Name = "collapsiblePanelDevices";
            this.collapsiblePanelDevices.OwnerBoundsCache = new System.Drawing.Rectangle(13, 18, 769, 200);
            this.collapsiblePanelDevices.PanelContainer.Controls.Add(this.gridViewDevices);
            resources.ApplyResources(this.collapsiblePanelDevices.PanelContainer, "collapsiblePanelDevices.PanelContainer");
            this.collapsiblePanelDevices.ShowHeaderLine = false;
            // 
            // gridViewDevices
            // 
            resources.ApplyResources(this.gridViewDevices, "gridViewDevices");
            // 
            // 
            // 
            this.gridViewDevices.MasterTemplate.AddNewRowPosition = Telerik.WinControls.UI.SystemRowPosition.Bottom;
            this.gridViewDevices.MasterTemplate.AllowAddNewRow = false;
            this.gridViewDevices.MasterTemplate.AllowDeleteRow = false;
            this.gridViewDevices.MasterTemplate.EnableGrouping = false;
            this.gridViewDevices.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.gridViewDevices.Name = "gridViewDevices";
            this.gridViewDevices.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gridViewDevices_CellFormatting);
            this.gridViewDevices.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gridViewDevices_ViewCellFormatting);
            this.gridViewDevices.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.gridViewDevices_CellBeginEdit);
            this.gridViewDevices.CellEditorInitialized += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gridViewDevices_CellEditorInitialized);
            this.gridViewDevices.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gridViewDevices_CellEndEdit);
            this.gridViewDevices.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.gridViewDevices_ValueChanging);
            this.gridViewDevices.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.gridViewDevices_ContextMenuOpening);
            this.gridViewDevices.SortChanged += new Telerik.WinControls.UI.GridViewCollectionChangedEventHandler(this.gridViewDevices_SortChanged);
            this.gridViewDevices.Enter += new System.EventHandler(this.gridViewDevices_Enter);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            // 
            // dropDownListCommWay
            // 
            this.dropDownListCommWay.DropDownAnimationEnabled = false;
            this.dropDownListCommWay.DropDownHeight = 130;
            this.dropDownListCommWay.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            resources.ApplyResources(this.dropDownListCommWay, "dropDownListCommWay");
            this.dropDownListCommWay.Name = "dropDownListCommWay";
            this.dropDownListCommWay.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.dropDownListCommWay_SelectedIndexChanged);
            this.dropDownListCommWay.SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.dropDownListCommWay_SelectedIndexChanging);
            // 
            // cbEnabled
            // 
            resources.ApplyResources(this.cbEnabled, "cbEnabled");
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbEnabled_CheckStateChanging);
            // 
            // lblChannelDesc
            // 
            resources.ApplyResources(this.lblChannelDesc, "lblChannelDesc");
            this.lblChannelDesc.Name = "lblChannelDesc";
            // 
            // txtChannelDesc
            // 
            resources.ApplyResources(this.txtChannelDesc, "txtChannelDesc");
            this.txtChannelDesc.MaxLength = 50;
            this.txtChannelDesc.Name = "txtChannelDesc";
            this.txtChannelDesc.Validating += new System.ComponentModel.CancelEventHandler(this.txtChannelDesc_Validating);
            // 
            // lblChannelName
            // 
            resources.ApplyResources(this.lblChannelName, "lblChannelName");
            this.lblChannelName.Name = "lblChannelName";
            // 
            // txtChannelName
            // 
            resources.ApplyResources(this.txtChannelName, "txtChannelName");
            this.txtChannelName.Name = "txtChannelName";
            this.txtChannelName.Validating += new System.ComponentModel.CancelEventHandler(this.txtChannelName_Validating);
            // 
            // gbCommonSettings
            // 
            this.gbCommonSettings.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbCommonSettings.Controls.Add(this.lblCommWay);
            this.gbCommonSettings.Controls.Add(this.dropDownListCommWay);
            resources.ApplyResources(this.gbCommonSettings, "gbCommonSettings");
            this.gbCommonSettings.Name = "gbCommonSettings";
            // 
            // lblCommWay
            // 
            resources.ApplyResources(this.lblCommWay, "lblCommWay");
            this.lblCommWay.Name = "lblCommWay";
            // 
            // gbDeviceList
            // 
            this.gbDeviceList.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbDeviceList.Controls.Add(this.collapsiblePanelDevices);
            resources.ApplyResources(this.gbDeviceList, "gbDeviceList");
            this.gbDeviceList.Name = "gbDeviceList";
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
            this.splitContainer.TabStop = false;
            // 
            // splitPanel1
            // 
            this.splitPanel1.Controls.Add(this.lblObjectID);
            this.splitPanel1.Controls.Add(this.gbDeviceList);
            this.splitPanel1.Controls.Add(this.cbEnabled);
            this.splitPanel1.Controls.Add(this.gbCommonSettings);
            this.splitPanel1.Controls.Add(this.lblChannelDesc);
            this.splitPanel1.Controls.Add(this.lblChannelName);
            this.splitPanel1.Controls.Add(this.txtChannelDesc);
            this.splitPanel1.Controls.Add(this.txtChannelName);
            resources.ApplyResources(this.splitPanel1, "splitPanel1");
            this.splitPanel1.Name = "splitPanel1";
            this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(200, 400);
            this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanel1.TabStop = false;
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
            this.splitPanel2.TabStop = false;
            // 
            // CICSFormChanCfg_Common
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSFormChanCfg_Common";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormChanCfg_Common_FormClosing);
            this.Load += new System.EventHandler(this.FormChanCfg_Common_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
            this.collapsiblePanelStatistics.ResumeLayout(false);
            this.collapsiblePanelDevices.PanelContainer.ResumeLayout(false);
            this.collapsiblePanelDevices.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelDevices)).EndInit();
            this.collapsiblePanelDevices.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDevices.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelControlsContainer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListCommWay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblChannelDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblChannelName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChannelName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbCommonSettings)).EndInit();
            this.gbCommonSettings.ResumeLayout(false);
            this.gbCommonSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblCommWay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbDeviceList)).EndInit();
            this.gbDeviceList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
            this.gbStatistics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
            this.splitPanel1.ResumeLayout(false);
            this.splitPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblObjectID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
            this.splitPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion//designer code

   }
}
