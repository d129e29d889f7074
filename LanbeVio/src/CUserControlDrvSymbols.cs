/*
 * Handles editing in a grid of physical symbol entries. It fills the grid's dropdowns and the
 * popup editors for array type, signal conditioning and string options from the current row's
 * CSymbolGridItemPhys. User changes go through the Validate* methods before they can commit, and
 * accepted popup values are written back to the entry. Popup openers set the shared Initialization
 * flag while they fill their controls, so the changing handlers skip validation of those
 * programmatic changes, and suppressChangingEvent brackets programmatic writes to the grid editor.
 * Each popup moves a prepared panel into the popup form when it opens and removes it when it
 * closes, while the remaining handlers keep device-name prefixes in addresses, the context menu,
 * the ribbon actions and the control's size in step with the grid.
 */
using ICSClassLibrary;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using ICSOPCUAClassLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;

namespace LanbeVio
{
    public partial class CUserControlDrvSymbols : UserControl
    {
        /// <summary>
        /// Fills a hardware option dropdown with each entry of hwoList whose AllowedDataTypes
        /// contains the given data type, then preselects one. Entries with HwoId 0 and the name "-"
        /// become thin separator rows without text. The preselected item is the one whose name
        /// matches the symbol's HardwareOption or, when the symbol has none, a non-separator entry
        /// with HwoId 0. If several match, the last one added wins, and with no match SelectedItem
        /// is set to null.
        /// </summary>
        private void LoadDropDownListWithHwos(RadDropDownListEditorElement dropDownEditorElement, CSymbolGridItemPhys selectedSymbol, CICSDrv.EDataTypeNum_t currentDataType)
        {          
            // Clearing first lets the method be called again on the same editor without
            // duplicating entries.
            dropDownEditorElement.Items.Clear();
            dropDownEditorElement.SortStyle = SortStyle.Descending;

            int separatorEntries = 0;
            int normalEntries = 0;

            RadListDataItem defaultHwoListElement = null;
            // An option appears only if it supports the symbol's current type; separator entries
            // must also list that type to appear.
            foreach (CHwoEntry hwoEntry in hwoList.Where(X => X.AllowedDataTypes.Contains(currentDataType))) 
            {
                RadListDataItem gridSymbolsDropDownElement = new RadListDataItem();
                // Both conditions must hold for a separator, so a real option with HwoId 0 but
                // another name stays a normal, selectable entry and can become the default.
                if (hwoEntry.HwoId == 0 && hwoEntry.HwoName == "-")
                {
                    // A height of 4 without text draws the separator as a thin line; the same 4 is
                    // counted per separator in the drop-down height below.
                    gridSymbolsDropDownElement.Height = 4;
                    gridSymbolsDropDownElement.Tag = hwoEntry;
                    dropDownEditorElement.Items.Add(gridSymbolsDropDownElement);
                    separatorEntries++;
                }
                else
                {
                    gridSymbolsDropDownElement.Text = hwoEntry.HwoName;
                    gridSymbolsDropDownElement.Tag = hwoEntry;
                    dropDownEditorElement.Items.Add(gridSymbolsDropDownElement);
                    normalEntries++;

                    //insert list item name if the hwo is used
                    if (selectedSymbol.HardwareOption != null)
                    {
                        if (selectedSymbol.HardwareOption.HwoName == gridSymbolsDropDownElement.Text)
                        {
                            defaultHwoListElement = gridSymbolsDropDownElement;
                        }
                    }
                    else
                    {
                        //default hwo
                        if (hwoEntry.HwoId == 0)
                        {
                            defaultHwoListElement = gridSymbolsDropDownElement;
                        }
                    }
                }
            }
            // The height is the sum of the row heights: 18 per text entry and 4 per separator,
            // plus 2. Example: 5 options and 2 separators give 2 + 90 + 8 = 100.
            dropDownEditorElement.DropDownHeight = 2 + normalEntries * 18 + separatorEntries * 4;
            // Assigned after the loop, so the choice is made over the full list; null leaves
            // nothing selected.
            dropDownEditorElement.SelectedItem = defaultHwoListElement;
        }

