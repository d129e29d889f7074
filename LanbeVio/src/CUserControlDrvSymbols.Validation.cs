/*
 * Validates edits in the symbol grid against the activated driver. For each edit, the code asks a
 * driver symbol bound to the row's handle to validate the new value, then copies the outcome onto
 * the row's entry through IsValid and TooltipText. CellValidating is the entry point for the name
 * and address columns. A row with no driver handle first gets a driver symbol created between its
 * neighbours, and only then is the name checked. CellValidated refreshes the row from the driver
 * once an address or data type edit has been committed. The per-property validators all follow one
 * pattern: clone, validate at the driver, report the first error, and refresh on success.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

using Telerik.WinControls;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.UI;

using ICSForms;
using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using ICSErrorLogger;
using LanbeVio.Properties;

namespace LanbeVio
{
    public partial class CUserControlDrvSymbols : UserControl
    {
        /// <summary>
        /// Runs before the grid commits a cell value; setting e.Cancel to true keeps the editor
        /// open so the user must change the value.
        /// </summary>
        private void gridViewSymbols_CellValidating(object sender, CellValidatingEventArgs e)
        {
            bool bResult = true;

            if (e.Row != null)
            {
                // Rows bound to any other item type are ignored, so no validation runs for them.
                CSymbolGridItemPhys symbolEntry = e.Row.DataBoundItem as CSymbolGridItemPhys;
                if (symbolEntry != null)
                {
                    // Column names are compared with the property names resolved from the entry,
                    // so the branch follows the bound property rather than a hard-coded string.
                    if (e.Column.FieldName == gridViewSymbols.GetPropertyName<string>(()=>symbolEntry.SymbolName))
                    {
                        // A driver symbol is created only when the row has no handle yet and the
                        // typed name is not empty. It is linked to the handles of the rows above
                        // and below in symbolTable, and 0 is used at either end. For example,
                        // RowIndex 0 gives linkBackward 0, and the last row gives linkForward 0.
                        // Row 2 of 5 gets the handles of rows 1 and 3.
                        if (!string.IsNullOrEmpty((string)e.Value) && symbolEntry.Handle == 0)
                        {
                            // Create symbol at background in activated driver
                            uint linkBackward = (uint)(e.RowIndex > 0 ? symbolTable[e.RowIndex - 1].Handle : 0);
                            uint linkForward = (uint)(e.RowIndex < symbolTable.Count - 1 ? symbolTable[e.RowIndex + 1].Handle : 0);

                            // If creation fails, bResult becomes false and e.Cancel is left
                            // untouched, so the editor closes and the row stays marked invalid
                            // with its tooltip.
                            bResult = CreateNewSymbolAtBackground(symbolEntry, (string)e.Value, linkBackward, linkForward);
                        }
                        // Process only if symbol is already created successfully at background
                        if (bResult)
                        {
                            // ValidateSymbolName returns false when another symbol already owns
                            // the name or the driver rejects it; in that case the edit is
                            // cancelled.
                            e.Cancel = !ValidateSymbolName(symbolEntry, (string)e.Value);
                        }
                    }
                    else if (e.Column.FieldName == gridViewSymbols.GetPropertyName<string>(()=>symbolEntry.PhysAddress))
                    {
                        // The driver validates a device-qualified address, built as DeviceName, a
                        // colon, then the typed text; for example DeviceName "D1" and input "100"
                        // give "D1:100".
                        string ioAddressString = string.Format("{0}:{1}", symbolEntry.DeviceName, (string)e.Value); 
                        // ValidatePhysAddress returns true on every path, so this check never
                        // holds the editor open; rejected addresses show up only through IsValid
                        // and TooltipText.
                        e.Cancel = !ValidatePhysAddress(symbolEntry, ioAddressString);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the grid has committed the value, so the refresh here reads back what the
        /// driver now holds for the symbol.
        /// </summary>
        private void gridViewSymbols_CellValidated(object sender, CellValidatedEventArgs e)
        {
            if (e.Row != null)
            {
                CSymbolGridItemPhys symbolEntry = e.Row.DataBoundItem as CSymbolGridItemPhys;
                if (symbolEntry != null)
                {
                    if (e.Column.FieldName == gridViewSymbols.GetPropertyName<string>(()=>symbolEntry.SymbolName))
                    {
                        // Nothing to do
                    }
                    else if (e.Column.FieldName == gridViewSymbols.GetPropertyName<string>(()=>symbolEntry.PhysAddress))
                    {
                        // Passes true, where the validators below pass false after a successful
                        // driver validation.
                        UpdateSymbolEntryFromDrvSymbol(symbolEntry, true);
                    }
                    else if (e.Column.FieldName == gridViewSymbols.GetPropertyName<ICSDrvClassLibrary.CICSDrv.EDataTypeNum_t>(() => symbolEntry.DataTypeNum))
                    {
                        // The data type column is only refreshed here; it is not checked in
                        // CellValidating.
                        UpdateSymbolEntryFromDrvSymbol(symbolEntry, true);
                    }
                }
            }
        }

        /// <summary>
        /// Create a new symbol at background of activated driver.
        /// This is neccessary before setting values in additional columns.
        /// </summary>
        /// <param name="symbolEntry">The actual symbol entry</param>
        /// <param name="symbolName">The new symbol name</param>
        /// <param name="linkBackward">The backward linked symbol</param>
        /// <param name="linkForward">The forward linked symbol</param>
        /// <returns>true for success.</returns>
        private bool CreateNewSymbolAtBackground(CSymbolGridItemPhys symbolEntry, string symbolName, uint linkBackward, uint linkForward)
        {
            bool bResult = false;
            uint newSymHandle = 0;
            // AddSymbol fills newSymHandle through the ref parameter only on success; the row's
            // entry is changed only on this branch.
            if (driverOrChannelOrDevice.AddSymbol(symbolName, linkBackward, linkForward, ref newSymHandle))
            {
                // The entry now points at a real driver symbol. IsValid stays false until
                // ValidateSymbolName accepts the name.
                symbolEntry.HasICSDrvCounterpart = true;
                symbolEntry.Handle = newSymHandle;
                symbolEntry.TooltipText = string.Empty;
                symbolEntry.IsValid = false;
                bResult = false;

                // Properties in datatable with readonly enabled will NOT be set sometimes by RadDataGrid! 
                CICSDrvSymbol s = new CICSDrvSymbol();
                // The driver symbol wrapper is bound by handle; it is cast from the entry's uint
                // handle to int.
                s.Handle = (int)symbolEntry.Handle;
                // Reads the driver's configuration values, so that s.Name holds the name the
                // driver assigned to the new symbol.
                s.GetPropertyValues("Configuration");
                // The driver's name is copied only when the grid has not already set one, so a
                // name the user typed is kept.
                if (string.IsNullOrEmpty(symbolEntry.SymbolName)) symbolEntry.SymbolName = s.Name;

                // After the new symbol is created, we want to update PhyAddress.
                // Please note, if alias names exists, a symbol can have more than one physical address!
                if (!string.IsNullOrEmpty(symbolEntry.FullAddress))
                {
                    // Any full address already present on the row is pushed to the new driver
                    // symbol; the first argument is false, as in every other ValidatePropertyValue
                    // call here.
                    s.ValidatePropertyValue<string>(false, () => s.FullAddress, symbolEntry.FullAddress);
                }

                // Success is reported only after the handle, name and address have been carried
                // over.
                bResult = true;
            }
            else
            {
                // The driver's last COM HRESULT selects the handling. For this code, the entry
                // stays invalid but true is returned, so CellValidating still runs
                // ValidateSymbolName on the typed name.
                if (driverOrChannelOrDevice.Last_COM_HResult == -1056767020)
                {
                    symbolEntry.IsValid = false;
                    bResult = true;
                }
                else if (driverOrChannelOrDevice.Last_COM_HResult == -1056767045)
                {
                    // This code is reported as an already defined symbol, logged, and shown as the
                    // row tooltip. Returning false skips the name validation in CellValidating.
                    CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, Strings.SymbolEditorSymbolAlreadyDefined, null, false, false);
                    symbolEntry.TooltipText = Strings.SymbolEditorSymbolAlreadyDefined;
                    symbolEntry.IsValid = false;
                    bResult = false;
                }
                else
                {
                    // Every other failure code gets the generic validation-failed text in both the
                    // log and the tooltip.
                    CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, Strings.SymbolEditorValidationFailed, null, false, false);
                    symbolEntry.TooltipText = Strings.SymbolEditorValidationFailed;
                    symbolEntry.IsValid = false;
                    bResult = false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns false when the edit should be refused, either because the name belongs to
        /// another symbol or because the driver rejects it. An empty name, or a failed lookup call,
        /// returns true without any checks.
        /// </summary>
        private bool ValidateSymbolName(CSymbolGridItemPhys symbolEntry, string symbolName)
        {
            bool bResult = true;
            string errorText;
            uint symHandle = 0;

            if (!string.IsNullOrEmpty(symbolName))
            {
                // The lookup fills symHandle with the handle that currently owns the name; if the
                // lookup call itself returns false, the name is accepted unchecked.
                if (driverOrChannelOrDevice.GetSymbolHandleByName(symbolName, ref symHandle))
                {
                    // The name may be used when nobody owns it (handle 0) or when this row already
                    // owns it. If any other handle owns it, false is returned with no message, so
                    // the editor stays open until the user types a different name.
                    if (symHandle == 0 || symHandle == symbolEntry.Handle)
                    {
                        CICSDrvSymbol symbol = new CICSDrvSymbol();
                        symbol.Handle = (int)symbolEntry.Handle;

                        // The driver checks the name against the symbol bound to this row's
                        // handle.
                        if (!symbol.ValidatePropertyValue<string>(false, () => symbol.Name, symbolName))
                        {
                            // A message box is shown only when the driver reports exactly one
                            // property error; zero errors, several errors, or a null list fall
                            // through to the generic log entry.
                            if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count == 1)
                            {
                                errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                                // The driver text uses %1 as its placeholder and is turned into a
                                // .NET format item. For example, the template "%1 invalid" with
                                // name "Foo" becomes "{0} invalid", then "Foo invalid".
                                errorText = errorText.Replace("%1", "{0}");
                                errorText = string.Format(errorText, symbolName);

                                // The dialog is modal with this control as owner, so validation
                                // waits until the user closes it.
                                RadMessageBox.Show(this, errorText, Strings.Caption_SymbolNameValidation, MessageBoxButtons.OK, RadMessageIcon.Error);

                                symbolEntry.IsValid = false;
                                symbolEntry.TooltipText = errorText;
                            }
                            else
                            {
                                // In this branch only the tooltip is set; IsValid keeps whatever
                                // value it had before.
                                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, Strings.SymbolEditorValidationFailed, null, false, false);
                                symbolEntry.TooltipText = Strings.SymbolEditorValidationFailed;
                            }
                            bResult = false;
                        }
                        else
                        {
                            // A successful validation clears any earlier tooltip and marks the row
                            // valid.
                            symbolEntry.IsValid = true;
                            symbolEntry.TooltipText = "";
                        }
                    }
                    else
                    {
                        // Refuse cell editor closing, in order to enforce user to change symbol name in editor
                        bResult = false;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Validates the physical address of a symbol at the activated driver.
        /// Errors are reported at the symbol entry.
        /// </summary>
        /// <param name="symbolEntry">The symbol entry.</param>
        /// <param name="address">The symbol's PAE URL.</param>
        /// <returns>Always true.</returns>
        private bool ValidatePhysAddress(CSymbolGridItemPhys symbolEntry, string address)
        {
            bool bResult = false;
            string errorText;

            if (symbolEntry.Handle != 0)
            {
                if (!string.IsNullOrEmpty(symbolEntry.SymbolName))
                {
                    CICSDrvSymbol symbol = new CICSDrvSymbol();
                    symbol.Handle = (int) symbolEntry.Handle;

                    // The address argument is the device-qualified string built in CellValidating.
                    if (!symbol.ValidatePropertyValue<string>(false, () => symbol.Address, address))
                    {
                        // Exactly one property error produces a formatted dialog and an invalid
                        // row; any other error state only logs and sets the generic tooltip.
                        if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count == 1)
                        {
                            errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                            errorText = errorText.Replace("%1", "{0}");
                            // The driver's %1 is filled with the full address string that was
                            // passed in, not with the symbol name.
                            errorText = string.Format(errorText, address);

                            RadMessageBox.Show(this, errorText, Strings.Caption_IOAddressValidation, MessageBoxButtons.OK, RadMessageIcon.Error);

                            symbolEntry.IsValid = false;
                            symbolEntry.TooltipText = errorText;
                        }
                        else
                        {
                            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, Strings.SymbolEditorValidationFailed, null, false, false);
                            symbolEntry.TooltipText = Strings.SymbolEditorValidationFailed;
                        }
                        bResult = true;
                    }
                    else
                    {
                        // On success the row is reloaded from the driver with false, so values
                        // that depend on the address are updated on the row.
                        UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                        bResult = true;
                    }
                }
                else
                {
                    bResult = true;
                }
            }
            else
            {
                bResult = true;
            }
            return bResult;
        }


        /// <summary>
        /// Validates a device handle for a row that has a handle, a symbol name and a device name.
        /// A row missing any of these is skipped and returns true.
        /// </summary>
        private bool ValidateDeviceHandle(CSymbolGridItemPhys symbolEntry, uint deviceHandle)
        {
            bool bResult = false;
            if (symbolEntry.Handle != 0)
            {
                if (!string.IsNullOrEmpty(symbolEntry.SymbolName))
                {
                    if (!string.IsNullOrEmpty(symbolEntry.DeviceName))
                    {
                        // The new handle is set on a clone, so the bound entry itself is not
                        // changed before the driver has answered.
                        CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
                        tmpSymbolEntry.DeviceHandle = deviceHandle;

                        CICSDrvSymbol symbol = new CICSDrvSymbol();
                        symbol.Handle = (int)symbolEntry.Handle;

                        // The device handle is checked at the driver symbol that shares this row's
                        // handle.
                        if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.DeviceHandle, tmpSymbolEntry.DeviceHandle))
                        {
                            // A rejection only logs and sets the generic tooltip; the driver's own
                            // error text is not read here.
                            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, Strings.SymbolEditorValidationFailed, null, false, false);
                            symbolEntry.TooltipText = Strings.SymbolEditorValidationFailed;
                            symbolEntry.IsValid = false;

                            bResult = true;
                        }
                        else
                        {
                            // On acceptance the entry is refreshed from the driver, which carries
                            // the new device handle into the grid row.
                            UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                        }
                    }
                    else
                    {
                        bResult = true;
                    }
                }
                else
                {
                    bResult = true;
                }
            }
            else
            {
                // A symbol was not updated before
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Follows the same guards as ValidateDeviceHandle, but the third guard checks the row's
        /// current DataBlockName, so a row with an empty block name is never sent to the driver.
        /// </summary>
        private bool ValidateDataBlockName(CSymbolGridItemPhys symbolEntry, string dataBlockName)
        {
            bool bResult = false;
            if (symbolEntry.Handle != 0)
            {
                if (!string.IsNullOrEmpty(symbolEntry.SymbolName))
                {
                    if (!string.IsNullOrEmpty(symbolEntry.DataBlockName))
                    {
                        // The proposed name goes only onto the clone; the grid entry keeps its old
                        // block name unless the refresh below runs.
                        CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
                        tmpSymbolEntry.DataBlockName = dataBlockName;

                        CICSDrvSymbol symbol = new CICSDrvSymbol();
                        symbol.Handle = (int)symbolEntry.Handle;

                        if (!symbol.ValidatePropertyValue<string>(false, () => symbol.DataBlockName, tmpSymbolEntry.DataBlockName))
                        {
                            string logText;
                            // The first driver error is used as is, without placeholder
                            // substitution; when the driver lists no errors, a fixed resource text
                            // is used.
                            if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                            {
                                logText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                            }
                            else
                            {
                                logText = Strings.SymbolEditorDeviceNameValidationFailed;
                            }
                            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, logText, null, false, false);
                            // The same text goes to both the log viewer and the row tooltip, and
                            // the row is marked invalid.
                            symbolEntry.TooltipText = logText;
                            symbolEntry.IsValid = false;

                            bResult = true;
                        }
                        else
                        {
                            UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                        }
                    }
                    else
                    {
                        bResult = true;
                    }
                }
                else
                {
                    bResult = true;
                }
            }
            else
            {
                // A symbol was not updated before
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Validates a new value type on a clone of the entry, with no guard on the handle or the
        /// name.
        /// </summary>
        private bool ValidateValueType(CSymbolGridItemPhys symbolEntry, EValueType newValueType, ref string ioAddressString)
        {
            bool bResult = true;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.ValueType = newValueType;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // Both outcomes return true; only an accepted value type refreshes the row from the
            // driver.
            if (!symbol.ValidatePropertyValue<EValueType>(false, () => symbol.ValueType, tmpSymbolEntry.ValueType))
            {
                bResult = true;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Skips the driver call, and returns true, when the requested data type equals the row's
        /// current one.
        /// </summary>
        private bool ValidateDataType(CSymbolGridItemPhys symbolEntry, ICSDrvClassLibrary.CICSDrv.EDataTypeNum_t newDataType, string newDataTypeName, ref string ioAddressString)
        {
            bool bResult = true;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;

            if (symbolEntry.DataTypeNum != newDataType)
            {
                tmpSymbolEntry.DataTypeNum = newDataType;

                CICSDrvSymbol symbol = new CICSDrvSymbol();
                symbol.Handle = (int)symbolEntry.Handle;

                // The enum value is passed to the driver as the int-typed DataType property.
                if (!symbol.ValidatePropertyValue<int>(false, () => symbol.DataType, tmpSymbolEntry.DataTypeNum))
                {
                    bResult = true;
                }
                else
                {
                    // An accepted data type reloads the row, so columns that depend on the data
                    // type show the driver's values.
                    UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns false when the driver rejects the size, and then fills errorString for the
        /// caller to show. errorString is reset first, so it stays empty if the driver gives no
        /// error details.
        /// </summary>
        private bool ValidateArraySize(CSymbolGridItemPhys symbolEntry, uint newArraySize, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            // The size is set on a clone, so the bound entry changes only through the refresh
            // after the driver accepts it.
            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.ArraySize = newArraySize;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.ArraySize, tmpSymbolEntry.ArraySize))
            {
                string errorText;
                // Only the first driver error is used, even when several are listed; a null or
                // empty list leaves errorString empty while still returning false.
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    // The driver template uses %1 and %2, which become {0} and {1} and are filled
                    // with the symbol name and the full address. For example, the template "%1 at
                    // %2" with Sym1 and an address A becomes "Sym1 at A".
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                // UpdateSymbolEntryFromDrvSymbol is called with false, as in every other
                // validator, so the row shows the values the driver now holds.
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Follows the array-size pattern for the data block number: clone, driver check, message
        /// from the first error, refresh on success.
        /// </summary>
        private bool ValidateDBNo(CSymbolGridItemPhys symbolEntry, uint newDBNo, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.DbNo = newDBNo;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // The clone's DbNo is validated against the driver's DBNo property of the same symbol
            // handle.
            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.DBNo, tmpSymbolEntry.DbNo))
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                // False here tells the caller the number was rejected; errorString holds the
                // formatted driver text when one was available.
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Validates a hardware option through its HwoId; the option object itself is kept only on
        /// the clone.
        /// </summary>
        private bool ValidateHardwareOption(CSymbolGridItemPhys symbolEntry, CHwoEntry newHWO, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.HardwareOption = newHWO;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // newHWO is dereferenced through the clone, so a null option would fail here, before
            // the driver is asked.
            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.HardwareOption, tmpSymbolEntry.HardwareOption.HwoId))
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Validates a byte index; the clone's ByteIndex is checked against the driver's Index
        /// property.
        /// </summary>
        private bool ValidateIndex(CSymbolGridItemPhys symbolEntry, uint newIndex, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.ByteIndex = newIndex;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // Rejection formats the first driver error with the symbol name and full address;
            // acceptance refreshes the row.
            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.Index, tmpSymbolEntry.ByteIndex))
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Validates a bit number with the same clone, check and refresh steps as the byte index.
        /// </summary>
        private bool ValidateBitNo(CSymbolGridItemPhys symbolEntry, uint newBitNo, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.BitNo = newBitNo;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // The driver decides the valid bit range for this symbol; no range is checked locally.
            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.BitNo, tmpSymbolEntry.BitNo))
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Validates a signal condition through its SigCondId, which is read from the clone.
        /// </summary>
        private bool ValidateSignalCond(CSymbolGridItemPhys symbolEntry, CSigCondEntry newSigCond, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.SignalCond = newSigCond;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // As with the hardware option, a null newSigCond would fail while the id is read.
            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.SigCond, tmpSymbolEntry.SignalCond.SigCondId))
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Validates either the lower or the upper engineering-unit limit, as chosen by isEguMin.
        /// Unlike the other validators, the new value goes straight to the driver rather than onto
        /// the clone.
        /// </summary>
        private bool ValidateEguMinMax(CSymbolGridItemPhys symbolEntry, bool isEguMin, double newEguValue, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            bool bResult2;
            // isEguMin true checks EGUMin; false checks EGUMax. Each call checks one limit only,
            // against whatever the driver already holds for the other limit.
            if (isEguMin)
            {
                bResult2 = symbol.ValidatePropertyValue<double>(false, () => symbol.EGUMin, newEguValue);
            }
            else
            {
                bResult2 = symbol.ValidatePropertyValue<double>(false, () => symbol.EGUMax, newEguValue);
            }

            // Failure and success are handled exactly as in the other validators, with the first
            // error formatted with the symbol name and full address.
            if (!bResult2)
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Validates a string length on a clone of the entry; the returned flag and errorString
        /// follow the array-size contract.
        /// </summary>
        private bool ValidateStringLen(CSymbolGridItemPhys symbolEntry, uint newStringLen, ref string errorString)
        {
            bool bResult = true;
            errorString = string.Empty;

            CSymbolGridItemPhys tmpSymbolEntry = symbolEntry.Clone() as CSymbolGridItemPhys;
            tmpSymbolEntry.StringLen = newStringLen;

            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)symbolEntry.Handle;

            // The clone's StringLen is checked at the driver; only an accepted length reloads the
            // row.
            if (!symbol.ValidatePropertyValue<uint>(false, () => symbol.StringLen, tmpSymbolEntry.StringLen))
            {
                string errorText;
                if (symbol.PropertiesWithErrors != null && symbol.PropertiesWithErrors.Count > 0)
                {
                    errorText = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                    errorText = errorText.Replace("%1", "{0}");
                    errorText = errorText.Replace("%2", "{1}");
                    errorText = string.Format(errorText, symbolEntry.SymbolName, symbolEntry.FullAddress);
                    errorString = errorText;
                }
                bResult = false;
            }
            else
            {
                UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                bResult = true;
            }

            return bResult;
        }
    }
}
