/*
 * Tests the main form's options pages, its OPC UA link to the server service, and its help, with
 * the service hosted inside the test process. ServiceInProcess rewrites the server configuration
 * to use a free loopback port and starts the service through OnDebug. It then waits for the
 * endpoint's log line; Dispose shuts the GUI's client link, the service and the application
 * instance, in that order. OptionsTests uses the GuiFixture of the "GUI" collection, opens each
 * page through its backstage click handler, and reaches private controls by reflection, mostly
 * inside gui.Ui calls. The OPC UA page tests call LinkUp first, and most tests write back the
 * values they change so that later tests see the original settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using ICSForms;
using LanbeVio;
using NormeTra.UaBase;
using OPCUAClassLibrary;
using ServerService;
using Telerik.WinControls.UI;
using Xunit;

namespace S7ADIDW.Tests
{
    /// <summary>
    /// The S7A OPC UA Server service started in this process (OnStart as mono-service calls it)
    /// on a free port, for the GUI's OPC UA link; stopped at the end.
    /// </summary>
    public sealed class ServiceInProcess : IDisposable
    {
        /// <summary>
        /// Log viewer messages raised by the service; every read and write locks this list itself.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public ServiceInProcess()
        {
            // Makes paths relative to the working directory resolve in the test output folder,
            // whichever directory the test runner started in.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Port = FreePort();
            // The shipped settings file is the template; only its "localhost:48030" text is
            // replaced, so with a free port of 51234 the endpoint becomes localhost:51234.
            string settings = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "S7AOPCUAServer.Config.xml"));
            // Written to ApplicationInstanceBase.DefaultConfigurationFilePath(), the same path the
            // tests read back when they check what was saved.
            File.WriteAllText(ApplicationInstanceBase.DefaultConfigurationFilePath(), settings.Replace("localhost:48030", "localhost:" + Port));
            Service = new CS7AOPCUAServerService();
            // Subscribed before OnDebug so that the messages logged during start-up are collected
            // too.
            Service.NewLogViewerMessageEvent += (sender, e) => { lock (messages) messages.Add(e.Message); };
            Service.OnDebug();
            // Polls every 50 ms for up to 30 s for the "New Endpoint" message with this port; on
            // timeout the constructor returns without throwing, and the tests that need the link
            // fail later.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!Messages.Any(x => x.Contains("New Endpoint opc.tcp://localhost:" + Port)) && DateTime.Now < end) Thread.Sleep(50);
        }

        public CS7AOPCUAServerService Service { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while the service keeps
        /// adding messages.
        /// </summary>
        public string[] Messages
        {
            get { lock (messages) return messages.ToArray(); }
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick a free loopback port; the listener is
        /// stopped at once, so the port is only free when read and another process could take it
        /// before it is used.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // the GUI's link ends first, so it reports no lost server to later tests
            new COPCUASrv().Deinitialize();
            // OnStop is protected on ServiceBase, so it is invoked through reflection on the
            // running service object.
            typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Service, null);
            // Stops the default application instance after the service's own stop has run.
            ApplicationInstance.Default.Stop();
        }
    }

    /// <summary>
    /// Options, the OPC UA link to the service and help, as the main form opens them.
    /// </summary>
    [Collection("GUI")]
    public class OptionsTests : IClassFixture<ServiceInProcess>
    {
        private readonly GuiFixture gui;
        private readonly ServiceInProcess service;

        /// <summary>
        /// gui comes from the "GUI" collection fixture shared with other classes; service is a
        /// class fixture, created once for all tests of this class and disposed after them.
        /// </summary>
        public OptionsTests(GuiFixture gui, ServiceInProcess service)
        {
            this.gui = gui;
            this.service = service;
        }

        /// <summary>
        /// Walks from the runtime type up through its base types because GetField on a derived type
        /// does not return private fields declared in a base class; throws MissingFieldException
        /// when no type in the chain has the field.
        /// </summary>
        private static T Member<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Looks only at the runtime type's public and non-public instance methods; a name that is
        /// missing or overloaded makes GetMethod return null or throw before anything is invoked.
        /// </summary>
        private static void Invoke(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// Opens an options page through its backstage button; returns the page shown.
        /// </summary>
        private T OpenPage<T>(string clickHandler) where T : CUserControlOptionsBase
        {
            // The click handler is called with a null sender, as if the backstage button had been
            // clicked.
            gui.Call(clickHandler, null, EventArgs.Empty);
            // Last() takes the last page of type T in control order among those found in the right
            // panel; it throws when the handler added no page of that type.
            return gui.Ui(() => Pages(gui.Field<RadScrollablePanel>("scrollablePanelRight")).OfType<T>().Last());
        }

        /// <summary>
        /// A page is the Tag of a RadPanel at any depth; the search still descends into a panel
        /// that held a page, so nested pages are yielded too.
        /// </summary>
        private static IEnumerable<CUserControlOptionsBase> Pages(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (child is RadPanel panel && panel.Tag is CUserControlOptionsBase page) yield return page;
                foreach (CUserControlOptionsBase inner in Pages(child)) yield return inner;
            }
        }

        /// <summary>
        /// The client thread of the static driver wrapper, shared by every form and test in the
        /// process.
        /// </summary>
        private COPCUAClientThread Link => CUAObjectBase.ICSDrvOPCUAWrapper.OPCUAClientThread;

        /// <summary>
        /// Links the GUI to the service as its start does for a port other than 0.
        /// </summary>
        private void LinkUp()
        {
            // Returns at once when the form already has a connected server object, so every test
            // can call LinkUp whatever ran before it.
            if (gui.Ui(() => gui.Form.OpcUASrv != null && gui.Form.OpcUASrv.IsConnected)) return;
            gui.Ui(() =>
            {
                // Points the form's configuration at the port of the service started by the
                // fixture.
                gui.Form.AppConfig.OPCUASrv_Port = (ushort)service.Port;
                // Clears the form's private opcUASrv field before ConnectToOPCUASrv runs.
                typeof(CICSFormMain).GetField("opcUASrv", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui.Form, null);
                MethodInfo handler = typeof(CICSFormMain).GetMethod("OnOPCUAConnectionStateChanged", BindingFlags.Instance | BindingFlags.NonPublic);
                // Builds the form's private state handler as a delegate bound to the form;
                // delegates with the same target and method compare equal.
                COPCUAClientThread.ConnectionStateChangedEventHandler changed = (COPCUAClientThread.ConnectionStateChangedEventHandler)Delegate.CreateDelegate(typeof(COPCUAClientThread.ConnectionStateChangedEventHandler), gui.Form, handler);
                // Removing before adding keeps exactly one subscription of the handler, however
                // often LinkUp runs.
                Link.ConnectionStateChanged -= changed;
                Link.ConnectionStateChanged += changed;
            });
            gui.Call("ConnectToOPCUASrv");
            // Waits up to 20000 ms until the driver options button is enabled, which is taken as
            // the sign that the link is up.
            gui.WaitFor(() => gui.Ui(() => gui.Field<RadToggleButton>("toggleButtonOptionsDriver").Enabled), 20000, "the OPC UA link");
        }

        [Fact]
        public void GeneralOptionsAreSavedToAppConfigAndTheOtherPagesShowTheirValues()
        {
            // The general page's changes are checked in the saved exe configuration; the other
            // pages are only read.
            CICSUserControlOptionsSetupGeneral general = OpenPage<CICSUserControlOptionsSetupGeneral>("toggleButtonGeneral_Click");
            RadSpinEditor width = Member<RadSpinEditor>(general, "spinEditorWindowWidth");
            RadToggleSwitch fullscreen = Member<RadToggleSwitch>(general, "toggleSwitchStartFullscreen");
            int oldWidth = gui.Ui(() => (int)width.Value);
            // Alternates between 1000 and 1001 so the value always changes: an old width of 1000
            // gives 1001, and any other width gives 1000.
            int newWidth = oldWidth == 1000 ? 1001 : 1000;
            gui.Ui(() => { width.Value = newWidth; fullscreen.Value = true; });
            // A changed editor must mark the page dirty and enable its save button before saving.
            Assert.True(gui.Ui(() => general.OptionsDirty && general.BtnSave.Enabled));
            gui.Ui(() => general.BtnSave.PerformClick());
            Assert.False(gui.Ui(() => general.OptionsDirty));
            // Reopens the exe configuration from disk so the assertions see what was saved, not
            // the values held in memory.
            Configuration saved = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Assert.Equal(newWidth.ToString(), saved.AppSettings.Settings["WindowWidth"].Value);
            // The fullscreen switch is stored as "1" when on.
            Assert.Equal("1", saved.AppSettings.Settings["StartFullscreen"].Value);
            // Writes back the old width and fullscreen off, and saves again.
            gui.Ui(() => { width.Value = oldWidth; fullscreen.Value = false; general.BtnSave.PerformClick(); });

            // advanced: the driver's options; run mode, paths and logging show what they hold
            CICSUserControlOptionsSetupAdvanced advanced = OpenPage<CICSUserControlOptionsSetupAdvanced>("toggleButtonOptionsSetupAdvanced_Click");
            RadSpinEditor gapMax = Member<RadSpinEditor>(advanced, "spinEditorDataBlockGapMax");
            int oldGap = gui.Ui(() => (int)gapMax.Value);
            // Moves the gap one step down unless it is already at the editor's Minimum, then one
            // step up; with a minimum of 0 and an old gap of 0 the new gap is 1.
            int newGap = oldGap > gapMax.Minimum ? oldGap - 1 : oldGap + 1;
            gui.Ui(() => gapMax.Value = newGap);
            Assert.True(gui.Ui(() => advanced.OptionsDirty));
            gui.Ui(() => advanced.BtnSave.PerformClick());
            // the driver holds the saved options: a fresh read gives them back
            Assert.Equal(newGap, gui.Ui(() => { gui.Form.ICSDrv.GetOptionValues(""); gui.Form.ICSDrv.GetPropertyValues("Options"); return Convert.ToInt32(gui.Form.ICSDrv.DataBlockGapMax); }));
            // Restores the old gap and saves it back to the driver.
            gui.Ui(() => { gapMax.Value = oldGap; advanced.BtnSave.PerformClick(); });
            CUserControlOptionsSetupRunMode runMode = OpenPage<CUserControlOptionsSetupRunMode>("toggleButtonOptionsSetupRunMode_Click");
            // The test process runs the driver as a user process, so the run mode page shows that
            // text.
            Assert.Equal(LanbeVio.Properties.Strings.DriverIsRunningAsUserProcess, gui.Ui(() => Member<RadTextBox>(runMode, "txtRunningAs").Text));
            CUserControlOptionsSetupPaths paths = OpenPage<CUserControlOptionsSetupPaths>("toggleButtonOptionsSetupPaths_Click");
            Assert.Equal(ICSErrorLogger.CErrorLogger.LogPath, gui.Ui(() => Member<RadTextBox>(paths, "txtLogPath").Text));
            CUserControlOptionsSetupLogging logging = OpenPage<CUserControlOptionsSetupLogging>("toggleButtonOptionsSetupLogging_Click");
            // The paths and logging pages show the error logger's static log path and file name.
            Assert.Equal(ICSErrorLogger.CErrorLogger.LogFilePathAndName, gui.Ui(() => Member<RadTextBox>(logging, "txtLogFile").Text));
        }

        [Fact]
        public void RefusedDriverOption_ShowsItsErrorAndTheStatusStaysConnected()
        {
            CICSUserControlOptionsSetupAdvanced advanced = OpenPage<CICSUserControlOptionsSetupAdvanced>("toggleButtonOptionsSetupAdvanced_Click");
            RadSpinEditor warnLimit = Member<RadSpinEditor>(advanced, "spinEditorWriteLoadWarnLimit");
            RadButtonElement status = gui.Field<RadButtonElement>("buttonElementRibbonActionDriverConnected");
            // Clears earlier texts so the assertions below see only the message boxes raised by
            // this test.
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            // The next message box is answered with OK so it does not block the UI thread.
            gui.NextAnswer = DialogResult.OK;
            // 150 is a value the driver refuses with DISP_E_OVERFLOW; the status text is blanked
            // so that the later wait only passes once the status timer writes it again.
            gui.Ui(() => { warnLimit.Value = 150; status.Text = ""; });
            // The expected text is the form's own message for DISP_E_OVERFLOW, so the check does
            // not depend on its wording.
            string expected = gui.Form.GetICSDrvErrorMessage(ICSDrvInterfaceLib.CS7ADrvServer.DISP_E_OVERFLOW);
            lock (gui.MessageBoxTexts) Assert.Contains(gui.MessageBoxTexts, x => x.Contains(expected));
            // the block write timeout at its editor's highest value: the driver answers it
            RadSpinEditor timeout = Member<RadSpinEditor>(advanced, "spinEditorWriteAutoBlockWriteTimeout");
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            // The editor's Maximum is also refused, with the same error text as the warn limit.
            gui.Ui(() => timeout.Value = timeout.Maximum);
            lock (gui.MessageBoxTexts) Assert.Contains(gui.MessageBoxTexts, x => x.Contains(expected));
            // the status timer shows the link to the driver, which a refused value leaves as it is
            gui.WaitFor(() => gui.Ui(() => status.Text) == LanbeVio.Properties.Strings.Connected, what: "the connected state");
        }

        [Fact]
        public void OpcUaSettingsPanelReadsAndSavesTheServiceSettingsOverTheLink()
        {
            LinkUp();
            CICSUserControlOPCUASettingsPanel panel = OpenPage<CICSUserControlOPCUASettingsPanel>("toggleButtonOptionsDriver_Click");
            RadSpinEditor port = Member<RadSpinEditor>(panel, "spinnEditorPortNumeric");
            // The panel shows the service's live settings: the fixture's port, its endpoint URL,
            // and no-security switched on.
            Assert.Equal(service.Port, gui.Ui(() => (int)port.Value));
            Assert.Equal("opc.tcp://localhost:" + service.Port, gui.Ui(() => Member<RadTextBox>(panel, "txtEndpointUrl").Text));
            Assert.True(gui.Ui(() => Member<RadToggleSwitch>(panel, "toggleSwitchNoSecurity").Value));

            // a new port and security mode are accepted by the service, saved into its settings
            int newPort = service.Port == 65000 ? 65001 : 65000;
            RadToggleSwitch signOnly = Member<RadToggleSwitch>(panel, "toggleSwitchSignOnly");
            bool oldSignOnly = gui.Ui(() => signOnly.Value);
            // The finally block restores the port and sign-only mode even when an assertion fails,
            // since other tests use the same service settings.
            try
            {
                gui.Ui(() => { port.Value = newPort; signOnly.Value = !oldSignOnly; });
                Assert.True(gui.Ui(() => panel.OptionsDirty));
                gui.Ui(() => panel.BtnSave.PerformClick());
                // The saved settings file must now contain the new port.
                Assert.Contains("localhost:" + newPort, File.ReadAllText(ApplicationInstanceBase.DefaultConfigurationFilePath()));
                // GetPropertyValues("Configuration") re-reads the security profile over the link
                // before SignOnlyEnabled is compared.
                Assert.Equal(!oldSignOnly, gui.Ui(() => { gui.Form.OpcUASrv.SecurityProfile.GetPropertyValues("Configuration"); return gui.Form.OpcUASrv.SecurityProfile.SignOnlyEnabled; }));
            }
            finally
            {
                gui.Ui(() => { port.Value = service.Port; signOnly.Value = oldSignOnly; panel.BtnSave.PerformClick(); });
            }
            // The trailing "<" makes the check exact: port 5100 would otherwise also match inside
            // "localhost:51000<".
            Assert.Contains("localhost:" + service.Port + "<", File.ReadAllText(ApplicationInstanceBase.DefaultConfigurationFilePath()));

            // reload server (ribbon) goes through the link
            Assert.True(gui.Ui(() => gui.Form.OPCUAServerReload()));
            gui.WaitFor(() => service.Messages.Any(x => x.Contains("Reload command received")), what: "the reload");

            // certificate page: the service's current certificate
            CUserControlCertificateTasksPanel certificate = OpenPage<CUserControlCertificateTasksPanel>("toggleButtonOptionsCertificate_Click");
            string thumbprint = gui.Ui(() => Member<RadTextBox>(certificate, "txtThumbprint").Text);
            // Thumbprints are compared without regard to case; on failure the collected message
            // box texts are shown.
            lock (gui.MessageBoxTexts) Assert.True(string.Equals(ApplicationInstance.Default.ApplicationCertificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase), string.Join("\n", gui.MessageBoxTexts));

            // trust list page: a certificate imported into the rejected store is trusted by moving it
            CUserControlTrustListPanelOPCUA trustList = OpenPage<CUserControlTrustListPanelOPCUA>("toggleButtonOptionsTrustList_Click");
            // A self-signed client certificate is created in a new temporary folder and loaded
            // from its DER bytes.
            System.Security.Cryptography.X509Certificates.X509Certificate2 client = new System.Security.Cryptography.X509Certificates.X509Certificate2(
                CertificateFactory.Create(ApplicationInstance.Default.SecurityProvider, Path.Combine(Path.GetTempPath(), "TrustList_" + Guid.NewGuid().ToString("N")),
                    new CreateCertificateSettings { ApplicationUri = "urn:localhost:TrustListClient", CommonName = "TrustListClient", DomainNames = new[] { "localhost" } }).GetRawData(false));
            ListBox list = Member<ListBox>(trustList, "lstCertificates");
            ComboBox store = Member<ComboBox>(trustList, "ddlStore");
            // Store index 1 is the store the certificate is saved into below.
            gui.Ui(() => store.SelectedIndex = 1);
            // what the page's import does with the file the user picks
            OPCUAErrors.CServiceError saved = gui.Ui(() => gui.Form.OpcUASrv.SaveCertificateToStore(client, trustList.Store));
            Assert.True(saved.Status == OPCUAErrors.EBaseStatusCode.Success, saved.ServerStatus + " " + saved.ServerText);
            // Switching to store 0 and back to 1 changes the selection twice, so the list is
            // filled again and includes the new certificate.
            gui.Ui(() => { store.SelectedIndex = 0; store.SelectedIndex = 1; });
            // Items are found by the thumbprint in their text; -1 means the certificate is not
            // listed.
            int index = gui.Ui(() => list.Items.Cast<string>().ToList().FindIndex(x => x.Contains(client.Thumbprint)));
            Assert.True(index >= 0);
            // Trust moves the selected certificate out of the selected store; the trusted store
            // must then hold it.
            gui.Ui(() => { list.SelectedIndex = index; Member<RadButton>(trustList, "btnTrust").PerformClick(); });
            Assert.NotNull(ApplicationInstance.Default.TrustedStore.Find(client.Thumbprint));
            // Removes it again from store 0 so the trusted store ends as it started.
            gui.Ui(() => { store.SelectedIndex = 0; list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(x => x.Contains(client.Thumbprint)); Member<RadButton>(trustList, "btnRemove").PerformClick(); });
            Assert.Null(ApplicationInstance.Default.TrustedStore.Find(client.Thumbprint));
        }

        [Fact]
        public void RefusedSetting_ShowsTheErrorTextAndKeepsTheValue()
        {
            LinkUp();
            CICSUserControlOPCUASettingsPanel panel = OpenPage<CICSUserControlOPCUASettingsPanel>("toggleButtonOptionsDriver_Click");
            RadTextBox organization = Member<RadTextBox>(panel, "txtOrganizationName");
            string before = gui.Ui(() => organization.Text);
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            gui.NextAnswer = DialogResult.OK;
            // Setting Text does not raise Validating, so the private handler is invoked directly
            // with a fresh CancelEventArgs.
            gui.Ui(() => { organization.Text = "Other organisation"; Invoke(panel, "txtOrganizationName_Validating", organization, new CancelEventArgs()); });
            string label = gui.Ui(() => Member<RadLabel>(panel, "lblOrganizationName").Text);
            // The error text is UAServer_ValueReadOnly formatted with the field's label, so it is
            // built from the label shown on the panel.
            gui.WaitFor(() => { lock (gui.MessageBoxTexts) return gui.MessageBoxTexts.Any(x => x.Contains(string.Format(LanbeVio.Properties.Strings.UAServer_ValueReadOnly, label))); }, what: "the read-only error text");
            // A refused value is put back in the text box and does not mark the page dirty.
            Assert.Equal(before, gui.Ui(() => organization.Text));
            Assert.False(gui.Ui(() => panel.OptionsDirty));

            // the last security mode that is on can't be switched off
            RadToggleSwitch noSecurity = Member<RadToggleSwitch>(panel, "toggleSwitchNoSecurity");
            RadToggleSwitch signOnly = Member<RadToggleSwitch>(panel, "toggleSwitchSignOnly");
            RadToggleSwitch signAndEncrypt = Member<RadToggleSwitch>(panel, "toggleSwitchSignAndEncrypt");
            // Remembers the two secured modes so they can be restored; no-security is expected to
            // stay on.
            bool[] modes = gui.Ui(() => new[] { signOnly.Value, signAndEncrypt.Value });
            // Turns off the secured modes first, so no-security is the last mode on when it is
            // switched off.
            gui.Ui(() => { signOnly.Value = false; signAndEncrypt.Value = false; noSecurity.Value = false; });
            Assert.True(gui.Ui(() => noSecurity.Value));
            Assert.True(gui.Ui(() => gui.Form.OpcUASrv.SecurityProfile.NoSecurityEnabled));
            gui.Ui(() => { signOnly.Value = modes[0]; signAndEncrypt.Value = modes[1]; });
        }

        [Fact]
        public void NoServiceOrPortZero_LeavesTheLinkDownAndItsPagesDisabled()
        {
            // A second server object aimed at a free port where nothing listens, then at port 0.
            COPCUASrv nowhere = new COPCUASrv();
            try
            {
                gui.Ui(() => nowhere.Initialize(gui.Form, "S7A", (ushort)ServiceInProcess.FreePort()));
                // Fixed waits rather than polling, since the expected result is that nothing
                // changes.
                Thread.Sleep(5000);
                Assert.Equal(COPCUAClientThread.EUAConnectionState.Discconnected, Link.State);
                // Saving over a link that never came up must not report Success.
                Assert.False(nowhere.SaveConfiguration(EUAConfigPropertiesGroupId.GrpApplication).Status == OPCUAErrors.EBaseStatusCode.Success);

                gui.Ui(() => nowhere.Initialize(gui.Form, "S7A", 0));
                Thread.Sleep(3000);
                Assert.Equal(COPCUAClientThread.EUAConnectionState.Discconnected, Link.State);
                // With port 0 the OPC UA driver and trust list pages stay disabled.
                Assert.False(gui.Ui(() => gui.Field<RadToggleButton>("toggleButtonOptionsDriver").Enabled));
                Assert.False(gui.Ui(() => gui.Field<RadToggleButton>("toggleButtonOptionsTrustList").Enabled));
            }
            finally
            {
                // Deinitialize runs even when an assertion fails, so the shared client thread is
                // not left pointing at the free port.
                nowhere.Deinitialize();
            }
        }

        [Fact]
        public void AboutShowsNameAndVersionAndF1GoesToTheHelpTopic()
        {
            // The about handler is called with a null sender and fills the right help panel.
            gui.Call("btnHelpAbout_Click", null, EventArgs.Empty);
            SplitPanel help = gui.Field<SplitPanel>("splitPanelHelpRight");
            // Texts are collected from the panel's grandchild controls, two levels below the split
            // panel.
            List<string> texts = gui.Ui(() => help.Controls.Cast<Control>().SelectMany(x => x.Controls.Cast<Control>()).Select(x => x.Text).ToList());
            Assert.Contains("S7ADIDW", texts);
            // The expected version is read from the assembly of CS7AFormMain, so the check holds
            // for any build number.
            Assert.Contains("Version " + typeof(CS7AFormMain).Assembly.GetName().Version, texts);

            // F1 on a registered control is handled by the help handler (Help.ShowHelp with its topic)
            RadToggleButton runMode = gui.Field<RadToggleButton>("toggleButtonOptionsSetupRunMode");
            // Point.Empty stands for the mouse position of an F1 press.
            HelpEventArgs f1 = new HelpEventArgs(System.Drawing.Point.Empty);
            // OnHelpRequested is protected on Control, so it is invoked through reflection;
            // Handled shows that the registered help handler took the request.
            gui.Ui(() => Invoke(runMode, "OnHelpRequested", f1));
            Assert.True(f1.Handled);
        }
    }
}
