/*
 * Lets the user edit the symbol grid: reorder rows by drag-and-drop within the same grid, insert,
 * append, duplicate, delete and cut rows from the context actions, and set up the right editor
 * when a cell starts editing. The grid shows symbolTable, whose ListChanged and ItemRemoving
 * handlers pass additions and removals made by the user on to the driverOrChannelOrDevice backend.
 * GetSymbolTable rebuilds the list from the backend. UpdateSymbolTable merges backend changes into
 * the existing list while ignoreListChangeEvent is set, so those merges are not sent back to the
 * backend. After each change to the row list, the control's height is set to match the grid's.
 */
using ICSClassLibrary;
using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using ICSErrorLogger;
using ICSForms;
using System.Linq.Expressions;
using LanbeVio;
using LanbeVio.Properties;
using System.Runtime.CompilerServices;

namespace LanbeVio
{
    public partial class CUserControlDrvSymbols : UserControl
    {
        #region scroll bar flicker workaround
        /// <summary>
        /// The control is resized to the grid's current height. The list actions, the drop handler
        /// and both table loaders call this after they change the row count.
        /// </summary>
        private void AdaptOurHeightToHeightOfGridView()
        {
            Height = gridViewSymbols.Height;
        }
        #endregion
        #region drag drop related
        /// <summary>
        /// Every drag that the drag-drop service previews may start. Whether it can land is decided
        /// later in PreviewDragOver.
        /// </summary>
        private void dragDropService_PreviewDragStart(object sender, Telerik.WinControls.PreviewDragStartEventArgs e)
        {
            e.CanStart = true;
        }

        /// <summary>
        /// Turns a drop on a row into an insertion index by comparing the drop point's Y with half
        /// the row height. Example: a row 20 high gives a threshold of 10. A drop at Y = 14 on row
        /// 3 returns 4, meaning below it. A drop at Y = 6 returns 3, meaning above it.
        /// </summary>
        private int GetTargetRowIndex(Telerik.WinControls.UI.GridDataRowElement row, Point dropLocation)
        {
            int height = row.Size.Height / 2;

            // get the current position of the target row
            int startIndex = row.RowInfo.Index;

            if (dropLocation.Y > height)
            {
                startIndex++;
            }

            return startIndex;
        }

