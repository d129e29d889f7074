/*
 * Shows the statistics of a polled channel in a WinForms user control that extends a common
 * channel-statistics control. The constructor adds read-only text boxes and their labels to the
 * controls the base provides. AddHelpControls lets the base register its own help first, then maps
 * each new label and box to a help sub-key under one topic built from the caller's postfix.
 * ProcessStatisticsObject lets the base fill its fields first and then, only for ReadStatistics
 * requests, copies the polled channel's counters into the boxes. Dispose releases the designer
 * container before the base cleans up.
 */
#region using

using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSClassLibrary;
using ICSDrvClassLibrary;

#endregion

namespace LanbeVio.ChannelForms
{
    /// <summary>
    /// Subclasses can read the protected boxes and labels declared below; the others are reachable
    /// only inside this class.
    /// </summary>
    public class CUserControlChanStat_Polled : CUserControlChanStat_Common
    {
        // make this control useful in designer
        public CUserControlChanStat_Polled()
            : base()
        {
            // Runs after the base constructor, so the inherited separators and device, block and
            // connection controls already exist when InitializeComponent wraps them in
            // BeginInit/EndInit and reorders them with SetChildIndex.
            InitializeComponent();
        }

        /// <summary>
        /// Remember controls and help topic to help in case F1 is pressed
        /// This will overwrite the standard behaviour (parents are not browsed for help topics)
        /// </summary>
        /// <param name="topicPostfix">Specific topic for child</param>
        public override void AddHelpControls(string topicPostfix)
        {
            // Called first so the inherited controls are registered before this class adds its
            // own.
            base.AddHelpControls(topicPostfix);

            // Register topic and topic controls to help handler 
            string helpTopic = "Channel_Statistics_" + topicPostfix;

            // Each label and its text box share one sub-key, so F1 on either opens the same entry.
            // The keys are controls, and a control listed twice would make the initializer throw.
            Dictionary<Control, string> helpControls = new Dictionary<Control, string>
            {
                { txtStatRequests, "REQUESTS" },
                { lblStatRequests, "REQUESTS" },

                { txtStatResponses, "RESPONSES" },
                { lblStatResponses, "RESPONSES" },

                { txtStatTimeouts, "TIMEOUTS" },
                { lblStatTimeouts, "TIMEOUTS" },

                { txtStatRetries, "RETRIES" },
                { lblStatRetries, "RETRIES" },

                { txtStatErrors, "ERRORS" },
                { lblStatErrors, "ERRORS" },

                { txtStatOverruns, "OVERRUNS" },
                { lblStatOverruns, "OVERRUNS" },

                { txtStatDemandedBytes, "DEMANDED_BYTES" },
                { lblStatDemandedBytes, "DEMANDED_BYTES" },

                { txtStatTelesPerSec, "TELEGRAMS_SECOND" },
                { lblStatTelesPerSec, "TELEGRAMS_SECOND" },

                { txtStatBytesPerSec, "BYTES_SECONDS" },
                { lblStatBytesPerSec, "BYTES_SECONDS" },

                { txtStatPendWriteReqCur, "PENDING_WRITE_REQUESTS" },
                { lblStatPendWriteReqCur, "PENDING_WRITE_REQUESTS" },

                { txtStatPendWriteReqMax, "MAX" },
                { lblStatPendWriteReqMax, "MAX" },
            };

            // Registers everything with the static help handler under the combined topic.
            ICSForms.CHelpHandler.AddHelpControls(helpTopic, helpControls);
        }

        /// <summary>
        /// Expects icsDrvObject to be a CICSDrvChannelPolled. Each `as` cast yields null for any
        /// other type, and reading a member through it then throws.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            // Base Call
            base.ProcessStatisticsObject(icsDrvObject, requestType);

