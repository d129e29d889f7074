/*
 * Shows and edits the common settings of one driver data block (name, description, enabled state,
 * object ID) and polls its statistics while the statistics panel is open. Initialize looks the
 * data block up by ID, fills the controls and subscribes to the block's property-change event so
 * that outside edits flow back into the controls. User edits flow the other way through the
 * Validating and CheckStateChanging handlers, which validate against the data block and notify the
 * parent form. A shared initialization flag, saved and restored on a stack, keeps programmatic
 * control updates from being treated as user edits. A one-second timer queues ReadStatistics
 * requests to the background request queue while the form is visible and the statistics panel is
 * expanded.
 */
namespace LanbeVio
{
    using ICSDrvClassLibrary;
    using ICSErrorLogger;
    using ICSForms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Telerik.WinControls;
    using Telerik.WinControls.UI;
    using Telerik.WinControls.UI.Docking;

    public class CFormDataBlockCfg_Common : CBaseCfgForm
    {
        /// <summary>
        /// Mirrors the last known data block name; updated from property-change events and after a
        /// successful rename.
        /// </summary>
        protected Color backgroundColor = Color.WhiteSmoke;
        protected CICSDrvDevice device = null;
        protected string dataBlockName = string.Empty;
        /// <summary>
        /// Zero means no data block is assigned; GetCurrentObject then leaves dataBlock unchanged.
        /// </summary>
        protected uint dataBlockID = 0;
        /// <summary>
        /// Captured on Load while the statistics panel is still collapsed, which is its designer
        /// default.
        /// </summary>
        protected int collapsedHeightOfStatisticsGroupBox = 0;
        /// <summary>
        /// Re-fetched by ID in GetCurrentObject before each edit, and null if the lookup failed.
        /// </summary>
        protected CICSDrvDataBlock dataBlock;
        private const string DefaultPrimaryRate = "1000";
        private const string DefaultSecondaryRate = "10000";
        private const string DefaultAccessTime = "255000";
        private RadCheckBox cbEnabled;
        private RadLabel lblDataBlockDesc;
        private RadTextBox txtDataBlockDesc;
        private RadLabel lblDataBlockName;
        private RadTextBox txtDataBlockName;
        private System.Windows.Forms.Timer timerStatistics;
        protected RadCollapsiblePanel collapsiblePanelStatistics;
        protected RadGroupBox gbStatistics;
        protected RadSplitContainer splitContainer;
        private RadLabel lblObjectID;
        private RadCheckBox cbSimulated;
        private System.ComponentModel.IContainer components = null;
        protected SplitPanel splitPanel1;
        protected SplitPanel splitPanel2;

        public CFormDataBlockCfg_Common()
        {
            this.InitializeComponent();
        }

        public CFormDataBlockCfg_Common(CICSFormMain parent) : base(parent)
        {
            this.InitializeComponent();
            // Skipped in the designer, where the driver constants, help handler and parent form
            // are not needed.
            if (!this.DesignMode)
            {
                // At runtime these driver limits replace the designer's fixed MaxLength values of
                // 20 and 50.
                this.txtDataBlockName.MaxLength = CICSDrv.CONST_MAX_NAME_LEN_DATABLOCK;
                this.txtDataBlockDesc.MaxLength = CICSDrv.CONST_MAX_OBJECT_TEXT_LEN_DESC;

                // Add collapsible groupboxes
                AddGroupBoxExpander(new CGroupBoxExpander(this.gbStatistics, this.collapsiblePanelStatistics, null, true) { Statistics = true });

                // Add context sensitive help
                CHelpHandler.AddHelpContainerControl(this.splitPanel1, "Data_Block_Common_Properties");

                // Maps each editable control and its label to a keyword within the
                // common-properties help topic, so a label and its text box share one entry.
                CHelpHandler.AddHelpControls("Data_Block_Common_Properties", new System.Collections.Generic.Dictionary<Control, string>()
                {
                    { this.txtDataBlockName, "NAME" },
                    { this.lblDataBlockName, "NAME" },
                    { this.txtDataBlockDesc, "DESC" },
                    { this.lblDataBlockDesc, "DESC" },
                    { this.cbEnabled, "ENABLED" },
                    { this.cbSimulated, "SIMULATED" }
                });
            }
        }