        /// <summary>
        /// Moves the selected rows to the drop point when the drag starts and ends in the same
        /// grid. Only row drags are handled. A drop on another grid is marked handled but changes
        /// nothing.
        /// </summary>
        private void dragDropService_PreviewDragDrop(object sender, RadDropEventArgs e)
        {
            GridDataRowElement row = e.DragInstance as GridDataRowElement;
            if (row == null)
            {
                return;
            }

            RadItem hitTarget = e.HitTarget as RadItem;
            RadGridView targetGrid = hitTarget.ElementTree.Control as RadGridView;
            RadGridView sourceGrid = row.ElementTree.Control as RadGridView;
            // A hit whose element tree is not hosted in a RadGridView leaves the event unhandled.
            if (targetGrid == null)
            {
                return;
            }
            e.Handled = true;
            if (targetGrid == sourceGrid)
            {
                e.Handled = true;

                GridDataRowElement targetRow = hitTarget as Telerik.WinControls.UI.GridDataRowElement;
                GridViewRowInfo targetRowInfo = targetRow?.RowInfo;
                int targetRowIndex;

                // A drop on a data row uses that row's upper or lower half. A drop elsewhere in
                // the grid, such as the empty table area or the summary row, appends the moved
                // rows after the last row.
                if (targetRow != null)
                {
                    targetRowIndex = GetTargetRowIndex(targetRow, e.DropLocation);
                }
                else
                {
                    targetRowIndex = targetGrid.RowCount;
                }

                // Retrieve the rows that are being moved  
                /* Find the symbols to move */
                uint sourceSymbolHandleAbove = 0;
                uint sourceSymbolHandleBelow = 0;

                sourceSymbolHandleAbove = (uint)(targetRowIndex > 0 ? (targetGrid.Rows[targetRowIndex - 1].DataBoundItem as CSymbolGridItemPhys).Handle : 0);
                sourceSymbolHandleBelow = (uint)(targetRowIndex < targetGrid.Rows.Count ? (targetGrid.Rows[targetRowIndex].DataBoundItem as CSymbolGridItemPhys).Handle : 0);

                // The dragged rows are kept apart from the clipboard, so a cut waiting to be
                // pasted stays there.
                List<CSymbolGridItemPhys> draggedSymbols = new List<CSymbolGridItemPhys>();

                // The selection is copied into a list before any reordering, so the loop below
                // does not walk the grid's selection while rows are being moved.
                foreach (Telerik.WinControls.UI.GridViewRowInfo tmpItem in sourceGrid.SelectedRows)
                {
                    draggedSymbols.Add(tmpItem.DataBoundItem as CSymbolGridItemPhys);
                }

                // now do the re-ordering and update the list accordingly
                int selectedRowIndex = targetRowIndex;

                // BeginUpdate and EndUpdate group the whole series of remove and insert calls into
                // one grid refresh.
                gridViewSymbols.BeginUpdate();

                // Worked example: the list is A,B,C,D and B is dragged to index 3, between C and
                // D. B's index 1 is below 3, so the target becomes 2. Removing B gives A,C,D, and
                // inserting at 2 gives A,C,B,D. The target then advances to 3, so the next dragged
                // item lands after B and the selection keeps its order.
                foreach (var tmpCopy in draggedSymbols)
                {
                    // Removing an item that sits above the target shifts the target index down by
                    // one, so the index follows it and the rows land at the drop point.
                    if (symbolTable.IndexOf(tmpCopy) < targetRowIndex) targetRowIndex--;
                    symbolTable.Remove(tmpCopy);
                    symbolTable.Insert(targetRowIndex++, tmpCopy);

                    // Each moved item is checked again and refreshed from the driver with the flag
                    // true, the same way ListAction_Duplicate treats new copies.
                    ValidatePhysAddress(tmpCopy, tmpCopy.FullAddress);
                    UpdateSymbolEntryFromDrvSymbol(tmpCopy, true);
                    
                }

                gridViewSymbols.EndUpdate();
                // This index works because targetRowIndex has advanced once for each moved item.
                // In the example it is 3, and 3 minus 1 gives row 2, which holds B.
                AdaptOurHeightToHeightOfGridView();

                // The first moved row becomes current.
                gridViewSymbols.CurrentRow = gridViewSymbols.Rows[targetRowIndex - draggedSymbols.Count];

            }



        }

        private void dragDropService_PreviewDragOver(object sender, RadDragOverEventArgs e)
        {
            // Drags that do not come from a grid row are ignored, and CanDrop is left as it is.
            if (!(e.DragInstance is GridDataRowElement))
            {
                return;
            }
            // A drop is allowed on a data row, on the table element (the empty area below the
            // rows) or on a summary row. All other targets refuse it.
            if ((e.HitTarget is Telerik.WinControls.UI.GridDataRowElement) ||
                (e.HitTarget is Telerik.WinControls.UI.GridTableElement) ||
                (e.HitTarget is Telerik.WinControls.UI.GridSummaryRowElement))
            {
                e.CanDrop = true;
            }
            else
            {
                e.CanDrop = false;
            }
        }

        /// <summary>
        /// Nothing happens here unless the dragged element is a grid data row.
        /// </summary>
        private void dragDropService_PreviewDragHint(object sender, PreviewDragHintEventArgs e)
        {
            GridDataRowElement row = e.DragInstance as GridDataRowElement;

            if (row == null)
            {
                return;
            }

            GridViewRowInfo rowInfo = e.DragInstance.GetDataContext() as GridViewRowInfo;
        }
        #endregion

        #region drag and drop helper functions

        /// <summary>
        /// The grid item gets sortIndex as its LinkForward. Then a temporary CICSDrvSymbol that
        /// carries only the item's handle checks the LinkForward value through
        /// ValidatePropertyValue, with false as the first argument.
        /// </summary>
        private void SetSortIndex(CSymbolGridItemPhys gridSymbolItem, uint sortIndex)
        {
            gridSymbolItem.LinkForward = sortIndex;
            CICSDrvSymbol symbol = new CICSDrvSymbol();
            symbol.Handle = (int)gridSymbolItem.Handle;
            symbol.ValidatePropertyValue(false, (() => symbol.LinkForward), sortIndex);
        }
        #endregion
        #region handling of the backend-binding
        /// <summary>
        /// The item is read at e.NewIndex before the list removes it, and the backend symbol with
        /// that handle is removed. While ignoreListChangeEvent is set, as it is during
        /// UpdateSymbolTable, the backend is left alone.
        /// </summary>
        private void symbolTable_ItemRemoving(object sender, ListChangedEventArgs e)
        {
            // if we have changes, that would cause a binginglist action, but the changes are caused by updating the table not by external means, then ignore this event
            if (ignoreListChangeEvent == false)
            {
                // get the item that is gonna be removed
                CSymbolGridItemPhys tmpGridItem = symbolTable[e.NewIndex];
                driverOrChannelOrDevice.RemoveSymbol(tmpGridItem.Handle);
            }
        }

