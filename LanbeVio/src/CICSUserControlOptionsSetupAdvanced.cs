/*
 * Loads a driver's advanced options from parentInterface.ICSDrv into toggle switches and spin
 * editors, checks each user edit against the driver, and offers Save and Save and Restart.
 * Initialize fills the controls while the initialization flag is raised, turning each short flag
 * into a switch state and clamping each number into its editor's range, so the ValueChanging
 * handlers ignore that load. After loading, each edit to a switch or spin editor runs its own
 * handler, which converts the control value to a short, compares it with the matching driver
 * property and validates it before calling SetDirty. btnSave_EnabledChanged keeps Save and Restart
 * in step with Save using the elevation flag Initialize stored, and an OK from the restart dialog
 * runs Initialize again.
 */
using ICSErrorLogger;
using ICSForms;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using LanbeVio.Properties;
using System.Security.Principal;
using ICSClassLibrary;

namespace LanbeVio
{
    /// <summary>
    /// Advanced driver options page. Each control mirrors one driver option. An edit only marks the
    /// page dirty when it differs from the driver's current value and passes the driver's
    /// validation. Saving writes the options to the driver first and persists them only if that
    /// succeeds.
    /// </summary>
    public class CICSUserControlOptionsSetupAdvanced : CUserControlOptionsBase
    {
        private RadLabel lblServerAutoStart;
        /// <summary>
        /// Shows DriverAutoStart: on for a driver value of 1, off for any other value, and an edit
        /// is converted back to 1 or 0.
        /// </summary>
        private RadToggleSwitch toggleSwitchServerAutoStart;
        private RadToggleSwitch toggleSwitchServerShowWindow;
        private RadLabel lblServerShowWindow;
        private RadLabel lblDataBlockMaxGap;
        /// <summary>
        /// Its designer Maximum of 256 is both the cap Initialize clamps to and the bound that
        /// keeps the handler's Int16 conversion in range.
        /// </summary>
        private RadSpinEditor spinEditorDataBlockGapMax;
        private RadLabel lblDataBlockAutoCreate;
        private RadToggleSwitch toggleSwitchDataBlockAutoCreate;
        private RadLabel lblServerRedAlarming;
        private RadToggleSwitch toggleSwitchServerRedAlarming;
        /// <summary>
        /// Unlike the other switches, this one is on when the driver property SuppressFloatCheck is
        /// 0, in both Initialize and its handler.
        /// </summary>
        private RadToggleSwitch toggleSwitchNIOValidFloat;
        private RadLabel lblNIOSimulationMode;
        private RadToggleSwitch toggleSwitchNIOSimulationMode;
        private RadLabel lblNIOValidFloat;
        private RadLabel lblWriteAutoBlockWriteDelay;
        private RadLabel lblWriteLoadWarnLimit;
        private RadLabel lblWriteLoadAlarmLimit;
        /// <summary>
        /// Paired with spinEditorWriteLoadWarnLimit below; both share a designer Maximum of 9999
        /// and are loaded and validated separately.
        /// </summary>
        private RadSpinEditor spinEditorWriteLoadAlarmLimit;
        private RadSpinEditor spinEditorWriteLoadWarnLimit;
        private RadSpinEditor spinEditorWriteAutoBlockWriteDelay;
        private RadLabel lblWriteOperation;
        private RadLabel lblNIO;
        private RadLabel lblDataBlock;
        private RadLabel lblServer;
        /// <summary>
        /// Holds the resource-based tooltips that InitializeComponent attaches to each control; the
        /// permission hint for Save and Restart is set elsewhere, on the host panel element.
        /// </summary>
        private ToolTip toolTip;
        private RadSpinEditor spinEditorWriteAutoBlockWriteTimeout;
        private RadLabel lblWriteAutoBlockWriteTimeout;
        /// <summary>
        /// Written only by Initialize and read by btnSave_EnabledChanged and
        /// btnSaveAndRestart_Click. Its default of false means that if Save becomes enabled before
        /// Initialize runs, Save and Restart stays disabled and shows the permission hint.
        /// </summary>
        private bool areWeRunningElevated = false;
        protected RadSpinEditor spinEditorMiscShMemSize;
        protected RadLabel lblMiscShMemSize;
        protected RadLabel lblMisc;
        /// <summary>
        /// Its EnabledChanged event is the only place that sets the enabled state of
        /// btnSaveAndRestart in this class, and its Click runs the driver write before persisting.
        /// </summary>
        protected RadButton btnSave;
        /// <summary>
        /// Placed inside pnlToHostBtnSaveAndRestart, not directly on pnlBase, so the constructor
        /// positions both together.
        /// </summary>
        protected RadButton btnSaveAndRestart;
        private RadToggleSwitch toggleSwitchNIOSuppressTSCheck;
        private RadLabel lblNIOSuppressTSCheck;
        /// <summary>
        /// Carries the permission tooltip for Save and Restart through its PanelElement, and the
        /// constructor moves it onto the same row as Save.
        /// </summary>
        protected RadPanel pnlToHostBtnSaveAndRestart;
        private RadSpinEditor spinEditorDataBlockScansPerSec;
        private RadLabel lblDataBlockScansPerSec;
        /// <summary>
        /// Owns the ToolTip created in InitializeComponent, so disposing it in Dispose also
        /// releases that ToolTip.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Parameterless constructor: it builds only the controls, with no parent interface, no
        /// button placement and no help mapping.
        /// </summary>
        public CICSUserControlOptionsSetupAdvanced() : base()
        {
            // Attaches the same designer ranges, tooltips and event handlers as the other
            // constructor, but skips the button placement, toggle localization and help
            // registration done there.
            InitializeComponent();
        }

