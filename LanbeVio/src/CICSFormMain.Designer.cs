namespace LanbeVio
{
    partial class CICSFormMain
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerStatusUpdate = new System.Windows.Forms.Timer(this.components);
            this.timerDoubleClick = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            // ribbon: backstage, quick access toolbar, tab 'Configuration'
            this.ribbonBar = new Telerik.WinControls.UI.RadRibbonBar();
            this.backstageViewMain = new Telerik.WinControls.UI.RadRibbonBarBackstageView();
            this.backstageButtonItemNewOnline = new Telerik.WinControls.UI.BackstageButtonItem();
            this.backstageButtonItemOpeOnline = new Telerik.WinControls.UI.BackstageButtonItem();
            this.backstageButtonItemSaveOnline = new Telerik.WinControls.UI.BackstageButtonItem();
            this.backstageButtonItemSaveAsOnline = new Telerik.WinControls.UI.BackstageButtonItem();
            this.backstageButtonItemCloseOnline = new Telerik.WinControls.UI.BackstageButtonItem();
            this.backstageTabItemOptions = new Telerik.WinControls.UI.BackstageTabItem();
            this.backstageTabItemHelp = new Telerik.WinControls.UI.BackstageTabItem();
            this.backstageButtonItemExit = new Telerik.WinControls.UI.BackstageButtonItem();
            this.buttonElementQuickAccessToolbarNew = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementQuickAccessToolbarOpen = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementQuickAccessToolbarSave = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementQuickAccessToolbarSaveAs = new Telerik.WinControls.UI.RadButtonElement();
            this.ribbonTab1 = new Telerik.WinControls.UI.RibbonTab();
            this.ribbonBarGroupObjects = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.ribbonBarGroupActions = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.ribbonBarGroupDriver = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.ribbonBarGroupOPCUA = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.ribbonBarGroupHelp = new Telerik.WinControls.UI.RadRibbonBarGroup();
            this.buttonElementRibbonActionChannelAdd = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionDeviceAdd = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionDataBlockAdd = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionEdit = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionAppend = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionInsertAbove = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionInsertBelow = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionDuplicate = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionDelete = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionDriverConnected = new Telerik.WinControls.UI.RadButtonElement();
            this.toggleButtonElementRibbonActionDriverStart = new Telerik.WinControls.UI.RadToggleButtonElement();
            this.toggleButtonElementRibbonActionDriverStop = new Telerik.WinControls.UI.RadToggleButtonElement();
            this.buttonElementRibbonActionCounterReset = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementOPCUAConnected = new Telerik.WinControls.UI.RadButtonElement();
            this.buttonElementRibbonActionOPCUARestart = new Telerik.WinControls.UI.RadButtonElement();
            this.ribbonBtnHelpAbout = new Telerik.WinControls.UI.RadButtonElement();
            this.ribbonBtnOnlineHelp = new Telerik.WinControls.UI.RadButtonElement();

            // backstage pages: options and help
            this.splitContainerOptions = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanelOptionsLeft = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanelOptionsRight = new Telerik.WinControls.UI.SplitPanel();
            this.toggleButtonOptionsGeneral = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsSetupAdvanced = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsSetupRunMode = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsSetupPaths = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsSetupLogging = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsDriver = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsCertificate = new Telerik.WinControls.UI.RadToggleButton();
            this.toggleButtonOptionsTrustList = new Telerik.WinControls.UI.RadToggleButton();
            this.scrollablePanelRight = new Telerik.WinControls.UI.RadScrollablePanel();
            this.splitContainerHelp = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanelHelpLeft = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanelHelpRight = new Telerik.WinControls.UI.SplitPanel();
            this.btnHelpAbout = new Telerik.WinControls.UI.RadButton();
            this.btnHelpOnline = new Telerik.WinControls.UI.RadButton();
            this.btnHelpHomepage = new Telerik.WinControls.UI.RadButton();
            this.btnHelpSupport = new Telerik.WinControls.UI.RadButton();

            // work area: object tree | dock over the log lists
            this.splitContainerMain = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanelTree = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanelWork = new Telerik.WinControls.UI.SplitPanel();
            this.splitContainerWork = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanelDock = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanelMessages = new Telerik.WinControls.UI.SplitPanel();
            this.treeViewCommandBar = new Telerik.WinControls.UI.RadCommandBar();
            this.treeViewCommandBarRow = new Telerik.WinControls.UI.CommandBarRowElement();
            this.treeViewCommandBarStrip = new Telerik.WinControls.UI.CommandBarStripElement();
            this.treeViewCommandBarDropDownListView = new Telerik.WinControls.UI.CommandBarDropDownList();
            this.treeViewObjects = new Telerik.WinControls.UI.RadTreeView();
            this.dock = new Telerik.WinControls.UI.Docking.RadDock();
            this.pageViewMessageLists = new Telerik.WinControls.UI.RadPageView();
            this.pageViewPageLogViewer = new Telerik.WinControls.UI.RadPageViewPage();
            this.pageViewPageUnresAddresses = new Telerik.WinControls.UI.RadPageViewPage();
            this.panelLogViewerButtons = new Telerik.WinControls.UI.RadPanel();
            this.btnLogViewerError = new Telerik.WinControls.UI.RadToggleButton();
            this.btnLogViewerWarning = new Telerik.WinControls.UI.RadToggleButton();
            this.btnLogViewerInformation = new Telerik.WinControls.UI.RadToggleButton();
            this.btnLogViewerDebug1 = new Telerik.WinControls.UI.RadToggleButton();
            this.logViewerButtonPausePlay = new Telerik.WinControls.UI.RadToggleButton();
            this.btnLogViewerClear = new Telerik.WinControls.UI.RadButton();
            this.gridViewMessageList = new Telerik.WinControls.UI.RadGridView();
            this.panelUnresAddressButtons = new Telerik.WinControls.UI.RadPanel();
            this.btnUnresAddressListRefresh = new Telerik.WinControls.UI.RadButton();
            this.btnUnresAddressListClear = new Telerik.WinControls.UI.RadButton();
            this.lblUnresAddressListEntries = new Telerik.WinControls.UI.RadLabel();
            this.gridViewUnresIOAddresses = new Telerik.WinControls.UI.RadGridView();
            this.progressBar = new Telerik.WinControls.UI.RadProgressBar();

            // tree context menus
            this.ctMenuRoot = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.ctMenuChannel = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.ctMenuDevice = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.ctMenuDataBlock = new Telerik.WinControls.UI.RadContextMenu(this.components);

            this.SuspendLayout();

            //
            // timers and dialogs
            //
            this.timerStatusUpdate.Interval = 1000;
            this.timerDoubleClick.Interval = DOUBLE_CLICK_TIME;
            this.openFileDialog.Filter = "S7A configuration (*.S7A)|*.S7A|CSV file (*.CSV)|*.CSV|All files (*.*)|*.*";
            this.saveFileDialog.Filter = "S7A configuration (*.S7A)|*.S7A|CSV file (*.CSV)|*.CSV";
            this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);

            //
            // backstage
            //
            this.backstageButtonItemNewOnline.Text = "New";
            this.backstageButtonItemNewOnline.Click += new System.EventHandler(this.backstageButtonItemNewOnline_Click);
            this.backstageButtonItemOpeOnline.Text = "Open";
            this.backstageButtonItemOpeOnline.Click += new System.EventHandler(this.backstageButtonItemOpeOnline_Click);
            this.backstageButtonItemSaveOnline.Text = "Save";
            this.backstageButtonItemSaveOnline.Click += new System.EventHandler(this.backstageButtonItemSaveOnline_Click);
            this.backstageButtonItemSaveAsOnline.Text = "Save as";
            this.backstageButtonItemSaveAsOnline.Click += new System.EventHandler(this.backstageButtonItemSaveAsOnline_Click);
            this.backstageButtonItemCloseOnline.Text = "Close";
            this.backstageButtonItemCloseOnline.Click += new System.EventHandler(this.backstageButtonItemCloseOnline_Click);
            this.backstageTabItemOptions.Text = "Options";
            this.backstageTabItemHelp.Text = "Help";
            this.backstageButtonItemExit.Text = "Exit";
            this.backstageButtonItemExit.Click += new System.EventHandler(this.backstageButtonItemExit_Click);
            this.backstageViewMain.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.backstageButtonItemNewOnline,
                this.backstageButtonItemOpeOnline,
                this.backstageButtonItemSaveOnline,
                this.backstageButtonItemSaveAsOnline,
                this.backstageButtonItemCloseOnline,
                this.backstageTabItemOptions,
                this.backstageTabItemHelp,
                this.backstageButtonItemExit});

            //
            // backstage page 'Options': the option buttons and the panel that shows the chosen page
            //
            this.toggleButtonOptionsGeneral.Text = "General";
            this.toggleButtonOptionsGeneral.Click += new System.EventHandler(this.toggleButtonGeneral_Click);
            this.toggleButtonOptionsSetupAdvanced.Text = "Advanced";
            this.toggleButtonOptionsSetupAdvanced.Click += new System.EventHandler(this.toggleButtonOptionsSetupAdvanced_Click);
            this.toggleButtonOptionsSetupRunMode.Text = "Run mode";
            this.toggleButtonOptionsSetupRunMode.Click += new System.EventHandler(this.toggleButtonOptionsSetupRunMode_Click);
            this.toggleButtonOptionsSetupPaths.Text = "Paths";
            this.toggleButtonOptionsSetupPaths.Click += new System.EventHandler(this.toggleButtonOptionsSetupPaths_Click);
            this.toggleButtonOptionsSetupLogging.Text = "Logging";
            this.toggleButtonOptionsSetupLogging.Click += new System.EventHandler(this.toggleButtonOptionsSetupLogging_Click);
            this.toggleButtonOptionsDriver.Text = "OPC UA server";
            this.toggleButtonOptionsDriver.Enabled = false;
            this.toggleButtonOptionsDriver.Click += new System.EventHandler(this.toggleButtonOptionsDriver_Click);
            this.toggleButtonOptionsCertificate.Text = "Certificate";
            this.toggleButtonOptionsCertificate.Enabled = false;
            this.toggleButtonOptionsCertificate.Click += new System.EventHandler(this.toggleButtonOptionsCertificate_Click);
            this.toggleButtonOptionsTrustList.Text = "Trust list";
            this.toggleButtonOptionsTrustList.Enabled = false;
            this.toggleButtonOptionsTrustList.Click += new System.EventHandler(this.toggleButtonOptionsTrustList_Click);
            Telerik.WinControls.UI.RadToggleButton[] optionButtons = new Telerik.WinControls.UI.RadToggleButton[] {
                this.toggleButtonOptionsTrustList, this.toggleButtonOptionsCertificate, this.toggleButtonOptionsDriver,
                this.toggleButtonOptionsSetupLogging, this.toggleButtonOptionsSetupPaths, this.toggleButtonOptionsSetupRunMode,
                this.toggleButtonOptionsSetupAdvanced, this.toggleButtonOptionsGeneral };
            foreach (Telerik.WinControls.UI.RadToggleButton optionButton in optionButtons)
            {
                optionButton.Dock = System.Windows.Forms.DockStyle.Top;
                optionButton.Height = 36;
                this.splitPanelOptionsLeft.Controls.Add(optionButton);
            }
            this.scrollablePanelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollablePanelRight.SizeChanged += new System.EventHandler(this.scrollablePanelRight_SizeChanged);
            this.splitPanelOptionsRight.Controls.Add(this.scrollablePanelRight);
            this.splitContainerOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerOptions.SplitPanels.AddRange(new Telerik.WinControls.UI.SplitPanel[] { this.splitPanelOptionsLeft, this.splitPanelOptionsRight });
            this.splitPanelOptionsLeft.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanelOptionsLeft.SizeInfo.AbsoluteSize = new System.Drawing.Size(200, 0);
            this.backstageTabItemOptions.Page.Controls.Add(this.splitContainerOptions);

            //
            // backstage page 'Help': about, online help, homepage and support; the about panel shows on the right
            //
            this.btnHelpAbout.Text = "About";
            this.btnHelpAbout.Click += new System.EventHandler(this.btnHelpAbout_Click);
            this.btnHelpOnline.Text = "Online help";
            this.btnHelpOnline.Click += new System.EventHandler(this.ribbonBtnOnlineHelp_Click);
            this.btnHelpHomepage.Text = "Homepage";
            this.btnHelpHomepage.Click += new System.EventHandler(this.ribbonHelpBtnICSHomepage_Click);
            this.btnHelpSupport.Text = "Support";
            this.btnHelpSupport.Click += new System.EventHandler(this.btnHelpSupport_Click);
            foreach (Telerik.WinControls.UI.RadButton helpButton in new Telerik.WinControls.UI.RadButton[] { this.btnHelpSupport, this.btnHelpHomepage, this.btnHelpOnline, this.btnHelpAbout })
            {
                helpButton.Dock = System.Windows.Forms.DockStyle.Top;
                helpButton.Height = 36;
                this.splitPanelHelpLeft.Controls.Add(helpButton);
            }
            this.splitContainerHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerHelp.SplitPanels.AddRange(new Telerik.WinControls.UI.SplitPanel[] { this.splitPanelHelpLeft, this.splitPanelHelpRight });
            this.splitPanelHelpLeft.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanelHelpLeft.SizeInfo.AbsoluteSize = new System.Drawing.Size(200, 0);
            this.backstageTabItemHelp.Page.Controls.Add(this.splitContainerHelp);

            //
            // quick access toolbar
            //
            this.buttonElementQuickAccessToolbarNew.Text = "New";
            this.buttonElementQuickAccessToolbarNew.Click += new System.EventHandler(this.buttonElementQuickAccessToolbarNew_Click);
            this.buttonElementQuickAccessToolbarOpen.Text = "Open";
            this.buttonElementQuickAccessToolbarOpen.Click += new System.EventHandler(this.buttonElementQuickAccessToolbarOpen_Click);
            this.buttonElementQuickAccessToolbarSave.Text = "Save";
            this.buttonElementQuickAccessToolbarSave.Click += new System.EventHandler(this.buttonElementQuickAccessToolbarSave_Click);
            this.buttonElementQuickAccessToolbarSaveAs.Text = "Save as";
            this.buttonElementQuickAccessToolbarSaveAs.Click += new System.EventHandler(this.buttonElementQuickAccessToolbarSaveAs_Click);

            //
            // ribbon tab 'Configuration'
            //
            this.buttonElementRibbonActionChannelAdd.Text = "Add channel";
            this.buttonElementRibbonActionChannelAdd.Click += new System.EventHandler(this.buttonElementRibbonActionChannelAdd_Click);
            this.buttonElementRibbonActionDeviceAdd.Text = "Add device";
            this.buttonElementRibbonActionDeviceAdd.Click += new System.EventHandler(this.buttonElementRibbonActionDeviceAdd_Click);
            this.buttonElementRibbonActionDataBlockAdd.Text = "Add data block";
            this.buttonElementRibbonActionDataBlockAdd.Click += new System.EventHandler(this.buttonElementRibbonActionDataBlockAdd_Click);
            this.ribbonBarGroupObjects.Text = "Objects";
            this.ribbonBarGroupObjects.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.buttonElementRibbonActionChannelAdd,
                this.buttonElementRibbonActionDeviceAdd,
                this.buttonElementRibbonActionDataBlockAdd});
            this.buttonElementRibbonActionEdit.Text = "Edit";
            this.buttonElementRibbonActionEdit.Click += new System.EventHandler(this.buttonElementRibbonActionEdit_Click);
            this.buttonElementRibbonActionAppend.Text = "Append";
            this.buttonElementRibbonActionAppend.Click += new System.EventHandler(this.buttonElementRibbonActionAppend_Click);
            this.buttonElementRibbonActionInsertAbove.Text = "Insert above";
            this.buttonElementRibbonActionInsertAbove.Click += new System.EventHandler(this.buttonElementRibbonActionInsertAbove_Click);
            this.buttonElementRibbonActionInsertBelow.Text = "Insert below";
            this.buttonElementRibbonActionInsertBelow.Click += new System.EventHandler(this.buttonElementRibbonActionInsertBelow_Click);
            this.buttonElementRibbonActionDuplicate.Text = "Duplicate";
            this.buttonElementRibbonActionDuplicate.Click += new System.EventHandler(this.buttonElementRibbonActionDuplicate_Click);
            this.buttonElementRibbonActionDelete.Text = "Delete";
            this.buttonElementRibbonActionDelete.Click += new System.EventHandler(this.buttonElementRibbonActionDelete_Click);
            this.ribbonBarGroupActions.Text = "Actions";
            this.ribbonBarGroupActions.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.buttonElementRibbonActionEdit,
                this.buttonElementRibbonActionAppend,
                this.buttonElementRibbonActionInsertAbove,
                this.buttonElementRibbonActionInsertBelow,
                this.buttonElementRibbonActionDuplicate,
                this.buttonElementRibbonActionDelete});
            this.buttonElementRibbonActionDriverConnected.Text = "Disconnected";
            this.toggleButtonElementRibbonActionDriverStart.Text = "Start";
            this.toggleButtonElementRibbonActionDriverStart.Click += new System.EventHandler(this.toggleButtonElementRibbonActionDriverStart_Click);
            this.toggleButtonElementRibbonActionDriverStop.Text = "Stop";
            this.toggleButtonElementRibbonActionDriverStop.Click += new System.EventHandler(this.toggleButtonElementRibbonActionDriverStop_Click);
            this.buttonElementRibbonActionCounterReset.Text = "Reset counters";
            this.buttonElementRibbonActionCounterReset.Click += new System.EventHandler(this.buttonElementRibbonActionCounterReset_Click);
            this.ribbonBarGroupDriver.Text = "Driver";
            this.ribbonBarGroupDriver.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.buttonElementRibbonActionDriverConnected,
                this.toggleButtonElementRibbonActionDriverStart,
                this.toggleButtonElementRibbonActionDriverStop,
                this.buttonElementRibbonActionCounterReset});
            this.buttonElementOPCUAConnected.Text = "Disconnected";
            this.buttonElementRibbonActionOPCUARestart.Text = "Reload server";
            this.buttonElementRibbonActionOPCUARestart.Enabled = false;
            this.buttonElementRibbonActionOPCUARestart.Click += new System.EventHandler(this.buttonElementRibbonActionOPCUARestart_Click_1);
            this.ribbonBarGroupOPCUA.Text = "OPC UA server";
            this.ribbonBarGroupOPCUA.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.buttonElementOPCUAConnected,
                this.buttonElementRibbonActionOPCUARestart});
            this.ribbonBtnHelpAbout.Text = "About";
            this.ribbonBtnHelpAbout.Click += new System.EventHandler(this.ribbonBtnHelpAbout_Click);
            this.ribbonBtnOnlineHelp.Text = "Help";
            this.ribbonBtnOnlineHelp.Click += new System.EventHandler(this.RibbonBarHelpButton_Click);
            this.ribbonBarGroupHelp.Text = "Help";
            this.ribbonBarGroupHelp.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.ribbonBtnOnlineHelp,
                this.ribbonBtnHelpAbout});
            this.ribbonTab1.Text = "Configuration";
            this.ribbonTab1.Items.AddRange(new Telerik.WinControls.RadItem[] {
                this.ribbonBarGroupObjects,
                this.ribbonBarGroupActions,
                this.ribbonBarGroupDriver,
                this.ribbonBarGroupOPCUA,
                this.ribbonBarGroupHelp});

            //
            // ribbonBar
            //
            this.ribbonBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribbonBar.Name = "ribbonBar";
            this.ribbonBar.Text = "S7ADIDW";
            this.ribbonBar.ApplicationMenuStyle = Telerik.WinControls.UI.ApplicationMenuStyle.BackstageView;
            this.ribbonBar.BackstageControl = this.backstageViewMain;
            this.ribbonBar.CommandTabs.AddRange(new Telerik.WinControls.RadItem[] { this.ribbonTab1 });
            this.ribbonBar.QuickAccessToolBarItems.AddRange(new Telerik.WinControls.RadItem[] {
                this.buttonElementQuickAccessToolbarNew,
                this.buttonElementQuickAccessToolbarOpen,
                this.buttonElementQuickAccessToolbarSave,
                this.buttonElementQuickAccessToolbarSaveAs});

            //
            // object tree with its command bar (expand/collapse)
            //
            this.treeViewCommandBarDropDownListView.SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.treeViewCommandBarDropDownListView_SelectedIndexChanging);
            this.treeViewCommandBarStrip.Items.AddRange(new Telerik.WinControls.UI.RadCommandBarBaseItem[] { this.treeViewCommandBarDropDownListView });
            this.treeViewCommandBarRow.Strips.AddRange(new Telerik.WinControls.UI.CommandBarStripElement[] { this.treeViewCommandBarStrip });
            this.treeViewCommandBar.Rows.AddRange(new Telerik.WinControls.UI.CommandBarRowElement[] { this.treeViewCommandBarRow });
            this.treeViewCommandBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.treeViewObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewObjects.Name = "treeViewObjects";
            this.treeViewObjects.AllowDragDrop = true;
            this.treeViewObjects.ShowNodeToolTips = true;
            this.treeViewObjects.ItemHeight = TREE_VIEW_ITEM_HEIGHT;
            this.treeViewObjects.Initialized += new System.EventHandler(this.treeViewObjects_Initialized);
            this.treeViewObjects.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewObjects_MouseDown);
            this.treeViewObjects.NodeMouseClick += new Telerik.WinControls.UI.RadTreeView.TreeViewEventHandler(this.treeViewObjects_NodeMouseClick);
            this.treeViewObjects.NodeMouseDoubleClick += new Telerik.WinControls.UI.RadTreeView.TreeViewEventHandler(this.treeViewObjects_NodeMouseDoubleClick);
            this.treeViewObjects.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.treeViewObjects_ToolTipTextNeeded);
            this.treeViewObjects.SelectedNodeChanging += new Telerik.WinControls.UI.RadTreeView.RadTreeViewCancelEventHandler(this.treeViewObjects_SelectedNodeChanging);
            this.treeViewObjects.SelectedNodesChanged += new Telerik.WinControls.UI.RadTreeView.TreeViewEventHandler(this.treeViewObjects_SelectedNodesChanged);
            this.treeViewObjects.NodeExpandedChanging += new Telerik.WinControls.UI.RadTreeView.RadTreeViewCancelEventHandler(this.treeViewObjects_NodeExpandedChanging);
            this.treeViewObjects.NodeFormatting += new Telerik.WinControls.UI.TreeNodeFormattingEventHandler(this.treeViewObjects_NodeFormatting);
            this.treeViewObjects.ItemDrag += new Telerik.WinControls.UI.RadTreeView.TreeViewEventHandler(this.treeViewObjects_ItemDrag);
            this.treeViewObjects.DragEnded += new Telerik.WinControls.UI.RadTreeView.TreeViewDragEventHandler(this.treeViewObjects_DragEnded);
            this.treeViewObjects.Enter += new System.EventHandler(this.treeViewObjects_Enter);
            this.treeViewObjects.TreeViewElement.DragDropService.PreviewDragOver += new System.EventHandler<Telerik.WinControls.RadDragOverEventArgs>(this.TreeViewDragDropService_PreviewDragOver);
            this.splitPanelTree.Controls.Add(this.treeViewObjects);
            this.splitPanelTree.Controls.Add(this.treeViewCommandBar);
            this.splitPanelTree.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanelTree.SizeInfo.AbsoluteSize = new System.Drawing.Size(300, 0);

            //
            // tree context menus: root adds channels; channel, device and data block edit their kind
            //
            this.ctMenuRoot.Items.Add(CreateTreeMenuItem(Properties.Strings.AddChannel, this.radContextMenuTreeView_ObjectAdd_Click));
            this.ctMenuChannel.Items.AddRange(new Telerik.WinControls.RadItem[] {
                CreateTreeMenuItem(Properties.Strings.EditChannel, this.radContextMenuTreeView_ObjectEdit_Click),
                CreateTreeMenuItem(Properties.Strings.AddDevice, this.radContextMenuTreeView_ObjectAdd_Click),
                CreateTreeMenuItem(Properties.Strings.AppendChannel, this.radContextMenuTreeView_ObjectAppend_Click),
                CreateTreeMenuItem(Properties.Strings.InsertChannelAbove, this.radContextMenuTreeView_ObjectInsertAbove_Click),
                CreateTreeMenuItem(Properties.Strings.InsertChannelBelow, this.radContextMenuTreeView_ObjectInsertBelow_Click),
                CreateTreeMenuItem(Properties.Strings.DuplicateChannel, this.radContextMenuTreeView_ObjectDuplicate_Click),
                CreateTreeMenuItem(Properties.Strings.DeleteChannel, this.radContextMenuTreeView_ObjectDelete_Click)});
            this.ctMenuDevice.Items.AddRange(new Telerik.WinControls.RadItem[] {
                CreateTreeMenuItem(Properties.Strings.EditDevice, this.radContextMenuTreeView_ObjectEdit_Click),
                CreateTreeMenuItem(Properties.Strings.AddDataBlock, this.radContextMenuTreeView_ObjectAdd_Click),
                CreateTreeMenuItem(Properties.Strings.AppendDevice, this.radContextMenuTreeView_ObjectAppend_Click),
                CreateTreeMenuItem(Properties.Strings.InsertDeviceAbove, this.radContextMenuTreeView_ObjectInsertAbove_Click),
                CreateTreeMenuItem(Properties.Strings.InsertDeviceBelow, this.radContextMenuTreeView_ObjectInsertBelow_Click),
                CreateTreeMenuItem(Properties.Strings.DuplicateDevice, this.radContextMenuTreeView_ObjectDuplicate_Click),
                CreateTreeMenuItem(Properties.Strings.DeleteDevice, this.radContextMenuTreeView_ObjectDelete_Click)});
            this.ctMenuDataBlock.Items.AddRange(new Telerik.WinControls.RadItem[] {
                CreateTreeMenuItem(Properties.Strings.EditDataBlock, this.radContextMenuTreeView_ObjectEdit_Click),
                CreateTreeMenuItem(Properties.Strings.AppendDataBlock, this.radContextMenuTreeView_ObjectAppend_Click),
                CreateTreeMenuItem(Properties.Strings.InsertDataBlockAbove, this.radContextMenuTreeView_ObjectInsertAbove_Click),
                CreateTreeMenuItem(Properties.Strings.InsertDataBlockBelow, this.radContextMenuTreeView_ObjectInsertBelow_Click),
                CreateTreeMenuItem(Properties.Strings.DuplicateDataBlock, this.radContextMenuTreeView_ObjectDuplicate_Click),
                CreateTreeMenuItem(Properties.Strings.DeleteDataBlock, this.radContextMenuTreeView_ObjectDelete_Click)});

            //
            // dock
            //
            this.dock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dock.Name = "dock";
            this.dock.DockWindowAdded += new Telerik.WinControls.UI.Docking.DockWindowEventHandler(this.dock_DockWindowAdded);
            this.dock.DockWindowClosing += new Telerik.WinControls.UI.Docking.DockWindowCancelEventHandler(this.dock_DockWindowClosing);
            this.dock.ActiveWindowChanged += new Telerik.WinControls.UI.Docking.DockWindowEventHandler(this.dock_ActiveWindowChanged);
            this.dock.DockStateChanged += new Telerik.WinControls.UI.Docking.DockWindowEventHandler(this.dock_DockStateChanged);
            this.dock.FloatingWindowCreated += new System.EventHandler<Telerik.WinControls.UI.Docking.FloatingWindowEventArgs>(this.dock_FloatingWindowCreated);
            this.dock.ContextMenuService.ContextMenuDisplaying += new Telerik.WinControls.UI.Docking.ContextMenuDisplayingEventHandler(this.dockWindowContextMenuService_ContextMenuDisplaying);
            this.splitPanelDock.Controls.Add(this.dock);

            //
            // log viewer page: level filters, pause, clear and the message grid
            //
            this.btnLogViewerError.Text = string.Format(Properties.Strings.LogViewerBtnError, 0);
            this.btnLogViewerError.Image = IconsFormMain.Error;
            this.btnLogViewerWarning.Text = string.Format(Properties.Strings.LogViewerBtnWarning, 0);
            this.btnLogViewerWarning.Image = IconsFormMain.Warning;
            this.btnLogViewerInformation.Text = string.Format(Properties.Strings.LogViewerBtnInfo, 0);
            this.btnLogViewerInformation.Image = IconsFormMain.Info;
            this.btnLogViewerDebug1.Text = string.Format(Properties.Strings.LogViewerBtnDebug1, 0);
            this.btnLogViewerDebug1.Image = IconsFormMain.Srv_Debug1;
            foreach (Telerik.WinControls.UI.RadToggleButton filterButton in new Telerik.WinControls.UI.RadToggleButton[] { this.btnLogViewerError, this.btnLogViewerWarning, this.btnLogViewerInformation, this.btnLogViewerDebug1 })
            {
                filterButton.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
                filterButton.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.btnLogViewerFilterToggle_ToggleStateChanging);
            }
            this.logViewerButtonPausePlay.Text = Properties.Strings.Pause;
            this.logViewerButtonPausePlay.Image = IconsFormMain.Pause;
            this.logViewerButtonPausePlay.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.logViewerButtonPausePlay_ToggleStateChanged);
            this.btnLogViewerClear.Text = "Clear";
            this.btnLogViewerClear.Click += new System.EventHandler(this.btnLogViewerClear_Click);
            foreach (System.Windows.Forms.Control logButton in new System.Windows.Forms.Control[] { this.btnLogViewerClear, this.logViewerButtonPausePlay, this.btnLogViewerDebug1, this.btnLogViewerInformation, this.btnLogViewerWarning, this.btnLogViewerError })
            {
                logButton.Dock = System.Windows.Forms.DockStyle.Left;
                logButton.Width = 110;
                this.panelLogViewerButtons.Controls.Add(logButton);
            }
            this.panelLogViewerButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelLogViewerButtons.Height = 30;
            this.gridViewMessageList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridViewMessageList.Name = "gridViewMessageList";
            this.gridViewMessageList.ReadOnly = true;
            this.pageViewPageLogViewer.Name = "pageViewPageLogViewer";
            this.pageViewPageLogViewer.Text = Properties.Strings.EventViewer;
            this.pageViewPageLogViewer.Controls.Add(this.gridViewMessageList);
            this.pageViewPageLogViewer.Controls.Add(this.panelLogViewerButtons);

            //
            // unresolved I/O addresses page
            //
            this.btnUnresAddressListRefresh.Text = "Refresh";
            this.btnUnresAddressListRefresh.Click += new System.EventHandler(this.btnUnresAddressListRefresh_Click);
            this.btnUnresAddressListClear.Text = "Clear";
            this.btnUnresAddressListClear.Click += new System.EventHandler(this.btnUnresAddressListClear_Click);
            this.lblUnresAddressListEntries.Text = Properties.Strings.UnresAddressListTabText + ": 0";
            foreach (System.Windows.Forms.Control unresControl in new System.Windows.Forms.Control[] { this.lblUnresAddressListEntries, this.btnUnresAddressListClear, this.btnUnresAddressListRefresh })
            {
                unresControl.Dock = System.Windows.Forms.DockStyle.Left;
                unresControl.Width = 110;
                this.panelUnresAddressButtons.Controls.Add(unresControl);
            }
            this.lblUnresAddressListEntries.Width = 250;
            this.panelUnresAddressButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelUnresAddressButtons.Height = 30;
            this.gridViewUnresIOAddresses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridViewUnresIOAddresses.Name = "gridViewUnresIOAddresses";
            this.gridViewUnresIOAddresses.ReadOnly = true;
            this.gridViewUnresIOAddresses.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.gridViewUnresIOAddresses_DataBindingComplete);
            this.pageViewPageUnresAddresses.Name = "pageViewPageUnresAddresses";
            this.pageViewPageUnresAddresses.Text = Properties.Strings.UnresAddressListTabText;
            this.pageViewPageUnresAddresses.Controls.Add(this.gridViewUnresIOAddresses);
            this.pageViewPageUnresAddresses.Controls.Add(this.panelUnresAddressButtons);
            this.pageViewMessageLists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageViewMessageLists.Name = "pageViewMessageLists";
            this.pageViewMessageLists.Pages.Add(this.pageViewPageLogViewer);
            this.pageViewMessageLists.Pages.Add(this.pageViewPageUnresAddresses);
            this.pageViewMessageLists.SelectedPageChanged += new System.EventHandler(this.pageViewMessageLists_SelectedPageChanged);
            this.splitPanelMessages.Controls.Add(this.pageViewMessageLists);

            //
            // split containers
            //
            this.splitContainerWork.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerWork.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerWork.SplitPanels.AddRange(new Telerik.WinControls.UI.SplitPanel[] { this.splitPanelDock, this.splitPanelMessages });
            this.splitPanelMessages.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanelMessages.SizeInfo.AbsoluteSize = new System.Drawing.Size(0, 220);
            this.splitPanelWork.Controls.Add(this.splitContainerWork);
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.SplitPanels.AddRange(new Telerik.WinControls.UI.SplitPanel[] { this.splitPanelTree, this.splitPanelWork });

            //
            // progress bar, shown over the form while long operations run
            //
            this.progressBar.Size = new System.Drawing.Size(300, 24);
            this.progressBar.Visible = false;

            //
            // CICSFormMain
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1280, 860);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.ribbonBar);
            this.Name = "CICSFormMain";
            this.Text = "S7ADIDW";
            this.Load += new System.EventHandler(this.RadFormMain_Load);
            this.Shown += new System.EventHandler(this.RadFormMain_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RadFormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RadFormMain_FormClosed);
            this.Resize += new System.EventHandler(this.CFormMain_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Timer timerStatusUpdate;
        private System.Windows.Forms.Timer timerDoubleClick;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private Telerik.WinControls.UI.RadRibbonBar ribbonBar;
        private Telerik.WinControls.UI.RadRibbonBarBackstageView backstageViewMain;
        private Telerik.WinControls.UI.BackstageButtonItem backstageButtonItemNewOnline;
        private Telerik.WinControls.UI.BackstageButtonItem backstageButtonItemOpeOnline;
        private Telerik.WinControls.UI.BackstageButtonItem backstageButtonItemSaveOnline;
        private Telerik.WinControls.UI.BackstageButtonItem backstageButtonItemSaveAsOnline;
        private Telerik.WinControls.UI.BackstageButtonItem backstageButtonItemCloseOnline;
        private Telerik.WinControls.UI.BackstageTabItem backstageTabItemOptions;
        private Telerik.WinControls.UI.BackstageTabItem backstageTabItemHelp;
        private Telerik.WinControls.UI.BackstageButtonItem backstageButtonItemExit;
        private Telerik.WinControls.UI.RadButtonElement buttonElementQuickAccessToolbarNew;
        private Telerik.WinControls.UI.RadButtonElement buttonElementQuickAccessToolbarOpen;
        private Telerik.WinControls.UI.RadButtonElement buttonElementQuickAccessToolbarSave;
        private Telerik.WinControls.UI.RadButtonElement buttonElementQuickAccessToolbarSaveAs;
        private Telerik.WinControls.UI.RibbonTab ribbonTab1;
        private Telerik.WinControls.UI.RadRibbonBarGroup ribbonBarGroupObjects;
        private Telerik.WinControls.UI.RadRibbonBarGroup ribbonBarGroupActions;
        private Telerik.WinControls.UI.RadRibbonBarGroup ribbonBarGroupDriver;
        private Telerik.WinControls.UI.RadRibbonBarGroup ribbonBarGroupOPCUA;
        private Telerik.WinControls.UI.RadRibbonBarGroup ribbonBarGroupHelp;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionChannelAdd;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionDeviceAdd;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionDataBlockAdd;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionEdit;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionAppend;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionInsertAbove;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionInsertBelow;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionDuplicate;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionDelete;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionDriverConnected;
        private Telerik.WinControls.UI.RadToggleButtonElement toggleButtonElementRibbonActionDriverStart;
        private Telerik.WinControls.UI.RadToggleButtonElement toggleButtonElementRibbonActionDriverStop;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionCounterReset;
        private Telerik.WinControls.UI.RadButtonElement buttonElementOPCUAConnected;
        private Telerik.WinControls.UI.RadButtonElement buttonElementRibbonActionOPCUARestart;
        private Telerik.WinControls.UI.RadButtonElement ribbonBtnHelpAbout;
        private Telerik.WinControls.UI.RadButtonElement ribbonBtnOnlineHelp;
        private Telerik.WinControls.UI.RadSplitContainer splitContainerOptions;
        private Telerik.WinControls.UI.SplitPanel splitPanelOptionsLeft;
        private Telerik.WinControls.UI.SplitPanel splitPanelOptionsRight;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsGeneral;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsSetupAdvanced;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsSetupRunMode;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsSetupPaths;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsSetupLogging;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsDriver;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsCertificate;
        private Telerik.WinControls.UI.RadToggleButton toggleButtonOptionsTrustList;
        private Telerik.WinControls.UI.RadScrollablePanel scrollablePanelRight;
        private Telerik.WinControls.UI.RadSplitContainer splitContainerHelp;
        private Telerik.WinControls.UI.SplitPanel splitPanelHelpLeft;
        private Telerik.WinControls.UI.SplitPanel splitPanelHelpRight;
        private Telerik.WinControls.UI.RadButton btnHelpAbout;
        private Telerik.WinControls.UI.RadButton btnHelpOnline;
        private Telerik.WinControls.UI.RadButton btnHelpHomepage;
        private Telerik.WinControls.UI.RadButton btnHelpSupport;
        private Telerik.WinControls.UI.RadSplitContainer splitContainerMain;
        private Telerik.WinControls.UI.SplitPanel splitPanelTree;
        private Telerik.WinControls.UI.SplitPanel splitPanelWork;
        private Telerik.WinControls.UI.RadSplitContainer splitContainerWork;
        private Telerik.WinControls.UI.SplitPanel splitPanelDock;
        private Telerik.WinControls.UI.SplitPanel splitPanelMessages;
        private Telerik.WinControls.UI.RadCommandBar treeViewCommandBar;
        private Telerik.WinControls.UI.CommandBarRowElement treeViewCommandBarRow;
        private Telerik.WinControls.UI.CommandBarStripElement treeViewCommandBarStrip;
        private Telerik.WinControls.UI.CommandBarDropDownList treeViewCommandBarDropDownListView;
        private Telerik.WinControls.UI.RadTreeView treeViewObjects;
        private Telerik.WinControls.UI.Docking.RadDock dock;
        private Telerik.WinControls.UI.RadPageView pageViewMessageLists;
        private Telerik.WinControls.UI.RadPageViewPage pageViewPageLogViewer;
        private Telerik.WinControls.UI.RadPageViewPage pageViewPageUnresAddresses;
        private Telerik.WinControls.UI.RadPanel panelLogViewerButtons;
        private Telerik.WinControls.UI.RadToggleButton btnLogViewerError;
        private Telerik.WinControls.UI.RadToggleButton btnLogViewerWarning;
        private Telerik.WinControls.UI.RadToggleButton btnLogViewerInformation;
        private Telerik.WinControls.UI.RadToggleButton btnLogViewerDebug1;
        private Telerik.WinControls.UI.RadToggleButton logViewerButtonPausePlay;
        private Telerik.WinControls.UI.RadButton btnLogViewerClear;
        private Telerik.WinControls.UI.RadGridView gridViewMessageList;
        private Telerik.WinControls.UI.RadPanel panelUnresAddressButtons;
        private Telerik.WinControls.UI.RadButton btnUnresAddressListRefresh;
        private Telerik.WinControls.UI.RadButton btnUnresAddressListClear;
        private Telerik.WinControls.UI.RadLabel lblUnresAddressListEntries;
        private Telerik.WinControls.UI.RadGridView gridViewUnresIOAddresses;
        private Telerik.WinControls.UI.RadProgressBar progressBar;
        private Telerik.WinControls.UI.RadContextMenu ctMenuRoot;
        private Telerik.WinControls.UI.RadContextMenu ctMenuChannel;
        private Telerik.WinControls.UI.RadContextMenu ctMenuDevice;
        private Telerik.WinControls.UI.RadContextMenu ctMenuDataBlock;
    }
}
