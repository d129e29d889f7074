/*
 * Lays out option pages as a column of label–value rows on pnlBase, using a y-cursor that each row
 * or button row advances. The concrete pages add their rows in the constructor and load values in
 * Initialize. The paths page writes its values back when saved. The certificate and trust-list
 * pages act on the OPC UA server through parentInterface.OpcUASrv, report failures with
 * CGuiUtils.HandleOPCUAError, and reload their view after each action.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using ICSErrorLogger;
using OPCUAClassLibrary;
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
        /// <summary>
        /// This is the y position of the next row. It starts at 10, and the title moves it to 44
        /// before the first row.
        /// </summary>
        private int nextTop = 10;

        protected CUserControlOptionsPage(IParentInterface parentInterface, string title, bool withSaveButton)
            : base(parentInterface, withSaveButton)
        {
            RadLabel lblTitle = new RadLabel { Text = title, Location = new Point(10, nextTop), AutoSize = false, Size = new Size(500, 24) };
            this.pnlBase.Controls.Add(lblTitle);
            ApplyLabelTheme(new RadLabel[] { lblTitle });
            // The title is 24 high plus a 10 gap, so the next top is 10 + 34 = 44.
            nextTop += 34;
            // Every page creates a save button, but only AddSaveButton puts it on pnlBase. Base
            // Initialize still sets its visibility and disables it.
            this.btnSave = new RadButton { Text = "Save", Size = new Size(110, 26) };
            this.btnSave.Click += btnSave_Click;
        }

        /// <summary>
        /// The base methods Initialize, SetDirty and btnSave_Click reach the button only through
        /// this override; the base property returns null.
        /// </summary>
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
            // A row takes its control height plus 8, but at least 32. For example, a ListBox of
            // height 120 advances the cursor by 128, while a 20-high control advances it by 32.
            nextTop += Math.Max(32, control.Height + 8);
            // The control is returned so the constructor can keep it in a readonly field in one
            // statement.
            return control;
        }

        /// <summary>
        /// Adds a row of buttons below the previous row.
        /// </summary>
        protected void AddButtonRow(params RadButton[] buttons)
        {
            // Buttons sit in the value column at x 220 and are spaced 180 apart: each is 170 wide
            // with a 10 gap.
            int left = 220;
            foreach (RadButton button in buttons)
            {
                button.Location = new Point(left, nextTop);
                button.Size = new Size(170, 26);
                this.pnlBase.Controls.Add(button);
                left += 180;
            }
            nextTop += 36;
            // AddRow leaves pnlBase's height unchanged; it is set here and in AddSaveButton to the
            // cursor plus a margin.
            this.pnlBase.Height = nextTop + 10;
        }

        /// <summary>
        /// Puts the save button below the last row.
        /// </summary>
        protected void AddSaveButton()
        {
            // The button goes 8 below the last row. A height of nextTop + 50 leaves room for the
            // 26-high button and a margin.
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
            // Any edit of either path marks the page dirty, which enables Save, unless
            // initialization is set.
            this.txtLogPath.TextChanged += (s, e) => SetDirty();
            this.txtConfigPath.TextChanged += (s, e) => SetDirty();
            AddSaveButton();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            // The flag is set before base.Initialize and before the texts are filled, so the
            // TextChanged events raised by loading do not call SetDirty. It is cleared only after
            // both texts are set.
            this.initialization = true;
            base.Initialize(areWeRunningElevated);
            this.txtLogPath.Text = CErrorLogger.LogPath;
            this.txtConfigPath.Text = parentInterface.ICSDrv.CurrentDefaultConfigFilePath;
            this.initialization = false;
        }

        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // Both values are written before base.btnSave_Click clears the dirty flag and disables
            // Save.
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
            // The log file name is re-read on each Initialize, so the page shows the file current
            // at that time.
            this.txtLogFile.Text = CErrorLogger.LogFilePathAndName;
        }
    }

    /// <summary>
    /// The OPC UA server's application certificate, over the server link: shown with
    /// GetCurrentCertificate, checked with ValidateCertificate, replaced by a new self-signed one
    /// with CreateCertificate. The local discovery server's port is shown too.
    /// </summary>
    public class CUserControlCertificateTasksPanel : CUserControlOptionsPage
    {
        private readonly RadTextBox txtLink;
        private readonly RadTextBox txtSubject;
        private readonly RadTextBox txtIssuer;
        private readonly RadTextBox txtThumbprint;
        private readonly RadTextBox txtValidity;
        private readonly RadTextBox txtValidation;
        private readonly RadButton btnValidate;
        private readonly RadButton btnCreate;
        /// <summary>
        /// The certificate last fetched from the server. It is reset to null before each fetch, so
        /// ValidateCertificate works on what the page shows.
        /// </summary>
        private X509Certificate2 certificate;

        public CUserControlCertificateTasksPanel(IParentInterface parentInterface, ushort ldsPort)
            : base(parentInterface, "Certificate", false)
        {
            this.txtLink = AddRow("OPC UA server link", new RadTextBox { ReadOnly = true });
            this.txtSubject = AddRow("Subject", new RadTextBox { ReadOnly = true });
            this.txtIssuer = AddRow("Issuer", new RadTextBox { ReadOnly = true });
            this.txtThumbprint = AddRow("Thumbprint", new RadTextBox { ReadOnly = true });
            this.txtValidity = AddRow("Valid", new RadTextBox { ReadOnly = true });
            this.txtValidation = AddRow("Validation", new RadTextBox { ReadOnly = true });
            // The port row is filled once here from the constructor argument and is not refreshed
            // by Initialize.
            AddRow("Discovery server port", new RadTextBox { ReadOnly = true, Text = ldsPort.ToString() });
            this.btnValidate = new RadButton { Text = "Validate" };
            this.btnCreate = new RadButton { Text = "Create new certificate" };
            this.btnValidate.Click += (s, e) => ValidateCertificate();
            this.btnCreate.Click += (s, e) => CreateCertificate();
            AddButtonRow(this.btnValidate, this.btnCreate);
            ApplyReadOnlyTextboxTheme();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            base.Initialize(areWeRunningElevated);
            ShowCurrentCertificate();
        }

        private bool LinkUp
        {
            // Evaluated on each access, so the link state is checked again whenever the page
            // refreshes.
            get { return parentInterface.OpcUASrv != null && parentInterface.OpcUASrv.IsConnected; }
        }

        private void ShowCurrentCertificate()
        {
            this.txtLink.Text = LinkUp ? "Connected" : "Disconnected";
            // Both buttons first follow the link state. Validate is narrowed further below to
            // whether a certificate was obtained.
            this.btnValidate.Enabled = this.btnCreate.Enabled = LinkUp;
            this.certificate = null;
            if (LinkUp)
            {
                OPCUAErrors.CServiceError error = parentInterface.OpcUASrv.GetCurrentCertificate(out this.certificate);
                if (error.Status != OPCUAErrors.EBaseStatusCode.Success)
                {
                    CGuiUtils.HandleOPCUAError(error, parentInterface.OurParentForm);
                }
            }
            // With no certificate, whether the link is down or nothing came back, the fields are
            // emptied rather than left with old values.
            this.txtSubject.Text = this.certificate != null ? this.certificate.Subject : string.Empty;
            this.txtIssuer.Text = this.certificate != null ? this.certificate.Issuer : string.Empty;
            this.txtThumbprint.Text = this.certificate != null ? this.certificate.Thumbprint : string.Empty;
            // The text is the validity period as "NotBefore - NotAfter", in the DateTime default
            // format.
            this.txtValidity.Text = this.certificate != null ? this.certificate.NotBefore + " - " + this.certificate.NotAfter : string.Empty;
            // An earlier validation result is cleared because it may belong to a different
            // certificate.
            this.txtValidation.Text = string.Empty;
            this.btnValidate.Enabled = this.certificate != null;
        }

        private void ValidateCertificate()
        {
            OPCUAErrors.ECertificateValidationResults result;
            OPCUAErrors.CServiceError error = parentInterface.OpcUASrv.ValidateCertificate(this.certificate, true, true, out result);
            if (error.Status != OPCUAErrors.EBaseStatusCode.Success)
            {
                CGuiUtils.HandleOPCUAError(error, parentInterface.OurParentForm);
                return;
            }
            // The page shows the name of the returned ECertificateValidationResults value.
            this.txtValidation.Text = result.ToString();
        }

        private void CreateCertificate()
        {
            OPCUAErrors.CServiceError error = parentInterface.OpcUASrv.CreateCertificate();
            if (error.Status != OPCUAErrors.EBaseStatusCode.Success)
            {
                CGuiUtils.HandleOPCUAError(error, parentInterface.OurParentForm);
            }
            // Runs after a failed call too, so the page shows whatever certificate the server now
            // holds.
            ShowCurrentCertificate();
        }
    }

    /// <summary>
    /// The OPC UA server's trust list, over the server link: the certificates of the trusted,
    /// rejected and issuer stores (GetCertsFromStore); a certificate is trusted or rejected by
    /// moving it (MoveCertificateFromTo), removed (RemoveCertificateFrom) or imported from a file
    /// into the shown store (SaveCertificateToStore).
    /// </summary>
    public class CUserControlTrustListPanelOPCUA : CUserControlOptionsPage
    {
        private readonly RadTextBox txtLink;
        private readonly ComboBox ddlStore;
        private readonly ListBox lstCertificates;
        private readonly RadButton btnTrust;
        private readonly RadButton btnReject;
        private readonly RadButton btnRemove;
        private readonly RadButton btnImport;
        /// <summary>
        /// This list is replaced by each GetCertsFromStore call. Its order matches lstCertificates,
        /// which Selected relies on.
        /// </summary>
        private List<X509Certificate2> certificates = new List<X509Certificate2>();

        /// <summary>
        /// The order must match the items added to ddlStore: index 0 is Trusted, 1 is Rejected and
        /// 2 is Issuers.
        /// </summary>
        private static readonly CCertificateStore.EStoreId[] stores =
        {
            CCertificateStore.EStoreId.StoreIdTrusted, CCertificateStore.EStoreId.StoreIdRejected, CCertificateStore.EStoreId.StoreIdIssuers
        };

        public CUserControlTrustListPanelOPCUA(IParentInterface parentInterface)
            : base(parentInterface, "Trust list", false)
        {
            this.txtLink = AddRow("OPC UA server link", new RadTextBox { ReadOnly = true });
            this.ddlStore = AddRow("Store", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            this.ddlStore.Items.AddRange(new object[] { "Trusted", "Rejected", "Issuers" });
            this.lstCertificates = AddRow("Certificates", new ListBox { Height = 120 });
            this.btnTrust = new RadButton { Text = "Trust" };
            this.btnReject = new RadButton { Text = "Reject" };
            this.btnRemove = new RadButton { Text = "Remove" };
            this.btnImport = new RadButton { Text = "Import ..." };
            this.btnTrust.Click += (s, e) => Move(CCertificateStore.EStoreId.StoreIdTrusted);
            this.btnReject.Click += (s, e) => Move(CCertificateStore.EStoreId.StoreIdRejected);
            this.btnRemove.Click += (s, e) => Remove();
            this.btnImport.Click += (s, e) => Import();
            AddButtonRow(this.btnTrust, this.btnReject);
            AddButtonRow(this.btnRemove, this.btnImport);
            ApplyReadOnlyTextboxTheme();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            base.Initialize(areWeRunningElevated);
            bool linkUp = parentInterface.OpcUASrv != null && parentInterface.OpcUASrv.IsConnected;
            this.txtLink.Text = linkUp ? "Connected" : "Disconnected";
            // While the link is down, pnlBase is disabled so no store action can be started.
            this.pnlBase.Enabled = linkUp;
            this.txtLink.Enabled = true;
            // Removing the handler before adding it keeps one subscription when Initialize runs
            // more than once.
            this.ddlStore.SelectedIndexChanged -= ddlStore_SelectedIndexChanged;
            this.ddlStore.SelectedIndexChanged += ddlStore_SelectedIndexChanged;
            if (linkUp)
            {
                // Choosing the first store raises SelectedIndexChanged, which loads the Trusted
                // store through ShowStore.
                this.ddlStore.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The store shown in the list.
        /// </summary>
        public CCertificateStore.EStoreId Store
        {
            // Before any selection SelectedIndex is -1, so Math.Max maps it to index 0, the
            // Trusted store.
            get { return stores[Math.Max(0, this.ddlStore.SelectedIndex)]; }
        }

        private void ddlStore_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowStore();
        }

        private void ShowStore()
        {
            // Each result, including on failure, replaces certificates, and the list is rebuilt
            // from whatever came back.
            OPCUAErrors.CServiceError error = parentInterface.OpcUASrv.GetCertsFromStore(Store, out this.certificates);
            if (error.Status != OPCUAErrors.EBaseStatusCode.Success)
            {
                CGuiUtils.HandleOPCUAError(error, parentInterface.OurParentForm);
            }
            this.lstCertificates.Items.Clear();
            foreach (X509Certificate2 certificate in this.certificates)
            {
                // Each entry shows the simple name and the thumbprint, so certificates with the
                // same name can be told apart.
                this.lstCertificates.Items.Add(certificate.GetNameInfo(X509NameType.SimpleName, false) + " [" + certificate.Thumbprint + "]");
            }
            // The button that would move a certificate to the store already shown is disabled, for
            // example Trust while Trusted is shown.
            this.btnTrust.Enabled = Store != CCertificateStore.EStoreId.StoreIdTrusted;
            this.btnReject.Enabled = Store != CCertificateStore.EStoreId.StoreIdRejected;
        }

        private X509Certificate2 Selected
        {
            // Maps the list index straight into certificates; -1, meaning no selection, gives
            // null.
            get { return this.lstCertificates.SelectedIndex >= 0 ? this.certificates[this.lstCertificates.SelectedIndex] : null; }
        }

        private void Move(CCertificateStore.EStoreId to)
        {
            if (Selected != null)
            {
                // Moves the certificate from the store shown to the target store.
                Handle(parentInterface.OpcUASrv.MoveCertificateFromTo(Selected, Store, to));
            }
        }

        private void Remove()
        {
            if (Selected != null)
            {
                Handle(parentInterface.OpcUASrv.RemoveCertificateFrom(Selected, Store));
            }
        }

        private void Import()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Certificates (*.der;*.cer)|*.der;*.cer|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(parentInterface.OurParentForm) == DialogResult.OK)
                {
                    // The chosen file is loaded as an X509Certificate2 and added to the store
                    // currently shown.
                    Handle(parentInterface.OpcUASrv.SaveCertificateToStore(new X509Certificate2(dialog.FileName), Store));
                }
            }
        }

        private void Handle(OPCUAErrors.CServiceError error)
        {
            if (error.Status != OPCUAErrors.EBaseStatusCode.Success)
            {
                CGuiUtils.HandleOPCUAError(error, parentInterface.OurParentForm);
            }
            // The store is reloaded after every action, even a failed one, so the list matches the
            // server's state.
            ShowStore();
        }
    }
}