        /// <summary>
        /// The base gets the parent interface plus true. All driver access on this page goes
        /// through parentInterface.ICSDrv, so that interface must be set before Initialize or any
        /// handler runs.
        /// </summary>
        public CICSUserControlOptionsSetupAdvanced(IParentInterface parentInterface) : base(parentInterface, true)
        {
            // Must come first, because the positioning, localization and help mapping below all
            // work on the controls it creates.
            InitializeComponent();

            // The Save and Restart Button and its parent, the green panel, need a custom positioning
            // due to the default (AutoSize) of the panel being set always first at top left corner
            pnlToHostBtnSaveAndRestart.Top = btnSaveAndRestart.Top = btnSave.Top;
            // Puts Save and Restart 10 pixels to the right of Save, on the same row. Example: Save
            // at Left 20 with Width 100 gives Left 130.
            pnlToHostBtnSaveAndRestart.Left = btnSaveAndRestart.Left = btnSave.Left + btnSave.Width + 10;
            // Together with the next line, this places the Unavailable icon that
            // btnSave_EnabledChanged may assign to the left of the button text.
            btnSaveAndRestart.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            btnSaveAndRestart.TextImageRelation = TextImageRelation.ImageBeforeText;
            // With the border hidden and the back color transparent, only the button inside the
            // host panel is drawn.
            pnlToHostBtnSaveAndRestart.PanelElement.PanelBorder.Visibility = ElementVisibility.Hidden;
            pnlToHostBtnSaveAndRestart.PanelElement.BackColor = System.Drawing.Color.Transparent;

            //Apply Localized Text (OFF | ON) to Toggle Switches
            CGuiUtils.ApplyToggleSwitchLocalization(Controls);

            // Initialize the help handler maps
            CHelpHandler.AddHelpContainerControl(pnlBase, "Driver_Advanced_Settings");

            // Each input and its label map to the same help key, so both lead to one topic, while
            // Save and Save and Restart get keys of their own. The container was registered under
            // the same group name just above.
            CHelpHandler.AddHelpControls("Driver_Advanced_Settings",
              new System.Collections.Generic.Dictionary<Control, string>()
              {
                {toggleSwitchServerAutoStart, "DRIVER_SETUP_AUTO_START"},
                {lblServerAutoStart, "DRIVER_SETUP_AUTO_START"},
                
                {toggleSwitchServerShowWindow, "DRIVER_SETUP_SHOW_WINDOW"},
                {lblServerShowWindow, "DRIVER_SETUP_SHOW_WINDOW"},
                
                {toggleSwitchServerRedAlarming, "DRIVER_SETUP_RED_IFIX_ALARMING"},
                {lblServerRedAlarming, "DRIVER_SETUP_RED_IFIX_ALARMING"},

                {toggleSwitchDataBlockAutoCreate, "DRIVER_SETUP_AUTO_CREATE"},
                {lblDataBlockAutoCreate, "DRIVER_SETUP_AUTO_CREATE"},
                
                {spinEditorDataBlockGapMax, "DRIVER_SETUP_MAX_GAP"},
                {lblDataBlockMaxGap, "DRIVER_SETUP_MAX_GAP"},

                {spinEditorDataBlockScansPerSec, "DRIVER_SETUP_SCANS_PER_SEC"},
                {lblDataBlockScansPerSec, "DRIVER_SETUP_SCANS_PER_SEC"},

                {toggleSwitchNIOSimulationMode, "DRIVER_SETUP_SIMULATION_MODE"},
                {lblNIOSimulationMode, "DRIVER_SETUP_SIMULATION_MODE"},
                
                {toggleSwitchNIOValidFloat, "DRIVER_SETUP_VAL_FLOAT_VALUES"},
                {lblNIOValidFloat, "DRIVER_SETUP_VAL_FLOAT_VALUES"},

                {toggleSwitchNIOSuppressTSCheck, "DRIVER_SETUP_SUP_TERM_ROLE_CHECK"},
                {lblNIOSuppressTSCheck, "DRIVER_SETUP_SUP_TERM_ROLE_CHECK"},
                
                {spinEditorWriteLoadWarnLimit, "DRIVER_SETUP_WQ_WARN_LIMIT"},
                {lblWriteLoadWarnLimit, "DRIVER_SETUP_WQ_WARN_LIMIT"},
                
                {spinEditorWriteLoadAlarmLimit, "DRIVER_SETUP_WQ_ALARM_LIMIT"},
                {lblWriteLoadAlarmLimit, "DRIVER_SETUP_WQ_ALARM_LIMIT"},
                
                {spinEditorWriteAutoBlockWriteDelay, "DRIVER_SETUP_AUTO_BW_DELAY"},
                {lblWriteAutoBlockWriteDelay, "DRIVER_SETUP_AUTO_BW_DELAY"},

                {spinEditorWriteAutoBlockWriteTimeout, "DRIVER_SETUP_AUTO_BW_TIMEOUT"},
                {lblWriteAutoBlockWriteTimeout, "DRIVER_SETUP_AUTO_BW_TIMEOUT"},
                
                {spinEditorMiscShMemSize, "DRIVER_SETUP_SH_MEM_SIZE"},
                {lblMiscShMemSize, "DRIVER_SETUP_SH_MEM_SIZE"},
            
                {btnSave, "SAVE"},
                {btnSaveAndRestart, "SAVE_AND_RESTART"},
            
              });
        }

        // Used for UI Testing
        public override RadButton BtnSave { get => btnSave; }

