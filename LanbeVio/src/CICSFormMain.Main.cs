using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using LanbeVio.Properties;
using OPCUAClassLibrary;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

namespace LanbeVio
{
    /// <summary>
    /// Constructor, fields and properties of the main form, and the static entry points the other
    /// classes use to reach the one main form (log viewer, object lookup).
    /// </summary>
    public partial class CICSFormMain
    {
        /// <summary>
        /// The main form; set by the constructor, so that classes without a reference to it can
        /// write to the log viewer and look up driver objects.
        /// </summary>
        private static CICSFormMain ourMainForm;

        /// <summary>
        /// Name of the tree's root node, which stands for the driver.
        /// </summary>
        internal static string treeViewRootNodeName { get { return CICSDrv.DrvAcronym; } }

        private const int EVENT_LIST_ROW_HEIGHT = 24;
        private const int TREE_VIEW_ITEM_HEIGHT = 22;
        private const int LOG_PAUSE_BUFFER_MAX_COUNT = 1000;
        private static readonly int DOUBLE_CLICK_TIME = SystemInformation.DoubleClickTime;

        private CICSDrv icsDrv;
        private CICSDrv_Errors icsDrvErrors;
        private COPCUASrv opcUASrv;
        private CICSAppConfig appConfig;
        private CBackgroundThreads backgroundThreads;
        private CLogViewerServer icsDrvMessageServer;
        private uint icsDrvMessageServerCookie = 0x80000000;
        private CICSFormDrvConfig formDrvConfig;
        private Stack<object> ourStack = new Stack<object>();
        private List<WaitMessageListEntry> waitMessageList = new List<WaitMessageListEntry>();
        private CCommonRibbonActionDelegates objectTreeRibbonActionDelegates;
        private RadTreeNode treeViewDragNode;
        private Image drvIcon;
        private string helpFileName;
        private CultureInfo systemCulture = CultureInfo.CurrentCulture;
        private int statusUpdateSchedulCounter = 0;

        // log viewer: the grid's rows, the lines held back while paused, the counters and level flags
        private BindingList<CMessageListGridItem> messageListGridItems = new BindingList<CMessageListGridItem>();
        private List<LOG_LINE_ENTRY_TYPE> logPauseBuffer = new List<LOG_LINE_ENTRY_TYPE>();
        private bool logViewerActive = false;
        private int logLineCount = 1;
        private int logErrorLines = 0;
        private int logWarningLines = 0;
        private int logInfoLines = 0;
        private int logLinesDebug1 = 0;
        private bool viewError = true;
        private bool viewWarn = true;
        private bool viewInfo = true;
        private bool viewDebug1 = true;

        public CICSFormMain()
        {
            ourMainForm = this;
            this.appConfig = new CICSAppConfig();
            this.ReadAppConfig();
            if (!string.IsNullOrEmpty(this.appConfig.Gp_Logfile_Path))
            {
                CErrorLogger.LogPath = this.appConfig.Gp_Logfile_Path;
            }

            InitializeComponent();

            this.Width = this.appConfig.MainWindowWidth;
            this.Height = this.appConfig.MainWindowHeight;
            if (this.appConfig.StartFullscreen)
            {
                this.WindowState = FormWindowState.Maximized;
            }

            this.icsDrv = CreateICSDrv();
            this.drvIcon = IconsFormMain.Driver_16x16;
            this.helpFileName = CICSDrv.DrvAcronym + "DIDW.chm";
            CHelpHandler.HelpFileName = this.helpFileName;
            AddHelpControls(CICSDrv.DrvAcronym);

            // The tree's context menu actions are what the ribbon's edit buttons call while the
            // tree has the focus.
            this.objectTreeRibbonActionDelegates = new CCommonRibbonActionDelegates(Strings.RibbonBarActionsObjectTree);
            this.objectTreeRibbonActionDelegates.RibbonActionButtonEdit_Click = radContextMenuTreeView_Edit;
            this.objectTreeRibbonActionDelegates.RibbonActionButtonDuplicate_Click = radContextMenuTreeView_Duplicate;
            this.objectTreeRibbonActionDelegates.RibbonActionButtonAppend_Click = radContextMenuTreeView_Append;
            this.objectTreeRibbonActionDelegates.RibbonActionButtonInsertAbove_Click = radContextMenuTreeView_InsertAbove;
            this.objectTreeRibbonActionDelegates.RibbonActionButtonInsertBelow_Click = radContextMenuTreeView_InsertBelow;
            this.objectTreeRibbonActionDelegates.RibbonActionButtonDelete_Click = radContextMenuTreeView_Delete;
            this.ActiveRibbonContext = this.objectTreeRibbonActionDelegates;

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            RadMessageBox.Instance.Shown += RadMessageBox_Instance_Shown;

            // A wait box shows while the form loads; the first idle after loading closes it.
            this.WaitForm = new CFormWait(this, string.Format(Strings.Initialization, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, ""), true, false, "FormStart");
            this.WaitForm.Show();
            Application.Idle += OnLoaded;
        }

