/*
 * Presents and edits the address settings of a physical data block on top of the polled data block
 * form: memory area, start index, length, data type and a read-only end index. Initialize fills
 * the two drop-down lists from the block's allowed values, copies the block's current values into
 * the controls and subscribes to the channel's property changes. The ...Changing handlers validate
 * each user edit against the block, cancel it on failure and otherwise refresh the derived end
 * index and length. Every update made by code runs with the inherited initialization flag set,
 * saved and restored through ourStack, so the handlers ignore it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using System.Drawing;
using ICSForms;
using ICSErrorLogger;

namespace LanbeVio
{
    /// <summary>
    /// Adds the gbAddress group box to the inherited polled-form layout and keeps its controls in
    /// step with a CICSDrvDataBlockPhys, in both directions.
    /// </summary>
    public class CICSFormDataBlockCfg_Phys: CICSFormDataBlockCfg_Polled
    {
        protected RadGroupBox gbAddress;
        /// <summary>
        /// Read-only in the designer; it shows the end index that the block derives, and only code
        /// writes to it.
        /// </summary>
        protected RadTextBox txtEndIdx;
        protected RadLabel lblMemoryArea;
        protected RadDropDownList dropDownListMemoryArea;
        protected RadLabel lblStartIdx;
        /// <summary>
        /// The designer caps this at 65535; the block's own validation is the second check.
        /// </summary>
        protected RadSpinEditor spinEditorStartIdx;
        protected RadLabel lblEndIdx;
        protected RadLabel lblLen;
        /// <summary>
        /// The designer limits this to 1 through 1024 and starts it at 1.
        /// </summary>
        protected RadSpinEditor spinEditorLen;
        protected RadLabel lblDataTypes;
        protected RadDropDownList dropDownListDataTypes;
        private System.ComponentModel.IContainer components = null;

        //--------------------------------------------------------------------------------------------------------
        public CICSFormDataBlockCfg_Phys()
        {
            InitializeComponent();
        }

        //--------------------------------------------------------------------------------------------------------
        /// <summary>
        /// gemeinsamer Konstruktor für neu anzulegendes und vorhandenes Datenblock-Objekt
        /// zur Darstellung und Konfiguration von Objekten vom Typ Datenblock
        /// </summary>
        /// <param name="parent">Referenz auf Anwendungshauptfenster</param>
        public CICSFormDataBlockCfg_Phys(CICSFormMain parent)
            : base(parent)
        {
            // Builds the controls only; values from the data block arrive later through
            // Initialize.
            InitializeComponent();
        }

        //--------------------------------------------------------------------------------------------------------
        protected override void AddHelpControls(string topicPostfix)
        {
            // The help topic is the fixed prefix plus the postfix, so a postfix "X" gives
            // "Data_Block_X".
            string helpTopic;
            helpTopic = "Data_Block_" + topicPostfix;
            CHelpHandler.AddHelpContainerControl(gbAddress, helpTopic);
            // Each label shares a key with its input control, so both open the same help entry.
            CHelpHandler.AddHelpControls(helpTopic, new Dictionary<Control, string>()
                {
                    { dropDownListMemoryArea, "MEMORY_AREA" },
                    { lblMemoryArea, "MEMORY_AREA" },
                    { spinEditorStartIdx, "START_INDEX" },
                    { lblStartIdx, "START_INDEX" },
                    { txtEndIdx, "END_INDEX" },
                    { lblEndIdx, "END_INDEX" },
                    { spinEditorLen, "LENGTH" },
                    { lblLen, "LENGTH" },
                    { dropDownListDataTypes, "DATA_TYPES" },
                    { lblDataTypes, "DATA_TYPES" }
                });
        }
        /// <summary>
        /// Fills the address controls from the block after the base form has set up its own parts;
        /// it is the counterpart of the FormClosed handler, which removes the channel subscription
        /// made here.
        /// </summary>
        public override void Initialize(uint dataBlockID, RadTreeNode objectTreeViewNode)
        {
            base.Initialize(dataBlockID, objectTreeViewNode);

            try
            {
                // Pushing the old flag instead of simply resetting it lets nested helpers that do
                // the same, such as InitializeMemAreaComboBox, restore the right value. If the
                // outer value is false, the stack holds false, then true; the inner pop gives back
                // true and the outer pop gives back false.
                ourStack.Push(initialization);
                initialization = true;

                // When the block is not a physical block, the cast yields null and every address
                // control keeps its designer value.
                CICSDrvDataBlockPhys dataBlock = this.dataBlock as CICSDrvDataBlockPhys;
                if (dataBlock != null)
                {
                    // create Mem-Area enums for combo box
                    InitializeMemAreaComboBox();

                    // Must follow InitializeMemAreaComboBox, because selecting by value needs the
                    // items to exist.
                    SetCurrentMemoryAreaInComboBox();

                    // set current Start Index for text box
                    spinEditorStartIdx.Value = (decimal)dataBlock.StartIndex;

                    // set current End Index for text box
                    txtEndIdx.Text = dataBlock.EndIndex.ToString();
                    // backgroundColor is inherited; only the read-only end-index box is tinted
                    // here.
                    txtEndIdx.TextBoxElement.BackColor = backgroundColor;

                    // set current Length for text box
                    spinEditorLen.Value = dataBlock.Length;

                    // create Data-Type enums for combo box
                    InitializeDataTypeComboBox();

                    // Same order rule as for the memory area: the list is rebuilt before the
                    // current data type is selected.
                    SetCurrentDataTypeInComboBox();

                    // The subscription is removed in CICSFormDataBlockCfg_Phys_FormClosed, so the
                    // channel stops calling this form after it closes.
                    if (dataBlock.Device != null && dataBlock.Device.Channel != null)
                        dataBlock.Device.Channel.PropertyValueChanged += Channel_PropertyValueChanged;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the form still opens with whatever controls
                // were filled before the failure.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
            finally
            {
                // Runs even after an exception, so the handlers are not left disabled.
                initialization = (bool)ourStack.Pop();
            }
        }

        //--------------------------------------------------------------------------------------------------------
        public override void GetAllGroupBoxesOfForm(ref List<RadGroupBox> gbes)
        {
            // The base form adds its group boxes first, and the address box is appended after
            // them.
            base.GetAllGroupBoxesOfForm(ref gbes);
            if (gbAddress != null)
                gbes.Add(gbAddress);
        }
        /// <summary>
        /// Hands the designer-created split container and panels of this form to code in the base
        /// class.
        /// </summary>
        public override RadSplitContainer SplitContainer
        {
            get { return splitContainer; }
        }
        public override SplitPanel SplitPanelUpper
        {
            get { return splitPanel1; }
        }
        public override SplitPanel SplitPanelLower
        {
            get { return splitPanel2; }
        }

        //--------------------------------------------------------------------------------------------------------
        protected RadDropDownList DropDownListMemoryArea
        {
            get { return dropDownListMemoryArea; }
        }
        protected RadDropDownList DropDownListDataTypes
        {
            get { return dropDownListDataTypes; }
        }

        //--------------------------------------------------------------------------------------------------------
        protected virtual void InitializeMemAreaComboBox()
        {
            try
            {
                ourStack.Push(initialization);
                initialization = true;

                // Clearing first makes a repeated call rebuild the list rather than append
                // duplicates.
                DropDownListMemoryArea.Items.Clear();

                // Without a device and channel the list stays empty, and its drop-down height
                // keeps its previous value.
                if (dataBlock.Device != null && dataBlock.Device.Channel != null)
                {
                    CICSDrvChannel.ECommWayFlags_t commWayFlag = dataBlock.Device.Channel.CommWayFlag;
                    // Only the memory areas that the block allows are offered.
                    List<CICSDrvDataBlock.EMemArea_t> allowedMemoryAreas = (dataBlock as CICSDrvDataBlockPhys).AllowedMemAreas;

                    foreach (CICSDrvDataBlock.EMemArea_t memoryAreaEnum in allowedMemoryAreas)
                    {
                        RadListDataItem memAreaItem = new RadListDataItem();
                        // we set the original name (defined by enum) here and the translated name will be entered in 
                        // OnGuiLanguageChanged() - otherwise we get problems when trying to to the search after changing the GUI language!
                        string memAreaName;
                        // A reverse lookup in the name-to-enum dictionary, turning the enum back
                        // into its key name.
                        CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetKey(memoryAreaEnum, out memAreaName);
                        memAreaItem.Text = memAreaName;
                        // The Tag keeps the enum, but the changing handler maps from the item's
                        // Text, not from the Tag.
                        memAreaItem.Tag = memoryAreaEnum;
                        DropDownListMemoryArea.Items.Add(memAreaItem);
                    }

                    // With a single allowed area, the user has nothing to pick, so it is selected
                    // directly.
                    if (DropDownListMemoryArea.Items.Count == 1)
                        // only one entry available --> select it
                        DropDownListMemoryArea.SelectedItem = DropDownListMemoryArea.Items[0];

                    // Sizes the drop-down to fit every item at 19 pixels each plus 2; three items
                    // give 3 * 19 + 2 = 59.
                    DropDownListMemoryArea.DropDownMinSize = new Size(0, DropDownListMemoryArea.Items.Count * 19 + 2);
                    DropDownListMemoryArea.DropDownHeight = DropDownListMemoryArea.DropDownMinSize.Height;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
            finally
            {
                initialization = (bool)ourStack.Pop();
            }
        }

        //--------------------------------------------------------------------------------------------------------
        protected virtual void SetCurrentMemoryAreaInComboBox()
        {
            string memAreaName = string.Empty;
            CICSDrvChannel.ECommWayFlags_t? commWayFlag = this.dataBlock.Device?.Channel?.CommWayFlag;
            CICSDrvDataBlockPhys dataBlock = this.dataBlock as CICSDrvDataBlockPhys;

            // The selection below is made by name, matching the untranslated Text given to each
            // item.
            CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetKey(dataBlock.MemArea, out memAreaName);

            // The guard stops dropDownListMemoryAreas_SelectedIndexChanging from validating a
            // value that came from the block itself.
            ourStack.Push(initialization);
            initialization = true;
            DropDownListMemoryArea.SelectedValue = memAreaName;
            initialization = (bool)ourStack.Pop();
        }

        //--------------------------------------------------------------------------------------------------------
        protected virtual CICSDrvDataBlock.EMemArea_t GetMemAreaEnumValueFromString(string memAreaString)
        {
            // Returns -1 for any string, which the memory-area handler reads as "no mapping" and
            // then skips validation. Derived forms can override this to supply a real mapping.
            CICSDrvDataBlock.EMemArea_t memAreaEnum = (CICSDrvDataBlock.EMemArea_t)(-1);

            return memAreaEnum;
        }
        //--------------------------------------------------------------------------------------------------------
        protected virtual void InitializeDataTypeComboBox()
        {
            try
            {
                ourStack.Push(initialization);
                initialization = true;

                // The list is cleared and resized even when there is no channel, unlike the
                // memory-area list.
                DropDownListDataTypes.Items.Clear();
                if (dataBlock.Device != null && dataBlock.Device.Channel != null)
                {
                    foreach (CICSDrvDataBlock.EDataTypeNum_t dataTypeEnum in dataBlock.AllowedDataTypes)
                    {
                        RadListDataItem dataItem = new RadListDataItem();
                        // we set the original name (defined by enum) here and the translated name will be entered in 
                        // OnGuiLanguageChanged() - otherwise we get problems when trying to to the search after changing the GUI language!
                        dataItem.Text = dataBlock.GetDataTypeNameFromNum(dataTypeEnum);
                        // Stored as int, whereas the memory-area items keep the enum itself.
                        dataItem.Tag = (int)dataTypeEnum;
                        DropDownListDataTypes.Items.Add(dataItem);
                    }
                }

                // Set outside the channel check, so an empty list gets a height of 0 * 19 + 2 = 2.
                DropDownListDataTypes.DropDownMinSize = new Size(0, DropDownListDataTypes.Items.Count * 19 + 2);
                DropDownListDataTypes.DropDownHeight = DropDownListDataTypes.DropDownMinSize.Height;
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
            finally
            {
                initialization = (bool)ourStack.Pop();
            }
        }

        //--------------------------------------------------------------------------------------------------------
        protected virtual void SetCurrentDataTypeInComboBox()
        {
            string dataTypeName = dataBlock.GetDataTypeNameFromNum((this.dataBlock as CICSDrvDataBlockPhys).DataTypeNum);
            // If the block has no name for its type, the current selection is left unchanged.
            if (dataTypeName != null)
            {
                ourStack.Push(initialization);
                initialization = true;
                DropDownListDataTypes.SelectedValue = dataTypeName;
                initialization = (bool)ourStack.Pop();
            }
        }

        //--------------------------------------------------------------------------------------------------------
        protected virtual string FormatStartAddress(int startAddressIndex)
        {
            // The value passed in is the spin editor's new value converted to int; derived forms
            // override this to return address text.
            return null;
        }

        //--------------------------------------------------------------------------------------------------------
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            // All statistics handling comes from the base call.
            base.ProcessStatisticsObject(icsDrvObject, requestType);

            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
            }
        }

        //--------------------------------------------------------------------------------------------------------
        private void CICSFormDataBlockCfg_Phys_Load(object sender, EventArgs e)
        {
        }

        //--------------------------------------------------------------------------------------------------------
        private void CICSFormDataBlockCfg_Phys_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Undoes the subscription made in Initialize, under the same device and channel check.
            if (dataBlock.Device != null && dataBlock.Device.Channel != null)
                dataBlock.Device.Channel.PropertyValueChanged -= Channel_PropertyValueChanged;
        }

        //--------------------------------------------------------------------------------------------------------
        protected override bool DataBlock_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Returns true when this form or its base handled the property, which lets callers and
            // overrides chain to the next handler.
            bool retVal = true;

            ourStack.Push(initialization);
            // Control updates below would otherwise raise the ValueChanging and
            // SelectedIndexChanging handlers and send the value back to the block for validation.
            initialization = true;
            // The base handler gets the first try; only properties it does not handle are matched
            // against the physical-block properties below.
            if (base.DataBlock_PropertyValueChanged(sender, e))
            { }

            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (this.dataBlock as CICSDrvDataBlockPhys).MemArea))
            {
                SetCurrentMemoryAreaInComboBox();
            }

            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (this.dataBlock as CICSDrvDataBlockPhys).StartIndex))
            {
                // Each branch copies one changed block property into its control, and EndIndex is
                // written as text because its box is read-only.
                spinEditorStartIdx.Value = (this.dataBlock as CICSDrvDataBlockPhys).StartIndex;
            }

            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (this.dataBlock as CICSDrvDataBlockPhys).EndIndex))
            {
                txtEndIdx.Text = (this.dataBlock as CICSDrvDataBlockPhys).EndIndex.ToString();
            }

            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (this.dataBlock as CICSDrvDataBlockPhys).Length))
            {
                spinEditorLen.Value = (this.dataBlock as CICSDrvDataBlockPhys).Length;
            }

            else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (this.dataBlock as CICSDrvDataBlockPhys).DataTypeNum))
            {
                SetCurrentDataTypeInComboBox();
            }
            else
                retVal = false;

            // Restores the caller's flag on every path, because no branch returns early.
            initialization = (bool)ourStack.Pop();

            return retVal;
        }
        //--------------------------------------------------------------------------------------------------------
        private bool Channel_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Returns false in every case.
            bool retVal = false;

            ourStack.Push(initialization);
            initialization = true;
            // Only a change of the channel's IOAddrSyntaxNum is handled, and all other channel
            // properties are ignored.
            if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (this.dataBlock.Device.Channel as CICSDrvChannelPhys).IOAddrSyntaxNum))
            {
                // Re-reads the block's "Configuration" properties before the data-type list is
                // rebuilt, so the rebuild works from freshly read block values.
                dataBlock.GetPropertyValues("Configuration");
                InitializeDataTypeComboBox();
                SetCurrentDataTypeInComboBox();

                // Raises the form's property-changed notification for DataTypeNum, because the
                // selected data type may have changed with the rebuilt list.
                OnObjectPropertyValueChanged((this.dataBlock as CICSDrvDataBlockPhys), () => (this.dataBlock as CICSDrvDataBlockPhys).DataTypeNum);
            }
            initialization = (bool)ourStack.Pop();

            return retVal;
        }

        //--------------------------------------------------------------------------------------------------------
        private void dropDownListMemoryAreas_SelectedIndexChanging(object sender, Telerik.WinControls.UI.Data.PositionChangingCancelEventArgs e)
        {
            try
            {
                // Code-driven changes, made with the flag set, bypass validation.
                if (!initialization)
                {
                    CICSDrvDataBlockPhys dataBlock = this.dataBlock as CICSDrvDataBlockPhys;
                    RadDropDownList comboBox = sender as RadDropDownList;
                    // Maps the item's untranslated Text, at the position being moved to, back to
                    // an enum.
                    CICSDrvDataBlock.EMemArea_t memArea = GetMemAreaEnumValueFromString(comboBox.Items[e.Position].Text);

                    // The -1 sentinel from GetMemAreaEnumValueFromString skips validation, and the
                    // selection goes through unchecked.
                    if (memArea != (CICSDrvDataBlock.EMemArea_t)(-1))
                    {
                        if (!this.dataBlock.ValidatePropertyValue(true, () => dataBlock.MemArea, memArea))
                        {
                            parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
                            // Cancelling keeps the previous selection in the list.
                            e.Cancel = true;
                        }
                        else
                        {
                            // After a successful check, the end address and the length are re-read
                            // from the block and shown.
                            UpdateEndAddress(dataBlock);
                            UpdateLength(dataBlock);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }
        //--------------------------------------------------------------------------------------------------------
        private void spinEditorStartIndex_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            string startAddress = string.Empty;

            try
            {
                if (!initialization)
                {
                    CICSDrvDataBlockPhys dataBlock = this.dataBlock as CICSDrvDataBlockPhys;

                    // Called before the new start is formatted and validated.
                    GetCurrentObject();
                    // The block validates the start as formatted address text, not as a bare
                    // index. The S7A form formats it; this class's default yields null.
                    startAddress = FormatStartAddress(Convert.ToInt32(e.NewValue));

                    // check validity
                    if (!this.dataBlock.ValidatePropertyValue(true, () => dataBlock.StartAddress, startAddress))
                    {
                        // Shows what the block reports as wrong, then cancels so the spin editor
                        // keeps its old value.
                        parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                    }

                    else
                    {
                        // Writes the block's StartIndex back through SetPropertyValue as it stands
                        // after validation, before the end index is refreshed.
                        this.dataBlock.SetPropertyValue(() => dataBlock.StartIndex, dataBlock.StartIndex);
                        UpdateEndAddress(dataBlock);
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        //--------------------------------------------------------------------------------------------------------
        private void spinEditorLength_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            string startAddress = string.Empty;

            try
            {
                if (!initialization)
                {
                    CICSDrvDataBlockPhys dataBlock = this.dataBlock as CICSDrvDataBlockPhys;

                    GetCurrentObject();

                    // The spin editor's decimal value is converted to int before validation.
                    if (!this.dataBlock.ValidatePropertyValue(true, () => dataBlock.Length, Convert.ToInt32(e.NewValue)))
                    {
                        parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                        UpdateEndAddress(dataBlock);
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        //--------------------------------------------------------------------------------------------------------
        private void dropDownListDataType_SelectedIndexChanging(object sender, Telerik.WinControls.UI.Data.PositionChangingCancelEventArgs e)
        {
            try
            {
                if (!initialization)
                {
                    CICSDrvDataBlockPhys dataBlock = this.dataBlock as CICSDrvDataBlockPhys;
                    RadDropDownList comboBox = sender as RadDropDownList;

                    GetCurrentObject();

                    // Unlike the memory-area handler, this mapping is done by the block rather
                    // than by an overridable method of the form.
                    CICSDrvDataBlock.EDataTypeNum_t dataTypeEnum = dataBlock.GetDataTypeEnumValueFromString(comboBox.Items[e.Position].Text);
                    // An unmapped name skips validation, the same as for the memory area.
                    if (dataTypeEnum != (CICSDrvDataBlock.EDataTypeNum_t)(-1))
                    {
                        if (!this.dataBlock.ValidatePropertyValue(true, () => dataBlock.DataTypeNum, dataTypeEnum))
                        {
                            parent.ShowPropertyErrorMessage(this.dataBlock.PropertiesWithErrors);
                            e.Cancel = true;
                        }

                        else
                        {
                            // A new data type refreshes both the end address and the length from
                            // the block.
                            UpdateEndAddress(dataBlock);
                            UpdateLength(dataBlock);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        //--------------------------------------------------------------------------------------------------------
        private void UpdateEndAddress(CICSDrvDataBlockPhys dataBlock)
        {
            // Guarded because writing the controls below would otherwise run their changing
            // handlers again.
            ourStack.Push(initialization);
            initialization = true;

            // The return value is discarded; the call is made for its effect on the block before
            // EndIndex is read.
            this.dataBlock.GetPropertyValue(() => dataBlock.EndAddress);
            txtEndIdx.Text = dataBlock.EndIndex.ToString();
            // Passes the block's own EndIndex back through SetPropertyValue after the text box
            // shows it.
            this.dataBlock.SetPropertyValue(() => dataBlock.EndIndex, dataBlock.EndIndex);

            initialization = (bool)ourStack.Pop();
        }

        //--------------------------------------------------------------------------------------------------------
        private void UpdateLength(CICSDrvDataBlockPhys dataBlock)
        {
            ourStack.Push(initialization);
            initialization = true;

            // Again only the side effect on the block matters, and it happens before Length is
            // read.
            this.dataBlock.GetPropertyValue(() => dataBlock.Length);
            // Setting the value would raise spinEditorLength_ValueChanging, which the flag set
            // above keeps from validating.
            spinEditorLen.Value = dataBlock.Length;
            this.dataBlock.SetPropertyValue(() => dataBlock.Length, dataBlock.Length);

            initialization = (bool)ourStack.Pop();
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormDataBlockCfg_Phys));
            this.gbAddress = new Telerik.WinControls.UI.RadGroupBox();
            this.txtEndIdx = new Telerik.WinControls.UI.RadTextBox();
            this.lblMemoryArea = new Telerik.WinControls.UI.RadLabel();
            this.dropDownListMemoryArea = new Telerik.WinControls.UI.RadDropDownList();
            this.lblStartIdx = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorStartIdx = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblEndIdx = new Telerik.WinControls.UI.RadLabel();
            this.lblLen = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorLen = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblDataTypes = new Telerik.WinControls.UI.RadLabel();
            this.dropDownListDataTypes = new Telerik.WinControls.UI.RadDropDownList();
            ((System.ComponentModel.ISupportInitialize)(this.gbPolling)).BeginInit();
            this.gbPolling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorAccessTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAccessTimeEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorSecRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSecRateEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPrimRateEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbOtherSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLogging)).BeginInit();
            this.gbLogging.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogReads)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogWrites)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbAccess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
            this.gbStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
            this.splitPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
            this.splitPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbAddress)).BeginInit();
            this.gbAddress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEndIdx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListMemoryArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStartIdx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorStartIdx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblEndIdx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorLen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListDataTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // gbPolling
            // 
            resources.ApplyResources(this.gbPolling, "gbPolling");
            // 
            // gbOtherSettings
            // 
            resources.ApplyResources(this.gbOtherSettings, "gbOtherSettings");
            // 
            // gbLogging
            // 
            resources.ApplyResources(this.gbLogging, "gbLogging");
            // 
            // collapsiblePanelStatistics.PanelContainer
            // 
            resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
            // 
            // splitPanel1
            // 
            this.splitPanel1.Controls.Add(this.gbAddress);
            resources.ApplyResources(this.splitPanel1, "splitPanel1");
            this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(356, 383);
            this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, -0.4097995F);
            this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, -249);
            this.splitPanel1.Controls.SetChildIndex(this.gbPolling, 0);
            this.splitPanel1.Controls.SetChildIndex(this.gbOtherSettings, 0);
            this.splitPanel1.Controls.SetChildIndex(this.gbLogging, 0);
            this.splitPanel1.Controls.SetChildIndex(this.gbAddress, 0);
            // 
            // splitPanel2
            // 
            resources.ApplyResources(this.splitPanel2, "splitPanel2");
            this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, 0.1444445F);
            this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 249);
            // 
            // gbAddress
            // 
            this.gbAddress.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbAddress.Controls.Add(this.txtEndIdx);
            this.gbAddress.Controls.Add(this.lblMemoryArea);
            this.gbAddress.Controls.Add(this.dropDownListMemoryArea);
            this.gbAddress.Controls.Add(this.lblStartIdx);
            this.gbAddress.Controls.Add(this.spinEditorStartIdx);
            this.gbAddress.Controls.Add(this.lblEndIdx);
            this.gbAddress.Controls.Add(this.lblLen);
            this.gbAddress.Controls.Add(this.spinEditorLen);
            this.gbAddress.Controls.Add(this.lblDataTypes);
            this.gbAddress.Controls.Add(this.dropDownListDataTypes);
            resources.ApplyResources(this.gbAddress, "gbAddress");
            this.gbAddress.Name = "gbAddress";
            // 
            // txtEndIdx
            // 
            resources.ApplyResources(this.txtEndIdx, "txtEndIdx");
            this.txtEndIdx.MaxLength = 65535;
            this.txtEndIdx.Name = "txtEndIdx";
            this.txtEndIdx.ReadOnly = true;
            this.txtEndIdx.TabStop = false;
            // 
            // lblMemoryArea
            // 
            resources.ApplyResources(this.lblMemoryArea, "lblMemoryArea");
            this.lblMemoryArea.Name = "lblMemoryArea";
            // 
            // dropDownListMemoryArea
            // 
            this.dropDownListMemoryArea.DropDownAnimationEnabled = false;
            this.dropDownListMemoryArea.DropDownHeight = 0;
            resources.ApplyResources(this.dropDownListMemoryArea, "dropDownListMemoryArea");
            this.dropDownListMemoryArea.Name = "dropDownListMemoryArea";
            this.dropDownListMemoryArea.SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.dropDownListMemoryAreas_SelectedIndexChanging);
            ((Telerik.WinControls.UI.RadDropDownListElement)(this.dropDownListMemoryArea.GetChildAt(0))).AutoSizeMode = Telerik.WinControls.RadAutoSizeMode.WrapAroundChildren;
            // 
            // lblStartIdx
            // 
            resources.ApplyResources(this.lblStartIdx, "lblStartIdx");
            this.lblStartIdx.Name = "lblStartIdx";
            // 
            // spinEditorStartIdx
            // 
            resources.ApplyResources(this.spinEditorStartIdx, "spinEditorStartIdx");
            this.spinEditorStartIdx.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinEditorStartIdx.Name = "spinEditorStartIdx";
            this.spinEditorStartIdx.TabStop = false;
            this.spinEditorStartIdx.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorStartIndex_ValueChanging);
            // 
            // lblEndIdx
            // 
            resources.ApplyResources(this.lblEndIdx, "lblEndIdx");
            this.lblEndIdx.Name = "lblEndIdx";
            // 
            // lblLen
            // 
            resources.ApplyResources(this.lblLen, "lblLen");
            this.lblLen.Name = "lblLen";
            // 
            // spinEditorLen
            // 
            resources.ApplyResources(this.spinEditorLen, "spinEditorLen");
            this.spinEditorLen.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.spinEditorLen.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEditorLen.Name = "spinEditorLen";
            this.spinEditorLen.NullableValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEditorLen.TabStop = false;
            this.spinEditorLen.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEditorLen.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorLength_ValueChanging);
            // 
            // lblDataTypes
            // 
            resources.ApplyResources(this.lblDataTypes, "lblDataTypes");
            this.lblDataTypes.Name = "lblDataTypes";
            // 
            // dropDownListDataTypes
            // 
            this.dropDownListDataTypes.DropDownAnimationEnabled = false;
            this.dropDownListDataTypes.DropDownHeight = 0;
            resources.ApplyResources(this.dropDownListDataTypes, "dropDownListDataTypes");
            this.dropDownListDataTypes.Name = "dropDownListDataTypes";
            this.dropDownListDataTypes.SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.dropDownListDataType_SelectedIndexChanging);
            ((Telerik.WinControls.UI.RadDropDownListElement)(this.dropDownListDataTypes.GetChildAt(0))).AutoSizeMode = Telerik.WinControls.RadAutoSizeMode.WrapAroundChildren;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSFormDataBlockCfg_Phys";
            this.RootElement.ApplyShapeToControl = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CICSFormDataBlockCfg_Phys_FormClosed);
            this.Load += new System.EventHandler(this.CICSFormDataBlockCfg_Phys_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gbPolling)).EndInit();
            this.gbPolling.ResumeLayout(false);
            this.gbPolling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorAccessTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAccessTimeEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorSecRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSecRateEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPrimRateEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbOtherSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLogging)).EndInit();
            this.gbLogging.ResumeLayout(false);
            this.gbLogging.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogReads)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogWrites)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbAccess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
            this.gbStatistics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
            this.splitPanel1.ResumeLayout(false);
            this.splitPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
            this.splitPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbAddress)).EndInit();
            this.gbAddress.ResumeLayout(false);
            this.gbAddress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtEndIdx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListMemoryArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStartIdx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorStartIdx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblEndIdx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorLen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListDataTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
