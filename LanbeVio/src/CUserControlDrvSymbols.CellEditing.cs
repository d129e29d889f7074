/*
 * Implements the symbol grid's copy and paste, per-column editing hooks, the watch toggle and the
 * popup editors for data-type cells. Copy stores the selected rows' bound symbols in
 * symbolClipBoard and sets lastClipboardAction; paste reads both and inserts into SymbolTable.
 * Editing runs through ValueChanging (byte index, bit and DB number checks) and the data-type
 * drop-down's SelectedIndexChanging (data and value type checks, popups and signal-condition
 * checks). CellEndEdit then removes the drop-down handlers for the edited column. The popup
 * helpers add or remove a shared popup element in the current cell, with popupContainer kept at
 * child index 0.
 */
using ICSClassLibrary;
using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using ICSErrorLogger;
using ICSForms;
using LanbeVio.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;

namespace LanbeVio
{
    public partial class CUserControlDrvSymbols : UserControl
    {
        #region ContextMenu Handling

        /// <summary>
        /// Replaces any earlier clipboard content with references to the selected rows' bound
        /// symbols, not copies; duplication happens only at paste time. A row whose bound item is
        /// not a CSymbolGridItemPhys adds a null entry.
        /// </summary>
        private void ListAction_Copy(object sender, EventArgs e)
        {
            if (this.gridViewSymbols.SelectedRows != null)
            {
                symbolClipBoard.Clear();

                foreach (GridViewDataRowInfo gridRowSelected in gridViewSymbols.SelectedRows)
                {
                    symbolClipBoard.Add(gridRowSelected.DataBoundItem as CSymbolGridItemPhys);
                }

                // Paste reads this flag to choose between inserting duplicates (copy) and
                // inserting the stored objects themselves (cut).
                lastClipboardAction = EClipboardActions.copy;

                // Turns the paste menu item on; paste turns it off again after it has been used.
                this.ctMenu.Items.Where(X => X.Name == SYMBOL_ROW_CONTEXT_ITEM_PASTE_ABOVE).FirstOrDefault().Enabled = true;

            }
        }

