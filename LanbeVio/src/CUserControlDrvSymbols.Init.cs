/*
 * Builds a themed grid control for editing a list of symbol rows. The constructor adds a
 * right-click menu (duplicate, insert above or below, append, cut, copy, paste, delete), hooks
 * drag-and-drop previews and swaps in a custom data-row behavior. InitializeData must then be
 * called once the parent form and driver exist. It finds the owning channel, device and first data
 * block, and loads signal-condition and hardware-option lists into static lists shared by all grid
 * items. It then binds the symbol table to the grid, checks each row's address and subscribes to
 * row, device-name and server events. The Initialization flag stays true from construction until
 * InitializeData finishes, and its setter needs the popup editors that InitializeData creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ICSErrorLogger;
using ICSDrvClassLibrary;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Data;
using LanbeVio.Properties;

namespace LanbeVio { 
    public partial class CUserControlDrvSymbols : UserControl {
        /// <summary>
        /// Default column set, built by OR-ing EGridColumns flags, so column maps are bit sets and
        /// a caller can add or remove single columns with | and &amp;~.
        /// </summary>
        public const EGridColumns GridColumnsBase = EGridColumns.ValidityIconColumn | EGridColumns.EguTypeColumn | EGridColumns.SymbolNameColumn |
                                                EGridColumns.PhysAddressColumn | EGridColumns.CurrentValueColumn;
        /// <summary>
        /// Names given to the context menu items built in the constructor, so each item can be
        /// found by Name instead of by its position in ctMenu.Items.
        /// </summary>
        protected const string SYMBOL_ROW_CONTEXT_ITEM_APPEND = "SYMBOL_APPEND";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_DUPLICATE = "SYMBOL_DUPLICATE";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_INSERT_ABOVE = "SYMBOL_INSERT_ABOVE";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_INSERT_BELOW = "SYMBOL_INSERT_BELOW";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_DELETE = "SYMBOL_DELETE";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_CUT = "SYMBOL_CUT";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_PASTE_ABOVE = "SYMBOL_PASTE_ABOVE";
        protected const string SYMBOL_ROW_CONTEXT_ITEM_COPY = "SYMBOL_COPY";

        /// <summary>
        /// Name used for the placeholder row that InitializeData adds when the symbol table is
        /// empty.
        /// </summary>
        private const string SN_DUMMY = "";

        /// <summary>
        /// List bound to the grid: either loaded by GetSymbolTable in InitializeData or handed in
        /// by the caller, in which case this control adds no Removing or ListChanged handlers to
        /// it.
        /// </summary>
        private BindListWithRemoving<CSymbolGridItemPhys> symbolTable;

        /// <summary>
        /// Static, so one flag is shared by every instance of this control; each constructor resets
        /// it to false for all of them.
        /// </summary>
        private static bool ignoreListChangeEvent;
        private List<CSymbolGridItemPhys> backingSymbolList;
        /// <summary>
        /// Rows held by cut and copy; it starts empty, which is why the paste menu item starts
        /// disabled.
        /// </summary>
        private List<CSymbolGridItemPhys> symbolClipBoard;

        private List<ICSDrvClassLibrary.CSigCondEntry> signalCondList;
        private List<ICSDrvClassLibrary.CHwoEntry> hwoList;

        private CFormPopUpEditors popUpEditors;

        private ICSDrvClassLibrary.CICSDrvObjectsWhSymbolList driverOrChannelOrDevice;
        private CICSFormMain parent;
        private ICSDrvClassLibrary.CICSDrv driver;

        public Telerik.WinControls.UI.RadGridView gridViewSymbols;
        private Telerik.WinControls.UI.RadDropDownList dropDownList1;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private System.Windows.Forms.Timer timerWatch;

        EClipboardActions lastClipboardAction = EClipboardActions.none;
        CSymbolWatchHeaderCellElement symbolWatchHeaderCell = null;
        /// <summary>
        /// True from construction until the finally block of InitializeData sets it to false
        /// through the Initialization property.
        /// </summary>
        bool initialization = true;
        bool suppressChangingEvent = false;

        RadContextMenu ctMenu = new RadContextMenu();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Device objects whose ObjectsNameChanged event already has a handler from this control,
        /// so a device shared by many rows is subscribed only once.
        /// </summary>
        List<ICSDrvClassLibrary.CICSDrvObjectBase> objectNameChangedEventSubscriberList;

        /// <summary>
        /// Set only by InitializeData: device when the owner is a device, channel for a device or
        /// channel owner, dataBlock when that channel's first device has a physical first data
        /// block; all stay null for other owners.
        /// </summary>
        ICSDrvClassLibrary.CICSDrvDevice device = null;
        ICSDrvClassLibrary.CICSDrvChannel channel = null;
        ICSDrvClassLibrary.CICSDrvDataBlockPhys dataBlock = null;

        public CUserControlDrvSymbols() {
            ThemeResolutionService.ApplyThemeToControlTree(this, "GalvaVanThemeDefault");

            InitializeComponent();
            
            // Caps the control at 800 by 500; InitializeData later takes the grid's maximum height
            // from this value.
            MaximumSize = new System.Drawing.Size( 800, 500);
       
            // Both the panel and its PanelElement get the same RGB color.
            radPanel1.BackColor = System.Drawing.Color.FromArgb(51, 102, 153);
            radPanel1.PanelElement.BackColor = System.Drawing.Color.FromArgb(51, 102, 153);


            // Each menu item gets a Name constant, a Click handler, a 24x24 icon drawn before the
            // text, and is added in the order it appears in the menu.
            RadMenuItem radMenuItem = new RadMenuItem(Strings.DuplicateSymbol);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_DUPLICATE;
            radMenuItem.Click += new EventHandler(ListAction_Duplicate);
            radMenuItem.Image = IconsSymbolEditor.Duplicate_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);

            radMenuItem = new RadMenuItem(Strings.InsertSymbolAbove);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_INSERT_ABOVE;
            radMenuItem.Click += new EventHandler(ListAction_InsertAbove);
            radMenuItem.Image = IconsSymbolEditor.Insert_above_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);

            radMenuItem = new RadMenuItem(Strings.InsertSymbolBelow);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_INSERT_BELOW;
            radMenuItem.Click += new EventHandler(ListAction_InsertBelow);
            radMenuItem.Image = IconsSymbolEditor.Insert_below_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);

            radMenuItem = new RadMenuItem(Strings.AppendSymbol);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_APPEND;
            radMenuItem.Click += new EventHandler(ListAction_Append);
            radMenuItem.Image = IconsSymbolEditor.Append_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);

            ctMenu.Items.Add(new RadMenuSeparatorItem());

            radMenuItem = new RadMenuItem(Strings.SymbolCut);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_CUT;
            radMenuItem.Click += new EventHandler(ListAction_Cut);
            radMenuItem.Image = IconsSymbolEditor.List_Cut_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);

            radMenuItem = new RadMenuItem(Strings.SymbolCopy);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_COPY;
            radMenuItem.Click += new EventHandler(ListAction_Copy);
            radMenuItem.Image = IconsSymbolEditor.List_Copy_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);

            radMenuItem = new RadMenuItem(Strings.SymbolPaste);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_PASTE_ABOVE;
            radMenuItem.Click += new EventHandler(ListAction_Paste);
            radMenuItem.Image = IconsSymbolEditor.List_Paste_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            // Paste starts disabled because the clipboard list is still empty at this point.
            radMenuItem.Enabled = false;

            ctMenu.Items.Add(radMenuItem);

            ctMenu.Items.Add(new RadMenuSeparatorItem());

            radMenuItem = new RadMenuItem(Strings.DeleteSymbol);

            radMenuItem.Name = SYMBOL_ROW_CONTEXT_ITEM_DELETE;
            radMenuItem.Click += new EventHandler(ListAction_Delete);
            radMenuItem.Image = IconsSymbolEditor.Delete_24x24;
            radMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;

            ctMenu.Items.Add(radMenuItem);


            // The grid's own drag-drop service raises these preview events while rows are dragged,
            // so the handlers can check or change each drag step.
            RadDragDropService dragDropService = gridViewSymbols.GridViewElement.GetService<RadDragDropService>();
            dragDropService.PreviewDragStart += new EventHandler<PreviewDragStartEventArgs>(dragDropService_PreviewDragStart);
            dragDropService.PreviewDragDrop += new EventHandler<RadDropEventArgs>(dragDropService_PreviewDragDrop);
            dragDropService.PreviewDragOver += new EventHandler<RadDragOverEventArgs>(dragDropService_PreviewDragOver);
            dragDropService.PreviewDragHint += new EventHandler<PreviewDragHintEventArgs>(dragDropService_PreviewDragHint);


            // The registered data-row behavior is removed before CRowSelectionGridBehavior is
            // registered, so data rows use only the custom one.
            BaseGridBehavior behavior = gridViewSymbols.GridBehavior as BaseGridBehavior;
            
            behavior.UnregisterBehavior(typeof(GridViewDataRowInfo));
            behavior.RegisterBehavior(typeof(GridViewDataRowInfo), new CRowSelectionGridBehavior());
            
            symbolClipBoard = new List<CSymbolGridItemPhys>();

            objectNameChangedEventSubscriberList = new List<ICSDrvClassLibrary.CICSDrvObjectBase>();

            timerWatch.Tick += new EventHandler(timerWatch_Tick);
            ignoreListChangeEvent = false;
        }

        public BindListWithRemoving<CSymbolGridItemPhys> SymbolTable {
            get { return this.symbolTable; }
            set { this.symbolTable = value; }
        }

        /// <summary>
        /// The setter also passes the value to popUpEditors, so it can only be set after
        /// InitializePopupEditors has run.
        /// </summary>
        bool Initialization {
            set {
                initialization = value;
                popUpEditors.Initialization = value;
            }
            get {
                return initialization;
            }
        }

        /// <summary>
        /// Binds the control to a driver and owner object and loads the grid; symbolTable is null
        /// when this control should load and track the table itself.
        /// </summary>
        public void InitializeData(CICSFormMain parent, ICSDrvClassLibrary.CICSDrv driver, EGridColumns columnMap, 
                                   ICSDrvClassLibrary.CICSDrvObjectBase driverOrChannelOrDevice,
                                   BindListWithRemoving<CSymbolGridItemPhys> symbolTable = null) {
            // Result of GetSymbolTable; it stays true when a table is passed in, so passed-in rows
            // are still checked below.
            bool b = true;
            List<string> strList = new List<string>();
            List<string> strList2 = new List<string>();


            this.parent = parent;
            this.driver = driver;
            // The as-cast leaves the field null when the owner is not a
            // CICSDrvObjectsWhSymbolList.
            this.driverOrChannelOrDevice = driverOrChannelOrDevice as ICSDrvClassLibrary.CICSDrvObjectsWhSymbolList;

            // A device leads to its own channel, a channel is used as is, and any other owner
            // (such as the driver) sets neither.
            if (driverOrChannelOrDevice is ICSDrvClassLibrary.CICSDrvDevice) {
                device = driverOrChannelOrDevice as ICSDrvClassLibrary.CICSDrvDevice;
                channel = device.Channel;
            }
            else if (driverOrChannelOrDevice is ICSDrvClassLibrary.CICSDrvChannel) {
                channel = driverOrChannelOrDevice as ICSDrvClassLibrary.CICSDrvChannel;
            }

            // Each level is checked before it is indexed, so a channel with no devices or a first
            // device with no data blocks leaves dataBlock null; the as-cast also gives null for a
            // non-physical block.
            if (channel != null && channel.DeviceList != null && channel.DeviceList.Count > 0 && 
                channel.DeviceList[0].DataBlockList != null && channel.DeviceList[0].DataBlockList.Count > 0) {

                dataBlock = channel.DeviceList[0].DataBlockList[0] as ICSDrvClassLibrary.CICSDrvDataBlockPhys;
            }

            // Upper-casing makes the check case-blind, e.g. "de-DE" becomes "DE-DE" and matches;
            // the provider is static, so it applies to every RadGridView in the process.
            if (this.parent.AppConfig.Language.ToUpper().Contains("DE")) {
                Telerik.WinControls.Localization.LocalizationProvider<RadGridLocalizationProvider>.CurrentProvider = new MyGermanRadGridLocalizationProvider();
            }

            // Must run before the finally block below, whose Initialization setter writes to
            // popUpEditors.
            InitializePopupEditors();
            SubscribeBGSPropertyValueChangeEvent();
            SubscribeBGSListChangeEvent();

            try {

                this.signalCondList = new List<ICSDrvClassLibrary.CSigCondEntry>();
                // The driver fills strList by reference; each string becomes one CSigCondEntry.
                this.driver.GetSigCondList(ref strList);

                foreach (string condString in strList) {
                    this.signalCondList.Add(new ICSDrvClassLibrary.CSigCondEntry(condString));
                }

                // Static, so every grid item reads the same list, and a later InitializeData call
                // replaces it for all of them.
                CSymbolGridItemBase.SignalCondList = signalCondList;


                this.hwoList = new List<ICSDrvClassLibrary.CHwoEntry>();
                driver.GetHardwareOptionList(ref strList2);
                
                foreach (string hardwareOption in strList2) {
                    this.hwoList.Add(new ICSDrvClassLibrary.CHwoEntry(hardwareOption));
                }

                CSymbolGridItemBase.HardwareOptionList = hwoList;

                // With no table passed in, the table is loaded here and its Removing and
                // ListChanged handlers keep the driver in step. A table passed in (the own tab)
                // is kept in step by the control that loaded it, so each change reaches the
                // driver once; while any control reloads the table, all of them ignore its changes.
                if (symbolTable == null) {
                    b = GetSymbolTable();

                    this.symbolTable.Removing += new EventHandler<ListChangedEventArgs>(symbolTable_ItemRemoving);
                    this.symbolTable.ListChanged += new ListChangedEventHandler(symbolTable_ListChanged);
                }
                else {
                    this.SymbolTable = symbolTable;
                }

                // Stops the grid redrawing while columns are built and rows are checked, until
                // EndUpdate below.
                gridViewSymbols.BeginUpdate();

                InitializeGridViewColums(columnMap);

                gridViewSymbols.DataSource = SymbolTable;

                if (b) {
                    foreach (CSymbolGridItemPhys symbolEntry in SymbolTable) {
                        if (UpdateSymbolEntryFromDrvSymbol(symbolEntry, false) == false) {
                        }

                        // Rows with no physical address, or whose DeviceObject is null, are marked
                        // invalid; the others have FullAddress checked and get a PropertyChanged
                        // handler.
                        if (!string.IsNullOrEmpty(symbolEntry.PhysAddress)) {
                            ValidatePhysAddress(symbolEntry, symbolEntry.FullAddress);

                            symbolEntry.PropertyChanged += symbolEntry_PropertyChanged;

                            if (symbolEntry.DeviceObject != null) {
                                // Many rows can point to one device, so the list keeps
                                // ObjectsNameChanged from getting several handlers for the same
                                // device.
                                if (objectNameChangedEventSubscriberList.Contains(symbolEntry.DeviceObject) == false) {
                                    symbolEntry.DeviceObject.ObjectsNameChanged +=
                                            new ICSDrvClassLibrary.ObjectsNameChangedEventHandler(symbolEntry_DeviceNameChanged);
                                    objectNameChangedEventSubscriberList.Add(symbolEntry.DeviceObject);
                                }
                            }
                            else {
                                symbolEntry.IsValid = false;
                            }
                        }
                        else {
                            symbolEntry.IsValid = false;
                        }
                    }

                    gridViewSymbols.DataSource = SymbolTable;
                    gridViewSymbols.TableElement.RowHeight = 25;

                    gridViewSymbols.VerticalScroll.Enabled = true;
                }


                // An empty table gets one placeholder row; it stays only when the new symbol has a
                // driver counterpart, and is otherwise removed at once, leaving the table empty.
                if (SymbolTable.Count == 0) {
                    CSymbolGridItemPhys symbol = new CSymbolGridItemPhys(this.driver, parent, this.driverOrChannelOrDevice, CUserControlDrvSymbols.SN_DUMMY);

                    symbol.PropertyChanged += symbolEntry_PropertyChanged;
                    SymbolTable.Add(symbol);

                    if (symbol.HasICSDrvCounterpart) {
                        AdaptOurHeightToHeightOfGridView();
                    }
                    else {
                        SymbolTable.Remove(symbol);
                    }
                }

                // The grid sizes itself to its rows but may not grow past the control's current
                // width or its 500-pixel maximum height.
                gridViewSymbols.AutoSize = true;
                gridViewSymbols.MaximumSize = new System.Drawing.Size(this.Width, this.MaximumSize.Height);
                gridViewSymbols.Width = this.Width;


                // Added only after the first sizing, so resizing during setup does not reach the
                // handler.
                this.SizeChanged += new EventHandler(CUserControlDrvSymbols_SizeChanged);

                gridViewSymbols.EndUpdate();

                // Clears the current row so the grid opens with no row selected.
                gridViewSymbols.CurrentRow = null;
            }
            catch (Exception ex) {
                // Any failure while loading is written to the log viewer and not rethrown; the
                // finally block still clears Initialization.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
            finally {
                Initialization = false;
            }
        }


        /// <summary>
        /// Creates the popup editors for this grid and hooks the changing events of the array data
        /// type, array maximum index, string length and string option editors, plus the editors'
        /// validation-success event.
        /// </summary>
        private void InitializePopupEditors() {
            popUpEditors = new CFormPopUpEditors(parent, gridViewSymbols);

            popUpEditors.dropDownListArrayPopupDataType.SelectedIndexChanging += 
                new Telerik.WinControls.UI.Data.PositionChangingEventHandler(dropDownListArrayPopupDataType_SelectedIndexChanging);
            popUpEditors.spinEditorArrayPopupMaxIndex.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(spinEditorArrayPopupMaxIndex_ValueChanging);
            popUpEditors.spinEditorStringOptionPopupStringLen.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(spinEditorStringOptionPopupStringLen_ValueChanging);
            popUpEditors.dropDownListStringOptions.SelectedIndexChanging += 
                new Telerik.WinControls.UI.Data.PositionChangingEventHandler(dropDownListStringOptions_SelectedIndexChanging);
            popUpEditors.ValidationSuccessfull += new CFormPopUpEditors.ValidationSuccEventHandler(PopUpEditors_ValidationSuccessfull);
        }

        private void SubscribeBGSPropertyValueChangeEvent() {
            // Removing the handler before adding it keeps repeated calls from stacking handlers on
            // the server, since delegates to the same method and target compare equal.
            parent.LogViewerServer.ServerObjectPropertyChanged -= new ServerObjectPropertyChangedEventHandler(Server_ObjectPropertyChanged);
            parent.LogViewerServer.ServerObjectPropertyChanged += new ServerObjectPropertyChangedEventHandler(Server_ObjectPropertyChanged);
        }

        private void SubscribeBGSListChangeEvent() {
            parent.LogViewerServer.ServerObjectListChanged -= new ServerObjectListChangedEventHandler(Server_ObjectListChanged);
            parent.LogViewerServer.ServerObjectListChanged += new ServerObjectListChangedEventHandler(Server_ObjectListChanged);
        }
    }
}