        /// <summary>
        /// Only ItemAdded does anything here: the added row gets a matching backend symbol. No
        /// other change type is acted on, and while ignoreListChangeEvent is set nothing at all is
        /// done.
        /// </summary>
        private void symbolTable_ListChanged(object sender, ListChangedEventArgs e)
        {
            // create the symbol
            if (ignoreListChangeEvent == false)
            {
                if (e.ListChangedType == ListChangedType.ItemAdded)
                {
                    // make sure that when the last item gets added a new item suddenly appears at the end of the gridview
                    if (e.NewIndex == gridViewSymbols.RowCount - 1)
                    {
                        // When the new item is the last row, the view scrolls down one large step
                        // so the new row can be seen.
                        gridViewSymbols.TableElement.VScrollBar.PerformLargeIncrement(1);
                    }
                    // The neighbours' handles tell the backend where to place the new symbol, with
                    // 0 meaning there is no neighbour on that side. Example: an item inserted at
                    // index 0 of three items gets backward 0 and forward equal to the handle of
                    // the item now at index 1.
                    CSymbolGridItemPhys symbolGridItem = symbolTable[e.NewIndex];

                    // try to figure out whether we have to insert the entry somewhere in the middle of the list
                    uint backwardIndex = (uint)(e.NewIndex > 0 ? symbolTable[e.NewIndex - 1].Handle : 0);
                    uint forwardIndex = (uint)(e.NewIndex < symbolTable.Count - 1 ? symbolTable[e.NewIndex + 1].Handle : 0);


                    // now create symbol at the backend
                    if (!CreateNewSymbolAtBackground(symbolGridItem, symbolGridItem.SymbolName, backwardIndex, forwardIndex))
                    {
                        // newsymbol was not created successfully --> probably duplicate symbol
                        // show error message
                        RadMessageBox.Show(this, Properties.Strings.ErrorSymbolDuplicate, Properties.Strings.CaptionSymbolDuplicate, MessageBoxButtons.OK, RadMessageIcon.Exclamation);
                        // The failed row stays in the grid with HasICSDrvCounterpart false, which
                        // records that no backend symbol exists for it.
                        symbolGridItem.HasICSDrvCounterpart = false;
                    }
                    else
                    {
                        symbolGridItem.HasICSDrvCounterpart = true;
                    }
                }
                else if (e.ListChangedType == ListChangedType.ItemDeleted)
                {
                }
            }
        }


