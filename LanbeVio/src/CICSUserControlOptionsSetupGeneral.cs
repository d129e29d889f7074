/*
 * Provides a settings page for the interface language, the main window size and whether the
 * program starts fullscreen. Initialize loads the stored values into the controls while the
 * initialization flag is set. The change handlers then copy each user edit into sharedSettings and
 * mark the page dirty. Save writes the driver option values and the application config. Save and
 * Restart does the same, then launches a hidden shell that waits for this process to end and
 * starts it again, and finally closes the parent form.
 */
using ICSClassLibrary;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    public class CICSUserControlOptionsSetupGeneral : CUserControlOptionsBase
    {
        /// <summary>
        /// Turns off WOW64 file system redirection for the calling thread and stores the previous
        /// state in ptr, which the revert call needs.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        /// <summary>
        /// Restores the redirection state saved by the disable call; it must run on the same
        /// thread.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        /// <summary>
        /// The working area of the screen that showed the parent form when the page was built. It
        /// caps the size editors and is the frame for centering the window.
        /// </summary>
        private Rectangle workingArea;
        /// <summary>
        /// The language setting as read at Initialize. Save compares it with the current selection
        /// to decide whether to show the change-language message.
        /// </summary>
        private string languageOpened;
        protected ISharedSettings sharedSettings;
        /// <summary>
        /// The platform directory separator as a one-character string.
        /// </summary>
        public static string gslash = Path.DirectorySeparatorChar.ToString();

        #region Designer
        private System.ComponentModel.IContainer components = null;
        private RadLabel lblSelectLanguage;
        private RadLabel lblLogFilePeriod;
        private RadDropDownList dropDownListLanguage;
        private RadLabel lblWindowSettings;
        private RadToggleSwitch toggleSwitchStartFullscreen;
        private RadLabel lblStartFullscreen;
        private RadSpinEditor spinEditorWindowHeight;
        private RadLabel lblWindowHeight;
        private RadSpinEditor spinEditorWindowWidth;
        private RadLabel lblWindowWidth;
        private RadButton btnApplyWindowSize;
        protected RadButton btnSave;
        protected RadButton btnSaveAndRestart;
        #endregion//Designer

        public CICSUserControlOptionsSetupGeneral()
            : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Places Save and Restart on the same row as Save, 10 pixels to its right, and registers
        /// the help topic key for each control under the "General_Setup" container.
        /// </summary>
        public CICSUserControlOptionsSetupGeneral(IParentInterface parentInterface, ISharedSettings sharedSettings)
            : base(parentInterface, true)
        {
            InitializeComponent();
            this.sharedSettings = sharedSettings;
            this.workingArea = Screen.FromControl(parentInterface.OurParentForm).WorkingArea;
            this.btnSaveAndRestart.Top = btnSave.Top;
            this.btnSaveAndRestart.Left = btnSave.Left + btnSave.Width + 10;
            CGuiUtils.ApplyToggleSwitchLocalization(this.Controls);
            CHelpHandler.AddHelpContainerControl(this.pnlBase, @"General_Setup");
            CHelpHandler.AddHelpControls(@"General_Setup", new Dictionary<Control, String>
            {
                { dropDownListLanguage, "UI_LANGUAGE" },
                { lblLogFilePeriod, "UI_LANGUAGE" },
                { spinEditorWindowWidth, "WINDOW_SIZE" },
                { lblWindowWidth, "WINDOW_SIZE" },
                { spinEditorWindowHeight, "WINDOW_SIZE" },
                { lblWindowHeight, "WINDOW_SIZE" },
                { btnApplyWindowSize, "WINDOW_SIZE" },
                { toggleSwitchStartFullscreen, "START_FULLSCREEN" },
                { lblStartFullscreen, "START_FULLSCREEN" },
            });
        }

        #region Properties
        public override RadButton BtnSave
        {
            get { return this.btnSave; }
        }
        #endregion//Properties

        /// <summary>
        /// Sets the initialization flag for the duration of the load, so the change handlers ignore
        /// the values assigned here and do not mark the page dirty. The flag is cleared on both the
        /// success path and the failure path, so later user edits are tracked either way.
        /// </summary>
        public override void Initialize(bool areWeRunningElevated)
        {
            try
            {
                base.Initialize(areWeRunningElevated);
                this.initialization = true;
                this.sharedSettings.ReadAppConfig();
                this.languageOpened = this.sharedSettings.Language;
                this.parentInterface.ICSDrv.GetOptionValues();
                this.parentInterface.ICSDrv.GetPropertyValues(@"Options");
                // Matches the first two characters of the stored language against the item tags,
                // ignoring case. For example, a stored "de" selects the "DE" (Deutsch) item. If
                // nothing matches, FirstOrDefault yields null.
                this.dropDownListLanguage.SelectedItem = this.dropDownListLanguage.Items.FirstOrDefault(x => ((string)x.Tag).ToUpper() == this.sharedSettings.Language.Substring(0, 2).ToUpper());
                this.spinEditorWindowWidth.Value = this.sharedSettings.MainWindowWidth;
                this.spinEditorWindowHeight.Value = this.sharedSettings.MainWindowHeight;
                this.toggleSwitchStartFullscreen.Value = this.sharedSettings.StartFullscreen;
                // The upper limits come from the captured working area, so a saved size can't be
                // edited beyond the screen. For example, a 1920x1040 area caps width at 1920 and
                // height at 1040.
                this.spinEditorWindowWidth.Maximum = this.workingArea.Width;
                this.spinEditorWindowHeight.Maximum = this.workingArea.Height;
                // Set colors of section labels
                ApplyLabelTheme(new RadLabel[] { lblSelectLanguage, lblWindowSettings });
                this.initialization = false;
            }
            catch (Exception aException)
            {
                CErrorLogger.LogException(aException, string.Empty);
                RadMessageBox.Show(this
                                    , CErrorLogger.GetGenericError(true)
                                    , ""
                                    , MessageBoxButtons.OK
                                    , Telerik.WinControls.RadMessageIcon.Error
                                    , MessageBoxDefaultButton.Button1);
                this.initialization = false;
            }
        }
        #region Protected methods
        /// <summary>
        /// Stretches both section header labels across the full panel width whenever the panel is
        /// resized.
        /// </summary>
        protected virtual void pnlBase_SizeChanged(object sender, EventArgs e)
        {
            this.lblSelectLanguage.Width = this.pnlBase.Width;
            this.lblWindowSettings.Width = this.pnlBase.Width;
        }
        /// <summary>
        /// Both config writes must succeed before the base save logic runs. If WriteAppConfig
        /// returns false, nothing further happens and no message is shown.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // This is evaluated before saving, because the language message is needed only
                // when the selection differs from the language the page was opened with.
                bool languageChanged = this.languageOpened != (string)this.dropDownListLanguage.SelectedItem.Tag;
                this.parentInterface.ICSDrv.SetOptionValues();
                if (this.sharedSettings.WriteAppConfig())
                {
                    base.btnSave_Click(sender, e);
                    if (languageChanged)
                    {
                        RadMessageBox.Show(LanbeVio.Properties.Strings.ChangeLanguage
                                            , ""
                                            , MessageBoxButtons.OK
                                            , Telerik.WinControls.RadMessageIcon.Info
                                            , MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    // Error Serializing the configuration.
                }
            }
            catch (Exception aException)
            {
                CErrorLogger.LogException(aException, string.Empty);
                RadMessageBox.Show(this
                                    , CErrorLogger.GetGenericError(true)
                                    , ""
                                    , MessageBoxButtons.OK
                                    , Telerik.WinControls.RadMessageIcon.Error
                                    , MessageBoxDefaultButton.Button1);
            }
        }
        #endregion//Protected methods

        #region Events
        /// <summary>
        /// Runs before the selection moves. Setting Cancel keeps the old item selected. A language
        /// that equals the driver's current one is stored without validation. Any other language
        /// must pass the driver's property validation first; otherwise the driver's error list is
        /// shown and the change is rejected.
        /// </summary>
        private void dropDownListLanguage_SelectedIndexChanging(object sender, Telerik.WinControls.UI.Data.PositionChangingCancelEventArgs e)
        {
            e.Cancel = false;
            if (!this.initialization)
            {
                var language = this.dropDownListLanguage.Items[e.Position].Tag.ToString();
                if (this.parentInterface.ICSDrv.Language != language)
                {
                    if (!this.parentInterface.ICSDrv.ValidatePropertyValue<string>(true, () => this.parentInterface.ICSDrv.Language, language))
                    {
                        this.parentInterface.ShowPropertyErrorMessage(this.parentInterface.ICSDrv.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                    else
                    {
                        this.sharedSettings.Language = language;
                        this.SetDirty();
                    }
                }
                else
                {
                    this.sharedSettings.Language = language;
                    this.SetDirty();
                }
            }
        }
        /// <summary>
        /// The new value is taken from the event, because the editor's Value has not changed yet.
        /// The page is marked dirty only when the value differs from the stored width.
        /// </summary>
        private void spinEditorWindowWidth_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (!this.initialization)
            {
                var intvalue = Convert.ToInt32(e.NewValue);
                if (this.sharedSettings.MainWindowWidth != intvalue)
                {
                    this.sharedSettings.MainWindowWidth = intvalue;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Same pattern as the width handler, applied to the stored height.
        /// </summary>
        private void spinEditorWindowHeight_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (!this.initialization)
            {
                var intvalue = Convert.ToInt32(e.NewValue);
                if (this.sharedSettings.MainWindowHeight != intvalue)
                {
                    this.sharedSettings.MainWindowHeight = intvalue;
                    this.SetDirty();
                }
            }
        }

        /// <summary>
        /// Has no initialization check. During Initialize the assigned value equals the stored
        /// setting, so the comparison below leaves the page clean.
        /// </summary>
        private void toggleSwitchStartFullscreen_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            var boolvalue = Convert.ToBoolean(e.NewValue);
            if (this.sharedSettings.StartFullscreen != boolvalue)
            {
                this.sharedSettings.StartFullscreen = boolvalue;
                this.SetDirty();
            }
        }

        /// <summary>
        /// Saves like Save does, but also builds a restart script, starts it detached and closes
        /// the main form. The new instance can start only once this process has exited.
        /// </summary>
        private void btnSaveAndRestart_Click(object sender, EventArgs e)
        {
            try
            {
                this.parentInterface.ICSDrv.SetOptionValues();
                bool redirectionDisabled = false;
                IntPtr pOldValue = new IntPtr();
                if (this.sharedSettings.WriteAppConfig())
                {
                    // The script is written next to the executable and named after the driver
                    // acronym. cmd is later called with only the file name, so it is found through
                    // cmd's working directory.
                    var filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CICSDrv.DrvAcronym + @"DIDW_Restart.bat");
                    StreamWriter batFile = new StreamWriter(filepath);
                    batFile.WriteLine(@"echo off");
                    batFile.WriteLine(@"setlocal");
                    // The script loop works like this: QPROCESS succeeds while an instance of the
                    // executable is running. In that case the script pings localhost twice, which
                    // waits about one second, and checks again. Once no instance is found, it
                    // starts the executable and ends.
                    batFile.WriteLine(@"set ""process_to_check=" + CICSDrv.DrvAcronym + @"DIDW.EXE""");
                    batFile.WriteLine(@":check_process");
                    batFile.WriteLine(@"QPROCESS ""%process_to_check%"" > nul 2>&1 && (");
                    batFile.WriteLine(@"rem echo process %process_to_check% is running");
                    batFile.WriteLine(@"rem etwas warten");
                    batFile.WriteLine(@"PING -n 2 127.0.0.1>nul");
                    batFile.WriteLine(@"rem wieder prüfen");
                    batFile.WriteLine(@"goto check_process");
                    batFile.WriteLine(@") || (");
                    batFile.WriteLine(@"rem echo process %process_to_check% is not running");
                    batFile.WriteLine(@"start %process_to_check%");
                    batFile.WriteLine(@")");
                    batFile.WriteLine(@"endlocal");
                    batFile.Close();
                    // Only a 32-bit process on 64-bit Windows is redirected. Disabling redirection
                    // lets cmd.exe and the tools the script calls resolve from the native system
                    // directory.
                    if (!Environment.Is64BitProcess && Environment.Is64BitOperatingSystem)
                    {
                        // Revert filesystem redirection to windows directory.
                        redirectionDisabled = Wow64DisableWow64FsRedirection(ref pOldValue);
                    }
                    var proc = new Process();
                    proc.StartInfo.FileName = "cmd.exe";
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    proc.StartInfo.Arguments = @"/c call " + CICSDrv.DrvAcronym + @"DIDW_Restart.bat";
                    // On Unix the batch file is still written but not used. kill -0 only tests
                    // whether this process id still exists, polling once per second. exec then
                    // replaces the shell with mono running the same executable path.
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        // Mono on Linux has no cmd.exe: the shell waits the same way while this
                        // process runs and then starts the program again.
                        proc.StartInfo.FileName = "/bin/sh";
                        proc.StartInfo.Arguments = string.Format("-c \"while kill -0 {0} 2>/dev/null; do sleep 1; done; exec mono '{1}'\"", Process.GetCurrentProcess().Id, Application.ExecutablePath);
                        proc.StartInfo.UseShellExecute = false;
                    }
                    proc.Start();
                    // Redirection is restored right after Start, because it affects all further
                    // file access on this thread.
                    if (redirectionDisabled)
                    {
                        var x = Wow64RevertWow64FsRedirection(pOldValue);
                    }
                    // Closing the form lets this process exit, which is what the waiting script or
                    // shell loop needs before it restarts the program.
                    this.parentInterface.OurParentForm.Close();
                }
                else
                {
                    // Error Serializing the configuration.
                }
            }
            catch (Exception aException)
            {
                CErrorLogger.LogException(aException, string.Empty);
                RadMessageBox.Show(this
                                    , CErrorLogger.GetGenericError(true)
                                    , ""
                                    , MessageBoxButtons.OK
                                    , Telerik.WinControls.RadMessageIcon.Error
                                    , MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// Applies the edited size immediately without saving it. The window state is forced to
        /// normal so the new size and position take effect, and the window is centered in the
        /// working area. Math.Max keeps the top-left corner inside the working area. For example, a
        /// width of 1100 in an area with X = 0 and width 1920 gives X = (1920 - 1100) / 2 = 410. A
        /// window wider than the area would get a negative offset, which is clamped to X = 0.
        /// </summary>
        private void btnApplyWindowSize_Click(object sender, EventArgs e)
        {
            this.parentInterface.OurParentForm.Width = Convert.ToInt32(this.spinEditorWindowWidth.Value);
            this.parentInterface.OurParentForm.Height = Convert.ToInt32(this.spinEditorWindowHeight.Value);
            this.parentInterface.OurParentForm.WindowState = FormWindowState.Normal;
            this.parentInterface.OurParentForm.Location = new Point()
            {
                X = Math.Max(workingArea.X, (workingArea.X + (workingArea.Width - this.parentInterface.OurParentForm.Width) / 2)),
                Y = Math.Max(workingArea.Y, (workingArea.Y + (workingArea.Height - this.parentInterface.OurParentForm.Height) / 2))
            };
        }
        /// <summary>
        /// Keeps Save and Restart enabled exactly when Save is, so it is only available while the
        /// base class has left Save enabled.
        /// </summary>
        private void btnSave_EnabledChanged(object sender, EventArgs e)
        {
            this.btnSaveAndRestart.Enabled = this.btnSave.Enabled;
        }
        #endregion //Events

        #region Designer generated code
        /// <summary>
        /// Disposes the designer component container before the base class releases the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The language items carry the tags "EN" and "DE". These are the values the change handler
        /// stores and Initialize matches against. The size editors start in the range 500 to 9999
        /// in steps of 50; Initialize later lowers the maximum to the working area.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.WinControls.UI.RadListDataItem radListDataItem1 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem2 = new Telerik.WinControls.UI.RadListDataItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSUserControlOptionsSetupGeneral));
            this.lblSelectLanguage = new Telerik.WinControls.UI.RadLabel();
            this.lblLogFilePeriod = new Telerik.WinControls.UI.RadLabel();
            this.dropDownListLanguage = new Telerik.WinControls.UI.RadDropDownList();
            this.btnSave = new Telerik.WinControls.UI.RadButton();
            this.lblWindowSettings = new Telerik.WinControls.UI.RadLabel();
            this.toggleSwitchStartFullscreen = new Telerik.WinControls.UI.RadToggleSwitch();
            this.lblStartFullscreen = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorWindowHeight = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblWindowHeight = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorWindowWidth = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblWindowWidth = new Telerik.WinControls.UI.RadLabel();
            this.btnApplyWindowSize = new Telerik.WinControls.UI.RadButton();
            this.btnSaveAndRestart = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbColorSample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSelectLanguage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLogFilePeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListLanguage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWindowSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchStartFullscreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStartFullscreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWindowHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWindowHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWindowWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWindowWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnApplyWindowSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveAndRestart)).BeginInit();
            this.SuspendLayout();
            this.pnlBase.Controls.Add(this.btnSaveAndRestart);
            this.pnlBase.Controls.Add(this.btnApplyWindowSize);
            this.pnlBase.Controls.Add(this.toggleSwitchStartFullscreen);
            this.pnlBase.Controls.Add(this.lblWindowSettings);
            this.pnlBase.Controls.Add(this.lblStartFullscreen);
            this.pnlBase.Controls.Add(this.btnSave);
            this.pnlBase.Controls.Add(this.spinEditorWindowHeight);
            this.pnlBase.Controls.Add(this.lblWindowHeight);
            this.pnlBase.Controls.Add(this.dropDownListLanguage);
            this.pnlBase.Controls.Add(this.spinEditorWindowWidth);
            this.pnlBase.Controls.Add(this.lblLogFilePeriod);
            this.pnlBase.Controls.Add(this.lblWindowWidth);
            this.pnlBase.Controls.Add(this.lblSelectLanguage);
            this.pnlBase.RootElement.MaxSize = new System.Drawing.Size(0, 0);
            resources.ApplyResources(this.pnlBase, "pnlBase");
            this.pnlBase.SizeChanged += new System.EventHandler(this.pnlBase_SizeChanged);
            this.pnlBase.Controls.SetChildIndex(this.lblSelectLanguage, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWindowWidth, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblLogFilePeriod, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorWindowWidth, 0);
            this.pnlBase.Controls.SetChildIndex(this.dropDownListLanguage, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWindowHeight, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorWindowHeight, 0);
            this.pnlBase.Controls.SetChildIndex(this.btnSave, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblStartFullscreen, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWindowSettings, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchStartFullscreen, 0);
            this.pnlBase.Controls.SetChildIndex(this.btnApplyWindowSize, 0);
            this.pnlBase.Controls.SetChildIndex(this.btnSaveAndRestart, 0);
            this.pnlBase.Controls.SetChildIndex(this.gbColorSample, 0);
            resources.ApplyResources(this.lblSelectLanguage, "lblSelectLanguage");
            this.lblSelectLanguage.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblSelectLanguage.Name = "lblSelectLanguage";
            resources.ApplyResources(this.lblLogFilePeriod, "lblLogFilePeriod");
            this.lblLogFilePeriod.Name = "lblLogFilePeriod";
            resources.ApplyResources(this.dropDownListLanguage, "dropDownListLanguage");
            radListDataItem1.Tag = "EN";
            radListDataItem1.Text = "English";
            radListDataItem2.Tag = "DE";
            radListDataItem2.Text = "Deutsch";
            this.dropDownListLanguage.Items.Add(radListDataItem1);
            this.dropDownListLanguage.Items.Add(radListDataItem2);
            this.dropDownListLanguage.Name = "dropDownListLanguage";
            this.dropDownListLanguage.SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.dropDownListLanguage_SelectedIndexChanging);
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.EnabledChanged += new System.EventHandler(this.btnSave_EnabledChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            resources.ApplyResources(this.lblWindowSettings, "lblWindowSettings");
            this.lblWindowSettings.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblWindowSettings.Name = "lblWindowSettings";
            resources.ApplyResources(this.toggleSwitchStartFullscreen, "toggleSwitchStartFullscreen");
            this.toggleSwitchStartFullscreen.Name = "toggleSwitchStartFullscreen";
            this.toggleSwitchStartFullscreen.OffText = "NO";
            this.toggleSwitchStartFullscreen.OnText = "YES";
            this.toggleSwitchStartFullscreen.Value = false;
            this.toggleSwitchStartFullscreen.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchStartFullscreen_ValueChanging);
            resources.ApplyResources(this.lblStartFullscreen, "lblStartFullscreen");
            this.lblStartFullscreen.Name = "lblStartFullscreen";
            resources.ApplyResources(this.spinEditorWindowHeight, "spinEditorWindowHeight");
            this.spinEditorWindowHeight.Increment = new decimal(new int[] { 50, 0, 0, 0 });
            this.spinEditorWindowHeight.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.spinEditorWindowHeight.Minimum = new decimal(new int[] { 500, 0, 0, 0 });
            this.spinEditorWindowHeight.Name = "spinEditorWindowHeight";
            this.spinEditorWindowHeight.NullableValue = new decimal(new int[] { 1200, 0, 0, 0 });
            this.spinEditorWindowHeight.TabStop = false;
            this.spinEditorWindowHeight.Value = new decimal(new int[] { 1200, 0, 0, 0 });
            this.spinEditorWindowHeight.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorWindowHeight_ValueChanging);
            resources.ApplyResources(this.lblWindowHeight, "lblWindowHeight");
            this.lblWindowHeight.Name = "lblWindowHeight";
            resources.ApplyResources(this.spinEditorWindowWidth, "spinEditorWindowWidth");
            this.spinEditorWindowWidth.Increment = new decimal(new int[] { 50, 0, 0, 0 });
            this.spinEditorWindowWidth.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.spinEditorWindowWidth.Minimum = new decimal(new int[] { 500, 0, 0, 0 });
            this.spinEditorWindowWidth.Name = "spinEditorWindowWidth";
            this.spinEditorWindowWidth.NullableValue = new decimal(new int[] { 1100, 0, 0, 0 });
            this.spinEditorWindowWidth.TabStop = false;
            this.spinEditorWindowWidth.Value = new decimal(new int[] { 1100, 0, 0, 0 });
            this.spinEditorWindowWidth.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorWindowWidth_ValueChanging);
            resources.ApplyResources(this.lblWindowWidth, "lblWindowWidth");
            this.lblWindowWidth.Name = "lblWindowWidth";
            resources.ApplyResources(this.btnApplyWindowSize, "btnApplyWindowSize");
            this.btnApplyWindowSize.Name = "btnApplyWindowSize";
            this.btnApplyWindowSize.Click += new System.EventHandler(this.btnApplyWindowSize_Click);
            resources.ApplyResources(this.btnSaveAndRestart, "btnSaveAndRestart");
            this.btnSaveAndRestart.Name = "btnSaveAndRestart";
            this.btnSaveAndRestart.Click += new System.EventHandler(this.btnSaveAndRestart_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSUserControlOptionsSetupGeneral";
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            this.pnlBase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbColorSample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSelectLanguage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLogFilePeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListLanguage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWindowSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchStartFullscreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStartFullscreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWindowHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWindowHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWindowWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWindowWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnApplyWindowSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveAndRestart)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion//Designer generated code
    }
}
