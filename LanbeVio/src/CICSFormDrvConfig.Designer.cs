namespace LanbeVio {
	partial class CICSFormDrvConfig {
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormDrvConfig));
			this.collapsiblePanelSymbols = new Telerik.WinControls.UI.RadCollapsiblePanel();
			this.userControlDrvSymbols = new LanbeVio.CUserControlDrvSymbols();
			this.collapsiblePanelChannels = new Telerik.WinControls.UI.RadCollapsiblePanel();
			this.gridViewChannels = new Telerik.WinControls.UI.RadGridView();
			this.collapsiblePanelStatistics = new Telerik.WinControls.UI.RadCollapsiblePanel();
			this.pageViewStat = new Telerik.WinControls.UI.RadPageView();
			this.pageViewPageStat1 = new Telerik.WinControls.UI.RadPageViewPage();
			this.pageViewPageStat2 = new Telerik.WinControls.UI.RadPageViewPage();
			this.lblStatDrvRuntime = new Telerik.WinControls.UI.RadLabel();
			this.txtStatDrvRuntime = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatDriverBackgroundProc = new Telerik.WinControls.UI.RadLabel();
			this.seperatorStat11 = new Telerik.WinControls.UI.RadSeparator();
			this.lblStatRefCimplicity = new Telerik.WinControls.UI.RadLabel();
			this.txtStatRefCimplicity = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatRefWsactask = new Telerik.WinControls.UI.RadLabel();
			this.txtStatRefWsactask = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatRefPollStub = new Telerik.WinControls.UI.RadLabel();
			this.txtStatRefPollStub = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatRefOPC = new Telerik.WinControls.UI.RadLabel();
			this.txtStatRefOPC = new Telerik.WinControls.UI.RadTextBox();
			this.seperatorStat10 = new Telerik.WinControls.UI.RadSeparator();
			this.txtStatWriteReqTotal = new Telerik.WinControls.UI.RadTextBox();
			this.txtStatWriteReqQueue = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatWriteReqTotal = new Telerik.WinControls.UI.RadLabel();
			this.lblStatWriteReqQueue = new Telerik.WinControls.UI.RadLabel();
			this.txtStatWriteReqPool = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatWriteReqPool = new Telerik.WinControls.UI.RadLabel();
			this.lblStatRefNIO = new Telerik.WinControls.UI.RadLabel();
			this.txtStatRefNIO = new Telerik.WinControls.UI.RadTextBox();
			this.lblStatWriteQueueLoad = new Telerik.WinControls.UI.RadLabel();
			this.seperatorStat9 = new Telerik.WinControls.UI.RadSeparator();
			this.lblStatClientReferences = new Telerik.WinControls.UI.RadLabel();
			this.seperatorStat8 = new Telerik.WinControls.UI.RadSeparator();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.splitContainer = new Telerik.WinControls.UI.RadSplitContainer();
			this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
			this.gbSymbols = new Telerik.WinControls.UI.RadGroupBox();
			this.btnSymbolDocWindow = new Telerik.WinControls.UI.RadButton();
			this.gbChannelList = new Telerik.WinControls.UI.RadGroupBox();
			this.gbGlobalInfo = new Telerik.WinControls.UI.RadGroupBox();
			this.lblIntegrityLevel = new Telerik.WinControls.UI.RadLabel();
			this.txtIntegrityLevel = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.txtLicenseOptions = new Telerik.WinControls.UI.RadTextBox();
			this.lblLicenseOptions = new Telerik.WinControls.UI.RadLabel();
			this.txtRuntimeInfo = new Telerik.WinControls.UI.RadTextBox();
			this.txtLicenseInfo = new Telerik.WinControls.UI.RadTextBox();
			this.txtIsRunningAs = new Telerik.WinControls.UI.RadTextBox();
			this.txtProgramPathAndName = new Telerik.WinControls.UI.RadTextBox();
			this.txtApplicationName = new Telerik.WinControls.UI.RadTextBox();
			this.lblLicense = new Telerik.WinControls.UI.RadLabel();
			this.lblIsRunningAs = new Telerik.WinControls.UI.RadLabel();
			this.lblProgramPathAndName = new Telerik.WinControls.UI.RadLabel();
			this.lblApplicationName = new Telerik.WinControls.UI.RadLabel();
			this.lblIsConnected = new Telerik.WinControls.UI.RadLabel();
			this.txtConfigName = new Telerik.WinControls.UI.RadTextBox();
			this.lblConfigName = new Telerik.WinControls.UI.RadLabel();
			this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
			this.gbStatistics = new Telerik.WinControls.UI.RadGroupBox();
			((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
			this.pnlBase.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelSymbols)).BeginInit();
			this.collapsiblePanelSymbols.PanelContainer.SuspendLayout();
			this.collapsiblePanelSymbols.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelChannels)).BeginInit();
			this.collapsiblePanelChannels.PanelContainer.SuspendLayout();
			this.collapsiblePanelChannels.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridViewChannels)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewChannels.MasterTemplate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
			this.collapsiblePanelStatistics.PanelContainer.SuspendLayout();
			this.collapsiblePanelStatistics.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pageViewStat)).BeginInit();
			this.pageViewStat.SuspendLayout();
			this.pageViewPageStat2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblStatDrvRuntime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatDrvRuntime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatDriverBackgroundProc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefCimplicity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefCimplicity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefWsactask)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefWsactask)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefPollStub)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefPollStub)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefOPC)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefOPC)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatWriteReqTotal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatWriteReqQueue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteReqTotal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteReqQueue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatWriteReqPool)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteReqPool)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefNIO)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefNIO)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteQueueLoad)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatClientReferences)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
			this.splitPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbSymbols)).BeginInit();
			this.gbSymbols.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnSymbolDocWindow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gbChannelList)).BeginInit();
			this.gbChannelList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbGlobalInfo)).BeginInit();
			this.gbGlobalInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblIntegrityLevel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIntegrityLevel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtLicenseOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblLicenseOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRuntimeInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtLicenseInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIsRunningAs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProgramPathAndName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtApplicationName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblLicense)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblIsRunningAs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblProgramPathAndName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblApplicationName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblIsConnected)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtConfigName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblConfigName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
			this.splitPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
			this.gbStatistics.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlBase
			// 
			this.pnlBase.Controls.Add(this.splitContainer);
			resources.ApplyResources(this.pnlBase, "pnlBase");
			this.pnlBase.Controls.SetChildIndex(this.splitContainer, 0);
			// 
			// collapsiblePanelSymbols
			// 
			this.collapsiblePanelSymbols.AnimationFrames = 0;
			this.collapsiblePanelSymbols.AnimationInterval = 0;
			this.collapsiblePanelSymbols.IsExpanded = false;
			resources.ApplyResources(this.collapsiblePanelSymbols, "collapsiblePanelSymbols");
			this.collapsiblePanelSymbols.Name = "collapsiblePanelSymbols";
			this.collapsiblePanelSymbols.OwnerBoundsCache = new System.Drawing.Rectangle(13, 18, 780, 150);
			// 
			// collapsiblePanelSymbols.PanelContainer
			// 
			this.collapsiblePanelSymbols.PanelContainer.Controls.Add(this.userControlDrvSymbols);
			resources.ApplyResources(this.collapsiblePanelSymbols.PanelContainer, "collapsiblePanelSymbols.PanelContainer");
			this.collapsiblePanelSymbols.ShowHeaderLine = false;
			((Telerik.WinControls.UI.RadCollapsiblePanelElement)(this.collapsiblePanelSymbols.GetChildAt(0))).IsExpanded = false;
			((Telerik.WinControls.UI.RadCollapsiblePanelElement)(this.collapsiblePanelSymbols.GetChildAt(0))).AnimationInterval = 0;
			((Telerik.WinControls.UI.RadCollapsiblePanelElement)(this.collapsiblePanelSymbols.GetChildAt(0))).AnimationFrames = 0;
			// 
			// userControlDrvSymbols
			// 
			this.userControlDrvSymbols.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.userControlDrvSymbols, "userControlDrvSymbols");
			this.userControlDrvSymbols.Name = "userControlDrvSymbols";
			this.userControlDrvSymbols.SymbolTable = null;
			// 
			// collapsiblePanelChannels
			// 
			this.collapsiblePanelChannels.AnimationFrames = 0;
			this.collapsiblePanelChannels.AnimationInterval = 0;
			this.collapsiblePanelChannels.IsExpanded = false;
			resources.ApplyResources(this.collapsiblePanelChannels, "collapsiblePanelChannels");
			this.collapsiblePanelChannels.Name = "collapsiblePanelChannels";
			this.collapsiblePanelChannels.OwnerBoundsCache = new System.Drawing.Rectangle(13, 18, 780, 150);
			// 
			// collapsiblePanelChannels.PanelContainer
			// 
			this.collapsiblePanelChannels.PanelContainer.Controls.Add(this.gridViewChannels);
			resources.ApplyResources(this.collapsiblePanelChannels.PanelContainer, "collapsiblePanelChannels.PanelContainer");
			this.collapsiblePanelChannels.ShowHeaderLine = false;
			// 
			// gridViewChannels
			// 
			resources.ApplyResources(this.gridViewChannels, "gridViewChannels");
			// 
			// 
			// 
			this.gridViewChannels.MasterTemplate.AllowAddNewRow = false;
			this.gridViewChannels.MasterTemplate.EnableGrouping = false;
			this.gridViewChannels.MasterTemplate.ViewDefinition = tableViewDefinition1;
			this.gridViewChannels.Name = "gridViewChannels";
			// 
			// 
			// 
			this.gridViewChannels.RootElement.MaxSize = new System.Drawing.Size(0, 400);
			this.gridViewChannels.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.gridViewChannels.ShowGroupPanel = false;
			this.gridViewChannels.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gridViewChannels_CellFormatting);
			this.gridViewChannels.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.gridViewChannels_ViewCellFormatting);
			this.gridViewChannels.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.gridViewChannels_CellBeginEdit);
			this.gridViewChannels.CellEditorInitialized += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gridViewChannels_CellEditorInitialized);
			this.gridViewChannels.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.gridViewChannels_CellEndEdit);
			this.gridViewChannels.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.gridViewChannels_ValueChanging);
			this.gridViewChannels.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.gridViewChannels_ContextMenuOpening);
			this.gridViewChannels.SortChanged += new Telerik.WinControls.UI.GridViewCollectionChangedEventHandler(this.gridViewChannels_SortChanged);
			this.gridViewChannels.Enter += new System.EventHandler(this.gridViewChannels_Enter);
			// 
			// collapsiblePanelStatistics
			// 
			this.collapsiblePanelStatistics.AnimationFrames = 0;
			this.collapsiblePanelStatistics.AnimationInterval = 0;
			resources.ApplyResources(this.collapsiblePanelStatistics, "collapsiblePanelStatistics");
			this.collapsiblePanelStatistics.IsExpanded = false;
			this.collapsiblePanelStatistics.Name = "collapsiblePanelStatistics";
			this.collapsiblePanelStatistics.OwnerBoundsCache = new System.Drawing.Rectangle(13, 18, 790, 324);
			// 
			// collapsiblePanelStatistics.PanelContainer
			// 
			this.collapsiblePanelStatistics.PanelContainer.Controls.Add(this.pageViewStat);
			resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
			this.collapsiblePanelStatistics.ShowHeaderLine = false;
			// 
			// pageViewStat
			// 
			this.pageViewStat.Controls.Add(this.pageViewPageStat1);
			this.pageViewStat.Controls.Add(this.pageViewPageStat2);
			resources.ApplyResources(this.pageViewStat, "pageViewStat");
			this.pageViewStat.Name = "pageViewStat";
			this.pageViewStat.SelectedPage = this.pageViewPageStat1;
			((Telerik.WinControls.UI.RadPageViewStripElement)(this.pageViewStat.GetChildAt(0))).ShowItemPinButton = false;
			((Telerik.WinControls.UI.RadPageViewStripElement)(this.pageViewStat.GetChildAt(0))).StripButtons = ((Telerik.WinControls.UI.StripViewButtons)(-1));
			((Telerik.WinControls.UI.RadPageViewStripElement)(this.pageViewStat.GetChildAt(0))).ShowItemCloseButton = false;
			// 
			// pageViewPageStat1
			// 
			resources.ApplyResources(this.pageViewPageStat1, "pageViewPageStat1");
			this.pageViewPageStat1.Name = "pageViewPageStat1";
			// 
			// pageViewPageStat2
			// 
			this.pageViewPageStat2.Controls.Add(this.lblStatDrvRuntime);
			this.pageViewPageStat2.Controls.Add(this.txtStatDrvRuntime);
			this.pageViewPageStat2.Controls.Add(this.lblStatDriverBackgroundProc);
			this.pageViewPageStat2.Controls.Add(this.seperatorStat11);
			this.pageViewPageStat2.Controls.Add(this.lblStatRefCimplicity);
			this.pageViewPageStat2.Controls.Add(this.txtStatRefCimplicity);
			this.pageViewPageStat2.Controls.Add(this.lblStatRefWsactask);
			this.pageViewPageStat2.Controls.Add(this.txtStatRefWsactask);
			this.pageViewPageStat2.Controls.Add(this.lblStatRefPollStub);
			this.pageViewPageStat2.Controls.Add(this.txtStatRefPollStub);
			this.pageViewPageStat2.Controls.Add(this.lblStatRefOPC);
			this.pageViewPageStat2.Controls.Add(this.txtStatRefOPC);
			this.pageViewPageStat2.Controls.Add(this.seperatorStat10);
			this.pageViewPageStat2.Controls.Add(this.txtStatWriteReqTotal);
			this.pageViewPageStat2.Controls.Add(this.txtStatWriteReqQueue);
			this.pageViewPageStat2.Controls.Add(this.lblStatWriteReqTotal);
			this.pageViewPageStat2.Controls.Add(this.lblStatWriteReqQueue);
			this.pageViewPageStat2.Controls.Add(this.txtStatWriteReqPool);
			this.pageViewPageStat2.Controls.Add(this.lblStatWriteReqPool);
			this.pageViewPageStat2.Controls.Add(this.lblStatRefNIO);
			this.pageViewPageStat2.Controls.Add(this.txtStatRefNIO);
			this.pageViewPageStat2.Controls.Add(this.lblStatWriteQueueLoad);
			this.pageViewPageStat2.Controls.Add(this.seperatorStat9);
			this.pageViewPageStat2.Controls.Add(this.lblStatClientReferences);
			this.pageViewPageStat2.Controls.Add(this.seperatorStat8);
			resources.ApplyResources(this.pageViewPageStat2, "pageViewPageStat2");
			this.pageViewPageStat2.Name = "pageViewPageStat2";
			// 
			// lblStatDrvRuntime
			// 
			resources.ApplyResources(this.lblStatDrvRuntime, "lblStatDrvRuntime");
			this.lblStatDrvRuntime.Name = "lblStatDrvRuntime";
			// 
			// txtStatDrvRuntime
			// 
			resources.ApplyResources(this.txtStatDrvRuntime, "txtStatDrvRuntime");
			this.txtStatDrvRuntime.Name = "txtStatDrvRuntime";
			this.txtStatDrvRuntime.ReadOnly = true;
			// 
			// lblStatDriverBackgroundProc
			// 
			resources.ApplyResources(this.lblStatDriverBackgroundProc, "lblStatDriverBackgroundProc");
			this.lblStatDriverBackgroundProc.Name = "lblStatDriverBackgroundProc";
			// 
			// seperatorStat11
			// 
			resources.ApplyResources(this.seperatorStat11, "seperatorStat11");
			this.seperatorStat11.Name = "seperatorStat11";
			// 
			// lblStatRefCimplicity
			// 
			resources.ApplyResources(this.lblStatRefCimplicity, "lblStatRefCimplicity");
			this.lblStatRefCimplicity.Name = "lblStatRefCimplicity";
			// 
			// txtStatRefCimplicity
			// 
			resources.ApplyResources(this.txtStatRefCimplicity, "txtStatRefCimplicity");
			this.txtStatRefCimplicity.Name = "txtStatRefCimplicity";
			this.txtStatRefCimplicity.ReadOnly = true;
			// 
			// lblStatRefWsactask
			// 
			resources.ApplyResources(this.lblStatRefWsactask, "lblStatRefWsactask");
			this.lblStatRefWsactask.Name = "lblStatRefWsactask";
			// 
			// txtStatRefWsactask
			// 
			resources.ApplyResources(this.txtStatRefWsactask, "txtStatRefWsactask");
			this.txtStatRefWsactask.Name = "txtStatRefWsactask";
			this.txtStatRefWsactask.ReadOnly = true;
			// 
			// lblStatRefPollStub
			// 
			resources.ApplyResources(this.lblStatRefPollStub, "lblStatRefPollStub");
			this.lblStatRefPollStub.Name = "lblStatRefPollStub";
			// 
			// txtStatRefPollStub
			// 
			resources.ApplyResources(this.txtStatRefPollStub, "txtStatRefPollStub");
			this.txtStatRefPollStub.Name = "txtStatRefPollStub";
			this.txtStatRefPollStub.ReadOnly = true;
			// 
			// lblStatRefOPC
			// 
			resources.ApplyResources(this.lblStatRefOPC, "lblStatRefOPC");
			this.lblStatRefOPC.Name = "lblStatRefOPC";
			// 
			// txtStatRefOPC
			// 
			resources.ApplyResources(this.txtStatRefOPC, "txtStatRefOPC");
			this.txtStatRefOPC.Name = "txtStatRefOPC";
			this.txtStatRefOPC.ReadOnly = true;
			// 
			// seperatorStat10
			// 
			resources.ApplyResources(this.seperatorStat10, "seperatorStat10");
			this.seperatorStat10.Name = "seperatorStat10";
			this.seperatorStat10.Orientation = System.Windows.Forms.Orientation.Vertical;
			// 
			// txtStatWriteReqTotal
			// 
			resources.ApplyResources(this.txtStatWriteReqTotal, "txtStatWriteReqTotal");
			this.txtStatWriteReqTotal.Name = "txtStatWriteReqTotal";
			this.txtStatWriteReqTotal.ReadOnly = true;
			// 
			// txtStatWriteReqQueue
			// 
			resources.ApplyResources(this.txtStatWriteReqQueue, "txtStatWriteReqQueue");
			this.txtStatWriteReqQueue.Name = "txtStatWriteReqQueue";
			this.txtStatWriteReqQueue.ReadOnly = true;
			// 
			// lblStatWriteReqTotal
			// 
			resources.ApplyResources(this.lblStatWriteReqTotal, "lblStatWriteReqTotal");
			this.lblStatWriteReqTotal.Name = "lblStatWriteReqTotal";
			// 
			// lblStatWriteReqQueue
			// 
			resources.ApplyResources(this.lblStatWriteReqQueue, "lblStatWriteReqQueue");
			this.lblStatWriteReqQueue.Name = "lblStatWriteReqQueue";
			// 
			// txtStatWriteReqPool
			// 
			resources.ApplyResources(this.txtStatWriteReqPool, "txtStatWriteReqPool");
			this.txtStatWriteReqPool.Name = "txtStatWriteReqPool";
			this.txtStatWriteReqPool.ReadOnly = true;
			// 
			// lblStatWriteReqPool
			// 
			resources.ApplyResources(this.lblStatWriteReqPool, "lblStatWriteReqPool");
			this.lblStatWriteReqPool.Name = "lblStatWriteReqPool";
			// 
			// lblStatRefNIO
			// 
			resources.ApplyResources(this.lblStatRefNIO, "lblStatRefNIO");
			this.lblStatRefNIO.Name = "lblStatRefNIO";
			// 
			// txtStatRefNIO
			// 
			resources.ApplyResources(this.txtStatRefNIO, "txtStatRefNIO");
			this.txtStatRefNIO.Name = "txtStatRefNIO";
			this.txtStatRefNIO.ReadOnly = true;
			// 
			// lblStatWriteQueueLoad
			// 
			resources.ApplyResources(this.lblStatWriteQueueLoad, "lblStatWriteQueueLoad");
			this.lblStatWriteQueueLoad.Name = "lblStatWriteQueueLoad";
			// 
			// seperatorStat9
			// 
			resources.ApplyResources(this.seperatorStat9, "seperatorStat9");
			this.seperatorStat9.Name = "seperatorStat9";
			// 
			// lblStatClientReferences
			// 
			resources.ApplyResources(this.lblStatClientReferences, "lblStatClientReferences");
			this.lblStatClientReferences.Name = "lblStatClientReferences";
			// 
			// seperatorStat8
			// 
			resources.ApplyResources(this.seperatorStat8, "seperatorStat8");
			this.seperatorStat8.Name = "seperatorStat8";
			// 
			// timer
			// 
			this.timer.Interval = 1000;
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
			this.splitPanel1.Controls.Add(this.gbSymbols);
			this.splitPanel1.Controls.Add(this.gbChannelList);
			this.splitPanel1.Controls.Add(this.gbGlobalInfo);
			this.splitPanel1.Controls.Add(this.txtConfigName);
			this.splitPanel1.Controls.Add(this.lblConfigName);
			resources.ApplyResources(this.splitPanel1, "splitPanel1");
			this.splitPanel1.Name = "splitPanel1";
			// 
			// 
			// 
			this.splitPanel1.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(1026, 421);
			this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, -0.129771F);
			this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
			this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 21);
			this.splitPanel1.TabStop = false;
			// 
			// gbSymbols
			// 
			this.gbSymbols.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.gbSymbols.Controls.Add(this.btnSymbolDocWindow);
			this.gbSymbols.Controls.Add(this.collapsiblePanelSymbols);
			resources.ApplyResources(this.gbSymbols, "gbSymbols");
			this.gbSymbols.Name = "gbSymbols";
			// 
			// btnSymbolDocWindow
			// 
			resources.ApplyResources(this.btnSymbolDocWindow, "btnSymbolDocWindow");
			this.btnSymbolDocWindow.Name = "btnSymbolDocWindow";
			this.btnSymbolDocWindow.Click += new System.EventHandler(this.btnSymbolDocWindow_Click);
			// 
			// gbChannelList
			// 
			this.gbChannelList.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.gbChannelList.Controls.Add(this.collapsiblePanelChannels);
			resources.ApplyResources(this.gbChannelList, "gbChannelList");
			this.gbChannelList.Name = "gbChannelList";
			// 
			// gbGlobalInfo
			// 
			this.gbGlobalInfo.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.gbGlobalInfo.Controls.Add(this.lblIntegrityLevel);
			this.gbGlobalInfo.Controls.Add(this.txtIntegrityLevel);
			this.gbGlobalInfo.Controls.Add(this.radLabel1);
			this.gbGlobalInfo.Controls.Add(this.txtLicenseOptions);
			this.gbGlobalInfo.Controls.Add(this.lblLicenseOptions);
			this.gbGlobalInfo.Controls.Add(this.txtRuntimeInfo);
			this.gbGlobalInfo.Controls.Add(this.txtLicenseInfo);
			this.gbGlobalInfo.Controls.Add(this.txtIsRunningAs);
			this.gbGlobalInfo.Controls.Add(this.txtProgramPathAndName);
			this.gbGlobalInfo.Controls.Add(this.txtApplicationName);
			this.gbGlobalInfo.Controls.Add(this.lblLicense);
			this.gbGlobalInfo.Controls.Add(this.lblIsRunningAs);
			this.gbGlobalInfo.Controls.Add(this.lblProgramPathAndName);
			this.gbGlobalInfo.Controls.Add(this.lblApplicationName);
			this.gbGlobalInfo.Controls.Add(this.lblIsConnected);
			resources.ApplyResources(this.gbGlobalInfo, "gbGlobalInfo");
			this.gbGlobalInfo.Name = "gbGlobalInfo";
			// 
			// lblIntegrityLevel
			// 
			resources.ApplyResources(this.lblIntegrityLevel, "lblIntegrityLevel");
			this.lblIntegrityLevel.Name = "lblIntegrityLevel";
			// 
			// txtIntegrityLevel
			// 
			resources.ApplyResources(this.txtIntegrityLevel, "txtIntegrityLevel");
			this.txtIntegrityLevel.Name = "txtIntegrityLevel";
			this.txtIntegrityLevel.ReadOnly = true;
			// 
			// radLabel1
			// 
			resources.ApplyResources(this.radLabel1, "radLabel1");
			this.radLabel1.Name = "radLabel1";
			// 
			// txtLicenseOptions
			// 
			resources.ApplyResources(this.txtLicenseOptions, "txtLicenseOptions");
			this.txtLicenseOptions.Name = "txtLicenseOptions";
			this.txtLicenseOptions.ReadOnly = true;
			// 
			// lblLicenseOptions
			// 
			resources.ApplyResources(this.lblLicenseOptions, "lblLicenseOptions");
			this.lblLicenseOptions.Name = "lblLicenseOptions";
			// 
			// txtRuntimeInfo
			// 
			resources.ApplyResources(this.txtRuntimeInfo, "txtRuntimeInfo");
			this.txtRuntimeInfo.Name = "txtRuntimeInfo";
			this.txtRuntimeInfo.ReadOnly = true;
			// 
			// txtLicenseInfo
			// 
			resources.ApplyResources(this.txtLicenseInfo, "txtLicenseInfo");
			this.txtLicenseInfo.Name = "txtLicenseInfo";
			this.txtLicenseInfo.ReadOnly = true;
			// 
			// txtIsRunningAs
			// 
			resources.ApplyResources(this.txtIsRunningAs, "txtIsRunningAs");
			this.txtIsRunningAs.Name = "txtIsRunningAs";
			this.txtIsRunningAs.ReadOnly = true;
			// 
			// txtProgramPathAndName
			// 
			resources.ApplyResources(this.txtProgramPathAndName, "txtProgramPathAndName");
			this.txtProgramPathAndName.Name = "txtProgramPathAndName";
			this.txtProgramPathAndName.ReadOnly = true;
			// 
			// txtApplicationName
			// 
			resources.ApplyResources(this.txtApplicationName, "txtApplicationName");
			this.txtApplicationName.Name = "txtApplicationName";
			this.txtApplicationName.ReadOnly = true;
			// 
			// lblLicense
			// 
			resources.ApplyResources(this.lblLicense, "lblLicense");
			this.lblLicense.Name = "lblLicense";
			// 
			// lblIsRunningAs
			// 
			resources.ApplyResources(this.lblIsRunningAs, "lblIsRunningAs");
			this.lblIsRunningAs.Name = "lblIsRunningAs";
			// 
			// lblProgramPathAndName
			// 
			resources.ApplyResources(this.lblProgramPathAndName, "lblProgramPathAndName");
			this.lblProgramPathAndName.Name = "lblProgramPathAndName";
			// 
			// lblApplicationName
			// 
			resources.ApplyResources(this.lblApplicationName, "lblApplicationName");
			this.lblApplicationName.Name = "lblApplicationName";
			// 
			// lblIsConnected
			// 
			resources.ApplyResources(this.lblIsConnected, "lblIsConnected");
			this.lblIsConnected.Name = "lblIsConnected";
			// 
			// txtConfigName
			// 
			resources.ApplyResources(this.txtConfigName, "txtConfigName");
			this.txtConfigName.MaxLength = 30;
			this.txtConfigName.Name = "txtConfigName";
			this.txtConfigName.ReadOnly = true;
			// 
			// lblConfigName
			// 
			resources.ApplyResources(this.lblConfigName, "lblConfigName");
			this.lblConfigName.Name = "lblConfigName";
			this.lblConfigName.ThemeName = "GalvaVanThemeDefault";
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
			this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, 0.25F);
			this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 2);
			this.splitPanel2.TabStop = false;
			// 
			// gbStatistics
			// 
			this.gbStatistics.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.gbStatistics.Controls.Add(this.collapsiblePanelStatistics);
			resources.ApplyResources(this.gbStatistics, "gbStatistics");
			this.gbStatistics.Name = "gbStatistics";
			// 
			// CICSFormDrvConfig
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Name = "CICSFormDrvConfig";
			this.ThemeName = "GalvaVanThemeDefault";
			this.Load += new System.EventHandler(this.FormDrvConfig_Load);
			((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
			this.pnlBase.ResumeLayout(false);
			this.collapsiblePanelSymbols.PanelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelSymbols)).EndInit();
			this.collapsiblePanelSymbols.ResumeLayout(false);
			this.collapsiblePanelChannels.PanelContainer.ResumeLayout(false);
			this.collapsiblePanelChannels.PanelContainer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelChannels)).EndInit();
			this.collapsiblePanelChannels.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridViewChannels.MasterTemplate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewChannels)).EndInit();
			this.collapsiblePanelStatistics.PanelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
			this.collapsiblePanelStatistics.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pageViewStat)).EndInit();
			this.pageViewStat.ResumeLayout(false);
			this.pageViewPageStat2.ResumeLayout(false);
			this.pageViewPageStat2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblStatDrvRuntime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatDrvRuntime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatDriverBackgroundProc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefCimplicity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefCimplicity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefWsactask)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefWsactask)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefPollStub)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefPollStub)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefOPC)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefOPC)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatWriteReqTotal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatWriteReqQueue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteReqTotal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteReqQueue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatWriteReqPool)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteReqPool)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatRefNIO)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStatRefNIO)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatWriteQueueLoad)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblStatClientReferences)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.seperatorStat8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
			this.splitPanel1.ResumeLayout(false);
			this.splitPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbSymbols)).EndInit();
			this.gbSymbols.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.btnSymbolDocWindow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gbChannelList)).EndInit();
			this.gbChannelList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbGlobalInfo)).EndInit();
			this.gbGlobalInfo.ResumeLayout(false);
			this.gbGlobalInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblIntegrityLevel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIntegrityLevel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtLicenseOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblLicenseOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRuntimeInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtLicenseInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIsRunningAs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProgramPathAndName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtApplicationName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblLicense)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblIsRunningAs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblProgramPathAndName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblApplicationName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblIsConnected)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtConfigName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblConfigName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
			this.splitPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
			this.gbStatistics.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.ComponentModel.IContainer components;
		private Telerik.WinControls.UI.RadGroupBox gbGlobalInfo;
		private Telerik.WinControls.UI.RadLabel lblLicense;
		private Telerik.WinControls.UI.RadLabel lblIsRunningAs;
		private Telerik.WinControls.UI.RadLabel lblProgramPathAndName;
		private Telerik.WinControls.UI.RadLabel lblApplicationName;
		private Telerik.WinControls.UI.RadLabel lblIsConnected;
		protected Telerik.WinControls.UI.RadTextBox txtLicenseInfo;
		protected Telerik.WinControls.UI.RadTextBox txtIsRunningAs;
		protected Telerik.WinControls.UI.RadTextBox txtProgramPathAndName;
		protected Telerik.WinControls.UI.RadTextBox txtApplicationName;
		private Telerik.WinControls.UI.RadLabel lblConfigName;
		protected Telerik.WinControls.UI.RadTextBox txtConfigName;
		protected Telerik.WinControls.UI.RadGridView gridViewChannels;
		protected Telerik.WinControls.UI.RadTextBox txtRuntimeInfo;
		protected Telerik.WinControls.UI.RadCollapsiblePanel collapsiblePanelStatistics;
		private System.Windows.Forms.Timer timer;
		private Telerik.WinControls.UI.RadPageViewPage pageViewPageStat2;
		private Telerik.WinControls.UI.RadLabel lblStatRefCimplicity;
		private Telerik.WinControls.UI.RadTextBox txtStatRefCimplicity;
		private Telerik.WinControls.UI.RadLabel lblStatRefWsactask;
		private Telerik.WinControls.UI.RadTextBox txtStatRefWsactask;
		private Telerik.WinControls.UI.RadLabel lblStatRefPollStub;
		private Telerik.WinControls.UI.RadTextBox txtStatRefPollStub;
		private Telerik.WinControls.UI.RadLabel lblStatRefOPC;
		private Telerik.WinControls.UI.RadTextBox txtStatRefOPC;
		private Telerik.WinControls.UI.RadSeparator seperatorStat10;
		private Telerik.WinControls.UI.RadTextBox txtStatWriteReqTotal;
		private Telerik.WinControls.UI.RadTextBox txtStatWriteReqQueue;
		private Telerik.WinControls.UI.RadLabel lblStatWriteReqTotal;
		private Telerik.WinControls.UI.RadLabel lblStatWriteReqQueue;
		private Telerik.WinControls.UI.RadTextBox txtStatWriteReqPool;
		private Telerik.WinControls.UI.RadLabel lblStatWriteReqPool;
		private Telerik.WinControls.UI.RadLabel lblStatRefNIO;
		private Telerik.WinControls.UI.RadTextBox txtStatRefNIO;
		private Telerik.WinControls.UI.RadLabel lblStatWriteQueueLoad;
		private Telerik.WinControls.UI.RadSeparator seperatorStat9;
		private Telerik.WinControls.UI.RadLabel lblStatClientReferences;
		private Telerik.WinControls.UI.RadSeparator seperatorStat8;
		private Telerik.WinControls.UI.RadGroupBox gbChannelList;
		private Telerik.WinControls.UI.RadCollapsiblePanel collapsiblePanelChannels;
		private Telerik.WinControls.UI.RadSplitContainer splitContainer;
		private Telerik.WinControls.UI.SplitPanel splitPanel1;
		private Telerik.WinControls.UI.SplitPanel splitPanel2;
		private Telerik.WinControls.UI.RadTextBox txtLicenseOptions;
		private Telerik.WinControls.UI.RadLabel lblLicenseOptions;
		private Telerik.WinControls.UI.RadLabel lblStatDrvRuntime;
		private Telerik.WinControls.UI.RadTextBox txtStatDrvRuntime;
		private Telerik.WinControls.UI.RadLabel lblStatDriverBackgroundProc;
		private Telerik.WinControls.UI.RadSeparator seperatorStat11;
		private Telerik.WinControls.UI.RadGroupBox gbSymbols;
		private Telerik.WinControls.UI.RadButton btnSymbolDocWindow;
		private Telerik.WinControls.UI.RadCollapsiblePanel collapsiblePanelSymbols;
		protected CUserControlDrvSymbols userControlDrvSymbols;
		protected Telerik.WinControls.UI.RadTextBox txtIntegrityLevel;
		private Telerik.WinControls.UI.RadLabel radLabel1;
		private Telerik.WinControls.UI.RadLabel lblIntegrityLevel;
		protected Telerik.WinControls.UI.RadGroupBox gbStatistics;
		protected Telerik.WinControls.UI.RadPageView pageViewStat;
		protected Telerik.WinControls.UI.RadPageViewPage pageViewPageStat1;
	}
}