        #region REGION_OVERRIDES

        public override RadCollapsiblePanel StatisticsCollapsiblePanel
        {
            get
            {
                return this.collapsiblePanelStatistics;
            }
        }
        public override RadGroupBox StatisticsGroupBox
        {
            get
            {
                return this.gbStatistics;
            }
        }

        public override System.Windows.Forms.Timer StatisticsTimer
        {
            get 
            { 
                return this.timerStatistics; 
            }
        }

        #endregion //REGION_OVERRIDES

        #region REGION_PUBLIC_METHODS

        public override CICSDrvObjectBase GetObject()
        {
            return this.dataBlock;
        }

        public override string GetObjectName()
        {
            return this.dataBlock.Name;
        }

        public override uint GetObjectID()
        {
            return this.dataBlock.DrvObjectID;
        }

        /// <summary>
        /// De-/activate all controls
        /// </summary>
        /// <param name="dataBlockID">Data block ID</param>
        /// <param name="objectTreeViewNode">The current tree view node</param>
        public override void Initialize(uint dataBlockID, RadTreeNode objectTreeViewNode)
        {
            try
            {
                // Stored before lookup because GetCurrentObject reads the ID from this field.
                this.dataBlockID = dataBlockID;
                this.ObjectTreeViewNode = objectTreeViewNode;

                // The previous flag value is pushed and restored in finally, so nested calls leave
                // an outer initialization still active, and the flag is reset even when an
                // exception is logged.
                this.ourStack.Push(this.initialization);
                this.initialization = true;

                // If the ID is unknown, dataBlock becomes null and the next line throws; the catch
                // below logs it and the controls keep their old values.
                this.GetCurrentObject();

                // Removing before adding keeps a single subscription when Initialize runs again
                // for the same block.
                this.dataBlock.PropertyValueChanged -= new ICSDrvClassLibrary.PropertyValueChangedEventHandler(this.DataBlock_PropertyValueChanged);
                this.dataBlock.PropertyValueChanged += new ICSDrvClassLibrary.PropertyValueChangedEventHandler(this.DataBlock_PropertyValueChanged);

                this.lblObjectID.Text = this.dataBlock.DrvObjectID.ToString();
                
                this.txtDataBlockName.Text = this.dataBlock.Name;
                this.txtDataBlockDesc.Text = this.dataBlock.Description;

                // Only the value 1 counts as checked; any other stored value shows as unchecked.
                this.cbEnabled.CheckState = this.dataBlock.EnabledNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                this.cbSimulated.CheckState = this.dataBlock.SimulatedNum == 1 ? CheckState.Checked : CheckState.Unchecked;
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
            finally
            {
                this.initialization = (bool)this.ourStack.Pop();
            }
        }

        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
            }
        }

        /// <summary>
        /// Adds this form's statistics group box to the caller's list; the list is appended to, not
        /// cleared.
        /// </summary>
        public override void GetAllGroupBoxesOfForm(ref System.Collections.Generic.List<RadGroupBox> gbes)
        {
            gbes.Add(this.gbStatistics);
        }

        #endregion //REGION_PUBLIC_METHODS

        #region REGION_PROTECTED_METHODS

        protected virtual void AddHelpControls(string topicPostfix)
        {
            // The statistics panel gets its own help topic, built as the fixed prefix followed by
            // the caller's postfix.
            string topicCommunication = "Data_Block_Statistics_" + topicPostfix;

            CHelpHandler.AddHelpContainerControl(splitPanel2, topicCommunication);
        }

