/*
 * Edits the OPC UA application and security-profile settings held by parentInterface.OpcUASrv
 * through a panel of Telerik controls. UpdateControls reloads both configuration objects and
 * copies their values into the controls while the inherited initialization flag is set, so the
 * change handlers this triggers return at once. When the user edits a field, its Validating,
 * ValueChanged or ValueChanging handler passes the new value to ValidatePropertyValue on the
 * matching configuration object. On success it calls SetDirty; on failure it shows an error and
 * restores the old value or cancels the change. btnSave_Click writes the application group and
 * then the security group with SaveConfiguration. btnSave_EnabledChanged keeps the
 * save-and-restart button in step with the save button and with the elevation state that
 * Initialize stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using ICSForms;
using OPCUAClassLibrary;
using static OPCUAClassLibrary.OPCUAErrors;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// This class is the panel to edit OPC UA Server settings.
    /// </summary>
    public partial class CICSUserControlOPCUASettingsPanel : CUserControlOptionsBase
    {
        /// <summary>
        /// Is this configuration for a OPC UA server or client?
        /// 
        /// True, if server.
        /// </summary>
        private bool m_isServer = false;

        /// <summary>
        /// Our shared settings interface.
        /// </summary>
        private ISharedSettings sharedSettings;

        /// <summary>
        /// A value indicating whether this application is running with elevated
        /// privileges or not.
        /// </summary>
        private bool areWeRunningElevated = false;

        /// <summary>
        /// True, while the controls are being updated.
        /// </summary>
        private bool m_updateControlsInProgress = false;

        #region Properties

        /// <summary>
        /// Access the save button of the panel.
        /// </summary>
        public override RadButton BtnSave
        {
            // Overrides the base property so callers reach this panel's own designer-created save
            // button rather than any other.
            get
            {
                return btnSave;
            }
        }

        /// <summary>
        /// Is this configuration for a OPC UA server or client?
        /// 
        /// True, if server.
        /// </summary>
        public bool IsServer
        {
            // Returns the flag that UpdateControls recomputes from the endpoint URL on every
            // successful refresh.
            get
            {
                return m_isServer;
            }
            // A value set here lasts only until the next successful UpdateControls, which
            // overwrites m_isServer from the loaded configuration.
            set
            {
                m_isServer = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentInterface">Our parent interface.</param>
        /// <param name="sharedSettings">We need the settings interface of the foundation system.</param>
        public CICSUserControlOPCUASettingsPanel(ICSForms.IParentInterface parentInterface, ISharedSettings sharedSettings)
            : base(parentInterface, true)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            this.sharedSettings = sharedSettings;

            // Reflect size and position of button "btnSave"
            pnlToHostBtnSaveAndRestart.Top = btnSaveAndRestart.Top = btnSave.Top;
            // Places the save-and-restart button and its host panel on btnSave's row, 10 pixels to
            // the right of it. With btnSave at Left 20 and Width 100, both get Left 130. The
            // chained assignment gives the button and its host panel the same Top and Left
            // numbers.
            pnlToHostBtnSaveAndRestart.Left = btnSaveAndRestart.Left = btnSave.Left + btnSave.Width + 10;

            // Set image alignment for button "btnSaveAndRestart"
            btnSaveAndRestart.ImageAlignment = ContentAlignment.MiddleLeft;
            btnSaveAndRestart.TextImageRelation = TextImageRelation.ImageBeforeText;

            // Localize tooltips
            pnlToHostBtnSaveAndRestart.PanelElement.ToolTipText = Properties.Strings.ToolTip_BtnSaveAndRestartOPCUA_UnsufficientPermissions;
            // The tooltip sits on the host panel rather than on the button. The panel's border is
            // collapsed and its background made transparent, so only the button inside it is
            // visible.
            pnlToHostBtnSaveAndRestart.PanelElement.PanelBorder.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            pnlToHostBtnSaveAndRestart.PanelElement.BackColor = System.Drawing.Color.Transparent;

            // Let the localization handler apply all the translations to texts of toggle switches inside of this UserControl.
            CGuiUtils.ApplyToggleSwitchLocalization(Controls);

            // map controls to help topics
            CHelpHandler.AddHelpContainerControl(pnlBase, "OPC_UA_Server_Settings");
            // Each editor is registered together with its label, and with its warning icon where
            // there is one, under a single topic key of the OPC_UA_Server_Settings container. This
            // way every part of a row resolves to the same entry.
            CHelpHandler.AddHelpControls("OPC_UA_Server_Settings", new Dictionary<System.Windows.Forms.Control, string>()
            {
                { spinnEditorPortNumeric, "PORT" },
                { lblPort, "PORT" },
                { txtNetworkAddress, "NETWORK_ADDRESS" },
                { lblNetworkAddress, "NETWORK_ADDRESS" },
                { txtLogicalHostName, "LOGICAL_HOST_NAME" },
                { lblLogicalHostName, "LOGICAL_HOST_NAME" },
                { txtOrganizationName, "ORGANIZATION_NAME" },
                { lblOrganizationName, "ORGANIZATION_NAME" },
                { txtInstanceName, "INSTANCE_NAME" },
                { lblInstanceName, "INSTANCE_NAME" },
                { txtEndpointUrl, "ENDPOINT_URL" },
                { lblEndpointUrl, "ENDPOINT_URL" },
                { txtApplicationUri, "APPLICATION_URI" },
                { lblApplicationUri, "APPLICATION_URI" },
                { txtApplicationName, "APPLICATION_NAME" },
                { lblApplicationName, "APPLICATION_NAME" },
                { toggleSwitchNoSecurity, "ALLOW_COMM_NO_SECURITY" },
                { lblNoSecurity, "ALLOW_COMM_NO_SECURITY" },
                { pbNoSecurity, "ALLOW_COMM_NO_SECURITY" },
                { toggleSwitchSignAndEncrypt, "ALLOW_SECURE_COMM_WITH_DATA_PRIVACY" },
                { lblSignAndEncrypt, "ALLOW_SECURE_COMM_WITH_DATA_PRIVACY" },
                { toggleSwitchSignOnly, "ALLOW_SECURE_COMM_WITHOUT_DATA_PRIVACY" },
                { lblSignOnly, "ALLOW_SECURE_COMM_WITHOUT_DATA_PRIVACY" },
                { toggleSwitchBasic256Sha256, "BASIC256SHA256" },
                { lblBasic256Sha256, "BASIC256SHA256" },
                { toggleSwitchAes128Sha256RsaOaep, "AES128_SHA256_RSAOAEP" },
                { lblAes128Sha256RsaOaep, "AES128_SHA256_RSAOAEP" },
                { toggleSwitchBasic256, "BASIC256" },
                { lblBasic256, "BASIC256" },
                { pbBasic256, "BASIC256" },
                { toggleSwitchBasic128Rsa15, "BASIC128_RSA15" },
                { lblBasic128Rsa15, "BASIC128_RSA15" },
                { pbBasic128Rsa15, "BASIC128_RSA15" },
                { toggleSwitchAes256Sha256RsaPss, "AES128_SHA256_RSAPSS" },
                { lblAes256Sha256RsaPss, "AES128_SHA256_RSAPSS" },
            });
        }

        /// <summary>
        /// Initalize UI elements.
        /// </summary>
        /// <param name="areWeRunningElevated">
        /// A value indicating whether this application is running with elevated
        /// privileges or not.
        /// </param>
        public override void Initialize(bool areWeRunningElevated)
        {
            // Remember whether this application is running with elevated privileges or not.
            this.areWeRunningElevated = areWeRunningElevated;

            // Wire generic stuff
            base.Initialize(areWeRunningElevated);

            // areWeRunningElevated was stored before base.Initialize ran, because
            // btnSave_EnabledChanged reads it whenever the save button's enabled state changes.
            // The inherited initialization flag stays set while the controls are filled and
            // themed. As a result, the value and text events raised by UpdateControls neither
            // validate anything nor mark the panel dirty.
            initialization = true;
            UpdateControls();
            // Only the three section header labels are passed to the label theme.
            ApplyLabelTheme(new RadLabel[] { lblDriverSettings, lblSecuritySettings, lblSecurityPolicies });
            ApplyReadOnlyTextboxTheme();

            // Cleared only after theming is done. The whole Initialize sequence therefore runs
            // with change handling suppressed, even though UpdateControls restores the flag to the
            // value it found.
            initialization = false;
        }

        /// <summary>
        /// Set status of an OPC UA security policy.
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="enabled"></param>
        public void SetEnabled(ESupportedSecurityPolicy policy, bool enabled)
        {
            // Maps a policy to its toggle switch. For any enum value not listed, the switch stays
            // null and the call changes nothing. Only the switch's Enabled state is touched, never
            // its value or the security profile.
            RadToggleSwitch rToggleSwitch = null;
            switch (policy)
            {
                case ESupportedSecurityPolicy.Basic128Rsa15: rToggleSwitch = toggleSwitchBasic128Rsa15; break;
                case ESupportedSecurityPolicy.Basic256: rToggleSwitch = toggleSwitchBasic256; break;
                case ESupportedSecurityPolicy.Basic256Sha256: rToggleSwitch = toggleSwitchBasic256Sha256; break;
                case ESupportedSecurityPolicy.Aes128Sha256RsaOaep: rToggleSwitch = toggleSwitchAes128Sha256RsaOaep; break;
                case ESupportedSecurityPolicy.Aes256Sha256RsaPss: rToggleSwitch = toggleSwitchAes256Sha256RsaPss; break;
            }
            if (rToggleSwitch != null)
            {
                rToggleSwitch.Enabled = enabled;
            }
        }

        /// <summary>
        /// Updates the control state.
        /// </summary>
        public void UpdateControls()
        {
            // Saves the caller's flag instead of simply clearing it at the end. A call from
            // Initialize, which has already set the flag, leaves it set on return. A call from a
            // Validating handler, where the flag is false, puts it back to false.
            bool ourOldInitializationFlag = initialization;
            initialization = true;

            // Both configuration objects are reloaded before any control is touched. The controls
            // are refreshed only if both reads succeed; otherwise each failed read is reported and
            // the controls keep their previous contents.
            CServiceError error1 = ((CUAObjectBase) parentInterface.OpcUASrv.Application).GetPropertyValues("Configuration");
            CServiceError error2 = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).GetPropertyValues("Configuration");

            if (error1.Status == EBaseStatusCode.Success && error2.Status == EBaseStatusCode.Success)
            {
                // Server mode is inferred from the loaded configuration: a non-empty endpoint URL
                // means server. This overwrites any value set through IsServer. It also decides
                // below whether the port, network address and endpoint URL rows are shown.
                m_isServer = !String.IsNullOrEmpty(parentInterface.OpcUASrv.Application.EndpointUrl);

                // "Port"
                lblPort.Visible = m_isServer;
                spinnEditorPortNumeric.Visible = m_isServer;
                // Clamped to the spin editor's range of 1024 to 65535 set in the designer, so a
                // configured value outside that range is shown at the nearest limit. For example,
                // a stored port of 80 is displayed as 1024, and 51400 is shown as is.
                spinnEditorPortNumeric.Value = GetNumericValue(spinnEditorPortNumeric, parentInterface.OpcUASrv.Application.Port);

                // "Network address"
                lblNetworkAddress.Visible = m_isServer;
                txtNetworkAddress.Visible = m_isServer;
                // The text fields are assigned only when they differ from the configuration, so a
                // field whose text already matches is not rewritten.
                if (txtNetworkAddress.Text != parentInterface.OpcUASrv.Application.NetworkAddress) txtNetworkAddress.Text = parentInterface.OpcUASrv.Application.NetworkAddress;

                // "Logical host name"
                if (txtLogicalHostName.Text != parentInterface.OpcUASrv.Application.LogicalHostName) txtLogicalHostName.Text = parentInterface.OpcUASrv.Application.LogicalHostName;

                // "Organization name"
                if (txtOrganizationName.Text != parentInterface.OpcUASrv.Application.OrganizationName) txtOrganizationName.Text = parentInterface.OpcUASrv.Application.OrganizationName;

                // "Instance name"
                if (txtInstanceName.Text != parentInterface.OpcUASrv.Application.InstanceName) txtInstanceName.Text = parentInterface.OpcUASrv.Application.InstanceName;

                // "Endpoint URL"
                lblEndpointUrl.Visible = m_isServer;
                txtEndpointUrl.Visible = m_isServer;
                if (txtEndpointUrl.Text != parentInterface.OpcUASrv.Application.EndpointUrl) txtEndpointUrl.Text = parentInterface.OpcUASrv.Application.EndpointUrl;

                // "Application URI"
                if (txtApplicationUri.Text != parentInterface.OpcUASrv.Application.ApplicationUriFromAppConfig) txtApplicationUri.Text = parentInterface.OpcUASrv.Application.ApplicationUriFromAppConfig;

                // "Application name"
                if (txtApplicationName.Text != parentInterface.OpcUASrv.Application.ApplicationName) txtApplicationName.Text = parentInterface.OpcUASrv.Application.ApplicationName;

                // Refresh visual representation of security modes
                toggleSwitchNoSecurity.Value = parentInterface.OpcUASrv.SecurityProfile.NoSecurityEnabled;
                // Setting toggle values here raises their ValueChanging and ValueChanged events.
                // These return at once because initialization is set, so the profile is neither
                // revalidated nor marked dirty by the refresh.
                toggleSwitchSignOnly.Value = parentInterface.OpcUASrv.SecurityProfile.SignOnlyEnabled;
                toggleSwitchSignAndEncrypt.Value = parentInterface.OpcUASrv.SecurityProfile.SignAndEncryptEnabled;

                // "Basic128Rsa15"
                toggleSwitchBasic128Rsa15.Value = parentInterface.OpcUASrv.SecurityProfile.Basic128Rsa15Enabled;

                // "Basic256"
                toggleSwitchBasic256.Value = parentInterface.OpcUASrv.SecurityProfile.Basic256Enabled;

                // "Basic256Sha256"
                toggleSwitchBasic256Sha256.Value = parentInterface.OpcUASrv.SecurityProfile.Basic256Sha256Enabled;

                // "Aes128Sha256RsaOaep"
                toggleSwitchAes128Sha256RsaOaep.Value = parentInterface.OpcUASrv.SecurityProfile.Aes128Sha256RsaOaepEnabled;

                // "Aes256Sha256RsaPss"
                toggleSwitchAes256Sha256RsaPss.Value = parentInterface.OpcUASrv.SecurityProfile.Aes256Sha256RsaPssEnabled;

                // Enable/Disable the enable options
                pnlSecurityPolicies.Enabled = parentInterface.OpcUASrv.SecurityProfile.SignAndEncryptEnabled && Enabled;
            }
            else
            {
                // The two reads are reported separately, so if both fail the user sees two errors
                // through HandleOPCUAError.
                if (error1.Status != EBaseStatusCode.Success)
                {
                    CGuiUtils.HandleOPCUAError(error1, parentInterface.OurParentForm);
                }
                if (error2.Status != EBaseStatusCode.Success)
                {
                    CGuiUtils.HandleOPCUAError(error2, parentInterface.OurParentForm);
                }
            }

            // Reached after both branches, so the caller's flag is restored even when a read
            // failed.
            initialization = ourOldInitializationFlag;
        }

        /// <summary>
        /// Update enable state of the toggle switches for the security policies
        /// based on the value of the that controls whether to allow sign and
        /// encrypt communication.
        /// </summary>
        private void SetEnableStateOfSecurityToggleSwitches()
        {
            // Reads the sign-and-encrypt flag from the security profile, not from its toggle
            // switch, and gives all five policy switches that single Enabled state. Unlike the
            // pnlSecurityPolicies.Enabled rule in UpdateControls, the panel's own Enabled state is
            // not taken into account here.
            if (parentInterface.OpcUASrv.SecurityProfile.SignAndEncryptEnabled)
            {
                toggleSwitchBasic128Rsa15.Enabled = true;
                toggleSwitchBasic256.Enabled = true;
                toggleSwitchBasic256Sha256.Enabled = true;
                toggleSwitchAes128Sha256RsaOaep.Enabled = true;
                toggleSwitchAes256Sha256RsaPss.Enabled = true;
            }
            else
            {
                toggleSwitchBasic128Rsa15.Enabled = false;
                toggleSwitchBasic256.Enabled = false;
                toggleSwitchBasic256Sha256.Enabled = false;
                toggleSwitchAes128Sha256RsaOaep.Enabled = false;
                toggleSwitchAes256Sha256RsaPss.Enabled = false;
            }
        }

        /// <summary>
        /// This method returns a truncated value of the type decimal for a
        /// value within the minimum and maximum range of the control.
        /// Sometimes it happens on display that a property value is
        /// temporarily not within the allowed value range of a UI control.
        /// The properties of a configuration object could have values that
        /// are not within the supported value range of this kind of GUI
        /// controls, because the GUI controls are limited in their handling
        /// capabilities.
        /// </summary>
        /// <param name="control">
        /// The RadSpinEditor control, whose value should be displayed.
        /// </param>
        /// <param name="value">
        /// The value which should be displayed by the GUI control.
        /// </param>
        /// <returns>
        /// The value in compliance with the value range of max and min of the control.
        /// </returns>
        private decimal GetNumericValue(RadSpinEditor control, decimal value)
        {
            // Clamps to the control's inclusive range. With Minimum 1024 and Maximum 65535, a
            // value of 70000 returns 65535 and 80 returns 1024. The value 51400 comes back
            // unchanged, and a value equal to either limit passes straight through.
            if (value < control.Minimum)
            {
                return control.Minimum;
            }
            else if (value > control.Maximum)
            {
                return control.Maximum;
            }
            return value;
        }

        /// <summary>
        /// Show a error message box for errors returned when using the .Net property wrapper to
        /// change the value of a OPC UA Server/Client configuration property.
        /// 
        /// User input errors detected by the property changed event handler of the .Net property
        /// wrapper CUAObjectBase are described by the property error object.
        /// </summary>
        /// <param name="error">Object containing detailed information about the occured error.</param>
        /// <param name="propertyError">Object containing the additional informations about the property producing the user input error.</param>
        /// <param name="fieldLabel">The designation of the control field.</param>
        /// <param name="fieldValue">The value in the control field.</param>
        private void ShowErrorMessageBox(CServiceError error, CUAObjectBase.CUAPropertyError propertyError, string fieldLabel, string fieldValue)
        {
            // Only a PropertyChangedServiceError carries a validation state in propertyError.
            // Every other service error is passed to the shared OPC UA error handler instead.
            if (error.ServiceStatus == EServiceStatusCode.PropertyChangedServiceError)
            {
                // The numeric error code is cast to the validation-state enum, and any state other
                // than the three cases below falls through without a message. fieldLabel is
                // inserted into the read-only message, while fieldValue goes into the range and
                // format messages. This is why the toggle handlers can pass an empty value.
                switch ((EProperetyValidationState)propertyError.Error)
                {
                    case EProperetyValidationState.ValueReadOnly:
                        // Every message box here is parented to pnlBase, has an empty caption and
                        // offers only OK.
                        RadMessageBox.Show(pnlBase, string.Format(Properties.Strings.UAServer_ValueReadOnly, fieldLabel), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                        break;

                    case EProperetyValidationState.UseValueOutOfAllowedRange:
                        RadMessageBox.Show(pnlBase, string.Format(Properties.Strings.UAServer_ValueOutOfRange, fieldValue), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                        break;

                    case EProperetyValidationState.UseValueInvalidFormat:
                        RadMessageBox.Show(pnlBase, string.Format(Properties.Strings.UAServer_ValueInvalidFormat, fieldValue), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                        break;
                }
            }
            else
            {
                // show error message
                CGuiUtils.HandleOPCUAError(error, parentInterface.OurParentForm);
            }
        }

        #region Spin edit controls

        /// <summary>
        /// Runs on every value change of the port editor, not when the editor loses focus, so each
        /// spinner step is validated at once. It does nothing while initialization is set, which
        /// covers the refresh in UpdateControls.
        /// </summary>
        private void spinnEditorPortNumeric_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            // Convert.ToUInt16 rounds the decimal to the nearest integer and throws for values
            // outside 0 to 65535. The designer range of 1024 to 65535 keeps the editor's value
            // inside those bounds.
            ushort value = Convert.ToUInt16(spinnEditorPortNumeric.Value);

            // Comparing with the stored port skips validation when nothing changed. This also
            // makes the reset below harmless: writing the old port back re-enters this handler,
            // finds the two values equal and returns.
            if (parentInterface.OpcUASrv.Application.Port != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                // The property is named by an expression lambda rather than a string, and the
                // wrapper fills propertyError through the ref parameter when a value is rejected.
                // isDirty is true in every validation call in this panel.
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.Application).ValidatePropertyValue<ushort>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.Application.Port,
                    value: value,
                    propertyError: ref propertyError
                );

                // Success needs both the service status and the base status. If either one is not
                // Success, the error path shows a message and puts the stored port back into the
                // editor.
                if (serviceResult.ServiceStatus == EServiceStatusCode.Success && serviceResult.Status == EBaseStatusCode.Success)
                {
                    SetDirty();
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblPort.Text, value.ToString());

                    // show last value
                    spinnEditorPortNumeric.Value = parentInterface.OpcUASrv.Application.Port;
                }
            }
        }

        #endregion

        #region Text box controls

        /// <summary>
        /// Runs when the text box loses focus. Leading and trailing whitespace is trimmed before
        /// comparing and validating, so " host " and "host" count as the same value. The designer
        /// marks this box read-only.
        /// </summary>
        private void txtNetworkAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (initialization) return;

            string value = txtNetworkAddress.Text.Trim();

            if (parentInterface.OpcUASrv.Application.NetworkAddress != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.Application).ValidatePropertyValue<string>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.Application.NetworkAddress,
                    value: value,
                    propertyError: ref propertyError
                );

                // Unlike the other text handlers, a valid address only calls SetDirty and does not
                // refresh the other controls.
                if (serviceResult.ServiceStatus == EServiceStatusCode.Success && serviceResult.Status == EBaseStatusCode.Success)
                {
                    SetDirty();
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblNetworkAddress.Text, value);

                    // show last value and cancel
                    txtNetworkAddress.Text = parentInterface.OpcUASrv.Application.NetworkAddress;
                    // Cancelling the Validating event keeps the focus in this text box, so the
                    // user stays on the field after the stored value has been put back.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Follows the same trim, compare and validate steps as the network address. A valid value,
        /// however, also runs UpdateControls before SetDirty, so every displayed field is read
        /// again from the configuration.
        /// </summary>
        private void txtLogicalHostName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (initialization) return;

            string value = txtLogicalHostName.Text.Trim();

            if (parentInterface.OpcUASrv.Application.LogicalHostName != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.Application).ValidatePropertyValue<string>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.Application.LogicalHostName,
                    value: value,
                    propertyError: ref propertyError
                );

                if (serviceResult.ServiceStatus == EServiceStatusCode.Success && serviceResult.Status == EBaseStatusCode.Success)
                {
                    // UpdateControls sets initialization while it rewrites the controls and
                    // returns it to false before SetDirty runs, so the refresh itself does not
                    // trigger other handlers' validation.
                    UpdateControls();
                    SetDirty();
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblLogicalHostName.Text, value);

                    // show last value and cancel
                    txtLogicalHostName.Text = parentInterface.OpcUASrv.Application.LogicalHostName;
                    // After the stored value is written back, the cancelled Validating event holds
                    // focus here until the user enters an accepted value or restores the old one.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same trim, compare, validate and refresh sequence as the logical host name, applied to
        /// the organization name.
        /// </summary>
        private void txtOrganizationName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (initialization) return;

            string value = txtOrganizationName.Text.Trim();

            if (parentInterface.OpcUASrv.Application.OrganizationName != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.Application).ValidatePropertyValue<string>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.Application.OrganizationName,
                    value: value,
                    propertyError: ref propertyError
                );

                if (serviceResult.ServiceStatus == EServiceStatusCode.Success && serviceResult.Status == EBaseStatusCode.Success)
                {
                    // Refreshes all fields from the configuration before marking the panel dirty.
                    UpdateControls();
                    SetDirty();
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblOrganizationName.Text, value);

                    // show last value and cancel
                    txtOrganizationName.Text = parentInterface.OpcUASrv.Application.OrganizationName;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same trim, compare, validate and refresh sequence as the logical host name, applied to
        /// the instance name.
        /// </summary>
        private void txtInstanceName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (initialization) return;

            string value = txtInstanceName.Text.Trim();

            if (parentInterface.OpcUASrv.Application.InstanceName != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.Application).ValidatePropertyValue<string>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.Application.InstanceName,
                    value: value,
                    propertyError: ref propertyError
                );

                if (serviceResult.ServiceStatus == EServiceStatusCode.Success && serviceResult.Status == EBaseStatusCode.Success)
                {
                    // Refreshes all fields from the configuration before marking the panel dirty.
                    UpdateControls();
                    SetDirty();
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblInstanceName.Text, value);

                    // show last value and cancel
                    txtInstanceName.Text = parentInterface.OpcUASrv.Application.InstanceName;
                    e.Cancel = true;
                }
            }
        }

        #endregion

        #region Toggle switch controls

        /// <summary>
        /// Runs before the switch changes position. Setting e.Cancel leaves the switch where it
        /// was, and ValueChanged then does not report a change.
        /// </summary>
        private void toggleSwitchNoSecurity_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            // Sanity check: At least one security mode must be enabled.
            if (!toggleSwitchSignOnly.Value && !(bool) e.NewValue && !toggleSwitchSignAndEncrypt.Value)
            {
                // Example: if sign-only and sign-and-encrypt are both off and the user turns this
                // switch off, NewValue is false and all three modes would be off. The change is
                // therefore cancelled without any message.
                e.Cancel = true;
                return;
            }

            bool value = (bool) e.NewValue;

            // When the profile already holds the requested value, e.Cancel is left as it is and
            // the change goes through without validation.
            if (parentInterface.OpcUASrv.SecurityProfile.NoSecurityEnabled != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.SecurityProfile.NoSecurityEnabled,
                    value: value,
                    propertyError: ref propertyError
                );

                // ServiceStatus and Status are checked separately, but both failures lead to the
                // same result: the error is shown with an empty field value and the change is
                // cancelled.
                if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
                {
                    if (serviceResult.Status == EBaseStatusCode.Success)
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        ShowErrorMessageBox(serviceResult, propertyError, lblNoSecurity.Text, "");
                        e.Cancel = true;
                    }
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblNoSecurity.Text, "");
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// After a security-mode change, the policy panel is enabled when either signing mode
        /// switch is on and this panel itself is enabled. If the policy panel ends up enabled and
        /// no refresh is in progress, EnsureOneChecked makes sure at least one policy is on,
        /// defaulting to Basic256Sha256.
        /// </summary>
        private void toggleSwitchNoSecurity_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            SetDirty();

            pnlSecurityPolicies.Enabled = (toggleSwitchSignOnly.Value || toggleSwitchSignAndEncrypt.Value) && Enabled;

            if (!m_updateControlsInProgress && pnlSecurityPolicies.Enabled)
            {
                EnsureOneChecked(toggleSwitchBasic256Sha256);
            }
        }

        /// <summary>
        /// Only the configuration wrapper decides whether this change is allowed. A cancelled
        /// change shows the wrapper's error and leaves the switch in its old position.
        /// </summary>
        private void toggleSwitchSignAndEncrypt_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;

            if (parentInterface.OpcUASrv.SecurityProfile.SignAndEncryptEnabled != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.SecurityProfile.SignAndEncryptEnabled,
                    value: value,
                    propertyError: ref propertyError
                );

                if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
                {
                    if (serviceResult.Status == EBaseStatusCode.Success)
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        ShowErrorMessageBox(serviceResult, propertyError, lblSignAndEncrypt.Text, "");
                        e.Cancel = true;
                    }
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblSignAndEncrypt.Text, "");
                    e.Cancel = true;
                }
            }
        }

        private void toggleSwitchSignAndEncrypt_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            SetDirty();

            // Here the policy panel follows the security profile's sign-and-encrypt flag combined
            // with this panel's Enabled state, which is the same rule UpdateControls uses.
            pnlSecurityPolicies.Enabled = parentInterface.OpcUASrv.SecurityProfile.SignAndEncryptEnabled && Enabled;

            if (!m_updateControlsInProgress && pnlSecurityPolicies.Enabled)
            {
                EnsureOneChecked(toggleSwitchBasic256Sha256);
            }
        }

        /// <summary>
        /// Same compare-then-validate sequence as the sign-and-encrypt switch, applied to the
        /// sign-only flag of the security profile.
        /// </summary>
        private void toggleSwitchSignOnly_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;

            if (parentInterface.OpcUASrv.SecurityProfile.SignOnlyEnabled != value)
            {
                CUAObjectBase.CUAPropertyError propertyError = null;
                CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
                (
                    isDirty: true,
                    expression: () => parentInterface.OpcUASrv.SecurityProfile.SignOnlyEnabled,
                    value: value,
                    propertyError: ref propertyError
                );

                if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
                {
                    if (serviceResult.Status == EBaseStatusCode.Success)
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        ShowErrorMessageBox(serviceResult, propertyError, lblSignOnly.Text, "");
                        e.Cancel = true;
                    }
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblSignOnly.Text, "");
                    e.Cancel = true;
                }
            }
        }
        private void toggleSwitchSignOnly_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            SetDirty();

            // The policy panel is enabled when either signing switch is on, read from the two
            // toggle switches rather than from the profile.
            pnlSecurityPolicies.Enabled = (toggleSwitchSignOnly.Value || toggleSwitchSignAndEncrypt.Value) && Enabled;

            if (!m_updateControlsInProgress && pnlSecurityPolicies.Enabled)
            {
                EnsureOneChecked(toggleSwitchBasic256Sha256);
            }
        }

        /// <summary>
        /// Returns true when policy ends up switched on. If policy is off and any other of the five
        /// policy switches is on, it returns false and changes nothing. If all five are off, it
        /// turns policy on, which raises that switch's ValueChanging and ValueChanged handlers and
        /// so validates the change and calls SetDirty. Example: Basic256Sha256 off and
        /// Aes128Sha256RsaOaep on gives false; all five off switches Basic256Sha256 on and gives
        /// true.
        /// </summary>
        private bool EnsureOneChecked(RadToggleSwitch policy)
        {
            bool rtn = policy.Value;

            if (!rtn)
            {
                foreach (RadToggleSwitch ts in new RadToggleSwitch[] {
                        toggleSwitchBasic256Sha256,
                        toggleSwitchAes128Sha256RsaOaep,
                        toggleSwitchAes256Sha256RsaPss,
                        toggleSwitchBasic256,
                        toggleSwitchBasic128Rsa15
                    })
                {
                    // The requested switch is skipped because its own value was already found to
                    // be false above.
                    if (policy == ts)
                    {
                        continue;
                    }

                    if (ts.Value)
                    {
                        return rtn;
                    }
                }

                // Reached only when no policy switch is on, so at most one switch is changed per
                // call.
                rtn = policy.Value = true;
            }

            return rtn;
        }

        /// <summary>
        /// Unlike the security-mode handlers, every policy handler validates each requested change
        /// without first comparing it with the profile's current value. A rejection shows the
        /// wrapper's error and cancels the toggle.
        /// </summary>
        private void toggleSwitchBasic256Sha256_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;

            CUAObjectBase.CUAPropertyError propertyError = null;
            CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
            (
                isDirty: true,
                expression: () => parentInterface.OpcUASrv.SecurityProfile.Basic256Sha256Enabled,
                value: value,
                propertyError: ref propertyError
            );

            if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
            {
                if (serviceResult.Status == EBaseStatusCode.Success)
                {
                    e.Cancel = false;
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblBasic256Sha256.Text, "");
                    e.Cancel = true;
                }
            }
            else
            {
                ShowErrorMessageBox(serviceResult, propertyError, lblBasic256Sha256.Text, "");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reached only after ValueChanging has accepted the change, so a cancelled toggle never
        /// marks the panel dirty.
        /// </summary>
        private void toggleSwitchBasic256Sha256_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            SetDirty();
        }

        /// <summary>
        /// Same validate-and-cancel sequence as Basic256Sha256, applied to the Aes128Sha256RsaOaep
        /// flag of the security profile.
        /// </summary>
        private void toggleSwitchAes128Sha256RsaOaep_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;
            CUAObjectBase.CUAPropertyError propertyError = null;
            CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
            (
                isDirty: true,
                expression: () => parentInterface.OpcUASrv.SecurityProfile.Aes128Sha256RsaOaepEnabled,
                value: value,
                propertyError: ref propertyError
            );

            if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
            {
                if (serviceResult.Status == EBaseStatusCode.Success)
                {
                    e.Cancel = false;
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblAes128Sha256RsaOaep.Text, "");
                    e.Cancel = true;
                }
            }
            else
            {
                ShowErrorMessageBox(serviceResult, propertyError, lblAes128Sha256RsaOaep.Text, "");
                e.Cancel = true;
            }
        }

        private void toggleSwitchAes128Sha256RsaOaep_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            SetDirty();
        }

        /// <summary>
        /// Same validate-and-cancel sequence as Basic256Sha256, applied to the Aes256Sha256RsaPss
        /// flag of the security profile.
        /// </summary>
        private void toggleSwitchAes256Sha256RsaPss_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;
            CUAObjectBase.CUAPropertyError propertyError = null;
            CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
            (
                isDirty: true,
                expression: () => parentInterface.OpcUASrv.SecurityProfile.Aes256Sha256RsaPssEnabled,
                value: value,
                propertyError: ref propertyError
            );

            if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
            {
                if (serviceResult.Status == EBaseStatusCode.Success)
                {
                    e.Cancel = false;
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblAes256Sha256RsaPss.Text, "");
                    e.Cancel = true;
                }
            }
            else
            {
                ShowErrorMessageBox(serviceResult, propertyError, lblAes256Sha256RsaPss.Text, "");
                e.Cancel = true;
            }
        }

        private void toggleSwitchAes256Sha256RsaPss_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;

            SetDirty();
        }

        /// <summary>
        /// Same validate-and-cancel sequence as Basic256Sha256, applied to the Basic256 flag of the
        /// security profile.
        /// </summary>
        private void toggleSwitchBasic256_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;
            CUAObjectBase.CUAPropertyError propertyError = null;
            CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
            (
                isDirty: true,
                expression: () => parentInterface.OpcUASrv.SecurityProfile.Basic256Enabled,
                value: value,
                propertyError: ref propertyError
            );

            if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
            {
                if (serviceResult.Status == EBaseStatusCode.Success)
                {
                    e.Cancel = false;
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblBasic256.Text, "");
                    e.Cancel = true;
                }
            }
            else
            {
                ShowErrorMessageBox(serviceResult, propertyError, lblBasic256.Text, "");
                e.Cancel = true;
            }
        }

        private void toggleSwitchBasic256_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;
            SetDirty();
        }

        /// <summary>
        /// Same validate-and-cancel sequence as Basic256Sha256, applied to the Basic128Rsa15 flag
        /// of the security profile.
        /// </summary>
        private void toggleSwitchBasic128Rsa15_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization) return;

            bool value = (bool) e.NewValue;
            CUAObjectBase.CUAPropertyError propertyError = null;
            CServiceError serviceResult = ((CUAObjectBase) parentInterface.OpcUASrv.SecurityProfile).ValidatePropertyValue<bool>
            (
                isDirty: true,
                expression: () => parentInterface.OpcUASrv.SecurityProfile.Basic128Rsa15Enabled,
                value: value,
                propertyError: ref propertyError
            );

            if (serviceResult.ServiceStatus == EServiceStatusCode.Success)
            {
                if (serviceResult.Status == EBaseStatusCode.Success)
                {
                    e.Cancel = false;
                }
                else
                {
                    ShowErrorMessageBox(serviceResult, propertyError, lblBasic128Rsa15.Text, "");
                    e.Cancel = true;
                }
            }
            else
            {
                ShowErrorMessageBox(serviceResult, propertyError, lblBasic128Rsa15.Text, "");
                e.Cancel = true;
            }
        }

        private void toggleSwitchBasic128Rsa15_ValueChanged(object sender, EventArgs e)
        {
            if (initialization) return;
            SetDirty();
        }

        /// <summary>
        /// Keeps the warning icon 5 pixels to the right of the switch whenever the switch is
        /// resized. A switch at Left 200 with Width 60 puts the icon at Left 265.
        /// </summary>
        private void toggleSwitchNoSecurity_SizeChanged(object sender, EventArgs e)
        {
            pbNoSecurity.Left = toggleSwitchNoSecurity.Left + toggleSwitchNoSecurity.Width + 5;
        }

        /// <summary>
        /// Same 5-pixel placement rule for the Basic256 warning icon inside the policy panel.
        /// </summary>
        private void toggleSwitchBasic256_SizeChanged(object sender, EventArgs e)
        {
            pbBasic256.Left = toggleSwitchBasic256.Left + toggleSwitchBasic256.Width + 5;
        }

        /// <summary>
        /// Same 5-pixel placement rule for the Basic128Rsa15 warning icon inside the policy panel.
        /// </summary>
        private void toggleSwitchBasic128Rsa15_SizeChanged(object sender, EventArgs e)
        {
            pbBasic128Rsa15.Left = toggleSwitchBasic128Rsa15.Left + toggleSwitchBasic128Rsa15.Width + 5;
        }

        #endregion

        /// <summary>
        /// Stretches the three section header labels to the full width of pnlBase whenever pnlBase
        /// is resized.
        /// </summary>
        private void panelBase_SizeChanged(object sender, EventArgs e)
        {
            lblDriverSettings.Width = pnlBase.Width;
            lblSecuritySettings.Width = pnlBase.Width;
            lblSecurityPolicies.Width = pnlBase.Width;
        }

        #region Save button related events and methods

        /// <summary>
        /// Writes the application group first and then the security group. A failure in the first
        /// is shown but does not stop the second. The base handler runs after both, whatever their
        /// results.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // Save all changes of the OPC UA settings
            CServiceError serviceResult = parentInterface.OpcUASrv.SaveConfiguration(EUAConfigPropertiesGroupId.GrpApplication);

            if (serviceResult.Status != EBaseStatusCode.Success)
            {
                CGuiUtils.HandleOPCUAError(serviceResult, parentInterface.OurParentForm);
            }

            serviceResult = parentInterface.OpcUASrv.SaveConfiguration(EUAConfigPropertiesGroupId.GrpSecurity);

            if (serviceResult.Status != EBaseStatusCode.Success)
            {
                CGuiUtils.HandleOPCUAError(serviceResult, parentInterface.OurParentForm);
            }

            base.btnSave_Click(sender, e);
        }

        /// <summary>
        /// Restart the server and then save.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void btnSaveAndRestart_Click(object sender, EventArgs e)
        {
            // Opens the server restart dialog modally, and the base save handler runs only when
            // that dialog ends with OK. It calls base.btnSave_Click directly, so the two
            // SaveConfiguration calls in this class's override are not part of this path.
            FormRestartBackground fRestartBackground = new FormRestartBackground(parentInterface, FormRestartBackground.ERestartType.Server);

            if (fRestartBackground.ShowDialog() == DialogResult.OK)
            {
                base.btnSave_Click(sender, e);
            }
        }

        /// <summary>
        /// Keeps btnSaveAndRestart in step with btnSave. When btnSave is disabled, it is disabled
        /// with no image. When btnSave is enabled and the process is elevated, it is enabled with
        /// no image. When btnSave is enabled but the process is not elevated, it is disabled and
        /// shows the Unavailable icon.
        /// </summary>
        private void btnSave_EnabledChanged(object sender, EventArgs e)
        {
            if (!btnSave.Enabled)
            {
                btnSaveAndRestart.Enabled = btnSave.Enabled;
                btnSaveAndRestart.Image = null;
                return;
            }

            if (areWeRunningElevated)
            {
                btnSaveAndRestart.Enabled = btnSave.Enabled;
                btnSaveAndRestart.Image = null;
            }
            else
            {
                btnSaveAndRestart.Enabled = false;
                // The Unavailable image sets this case apart from the plain disabled state above,
                // where the image is cleared.
                btnSaveAndRestart.Image = IconsOPCUASettingsPanel.Unavailable;
            }
        }

        #endregion
    }
}