        /// <summary>
        /// Loads the driver's current option values into the controls. Later button state depends
        /// on the elevation flag stored here. The same method runs again after a successful
        /// restart, to show the values the restarted driver reports.
        /// </summary>
        public override void Initialize(bool areWeRunningElevated)
        {
            // Stored before anything else, because btnSave_EnabledChanged reads it to decide
            // whether Save and Restart may be enabled.
            this.areWeRunningElevated = areWeRunningElevated;
            // Runs before the initialization flag is raised below, so anything the base does at
            // this point is not covered by that flag.
            base.Initialize(areWeRunningElevated);
            // While this flag is set, every ValueChanging handler returns at once. Loading values
            // into the controls therefore never validates them and never marks the page dirty. It
            // is cleared only at the end of this method.
            initialization = true;

            // First, make sure the current options are actually loaded into the driver
            parentInterface.ICSDrv.GetOptionValues("");

            // next retrieve all the optioms by member
            parentInterface.ICSDrv.GetPropertyValues("Options");

            // Driver flags are shorts. Only 1 turns a switch on; any other value shows it as off.
            toggleSwitchServerShowWindow.SetToggleState(parentInterface.ICSDrv.ShowServerWindow == 1 ? true : false);
            // Same 1-or-other mapping as the line above. Setting the state here raises
            // ValueChanging, which the raised flag turns into an immediate return.
            toggleSwitchServerRedAlarming.SetToggleState(parentInterface.ICSDrv.ReducedAlarming == 1 ? true : false);
            toggleSwitchServerAutoStart.SetToggleState(parentInterface.ICSDrv.DriverAutoStart == 1 ? true : false);

            // Like the server switches, a driver value of 1 is on; 0, 2 or any other value is off.
            toggleSwitchDataBlockAutoCreate.SetToggleState(parentInterface.ICSDrv.DataBlockAutoCreate == 1 ? true : false);
            // A value outside the editor's range is clamped before it is assigned, so the editor
            // never receives an out-of-range Value. Example: with Maximum 256, a driver value of
            // 300 shows as 256. The driver itself keeps 300 until the user edits and saves.
            if (parentInterface.ICSDrv.DataBlockGapMax > spinEditorDataBlockGapMax.Maximum)
            {
                // Example: the driver reports 300, which is above 256, so this branch sets 256,
                // and Convert.ToDecimal in the else branch is never reached.
                spinEditorDataBlockGapMax.Value = spinEditorDataBlockGapMax.Maximum;
            }
            else if (parentInterface.ICSDrv.DataBlockGapMax < spinEditorDataBlockGapMax.Minimum)
            {
                // Only a value below Minimum reaches this branch, so the editor still receives a
                // value inside its bounds.
                spinEditorDataBlockGapMax.Value = spinEditorDataBlockGapMax.Minimum;
            }
            else
            {
                // Reached only for a value inside the editor's bounds, so the converted value can
                // be assigned directly.
                spinEditorDataBlockGapMax.Value = Convert.ToDecimal(parentInterface.ICSDrv.DataBlockGapMax);
            }
            // Range here is 5 to 50. Example: a driver value of 2 shows as 5.
            if (parentInterface.ICSDrv.DataBlockScansPerSec > spinEditorDataBlockScansPerSec.Maximum)
            {
                // Example: a driver value of 80 exceeds the designer Maximum of 50, so the editor
                // shows 50.
                spinEditorDataBlockScansPerSec.Value = spinEditorDataBlockScansPerSec.Maximum;
            }
            else if (parentInterface.ICSDrv.DataBlockScansPerSec < spinEditorDataBlockScansPerSec.Minimum)
            {
                spinEditorDataBlockScansPerSec.Value = spinEditorDataBlockScansPerSec.Minimum;
            }
            else
            {
                // The designer Increment of 5 is not enforced here, so an in-range driver value
                // such as 12 is assigned as 12.
                spinEditorDataBlockScansPerSec.Value = Convert.ToDecimal(parentInterface.ICSDrv.DataBlockScansPerSec);
            }

            // 1 shows on; every other value shows off.
            toggleSwitchNIOSimulationMode.SetToggleState(parentInterface.ICSDrv.NIOSimulation == 1 ? true : false);
            // This switch is inverted. It is on when SuppressFloatCheck is 0, meaning float values
            // are checked.
            toggleSwitchNIOValidFloat.SetToggleState(parentInterface.ICSDrv.SuppressFloatCheck == 0 ? true : false);
            // Unlike the float switch above, this switch follows its driver value directly: 1 is
            // on.
            toggleSwitchNIOSuppressTSCheck.SetToggleState(parentInterface.ICSDrv.SuppressTSCheck == 1 ? true : false);
            
            // The warning and alarm limits are clamped on their own, each to 0..9999. Nothing here
            // relates one limit to the other.
            if (parentInterface.ICSDrv.WriteQueueLoadWarningLimit > spinEditorWriteLoadWarnLimit.Maximum)
            {
                // Example: a warning limit of 12000 from the driver shows as 9999.
                spinEditorWriteLoadWarnLimit.Value = spinEditorWriteLoadWarnLimit.Maximum;
            }
            else if (parentInterface.ICSDrv.WriteQueueLoadWarningLimit < spinEditorWriteLoadWarnLimit.Minimum)
            {
                spinEditorWriteLoadWarnLimit.Value = spinEditorWriteLoadWarnLimit.Minimum;
            }
            else
            {
                // Inside the range the driver value passes through unchanged, so 150 shows as 150.
                spinEditorWriteLoadWarnLimit.Value = Convert.ToDecimal(parentInterface.ICSDrv.WriteQueueLoadWarningLimit);
            }
            // The alarm limit gets the same three-way clamp, with no reference to the warning
            // limit just loaded.
            if (parentInterface.ICSDrv.WriteQueueLoadAlarmLimit > spinEditorWriteLoadAlarmLimit.Maximum)
            {
                spinEditorWriteLoadAlarmLimit.Value = spinEditorWriteLoadAlarmLimit.Maximum;
            }
            else if (parentInterface.ICSDrv.WriteQueueLoadAlarmLimit < spinEditorWriteLoadAlarmLimit.Minimum)
            {
                spinEditorWriteLoadAlarmLimit.Value = spinEditorWriteLoadAlarmLimit.Minimum;
            }
            else
            {
                spinEditorWriteLoadAlarmLimit.Value = Convert.ToDecimal(parentInterface.ICSDrv.WriteQueueLoadAlarmLimit);
            }
            // The delay editor's designer Maximum is 9999, so a driver value of 12000 shows as
            // 9999, and its Increment of 10 is not enforced on load.
            if (parentInterface.ICSDrv.AutoBlockWriteDelay > spinEditorWriteAutoBlockWriteDelay.Maximum)
            {
                spinEditorWriteAutoBlockWriteDelay.Value = spinEditorWriteAutoBlockWriteDelay.Maximum;
            }
            else if (parentInterface.ICSDrv.AutoBlockWriteDelay < spinEditorWriteAutoBlockWriteDelay.Minimum)
            {
                spinEditorWriteAutoBlockWriteDelay.Value = spinEditorWriteAutoBlockWriteDelay.Minimum;
            }
            else
            {
                spinEditorWriteAutoBlockWriteDelay.Value = Convert.ToDecimal(parentInterface.ICSDrv.AutoBlockWriteDelay);
            }
            // Range here is 500 to 60000. Example: a driver value of 100 shows as 500.
            if (parentInterface.ICSDrv.AutoBlockWriteTimeout > spinEditorWriteAutoBlockWriteTimeout.Maximum)
            {
                // The designer sets this editor's Maximum to 32767 and Minimum to 500, so this
                // branch caps a larger driver value at 32767.
                spinEditorWriteAutoBlockWriteTimeout.Value = spinEditorWriteAutoBlockWriteTimeout.Maximum;
            }
            else if (parentInterface.ICSDrv.AutoBlockWriteTimeout < spinEditorWriteAutoBlockWriteTimeout.Minimum)
            {
                // Example: a driver timeout of 100 is below the designer Minimum of 500 and shows
                // as 500.
                spinEditorWriteAutoBlockWriteTimeout.Value = spinEditorWriteAutoBlockWriteTimeout.Minimum;
            }
            else
            {
                spinEditorWriteAutoBlockWriteTimeout.Value = Convert.ToDecimal(parentInterface.ICSDrv.AutoBlockWriteTimeout);
            }
            // The same clamp in one expression, where Math.Min caps at Maximum and Math.Max lifts
            // to Minimum. Example: 650 becomes Min(500, 650) = 500, then Max(Minimum, 500) = 500,
            // while 120 passes through unchanged.
            spinEditorMiscShMemSize.Value = Math.Max(spinEditorMiscShMemSize.Minimum, Math.Min(spinEditorMiscShMemSize.Maximum, parentInterface.ICSDrv.SharedMemMaxSize));

            // Section headers get their theme only after all values are loaded.
            ApplyLabelTheme(new RadLabel[] { lblServer, lblDataBlock, lblNIO, lblWriteOperation, lblMisc });
            // Cleared only after every control has been loaded, so from here on each user change
            // goes through the validation in its handler.
            initialization = false;
        }

        /// <summary>
        /// Keeps every section header as wide as the base panel, so the header bars span the whole
        /// page after a resize.
        /// </summary>
        protected virtual void panelBase_SizeChanged(object sender, EventArgs e)
        {
            // Only the widths follow pnlBase; the header positions and heights stay as the
            // designer set them.
            lblServer.Width = pnlBase.Width;
            lblDataBlock.Width = pnlBase.Width;
            lblNIO.Width = pnlBase.Width;
            lblWriteOperation.Width = pnlBase.Width;
            lblMisc.Width = pnlBase.Width;
        }
        
        /// <summary>
        /// The driver must accept the whole option set before the base class persists it. If it
        /// does not, the error is logged and the base is not called, so nothing is persisted.
        /// </summary>
        protected override void btnSave_Click(object sender, EventArgs e)
        {
            // Receives the same empty-string argument that Initialize passes to GetOptionValues.
            // Only a true result lets the base persist.
            if (parentInterface.ICSDrv.SetOptionValues(""))
            {
                // Persist
                base.btnSave_Click(sender, e);
            }
            else
            {
                // The message text comes from the localized Strings resource.
                parentInterface.WriteToLogViewerFromICSForms(LOG_ENTRY_TYPES.Error, Strings.OptionSetupAdvanced_Failed_Save, null, false, false);
            }
        }

