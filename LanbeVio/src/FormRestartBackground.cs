/*
 * Shows a small dialog with no control box while a worker thread stops and then starts a service
 * through the main form. For CONFIG_BY_FEW_MEMBERS that is the driver service; for the other types
 * it is the OPC UA server service. The form sets DialogResult to OK when both steps succeed and to
 * Abort otherwise, then closes itself.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ICSErrorLogger;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Waits while a service is restarted in the background and closes with OK when the restart
    /// worked, with Abort otherwise: the OPC UA server service (Server, eRestartAppToNet) or the
    /// driver with its new options (CONFIG_BY_FEW_MEMBERS).
    /// </summary>
    public class FormRestartBackground : RadForm
    {
        /// <summary>
        /// Server and eRestartAppToNet both fall to the default branch of Restart, so they do the
        /// same OPC UA service restart.
        /// </summary>
        public enum ERestartType { Server, CONFIG_BY_FEW_MEMBERS, eRestartAppToNet }

        private readonly CICSFormMain mainForm;
        private readonly ERestartType restartType;
        private readonly RadLabel lblText;

        public FormRestartBackground(ICSForms.IParentInterface parentInterface, ERestartType restartType)
        {
            // The as-cast yields null when the parent form is not a CICSFormMain. Restart then
            // returns false and the dialog closes with Abort.
            this.mainForm = parentInterface.OurParentForm as CICSFormMain;
            this.restartType = restartType;
            this.lblText = new RadLabel { Dock = DockStyle.Fill, Text = "Restarting ..." };
            this.Controls.Add(this.lblText);
            this.ClientSize = new Size(320, 60);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ControlBox = false;
            this.Shown += FormRestartBackground_Shown;
        }

        private void FormRestartBackground_Shown(object sender, EventArgs e)
        {
            // The work starts on Shown, so the dialog is visible before the blocking stop and
            // start calls. It runs off the UI thread so the form keeps painting meanwhile.
            Thread worker = new Thread(() =>
            {
                bool restarted = Restart();
                // BeginInvoke moves the result back to the UI thread, which must set DialogResult
                // and call Close.
                BeginInvoke(new Action(() =>
                {
                    DialogResult = restarted ? DialogResult.OK : DialogResult.Abort;
                    Close();
                }));
            });
            // A background thread does not keep the process alive if the application exits during
            // a restart.
            worker.IsBackground = true;
            worker.Start();
        }

        private bool Restart()
        {
            try
            {
                int lastWin32Error;
                if (mainForm == null)
                {
                    return false;
                }
                switch (restartType)
                {
                    case ERestartType.CONFIG_BY_FEW_MEMBERS:
                        // With &&, a failed stop skips the start, so the result is false.
                        return mainForm.DriverServiceStop(0, out lastWin32Error) && mainForm.DriverServiceStart();
                    default:
                        return mainForm.OPCUAServiceStop(out lastWin32Error) && mainForm.OPCUAServiceStart(out lastWin32Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and becomes false, so the dialog closes with Abort.
                CErrorLogger.LogException(ex);
                return false;
            }
        }
    }
}