        /// <summary>
        /// Builds the address text for a symbol through the driver. The return value tells whether
        /// the symbol had enough data to ask the driver at all: a device object, a memory area
        /// string and a data type string. The valid flag tells whether the driver accepted the
        /// combination. Example: a symbol without a DeviceObject returns false with valid false,
        /// while a complete symbol the driver rejects returns true with valid false.
        /// </summary>
        private bool FormatPhysAddressString(CSymbolGridItemPhys symbolEntry, ref string ioAddressString, ref bool valid)
        {
            bool retVal = false;
            valid = false;
            // Reset up front, so a caller never sees an old address when a prerequisite is
            // missing; only the driver call can fill it.
            ioAddressString = string.Empty;

            uint signedBitCB = 0;

            if (symbolEntry.DeviceObject!= null)
            {
                if (symbolEntry.MemAreaStr != null)
                {
                    if (symbolEntry.DataTypeString != null)
                    {
                        // A missing signal conditioning or hardware option is sent to the driver
                        // as id 0.
                        uint sigCondId = (uint)(symbolEntry.SignalCond != null ? symbolEntry.SignalCond.SigCondId : 0);
                        uint hwoID = (uint)(symbolEntry.HardwareOption != null ? symbolEntry.HardwareOption.HwoId : 0);

                        // All address parts, the engineering range, array size, string length and
                        // both hardware option parameters go to the driver in one call, and the
                        // address text comes back through the last ref argument.
                        if (driver.FormatAddressString((uint)symbolEntry.DeviceObject.Handle,      //destination driver
                                                        (uint)symbolEntry.MemAreaNum,               //memory area
                                                        symbolEntry.DbNo,                           //data block
                                                        symbolEntry.ByteIndex,                      //byte
                                                        symbolEntry.BitNo,                          //bit
                                                        (uint)symbolEntry.DataTypeNum,              //data type
                                                        sigCondId,                                  //signal conditioning
                                                        symbolEntry.EGUMin,                         //engineering range min
                                                        symbolEntry.EGUMax,                         //engineering range max
                                                        hwoID,                                      //hardware option
                                                        symbolEntry.ArraySize,                      //array size
                                                        symbolEntry.StringLen,                      //string length
                                                        symbolEntry.HwoParam1,
                                                        symbolEntry.HwoParam2,
                                                        ref signedBitCB,
                                                        ref ioAddressString))                       //address string
                        {
                            valid = true;
                        }
                        else
                        {
                            valid = false;
                        }

                        // True here only means the driver was consulted; the outcome is held in
                        // valid.
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                        valid = false;
                    }
                }
                else
                {
                    retVal = false;
                    valid = false;
                }
            }
            else
            {
                retVal = false;
                valid = false;
            }
            return retVal;
        }

        private void symbolEntry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                string symbolNameProperty = gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.SymbolName);
              