        #endregion
        /// <summary>
        /// Throws away the current list and builds a new one from every symbol the backend reports,
        /// in backend order. Returns false after logging if any step throws. With no
        /// driverOrChannelOrDevice, the list stays empty and true is returned.
        /// </summary>
        private bool GetSymbolTable()
        {
            bool retVal = true;
            try
            {
                List<uint> containedSymbolHandles = new List<uint>();
                List<string> containedSymbolNames = new List<string>();

                symbolTable = new BindListWithRemoving<CSymbolGridItemPhys>(new BindingList<CSymbolGridItemPhys>());
                if (driverOrChannelOrDevice != null)
                {
                    // The backend fills two parallel lists. The name at each position belongs to
                    // the handle at the same position, and the counter below pairs them.
                    driverOrChannelOrDevice.GetSymbols("", false, ref containedSymbolHandles, ref containedSymbolNames);
                    int counter = 0;
                    string currentSymbol = string.Empty; ;

                    if (containedSymbolHandles != null)
                    {
                        foreach (uint symbolHandle in containedSymbolHandles)
                        {
                            currentSymbol = containedSymbolNames[counter++];
                            CSymbolGridItemPhys symbolEntry = new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice, currentSymbol);

                            symbolEntry.Handle = symbolHandle;
                            // The item is filled from the backend with the flag false. This list's
                            // change handlers were not hooked here, so the Add calls do not send
                            // the symbols back to the backend.
                            UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);
                            symbolTable.Add(symbolEntry);

                        }
                        // ResetBindings makes bound views reload the whole list once, after all
                        // items have been added.
                        symbolTable.ResetBindings();
                        AdaptOurHeightToHeightOfGridView();
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Brings the existing list in line with the backend without rebuilding it: handles new on
        /// the backend are added, and handles gone from the backend are removed.
        /// ignoreListChangeEvent stays set for the whole merge, so these edits are not sent back to
        /// the backend. The finally block clears the flag on every path, including after a logged
        /// exception.
        /// </summary>
        private bool UpdateSymbolTable()
        {
            bool retVal = true;
            List<uint> containedSymbolHandles;
            List<string> containedSymbolIds;
            string currentSymbol;

            try
            {
                CSymbolGridItemPhys symbolEntry;


                containedSymbolHandles = new List<uint>();
                containedSymbolIds = new List<string>();


                if (driverOrChannelOrDevice != null)
                {
                    driverOrChannelOrDevice.GetSymbols("", false, ref containedSymbolHandles, ref containedSymbolIds);

                    currentSymbol = string.Empty;

                    if (containedSymbolHandles != null)
                    {
                        // temporarily disable list changed event handling
                        ignoreListChangeEvent = true;

                        List<uint> handles = new List<uint>();

                        foreach (var tmpItem in symbolTable)
                        {
                            handles.Add(tmpItem.Handle);
                        }

                        // Except gives distinct handles that are in one list but not the other.
                        // Example: a table holding {1,2,3} and a backend reporting {2,3,4} give
                        // new = {4} and old = {1}.
                        List<uint> handlesOnlyNew = containedSymbolHandles.Except(handles).ToList();
                        List<uint> handlesOnlyOld = handles.Except(containedSymbolHandles).ToList();

                        foreach (uint handle in handlesOnlyNew)
                        {
                            // The name is found at the position where the handle first appears in
                            // the backend's handle list.
                            symbolEntry = new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice, containedSymbolIds[containedSymbolHandles.IndexOf(handle)]);
                            symbolEntry.Handle = handle;
                            UpdateSymbolEntryFromDrvSymbol(symbolEntry, false);

                            // if there was a changed in the backend, the ui needs reordering
                            int insertAt = symbolTable.Count;
                            // A new item whose LinkForward matches a handle already in the table
                            // is placed just before that item. If no item matches, insertAt stays
                            // at Count and the item goes to the end. A LinkForward of 0 always
                            // appends.
                            if (symbolEntry.LinkForward != 0)
                            {
                                var following = symbolTable.FirstOrDefault(X => X.Handle == symbolEntry.LinkForward);
                                if (following != null)
                                    insertAt = symbolTable.IndexOf(following);
                            }

                            if (symbolEntry.LinkForward == 0)
                            {
                                symbolTable.Add(symbolEntry);
                            }
                            else
                            {
                                symbolTable.Insert(insertAt, symbolEntry);
                            }
                        }

                        // Handles that are no longer on the backend drop their rows. A handle that
                        // matches no row is skipped.
                        foreach (uint symbolHandle in handlesOnlyOld)
                        {
                            var removedSymbol = symbolTable.FirstOrDefault(X => X.Handle == symbolHandle);
                            if (removedSymbol != null)
                                symbolTable.Remove(removedSymbol);
                        }


                        symbolTable.ResetBindings();
                        AdaptOurHeightToHeightOfGridView();
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
                retVal = false;;
            }
            finally
            {
                ignoreListChangeEvent = false;
            }
            return retVal;
        }
        #region event handling
        /// <summary>
        /// Prepares the active editor for the column about to be edited. Each branch compares the
        /// column's FieldName with the name that gridViewSymbols.GetPropertyName gives for a
        /// property of symbolEntryHelper, a throwaway item used only for these comparisons.
        /// Exceptions are logged and not rethrown, so the edit still goes ahead.
        /// </summary>
        private void gridViewSymbols_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            CSymbolGridItemPhys symbolEntryHelper = new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice); ;
            CSymbolGridItemPhys selectedItem = e.Row.DataBoundItem as CSymbolGridItemPhys;

            try
            {
                if (e.Row is GridViewDataRowInfo)
                {

                    // A RowIndex of -1 is treated as editing the new row, and the last row becomes
                    // current.
                    if (e.RowIndex == -1)
                    {
                        gridViewSymbols.CurrentRow = gridViewSymbols.Rows[gridViewSymbols.Rows.Count - 1];
                    }

                    if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.EguTypeStr))
                    {
                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;

                        // The EGU type, device, data block and memory area columns each fill their
                        // drop-down through their own loader.
                        LoadDropDownListWithEguTypes(editorElement);
                    }
                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.DeviceName))
                    {
                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;

                        LoadDropDownListWithDevices(editorElement);
                    }
                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.DataBlockName))
                    {
                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;

                        LoadDropDownListWithDataBlocks(editorElement);
                    }
                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.MemAreaStr))
                    {
                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;

                        LoadDropDownListWithMemAreas(editorElement);
                    }
                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.ByteIndex))
                    {
                        // The byte index spinner is limited to the range that the selected item
                        // itself reports.
                        GridSpinEditor editor = gridViewSymbols.ActiveEditor as GridSpinEditor;

                        editor.MinValue = selectedItem.ByteIndexMin;
                        editor.MaxValue = selectedItem.ByteIndexMax;
                    }
                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.BitNo))
                    {
                        // Bit numbers may run from 0 to the selected item's BitNoMax.
                        GridSpinEditor editor = gridViewSymbols.ActiveEditor as GridSpinEditor;

                        editor.MinValue = 0;
                        editor.MaxValue = selectedItem.BitNoMax;
                    }
                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.DataTypeString))
                    {
                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;

                        // Which data-type list appears depends on the EGU type. Analog items get
                        // array or scalar types depending on ValueType, digital items get digital
                        // types, and string items get string types plus the string popup. Any
                        // other EGU type leaves the list as it was.
                        switch (selectedItem.EguType)
                        {
                            case EEguType.egu_A:
                                if (selectedItem.ValueType == EValueType.isArray)
                                {
                                    LoadDropDownListWithAnalogArrayDataTypes(editorElement);
                                }
                                else
                                {
                                    LoadDropDownListWithAnalogScalarDataTypes(editorElement);
                                }
                                AddOrRemoveArrayPopup(selectedItem);
                                break;

                            case EEguType.egu_D:
                                LoadDropDownListWithDigitalDataTypes(editorElement);
                                AddOrRemoveArrayPopup(selectedItem);
                                break;

                            case EEguType.egu_X:
                                LoadDropDownListWithStringDataTypes(editorElement);
                                AddOrRemoveStringPopup(selectedItem.DataTypeNum);
                                break;

                        }

                        // because this control has some rendering issues, I try to get rid of that phenomenon
                        if (gridViewSymbols.CurrentCell.Children.Count >= 2)
                        {
                            gridViewSymbols.CurrentCell.Children.RemoveAt(0);
                        }
                    }

                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.SignalCondName))
                    {
                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;
                        // Sorting is switched off, so the signal conditions appear in the order
                        // the loader adds them.
                        editorElement.SortStyle = Telerik.WinControls.Enumerations.SortStyle.None;

                        // The signal condition popup is offered only when the item already has a
                        // condition with a nonzero ParamSetId.
                        if (selectedItem.SignalCond != null && selectedItem.SignalCond.ParamSetId != 0)
                        {
                            AddOrRemoveSigCondPopup(selectedItem);
                        }

                        CICSDrv.EDataTypeNum_t dataType = selectedItem.DataTypeNum;
                        LoadDropDownListWithSignalConditions(editorElement, selectedItem, dataType);
                    }

                    else if (e.Column.FieldName == this.gridViewSymbols.GetPropertyName(() => symbolEntryHelper.HardwareOptionName))
                    {

                        RadDropDownListEditor editor = gridViewSymbols.ActiveEditor as RadDropDownListEditor;
                        RadDropDownListEditorElement editorElement = editor.EditorElement as RadDropDownListEditorElement;
                        // As with signal conditions, sorting is switched off so the order of the
                        // hardware options is kept.
                        editorElement.SortStyle = Telerik.WinControls.Enumerations.SortStyle.None;

                        CICSDrv.EDataTypeNum_t dataType = selectedItem.DataTypeNum;
                        LoadDropDownListWithHwos(editorElement, selectedItem, dataType);
                    }


                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }   // void gridViewSymbols_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)



        /// <summary>
        /// The new empty symbol goes at the current row's index, which pushes the current row down
        /// one place. With no current row, it goes to the top.
        /// </summary>
        private void ListAction_InsertAbove(object sender, System.EventArgs e)
        {
            CSymbolGridItemPhys newSymbol = new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice);
            // make sure validation is started right upon adding the item
            newSymbol.PropertyChanged += new PropertyChangedEventHandler(symbolEntry_PropertyChanged);

            if (gridViewSymbols.CurrentRow != null)
            {
                SymbolTable.Insert(gridViewSymbols.CurrentRow.Index, newSymbol);
            }
            else
            {
                SymbolTable.Insert(0, newSymbol);
            }
            AdaptOurHeightToHeightOfGridView();
        }

        /// <summary>
        /// The new symbol goes directly after the current row, or at the end when there is no
        /// current row.
        /// </summary>
        private void ListAction_InsertBelow(object sender, System.EventArgs e)
        {
            CSymbolGridItemPhys newSymbol = new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice);
            // make sure validation is started right upon adding the item
            newSymbol.PropertyChanged += new PropertyChangedEventHandler(symbolEntry_PropertyChanged);
            if (gridViewSymbols.CurrentRow != null)
            {
                SymbolTable.Insert(gridViewSymbols.CurrentRow.Index + 1, newSymbol);
            }
            else
            {
                SymbolTable.Add(newSymbol);
            }
            AdaptOurHeightToHeightOfGridView();
        }


        /// <summary>
        /// Returns a copy of copySrc with handle 0 and a name that no other symbol in SymbolTable
        /// uses. The copy is not added to the table here.
        /// </summary>
        private CSymbolGridItemPhys ListActionHelper_DuplicateSymbol(CSymbolGridItemPhys copySrc)
        {
            CSymbolGridItemPhys duplicatedSymbol = copySrc.Clone() as CSymbolGridItemPhys;
            // remove the handle in order to avoid overwriting the original symbol in the table
            duplicatedSymbol.Handle = 0;

            // generate suitable new symbol name
            string refSymbol = duplicatedSymbol.SymbolName;
            string newSymbolName = "";
            bool hasNumberSuffix = false;
            int suffixNumber = 0;
            int suffixOffset;
            int posString = refSymbol.Length - 1;

            while (posString >= 0 && char.IsDigit(refSymbol.Substring(posString, 1).Last())) posString--;

            // Example: "Temp12" leaves posString at 3, so the prefix is "Temp" and the suffix
            // number is 12. A name such as "Valve" has no digit suffix, so its suffix number
            // starts at 0.
            if (posString < refSymbol.Length - 1)
            {
                hasNumberSuffix = true;
                suffixNumber = Convert.ToInt32(refSymbol.Substring(posString + 1));
            }

            // The number is raised until the name is free. "Temp12" tries "Temp13", then "Temp14"
            // if "Temp13" is taken. "Valve" gets "Valve_1", "Valve_2" and so on. An all-digit name
            // such as "123" has an empty prefix and becomes "124". An empty name becomes "_1".
            do
            {
                suffixNumber++;
                if (hasNumberSuffix)
                    newSymbolName = String.Format("{0}{1}", refSymbol.Substring(0, posString + 1), suffixNumber);
                else
                    newSymbolName = String.Format("{0}_{1}", refSymbol, suffixNumber);

            } while (SymbolTable.FirstOrDefault(X => X.SymbolName == newSymbolName) != null);


            // set the unique name
            duplicatedSymbol.SymbolName = newSymbolName;

            return (duplicatedSymbol);
        }

        /// <summary>
        /// Copies go right after the row that comes last in SelectedRows, one after another in
        /// selection order. Each copy is inserted before the next one is named, so later copies
        /// also avoid the names of earlier ones.
        /// </summary>
        private void ListAction_Duplicate(object sender, System.EventArgs e)
        {
            if (gridViewSymbols.SelectedRows != null)
            {
                int currentIndex = gridViewSymbols.SelectedRows.Last().Index + 1;
                List<CSymbolGridItemPhys> tmpEntryItems = new List<CSymbolGridItemPhys>();
                // The items are gathered first so the inserts below do not change the selection
                // while it is being read.
                foreach (Telerik.WinControls.UI.GridViewDataRowInfo tmpItem in gridViewSymbols.SelectedRows)
                {
                    tmpEntryItems.Add(tmpItem.DataBoundItem as CSymbolGridItemPhys);
                }

                foreach (CSymbolGridItemPhys tmpEntry in tmpEntryItems)
                {
                    // insert duplicated symbol
                    CSymbolGridItemPhys newSymbol = ListActionHelper_DuplicateSymbol(tmpEntry);
                    newSymbol.PropertyChanged += new PropertyChangedEventHandler(symbolEntry_PropertyChanged);
                    SymbolTable.Insert(currentIndex++, newSymbol);

                    // Each copy is checked and refreshed from the driver the same way a dropped
                    // row is.
                    ValidatePhysAddress(newSymbol, newSymbol.FullAddress);
                    UpdateSymbolEntryFromDrvSymbol(newSymbol, true);
                }
                AdaptOurHeightToHeightOfGridView();
            }
        }

        /// <summary>
        /// A new empty symbol is appended with the validation handler attached, as the insert
        /// actions do.
        /// </summary>
        private void ListAction_Append(object sender, System.EventArgs e)
        {
            CSymbolGridItemPhys newSymbol = new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice);

            if (newSymbol != null)
            {
                newSymbol.PropertyChanged += new PropertyChangedEventHandler(symbolEntry_PropertyChanged);
                SymbolTable.Add(newSymbol);
                AdaptOurHeightToHeightOfGridView();
            }
        }

        /// <summary>
        /// Removes every selected symbol in one batched update. If the table ends up empty, a new
        /// symbol with an empty name is added so the grid always keeps at least one row.
        /// </summary>
        private void ListAction_Delete(object sender, System.EventArgs e)
        {
            if (gridViewSymbols.SelectedRows != null)
            {
                List<CSymbolGridItemPhys> symbolsToDelete = new List<CSymbolGridItemPhys>();
                foreach (Telerik.WinControls.UI.GridViewDataRowInfo tmpItem in gridViewSymbols.SelectedRows)
                {
                    symbolsToDelete.Add(tmpItem.DataBoundItem as CSymbolGridItemPhys);
                }
                gridViewSymbols.BeginUpdate();
                foreach (CSymbolGridItemPhys tmpAddr in symbolsToDelete)
                {
                    SymbolTable.Remove(tmpAddr);
                }

                // generate a new empty symbol, if the current symbol table is empty
                if (SymbolTable.Count == 0)
                {
                    // This placeholder is added without the PropertyChanged handler that the
                    // insert and append actions attach.
                    SymbolTable.Add(new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice, ""));
                }
                gridViewSymbols.EndUpdate();
                AdaptOurHeightToHeightOfGridView();
            }
        }

        /// <summary>
        /// The selected symbols are moved into symbolClipBoard, the last action is recorded as a
        /// cut, and the paste-above menu entry is enabled. Then the symbols are removed from the
        /// table. They stay in the clipboard after removal, ready to be pasted. As with delete, an
        /// emptied table gets one blank row.
        /// </summary>
        private void ListAction_Cut(object sender, System.EventArgs e)
        {
            if (gridViewSymbols.SelectedRows != null)
            {
                // Clearing first means a cut replaces whatever an earlier cut or copy left in the
                // clipboard.
                symbolClipBoard.Clear();
                foreach (Telerik.WinControls.UI.GridViewDataRowInfo tmpItem in gridViewSymbols.SelectedRows)
                {
                    symbolClipBoard.Add(tmpItem.DataBoundItem as CSymbolGridItemPhys);
                }

                lastClipboardAction = EClipboardActions.cut;

                ctMenu.Items.FirstOrDefault(X => X.Name == SYMBOL_ROW_CONTEXT_ITEM_PASTE_ABOVE).Enabled = true;

                gridViewSymbols.BeginUpdate();

                foreach (CSymbolGridItemPhys tmpAddr in symbolClipBoard)
                {
                    SymbolTable.Remove(tmpAddr);
                }
                // generate a new empty symbol, if the current symbol table is empty
                if (SymbolTable.Count == 0)
                {
                    SymbolTable.Add(new CSymbolGridItemPhys(driver, parent, driverOrChannelOrDevice, ""));
                }
                gridViewSymbols.EndUpdate();
                AdaptOurHeightToHeightOfGridView();
            }
        }

        /// <summary>
        /// Only the plain-text format is routed to ListAction_Copy. Copying in other formats is not
        /// changed here.
        /// </summary>
        private void gridViewSymbols_Copying(object sender, Telerik.WinControls.UI.GridViewClipboardEventArgs e)
        {
            // properly format text copy (tab delimieted instead of comma delimited)
            if (e.Format == "Text")
            {
                ListAction_Copy(sender, new System.EventArgs());
            }
        }

        #endregion
    }  // class

} // namespace
