using System;
using System.Drawing;
using System.Windows.Forms;
using ICSErrorLogger;
using Telerik.WinControls.UI;

namespace ICSForms
{
    /// <summary>
    /// Base of the plain option pages below: rows of a label and a value laid out on pnlBase, and a
    /// save button where the page saves something.
    /// </summary>
    public abstract class CUserControlOptionsPage : CUserControlOptionsBase
    {
        protected RadButton btnSave;
        private int nextTop = 10;

        protected CUserControlOptionsPage(IParentInterface parentInterface, string title, bool withSaveButton)
            : base(parentInterface, withSaveButton)
        {
            RadLabel lblTitle = new RadLabel { Text = title, Location = new Point(10, nextTop), AutoSize = false, Size = new Size(500, 24) };
            this.pnlBase.Controls.Add(lblTitle);
            ApplyLabelTheme(new RadLabel[] { lblTitle });
            nextTop += 34;
            this.btnSave = new RadButton { Text = "Save", Size = new Size(110, 26) };
            this.btnSave.Click += btnSave_Click;
        }

        public override RadButton BtnSave
        {
            get { return this.btnSave; }
        }

        /// <summary>
        /// Adds a row "label: control" below the previous one.
        /// </summary>
        protected T AddRow<T>(string label, T control) where T : Control
        {
            this.pnlBase.Controls.Add(new RadLabel { Text = label, Location = new Point(10, nextTop + 3), AutoSize = false, Size = new Size(200, 20) });
            control.Location = new Point(220, nextTop);
            control.Width = 360;
            this.pnlBase.Controls.Add(control);
            nextTop += 32;
            return control;
        }

        /// <summary>
        /// Puts the save button below the last row.
        /// </summary>
        protected void AddSaveButton()
        {
            this.btnSave.Location = new Point(220, nextTop + 8);
            this.pnlBase.Controls.Add(this.btnSave);
            this.pnlBase.Height = nextTop + 50;
        }
    }

    /// <summary>
    /// The paths the program uses: the log file folder (kept for this run) and the driver's
    /// folder of configuration files.
    /// </summary>
    public class CUserControlOptionsSetupPaths : CUserControlOptionsPage
    {
        private readonly RadTextBox txtLogPath;
        private readonly RadTextBox txtConfigPath;

        public CUserControlOptionsSetupPaths(IParentInterface parentInterface)
            : base(parentInterface, "Paths", true)
        {
            this.txtLogPath = AddRow("Log files", new RadTextBox());
            this.txtConfigPath = AddRow("Configuration files", new RadTextBox());
            this.txtLogPath.TextChanged += (s, e) => SetDirty();
            this.txtConfigPath.TextChanged += (s, e) => SetDirty();
            AddSaveButton();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            this.inititalization = true;
            base.Initialize(areWeRunningElevated);
            this.txtLogPath.Text = CErrorLogger.LogPath;
            this.txtConfigPath.Text = parentInterface.ICSDrv.CurrentDefaultConfigFilePath;
            this.inititalization = false;
        }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            CErrorLogger.LogPath = this.txtLogPath.Text;
            parentInterface.ICSDrv.CurrentDefaultConfigFilePath = this.txtConfigPath.Text;
            base.btnSave_Click(sender, e);
        }
    }

    /// <summary>
    /// Where the log goes: the log file of today.
    /// </summary>
    public class CUserControlOptionsSetupLogging : CUserControlOptionsPage
    {
        private readonly RadTextBox txtLogFile;

        public CUserControlOptionsSetupLogging(IParentInterface parentInterface)
            : base(parentInterface, "Logging", false)
        {
            this.txtLogFile = AddRow("Log file", new RadTextBox { ReadOnly = true });
            ApplyReadOnlyTextboxTheme();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            base.Initialize(areWeRunningElevated);
            this.txtLogFile.Text = CErrorLogger.LogFilePathAndName;
        }
    }

    /// <summary>
    /// The OPC UA server's certificate tasks; they go through the server link, so the page shows
    /// whether the link is up and the local discovery server's port.
    /// </summary>
    public class CUserControlCertificateTasksPanel : CUserControlOptionsPage
    {
        private readonly RadTextBox txtLink;

        public CUserControlCertificateTasksPanel(IParentInterface parentInterface, ushort ldsPort)
            : base(parentInterface, "Certificate", false)
        {
            this.txtLink = AddRow("OPC UA server link", new RadTextBox { ReadOnly = true });
            AddRow("Discovery server port", new RadTextBox { ReadOnly = true, Text = ldsPort.ToString() });
            ApplyReadOnlyTextboxTheme();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            base.Initialize(areWeRunningElevated);
            this.txtLink.Text = (parentInterface.OpcUASrv != null && parentInterface.OpcUASrv.IsConnected) ? "Connected" : "Disconnected";
        }
    }

    /// <summary>
    /// The OPC UA server's trust list; it goes through the server link, so the page shows whether
    /// the link is up.
    /// </summary>
    public class CUserControlTrustListPanelOPCUA : CUserControlOptionsPage
    {
        private readonly RadTextBox txtLink;

        public CUserControlTrustListPanelOPCUA(IParentInterface parentInterface)
            : base(parentInterface, "Trust list", false)
        {
            this.txtLink = AddRow("OPC UA server link", new RadTextBox { ReadOnly = true });
            ApplyReadOnlyTextboxTheme();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            base.Initialize(areWeRunningElevated);
            this.txtLink.Text = (parentInterface.OpcUASrv != null && parentInterface.OpcUASrv.IsConnected) ? "Connected" : "Disconnected";
        }
    }
}