        protected void GetCurrentObject()
        {
            // With ID zero no lookup happens and dataBlock keeps whatever it held before.
            if (this.dataBlockID != 0)
            {
                this.dataBlock = (CICSDrvDataBlock)CICSFormMain.GetObjectByIDStatic(this.dataBlockID);
                // A failed lookup shows a modal error naming the ID and leaves dataBlock null for
                // the caller to deal with.
                if (this.dataBlock == null)
                {
                    RadMessageBox.Show(
                        this,
                        String.Format(LanbeVio.Properties.Strings.DataBlockIdNotFound_Error, this.dataBlockID.ToString()),
                        "",
                        MessageBoxButtons.OK,
                        RadMessageIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }
            }
        }
        #endregion //REGION_PROTECTED_METHODS

        #region REGION_EVENT_HANDLING

        private void FormDataBlockCfg_Common_Load(object sender, EventArgs e)
        {
            // Read on Load, before any user expands the panel, so the stored height is the
            // collapsed one.
            this.collapsedHeightOfStatisticsGroupBox = this.collapsiblePanelStatistics.Height;

            // The tick handler is attached here rather than in the designer code; this code
            // attaches it on each Load.
            this.timerStatistics.Tick += new EventHandler(this.timerStatistics_Tick);
        }

        private void FormDataBlockCfg_Common_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the handler added in Initialize so the data block stops calling into this
            // closed form.
            this.dataBlock.PropertyValueChanged -= new ICSDrvClassLibrary.PropertyValueChangedEventHandler(this.DataBlock_PropertyValueChanged);
        }

        /// <summary>
        /// React on property value changed event of associated data block
        /// </summary>
        /// <param name="sender">The control posting this event</param>
        /// <param name="e">The event arguments</param>
        protected virtual bool DataBlock_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Returns true when the changed property is one of the four shown here, and false for
            // any other property.
            bool result = true;

            this.ourStack.Push(this.initialization);
            // Control updates below would otherwise fire the Validating and CheckStateChanging
            // handlers as if the user had edited them.
            this.initialization = true;

            this.dataBlockName = e.ObjectName;

