/*
 * Refreshes the symbol grid of a driver, channel or device, and keeps it in step with server
 * events. A timer tick reads the runtime value of each symbol bound to a visible grid row and
 * writes either that value or a bad-quality text into the row's item. Server callbacks can arrive
 * on other threads, so they are re-posted to the UI thread before they rename a symbol or rebuild
 * the table for this owner. The designer setup wires the grid events and gives the watch timer a
 * 1000 ms interval, and the binding list subclass reports each removal before it happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using System.Resources;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using Telerik.WinControls.UI;


namespace LanbeVio
{
    public partial class CUserControlDrvSymbols : UserControl
    {
        ////////////////////////////////////////////////////////
        #region properties



        void timerWatch_Tick(object sender, EventArgs e)
        {
            // Any exception ends this tick silently, and rows updated earlier in the same tick
            // keep their new values.
            try
            {
                String[] valuesSymbols = new String[gridViewSymbols.TableElement.VisualRows.Count];
                // Only rows the grid has currently realised are polled, so off-screen symbols are
                // not read during a tick.
                var listOfItems = new List<CSymbolGridItemPhys>(gridViewSymbols.TableElement.VisualRows.Count);

                foreach (GridRowElement rowInfo in gridViewSymbols.TableElement.VisualRows)
                {
                    // Visual rows such as header or filter rows carry no bound item, so they are
                    // skipped rather than cast.
                    if (rowInfo.RowInfo.DataBoundItem != null)
                    {
                        listOfItems.Add((CSymbolGridItemPhys)rowInfo.RowInfo.DataBoundItem);
                    }
                }

                // One driver symbol object is reused for every row, and only its Handle is
                // re-pointed before each read.
                var symbol = new CICSDrvSymbol();
                foreach (CSymbolGridItemPhys symbolEntry in listOfItems)
                {
                    symbol.Handle = (int)(symbolEntry.Handle);
                    // A value is shown only if the runtime read succeeds, the last COM result is 0
                    // and DataQuality equals 192. Every other outcome writes the bad-quality
                    // string into the row.
                    if (symbol.GetPropertyValues("Runtime"))
                    {
                        if (symbol.Last_COM_HResult == 0)
                        {
                            if (symbol.DataQuality == 192)
                            {
                                symbolEntry.CurrentValue = symbol.CurrentValue;
                            }
                            else
                            {
                                symbolEntry.CurrentValue = Properties.Strings.QualBad;
                            }
                        }
                        else
                        {
                            symbolEntry.CurrentValue = Properties.Strings.QualBad;
                        }
                    }
                    else
                    {
                        symbolEntry.CurrentValue = Properties.Strings.QualBad;
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion

        ////////////////////////////////////////////////////////
        #region CICSDrvObjectsServerEventHandler

        private delegate bool ObjectListChangedHelper(Object sender, CServerObjectListChangedEventArgs e);
        private delegate bool ObjectPropertyChangedHelper(Object sender, CServerObjectPropertyChangedEventArgs e);

        private bool Server_ObjectPropertyChanged(object sender, CServerObjectPropertyChangedEventArgs e)
        {
            if (!IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    // BeginInvoke queues this same handler on the UI thread and returns at once.
                    // On that second pass InvokeRequired is false, so the else branch runs, and
                    // the caller gets true without waiting.
                    this.BeginInvoke(new ObjectPropertyChangedHelper(Server_ObjectPropertyChanged), new object[] { sender, e });
                }
                else
                {
                    try
                    {
                        // For example, "Drv1.Temp" splits into "Drv1" and "Temp". "A.B.C" gives
                        // three parts and is ignored by the count check.
                        string[] objectNames = e.ObjectName.Split('.');
                        if (objectNames.Count() == 2)
                        {
                            if (objectNames[0] == driverOrChannelOrDevice.Name)
                            {
                                // Only the first entry whose SymbolName equals the part after the
                                // dot is changed, and its name becomes the new property value. If
                                // nothing matches, nothing happens.
                                CSymbolGridItemPhys symbolEntry = symbolTable.FirstOrDefault(X => X.SymbolName == objectNames[1]);
                                if (symbolEntry != null)
                                    symbolEntry.SymbolName = e.PropertyValue;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CErrorLogger.LogException(ex);
                    }
                }
            }

            // The handler returns true on every path, including when the control is disposed or an
            // exception was logged.
            return true;
        }

        private bool Server_ObjectListChanged(object sender, CServerObjectListChangedEventArgs e)
        {
            if (!IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new ObjectListChangedHelper(Server_ObjectListChanged), new object[] { sender, e });
                }
                else
                {
                    try
                    {
                        // Events for other owners are ignored. Insert, Remove and Update all
                        // rebuild the whole table instead of patching single rows.
                        if (e.Owner == driverOrChannelOrDevice.Name)
                        {
                            uint symbolId = 0;
                            Trace.WriteLine($"LanbeVio:: Server_ObjectListChanged!");

                            switch (e.ListOperation)
                            {
                                case CServerObjectListChangedEventArgs.EAction.Insert:

                                    UpdateSymbolTable();
                                    break;

                                case CServerObjectListChangedEventArgs.EAction.Remove:

                                    UpdateSymbolTable();
                                    break;

                                case CServerObjectListChangedEventArgs.EAction.Update:
                                    // no best fix, refresh to avoid misplaced symbols
                                    UpdateSymbolTable();
                                    break;

                                // An unknown operation is only traced, and the table is left as it
                                // is.
                                default:

                                    Trace.WriteLine($"LanbeVio::Server_ObjectListChanged: Unknown list action!");

                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CErrorLogger.LogException(ex);
                    }
                }
            }

            return true;
        }

        #endregion

        ////////////////////////////////////////////////////////
        #region init 

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the watch timer created in InitializeComponent, so disposing it
            // here also disposes the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUserControlDrvSymbols));
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            this.gridViewSymbols = new Telerik.WinControls.UI.RadGridView();
            this.dropDownList1 = new Telerik.WinControls.UI.RadDropDownList();
            this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
            this.timerWatch = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSymbols)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSymbols.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPanel1)).BeginInit();
            this.radPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridViewSymbols
            // 
            resources.ApplyResources(this.gridViewSymbols, "gridViewSymbols");
            this.gridViewSymbols.MasterTemplate.AddNewRowPosition = Telerik.WinControls.UI.SystemRowPosition.Bottom;
            this.gridViewSymbols.MasterTemplate.AllowAddNewRow = false;
            this.gridViewSymbols.MasterTemplate.AllowRowReorder = true;
            this.gridViewSymbols.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.gridViewSymbols.MasterTemplate.EnableFiltering = true;
            this.gridViewSymbols.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.gridViewSymbols.Name = "gridViewSymbols";
            this.gridViewSymbols.RootElement.MaxSize = new System.Drawing.Size(0, 400);
            this.gridViewSymbols.ShowGroupPanel = false;
            this.gridViewSymbols.CreateCell += new Telerik.WinControls.UI.GridViewCreateCellEventHandler(this.gridViewSymbols_CreateCell);
            this.gridViewSymbols.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gridViewSymbols_ViewCellFormatting);
            this.gridViewSymbols.EditorRequired += new Telerik.WinControls.UI.EditorRequiredEventHandler(this.gridViewSymbols_EditorRequired);
            this.gridViewSymbols.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.gridViewSymbols_CellBeginEdit);
            this.gridViewSymbols.CellEditorInitialized += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gridViewSymbols_CellEditorInitialized);
            this.gridViewSymbols.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gridViewSymbols_CellEndEdit);
            this.gridViewSymbols.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.gridViewSymbols_ValueChanging);
            this.gridViewSymbols.CellValidating += new Telerik.WinControls.UI.CellValidatingEventHandler(this.gridViewSymbols_CellValidating);
            this.gridViewSymbols.CellValidated += new Telerik.WinControls.UI.CellValidatedEventHandler(this.gridViewSymbols_CellValidated);
            this.gridViewSymbols.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.gridViewSymbols_ContextMenuOpening);
            this.gridViewSymbols.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.gridViewSymbols_DataBindingComplete);
            this.gridViewSymbols.Copying += new Telerik.WinControls.UI.GridViewClipboardEventHandler(this.gridViewSymbols_Copying);
            this.gridViewSymbols.VisibleChanged += new EventHandler(this.gridViewSymbols_VisibleChanged);
            this.gridViewSymbols.Enter += new System.EventHandler(gridViewSymbols_Enter);
            // 
            // dropDownList1
            // 
            resources.ApplyResources(this.dropDownList1, "dropDownList1");
            this.dropDownList1.Name = "dropDownList1";
            // 
            // radPanel1
            // 
            this.radPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.radPanel1.Controls.Add(this.gridViewSymbols);
            resources.ApplyResources(this.radPanel1, "radPanel1");
            this.radPanel1.Name = "radPanel1";
            // 
            // timerWatch
            // 
            this.timerWatch.Interval = 1000;
            // 
            // CUserControlDrvSymbols
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.radPanel1);
            this.Name = "CUserControlDrvSymbols";
            this.Leave += new System.EventHandler(this.UserControlDrvSymbols_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSymbols.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSymbols)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radPanel1)).EndInit();
            this.radPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Each member is a distinct power of two, so columns can be combined. For example,
        /// SymbolNameColumn | CurrentValueColumn = 4 + 16384 = 16388.
        /// </summary>
        [System.Flags]
        public enum EGridColumns : int
        {
            ValidityIconColumn = 1,
            EguTypeColumn = 2,
            SymbolNameColumn = 4,
            DeviceNameColumn = 8,
            DataBlockNameColumn = 16,
            PhysAddressColumn = 32,
            MemAreaColumn = 64,
            DataTypeColumn = 128,
            DbNoColumn = 256,
            ObNoColumn = 512,
            ByteIndexColumn = 1024,
            BitNoColumn = 2048,
            SignalCondColumn = 4096,
            HardwareOptionColumn = 8192,
            CurrentValueColumn = 16384
        }

        enum EClipboardActions
        {
            none,
            copy,
            cut,
            paste
        }
    }
    /// <summary>
    /// Raises Removing before an item leaves the list, unlike ListChanged, which fires afterwards.
    /// </summary>
    public class BindListWithRemoving<T> : BindingList<T>
    {
        public event EventHandler<ListChangedEventArgs> Removing;

        public BindListWithRemoving(IList<T> list) : base(list) { }

        protected override void RemoveItem(int index)
        {
            // The event fires before base.RemoveItem, so handlers can still read the item at
            // index. It is raised with ItemDeleted and that index.
            Removing?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
            base.RemoveItem(index);
        }

        public bool IsRemovingEventHandlerRegistered(Delegate prospectiveHandler)
        {
            if (this.Removing != null)
            {
                foreach (Delegate existingHandler in this.Removing.GetInvocationList())
                {
                    // Delegate equality compares target and method, so a newly built delegate for
                    // the same method on the same object counts as registered.
                    if (existingHandler == prospectiveHandler)
                        return true;
                }
            }
            return false;
        }
    }
}