                if (symbolNameProperty == e.PropertyName)
                {
                    //nothing to do!
                }
            }
            catch (Exception E)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), E, false, false);
            }
        }

        /// <summary>
        /// Rewrites the device prefix of every address in SymbolTable after a device rename. The
        /// old name is matched together with the colon, so renaming Dev1 to Press turns
        /// "Dev1:DB10.W2" into "Press:DB10.W2" but leaves "Dev10:DB10.W2" alone. Substring keeps
        /// everything from the colon on. The result is always true, also when an exception was
        /// caught and logged.
        /// </summary>
        private bool symbolEntry_DeviceNameChanged(object sender, CObjectsNameChangedEventArgs e)
        {
            try
            {
                foreach (CSymbolGridItemPhys symbolEntry in this.SymbolTable)
                {
                    // Only the device part of the addresses on the renamed device changes.
                    if (symbolEntry.FullAddress.StartsWith(e.ObjectNameOld + ":"))
                        symbolEntry.FullAddress = e.ObjectNameNew + symbolEntry.FullAddress.Substring(e.ObjectNameOld.Length);
                }
            }
            catch (Exception E)
            {
                // An error partway through leaves the entries already processed renamed and the
                // rest unchanged.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), E, false, false);
            }
            return true;
        }


        /// <summary>
        /// Checks a new elementary type chosen in the array popup before the selection may change.
        /// No check is made while Initialization is set or for a negative position. On success, the
        /// popup text and the grid cell editor are set from the entry's DataTypeString as read
        /// after ValidateDataType. On failure, the selection change is cancelled without a message.
        /// </summary>
        private void dropDownListArrayPopupDataType_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
        {
            string validationError = "";

            if (!Initialization)
            {
                if (e.Position >= 0)
                {
                    CSymbolGridItemPhys symbolEntry = gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;

                    if (symbolEntry != null)
                    {
                        CSymbolGridItemPhys symbolEntryOrg = symbolEntry.Clone() as CSymbolGridItemPhys;

                        // Each item's Tag holds the EDataTypeNum_t it was created with in
                        // popupEditorArrayType_PopupOpening, and its Text holds the type name
                        // passed to validation.
                        CICSDrv.EDataTypeNum_t newDataType = (CICSDrv.EDataTypeNum_t)popUpEditors.dropDownListArrayPopupDataType.Items[e.Position].Tag;

                        string newElementaryTypeString = popUpEditors.dropDownListArrayPopupDataType.Items[e.Position].Text;
                        if (ValidateDataType(symbolEntry, newDataType, newElementaryTypeString, ref validationError))
                        {
                            popUpEditors.PopupEditor.PopupEditorElement.Text = symbolEntry.DataTypeString;
                            // The flag brackets the programmatic write to the grid editor so
                            // handlers reading suppressChangingEvent can tell it apart from a user
                            // change; it is cleared again right after.
                            this.suppressChangingEvent = true;
                            (gridViewSymbols.CurrentCell.Editor as RadDropDownListEditor).Value = symbolEntry.DataTypeString;
                            this.suppressChangingEvent = false;
                            e.Cancel = false;

                        }
                        else
                        {
                            e.Cancel = true;
                        }

                        // Redraws the row so the new type, or the unchanged one after a cancel,
                        // shows at once.
                        gridViewSymbols.CurrentRow.InvalidateRow();
                    }
                }
            }
        }
        /// <summary>
        /// Checks the array bound typed into the popup's spin editor. The spin editor holds the
        /// highest index, so the size passed to ValidateArraySize is one more: a max index of 9
        /// means 10 elements. After a valid change, the grid cell's type dropdown is refilled with
        /// the digital or analog array types for the entry's EGU type, and other EGU types leave it
        /// as is. An invalid size shows the validation message and cancels the change.
        /// </summary>
        private void spinEditorArrayPopupMaxIndex_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            string validationError = string.Empty;

            if (!Initialization)
            {
                CSymbolGridItemPhys symbolEntry = gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;

                if (symbolEntry != null)
                {
                    uint newArraySize = Convert.ToUInt32(e.NewValue);
                    newArraySize += 1;

                    if (ValidateArraySize(symbolEntry, newArraySize, ref validationError))
                    {
                        if (symbolEntry.EguType == EEguType.egu_D)
                        {
                            LoadDropDownListWithDigitalDataTypes((gridViewSymbols.CurrentCell.Editor as RadDropDownListEditor).EditorElement as RadDropDownListEditorElement);
                        }
                        else if (symbolEntry.EguType == EEguType.egu_A)
                        {
                            LoadDropDownListWithAnalogArrayDataTypes((gridViewSymbols.CurrentCell.Editor as RadDropDownListEditor).EditorElement as RadDropDownListEditorElement);
                        }

                        symbolEntry.SuppressCallOfPropertyChanged = false;
                        e.Cancel = false;
                    }
                    else
                    {
                        RadMessageBox.Show(this, validationError, Properties.Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Exclamation);
                        e.Cancel = true;
                    }
                    gridViewSymbols.CurrentRow.InvalidateRow();
                }
            }
        }

        /// <summary>
        /// Prepares the array popup: it sizes the popup form from popupContainerArrayType, moves
        /// that container's panel in, and fills the elementary type list and the max index spin
        /// editor from the current row. Analog entries list every analog scalar type except pointer
        /// and the NULL entry when type selection is allowed, and otherwise only their current
        /// type. Digital entries get only DT_BYTE_BOOL4, with the list disabled.
        /// </summary>
        private void popupEditorArrayType_PopupOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (((sender as RadPopupEditorElement).PopupContainerForm != null))
            {
                RadPopupContainerForm form = ((sender as RadPopupEditorElement).PopupContainerForm);
                form.Width = popUpEditors.popupContainerArrayType.Size.Width;
                form.Height = popUpEditors.popupContainerArrayType.Size.Height;
                form.BackColor = popUpEditors.popupContainerArrayType.BackColor;

                // The panel is added only to an empty form; the closing handler empties the form,
                // so every opening adds it again.
                if (form.Controls.Count == 0)
                {
                    Panel panel = popUpEditors.popupContainerArrayType.PanelContainer;
                    form.Controls.Add(panel);
                }

                CSymbolGridItemPhys symbolEntry = gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;
                RadListDataItem elementaryDataTypeItem = null;
                RadListDataItem defaultArraySizeItem = null;

                // Only analog and digital entries refill the list; for any other EGU type the list
                // keeps its previous content and Initialization is not set by this switch.
                switch (symbolEntry.EguType)
                {
                    case EEguType.egu_A:
                        popUpEditors.dropDownListArrayPopupDataType.Items.Clear();
                        Initialization = true;

                        
                        // When type selection is not allowed, only the current type is offered, so
                        // the user can change the size but not the type.
                        if (symbolEntry.IsDataTypeSelectionAllowed)
                        {
                            foreach (KeyValuePair<string, CICSDrv.EDataTypeNum_t> analogScalarDataType in CICSDrv.AnalogScalarDataType_Name2NumDictionary)
                            {
                                //pointer and bool are not supported for array selection.
                                 //check für NULL is for SINT -> use CYTE instead
                                if (analogScalarDataType.Value != CICSDrv.EDataTypeNum_t.DT_POINTER && analogScalarDataType.Value != CICSDrv.EDataTypeNum_t.DT_NULL)
                                {
                                    elementaryDataTypeItem = new RadListDataItem();
                                    elementaryDataTypeItem.Text = analogScalarDataType.Key;
                                    elementaryDataTypeItem.Tag = analogScalarDataType.Value;
                                    popUpEditors.dropDownListArrayPopupDataType.Items.Add(elementaryDataTypeItem);
                                    // The item whose Text equals the entry's DataTypeElementary is
                                    // preselected; if none matches, nothing is.
                                    if ((gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys).DataTypeElementary == elementaryDataTypeItem.Text)
                                    {
                                        defaultArraySizeItem = elementaryDataTypeItem;
                                    }
                                }
                            }
                        }
                        else
                        {
                            string foundDataTypeInDict;
                            // The item's text comes from a reverse lookup of the entry's type
                            // number in the analog name dictionary.
                            CICSDrv.AnalogScalarDataType_Name2NumDictionary.TryGetKey(symbolEntry.DataTypeNum, out foundDataTypeInDict);
                            elementaryDataTypeItem = new RadListDataItem();
                            elementaryDataTypeItem.Text = foundDataTypeInDict;
                            elementaryDataTypeItem.Tag = symbolEntry.DataTypeNum;
                            popUpEditors.dropDownListArrayPopupDataType.Items.Add(elementaryDataTypeItem);
                            defaultArraySizeItem = elementaryDataTypeItem;
                        }

                        // Selected while Initialization is still true, so the data type changing
                        // handler does not validate this programmatic selection.
                        popUpEditors.dropDownListArrayPopupDataType.SelectedItem = defaultArraySizeItem;
                        popUpEditors.dropDownListArrayPopupDataType.Enabled = true;
                        break;

                    case EEguType.egu_D:
                        popUpEditors.dropDownListArrayPopupDataType.Items.Clear();
                        Initialization = true;

                        string foundDataTypeName  ;

                        //Already set to digital!
                        CICSDrv.DigitalDataType_Name2NumDictionary.TryGetKey(CICSDrv.EDataTypeNum_t.DT_BYTE_BOOL4, out foundDataTypeName);
                            //insert selectable names in editor dropdown
                        elementaryDataTypeItem = new RadListDataItem();
                        elementaryDataTypeItem.Text = foundDataTypeName;
                        // Digital arrays are fixed to DT_BYTE_BOOL4, so the list gets this single
                        // item and is disabled.
                        elementaryDataTypeItem.Tag = CICSDrv.EDataTypeNum_t.DT_BYTE_BOOL4;
                        popUpEditors.dropDownListArrayPopupDataType.Items.Add(elementaryDataTypeItem);

                        defaultArraySizeItem = elementaryDataTypeItem;

                        popUpEditors.dropDownListArrayPopupDataType.SelectedItem = defaultArraySizeItem;
                        popUpEditors.dropDownListArrayPopupDataType.Enabled = false;
                        break;
                 }

                //max index array size
                popUpEditors.spinEditorArrayPopupMaxIndex.Value = (decimal)((gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys).ArraySize - 1);  //Store Inedex, not Size!

                // Cleared only after the spin editor has been written, so the max index handler
                // also ignores that value.
                Initialization = false;
                
            }
        }

        /// <summary>
        /// Empties the popup form on closing, so the next opening of the array popup adds the panel
        /// again.
        /// </summary>
        private void popupEditorArrayType_PopupClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((sender as RadPopupEditorElement).PopupContainerForm != null && (sender as RadPopupEditorElement).PopupContainerForm.Controls.Count > 0)
            {
                (sender as RadPopupEditorElement).PopupContainerForm.Controls.Clear();
            }
        }

        /// <summary>
        /// Initialize the PopupContainer with the specified container. Move the panel with all its children into the Form.
        /// </summary>
        private void InitSignalCondContainer(object sender, RadPopupContainer signalCondContainer)
        {
            // Sizes the popup form from the chosen container, puts the container's panel into the
            // shared popup editor's form, then sets the form's private field "panel" to that panel
            // by reflection. popupEditorSignalCond_PopupClosing undoes both steps by clearing the
            // form and setting the field back to null. If no field of that name is found, GetField
            // returns null and SetValue throws.
            RadPopupContainerForm form = ((sender as RadPopupEditorElement).PopupContainerForm);
            form.Width = signalCondContainer.Width;
            form.Height = signalCondContainer.Size.Height;
            form.BackColor = signalCondContainer.BackColor;

            //Seite im Popup Container wird nur verschoben
            this.popUpEditors.PopupEditor.PopupEditorElement.PopupForm.Controls.Add(signalCondContainer.PanelContainer);

            //After this, we setup the Panel inside the PopupForm and copy the content.
            //This code snippet we found here, but internal code not really commented: https://www.telerik.com/forums/panel-in-radpopupform-disappears-but-doesn-t-return
            FieldInfo panelReflection = typeof(RadPopupContainerForm).GetField("panel", BindingFlags.Instance | BindingFlags.NonPublic);
            panelReflection.SetValue(this.popUpEditors.PopupEditor.PopupEditorElement.PopupContainerForm, signalCondContainer.PanelContainer);
        }

        /// <summary>
        /// Opens the signal conditioning popup with the container that matches the entry's
        /// SignalCond.ParamSetId and loads the entry's values into it; a param set without a case
        /// gets no container. The meaning of HwoParam1 and HwoParam2 depends on the set: raw min
        /// and max for raw and engineering points, shift and 16-bit mask for sign and magnitude,
        /// mode and value for deadband. Errors, such as a null SignalCond, are caught and logged.
        /// </summary>
        private void popupEditorSignalCond_PopupOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (((sender as RadPopupEditorElement).PopupContainerForm != null))
                {
                    Initialization = true;
                    CSymbolGridItemPhys symbolEntry = (gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys);
                    //Init PopupContainerForm!
                    switch (symbolEntry.SignalCond.ParamSetId)
                    {
                        case CSigCondEntry.EParamSetId.PAR_SET_DEFAULT:
                            InitSignalCondContainer(sender, popUpEditors.popupContainerEguOnly2);
                            // The default set only edits the engineering range; the closing
                            // handler writes these two values back when they are valid.
                            popUpEditors.EguOnly2EguMin = symbolEntry.EGUMin;
                            popUpEditors.EguOnly2EguMax = symbolEntry.EGUMax;

                            break;
                        case CSigCondEntry.EParamSetId.PAR_SET_RAW_AND_ENG_POINTS:
                            InitSignalCondContainer(sender, popUpEditors.popupContainerSignalCondId_RawAndEgu);
                            popUpEditors.spinEditorId_RawAndEgu_EguMin.Value = (decimal)symbolEntry.EGUMin;
                            popUpEditors.spinEditorId_RawAndEgu_EguMax.Value = (decimal)symbolEntry.EGUMax;
                            popUpEditors.spinEditorId_RawAndEgu_RawMin.Value = (decimal)symbolEntry.HwoParam1;
                            popUpEditors.spinEditorId_RawAndEgu_RawMax.Value = (decimal)symbolEntry.HwoParam2;
                            break;
                        case CSigCondEntry.EParamSetId.PAR_SET_SIGN_MAGN:
                            InitSignalCondContainer(sender, popUpEditors.popupContainerSignalCondSm);
                            // The mask is cast to UInt16 and padded to 4 hex and 16 binary digits,
                            // then shown as four nibbles from the most significant down. Example:
                            // 0x12F0 gives "12f0" and "0001001011110000", so Hex4/Bin4 show
                            // "1"/"0001", Hex3/Bin3 "2"/"0010", Hex2/Bin2 "f"/"1111", and
                            // Hex1/Bin1 "0"/"0000".
                            string hexString = Convert.ToString((UInt16)symbolEntry.HwoParam2, 16).PadLeft(4, '0');
                            string binString = Convert.ToString((UInt16)symbolEntry.HwoParam2, 2).PadLeft(16, '0');

                            popUpEditors.spinEditorShift.Value = (decimal)symbolEntry.HwoParam1;

                            popUpEditors.txtMaskHex4.Text = hexString.Substring(0, 1);
                            popUpEditors.txtMaskBin4.Text = binString.Substring(0, 4);

                            popUpEditors.txtMaskHex3.Text = hexString.Substring(1, 1);
                            popUpEditors.txtMaskBin3.Text = binString.Substring(4, 4);

                            popUpEditors.txtMaskHex2.Text = hexString.Substring(2, 1);
                            popUpEditors.txtMaskBin2.Text = binString.Substring(8, 4);

                            popUpEditors.txtMaskHex1.Text = hexString.Substring(3, 1);
                            popUpEditors.txtMaskBin1.Text = binString.Substring(12, 4);
                            break;
                        case CSigCondEntry.EParamSetId.PAR_SET_DEADBAND:
                            InitSignalCondContainer(sender, popUpEditors.popupContainerSignalCondDeadband);
                            // A HwoParam1 of exactly 128 checks the absolute deadband button, and
                            // any other value checks the relative one; HwoParam2 is the deadband
                            // value.
                            if (symbolEntry.HwoParam1 == 128)
                            {
                                popUpEditors.radioButtonDeadbandAbs.CheckState = CheckState.Checked;
                            }
                            else
                            {
                                popUpEditors.radioButtonDeadbandRel.CheckState = CheckState.Checked;
                            }
                            popUpEditors.spinEditorDeadbandValue.Value = (decimal)symbolEntry.HwoParam2;
                            break;
                    }

                    // Cleared inside the try, so it is reset only when loading finished without an
                    // exception.
                    Initialization = false;
                }
            }
            catch (Exception E)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), E, false, false);
            }
        }
 
        /// <summary>
        /// Removes the panel from the popup form and sets the private panel field back to null,
        /// undoing InitSignalCondContainer so the next opening can attach whichever container fits.
        /// Only the default param set is written back here, and each engineering limit only if its
        /// editor reports a valid value; the other sets are not written back by this method.
        /// </summary>
        private void popupEditorSignalCond_PopupClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((sender as RadPopupEditorElement).PopupContainerForm != null && (sender as RadPopupEditorElement).PopupContainerForm.Controls.Count > 0)
            {
                //Cleanup for right working tooltips in the popup container
                this.popUpEditors.PopupEditor.PopupEditorElement.PopupForm.Controls.Clear();

                FieldInfo panelReflection = typeof(RadPopupContainerForm).GetField("panel", BindingFlags.Instance | BindingFlags.NonPublic);
                panelReflection.SetValue(this.popUpEditors.PopupEditor.PopupEditorElement.PopupContainerForm, null);

                CSymbolGridItemPhys symbolEntry = gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;
                //user clicked ESC or click somewhere else on the GUI
                switch (symbolEntry.SignalCond.ParamSetId)
                {
                    case CSigCondEntry.EParamSetId.PAR_SET_DEFAULT:
                        //Equ Min
                        if (popUpEditors.EguOnly2EguMinIsValid)
                        {
                            symbolEntry.EGUMin = popUpEditors.EguOnly2EguMin;
                        }
                        if (popUpEditors.EguOnly2EguMaxIsValid)
                        {
                            symbolEntry.EGUMax = popUpEditors.EguOnly2EguMax;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the string options popup: it moves popupContainerStringOptions into the popup form
        /// the same way InitSignalCondContainer does, loads the string length, and lists every
        /// hardware option that allows DT_STRING. The entry's option is preselected by name. Unlike
        /// LoadDropDownListWithHwos, there is no separator handling and no fallback to HwoId 0, so
        /// an entry without an option shows no selection.
        /// </summary>
        private void popupEditorStringOptions_PopupOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (((sender as RadPopupEditorElement).PopupContainerForm != null))
                {
                    Initialization = true;
                    CSymbolGridItemPhys symbolEntry = (gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys);
                    RadPopupContainerForm form = ((sender as RadPopupEditorElement).PopupContainerForm);
                    form.Width = popUpEditors.popupContainerStringOptions.Width;
                    form.Height = popUpEditors.popupContainerStringOptions.Size.Height;
                    form.BackColor = popUpEditors.popupContainerStringOptions.BackColor;

                    //Seite im Popup Container wird nur verschoben
                    this.popUpEditors.PopupEditor.PopupEditorElement.PopupForm.Controls.Add(popUpEditors.popupContainerStringOptions.PanelContainer);

                    //After this, we setup the Panel inside the PopupForm and copy the content.
                    //This code snippet we found here, but internal code not really commented: https://www.telerik.com/forums/panel-in-radpopupform-disappears-but-doesn-t-return
                    FieldInfo panelReflection = typeof(RadPopupContainerForm).GetField("panel", BindingFlags.Instance | BindingFlags.NonPublic);
                    panelReflection.SetValue(this.popUpEditors.PopupEditor.PopupEditorElement.PopupContainerForm, popUpEditors.popupContainerStringOptions.PanelContainer);


                    //STRING LENGTH
                    popUpEditors.spinEditorStringOptionPopupStringLen.Value = (decimal)(gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys).StringLen;


                    //String options combo box
                    popUpEditors.dropDownListStringOptions.Items.Clear();
                    RadListDataItem defaultHwoListElement = null;

                    //Find all HWOs that are compatible with string
                    List<CHwoEntry> allowedStringHwo = hwoList.FindAll(X => X.AllowedDataTypes.Contains(CICSDrv.EDataTypeNum_t.DT_STRING));
                    //Fill list with Hwo entries that fit CSTR
                    foreach (CHwoEntry hwoEntry in allowedStringHwo) 
                    {
                        RadListDataItem gridSymbolsDropDownElement = new RadListDataItem();
                        gridSymbolsDropDownElement.Text = hwoEntry.HwoName;
                        gridSymbolsDropDownElement.Tag = hwoEntry;
                        popUpEditors.dropDownListStringOptions.Items.Add(gridSymbolsDropDownElement);

                        //insert list item name if the hwo is used
                        if ((gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys).HardwareOption != null)
                        {
                            if ((gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys).HardwareOption.HwoName == gridSymbolsDropDownElement.Text)
                            {
                                defaultHwoListElement = gridSymbolsDropDownElement;
                            }
                        }
                    }
                    // Set while Initialization is true, so
                    // dropDownListStringOptions_SelectedIndexChanging does not validate the
                    // preselection.
                    popUpEditors.dropDownListStringOptions.SelectedItem = defaultHwoListElement;

                    Initialization = false;
                }
            }
            catch (Exception E)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), E, false, false);
            }
        }

        /// <summary>
        /// Undoes the panel move of the opening handler, leaving the shared popup form empty and
        /// its private panel field null before another popup uses it.
        /// </summary>
        private void popupEditorStringOptions_PopupClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((sender as RadPopupEditorElement).PopupContainerForm != null && (sender as RadPopupEditorElement).PopupContainerForm.Controls.Count > 0)
            {
                this.popUpEditors.PopupEditor.PopupEditorElement.PopupForm.Controls.Clear();

                FieldInfo panelReflection = typeof(RadPopupContainerForm).GetField("panel", BindingFlags.Instance | BindingFlags.NonPublic);
                panelReflection.SetValue(this.popUpEditors.PopupEditor.PopupEditorElement.PopupContainerForm, null);
            }      
        }

        private void UserControlDrvSymbols_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the row context menu only for data cells that are not filter cells. Delete is
        /// disabled when the table holds a single row that is a dummy entry, so that placeholder
        /// cannot be removed from this menu. The check uses the grid's current row, which need not
        /// be the cell under the pointer.
        /// </summary>
        private void gridViewSymbols_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            if (e.ContextMenuProvider is GridDataCellElement && !(e.ContextMenuProvider is GridFilterCellElement))
            {
                //Disable delete menu item when you there is only a dummy array element and no quick edit symbols in the list
                if (SymbolTable.Count == 1 && ((CSymbolGridItemPhys)this.gridViewSymbols.CurrentRow.DataBoundItem).DummyEntry)
                {
                    ctMenu.Items[SYMBOL_ROW_CONTEXT_ITEM_DELETE].Enabled = false;
                }
                else
                {
                    ctMenu.Items[SYMBOL_ROW_CONTEXT_ITEM_DELETE].Enabled = true;
                }

                e.ContextMenu = this.ctMenu.DropDown;
            }
            else
            {
                // A null menu suppresses any context menu for other cell types.
                e.ContextMenu = null;
            }
        }
        /// <summary>
        /// Each time the grid gets focus, a new set of ribbon action delegates is built and handed
        /// to the parent, so the ribbon's list buttons act on this grid's symbol list.
        /// </summary>
        private void gridViewSymbols_Enter(object sender, System.EventArgs e)
        {
            CCommonRibbonActionDelegates ribbonActions = new CCommonRibbonActionDelegates(Properties.Strings.RibbonBarActionsSymbols);

            ribbonActions.RibbonActionButtonAppend_Click = ListAction_Append;
            ribbonActions.RibbonActionButtonInsertAbove_Click = ListAction_InsertAbove;
            ribbonActions.RibbonActionButtonInsertBelow_Click = ListAction_InsertBelow;
            ribbonActions.RibbonActionButtonDelete_Click = ListAction_Delete;
            ribbonActions.RibbonActionButtonDuplicate_Click = ListAction_Duplicate;

            parent.ActiveRibbonContext = ribbonActions;
        }

        /// <summary>
        /// Checks a new string length from the string options popup. On success, the active grid
        /// editor's item whose text equals the editor's current text is renamed to the entry's
        /// DataTypeString, and the editor value is set to match, inside the suppressChangingEvent
        /// bracket. This expects such an item to exist. On failure, the message is shown and the
        /// change is cancelled.
        /// </summary>
        private void spinEditorStringOptionPopupStringLen_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            string validationError = string.Empty;

            if (!Initialization)
            {
                CSymbolGridItemPhys symbolEntry = this.gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;
                if (symbolEntry != null)
                {
                    uint newStringlen = Convert.ToUInt32(e.NewValue);

                    if (ValidateStringLen(symbolEntry, newStringlen, ref validationError))
                    {
                        this.suppressChangingEvent = true;
                        RadDropDownListEditor editor = this.gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = (editor.EditorElement as RadDropDownListEditorElement);

                        editorElement.Items.FirstOrDefault(X => X.Text == editorElement.Text).Text = symbolEntry.DataTypeString;
                        editorElement.Value = symbolEntry.DataTypeString;
                        this.suppressChangingEvent = false;
                        symbolEntry.SuppressCallOfPropertyChanged = false;
                        e.Cancel = false;
                    }
                    else
                    {
                        RadMessageBox.Show(this, validationError, Properties.Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Exclamation);
                        e.Cancel = true;
                    }
                    this.gridViewSymbols.CurrentRow.InvalidateRow();
                }
            }
        }

        /// <summary>
        /// Checks a hardware option picked in the string options popup; each item's Tag is the
        /// CHwoEntry added in popupEditorStringOptions_PopupOpening. A rejected option shows the
        /// message and keeps the old selection.
        /// </summary>
        private void dropDownListStringOptions_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
        {
            string validationError = string.Empty;

            if (!Initialization)
            {
                if (e.Position >= 0)
                {
                    CSymbolGridItemPhys symbolEntry = gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;
                    if (symbolEntry != null)
                    {
                        CHwoEntry hwoEntry = (CHwoEntry)popUpEditors.dropDownListStringOptions.Items[e.Position].Tag;
                        if (ValidateHardwareOption(symbolEntry, hwoEntry, ref validationError))
                        {
                            e.Cancel = false;
                        }
                        else
                        {
                            RadMessageBox.Show(this, validationError, Properties.Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Exclamation);
                            e.Cancel = true;
                        }
                        gridViewSymbols.CurrentRow.InvalidateRow();
                    }
                }
            }
        }


        /// <summary>
        /// Ties the grid's width to this control's width and its maximum height to the control's
        /// maximum height, then sizes the control to the grid's height so no empty area remains
        /// below it. Errors are logged instead of thrown.
        /// </summary>
        private void CUserControlDrvSymbols_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                //disable vertical growth, adjust width to width of control
                this.gridViewSymbols.MaximumSize = new Size(this.Width, this.MaximumSize.Height);
                this.gridViewSymbols.Width = this.Width;
                this.Height = gridViewSymbols.Height;
            }
            catch (System.Exception E)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), E, false, false);
            }
        }

        /// <summary>
        /// Repeats the height sync when the grid becomes visible; hiding it leaves the height
        /// untouched.
        /// </summary>
        private void gridViewSymbols_VisibleChanged(object sender, EventArgs e)
        {
            if (this.gridViewSymbols.Visible)
            {
                //Resize UsercontrolHea
                this.Height = this.gridViewSymbols.Height;
            }            
        }
    }
}