            // Re-fetched so the values below come from the current object registered under
            // dataBlockID.
            this.GetCurrentObject();
            if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => this.dataBlock.Name))
            {
                // Captured before the text box is overwritten so the tab strip can find its entry
                // under the old name.
                string oldName = this.txtDataBlockName.Text;

                this.txtDataBlockName.Text = this.dataBlock.Name;
                // The tab strip is renamed only when the name really changed, not on a repeated
                // event with the same value.
                if (oldName != this.dataBlock.Name)
                {
                    this.UpdateNameInTabStrip(oldName, this.dataBlock.Name);
                }
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<string>(() => this.dataBlock.Description))
            {
                this.txtDataBlockDesc.Text = this.dataBlock.Description;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<short>(() => this.dataBlock.EnabledNum))
            {
                this.cbEnabled.CheckState = this.dataBlock.EnabledNum == 1 ? CheckState.Checked : CheckState.Unchecked;
            }
            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName<short>(() => this.dataBlock.SimulatedNum))
            {
                this.cbSimulated.CheckState = this.dataBlock.SimulatedNum == 1 ? CheckState.Checked : CheckState.Unchecked;
            }
            else
            {
                result = false;
            }

            // Not in a finally block, so an exception above would leave the flag set to true.
            this.initialization = (bool)this.ourStack.Pop();

            return result;
        }

        /// <summary>
        /// Validate txtDataBlockName input
        /// </summary>
        /// <param name="sender">The control posting this event</param>
        /// <param name="e">The event arguments</param>
        private void txtDataBlockName_Validating(object sender, CancelEventArgs e)
        {
            // Ignored while the form is filling its own controls; only user edits are validated.
            if (!this.initialization)
            {
                this.GetCurrentObject();
                // An unchanged name needs no validation, and a missing data block leaves the edit
                // unchecked.
                if ((this.dataBlock != null) && (this.txtDataBlockName.Text != this.dataBlock.Name))
                {
                    // Saved before validation because, after it, dataBlock.Name is read as the new
                    // name.
                    string oldName = this.dataBlock.Name;
                    if (!this.dataBlock.ValidatePropertyValue<string>(false, () => this.dataBlock.Name, this.txtDataBlockName.Text))
                    {
                        this.parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
                        // Cancelling keeps focus in the text box until the user enters a name that
                        // passes validation.
                        e.Cancel = true;
                    }
                    else
                    {
                        this.dataBlockName = this.dataBlock.Name;

                        // The parent's name dictionary, the tab strip and the listeners are all
                        // told old name then new name, so each can move its entry.
                        this.parent.UpdateDataBlockNameInDictionary(oldName, this.dataBlock.Name);
                        this.UpdateNameInTabStrip(oldName, this.dataBlock.Name);

                        this.OnObjectPropertyValueChanged<string>(this.dataBlock, () => this.dataBlock.Name);
                        this.OnObjectNameChanged(oldName, this.dataBlock.Name);

                        e.Cancel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Validate txtDataBlockDesc input
        /// </summary>
        /// <param name="sender">The control posting this event</param>
        /// <param name="e">The event arguments</param>
        private void txtDataBlockDesc_Validating(object sender, CancelEventArgs e)
        {
            if (!this.initialization)
            {
                this.GetCurrentObject();
                // Only a changed description is validated; the value is written to the data block
                // later in the Validated handler.
                if (this.txtDataBlockDesc.Text != this.dataBlock.Description)
                {
                    if (!this.dataBlock.ValidatePropertyValue<string>(true, () => this.dataBlock.Description, this.txtDataBlockDesc.Text))
                    {
                        this.parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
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
        /// Runs only after Validating was not cancelled, so it stores text that already passed
        /// validation.
        /// </summary>
        private void txtDataBlockDesc_Validated(object sender, EventArgs e)
        {
            if (!this.initialization)
            {
                this.dataBlock.Description = this.txtDataBlockDesc.Text;
            }
        }

        private void cbEnabled_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!this.initialization)
                {
                    this.GetCurrentObject();
                    // Maps the pending check state to the stored numeric form: Checked is 1,
                    // Unchecked or Indeterminate is 0.
                    short newValue = args.NewValue == CheckState.Checked ? (short)1 : (short)0;
                    if (newValue != this.dataBlock.EnabledNum)
                    {
                        if (!this.dataBlock.ValidatePropertyValue<short>(true, () => this.dataBlock.EnabledNum, newValue))
                        {
                            this.parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
                            // Cancelling the state change keeps the check box in its previous
                            // state.
                            args.Cancel = true;
                        }
                        else
                        {
                            args.Cancel = false;

                            // Listeners receive the EnabledNum read from the data block after
                            // validation, not the check box value.
                            this.OnObjectEnableStateChanged(this.dataBlock.Name, this.dataBlock.EnabledNum);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void timerStatistics_Tick(object sender, EventArgs e)
        {
            // Statistics are requested only when someone can see them: form visible and panel
            // expanded.
            if (this.Visible && this.collapsiblePanelStatistics.IsExpanded)
            {
                // With a 1000 ms interval, skipping when a request for this form is already queued
                // stops requests piling up if the background thread is slower than the timer.
                if (!this.parent.BackgroundThreads.ICSDrvThreadMsgQueueRequests.ContainsReqOfTypeAndForm(CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics, this))
                {
                    // The request names this form, so the reply can be routed back to it through
                    // ProcessStatisticsObject.
                    CICSDrvThreadMsgQueueRequests.COnlineRequest onlineRequest = new CICSDrvThreadMsgQueueRequests.COnlineRequest(CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics, this.dataBlock, this, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption.None, null);
                    this.parent.BackgroundThreads.ICSDrvThreadMsgQueueRequests.Add(onlineRequest);
                }
            }
            else
            {
                // No statistics needed
                this.timerStatistics.Stop();
                // Stopping and starting again restarts the 1000 ms interval; the timer keeps
                // running, but queues nothing until the form is visible and the panel expanded.
                this.timerStatistics.Start();
            }
        }
        #endregion //REGION_EVENT_HANDLING

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the timer; the Telerik controls are disposed by the
            // base class through the control tree.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CFormDataBlockCfg_Common));
            this.collapsiblePanelStatistics = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cbEnabled = new Telerik.WinControls.UI.RadCheckBox();
            this.lblDataBlockDesc = new Telerik.WinControls.UI.RadLabel();
            this.txtDataBlockDesc = new Telerik.WinControls.UI.RadTextBox();
            this.lblDataBlockName = new Telerik.WinControls.UI.RadLabel();
            this.txtDataBlockName = new Telerik.WinControls.UI.RadTextBox();
            this.timerStatistics = new System.Windows.Forms.Timer(this.components);
            this.gbStatistics = new Telerik.WinControls.UI.RadGroupBox();
            this.splitContainer = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
            this.cbSimulated = new Telerik.WinControls.UI.RadCheckBox();
            this.lblObjectID = new Telerik.WinControls.UI.RadLabel();
            this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataBlockDesc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataBlockName)).BeginInit();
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
            this.collapsiblePanelStatistics.OwnerBoundsCache = new System.Drawing.Rectangle(13, 21, 782, 314);
            // 
            // 
            // 
            resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
            this.collapsiblePanelStatistics.ShowHeaderLine = false;
            // 
            // cbEnabled
            // 
            resources.ApplyResources(this.cbEnabled, "cbEnabled");
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbEnabled_CheckStateChanging);
            // 
            // lblDataBlockDesc
            // 
            resources.ApplyResources(this.lblDataBlockDesc, "lblDataBlockDesc");
            this.lblDataBlockDesc.Name = "lblDataBlockDesc";
            // 
            // txtDataBlockDesc
            // 
            resources.ApplyResources(this.txtDataBlockDesc, "txtDataBlockDesc");
            this.txtDataBlockDesc.MaxLength = 50;
            this.txtDataBlockDesc.Name = "txtDataBlockDesc";
            this.txtDataBlockDesc.Validated += new System.EventHandler(this.txtDataBlockDesc_Validated);
            this.txtDataBlockDesc.Validating += new System.ComponentModel.CancelEventHandler(this.txtDataBlockDesc_Validating);
            // 
            // lblDataBlockName
            // 
            resources.ApplyResources(this.lblDataBlockName, "lblDataBlockName");
            this.lblDataBlockName.Name = "lblDataBlockName";
            // 
            // txtDataBlockName
            // 
            resources.ApplyResources(this.txtDataBlockName, "txtDataBlockName");
            this.txtDataBlockName.MaxLength = 20;
            this.txtDataBlockName.Name = "txtDataBlockName";
            this.txtDataBlockName.Validating += new System.ComponentModel.CancelEventHandler(this.txtDataBlockName_Validating);
            // 
            // timerStatistics
            // 
            this.timerStatistics.Interval = 1000;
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
            // 
            // 
            // 
            this.splitContainer.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.splitContainer.TabStop = false;
            // 
            // splitPanel1
            // 
            this.splitPanel1.Controls.Add(this.cbSimulated);
            this.splitPanel1.Controls.Add(this.lblObjectID);
            this.splitPanel1.Controls.Add(this.lblDataBlockName);
            this.splitPanel1.Controls.Add(this.cbEnabled);
            this.splitPanel1.Controls.Add(this.txtDataBlockName);
            this.splitPanel1.Controls.Add(this.lblDataBlockDesc);
            this.splitPanel1.Controls.Add(this.txtDataBlockDesc);
            resources.ApplyResources(this.splitPanel1, "splitPanel1");
            this.splitPanel1.Name = "splitPanel1";
            // 
            // 
            // 
            this.splitPanel1.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(200, 100);
            this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, -0.4097995F);
            this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, -240);
            this.splitPanel1.TabStop = false;
            // 
            // cbSimulated
            // 
            resources.ApplyResources(this.cbSimulated, "cbSimulated");
            this.cbSimulated.Name = "cbSimulated";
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
            // 
            // 
            // 
            this.splitPanel2.RootElement.MinSize = new System.Drawing.Size(0, 0);
            this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, 0.4097995F);
            this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 240);
            this.splitPanel2.TabStop = false;
            // 
            // CFormDataBlockCfg_Common
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CFormDataBlockCfg_Common";
            this.RootElement.ApplyShapeToControl = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDataBlockCfg_Common_FormClosed);
            this.Load += new System.EventHandler(this.FormDataBlockCfg_Common_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataBlockDesc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDataBlockName)).EndInit();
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

        #endregion

        #endregion
    }
}