        /// <summary>
        /// With an empty clipboard nothing happens. Each paste empties the clipboard and disables
        /// the menu item, so a copy can be pasted only once.
        /// </summary>
        private void ListAction_Paste(object sender, EventArgs e)
        {
            if (symbolClipBoard.Count > 0)
            {
                // Symbols go in above the first selected row; with no selection they are appended
                // after the last row.
                var rowIndex = gridViewSymbols.SelectedRows.Count > 0 ? gridViewSymbols.SelectedRows.First().Index : gridViewSymbols.Rows.Count;

                CSymbolGridItemPhys symbolEntry = null;
                // BeginUpdate holds back grid refreshes until EndUpdate, so several inserts are
                // redrawn once.
                gridViewSymbols.BeginUpdate();
                foreach (var symbol in symbolClipBoard)
                {

                    if (lastClipboardAction == EClipboardActions.copy)
                    {
                        // In copy mode a duplicate is inserted, so the same symbol object is not
                        // bound to two rows.
                        symbolEntry = ListActionHelper_DuplicateSymbol(symbol);
                    }
                    else if (lastClipboardAction == EClipboardActions.cut)
                    {

                        symbolEntry = symbol;

                    }

                    // The post-increment keeps the clipboard order. Example: three symbols and
                    // selected row index 5 go to indices 5, 6 and 7, and the selected row moves
                    // down to 8.
                    SymbolTable.Insert(rowIndex++, symbolEntry);

                    // Each pasted symbol has its physical address checked again and is then
                    // refreshed from the driver symbol in its new position.
                    ValidatePhysAddress(symbolEntry, symbolEntry.FullAddress);

                    UpdateSymbolEntryFromDrvSymbol(symbolEntry, true);
                }

                gridViewSymbols.EndUpdate();
                // The control's height follows the grid's height, so it is recomputed once the new
                // rows are in.
                AdaptOurHeightToHeightOfGridView();

                // clear copy/paste memory
                this.ctMenu.Items.Where(X => X.Name == SYMBOL_ROW_CONTEXT_ITEM_PASTE_ABOVE).FirstOrDefault().Enabled = false;
                symbolClipBoard.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Runs when a cell edit ends. For each drop-down column it removes the handler from the
        /// editor element, so an editor the grid reuses does not keep calling it for other cells.
        /// Any exception is logged, not passed on to the grid.
        /// </summary>
        private void gridViewSymbols_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
            try
            {
                CSymbolGridItemPhys symbolEntry = e.Row.DataBoundItem as CSymbolGridItemPhys;

                // Columns are matched by the property name taken from CSymbolGridItemPhys.dummy,
                // so renaming a property does not silently break the match.
                if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.EguTypeStr))
                {
                    if (e.ActiveEditor is RadDropDownListEditor)
                    {
                        var editorTemp = (e.ActiveEditor as RadDropDownListEditor);
                        (editorTemp.EditorElement as RadDropDownListEditorElement).SelectedIndexChanging -=
                                new PositionChangingEventHandler(gridViewSymbols_EguTypeDropDownList_SelectedIndexChanging);
                    }
                }
                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.DataTypeString))
                {
                    // With exactly one child element in the current cell, the popup helpers are
                    // called with their defaults. For AddOrRemoveStringPopup the default INVALID
                    // selects its removal branch.
                    if (gridViewSymbols.CurrentCell.Children.Count == 1)
                    {
                        if (symbolEntry.ValueType == EValueType.isArray)
                        {
                            AddOrRemoveArrayPopup();
                        }
                        else if (symbolEntry.DataTypeNum == CICSDrv.EDataTypeNum_t.DT_STRING)
                        {
                            AddOrRemoveStringPopup();
                        }
                    }
                    // Unlike the other branches, this one casts without an is check, so it assumes
                    // the data-type column always edits through a RadDropDownListEditor; any other
                    // editor throws and the catch logs it.
                    var editorTemp = (e.ActiveEditor as RadDropDownListEditor);
                    (editorTemp.EditorElement as RadDropDownListEditorElement).SelectedIndexChanging -=
                         new PositionChangingEventHandler(gridViewSymbols_DataTypeDropDownList_SelectedIndexChanging);
                }
                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.DeviceName))
                {
                    if (e.ActiveEditor is RadDropDownListEditor)
                    {
                        var editorTemp = (e.ActiveEditor as RadDropDownListEditor);
                        (editorTemp.EditorElement as RadDropDownListEditorElement).SelectedIndexChanged -=
                        new PositionChangedEventHandler(gridViewSymbols_DeviceNameDropDownList_SelectedIndexChanged);
                    }
                }

                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<uint>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.ByteIndex))
                {
                    if (e.ActiveEditor is GridSpinEditor)
                    {
                        var editorTemp = (e.ActiveEditor as GridSpinEditor);
                    }
                }

                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<uint>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.BitNo))
                {
                    if (e.ActiveEditor is GridSpinEditor)
                    {
                        var editorTemp = (e.ActiveEditor as GridSpinEditor);
                    }
                }
                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.MemAreaStr))
                {
                    if (e.ActiveEditor is RadDropDownListEditor)
                    {
                        var editorTemp = (e.ActiveEditor as RadDropDownListEditor);
                        (editorTemp.EditorElement as RadDropDownListEditorElement).SelectedIndexChanging -=
                          new PositionChangingEventHandler(gridViewSymbols_MemAreaDropDownList_SelectedIndexChanging);
                    }
                }

                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.SignalCondName))
                {
                    if (gridViewSymbols.CurrentCell.Children.Count == 1)
                    {
                        AddOrRemoveSigCondPopup();
                    }

                    // The signal-condition editor has two handlers attached, the selection handler
                    // and the item-formatting handler, and both are removed here.
                    var editorTemp = (e.ActiveEditor as RadDropDownListEditor);
                    (editorTemp.EditorElement as RadDropDownListEditorElement).SelectedIndexChanged -=
                           new PositionChangedEventHandler(gridViewSymbols_SigCondDropDownList_SelectedIndexChanged);
                    (editorTemp.EditorElement as RadDropDownListEditorElement).VisualItemFormatting -=
                          new VisualListItemFormattingEventHandler(gridViewSymbols_SigCondDropDownList_VisualItemFormatting);
                }
                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.HardwareOptionName))
                {
                    var editorTemp = (e.ActiveEditor as RadDropDownListEditor);
                    (editorTemp.EditorElement as RadDropDownListEditorElement).SelectedIndexChanged -=
                           new PositionChangedEventHandler(gridViewSymbols_HardwareOptionDropDownList_SelectedIndexChanged);
                    (editorTemp.EditorElement as RadDropDownListEditorElement).VisualItemFormatting -=
                          new VisualListItemFormattingEventHandler(gridViewSymbols_HardwareOptionDropDownList_VisualItemFormatting);
                }
            }
            catch (Exception ex)
            {
                // Logs a generic error with the exception, so a failure while tidying an editor
                // does not stop the edit from ending.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        /// <summary>
        /// Picks the cell element class before the grid creates each cell. Header cells and data
        /// cells are handled separately.
        /// </summary>
        private void gridViewSymbols_CreateCell(object sender, GridViewCreateCellEventArgs e)
        {
            if (e.CellType == typeof(GridHeaderCellElement))
            {
                if (e.Column.FieldName == CExtensionMethods.GetPropertyName<object>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.CurrentValue))
                {
                    e.CellType = typeof(CSymbolWatchHeaderCellElement);
                    // The current-value column header becomes a watch header with a "Watch"
                    // toggle. Its toggle event is subscribed, and the element is kept in
                    // symbolWatchHeaderCell for later use.
                    e.CellElement = new CSymbolWatchHeaderCellElement(e.Column, e.Row, "Watch");
                    (e.CellElement as CSymbolWatchHeaderCellElement).WatchToggleStateChanged +=
                        this.SymbolWatchHeaderCellElement_WatchCheckStateChanged;
                    symbolWatchHeaderCell = e.CellElement as CSymbolWatchHeaderCellElement;
                }
            }
            else
            {
                if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.DataTypeString))
                {
                    // Only data rows get the combo-with-popup cell; other row elements keep the
                    // cell type the grid chose.
                    if (e.Row is GridDataRowElement)
                    {
                        //Set cell editor type based on column name. 
                        e.CellType = typeof(CComboBoxPopupGridEditorCell);
                    }
                }
                else if (e.Column.FieldName == CExtensionMethods.GetPropertyName<string>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.SignalCondName))
                {
                    if (e.Row is GridDataRowElement)
                    {
                        //Set cell editor type based on column name. 
                        e.CellType = typeof(CComboBoxPopupGridEditorCell);
                    }
                }
            }
        }

        private void gridViewSymbols_DataBindingComplete(object sender, GridViewBindingCompleteEventArgs e)
        {
        }

        /// <summary>
        /// Checks byte index, bit number and DB number while they are being edited, before they are
        /// committed. It does nothing while Initialization is set.
        /// </summary>
        private void gridViewSymbols_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            try
            {
                string errMsg = string.Empty;
                string columnId = string.Empty;

                if (!Initialization)
                {
                    // The column is found through the editor's owner cell. Only text and spin
                    // editors set columnId; for any other editor it stays empty and no branch
                    // below matches.
                    if (sender is RadTextBoxEditor)
                    {
                        var editorTemp = sender as RadTextBoxEditor;
                        var cellElement = editorTemp.OwnerElement as GridDataCellElement;
                        columnId = cellElement.ColumnInfo.FieldName;
                    }
                    else if (sender is GridSpinEditor)
                    {
                        var editorTemp = sender as GridSpinEditor;
                        var cellElement = editorTemp.OwnerElement as GridDataCellElement;
                        columnId = cellElement.ColumnInfo.FieldName;
                    }

                    if (gridViewSymbols.CurrentRow != null)
                    {
                        var currentSymEntry = gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;
                        if (currentSymEntry != null)
                        {
                            // Validation is done against the row's current, unchanged entry and
                            // the proposed value.
                            var newSymEtnry = currentSymEntry.Clone() as CSymbolGridItemPhys;

                            if (columnId == CExtensionMethods.GetPropertyName<uint>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.ByteIndex))
                            {
                                // Convert.ToUInt32 throws on a negative or non-numeric value; the
                                // catch below logs that exception.
                                uint byteIndex = Convert.ToUInt32(e.NewValue);

                                if (ValidateIndex(currentSymEntry, byteIndex, ref errMsg))
                                {
                                    e.Cancel = false;
                                }
                                else
                                {
                                    RadMessageBox.Show(this, errMsg, Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Error);
                                    // Cancelling keeps the old value in the cell after the error
                                    // box has been shown.
                                    e.Cancel = true;
                                }
                                // Redraws the row whether the change was accepted or rejected.
                                this.gridViewSymbols.CurrentRow.InvalidateRow();
                            }
                            else if (columnId == CExtensionMethods.GetPropertyName<uint>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.BitNo))
                            {
                                uint bitNo = Convert.ToUInt32(e.NewValue);

                                if (ValidateBitNo(currentSymEntry, bitNo, ref errMsg))
                                {
                                    e.Cancel = false;
                                }
                                else
                                {
                                    RadMessageBox.Show(this, errMsg, Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Error);
                                    e.Cancel = true;
                                }
                                this.gridViewSymbols.CurrentRow.InvalidateRow();
                            }
                            else if (columnId == CExtensionMethods.GetPropertyName<uint>(gridViewSymbols, () => CSymbolGridItemPhys.dummy.DbNo))
                            {
                                uint dbNo = Convert.ToUInt32(e.NewValue);

                                if (ValidateDBNo(currentSymEntry, dbNo, ref errMsg))
                                {
                                    e.Cancel = false;
                                }
                                else
                                {
                                    RadMessageBox.Show(this, errMsg, Strings.PhyAddrValidationCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Error);
                                    e.Cancel = true;
                                }
                                this.gridViewSymbols.CurrentRow.InvalidateRow();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        /// <summary>
        /// all combobox selection handling for datatype
        /// controles also the datatype or value type changes
        /// </summary>
        /// <param name="sender"></param>
        private void gridViewSymbols_DataTypeDropDownList_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
        {
            // Vets a data-type selection before the drop-down accepts it. The editor element's Tag
            // gives the kind of list (analog, discrete, arrays, string) and each item's Tag gives
            // its type number.
            try
            {
                // While suppressChangingEvent is true the handler does nothing and lets the change
                // through.
                if (suppressChangingEvent == false)
                {
                    string errMsg = "";
                    CSymbolGridItemPhys symbolEntry = this.gridViewSymbols.CurrentRow.DataBoundItem as CSymbolGridItemPhys;

                    // A negative position means no item is being selected, and nothing is checked.
                    if (e.Position >= 0)
                    {
                        var dictionaryType = (CICSDrv.EDataTypeDictionary)((sender as RadDropDownListEditorElement).Tag);
                        var typeNumNew = (CICSDrv.EDataTypeNum_t)(sender as RadDropDownListEditorElement).Items[e.Position].Tag;
                        var typeStrNew = (sender as RadDropDownListEditorElement).Items[e.Position].Text;

                        if (e.Position >= 0)
                        {
                            #region analog datatypes

                            if (dictionaryType == CICSDrv.EDataTypeDictionary.ANALOG)
                            {
                                // Choosing the array entry switches the value type to array,
                                // reloads the list with array data types and attaches the array
                                // popup. The change is always allowed.
                                if (typeNumNew == CICSDrv.EDataTypeNum_t.ARRAY)
                                {

                                    ValidateValueType(symbolEntry, EValueType.isArray, ref errMsg);
                                    LoadDropDownListWithAnalogArrayDataTypes(sender as RadDropDownListEditorElement);

                                    AddOrRemoveArrayPopup(symbolEntry);

                                    e.Cancel = false;
                                }
                                else
                                {
                                    if (ValidateDataType(symbolEntry, typeNumNew, typeStrNew, ref errMsg))
                                    {
                                        // After an analog type is accepted, a signal condition
                                        // that does not allow the new type is cleared.
                                        CheckSigCondForNewDataType(symbolEntry, typeNumNew);
                                        e.Cancel = false;
                                    }
                                    else
                                    {
                                        RadMessageBox.Show(this, string.Format(Strings.AnaDatatypeValidationMsg, errMsg), Strings.DataTypeValidationCaption, MessageBoxButtons.OK, RadMessageIcon.Error);
                                        e.Cancel = true;
                                    }
                                }
                            }
                            #endregion
                            #region discrete datatypes

                            else if (dictionaryType == CICSDrv.EDataTypeDictionary.DISCRETE)
                            {
                                if (typeNumNew == CICSDrv.EDataTypeNum_t.DISCRETE_ARRAY)
                                {
                                    ValidateValueType(symbolEntry, EValueType.isArray, ref errMsg);

                                    LoadDropDownListWithAnalogArrayDataTypes(sender as RadDropDownListEditorElement);

                                    AddOrRemoveArrayPopup(symbolEntry);

                                    e.Cancel = false;
                                }
                                else
                                {
                                    // For a discrete scalar type only the data type itself is
                                    // checked; no signal-condition check follows.
                                    if (ValidateDataType(symbolEntry, typeNumNew, typeStrNew, ref errMsg))
                                    {
                                        e.Cancel = false;
                                    }
                                    else
                                    {
                                        RadMessageBox.Show(this, string.Format(Strings.AnaDatatypeValidationMsg, errMsg), Strings.DataTypeValidationCaption, MessageBoxButtons.OK, RadMessageIcon.Error);
                                        e.Cancel = true;
                                    }
                                }
                            }
                            #endregion
                            #region arrays

                            else if (dictionaryType == CICSDrv.EDataTypeDictionary.ARRAYS) // INT, float, DINT..
                            {
                                // A type number counts as an array when it shares any bit with the
                                // ARRAY flag. Otherwise it counts as single.
                                EValueType newValueType = ((typeNumNew & CICSDrv.EDataTypeNum_t.ARRAY) > 0) ?
                                                EValueType.isArray : EValueType.single;//not really correct but should work
                                // Value type and popup are only changed when the array or single
                                // choice actually changes; otherwise e.Cancel is left as it was.
                                if ((newValueType) != symbolEntry.ValueType)
                                {
                                    ValidateValueType(symbolEntry, newValueType, ref errMsg);
                                    AddOrRemoveArrayPopup(symbolEntry);
                                    e.Cancel = false;
                                }
                            }
                            #endregion

                            #region string

                            else if (dictionaryType == CICSDrv.EDataTypeDictionary.STRING) // STRING
                            {
                                if (ValidateDataType(symbolEntry, typeNumNew, typeStrNew, ref errMsg))
                                {
                                    // The chosen type number is passed on. DT_STRING attaches the
                                    // string-options popup, and any other value removes it.
                                    AddOrRemoveStringPopup(typeNumNew);
                                    e.Cancel = false;
                                }
                                else
                                {
                                    RadMessageBox.Show(this, string.Format(Strings.StringValidationMsg, errMsg), Strings.DataTypeValidationCaption, MessageBoxButtons.OK, RadMessageIcon.Error);
                                    e.Cancel = true;
                                }
                            }
                            #endregion

                            // Redraws the row after any branch has run, so the changed type, popup
                            // or signal condition is shown.
                            this.gridViewSymbols.CurrentRow.InvalidateRow();
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex);
            }
        }

        #region Watch handling
        /// <summary>
        /// Checking the watch box starts the periodic timer. Unchecking stops it and blanks the
        /// current-value cell of the visual rows, the rows currently displayed.
        /// </summary>
        private void SymbolWatchHeaderCellElement_WatchCheckStateChanged(object sender, EventArgs e)
        {
            if ((sender as CSymbolWatchHeaderCellElement).cbWatch != null)

            {
                (sender as CSymbolWatchHeaderCellElement).cbWatch.TextElement.ForeColor = Color.Black;

                if ((sender as CSymbolWatchHeaderCellElement).cbWatch.CheckState == CheckState.Checked)
                {
                    timerWatch.Start();
                }
                else
                {
                    timerWatch.Stop();
                    foreach (var row in gridViewSymbols.TableElement.VisualRows)
                    {
                        // The column is looked up by the enum member's name, so the grid column
                        // must be named exactly like EGridColumns.CurrentValueColumn.
                        row.RowInfo.Cells[Enum.GetName(typeof(EGridColumns), EGridColumns.CurrentValueColumn)].Value = "";
                    }
                }

            }
        }

        #endregion


        #region Checks


        /// <summary>
        /// check if symbols sig.cond matches the new datatype
        /// </summary>
        /// <param name="symbolEntry"></param>
        /// <param name="dataTypeIdNew"></param>
        private void CheckSigCondForNewDataType(CSymbolGridItemPhys symbolEntry,
                                                                        CICSDrv.EDataTypeNum_t dataTypeIdNew)
        {
            // A null condition or a SigCondId of 0 counts as no condition, and nothing is checked.
            if (symbolEntry.SignalCond != null && symbolEntry.SignalCond.SigCondId != 0)
            {
                // Keeps the conditions whose AllowedDataTypes include the new type. If the
                // symbol's current condition is not among them, the user is told and the condition
                // is cleared.
                if (!signalCondList.Where(X => X.AllowedDataTypes.Contains(dataTypeIdNew)).Contains(symbolEntry.SignalCond))
                {
                    string msg = string.Format(Strings.SigCondAdjustmentMsg);

                    RadMessageBox.Show(this, msg, Strings.DataTypeValidationCaption, MessageBoxButtons.OK, RadMessageIcon.Error);
                    symbolEntry.SignalCond = null;
                }
            }
        }

        #endregion

        #region PopupEditor handling
        /// <summary>
        /// Attaches or detaches the shared string-options popup in the current cell. The default
        /// INVALID, like any type other than DT_STRING, removes it.
        /// </summary>
        private void AddOrRemoveStringPopup(CICSDrv.EDataTypeNum_t dataTypeIdNew = CICSDrv.EDataTypeNum_t.INVALID)
        {
            RadPopupEditorElement popupContainer = popUpEditors.PopupEditor.PopupEditorElement;
            if (dataTypeIdNew == CICSDrv.EDataTypeNum_t.DT_STRING)
            {
                // The Contains check stops a second insert and a second handler subscription when
                // the string type is chosen again.
                if (this.gridViewSymbols.CurrentCell.Children.Contains(popupContainer) == false)
                {
                    popUpEditors.PopupEditor.PopupEditorElement.PopupOpening +=
                                                     new System.ComponentModel.CancelEventHandler(this.popupEditorStringOptions_PopupOpening);
                    popUpEditors.PopupEditor.PopupEditorElement.PopupClosing +=
                                                     new Telerik.WinControls.UI.RadPopupClosingEventHandler(this.popupEditorStringOptions_PopupClosing);
                    // The popup is always inserted at index 0, which the removal branch depends on
                    // when it uses RemoveAt(0).
                    this.gridViewSymbols.CurrentCell.Children.Insert(0, popupContainer);
                }
            }
            else
            {
                // The handlers are removed even when the popup is not in the cell. Removing a
                // delegate that was never added has no effect in C#.
                popUpEditors.PopupEditor.PopupEditorElement.PopupOpening -=
                                                           new System.ComponentModel.CancelEventHandler(this.popupEditorStringOptions_PopupOpening);
                popUpEditors.PopupEditor.PopupEditorElement.PopupClosing -=
                                                 new Telerik.WinControls.UI.RadPopupClosingEventHandler(this.popupEditorStringOptions_PopupClosing);
                if (this.gridViewSymbols.CurrentCell.Children.Contains(popupContainer))
                {
                    // Removes index 0, which is where the insert branch put the popup container.
                    this.gridViewSymbols.CurrentCell.Children.RemoveAt(0);
                }
            }
        }

        #endregion
    }
}
