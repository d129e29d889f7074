namespace LanbeVio
{
    partial class CICSUserControlOPCUASettingsPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSUserControlOPCUASettingsPanel));
            this.txtInstanceName = new Telerik.WinControls.UI.RadTextBox();
            this.lblInstanceName = new Telerik.WinControls.UI.RadLabel();
            this.txtOrganizationName = new Telerik.WinControls.UI.RadTextBox();
            this.lblOrganizationName = new Telerik.WinControls.UI.RadLabel();
            this.lblApplicationName = new Telerik.WinControls.UI.RadLabel();
            this.lblApplicationUri = new Telerik.WinControls.UI.RadLabel();
            this.lblEndpointUrl = new Telerik.WinControls.UI.RadLabel();
            this.lblLogicalHostName = new Telerik.WinControls.UI.RadLabel();
            this.lblNetworkAddress = new Telerik.WinControls.UI.RadLabel();
            this.lblPort = new Telerik.WinControls.UI.RadLabel();
            this.txtLogicalHostName = new Telerik.WinControls.UI.RadTextBox();
            this.txtEndpointUrl = new Telerik.WinControls.UI.RadTextBox();
            this.txtApplicationUri = new Telerik.WinControls.UI.RadTextBox();
            this.txtApplicationName = new Telerik.WinControls.UI.RadTextBox();
            this.spinnEditorPortNumeric = new Telerik.WinControls.UI.RadSpinEditor();
            this.txtNetworkAddress = new Telerik.WinControls.UI.RadTextBox();
            this.lblDriverSettings = new Telerik.WinControls.UI.RadLabel();
            this.pbBasic128Rsa15 = new System.Windows.Forms.PictureBox();
            this.pbBasic256 = new System.Windows.Forms.PictureBox();
            this.pbNoSecurity = new System.Windows.Forms.PictureBox();
            this.lblSecurityPolicies = new Telerik.WinControls.UI.RadLabel();
            this.lblSecuritySettings = new Telerik.WinControls.UI.RadLabel();
            this.lblNoSecurity = new Telerik.WinControls.UI.RadLabel();
            this.lblSignAndEncrypt = new Telerik.WinControls.UI.RadLabel();
            this.lblSignOnly = new Telerik.WinControls.UI.RadLabel();
            this.lblBasic256Sha256 = new Telerik.WinControls.UI.RadLabel();
            this.lblAes128Sha256RsaOaep = new Telerik.WinControls.UI.RadLabel();
            this.lblAes256Sha256RsaPss = new Telerik.WinControls.UI.RadLabel();
            this.lblBasic256 = new Telerik.WinControls.UI.RadLabel();
            this.lblBasic128Rsa15 = new Telerik.WinControls.UI.RadLabel();
            this.pnlSecurityPolicies = new Telerik.WinControls.UI.RadPanel();
            this.toggleSwitchBasic256Sha256 = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchBasic128Rsa15 = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchBasic256 = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchAes256Sha256RsaPss = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchAes128Sha256RsaOaep = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchNoSecurity = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchSignAndEncrypt = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchSignOnly = new Telerik.WinControls.UI.RadToggleSwitch();
            this.btnSave = new Telerik.WinControls.UI.RadButton();
            this.btnSaveAndRestart = new Telerik.WinControls.UI.RadButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlToHostBtnSaveAndRestart = new Telerik.WinControls.UI.RadPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbColorSample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInstanceName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblInstanceName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOrganizationName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOrganizationName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblApplicationName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblApplicationUri)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblEndpointUrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLogicalHostName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNetworkAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLogicalHostName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEndpointUrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtApplicationUri)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtApplicationName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinnEditorPortNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNetworkAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDriverSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBasic128Rsa15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBasic256)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbNoSecurity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSecurityPolicies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSecuritySettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNoSecurity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSignAndEncrypt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSignOnly)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBasic256Sha256)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAes128Sha256RsaOaep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAes256Sha256RsaPss)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBasic256)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBasic128Rsa15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlSecurityPolicies)).BeginInit();
            this.pnlSecurityPolicies.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchBasic256Sha256)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchBasic128Rsa15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchBasic256)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchAes256Sha256RsaPss)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchAes128Sha256RsaOaep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNoSecurity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchSignAndEncrypt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchSignOnly)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveAndRestart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlToHostBtnSaveAndRestart)).BeginInit();
            this.pnlToHostBtnSaveAndRestart.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBase
            // 
            this.pnlBase.Controls.Add(this.pnlToHostBtnSaveAndRestart);
            this.pnlBase.Controls.Add(this.btnSave);
            this.pnlBase.Controls.Add(this.toggleSwitchSignOnly);
            this.pnlBase.Controls.Add(this.lblSignOnly);
            this.pnlBase.Controls.Add(this.toggleSwitchSignAndEncrypt);
            this.pnlBase.Controls.Add(this.lblSignAndEncrypt);
            this.pnlBase.Controls.Add(this.toggleSwitchNoSecurity);
            this.pnlBase.Controls.Add(this.lblNoSecurity);
            this.pnlBase.Controls.Add(this.pnlSecurityPolicies);
            this.pnlBase.Controls.Add(this.pbNoSecurity);
            this.pnlBase.Controls.Add(this.lblSecurityPolicies);
            this.pnlBase.Controls.Add(this.lblSecuritySettings);
            this.pnlBase.Controls.Add(this.spinnEditorPortNumeric);
            this.pnlBase.Controls.Add(this.lblDriverSettings);
            this.pnlBase.Controls.Add(this.lblNetworkAddress);
            this.pnlBase.Controls.Add(this.txtApplicationName);
            this.pnlBase.Controls.Add(this.lblPort);
            this.pnlBase.Controls.Add(this.lblApplicationName);
            this.pnlBase.Controls.Add(this.txtNetworkAddress);
            this.pnlBase.Controls.Add(this.txtApplicationUri);
            this.pnlBase.Controls.Add(this.lblLogicalHostName);
            this.pnlBase.Controls.Add(this.lblApplicationUri);
            this.pnlBase.Controls.Add(this.txtLogicalHostName);
            this.pnlBase.Controls.Add(this.txtEndpointUrl);
            this.pnlBase.Controls.Add(this.lblOrganizationName);
            this.pnlBase.Controls.Add(this.lblEndpointUrl);
            this.pnlBase.Controls.Add(this.txtOrganizationName);
            this.pnlBase.Controls.Add(this.txtInstanceName);
            this.pnlBase.Controls.Add(this.lblInstanceName);
            resources.ApplyResources(this.pnlBase, "pnlBase");
            this.pnlBase.SizeChanged += new System.EventHandler(this.panelBase_SizeChanged);
            this.pnlBase.Controls.SetChildIndex(this.gbColorSample, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblInstanceName, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtOrganizationName, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblEndpointUrl, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblOrganizationName, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtEndpointUrl, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtLogicalHostName, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblApplicationUri, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblLogicalHostName, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtApplicationUri, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtNetworkAddress, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblApplicationName, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblPort, 0);
            this.pnlBase.Controls.SetChildIndex(this.txtApplicationName, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblNetworkAddress, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblDriverSettings, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinnEditorPortNumeric, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblSecuritySettings, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblSecurityPolicies, 0);
            this.pnlBase.Controls.SetChildIndex(this.pbNoSecurity, 0);
            this.pnlBase.Controls.SetChildIndex(this.pnlSecurityPolicies, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblNoSecurity, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchNoSecurity, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblSignAndEncrypt, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchSignAndEncrypt, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblSignOnly, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchSignOnly, 0);
            this.pnlBase.Controls.SetChildIndex(this.btnSave, 0);
            this.pnlBase.Controls.SetChildIndex(this.pnlToHostBtnSaveAndRestart, 0);
            // 
            // txtInstanceName
            // 
            resources.ApplyResources(this.txtInstanceName, "txtInstanceName");
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.Validating += new System.ComponentModel.CancelEventHandler(this.txtInstanceName_Validating);
            // 
            // lblInstanceName
            // 
            resources.ApplyResources(this.lblInstanceName, "lblInstanceName");
            this.lblInstanceName.Name = "lblInstanceName";
            this.toolTip.SetToolTip(this.lblInstanceName, resources.GetString("lblInstanceName.ToolTip"));
            // 
            // txtOrganizationName
            // 
            resources.ApplyResources(this.txtOrganizationName, "txtOrganizationName");
            this.txtOrganizationName.Name = "txtOrganizationName";
            this.txtOrganizationName.Validating += new System.ComponentModel.CancelEventHandler(this.txtOrganizationName_Validating);
            // 
            // lblOrganizationName
            // 
            resources.ApplyResources(this.lblOrganizationName, "lblOrganizationName");
            this.lblOrganizationName.Name = "lblOrganizationName";
            this.toolTip.SetToolTip(this.lblOrganizationName, resources.GetString("lblOrganizationName.ToolTip"));
            // 
            // lblApplicationName
            // 
            resources.ApplyResources(this.lblApplicationName, "lblApplicationName");
            this.lblApplicationName.Name = "lblApplicationName";
            this.toolTip.SetToolTip(this.lblApplicationName, resources.GetString("lblApplicationName.ToolTip"));
            // 
            // lblApplicationUri
            // 
            resources.ApplyResources(this.lblApplicationUri, "lblApplicationUri");
            this.lblApplicationUri.Name = "lblApplicationUri";
            this.toolTip.SetToolTip(this.lblApplicationUri, resources.GetString("lblApplicationUri.ToolTip"));
            // 
            // lblEndpointUrl
            // 
            resources.ApplyResources(this.lblEndpointUrl, "lblEndpointUrl");
            this.lblEndpointUrl.Name = "lblEndpointUrl";
            this.toolTip.SetToolTip(this.lblEndpointUrl, resources.GetString("lblEndpointUrl.ToolTip"));
            // 
            // lblLogicalHostName
            // 
            resources.ApplyResources(this.lblLogicalHostName, "lblLogicalHostName");
            this.lblLogicalHostName.Name = "lblLogicalHostName";
            this.toolTip.SetToolTip(this.lblLogicalHostName, resources.GetString("lblLogicalHostName.ToolTip"));
            // 
            // lblNetworkAddress
            // 
            resources.ApplyResources(this.lblNetworkAddress, "lblNetworkAddress");
            this.lblNetworkAddress.Name = "lblNetworkAddress";
            this.toolTip.SetToolTip(this.lblNetworkAddress, resources.GetString("lblNetworkAddress.ToolTip"));
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            this.toolTip.SetToolTip(this.lblPort, resources.GetString("lblPort.ToolTip"));
            // 
            // txtLogicalHostName
            // 
            resources.ApplyResources(this.txtLogicalHostName, "txtLogicalHostName");
            this.txtLogicalHostName.Name = "txtLogicalHostName";
            this.txtLogicalHostName.Validating += new System.ComponentModel.CancelEventHandler(this.txtLogicalHostName_Validating);
            // 
            // txtEndpointUrl
            // 
            resources.ApplyResources(this.txtEndpointUrl, "txtEndpointUrl");
            this.txtEndpointUrl.Name = "txtEndpointUrl";
            this.txtEndpointUrl.ReadOnly = true;
            // 
            // txtApplicationUri
            // 
            resources.ApplyResources(this.txtApplicationUri, "txtApplicationUri");
            this.txtApplicationUri.Name = "txtApplicationUri";
            this.txtApplicationUri.ReadOnly = true;
            // 
            // txtApplicationName
            // 
            resources.ApplyResources(this.txtApplicationName, "txtApplicationName");
            this.txtApplicationName.Name = "txtApplicationName";
            this.txtApplicationName.ReadOnly = true;
            // 
            // spinnEditorPortNumeric
            // 
            resources.ApplyResources(this.spinnEditorPortNumeric, "spinnEditorPortNumeric");
            this.spinnEditorPortNumeric.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinnEditorPortNumeric.Minimum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.spinnEditorPortNumeric.Name = "spinnEditorPortNumeric";
            this.spinnEditorPortNumeric.NullableValue = new decimal(new int[] {
            51400,
            0,
            0,
            0});
            this.spinnEditorPortNumeric.TabStop = false;
            this.spinnEditorPortNumeric.Value = new decimal(new int[] {
            51400,
            0,
            0,
            0});
            this.spinnEditorPortNumeric.ValueChanged += new System.EventHandler(this.spinnEditorPortNumeric_ValueChanged);
            // 
            // txtNetworkAddress
            // 
            resources.ApplyResources(this.txtNetworkAddress, "txtNetworkAddress");
            this.txtNetworkAddress.Name = "txtNetworkAddress";
            this.txtNetworkAddress.ReadOnly = true;
            this.txtNetworkAddress.Validating += new System.ComponentModel.CancelEventHandler(this.txtNetworkAddress_Validating);
            // 
            // lblDriverSettings
            // 
            resources.ApplyResources(this.lblDriverSettings, "lblDriverSettings");
            this.lblDriverSettings.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblDriverSettings.Name = "lblDriverSettings";
            // 
            // pbBasic128Rsa15
            // 
            this.pbBasic128Rsa15.Image = global::LanbeVio.IconsOPCUASettingsPanel.Warning;
            resources.ApplyResources(this.pbBasic128Rsa15, "pbBasic128Rsa15");
            this.pbBasic128Rsa15.Name = "pbBasic128Rsa15";
            this.pbBasic128Rsa15.TabStop = false;
            // 
            // pbBasic256
            // 
            this.pbBasic256.Image = global::LanbeVio.IconsOPCUASettingsPanel.Warning;
            resources.ApplyResources(this.pbBasic256, "pbBasic256");
            this.pbBasic256.Name = "pbBasic256";
            this.pbBasic256.TabStop = false;
            // 
            // pbNoSecurity
            // 
            this.pbNoSecurity.Image = global::LanbeVio.IconsOPCUASettingsPanel.Warning;
            resources.ApplyResources(this.pbNoSecurity, "pbNoSecurity");
            this.pbNoSecurity.Name = "pbNoSecurity";
            this.pbNoSecurity.TabStop = false;
            // 
            // lblSecurityPolicies
            // 
            resources.ApplyResources(this.lblSecurityPolicies, "lblSecurityPolicies");
            this.lblSecurityPolicies.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblSecurityPolicies.Name = "lblSecurityPolicies";
            this.toolTip.SetToolTip(this.lblSecurityPolicies, resources.GetString("lblSecurityPolicies.ToolTip"));
            // 
            // lblSecuritySettings
            // 
            resources.ApplyResources(this.lblSecuritySettings, "lblSecuritySettings");
            this.lblSecuritySettings.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblSecuritySettings.Name = "lblSecuritySettings";
            this.toolTip.SetToolTip(this.lblSecuritySettings, resources.GetString("lblSecuritySettings.ToolTip"));
            // 
            // lblNoSecurity
            // 
            resources.ApplyResources(this.lblNoSecurity, "lblNoSecurity");
            this.lblNoSecurity.Name = "lblNoSecurity";
            this.toolTip.SetToolTip(this.lblNoSecurity, resources.GetString("lblNoSecurity.ToolTip"));
            // 
            // lblSignAndEncrypt
            // 
            resources.ApplyResources(this.lblSignAndEncrypt, "lblSignAndEncrypt");
            this.lblSignAndEncrypt.Name = "lblSignAndEncrypt";
            this.toolTip.SetToolTip(this.lblSignAndEncrypt, resources.GetString("lblSignAndEncrypt.ToolTip"));
            // 
            // lblSignOnly
            // 
            resources.ApplyResources(this.lblSignOnly, "lblSignOnly");
            this.lblSignOnly.Name = "lblSignOnly";
            this.toolTip.SetToolTip(this.lblSignOnly, resources.GetString("lblSignOnly.ToolTip"));
            // 
            // lblBasic256Sha256
            // 
            resources.ApplyResources(this.lblBasic256Sha256, "lblBasic256Sha256");
            this.lblBasic256Sha256.Name = "lblBasic256Sha256";
            this.toolTip.SetToolTip(this.lblBasic256Sha256, resources.GetString("lblBasic256Sha256.ToolTip"));
            // 
            // lblAes128Sha256RsaOaep
            // 
            resources.ApplyResources(this.lblAes128Sha256RsaOaep, "lblAes128Sha256RsaOaep");
            this.lblAes128Sha256RsaOaep.Name = "lblAes128Sha256RsaOaep";
            this.toolTip.SetToolTip(this.lblAes128Sha256RsaOaep, resources.GetString("lblAes128Sha256RsaOaep.ToolTip"));
            // 
            // lblAes256Sha256RsaPss
            // 
            resources.ApplyResources(this.lblAes256Sha256RsaPss, "lblAes256Sha256RsaPss");
            this.lblAes256Sha256RsaPss.Name = "lblAes256Sha256RsaPss";
            this.toolTip.SetToolTip(this.lblAes256Sha256RsaPss, resources.GetString("lblAes256Sha256RsaPss.ToolTip"));
            // 
            // lblBasic256
            // 
            resources.ApplyResources(this.lblBasic256, "lblBasic256");
            this.lblBasic256.Name = "lblBasic256";
            this.toolTip.SetToolTip(this.lblBasic256, resources.GetString("lblBasic256.ToolTip"));
            // 
            // lblBasic128Rsa15
            // 
            resources.ApplyResources(this.lblBasic128Rsa15, "lblBasic128Rsa15");
            this.lblBasic128Rsa15.Name = "lblBasic128Rsa15";
            this.toolTip.SetToolTip(this.lblBasic128Rsa15, resources.GetString("lblBasic128Rsa15.ToolTip"));
            // 
            // pnlSecurityPolicies
            // 
            this.pnlSecurityPolicies.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.pnlSecurityPolicies.Controls.Add(this.toggleSwitchBasic256Sha256);
            this.pnlSecurityPolicies.Controls.Add(this.toggleSwitchBasic128Rsa15);
            this.pnlSecurityPolicies.Controls.Add(this.lblBasic256Sha256);
            this.pnlSecurityPolicies.Controls.Add(this.lblBasic128Rsa15);
            this.pnlSecurityPolicies.Controls.Add(this.toggleSwitchBasic256);
            this.pnlSecurityPolicies.Controls.Add(this.lblBasic256);
            this.pnlSecurityPolicies.Controls.Add(this.toggleSwitchAes256Sha256RsaPss);
            this.pnlSecurityPolicies.Controls.Add(this.lblAes256Sha256RsaPss);
            this.pnlSecurityPolicies.Controls.Add(this.toggleSwitchAes128Sha256RsaOaep);
            this.pnlSecurityPolicies.Controls.Add(this.lblAes128Sha256RsaOaep);
            this.pnlSecurityPolicies.Controls.Add(this.pbBasic128Rsa15);
            this.pnlSecurityPolicies.Controls.Add(this.pbBasic256);
            resources.ApplyResources(this.pnlSecurityPolicies, "pnlSecurityPolicies");
            this.pnlSecurityPolicies.Name = "pnlSecurityPolicies";
            ((Telerik.WinControls.RadItem)(Telerik.WinControls.UI.RadPanelElement)(this.pnlSecurityPolicies.GetChildAt(0))).Text = resources.GetString("resource.Text");
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.pnlSecurityPolicies.GetChildAt(0).GetChildAt(1))).Enabled = true;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.pnlSecurityPolicies.GetChildAt(0).GetChildAt(1))).Visibility = Telerik.WinControls.ElementVisibility.Hidden;
            // 
            // toggleSwitchBasic256Sha256
            // 
            resources.ApplyResources(this.toggleSwitchBasic256Sha256, "toggleSwitchBasic256Sha256");
            this.toggleSwitchBasic256Sha256.Name = "toggleSwitchBasic256Sha256";
            this.toggleSwitchBasic256Sha256.ReadOnly = true;
            this.toggleSwitchBasic256Sha256.ToggleStateMode = Telerik.WinControls.UI.ToggleStateMode.Click;
            this.toggleSwitchBasic256Sha256.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchBasic256Sha256_ValueChanging);
            this.toggleSwitchBasic256Sha256.ValueChanged += new System.EventHandler(this.toggleSwitchBasic256Sha256_ValueChanged);
            // 
            // toggleSwitchBasic128Rsa15
            // 
            resources.ApplyResources(this.toggleSwitchBasic128Rsa15, "toggleSwitchBasic128Rsa15");
            this.toggleSwitchBasic128Rsa15.Name = "toggleSwitchBasic128Rsa15";
            this.toggleSwitchBasic128Rsa15.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchBasic128Rsa15_ValueChanging);
            this.toggleSwitchBasic128Rsa15.ValueChanged += new System.EventHandler(this.toggleSwitchBasic128Rsa15_ValueChanged);
            this.toggleSwitchBasic128Rsa15.SizeChanged += new System.EventHandler(this.toggleSwitchBasic128Rsa15_SizeChanged);
            // 
            // toggleSwitchBasic256
            // 
            resources.ApplyResources(this.toggleSwitchBasic256, "toggleSwitchBasic256");
            this.toggleSwitchBasic256.Name = "toggleSwitchBasic256";
            this.toggleSwitchBasic256.OffText = "AUS";
            this.toggleSwitchBasic256.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchBasic256_ValueChanging);
            this.toggleSwitchBasic256.ValueChanged += new System.EventHandler(this.toggleSwitchBasic256_ValueChanged);
            this.toggleSwitchBasic256.SizeChanged += new System.EventHandler(this.toggleSwitchBasic256_SizeChanged);
            // 
            // toggleSwitchAes256Sha256RsaPss
            // 
            resources.ApplyResources(this.toggleSwitchAes256Sha256RsaPss, "toggleSwitchAes256Sha256RsaPss");
            this.toggleSwitchAes256Sha256RsaPss.Name = "toggleSwitchAes256Sha256RsaPss";
            this.toggleSwitchAes256Sha256RsaPss.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchAes256Sha256RsaPss_ValueChanging);
            this.toggleSwitchAes256Sha256RsaPss.ValueChanged += new System.EventHandler(this.toggleSwitchAes256Sha256RsaPss_ValueChanged);
            // 
            // toggleSwitchAes128Sha256RsaOaep
            // 
            resources.ApplyResources(this.toggleSwitchAes128Sha256RsaOaep, "toggleSwitchAes128Sha256RsaOaep");
            this.toggleSwitchAes128Sha256RsaOaep.Name = "toggleSwitchAes128Sha256RsaOaep";
            this.toggleSwitchAes128Sha256RsaOaep.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchAes128Sha256RsaOaep_ValueChanging);
            this.toggleSwitchAes128Sha256RsaOaep.ValueChanged += new System.EventHandler(this.toggleSwitchAes128Sha256RsaOaep_ValueChanged);
            // 
            // toggleSwitchNoSecurity
            // 
            resources.ApplyResources(this.toggleSwitchNoSecurity, "toggleSwitchNoSecurity");
            this.toggleSwitchNoSecurity.Name = "toggleSwitchNoSecurity";
            this.toggleSwitchNoSecurity.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchNoSecurity_ValueChanging);
            this.toggleSwitchNoSecurity.ValueChanged += new System.EventHandler(this.toggleSwitchNoSecurity_ValueChanged);
            this.toggleSwitchNoSecurity.SizeChanged += new System.EventHandler(this.toggleSwitchNoSecurity_SizeChanged);
            // 
            // toggleSwitchSignAndEncrypt
            // 
            resources.ApplyResources(this.toggleSwitchSignAndEncrypt, "toggleSwitchSignAndEncrypt");
            this.toggleSwitchSignAndEncrypt.Name = "toggleSwitchSignAndEncrypt";
            this.toggleSwitchSignAndEncrypt.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchSignAndEncrypt_ValueChanging);
            this.toggleSwitchSignAndEncrypt.ValueChanged += new System.EventHandler(this.toggleSwitchSignAndEncrypt_ValueChanged);
            // 
            // toggleSwitchSignOnly
            // 
            resources.ApplyResources(this.toggleSwitchSignOnly, "toggleSwitchSignOnly");
            this.toggleSwitchSignOnly.Name = "toggleSwitchSignOnly";
            this.toggleSwitchSignOnly.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchSignOnly_ValueChanging);
            this.toggleSwitchSignOnly.ValueChanged += new System.EventHandler(this.toggleSwitchSignOnly_ValueChanged);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.EnabledChanged += new System.EventHandler(this.btnSave_EnabledChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSaveAndRestart
            // 
            resources.ApplyResources(this.btnSaveAndRestart, "btnSaveAndRestart");
            this.btnSaveAndRestart.Name = "btnSaveAndRestart";
            this.btnSaveAndRestart.Click += new System.EventHandler(this.btnSaveAndRestart_Click);
            // 
            // pnlToHostBtnSaveAndRestart
            // 
            this.pnlToHostBtnSaveAndRestart.Controls.Add(this.btnSaveAndRestart);
            resources.ApplyResources(this.pnlToHostBtnSaveAndRestart, "pnlToHostBtnSaveAndRestart");
            this.pnlToHostBtnSaveAndRestart.Name = "pnlToHostBtnSaveAndRestart";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSUserControlOPCUASettingsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            this.pnlBase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbColorSample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInstanceName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblInstanceName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOrganizationName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOrganizationName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblApplicationName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblApplicationUri)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblEndpointUrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLogicalHostName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNetworkAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLogicalHostName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEndpointUrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtApplicationUri)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtApplicationName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinnEditorPortNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNetworkAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDriverSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBasic128Rsa15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBasic256)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbNoSecurity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSecurityPolicies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSecuritySettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNoSecurity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSignAndEncrypt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSignOnly)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBasic256Sha256)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAes128Sha256RsaOaep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAes256Sha256RsaPss)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBasic256)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBasic128Rsa15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlSecurityPolicies)).EndInit();
            this.pnlSecurityPolicies.ResumeLayout(false);
            this.pnlSecurityPolicies.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchBasic256Sha256)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchBasic128Rsa15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchBasic256)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchAes256Sha256RsaPss)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchAes128Sha256RsaOaep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNoSecurity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchSignAndEncrypt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchSignOnly)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveAndRestart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlToHostBtnSaveAndRestart)).EndInit();
            this.pnlToHostBtnSaveAndRestart.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadTextBox txtOrganizationName;
        private Telerik.WinControls.UI.RadLabel lblOrganizationName;
        private Telerik.WinControls.UI.RadLabel lblApplicationName;
        private Telerik.WinControls.UI.RadLabel lblApplicationUri;
        private Telerik.WinControls.UI.RadLabel lblEndpointUrl;
        private Telerik.WinControls.UI.RadLabel lblLogicalHostName;
        private Telerik.WinControls.UI.RadLabel lblNetworkAddress;
        private Telerik.WinControls.UI.RadLabel lblPort;
        private Telerik.WinControls.UI.RadTextBox txtLogicalHostName;
        private Telerik.WinControls.UI.RadTextBox txtEndpointUrl;
        private Telerik.WinControls.UI.RadTextBox txtApplicationUri;
        private Telerik.WinControls.UI.RadTextBox txtApplicationName;
        private Telerik.WinControls.UI.RadSpinEditor spinnEditorPortNumeric;
        private Telerik.WinControls.UI.RadTextBox txtNetworkAddress;
        private Telerik.WinControls.UI.RadTextBox txtInstanceName;
        private Telerik.WinControls.UI.RadLabel lblInstanceName;
        private Telerik.WinControls.UI.RadLabel lblDriverSettings;
        private Telerik.WinControls.UI.RadLabel lblSecuritySettings;
        private Telerik.WinControls.UI.RadLabel lblSecurityPolicies;
        private System.Windows.Forms.PictureBox pbNoSecurity;
        private System.Windows.Forms.PictureBox pbBasic256;
        private System.Windows.Forms.PictureBox pbBasic128Rsa15;
        private Telerik.WinControls.UI.RadPanel pnlSecurityPolicies;
        private Telerik.WinControls.UI.RadLabel lblNoSecurity;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchNoSecurity;
        private Telerik.WinControls.UI.RadLabel lblBasic256Sha256;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchSignOnly;
        private Telerik.WinControls.UI.RadLabel lblSignOnly;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchSignAndEncrypt;
        private Telerik.WinControls.UI.RadLabel lblSignAndEncrypt;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchBasic256Sha256;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchBasic128Rsa15;
        private Telerik.WinControls.UI.RadLabel lblBasic128Rsa15;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchBasic256;
        private Telerik.WinControls.UI.RadLabel lblBasic256;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchAes256Sha256RsaPss;
        private Telerik.WinControls.UI.RadLabel lblAes256Sha256RsaPss;
        private Telerik.WinControls.UI.RadToggleSwitch toggleSwitchAes128Sha256RsaOaep;
        private Telerik.WinControls.UI.RadLabel lblAes128Sha256RsaOaep;
        private Telerik.WinControls.UI.RadButton btnSave;
        private Telerik.WinControls.UI.RadButton btnSaveAndRestart;
        private System.Windows.Forms.ToolTip toolTip;
        private Telerik.WinControls.UI.RadPanel pnlToHostBtnSaveAndRestart;
    }
}