        /// <summary>
        /// All the ValueChanging handlers follow one pattern. A switch is converted to 1 or 0, and
        /// a spin editor value to short. SetDirty runs only when the new value differs from the
        /// driver's value and ValidatePropertyValue accepts it. When validation rejects it, the
        /// driver's list of properties with errors is shown and the page is not marked dirty.
        /// </summary>
        private void toggleSwitchServerAutoStart_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            // Initialize raises this flag while it assigns the driver values.
            if (initialization)
                return;

            // e.NewValue is the value the switch is about to take, since ValueChanging runs before
            // the change is shown. True gives 1 and false gives 0.
            short newValue = Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0;
            // If the value equals the driver's current one, nothing happens. Switching a value
            // back therefore does not clear an earlier dirty mark.
            if (parentInterface.ICSDrv.DriverAutoStart != newValue)
            {
                // The lambda selects which driver property the new value is validated for. Every
                // handler on this page passes true as the first argument.
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.DriverAutoStart, newValue))
                {
                    // PropertiesWithErrors is read right after the failed validation, so the
                    // message reflects that attempt.
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    // e.Cancel is never set, so the switch still takes the rejected value; only
                    // the dirty mark is withheld.
                    return;
                }
                // None of these handlers clears the dirty mark, so it stays set even if a later
                // edit returns the control to the driver's value.
                SetDirty();
            }
        }

        /// <summary>
        /// Follows the auto start pattern for ShowServerWindow, where 1 means on.
        /// </summary>
        private void toggleSwitchServerShowWindow_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0;
            if (parentInterface.ICSDrv.ShowServerWindow != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.ShowServerWindow, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Follows the same pattern for ReducedAlarming.
        /// </summary>
        private void toggleSwitchServerRedAlarming_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0;
            if (parentInterface.ICSDrv.ReducedAlarming != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.ReducedAlarming, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Follows the same pattern for DataBlockAutoCreate.
        /// </summary>
        private void toggleSwitchDataBlockAutoCreate_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0;
            if (parentInterface.ICSDrv.DataBlockAutoCreate != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.DataBlockAutoCreate, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// A rejected gap value still stays in the editor, because e.Cancel is not set.
        /// </summary>
        private void spinEditorDataBlockGapMax_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            // Convert.ToInt16 rounds the decimal editor value to a whole number. This editor's
            // range, 0 to 256, fits in a short.
            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.DataBlockGapMax != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.DataBlockGapMax, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// With the designer bounds of 5 to 50, Convert.ToInt16 always yields a value between 5 and
        /// 50.
        /// </summary>
        private void spinEditorDataBlockScansPerSec_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            // Example: moving from 10 up one step gives 15, which differs from a driver value of
            // 10 and is then validated.
            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.DataBlockScansPerSec != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.DataBlockScansPerSec, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Follows the auto start pattern for NIOSimulation.
        /// </summary>
        private void toggleSwitchNIOSimulationMode_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0;
            if (parentInterface.ICSDrv.NIOSimulation != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.NIOSimulation, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// This is the only handler that maps the switch to the opposite number: on becomes 0 and
        /// off becomes 1.
        /// </summary>
        private void toggleSwitchNIOValidFloat_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            // Inverse of the load mapping: switch on gives SuppressFloatCheck 0, switch off gives
            // 1. Both directions must change together, or the switch shows the opposite of the
            // stored option.
            short newValue = Convert.ToBoolean(e.NewValue) ? (short)0 : (short)1;
            // Example: SuppressFloatCheck is 1 and the user switches on, so newValue is 0, the
            // values differ, and validation runs.
            if (parentInterface.ICSDrv.SuppressFloatCheck != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.SuppressFloatCheck, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Follows the direct mapping, where on is 1, for SuppressTSCheck.
        /// </summary>
        private void toggleSwitchNIOSuppressTSCheck_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0;
            if (parentInterface.ICSDrv.SuppressTSCheck != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.SuppressTSCheck, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Validates the warning limit alone, without looking at the alarm limit.
        /// </summary>
        private void spinEditorWriteLoadWarnLimit_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            // The editor range, 0 to 9999, fits in a short.
            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.WriteQueueLoadWarningLimit != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.WriteQueueLoadWarningLimit, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Validates the alarm limit alone, without looking at the warning limit.
        /// </summary>
        private void spinEditorWriteLoadAlarmLimit_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.WriteQueueLoadAlarmLimit != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.WriteQueueLoadAlarmLimit, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// The designer Increment of 10 sets the arrow step; 9999, the Maximum, fits in a short.
        /// </summary>
        private void spinEditorWriteAutoBlockWriteDelay_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.AutoBlockWriteDelay != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.AutoBlockWriteDelay, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// The designer Maximum of 32767 equals short.MaxValue, so Convert.ToInt16 stays in range
        /// for any value this editor holds.
        /// </summary>
        private void spinEditorWriteAutoBlockWriteTimeout_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            // Example: moving from 500 up one step of 100 gives 600, which is then compared with
            // AutoBlockWriteTimeout.
            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.AutoBlockWriteTimeout != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.AutoBlockWriteTimeout, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Handles SharedMemMaxSize, the value Initialize loads with the single-expression clamp.
        /// </summary>
        private void spinEditorMiscShMemSize_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            if (initialization)
                return;

            // The editor range here is 0 to 500, in steps of 10.
            short newValue = Convert.ToInt16(e.NewValue);
            if (parentInterface.ICSDrv.SharedMemMaxSize != newValue)
            {
                if (!parentInterface.ICSDrv.ValidatePropertyValue<short>(true, () => parentInterface.ICSDrv.SharedMemMaxSize, newValue))
                {
                    parentInterface.ShowPropertyErrorMessage(parentInterface.ICSDrv.PropertiesWithErrors);
                    return;
                }
                SetDirty();
            }
        }

        /// <summary>
        /// The restart dialog does the saving and the restart. Only an OK result triggers a reload
        /// from the driver. With any other result the controls keep what the user entered.
        /// </summary>
        private void btnSaveAndRestart_Click(object sender, EventArgs e)
        {
            // The dialog gets the same parentInterface, so it works on the same ICSDrv that this
            // page validates against.
            FormRestartBackground restartBackgroundForm = new FormRestartBackground(parentInterface, FormRestartBackground.ERestartType.CONFIG_BY_FEW_MEMBERS);
            // ShowDialog blocks until the dialog closes, so the reload below reads the driver only
            // after the dialog has finished.
            if (restartBackgroundForm.ShowDialog() == DialogResult.OK)
            {
                // Passes on the stored elevation flag, so the rules for enabling Save and Restart
                // stay the same after the reload.
                Initialize(areWeRunningElevated);
            }
        }

        /// <summary>
        /// Save and Restart follows Save. It is never enabled while Save is disabled. When Save is
        /// enabled, Save and Restart is enabled only when running elevated. Otherwise it shows the
        /// unavailable icon and a permission tooltip.
        /// </summary>
        private void btnSave_EnabledChanged(object sender, EventArgs e)
        {
            // If the Save Button is off, then no Save and Restart possible..
            if (btnSave.Enabled == false)
            {
                // When Save is off, the permission hint is also cleared. The hint appears only
                // when there is something to save.
                btnSaveAndRestart.Enabled = btnSave.Enabled;
                // Clears any Unavailable icon left over from an earlier non-elevated pass.
                btnSaveAndRestart.Image = null;
                // The empty text removes the permission hint from the host panel.
                pnlToHostBtnSaveAndRestart.PanelElement.ToolTipText = "";
            }
            else
            {
                // Uses the flag stored by the last Initialize; elevation is not checked again
                // here.
                if (areWeRunningElevated)
                {
                    // Save is enabled on this branch, so this line enables Save and Restart.
                    btnSaveAndRestart.Enabled = btnSave.Enabled;
                    btnSaveAndRestart.Image = null;
                    pnlToHostBtnSaveAndRestart.PanelElement.ToolTipText = "";
                }
                else
                {
                    // Example: not elevated and Save just enabled gives a disabled Save and
                    // Restart with the icon and the hint below.
                    btnSaveAndRestart.Enabled = false;
                    // The constructor's alignment settings place this icon to the left of the
                    // text.
                    btnSaveAndRestart.Image = IconsOPCUASettingsPanel.Unavailable;
                    // The tooltip is set on the host panel, not on the button, and is paired with
                    // the disabled state.
                    pnlToHostBtnSaveAndRestart.PanelElement.ToolTipText = Strings.ToolTip_BtnSaveAndRestartDrv_UnsufficientPermissions;
                }
            }
        }
        #region --------------------------------------------[ Component/Control Initializator ]

        /// <summary>
        /// Releases the designer components container, which owns the ToolTip, and then lets the
        /// base dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers the field's default of null, in case InitializeComponent never
            // assigned it.
            if (disposing && (components != null))
            {
                // Disposing the container releases the ToolTip that it owns.
                components.Dispose();
            }
            // Always called, whether or not disposing is true, so the base can release what it
            // owns.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. Ranges set here bound what the clamping in Initialize and the
        /// Int16 conversions in the handlers must handle. Gap max is 0 to 256. Scans per second is
        /// 5 to 50, in steps of 5. The write limits and the block-write delay are 0 to 9999. The
        /// block-write timeout is 500 to 60000. Shared memory size is 0 to 500.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSUserControlOptionsSetupAdvanced));
            this.lblServerRedAlarming = new Telerik.WinControls.UI.RadLabel();
            this.toggleSwitchServerShowWindow = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchServerRedAlarming = new Telerik.WinControls.UI.RadToggleSwitch();
            this.lblServerShowWindow = new Telerik.WinControls.UI.RadLabel();
            this.lblServerAutoStart = new Telerik.WinControls.UI.RadLabel();
            this.toggleSwitchServerAutoStart = new Telerik.WinControls.UI.RadToggleSwitch();
            this.spinEditorDataBlockGapMax = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblDataBlockMaxGap = new Telerik.WinControls.UI.RadLabel();
            this.lblDataBlockAutoCreate = new Telerik.WinControls.UI.RadLabel();
            this.toggleSwitchDataBlockAutoCreate = new Telerik.WinControls.UI.RadToggleSwitch();
            this.toggleSwitchNIOValidFloat = new Telerik.WinControls.UI.RadToggleSwitch();
            this.lblNIOSimulationMode = new Telerik.WinControls.UI.RadLabel();
            this.toggleSwitchNIOSimulationMode = new Telerik.WinControls.UI.RadToggleSwitch();
            this.lblNIOValidFloat = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorWriteAutoBlockWriteDelay = new Telerik.WinControls.UI.RadSpinEditor();
            this.spinEditorWriteLoadAlarmLimit = new Telerik.WinControls.UI.RadSpinEditor();
            this.spinEditorWriteLoadWarnLimit = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblWriteAutoBlockWriteDelay = new Telerik.WinControls.UI.RadLabel();
            this.lblWriteLoadWarnLimit = new Telerik.WinControls.UI.RadLabel();
            this.lblWriteLoadAlarmLimit = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorMiscShMemSize = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblMiscShMemSize = new Telerik.WinControls.UI.RadLabel();
            this.lblServer = new Telerik.WinControls.UI.RadLabel();
            this.lblDataBlock = new Telerik.WinControls.UI.RadLabel();
            this.lblNIO = new Telerik.WinControls.UI.RadLabel();
            this.lblWriteOperation = new Telerik.WinControls.UI.RadLabel();
            this.lblMisc = new Telerik.WinControls.UI.RadLabel();
            this.btnSave = new Telerik.WinControls.UI.RadButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblWriteAutoBlockWriteTimeout = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorWriteAutoBlockWriteTimeout = new Telerik.WinControls.UI.RadSpinEditor();
            this.btnSaveAndRestart = new Telerik.WinControls.UI.RadButton();
            this.toggleSwitchNIOSuppressTSCheck = new Telerik.WinControls.UI.RadToggleSwitch();
            this.lblNIOSuppressTSCheck = new Telerik.WinControls.UI.RadLabel();
            this.pnlToHostBtnSaveAndRestart = new Telerik.WinControls.UI.RadPanel();
            this.lblDataBlockScansPerSec = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorDataBlockScansPerSec = new Telerik.WinControls.UI.RadSpinEditor();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbColorSample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServerRedAlarming)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchServerShowWindow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchServerRedAlarming)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServerShowWindow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServerAutoStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchServerAutoStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorDataBlockGapMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockMaxGap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockAutoCreate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchDataBlockAutoCreate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNIOValidFloat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIOSimulationMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNIOSimulationMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIOValidFloat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteAutoBlockWriteDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteLoadAlarmLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteLoadWarnLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteAutoBlockWriteDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteLoadWarnLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteLoadAlarmLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorMiscShMemSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMiscShMemSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlock)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIO)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteOperation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMisc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteAutoBlockWriteTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteAutoBlockWriteTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveAndRestart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNIOSuppressTSCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIOSuppressTSCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlToHostBtnSaveAndRestart)).BeginInit();
            this.pnlToHostBtnSaveAndRestart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockScansPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorDataBlockScansPerSec)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBase
            // 
            resources.ApplyResources(this.pnlBase, "pnlBase");
            this.pnlBase.Controls.Add(this.spinEditorDataBlockScansPerSec);
            this.pnlBase.Controls.Add(this.lblDataBlockScansPerSec);
            this.pnlBase.Controls.Add(this.pnlToHostBtnSaveAndRestart);
            this.pnlBase.Controls.Add(this.toggleSwitchNIOSuppressTSCheck);
            this.pnlBase.Controls.Add(this.lblNIOSuppressTSCheck);
            this.pnlBase.Controls.Add(this.spinEditorWriteAutoBlockWriteTimeout);
            this.pnlBase.Controls.Add(this.lblWriteAutoBlockWriteTimeout);
            this.pnlBase.Controls.Add(this.btnSave);
            this.pnlBase.Controls.Add(this.lblMisc);
            this.pnlBase.Controls.Add(this.lblWriteOperation);
            this.pnlBase.Controls.Add(this.spinEditorMiscShMemSize);
            this.pnlBase.Controls.Add(this.spinEditorWriteAutoBlockWriteDelay);
            this.pnlBase.Controls.Add(this.lblNIO);
            this.pnlBase.Controls.Add(this.lblMiscShMemSize);
            this.pnlBase.Controls.Add(this.spinEditorWriteLoadAlarmLimit);
            this.pnlBase.Controls.Add(this.toggleSwitchNIOValidFloat);
            this.pnlBase.Controls.Add(this.spinEditorWriteLoadWarnLimit);
            this.pnlBase.Controls.Add(this.lblDataBlock);
            this.pnlBase.Controls.Add(this.lblWriteAutoBlockWriteDelay);
            this.pnlBase.Controls.Add(this.toggleSwitchNIOSimulationMode);
            this.pnlBase.Controls.Add(this.lblWriteLoadAlarmLimit);
            this.pnlBase.Controls.Add(this.lblWriteLoadWarnLimit);
            this.pnlBase.Controls.Add(this.lblNIOSimulationMode);
            this.pnlBase.Controls.Add(this.lblNIOValidFloat);
            this.pnlBase.Controls.Add(this.spinEditorDataBlockGapMax);
            this.pnlBase.Controls.Add(this.toggleSwitchDataBlockAutoCreate);
            this.pnlBase.Controls.Add(this.lblDataBlockMaxGap);
            this.pnlBase.Controls.Add(this.lblDataBlockAutoCreate);
            this.pnlBase.Controls.Add(this.lblServer);
            this.pnlBase.Controls.Add(this.toggleSwitchServerRedAlarming);
            this.pnlBase.Controls.Add(this.lblServerRedAlarming);
            this.pnlBase.Controls.Add(this.toggleSwitchServerShowWindow);
            this.pnlBase.Controls.Add(this.lblServerShowWindow);
            this.pnlBase.Controls.Add(this.toggleSwitchServerAutoStart);
            this.pnlBase.Controls.Add(this.lblServerAutoStart);
            this.toolTip.SetToolTip(this.pnlBase, resources.GetString("pnlBase.ToolTip"));
            this.pnlBase.SizeChanged += new System.EventHandler(this.panelBase_SizeChanged);
            this.pnlBase.Controls.SetChildIndex(this.gbColorSample, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblServerAutoStart, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchServerAutoStart, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblServerShowWindow, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchServerShowWindow, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblServerRedAlarming, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchServerRedAlarming, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblServer, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblDataBlockAutoCreate, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblDataBlockMaxGap, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchDataBlockAutoCreate, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorDataBlockGapMax, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblNIOValidFloat, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblNIOSimulationMode, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWriteLoadWarnLimit, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWriteLoadAlarmLimit, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchNIOSimulationMode, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWriteAutoBlockWriteDelay, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblDataBlock, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorWriteLoadWarnLimit, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchNIOValidFloat, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorWriteLoadAlarmLimit, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblMiscShMemSize, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblNIO, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorWriteAutoBlockWriteDelay, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorMiscShMemSize, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWriteOperation, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblMisc, 0);
            this.pnlBase.Controls.SetChildIndex(this.btnSave, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblWriteAutoBlockWriteTimeout, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorWriteAutoBlockWriteTimeout, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblNIOSuppressTSCheck, 0);
            this.pnlBase.Controls.SetChildIndex(this.toggleSwitchNIOSuppressTSCheck, 0);
            this.pnlBase.Controls.SetChildIndex(this.pnlToHostBtnSaveAndRestart, 0);
            this.pnlBase.Controls.SetChildIndex(this.lblDataBlockScansPerSec, 0);
            this.pnlBase.Controls.SetChildIndex(this.spinEditorDataBlockScansPerSec, 0);
            // 
            // gbColorSample
            // 
            resources.ApplyResources(this.gbColorSample, "gbColorSample");
            this.toolTip.SetToolTip(this.gbColorSample, resources.GetString("gbColorSample.ToolTip"));
            // 
            // lblServerRedAlarming
            // 
            resources.ApplyResources(this.lblServerRedAlarming, "lblServerRedAlarming");
            this.lblServerRedAlarming.Name = "lblServerRedAlarming";
            this.toolTip.SetToolTip(this.lblServerRedAlarming, resources.GetString("lblServerRedAlarming.ToolTip"));
            // 
            // toggleSwitchServerShowWindow
            // 
            resources.ApplyResources(this.toggleSwitchServerShowWindow, "toggleSwitchServerShowWindow");
            this.toggleSwitchServerShowWindow.Name = "toggleSwitchServerShowWindow";
            this.toggleSwitchServerShowWindow.OffText = "NO";
            this.toggleSwitchServerShowWindow.OnText = "YES";
            this.toolTip.SetToolTip(this.toggleSwitchServerShowWindow, resources.GetString("toggleSwitchServerShowWindow.ToolTip"));
            this.toggleSwitchServerShowWindow.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchServerShowWindow_ValueChanging);
            // 
            // toggleSwitchServerRedAlarming
            // 
            resources.ApplyResources(this.toggleSwitchServerRedAlarming, "toggleSwitchServerRedAlarming");
            this.toggleSwitchServerRedAlarming.Name = "toggleSwitchServerRedAlarming";
            this.toolTip.SetToolTip(this.toggleSwitchServerRedAlarming, resources.GetString("toggleSwitchServerRedAlarming.ToolTip"));
            this.toggleSwitchServerRedAlarming.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchServerRedAlarming_ValueChanging);
            // 
            // lblServerShowWindow
            // 
            resources.ApplyResources(this.lblServerShowWindow, "lblServerShowWindow");
            this.lblServerShowWindow.Name = "lblServerShowWindow";
            this.toolTip.SetToolTip(this.lblServerShowWindow, resources.GetString("lblServerShowWindow.ToolTip"));
            // 
            // lblServerAutoStart
            // 
            resources.ApplyResources(this.lblServerAutoStart, "lblServerAutoStart");
            this.lblServerAutoStart.Name = "lblServerAutoStart";
            this.toolTip.SetToolTip(this.lblServerAutoStart, resources.GetString("lblServerAutoStart.ToolTip"));
            // 
            // toggleSwitchServerAutoStart
            // 
            resources.ApplyResources(this.toggleSwitchServerAutoStart, "toggleSwitchServerAutoStart");
            this.toggleSwitchServerAutoStart.Name = "toggleSwitchServerAutoStart";
            this.toolTip.SetToolTip(this.toggleSwitchServerAutoStart, resources.GetString("toggleSwitchServerAutoStart.ToolTip"));
            this.toggleSwitchServerAutoStart.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchServerAutoStart_ValueChanging);
            // 
            // spinEditorDataBlockGapMax
            // 
            resources.ApplyResources(this.spinEditorDataBlockGapMax, "spinEditorDataBlockGapMax");
            this.spinEditorDataBlockGapMax.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.spinEditorDataBlockGapMax.Name = "spinEditorDataBlockGapMax";
            this.spinEditorDataBlockGapMax.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorDataBlockGapMax, resources.GetString("spinEditorDataBlockGapMax.ToolTip"));
            this.spinEditorDataBlockGapMax.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorDataBlockGapMax_ValueChanging);
            // 
            // lblDataBlockMaxGap
            // 
            resources.ApplyResources(this.lblDataBlockMaxGap, "lblDataBlockMaxGap");
            this.lblDataBlockMaxGap.Name = "lblDataBlockMaxGap";
            this.toolTip.SetToolTip(this.lblDataBlockMaxGap, resources.GetString("lblDataBlockMaxGap.ToolTip"));
            // 
            // lblDataBlockAutoCreate
            // 
            resources.ApplyResources(this.lblDataBlockAutoCreate, "lblDataBlockAutoCreate");
            this.lblDataBlockAutoCreate.Name = "lblDataBlockAutoCreate";
            this.toolTip.SetToolTip(this.lblDataBlockAutoCreate, resources.GetString("lblDataBlockAutoCreate.ToolTip"));
            // 
            // toggleSwitchDataBlockAutoCreate
            // 
            resources.ApplyResources(this.toggleSwitchDataBlockAutoCreate, "toggleSwitchDataBlockAutoCreate");
            this.toggleSwitchDataBlockAutoCreate.Name = "toggleSwitchDataBlockAutoCreate";
            this.toolTip.SetToolTip(this.toggleSwitchDataBlockAutoCreate, resources.GetString("toggleSwitchDataBlockAutoCreate.ToolTip"));
            this.toggleSwitchDataBlockAutoCreate.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchDataBlockAutoCreate_ValueChanging);
            // 
            // toggleSwitchNIOValidFloat
            // 
            resources.ApplyResources(this.toggleSwitchNIOValidFloat, "toggleSwitchNIOValidFloat");
            this.toggleSwitchNIOValidFloat.Name = "toggleSwitchNIOValidFloat";
            this.toggleSwitchNIOValidFloat.OffText = "NO";
            this.toggleSwitchNIOValidFloat.OnText = "YES";
            this.toolTip.SetToolTip(this.toggleSwitchNIOValidFloat, resources.GetString("toggleSwitchNIOValidFloat.ToolTip"));
            this.toggleSwitchNIOValidFloat.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchNIOValidFloat_ValueChanging);
            // 
            // lblNIOSimulationMode
            // 
            resources.ApplyResources(this.lblNIOSimulationMode, "lblNIOSimulationMode");
            this.lblNIOSimulationMode.Name = "lblNIOSimulationMode";
            this.toolTip.SetToolTip(this.lblNIOSimulationMode, resources.GetString("lblNIOSimulationMode.ToolTip"));
            // 
            // toggleSwitchNIOSimulationMode
            // 
            resources.ApplyResources(this.toggleSwitchNIOSimulationMode, "toggleSwitchNIOSimulationMode");
            this.toggleSwitchNIOSimulationMode.Name = "toggleSwitchNIOSimulationMode";
            this.toolTip.SetToolTip(this.toggleSwitchNIOSimulationMode, resources.GetString("toggleSwitchNIOSimulationMode.ToolTip"));
            this.toggleSwitchNIOSimulationMode.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchNIOSimulationMode_ValueChanging);
            // 
            // lblNIOValidFloat
            // 
            resources.ApplyResources(this.lblNIOValidFloat, "lblNIOValidFloat");
            this.lblNIOValidFloat.Name = "lblNIOValidFloat";
            this.toolTip.SetToolTip(this.lblNIOValidFloat, resources.GetString("lblNIOValidFloat.ToolTip"));
            // 
            // spinEditorWriteAutoBlockWriteDelay
            // 
            resources.ApplyResources(this.spinEditorWriteAutoBlockWriteDelay, "spinEditorWriteAutoBlockWriteDelay");
            this.spinEditorWriteAutoBlockWriteDelay.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteDelay.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteDelay.Name = "spinEditorWriteAutoBlockWriteDelay";
            this.spinEditorWriteAutoBlockWriteDelay.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorWriteAutoBlockWriteDelay, resources.GetString("spinEditorWriteAutoBlockWriteDelay.ToolTip"));
            this.spinEditorWriteAutoBlockWriteDelay.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorWriteAutoBlockWriteDelay_ValueChanging);
            // 
            // spinEditorWriteLoadAlarmLimit
            // 
            resources.ApplyResources(this.spinEditorWriteLoadAlarmLimit, "spinEditorWriteLoadAlarmLimit");
            this.spinEditorWriteLoadAlarmLimit.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.spinEditorWriteLoadAlarmLimit.Name = "spinEditorWriteLoadAlarmLimit";
            this.spinEditorWriteLoadAlarmLimit.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorWriteLoadAlarmLimit, resources.GetString("spinEditorWriteLoadAlarmLimit.ToolTip"));
            this.spinEditorWriteLoadAlarmLimit.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorWriteLoadAlarmLimit_ValueChanging);
            // 
            // spinEditorWriteLoadWarnLimit
            // 
            resources.ApplyResources(this.spinEditorWriteLoadWarnLimit, "spinEditorWriteLoadWarnLimit");
            this.spinEditorWriteLoadWarnLimit.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.spinEditorWriteLoadWarnLimit.Name = "spinEditorWriteLoadWarnLimit";
            this.spinEditorWriteLoadWarnLimit.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorWriteLoadWarnLimit, resources.GetString("spinEditorWriteLoadWarnLimit.ToolTip"));
            this.spinEditorWriteLoadWarnLimit.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorWriteLoadWarnLimit_ValueChanging);
            // 
            // lblWriteAutoBlockWriteDelay
            // 
            resources.ApplyResources(this.lblWriteAutoBlockWriteDelay, "lblWriteAutoBlockWriteDelay");
            this.lblWriteAutoBlockWriteDelay.Name = "lblWriteAutoBlockWriteDelay";
            this.toolTip.SetToolTip(this.lblWriteAutoBlockWriteDelay, resources.GetString("lblWriteAutoBlockWriteDelay.ToolTip"));
            // 
            // lblWriteLoadWarnLimit
            // 
            resources.ApplyResources(this.lblWriteLoadWarnLimit, "lblWriteLoadWarnLimit");
            this.lblWriteLoadWarnLimit.Name = "lblWriteLoadWarnLimit";
            this.toolTip.SetToolTip(this.lblWriteLoadWarnLimit, resources.GetString("lblWriteLoadWarnLimit.ToolTip"));
            // 
            // lblWriteLoadAlarmLimit
            // 
            resources.ApplyResources(this.lblWriteLoadAlarmLimit, "lblWriteLoadAlarmLimit");
            this.lblWriteLoadAlarmLimit.Name = "lblWriteLoadAlarmLimit";
            this.toolTip.SetToolTip(this.lblWriteLoadAlarmLimit, resources.GetString("lblWriteLoadAlarmLimit.ToolTip"));
            // 
            // spinEditorMiscShMemSize
            // 
            resources.ApplyResources(this.spinEditorMiscShMemSize, "spinEditorMiscShMemSize");
            this.spinEditorMiscShMemSize.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorMiscShMemSize.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.spinEditorMiscShMemSize.Name = "spinEditorMiscShMemSize";
            this.spinEditorMiscShMemSize.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorMiscShMemSize, resources.GetString("spinEditorMiscShMemSize.ToolTip"));
            this.spinEditorMiscShMemSize.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorMiscShMemSize_ValueChanging);
            // 
            // lblMiscShMemSize
            // 
            resources.ApplyResources(this.lblMiscShMemSize, "lblMiscShMemSize");
            this.lblMiscShMemSize.Name = "lblMiscShMemSize";
            this.toolTip.SetToolTip(this.lblMiscShMemSize, resources.GetString("lblMiscShMemSize.ToolTip"));
            // 
            // lblServer
            // 
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblServer.Name = "lblServer";
            this.toolTip.SetToolTip(this.lblServer, resources.GetString("lblServer.ToolTip"));
            // 
            // lblDataBlock
            // 
            resources.ApplyResources(this.lblDataBlock, "lblDataBlock");
            this.lblDataBlock.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblDataBlock.Name = "lblDataBlock";
            this.toolTip.SetToolTip(this.lblDataBlock, resources.GetString("lblDataBlock.ToolTip"));
            // 
            // lblNIO
            // 
            resources.ApplyResources(this.lblNIO, "lblNIO");
            this.lblNIO.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblNIO.Name = "lblNIO";
            this.toolTip.SetToolTip(this.lblNIO, resources.GetString("lblNIO.ToolTip"));
            // 
            // lblWriteOperation
            // 
            resources.ApplyResources(this.lblWriteOperation, "lblWriteOperation");
            this.lblWriteOperation.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblWriteOperation.Name = "lblWriteOperation";
            this.toolTip.SetToolTip(this.lblWriteOperation, resources.GetString("lblWriteOperation.ToolTip"));
            // 
            // lblMisc
            // 
            resources.ApplyResources(this.lblMisc, "lblMisc");
            this.lblMisc.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblMisc.Name = "lblMisc";
            this.toolTip.SetToolTip(this.lblMisc, resources.GetString("lblMisc.ToolTip"));
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.toolTip.SetToolTip(this.btnSave, resources.GetString("btnSave.ToolTip"));
            this.btnSave.EnabledChanged += new System.EventHandler(this.btnSave_EnabledChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblWriteAutoBlockWriteTimeout
            // 
            resources.ApplyResources(this.lblWriteAutoBlockWriteTimeout, "lblWriteAutoBlockWriteTimeout");
            this.lblWriteAutoBlockWriteTimeout.Name = "lblWriteAutoBlockWriteTimeout";
            this.toolTip.SetToolTip(this.lblWriteAutoBlockWriteTimeout, resources.GetString("lblWriteAutoBlockWriteTimeout.ToolTip"));
            // 
            // spinEditorWriteAutoBlockWriteTimeout
            // 
            resources.ApplyResources(this.spinEditorWriteAutoBlockWriteTimeout, "spinEditorWriteAutoBlockWriteTimeout");
            this.spinEditorWriteAutoBlockWriteTimeout.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteTimeout.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteTimeout.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteTimeout.Name = "spinEditorWriteAutoBlockWriteTimeout";
            this.spinEditorWriteAutoBlockWriteTimeout.NullableValue = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteTimeout.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorWriteAutoBlockWriteTimeout, resources.GetString("spinEditorWriteAutoBlockWriteTimeout.ToolTip"));
            this.spinEditorWriteAutoBlockWriteTimeout.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.spinEditorWriteAutoBlockWriteTimeout.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorWriteAutoBlockWriteTimeout_ValueChanging);
            // 
            // btnSaveAndRestart
            // 
            resources.ApplyResources(this.btnSaveAndRestart, "btnSaveAndRestart");
            this.btnSaveAndRestart.Name = "btnSaveAndRestart";
            this.toolTip.SetToolTip(this.btnSaveAndRestart, resources.GetString("btnSaveAndRestart.ToolTip"));
            this.btnSaveAndRestart.Click += new System.EventHandler(this.btnSaveAndRestart_Click);
            // 
            // toggleSwitchNIOSuppressTSCheck
            // 
            resources.ApplyResources(this.toggleSwitchNIOSuppressTSCheck, "toggleSwitchNIOSuppressTSCheck");
            this.toggleSwitchNIOSuppressTSCheck.Name = "toggleSwitchNIOSuppressTSCheck";
            this.toggleSwitchNIOSuppressTSCheck.OffText = "NO";
            this.toggleSwitchNIOSuppressTSCheck.OnText = "YES";
            this.toolTip.SetToolTip(this.toggleSwitchNIOSuppressTSCheck, resources.GetString("toggleSwitchNIOSuppressTSCheck.ToolTip"));
            this.toggleSwitchNIOSuppressTSCheck.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.toggleSwitchNIOSuppressTSCheck_ValueChanging);
            // 
            // lblNIOSuppressTSCheck
            // 
            resources.ApplyResources(this.lblNIOSuppressTSCheck, "lblNIOSuppressTSCheck");
            this.lblNIOSuppressTSCheck.Name = "lblNIOSuppressTSCheck";
            this.toolTip.SetToolTip(this.lblNIOSuppressTSCheck, resources.GetString("lblNIOSuppressTSCheck.ToolTip"));
            // 
            // pnlToHostBtnSaveAndRestart
            // 
            resources.ApplyResources(this.pnlToHostBtnSaveAndRestart, "pnlToHostBtnSaveAndRestart");
            this.pnlToHostBtnSaveAndRestart.Controls.Add(this.btnSaveAndRestart);
            this.pnlToHostBtnSaveAndRestart.Name = "pnlToHostBtnSaveAndRestart";
            this.toolTip.SetToolTip(this.pnlToHostBtnSaveAndRestart, resources.GetString("pnlToHostBtnSaveAndRestart.ToolTip"));
            // 
            // lblDataBlockScansPerSec
            // 
            resources.ApplyResources(this.lblDataBlockScansPerSec, "lblDataBlockScansPerSec");
            this.lblDataBlockScansPerSec.Name = "lblDataBlockScansPerSec";
            this.toolTip.SetToolTip(this.lblDataBlockScansPerSec, resources.GetString("lblDataBlockScansPerSec.ToolTip"));
            // 
            // spinEditorDataBlockScansPerSec
            // 
            resources.ApplyResources(this.spinEditorDataBlockScansPerSec, "spinEditorDataBlockScansPerSec");
            this.spinEditorDataBlockScansPerSec.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spinEditorDataBlockScansPerSec.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.spinEditorDataBlockScansPerSec.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spinEditorDataBlockScansPerSec.Name = "spinEditorDataBlockScansPerSec";
            this.spinEditorDataBlockScansPerSec.NullableValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorDataBlockScansPerSec.TabStop = false;
            this.toolTip.SetToolTip(this.spinEditorDataBlockScansPerSec, resources.GetString("spinEditorDataBlockScansPerSec.ToolTip"));
            this.spinEditorDataBlockScansPerSec.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditorDataBlockScansPerSec.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorDataBlockScansPerSec_ValueChanging);
            // 
            // CICSUserControlOptionsSetupAdvanced
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSUserControlOptionsSetupAdvanced";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            this.pnlBase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbColorSample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServerRedAlarming)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchServerShowWindow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchServerRedAlarming)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServerShowWindow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServerAutoStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchServerAutoStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorDataBlockGapMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockMaxGap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockAutoCreate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchDataBlockAutoCreate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNIOValidFloat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIOSimulationMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNIOSimulationMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIOValidFloat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteAutoBlockWriteDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteLoadAlarmLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteLoadWarnLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteAutoBlockWriteDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteLoadWarnLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteLoadAlarmLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorMiscShMemSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMiscShMemSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlock)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIO)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteOperation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMisc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblWriteAutoBlockWriteTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorWriteAutoBlockWriteTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSaveAndRestart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toggleSwitchNIOSuppressTSCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNIOSuppressTSCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlToHostBtnSaveAndRestart)).EndInit();
            this.pnlToHostBtnSaveAndRestart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lblDataBlockScansPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorDataBlockScansPerSec)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