            // Other request types get only the base handling and leave these boxes unchanged.
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
                txtStatRequests.Text = (icsDrvObject as CICSDrvChannelPolled).MsgTransmitCount.ToString();
                txtStatResponses.Text = (icsDrvObject as CICSDrvChannelPolled).MsgReceiveCount.ToString();
                txtStatTimeouts.Text = (icsDrvObject as CICSDrvChannelPolled).MsgTimeoutCount.ToString();
                txtStatRetries.Text = (icsDrvObject as CICSDrvChannelPolled).MsgRetryCount.ToString();
                txtStatErrors.Text = (icsDrvObject as CICSDrvChannelPolled).MsgErrorCount.ToString();
                txtStatOverruns.Text = (icsDrvObject as CICSDrvChannelPolled).PollOverrunCount.ToString();
                txtStatDemandedBytes.Text = (icsDrvObject as CICSDrvChannelPolled).CurrReqBytes.ToString();
                // The zero case is handled on its own because the "#" format used below writes
                // nothing at all for zero.
                if ((icsDrvObject as CICSDrvChannelPolled).TelesPerSecond == 0)
                {
                    txtStatTelesPerSec.Text = "0";
                }
                else if (((icsDrvObject as CICSDrvChannelPolled).TelesPerSecond > 0) && ((icsDrvObject as CICSDrvChannelPolled).TelesPerSecond < 1))
                {
                    // A value between 0 and 1 keeps one decimal. For example, 0.46 shows "0.5",
                    // and 0.04 rounds to "0".
                    txtStatTelesPerSec.Text = (icsDrvObject as CICSDrvChannelPolled).TelesPerSecond.ToString("0.#");
                }
                else
                {
                    // Values of 1 or more are rounded to whole numbers, so 12.6 shows "13".
                    // Negative values also take this branch, and -2.3 shows "-2".
                    txtStatTelesPerSec.Text = (icsDrvObject as CICSDrvChannelPolled).TelesPerSecond.ToString("#");
                }
                txtStatBytesPerSec.Text = (icsDrvObject as CICSDrvChannelPolled).BytesPerSecond.ToString();
                // Shows the current count of pending write requests, and the next line shows its
                // maximum.
                txtStatPendWriteReqCur.Text = (icsDrvObject as CICSDrvChannelPolled).PendingWritesCurr.ToString();
                txtStatPendWriteReqMax.Text = (icsDrvObject as CICSDrvChannelPolled).PendingWritesMax.ToString();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is created only when the designer adds components. It is disposed only
            // on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Called last, so the base releases its own resources after this class has released
            // the container.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CUserControlChanStat_Polled));
            this.txtStatOverruns = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatErrors = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatRetries = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatTimeouts = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatResponses = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatTelesPerSec = new Telerik.WinControls.UI.RadLabel();
            this.txtStatBytesPerSec = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatBytesPerSec = new Telerik.WinControls.UI.RadLabel();
            this.txtStatTelesPerSec = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatDemandedBytes = new Telerik.WinControls.UI.RadLabel();
            this.txtStatDemandedBytes = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatOverruns = new Telerik.WinControls.UI.RadLabel();
            this.lblStatErrors = new Telerik.WinControls.UI.RadLabel();
            this.lblStatRetries = new Telerik.WinControls.UI.RadLabel();
            this.lblStatTimeouts = new Telerik.WinControls.UI.RadLabel();
            this.lblStatResponses = new Telerik.WinControls.UI.RadLabel();
            this.txtStatRequests = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatRequests = new Telerik.WinControls.UI.RadLabel();
            this.txtStatPendWriteReqCur = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatPendWriteReqMax = new Telerik.WinControls.UI.RadLabel();
            this.txtStatPendWriteReqMax = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatPendWriteReqCur = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnEstablished)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnEstablished)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTelesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatBytesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatBytesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTelesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).BeginInit();
            this.SuspendLayout();
            // 
            // txtStatOverruns
            // 
            resources.ApplyResources(this.txtStatOverruns, "txtStatOverruns");
            this.txtStatOverruns.Name = "txtStatOverruns";
            this.txtStatOverruns.ReadOnly = true;
            // 
            // txtStatErrors
            // 
            resources.ApplyResources(this.txtStatErrors, "txtStatErrors");
            this.txtStatErrors.Name = "txtStatErrors";
            this.txtStatErrors.ReadOnly = true;
            // 
            // txtStatRetries
            // 
            resources.ApplyResources(this.txtStatRetries, "txtStatRetries");
            this.txtStatRetries.Name = "txtStatRetries";
            this.txtStatRetries.ReadOnly = true;
            // 
            // txtStatTimeouts
            // 
            resources.ApplyResources(this.txtStatTimeouts, "txtStatTimeouts");
            this.txtStatTimeouts.Name = "txtStatTimeouts";
            this.txtStatTimeouts.ReadOnly = true;
            // 
            // txtStatResponses
            // 
            resources.ApplyResources(this.txtStatResponses, "txtStatResponses");
            this.txtStatResponses.Name = "txtStatResponses";
            this.txtStatResponses.ReadOnly = true;
            // 
            // lblStatTelesPerSec
            // 
            resources.ApplyResources(this.lblStatTelesPerSec, "lblStatTelesPerSec");
            this.lblStatTelesPerSec.Name = "lblStatTelesPerSec";
            // 
            // txtStatBytesPerSec
            // 
            resources.ApplyResources(this.txtStatBytesPerSec, "txtStatBytesPerSec");
            this.txtStatBytesPerSec.Name = "txtStatBytesPerSec";
            this.txtStatBytesPerSec.ReadOnly = true;
            // 
            // lblStatBytesPerSec
            // 
            resources.ApplyResources(this.lblStatBytesPerSec, "lblStatBytesPerSec");
            this.lblStatBytesPerSec.Name = "lblStatBytesPerSec";
            // 
            // txtStatTelesPerSec
            // 
            resources.ApplyResources(this.txtStatTelesPerSec, "txtStatTelesPerSec");
            this.txtStatTelesPerSec.Name = "txtStatTelesPerSec";
            this.txtStatTelesPerSec.ReadOnly = true;
            // 
            // lblStatDemandedBytes
            // 
            resources.ApplyResources(this.lblStatDemandedBytes, "lblStatDemandedBytes");
            this.lblStatDemandedBytes.Name = "lblStatDemandedBytes";
            // 
            // txtStatDemandedBytes
            // 
            resources.ApplyResources(this.txtStatDemandedBytes, "txtStatDemandedBytes");
            this.txtStatDemandedBytes.Name = "txtStatDemandedBytes";
            this.txtStatDemandedBytes.ReadOnly = true;
            // 
            // lblStatOverruns
            // 
            resources.ApplyResources(this.lblStatOverruns, "lblStatOverruns");
            this.lblStatOverruns.Name = "lblStatOverruns";
            // 
            // lblStatErrors
            // 
            resources.ApplyResources(this.lblStatErrors, "lblStatErrors");
            this.lblStatErrors.Name = "lblStatErrors";
            // 
            // lblStatRetries
            // 
            resources.ApplyResources(this.lblStatRetries, "lblStatRetries");
            this.lblStatRetries.Name = "lblStatRetries";
            // 
            // lblStatTimeouts
            // 
            resources.ApplyResources(this.lblStatTimeouts, "lblStatTimeouts");
            this.lblStatTimeouts.Name = "lblStatTimeouts";
            // 
            // lblStatResponses
            // 
            resources.ApplyResources(this.lblStatResponses, "lblStatResponses");
            this.lblStatResponses.Name = "lblStatResponses";
            // 
            // txtStatRequests
            // 
            resources.ApplyResources(this.txtStatRequests, "txtStatRequests");
            this.txtStatRequests.Name = "txtStatRequests";
            this.txtStatRequests.ReadOnly = true;
            // 
            // lblStatRequests
            // 
            resources.ApplyResources(this.lblStatRequests, "lblStatRequests");
            this.lblStatRequests.Name = "lblStatRequests";
            // 
            // txtStatPendWriteReqCur
            // 
            resources.ApplyResources(this.txtStatPendWriteReqCur, "txtStatPendWriteReqCur");
            this.txtStatPendWriteReqCur.Name = "txtStatPendWriteReqCur";
            this.txtStatPendWriteReqCur.ReadOnly = true;
            // 
            // lblStatPendWriteReqMax
            // 
            resources.ApplyResources(this.lblStatPendWriteReqMax, "lblStatPendWriteReqMax");
            this.lblStatPendWriteReqMax.Name = "lblStatPendWriteReqMax";
            // 
            // txtStatPendWriteReqMax
            // 
            resources.ApplyResources(this.txtStatPendWriteReqMax, "txtStatPendWriteReqMax");
            this.txtStatPendWriteReqMax.Name = "txtStatPendWriteReqMax";
            this.txtStatPendWriteReqMax.ReadOnly = true;
            // 
            // lblStatPendWriteReqCur
            // 
            resources.ApplyResources(this.lblStatPendWriteReqCur, "lblStatPendWriteReqCur");
            this.lblStatPendWriteReqCur.Name = "lblStatPendWriteReqCur";
            // 
            // CUserControlChanStat_Polled
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtStatPendWriteReqCur);
            this.Controls.Add(this.txtStatOverruns);
            this.Controls.Add(this.lblStatPendWriteReqCur);
            this.Controls.Add(this.lblStatPendWriteReqMax);
            this.Controls.Add(this.txtStatErrors);
            this.Controls.Add(this.txtStatPendWriteReqMax);
            this.Controls.Add(this.txtStatRetries);
            this.Controls.Add(this.txtStatTimeouts);
            this.Controls.Add(this.txtStatResponses);
            this.Controls.Add(this.lblStatTelesPerSec);
            this.Controls.Add(this.txtStatBytesPerSec);
            this.Controls.Add(this.lblStatBytesPerSec);
            this.Controls.Add(this.txtStatTelesPerSec);
            this.Controls.Add(this.lblStatDemandedBytes);
            this.Controls.Add(this.txtStatDemandedBytes);
            this.Controls.Add(this.lblStatOverruns);
            this.Controls.Add(this.lblStatErrors);
            this.Controls.Add(this.lblStatRetries);
            this.Controls.Add(this.lblStatTimeouts);
            this.Controls.Add(this.lblStatResponses);
            this.Controls.Add(this.txtStatRequests);
            this.Controls.Add(this.lblStatRequests);
            this.Name = "CUserControlChanStat_Polled";
            this.Controls.SetChildIndex(this.separator4, 0);
            this.Controls.SetChildIndex(this.lblStatNoOfBlocks, 0);
            this.Controls.SetChildIndex(this.lblStatConnEstablished, 0);
            this.Controls.SetChildIndex(this.txtStatNoOfDevices, 0);
            this.Controls.SetChildIndex(this.lblStatNoOfDevices, 0);
            this.Controls.SetChildIndex(this.txtStatNoOfBlocks, 0);
            this.Controls.SetChildIndex(this.txtStatConnEstablished, 0);
            this.Controls.SetChildIndex(this.separator5, 0);
            this.Controls.SetChildIndex(this.lblStatRequests, 0);
            this.Controls.SetChildIndex(this.txtStatRequests, 0);
            this.Controls.SetChildIndex(this.lblStatResponses, 0);
            this.Controls.SetChildIndex(this.lblStatTimeouts, 0);
            this.Controls.SetChildIndex(this.lblStatRetries, 0);
            this.Controls.SetChildIndex(this.lblStatErrors, 0);
            this.Controls.SetChildIndex(this.lblStatOverruns, 0);
            this.Controls.SetChildIndex(this.txtStatDemandedBytes, 0);
            this.Controls.SetChildIndex(this.lblStatDemandedBytes, 0);
            this.Controls.SetChildIndex(this.txtStatTelesPerSec, 0);
            this.Controls.SetChildIndex(this.lblStatBytesPerSec, 0);
            this.Controls.SetChildIndex(this.txtStatBytesPerSec, 0);
            this.Controls.SetChildIndex(this.lblStatTelesPerSec, 0);
            this.Controls.SetChildIndex(this.txtStatResponses, 0);
            this.Controls.SetChildIndex(this.txtStatTimeouts, 0);
            this.Controls.SetChildIndex(this.txtStatRetries, 0);
            this.Controls.SetChildIndex(this.txtStatPendWriteReqMax, 0);
            this.Controls.SetChildIndex(this.txtStatErrors, 0);
            this.Controls.SetChildIndex(this.lblStatPendWriteReqMax, 0);
            this.Controls.SetChildIndex(this.lblStatPendWriteReqCur, 0);
            this.Controls.SetChildIndex(this.txtStatOverruns, 0);
            this.Controls.SetChildIndex(this.txtStatPendWriteReqCur, 0);
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnEstablished)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnEstablished)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTelesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatBytesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatBytesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTelesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadTextBox txtStatOverruns;
        protected Telerik.WinControls.UI.RadTextBox txtStatErrors;
        protected Telerik.WinControls.UI.RadTextBox txtStatRetries;
        protected Telerik.WinControls.UI.RadTextBox txtStatTimeouts;
        private Telerik.WinControls.UI.RadTextBox txtStatResponses;
        private Telerik.WinControls.UI.RadLabel lblStatDemandedBytes;
        private Telerik.WinControls.UI.RadTextBox txtStatDemandedBytes;
        private Telerik.WinControls.UI.RadLabel lblStatOverruns;
        protected Telerik.WinControls.UI.RadLabel lblStatErrors;
        protected Telerik.WinControls.UI.RadLabel lblStatRetries;
        protected Telerik.WinControls.UI.RadLabel lblStatTimeouts;
        private Telerik.WinControls.UI.RadLabel lblStatResponses;
        private Telerik.WinControls.UI.RadTextBox txtStatRequests;
        private Telerik.WinControls.UI.RadLabel lblStatRequests;
        protected Telerik.WinControls.UI.RadTextBox txtStatPendWriteReqCur;
        protected Telerik.WinControls.UI.RadLabel lblStatPendWriteReqMax;
        protected Telerik.WinControls.UI.RadTextBox txtStatPendWriteReqMax;
        protected Telerik.WinControls.UI.RadLabel lblStatPendWriteReqCur;
        protected Telerik.WinControls.UI.RadLabel lblStatTelesPerSec;
        protected Telerik.WinControls.UI.RadTextBox txtStatBytesPerSec;
        protected Telerik.WinControls.UI.RadLabel lblStatBytesPerSec;
        protected Telerik.WinControls.UI.RadTextBox txtStatTelesPerSec;
        #region Attributes

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
