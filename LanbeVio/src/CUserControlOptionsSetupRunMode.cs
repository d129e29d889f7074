/*
 * Shows, read-only, whether the driver runs as a service or as a user process and its current
 * runtime mode. Both texts are read from parentInterface.ICSDrv each time the page is initialized,
 * and the page has no save button.
 */
using ICSForms;
using LanbeVio.Properties;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// How the driver runs: as a service or as a user process, and its runtime mode.
    /// </summary>
    public class CUserControlOptionsSetupRunMode : CUserControlOptionsPage
    {
        private readonly RadTextBox txtRunningAs;
        private readonly RadTextBox txtRuntimeMode;

        public CUserControlOptionsSetupRunMode(IParentInterface parentInterface)
            : base(parentInterface, "Run mode", false)
        {
            this.txtRunningAs = AddRow("Driver runs", new RadTextBox { ReadOnly = true });
            this.txtRuntimeMode = AddRow("Runtime mode", new RadTextBox { ReadOnly = true });
            // Runs after both rows are added because it walks the controls pnlBase holds at call
            // time. A row added after this call would keep the default background.
            ApplyReadOnlyTextboxTheme();
        }

        public override void Initialize(bool areWeRunningElevated)
        {
            base.Initialize(areWeRunningElevated);
            this.txtRunningAs.Text = parentInterface.ICSDrv.IsRunningAsService ? Strings.DriverIsRunningAsService : Strings.DriverIsRunningAsUserProcess;
            // GetPropertyValue is called with an expression naming RuntimeModeCur before that
            // property is read on the next line.
            parentInterface.ICSDrv.GetPropertyValue(() => parentInterface.ICSDrv.RuntimeModeCur);
            this.txtRuntimeMode.Text = parentInterface.ICSDrv.RuntimeModeCur;
        }
    }
}
