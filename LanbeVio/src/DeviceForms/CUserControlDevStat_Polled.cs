/*
 * Shows the statistics of a polled device on a tab page, adding request, response, error,
 * throughput and pending-write fields to the common statistics control it extends. The constructor
 * builds the added controls. AddHelpControls lets the base class register its help routings, then
 * links each new label and textbox to a help topic. ProcessStatisticsObject lets the base class
 * fill the common fields first, then copies the polled counters into read-only textboxes, but only
 * for statistics-read requests. Dispose releases the designer container before handing off to the
 * base class.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace LanbeVio.DeviceForms
{
    /// <summary>
    /// User interface tabpage - Statistics of a polled device
    /// </summary>
    public class CUserControlDevStat_Polled : CUserControlDevStat_Common
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CUserControlDevStat_Polled()
        {
            // Creates the added controls and assigns their fields; AddHelpControls and
            // ProcessStatisticsObject dereference those fields, so this must run before either is
            // called.
            InitializeComponent();
        }

        /// <summary>
        /// Add help topic id routings for custom controls.
        /// </summary>
        /// <param name="topicPostfix">String that is added at the end of the topic id (name of the help topic).</param>
        public override void AddHelpControls(string topicPostfix)
        {
            //first call the corresponding method of the base class in order to get the common help controls
            base.AddHelpControls(topicPostfix);

            // Topic id is the fixed prefix plus the caller's postfix, e.g. postfix "X" gives
            // "Device_Statistics_X". Each label shares its textbox's key, so both controls lead to
            // the same help entry.
            string topicNames = "Device_Statistics_" + topicPostfix;
            ICSForms.CHelpHandler.AddHelpControls(topicNames, new Dictionary<Control, string>
            {
                { txtStatRequests, "REQUESTS"},
                { lblStatRequests, "REQUESTS"},

                { txtStatResponses, "RESPONSES"},
                { lblStatResponses, "RESPONSES"},

                { txtStatTimeouts, "TIMEOUTS"},
                { lblStatTimeouts, "TIMEOUTS"},

                { txtStatRetries, "RETRIES"},
                { lblStatRetries, "RETRIES"},

                { txtStatErrors, "ERRORS"},
                { lblStatErrors, "ERRORS"},

                { txtStatOverruns, "OVERRUNS"},
                { lblStatOverruns, "OVERRUNS"},

                { txtStatDemandedBytes, "DEMANDED_BYTES"},
                { lblStatDemandedBytes, "DEMANDED_BYTES"},

                { txtStatTelesPerSec, "TELEGRAMS_SECOND"},
                { lblStatTelesPerSec, "TELEGRAMS_SECOND"},

                { txtStatBytesPerSec, "BYTES_SECOND"},
                { lblStatBytesPerSec, "BYTES_SECOND"},

                { txtStatPendWriteReqCur, "PENDING_WRITE_REQUESTS"},
                { lblStatPendWriteReqCur, "PENDING_WRITE_REQUESTS"},
                { txtStatPendWriteReqMax, "MAX"},
                { lblStatPendWriteReqMax, "MAX"},
            }
            );
        }

        /// <summary>
        /// Process a CICSDrvObjectBase derived object containing the statistics information in a device view.
        /// </summary>
        /// <param name="icsDrvObject">Network object.</param>
        /// <param name="requestType">Type of the request.</param>
        public override void ProcessStatisticsObject(ICSDrvClassLibrary.CICSDrvObjectBase icsDrvObject,
                                                      CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            // The base call runs first and for every request type, so the common fields are
            // updated even when the branch below is skipped.
            base.ProcessStatisticsObject(icsDrvObject, requestType);

            // For any other request type the polled fields keep whatever values they last showed.
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
                // The `as` cast yields null when the object is not a CICSDrvDevicePolled, and
                // reading a member of null throws NullReferenceException. Every read statistics
                // call therefore needs an object of that type.
                txtStatRequests.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).MsgTransmitCount).ToString();

                txtStatResponses.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).MsgReceiveCount).ToString();

                txtStatTimeouts.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).MsgTimeoutCount).ToString();

                txtStatRetries.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).MsgRetryCount).ToString();

                txtStatErrors.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).MsgErrorCount).ToString();

                txtStatOverruns.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).PollOverrunCount).ToString();

                txtStatDemandedBytes.Text = ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).ReqBytesCurr).ToString();

                // Telegrams per second
                if ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).TelesPerSecond == 0.0)
                {
                    // Zero gets an explicit "0" because the custom format "#" renders zero as an
                    // empty string, which would leave the box blank.
                    txtStatTelesPerSec.Text = "0";
                }
                else if ((icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).TelesPerSecond > 0.0 && (icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).TelesPerSecond < 1.0)
                {
                    // Rates strictly between 0 and 1 keep one decimal with a leading zero, e.g.
                    // 0.46 shows "0.5" instead of being rounded away by "#".
                    txtStatTelesPerSec.Text = (icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).TelesPerSecond.ToString("0.#");
                }
                else
                {
                    // Rates of 1 or more, and any negative rate, are rounded to a whole number
                    // with no decimals, e.g. 12.6 shows "13".
                    txtStatTelesPerSec.Text = (icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).TelesPerSecond.ToString("#");
                }

                // Uses the default ToString, so this rate is not rounded the way the telegram rate
                // is.
                txtStatBytesPerSec.Text = (icsDrvObject as ICSDrvClassLibrary.CICSDrvDevicePolled).BytesPerSecond.ToString();

                // The pending-write counters are read through the CICSDrvDevice type. The same
                // object must also be of that type, or this cast gives null and the read throws.
                txtStatPendWriteReqCur.Text = (icsDrvObject as ICSDrvClassLibrary.CICSDrvDevice).PendingWritesCurr.ToString();
                txtStatPendWriteReqMax.Text = (icsDrvObject as ICSDrvClassLibrary.CICSDrvDevice).PendingWritesMax.ToString();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose and only if it was created.
            // base.Dispose runs in every case so the inherited controls are released too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(CUserControlDevStat_Polled));
            this.lblStatTelesPerSec = new Telerik.WinControls.UI.RadLabel();
            this.txtStatBytesPerSec = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatBytesPerSec = new Telerik.WinControls.UI.RadLabel();
            this.txtStatTelesPerSec = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatDemandedBytes = new Telerik.WinControls.UI.RadLabel();
            this.txtStatDemandedBytes = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatOverruns = new Telerik.WinControls.UI.RadLabel();
            this.txtStatOverruns = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatErrors = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatRetries = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatTimeouts = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatRequests = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatResponses = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatErrors = new Telerik.WinControls.UI.RadLabel();
            this.lblStatRetries = new Telerik.WinControls.UI.RadLabel();
            this.lblStatTimeouts = new Telerik.WinControls.UI.RadLabel();
            this.lblStatResponses = new Telerik.WinControls.UI.RadLabel();
            this.lblStatRequests = new Telerik.WinControls.UI.RadLabel();
            this.txtStatPendWriteReqCur = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatPendWriteReqMax = new Telerik.WinControls.UI.RadLabel();
            this.txtStatPendWriteReqMax = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatPendWriteReqCur = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnStateNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnStateText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDeviceInUse)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnStateClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnStateNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnStateClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnStateText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStatSwitchedDueToCommError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDeviceInUse)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnectionError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorConnectionError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorStatVertLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTelesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatBytesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatBytesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTelesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatTelesPerSec
            // 
            componentResourceManager.ApplyResources(this.lblStatTelesPerSec, "lblStatTelesPerSec");
            this.lblStatTelesPerSec.Name = "lblStatTelesPerSec";
            // 
            // txtStatBytesPerSec
            // 
            componentResourceManager.ApplyResources(this.txtStatBytesPerSec, "txtStatBytesPerSec");
            this.txtStatBytesPerSec.Name = "txtStatBytesPerSec";
            this.txtStatBytesPerSec.ReadOnly = true;
            // 
            // lblStatBytesPerSec
            // 
            componentResourceManager.ApplyResources(this.lblStatBytesPerSec, "lblStatBytesPerSec");
            this.lblStatBytesPerSec.Name = "lblStatBytesPerSec";
            // 
            // txtStatTelesPerSec
            // 
            componentResourceManager.ApplyResources(this.txtStatTelesPerSec, "txtStatTelesPerSec");
            this.txtStatTelesPerSec.Name = "txtStatTelesPerSec";
            this.txtStatTelesPerSec.ReadOnly = true;
            // 
            // lblStatDemandedBytes
            // 
            componentResourceManager.ApplyResources(this.lblStatDemandedBytes, "lblStatDemandedBytes");
            this.lblStatDemandedBytes.Name = "lblStatDemandedBytes";
            // 
            // txtStatDemandedBytes
            // 
            componentResourceManager.ApplyResources(this.txtStatDemandedBytes, "txtStatDemandedBytes");
            this.txtStatDemandedBytes.Name = "txtStatDemandedBytes";
            this.txtStatDemandedBytes.ReadOnly = true;
            // 
            // lblStatOverruns
            // 
            componentResourceManager.ApplyResources(this.lblStatOverruns, "lblStatOverruns");
            this.lblStatOverruns.Name = "lblStatOverruns";
            // 
            // txtStatOverruns
            // 
            componentResourceManager.ApplyResources(this.txtStatOverruns, "txtStatOverruns");
            this.txtStatOverruns.Name = "txtStatOverruns";
            this.txtStatOverruns.ReadOnly = true;
            // 
            // txtStatErrors
            // 
            componentResourceManager.ApplyResources(this.txtStatErrors, "txtStatErrors");
            this.txtStatErrors.Name = "txtStatErrors";
            this.txtStatErrors.ReadOnly = true;
            // 
            // txtStatRetries
            // 
            componentResourceManager.ApplyResources(this.txtStatRetries, "txtStatRetries");
            this.txtStatRetries.Name = "txtStatRetries";
            this.txtStatRetries.ReadOnly = true;
            // 
            // txtStatTimeouts
            // 
            componentResourceManager.ApplyResources(this.txtStatTimeouts, "txtStatTimeouts");
            this.txtStatTimeouts.Name = "txtStatTimeouts";
            this.txtStatTimeouts.ReadOnly = true;
            // 
            // txtStatRequests
            // 
            componentResourceManager.ApplyResources(this.txtStatRequests, "txtStatRequests");
            this.txtStatRequests.Name = "txtStatRequests";
            this.txtStatRequests.ReadOnly = true;
            // 
            // txtStatResponses
            // 
            componentResourceManager.ApplyResources(this.txtStatResponses, "txtStatResponses");
            this.txtStatResponses.Name = "txtStatResponses";
            this.txtStatResponses.ReadOnly = true;
            // 
            // lblStatErrors
            // 
            componentResourceManager.ApplyResources(this.lblStatErrors, "lblStatErrors");
            this.lblStatErrors.Name = "lblStatErrors";
            // 
            // lblStatRetries
            // 
            componentResourceManager.ApplyResources(this.lblStatRetries, "lblStatRetries");
            this.lblStatRetries.Name = "lblStatRetries";
            // 
            // lblStatTimeouts
            // 
            componentResourceManager.ApplyResources(this.lblStatTimeouts, "lblStatTimeouts");
            this.lblStatTimeouts.Name = "lblStatTimeouts";
            // 
            // lblStatResponses
            // 
            componentResourceManager.ApplyResources(this.lblStatResponses, "lblStatResponses");
            this.lblStatResponses.Name = "lblStatResponses";
            // 
            // lblStatRequests
            // 
            componentResourceManager.ApplyResources(this.lblStatRequests, "lblStatRequests");
            this.lblStatRequests.Name = "lblStatRequests";
            // 
            // txtStatPendWriteReqCur
            // 
            componentResourceManager.ApplyResources(this.txtStatPendWriteReqCur, "txtStatPendWriteReqCur");
            this.txtStatPendWriteReqCur.Name = "txtStatPendWriteReqCur";
            this.txtStatPendWriteReqCur.ReadOnly = true;
            // 
            // lblStatPendWriteReqMax
            // 
            componentResourceManager.ApplyResources(this.lblStatPendWriteReqMax, "lblStatPendWriteReqMax");
            this.lblStatPendWriteReqMax.Name = "lblStatPendWriteReqMax";
            // 
            // txtStatPendWriteReqMax
            // 
            componentResourceManager.ApplyResources(this.txtStatPendWriteReqMax, "txtStatPendWriteReqMax");
            this.txtStatPendWriteReqMax.Name = "txtStatPendWriteReqMax";
            this.txtStatPendWriteReqMax.ReadOnly = true;
            // 
            // lblStatPendWriteReqCur
            // 
            componentResourceManager.ApplyResources(this.lblStatPendWriteReqCur, "lblStatPendWriteReqCur");
            this.lblStatPendWriteReqCur.Name = "lblStatPendWriteReqCur";
            // 
            // CUserControlDevStat_Polled
            // 
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtStatPendWriteReqCur);
            this.Controls.Add(this.lblStatPendWriteReqMax);
            this.Controls.Add(this.txtStatPendWriteReqMax);
            this.Controls.Add(this.lblStatPendWriteReqCur);
            this.Controls.Add(this.lblStatTelesPerSec);
            this.Controls.Add(this.txtStatBytesPerSec);
            this.Controls.Add(this.lblStatBytesPerSec);
            this.Controls.Add(this.txtStatTelesPerSec);
            this.Controls.Add(this.lblStatDemandedBytes);
            this.Controls.Add(this.txtStatDemandedBytes);
            this.Controls.Add(this.lblStatOverruns);
            this.Controls.Add(this.txtStatOverruns);
            this.Controls.Add(this.txtStatErrors);
            this.Controls.Add(this.txtStatRetries);
            this.Controls.Add(this.txtStatTimeouts);
            this.Controls.Add(this.txtStatRequests);
            this.Controls.Add(this.txtStatResponses);
            this.Controls.Add(this.lblStatErrors);
            this.Controls.Add(this.lblStatRetries);
            this.Controls.Add(this.lblStatTimeouts);
            this.Controls.Add(this.lblStatResponses);
            this.Controls.Add(this.lblStatRequests);
            this.Name = "CUserControlDevStat_Polled";
            this.Controls.SetChildIndex(this.separatorConnectionError, 0);
            this.Controls.SetChildIndex(this.lblStatConnectionError, 0);
            this.Controls.SetChildIndex(this.separatorStatVertLeft, 0);
            this.Controls.SetChildIndex(this.lblStatNoOfBlocks, 0);
            this.Controls.SetChildIndex(this.lblStatDeviceInUse, 0);
            this.Controls.SetChildIndex(this.cbStatSwitchedDueToCommError, 0);
            this.Controls.SetChildIndex(this.lblStatConnStateText, 0);
            this.Controls.SetChildIndex(this.lblStatConnStateClass, 0);
            this.Controls.SetChildIndex(this.lblStatConnStateNum, 0);
            this.Controls.SetChildIndex(this.txtStatConnStateClass, 0);
            this.Controls.SetChildIndex(this.txtStatDeviceInUse, 0);
            this.Controls.SetChildIndex(this.txtStatConnStateText, 0);
            this.Controls.SetChildIndex(this.txtStatConnStateNum, 0);
            this.Controls.SetChildIndex(this.txtStatNoOfBlocks, 0);
            this.Controls.SetChildIndex(this.lblStatRequests, 0);
            this.Controls.SetChildIndex(this.lblStatResponses, 0);
            this.Controls.SetChildIndex(this.lblStatTimeouts, 0);
            this.Controls.SetChildIndex(this.lblStatRetries, 0);
            this.Controls.SetChildIndex(this.lblStatErrors, 0);
            this.Controls.SetChildIndex(this.txtStatResponses, 0);
            this.Controls.SetChildIndex(this.txtStatRequests, 0);
            this.Controls.SetChildIndex(this.txtStatTimeouts, 0);
            this.Controls.SetChildIndex(this.txtStatRetries, 0);
            this.Controls.SetChildIndex(this.txtStatErrors, 0);
            this.Controls.SetChildIndex(this.txtStatOverruns, 0);
            this.Controls.SetChildIndex(this.lblStatOverruns, 0);
            this.Controls.SetChildIndex(this.txtStatDemandedBytes, 0);
            this.Controls.SetChildIndex(this.lblStatDemandedBytes, 0);
            this.Controls.SetChildIndex(this.txtStatTelesPerSec, 0);
            this.Controls.SetChildIndex(this.lblStatBytesPerSec, 0);
            this.Controls.SetChildIndex(this.txtStatBytesPerSec, 0);
            this.Controls.SetChildIndex(this.lblStatTelesPerSec, 0);
            this.Controls.SetChildIndex(this.lblStatPendWriteReqCur, 0);
            this.Controls.SetChildIndex(this.txtStatPendWriteReqMax, 0);
            this.Controls.SetChildIndex(this.lblStatPendWriteReqMax, 0);
            this.Controls.SetChildIndex(this.txtStatPendWriteReqCur, 0);
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnStateNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnStateText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDeviceInUse)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnStateClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnStateNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnStateClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnStateText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStatSwitchedDueToCommError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDeviceInUse)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnectionError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorConnectionError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separatorStatVertLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTelesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatBytesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatBytesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTelesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Telerik.WinControls.UI.RadLabel lblStatDemandedBytes;
        private Telerik.WinControls.UI.RadTextBox txtStatDemandedBytes;
        private Telerik.WinControls.UI.RadLabel lblStatOverruns;
        private Telerik.WinControls.UI.RadTextBox txtStatOverruns;
        /// <summary>
        /// The protected fields can be reached from classes derived from this control. The private
        /// ones are reachable only from this class.
        /// </summary>
        protected Telerik.WinControls.UI.RadTextBox txtStatErrors;
        protected Telerik.WinControls.UI.RadTextBox txtStatRetries;
        protected Telerik.WinControls.UI.RadTextBox txtStatTimeouts;
        private Telerik.WinControls.UI.RadTextBox txtStatRequests;
        private Telerik.WinControls.UI.RadTextBox txtStatResponses;
        protected Telerik.WinControls.UI.RadLabel lblStatErrors;
        protected Telerik.WinControls.UI.RadLabel lblStatRetries;
        protected Telerik.WinControls.UI.RadLabel lblStatTimeouts;
        private Telerik.WinControls.UI.RadLabel lblStatResponses;
        private Telerik.WinControls.UI.RadLabel lblStatRequests;
        protected Telerik.WinControls.UI.RadTextBox txtStatPendWriteReqCur;
        protected Telerik.WinControls.UI.RadLabel lblStatPendWriteReqMax;
        protected Telerik.WinControls.UI.RadTextBox txtStatPendWriteReqMax;
        protected Telerik.WinControls.UI.RadLabel lblStatPendWriteReqCur;
        protected Telerik.WinControls.UI.RadLabel lblStatTelesPerSec;
        protected Telerik.WinControls.UI.RadTextBox txtStatBytesPerSec;
        protected Telerik.WinControls.UI.RadLabel lblStatBytesPerSec;
        protected Telerik.WinControls.UI.RadTextBox txtStatTelesPerSec;
        /// <summary>
        /// Holds designer components that need disposal. It stays null unless one is created, which
        /// is why Dispose checks it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