        /// <summary>
        /// The driver object the form works on; the derived form of a driver creates its own kind.
        /// </summary>
        protected virtual CICSDrv CreateICSDrv()
        {
            return new CICSDrv();
        }

        public CICSAppConfig AppConfig { get { return appConfig; } }
        public CBackgroundThreads BackgroundThreads { get { return backgroundThreads; } }
        public CLogViewerServer LogViewerServer { get { return icsDrvMessageServer; } }
        public RadProgressBar ProgressBar { get { return progressBar; } }
        public DocumentWindow DockWindowDrvConfig { get; set; }
        public RadForm WaitForm { get; private set; }

        /// <summary>
        /// The handlers the ribbon's edit buttons call: the object tree's or those of the form that
        /// has the focus.
        /// </summary>
        public CCommonRibbonActionDelegates ActiveRibbonContext { get; set; }

        public CICSDrv ICSDrv { get { return icsDrv; } }
        public COPCUASrv OpcUASrv { get { return opcUASrv; } }
        public RadForm OurParentForm { get { return this; } }

        /// <summary>
        /// Writes to the log viewer of the main form from any thread.
        /// </summary>
        public static void Write2LogViewer(LOG_ENTRY_TYPES type, string logText, Exception exception = null, bool supressDialog = false, bool msgWithTimestamp = false)
        {
            CICSFormMain mainForm = ourMainForm;
            if (mainForm != null)
            {
                mainForm.Write2LogViewerInt(type, logText, exception, supressDialog, msgWithTimestamp);
            }
            else if (exception != null)
            {
                CErrorLogger.LogException(exception, logText);
            }
        }

        public void WriteToLogViewerFromICSForms(LOG_ENTRY_TYPES type, string logText, Exception exception = null, bool supressDialog = false, bool msgWithTimestamp = false)
        {
            Write2LogViewerInt(type, logText, exception, supressDialog, msgWithTimestamp);
        }

        public static CICSDrvObjectBase GetObjectByIDStatic(uint objectId)
        {
            CICSFormMain mainForm = ourMainForm;
            return mainForm != null ? mainForm.GetObjectByID(objectId) : null;
        }

        /// <summary>
        /// The background thread hands the driver back here once it opened a configuration file.
        /// </summary>
        public void UpdateFormWithData(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption? option)
        {
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.OpenConfigurationFile)
            {
                InitializeTreeViewAndStartDialog();
            }
        }
    
        /// <summary>
        /// A tree context menu entry that runs the given action.
        /// </summary>
        private static RadMenuItem CreateTreeMenuItem(string text, EventHandler action)
        {
            RadMenuItem menuItem = new RadMenuItem(text);
            menuItem.Click += action;
            return menuItem;
        }
    
        /// <summary>
        /// Sets the account the OPC UA server service runs under: LocalSystem, or with
        /// userAccount the local service account; the service control tool does it (sc config).
        /// </summary>
        private void ChangeSvcAccount(bool userAccount)
        {
            string serviceName = CICSDrv.DrvAcronym + "OPCUAServer";
            string account = userAccount ? "\"NT AUTHORITY\\LocalService\"" : "LocalSystem";
            try
            {
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo("sc.exe", string.Format("config {0} obj= {1}", serviceName, account));
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Write2LogViewer(LOG_ENTRY_TYPES.Error, string.Format("Changing the account of service {0} failed (exit code {1}).", serviceName, process.ExitCode));
                    }
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }
    }
}
