/*
 * Handles editing of the symbol table's cells. EditorRequired gives the choice columns a drop-down
 * editor, and CellEditorInitialized hooks a change handler for that column. The
 * LoadDropDownListWith methods fill the list through LoadItems, which pairs each display text with
 * a tag object that the handlers cast back to a value. A handler checks a new value against the
 * driver through the row's handle before storing it, and skips the check when the handle is 0.
 * Each drop-down handler here ignores changes while the shared suppressChangingEvent flag is set.
 * One popup element is attached to and detached from the current cell for arrays and signal
 * conditioning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using ICSErrorLogger;
using ICSForms;
using LanbeVio.Properties;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;

namespace LanbeVio
{
    /// <summary>
    /// The cell editors of the symbol table: the lists the drop-down editors offer, the handlers
    /// that take a choice over after the driver accepted it, and the popups (array, signal
    /// conditioning) that hang on a cell while it is edited.
    /// </summary>
    public partial class CUserControlDrvSymbols
    {
        /// <summary>
        /// Reads the symbol back from the driver into its row.
        /// </summary>
        private bool UpdateSymbolEntryFromDrvSymbol(CSymbolGridItemPhys symbolEntry, bool showErrorMsgBox)
        {
            // The callers here pass false, so a failed read-back shows no message box from this
            // path.
            return symbolEntry.UpdateSymbolGridItemFromDrvObject(showErrorMsgBox);
        }

        #region Grid events

        /// <summary>
        /// Runs for every visible cell each time the grid formats it, so the colour must be decided
        /// from the row's current validity on each call.
        /// </summary>
        private void gridViewSymbols_ViewCellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Rows the driver refused are shown in red; the others keep the grid's colours.
            if (e.Row != null && e.Row.DataBoundItem is CSymbolGridItemPhys symbolEntry && !symbolEntry.DummyEntry && !symbolEntry.IsValid)
            {
                // Rows whose driver handle was refused show all their cells in red. The
                // placeholder row of an empty table is never coloured.
                e.CellElement.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                // The grid reuses cell elements for other rows while scrolling. Without clearing
                // the local fore colour, red would stay on whichever valid row reuses the element.
                e.CellElement.ResetValue(LightVisualElement.ForeColorProperty, ValueResetFlags.Local);
            }
        }

        /// <summary>
        /// The columns with a choice get a drop-down editor; the others keep the grid's editor.
        /// </summary>
        private void gridViewSymbols_EditorRequired(object sender, EditorRequiredEventArgs e)
        {
            // The grid's current column is the one being edited. With no current column the grid's
            // default editor stays.
            GridViewColumn column = gridViewSymbols.CurrentColumn;
            if (column == null)
                return;
            string fieldName = column.FieldName;
            // Property names come from expressions on the static dummy row, so renaming a property
            // keeps these comparisons in step with the column field names.
            if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.EguTypeStr) ||
                fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DeviceName) ||
                fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataBlockName) ||
                fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.MemAreaStr) ||
                fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataTypeString))
            {
                e.EditorType = typeof(RadDropDownListEditor);
            }
        }

        /// <summary>
        /// Hooks the change handlers of the drop-down editors; CellEndEdit unhooks them.
        /// </summary>
        private void gridViewSymbols_CellEditorInitialized(object sender, GridViewCellEventArgs e)
        {
            // Only drop-down editors need handlers. Text and spin editors return here.
            RadDropDownListEditor editor = e.ActiveEditor as RadDropDownListEditor;
            if (editor == null)
                return;
            RadDropDownListEditorElement element = editor.EditorElement as RadDropDownListEditorElement;
            string fieldName = e.Column.FieldName;
            if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.EguTypeStr))
            {
                // Changing handlers get a cancel argument and can refuse the choice before the
                // selection moves. Changed handlers act after the selection has moved.
                element.SelectedIndexChanging += new PositionChangingEventHandler(gridViewSymbols_EguTypeDropDownList_SelectedIndexChanging);
            }
            else if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataTypeString))
            {
                element.SelectedIndexChanging += new PositionChangingEventHandler(gridViewSymbols_DataTypeDropDownList_SelectedIndexChanging);
            }
            else if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DeviceName))
            {
                element.SelectedIndexChanged += new PositionChangedEventHandler(gridViewSymbols_DeviceNameDropDownList_SelectedIndexChanged);
            }
            else if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.MemAreaStr))
            {
                element.SelectedIndexChanging += new PositionChangingEventHandler(gridViewSymbols_MemAreaDropDownList_SelectedIndexChanging);
            }
            else if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.SignalCondName))
            {
                element.SelectedIndexChanged += new PositionChangedEventHandler(gridViewSymbols_SigCondDropDownList_SelectedIndexChanged);
                // The signal conditioning and hardware option lists also format their items as
                // they are drawn.
                element.VisualItemFormatting += new VisualListItemFormattingEventHandler(gridViewSymbols_SigCondDropDownList_VisualItemFormatting);
            }
            else if (fieldName == gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.HardwareOptionName))
            {
                element.SelectedIndexChanged += new PositionChangedEventHandler(gridViewSymbols_HardwareOptionDropDownList_SelectedIndexChanged);
                element.VisualItemFormatting += new VisualListItemFormattingEventHandler(gridViewSymbols_HardwareOptionDropDownList_VisualItemFormatting);
            }
        }

        #endregion

        #region Drop-down lists

        /// <summary>
        /// Clears and refills a drop-down list from display-text and tag pairs, then selects the
        /// item whose text equals selectedText. If no text matches, or selectedText is null,
        /// nothing is selected. With duplicate texts, the last match wins.
        /// </summary>
        private void LoadItems(RadDropDownListEditorElement element, IEnumerable<KeyValuePair<string, object>> entries, string selectedText, object tag = null)
        {
            // Clearing and filling the list raises the editor's selection events. With the flag
            // set, the handlers return at once, so loading never validates or stores anything.
            suppressChangingEvent = true;
            try
            {
                element.Items.Clear();
                // The optional tag is stored on the element itself. The data type lists use it to
                // record which dictionary filled them.
                element.Tag = tag;
                RadListDataItem selected = null;
                foreach (KeyValuePair<string, object> entry in entries)
                {
                    RadListDataItem item = new RadListDataItem(entry.Key) { Tag = entry.Value };
                    element.Items.Add(item);
                    if (entry.Key == selectedText)
                        selected = item;
                }
                element.SelectedItem = selected;
            }
            finally
            {
                // Reset in finally, so a failure while filling cannot leave every drop-down
                // handler switched off.
                suppressChangingEvent = false;
            }
        }

        /// <summary>
        /// Null when the grid has no current row or the row is bound to another item type. The
        /// loaders use ?. and then select nothing.
        /// </summary>
        private CSymbolGridItemPhys CurrentSymbolEntry
        {
            get { return gridViewSymbols.CurrentRow?.DataBoundItem as CSymbolGridItemPhys; }
        }

        private void LoadDropDownListWithEguTypes(RadDropDownListEditorElement element)
        {
            // The dictionary maps each enum value to its text, so key and value are swapped. The
            // text is displayed, and the EEguType in the tag is what the EGU type handler casts
            // back.
            LoadItems(element, CICSDrvSymbol.EguTypeString_Dictionary.Select(x => new KeyValuePair<string, object>(x.Value, x.Key)), CurrentSymbolEntry?.EguTypeStr);
        }

        private void LoadDropDownListWithDevices(RadDropDownListEditorElement element)
        {
            List<CICSDrvDevice> devices = new List<CICSDrvDevice>();
            // The device choice follows the scope of the panel. A device offers only itself, a
            // channel offers its devices, and the driver offers the devices of all channels. With
            // none of these the list stays empty.
            if (driverOrChannelOrDevice is CICSDrvDevice device)
            {
                devices.Add(device);
            }
            else if (driverOrChannelOrDevice is CICSDrvChannel channel)
            {
                devices.AddRange(channel.DeviceList);
            }
            else if (driver != null)
            {
                devices.AddRange(driver.ChannelList.SelectMany(x => x.DeviceList));
            }
            // Each item's tag is the device object, which the device handler reads back.
            LoadItems(element, devices.Select(x => new KeyValuePair<string, object>(x.Name, x)), CurrentSymbolEntry?.DeviceName);
        }

        private void LoadDropDownListWithDataBlocks(RadDropDownListEditorElement element)
        {
            // Only data blocks of the row's current device are offered. A row without a device
            // gets an empty list.
            CICSDrvDevice device = CurrentSymbolEntry?.DeviceObject;
            IEnumerable<CICSDrvDataBlock> dataBlocks = (device != null) ? device.DataBlockList : Enumerable.Empty<CICSDrvDataBlock>();
            LoadItems(element, dataBlocks.Select(x => new KeyValuePair<string, object>(x.Name, x)), CurrentSymbolEntry?.DataBlockName);
        }

        private void LoadDropDownListWithMemAreas(RadDropDownListEditorElement element)
        {
            // MA_Invalid is left out so it can never be picked. The name is displayed and the
            // EMemArea_t is the tag that the memory area handler casts back.
            LoadItems(element, CICSDrvDataBlock.MemArea_Name2EnumDictionary
                .Where(x => x.Value != CICSDrvDataBlock.EMemArea_t.MA_Invalid)
                .Select(x => new KeyValuePair<string, object>(x.Key, x.Value)), CurrentSymbolEntry?.MemAreaStr);
        }

        private void LoadDataTypes(RadDropDownListEditorElement element, IEnumerable<KeyValuePair<string, CICSDrv.EDataTypeNum_t>> dictionary, CICSDrv.EDataTypeDictionary dictionaryType)
        {
            // The dictionary type goes into the element's tag, so the list records whether it
            // holds analog, array, discrete or string types.
            LoadItems(element, dictionary.Select(x => new KeyValuePair<string, object>(x.Key, x.Value)), CurrentSymbolEntry?.DataTypeString, dictionaryType);
        }

        private void LoadDropDownListWithAnalogScalarDataTypes(RadDropDownListEditorElement element)
        {
            // ARRAY turns the scalar into an array (its popup then sets element type and size).
            LoadDataTypes(element, CICSDrv.AnalogScalarDataType_Name2NumDictionary.Concat(CICSDrv.AnalogArrayDataType_Name2NumDictionary.Where(x => x.Value == CICSDrv.EDataTypeNum_t.ARRAY)), CICSDrv.EDataTypeDictionary.ANALOG);
        }

        private void LoadDropDownListWithAnalogArrayDataTypes(RadDropDownListEditorElement element)
        {
            LoadDataTypes(element, CICSDrv.AnalogArrayDataType_Name2NumDictionary, CICSDrv.EDataTypeDictionary.ARRAYS);
        }

        private void LoadDropDownListWithDigitalDataTypes(RadDropDownListEditorElement element)
        {
            LoadDataTypes(element, CICSDrv.DigitalDataType_Name2NumDictionary, CICSDrv.EDataTypeDictionary.DISCRETE);
        }

        private void LoadDropDownListWithStringDataTypes(RadDropDownListEditorElement element)
        {
            LoadDataTypes(element, CICSDrv.StringDataType_Name2NumDictionary, CICSDrv.EDataTypeDictionary.STRING);
        }

        /// <summary>
        /// The signal conditionings allowed for the data type; "none" (id 0) when the symbol has none.
        /// </summary>
        private void LoadDropDownListWithSignalConditions(RadDropDownListEditorElement element, CSymbolGridItemPhys selectedSymbol, CICSDrv.EDataTypeNum_t dataType)
        {
            // A row without a condition preselects the entry with id 0. If that entry is not
            // allowed for the data type, the filtered list has no match and nothing is selected.
            string selectedName = (selectedSymbol.SignalCond != null) ? selectedSymbol.SignalCondName : signalCondList.Where(x => x.SigCondId == 0).Select(x => x.SigCondName).FirstOrDefault();
            // Only conditions whose AllowedDataTypes contain the row's data type are listed. The
            // tag is the condition entry, which the signal conditioning handler reads back.
            LoadItems(element, signalCondList.Where(x => x.AllowedDataTypes.Contains(dataType)).Select(x => new KeyValuePair<string, object>(x.SigCondName, x)), selectedName);
        }

        #endregion

        #region Drop-down handlers

        private void gridViewSymbols_EguTypeDropDownList_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
        {
            // A negative position means no item is being selected, so there is nothing to check.
            if (suppressChangingEvent || e.Position < 0)
                return;
            try
            {
                CSymbolGridItemPhys symbolEntry = CurrentSymbolEntry;
                EEguType eguTypeNew = (EEguType)(sender as RadDropDownListEditorElement).Items[e.Position].Tag;
                // A fresh symbol object with the row's handle is used to ask the driver whether
                // the new EGU type is acceptable, without changing the row first.
                CICSDrvSymbol symbol = new CICSDrvSymbol();
                symbol.Handle = (int)symbolEntry.Handle;
                // Handle 0 marks a row the driver does not know yet. Its value is taken without a
                // check.
                if (symbolEntry.Handle != 0 && !symbol.ValidatePropertyValue<EEguType>(false, () => symbol.EguType, eguTypeNew))
                {
                    // Falls back to the generic text when the driver names no faulty property.
                    // Cancelling keeps the previous item selected.
                    RadMessageBox.Show(this, symbolEntry.GetPropertyErrorMsg(symbol) ?? Strings.SymbolEditorValidationFailed, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                    e.Cancel = true;
                }
                else
                {
                    symbolEntry.EguType = eguTypeNew;
                    // After the driver accepted the change, the row is read back so the other
                    // columns show what the driver now holds for the symbol.
                    if (symbolEntry.Handle != 0)
                        UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the selection change is cancelled, so the row keeps
                // its old EGU type.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
                e.Cancel = true;
            }
        }

        private void gridViewSymbols_DeviceNameDropDownList_SelectedIndexChanged(object sender, PositionChangedEventArgs e)
        {
            if (suppressChangingEvent || e.Position < 0)
                return;
            try
            {
                CSymbolGridItemPhys symbolEntry = CurrentSymbolEntry;
                // The tag is the device object that LoadDropDownListWithDevices stored with each
                // name.
                CICSDrvDevice device = (sender as RadDropDownListEditorElement).Items[e.Position].Tag as CICSDrvDevice;
                // A row without a device yet has nothing the driver could check the new one against.
                if (device != null && (string.IsNullOrEmpty(symbolEntry.DeviceName) || !ValidateDeviceHandle(symbolEntry, (uint)device.Handle)))
                {
                    symbolEntry.DeviceObject = device;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        private void gridViewSymbols_MemAreaDropDownList_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
        {
            if (suppressChangingEvent || e.Position < 0)
                return;
            try
            {
                CSymbolGridItemPhys symbolEntry = CurrentSymbolEntry;
                // The tag is the EMemArea_t that LoadDropDownListWithMemAreas stored. The steps
                // below follow the EGU type handler: check with the driver by handle, store, then
                // read back.
                CICSDrvDataBlock.EMemArea_t memAreaNew = (CICSDrvDataBlock.EMemArea_t)(sender as RadDropDownListEditorElement).Items[e.Position].Tag;
                CICSDrvSymbol symbol = new CICSDrvSymbol();
                symbol.Handle = (int)symbolEntry.Handle;
                if (symbolEntry.Handle != 0 && !symbol.ValidatePropertyValue<CICSDrvDataBlock.EMemArea_t>(false, () => symbol.MemArea, memAreaNew))
                {
                    RadMessageBox.Show(this, symbolEntry.GetPropertyErrorMsg(symbol) ?? Strings.SymbolEditorValidationFailed, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                    e.Cancel = true;
                }
                else
                {
                    // The row is only changed once the driver check has passed or the handle is 0.
                    symbolEntry.MemAreaNum = memAreaNew;
                    if (symbolEntry.Handle != 0)
                        UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
                // A failure cancels the change, so the memory area stays as it was.
                e.Cancel = true;
            }
        }

        private void gridViewSymbols_SigCondDropDownList_SelectedIndexChanged(object sender, PositionChangedEventArgs e)
        {
            if (suppressChangingEvent || e.Position < 0)
                return;
            CSymbolGridItemPhys symbolEntry = CurrentSymbolEntry;
            // A tag that is not a condition entry gives null. Null skips validation and clears the
            // row's condition, which sets its condition id to 0.
            CSigCondEntry sigCondNew = (sender as RadDropDownListEditorElement).Items[e.Position].Tag as CSigCondEntry;
            string errorString = string.Empty;
            if (sigCondNew != null && symbolEntry.Handle != 0 && !ValidateSignalCond(symbolEntry, sigCondNew, ref errorString))
            {
                // This handler runs after the selection has moved, so it cannot cancel. On a
                // refused condition it only reports, and the row keeps its old condition.
                RadMessageBox.Show(this, errorString, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                return;
            }
            symbolEntry.SignalCond = sigCondNew;
            // The popup follows the new choice: it is attached when the condition has a parameter
            // set and removed when it has none.
            AddOrRemoveSigCondPopup(symbolEntry);
        }

        private void gridViewSymbols_HardwareOptionDropDownList_SelectedIndexChanged(object sender, PositionChangedEventArgs e)
        {
            if (suppressChangingEvent || e.Position < 0)
                return;
            CSymbolGridItemPhys symbolEntry = CurrentSymbolEntry;
            CHwoEntry hwoNew = (sender as RadDropDownListEditorElement).Items[e.Position].Tag as CHwoEntry;
            string errorString = string.Empty;
            // Separator entries (id 0, name "-") and items without an entry are ignored, so they
            // never become the row's option.
            if (hwoNew == null || (hwoNew.HwoId == 0 && hwoNew.HwoName == "-"))
                return;
            // Rows with handle 0 take the option without asking the driver.
            if (symbolEntry.Handle != 0 && !ValidateHardwareOption(symbolEntry, hwoNew, ref errorString))
            {
                RadMessageBox.Show(this, errorString, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                return;
            }
            symbolEntry.HardwareOption = hwoNew;
        }

        /// <summary>
        /// Separator entries (id 0, name "-") are drawn as a thin line without text.
        /// </summary>
        private void gridViewSymbols_HardwareOptionDropDownList_VisualItemFormatting(object sender, VisualItemFormattingEventArgs args)
        {
            if (args.VisualItem.Data.Tag is CHwoEntry hwoEntry && hwoEntry.HwoId == 0 && hwoEntry.HwoName == "-")
            {
                // The item is disabled so it cannot be picked from the list.
                args.VisualItem.Enabled = false;
            }
        }

        private void gridViewSymbols_SigCondDropDownList_VisualItemFormatting(object sender, VisualItemFormattingEventArgs args)
        {
            // Conditions without a parameter set need no popup; they are listed as they are.
        }

        /// <summary>
        /// The signal conditioning popup accepted its values: they go to the row and to the driver.
        /// </summary>
        private void PopUpEditors_ValidationSuccessfull(object sender, EventArgs e)
        {
            CSymbolGridItemPhys symbolEntry = CurrentSymbolEntry;
            // Changes the popup makes while it or this control is initializing are ignored, so
            // loading values into the spin editors does not write them back.
            if (symbolEntry == null || popUpEditors.Initialization || Initialization)
                return;
            string errorString = string.Empty;
            // The raw-and-EGU container holds the EGU range in its own spin editors.
            bool rawAndEgu = symbolEntry.SignalCond != null && symbolEntry.SignalCond.ParamSetId == CSigCondEntry.EParamSetId.PAR_SET_RAW_AND_ENG_POINTS;
            double eguMin = rawAndEgu ? (double)popUpEditors.spinEditorId_RawAndEgu_EguMin.Value : popUpEditors.EguOnly2EguMin;
            double eguMax = rawAndEgu ? (double)popUpEditors.spinEditorId_RawAndEgu_EguMax.Value : popUpEditors.EguOnly2EguMax;
            // Both ends must pass the driver check, with true checking the minimum and false the
            // maximum. If the minimum fails, the maximum is not checked and errorString holds the
            // minimum's message.
            if (ValidateEguMinMax(symbolEntry, true, eguMin, ref errorString) &&
                ValidateEguMinMax(symbolEntry, false, eguMax, ref errorString))
            {
                // Both values are stored only after both checks pass. A refused pair leaves the
                // row's range unchanged.
                symbolEntry.EGUMin = eguMin;
                symbolEntry.EGUMax = eguMax;
            }
            else
            {
                RadMessageBox.Show(this, errorString, Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Error);
            }
        }

        #endregion

        #region Popups on the current cell

        /// <summary>
        /// Hangs the array popup on the current cell for array symbols and takes it off otherwise
        /// (same pattern as AddOrRemoveStringPopup).
        /// </summary>
        private void AddOrRemoveArrayPopup(CSymbolGridItemPhys symbolEntry = null)
        {
            // The array and signal conditioning popups use this same element, and it is moved onto
            // whichever cell is current.
            RadPopupEditorElement popupContainer = popUpEditors.PopupEditor.PopupEditorElement;
            if (symbolEntry != null && symbolEntry.ValueType == EValueType.isArray)
            {
                // The Contains check keeps a second call from inserting the element again or
                // subscribing its handlers twice.
                if (this.gridViewSymbols.CurrentCell.Children.Contains(popupContainer) == false)
                {
                    popupContainer.PopupOpening += new System.ComponentModel.CancelEventHandler(this.popupEditorArrayType_PopupOpening);
                    popupContainer.PopupClosing += new RadPopupClosingEventHandler(this.popupEditorArrayType_PopupClosing);
                    // Inserted at index 0 so it comes before the cell's other children. The
                    // removal below depends on it still being the first child.
                    this.gridViewSymbols.CurrentCell.Children.Insert(0, popupContainer);
                }
            }
            else
            {
                // Removing a delegate that was never added has no effect, so unsubscribing on
                // every call is harmless when the popup was not attached.
                popupContainer.PopupOpening -= new System.ComponentModel.CancelEventHandler(this.popupEditorArrayType_PopupOpening);
                popupContainer.PopupClosing -= new RadPopupClosingEventHandler(this.popupEditorArrayType_PopupClosing);
                if (this.gridViewSymbols.CurrentCell.Children.Contains(popupContainer))
                {
                    // Removes the first child, which is where the insert above placed the popup
                    // element.
                    this.gridViewSymbols.CurrentCell.Children.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Hangs the signal conditioning popup on the current cell when the symbol's condition has
        /// parameters and takes it off otherwise.
        /// </summary>
        private void AddOrRemoveSigCondPopup(CSymbolGridItemPhys symbolEntry = null)
        {
            RadPopupEditorElement popupContainer = popUpEditors.PopupEditor.PopupEditorElement;
            // A ParamSetId of 0 means the condition has no parameters, so the popup is taken off
            // the cell.
            if (symbolEntry != null && symbolEntry.SignalCond != null && symbolEntry.SignalCond.ParamSetId != 0)
            {
                if (this.gridViewSymbols.CurrentCell.Children.Contains(popupContainer) == false)
                {
                    // These handlers open and close the signal conditioning popup, unlike the
                    // array popup's handlers hooked for the same element.
                    popupContainer.PopupOpening += new System.ComponentModel.CancelEventHandler(this.popupEditorSignalCond_PopupOpening);
                    popupContainer.PopupClosing += new RadPopupClosingEventHandler(this.popupEditorSignalCond_PopupClosing);
                    this.gridViewSymbols.CurrentCell.Children.Insert(0, popupContainer);
                }
            }
            else
            {
                // Unsubscribing when not subscribed has no effect, so this branch can run for any
                // row.
                popupContainer.PopupOpening -= new System.ComponentModel.CancelEventHandler(this.popupEditorSignalCond_PopupOpening);
                popupContainer.PopupClosing -= new RadPopupClosingEventHandler(this.popupEditorSignalCond_PopupClosing);
                if (this.gridViewSymbols.CurrentCell.Children.Contains(popupContainer))
                {
                    // As with the array popup, the element is expected at index 0, where the
                    // insert above put it.
                    this.gridViewSymbols.CurrentCell.Children.RemoveAt(0);
                }
            }
        }

        #endregion
    }
}
