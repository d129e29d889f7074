/*
 * Shows a driver's statistics in a WinForms user control built from Telerik labels, read-only text
 * boxes and separators, whose layout and captions come from the control's resources.
 * InitializeComponent creates the controls once from the constructor, so every field is set before
 * the other methods touch it. AddHelpControls links each value box and its label to a help topic.
 * ProcessStatisticsObject, overriding the base statistics control, copies the counters of a driver
 * object into the boxes when asked to read statistics.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using ICSForms;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    public class UserControlDrvStat : BaseForms.BaseStatUserControl
    {
        private RadLabel lblStatNoOfChannels;
        private RadTextBox txtStatNoOfBytes;
        private RadTextBox txtStatRequests;
        private RadLabel lblStatRequests;
        private RadTextBox txtStatResponses;
        private RadTextBox txtStatNoOfChannels;
        private RadLabel lblStatResponses;
        private RadLabel lblStatNoOfDevices;
        private RadTextBox txtStatNoOfDevices;
        private RadLabel lblStatTotals;
        private RadSeparator seperatorStat1;
        private RadLabel lblStatPerformance;
        private RadLabel lblStatConfiguration;
        private RadSeparator seperatorStat2;
        private RadTextBox txtStatOverruns;
        private RadLabel lblStatOverruns;
        private RadTextBox txtStatNoOfBlocks;
        private RadLabel lblStatNoOfBlocks;
        private RadLabel lblStatNoOfBytes;
        private RadTextBox txtStatDemandedBytes;
        private RadLabel lblStatDemandedBytes;
        private RadSeparator seperatorStat3;
        private RadSeparator seperatorStat5;
        /// <summary>
        /// From here down the fields are protected rather than private, so a derived control can
        /// reach the rate, error, retry, timeout and pending-write boxes and labels.
        /// </summary>
        protected RadLabel lblStatTelesPerSec;
        protected RadTextBox txtStatBytesPerSec;
        protected RadLabel lblStatBytesPerSec;
        protected RadTextBox txtStatTelesPerSec;
        protected RadTextBox txtStatTimeouts;
        protected RadLabel lblStatTimeouts;
        protected RadTextBox txtStatRetries;
        protected RadLabel lblStatRetries;
        protected RadTextBox txtStatErrors;
        protected RadLabel lblStatErrors;
        protected RadLabel lblStatPendWriteReqMax;
        protected RadTextBox txtStatPendWriteReqMax;
        protected RadLabel lblStatPendWriteReqCur;
        protected RadTextBox txtStatPendWriteReqCur;
        protected RadSeparator seperatorStat4;

        /// <summary> Required designer variable. </summary>
        private IContainer components = null;

        public UserControlDrvStat()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each text box and its label are given the same topic suffix, so help for either leads to
        /// the same entry. All topics share the prefix "Server_Statistics_" plus topicPostfix; for
        /// a postfix "X" the prefix is "Server_Statistics_X". Virtual, so a derived control can
        /// register more controls.
        /// </summary>
        public virtual void AddHelpControls(string topicPostfix)
        {
            var prefix = "Server_Statistics_" + topicPostfix;
            CHelpHandler.AddHelpControls(prefix, new System.Collections.Generic.Dictionary<Control, string>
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
                { txtStatNoOfChannels, "NUM_CHANNELS" },
                { lblStatNoOfChannels, "NUM_CHANNELS" },
                { txtStatNoOfDevices, "NUM_DEVICES" },
                { lblStatNoOfDevices, "NUM_DEVICES" },
                { txtStatNoOfBlocks, "NUM_BLOCKS" },
                { lblStatNoOfBlocks, "NUM_BLOCKS" },
                { txtStatNoOfBytes, "TOTAL_DATA_BYTES" },
                { lblStatNoOfBytes, "TOTAL_DATA_BYTES" },
                { txtStatOverruns, "OVERRUNS" },
                { lblStatOverruns, "OVERRUNS" },
                { txtStatDemandedBytes, "DEMANDED_BYTES" },
                { lblStatDemandedBytes, "DEMANDED_BYTES" },
                { txtStatTelesPerSec, "TELEGRAMS_SEC" },
                { lblStatTelesPerSec, "TELEGRAMS_SEC" },
                { txtStatBytesPerSec, "BYTES_SEC" },
                { lblStatBytesPerSec, "BYTES_SEC" },
                { txtStatPendWriteReqCur, "PENDING_WRITE_REQUESTS" },
                { lblStatPendWriteReqCur, "PENDING_WRITE_REQUESTS" },
                { txtStatPendWriteReqMax, "MAXIMUM" },
                { lblStatPendWriteReqMax, "MAXIMUM" }
            });
        }

        /// <summary>
        /// Any request type other than ReadStatistics leaves every box as it was. The object is
        /// cast to CICSDrv on each line, so an object of another type throws InvalidCastException
        /// at the first assignment, and a null throws NullReferenceException there, before any box
        /// changes.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject,
            CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
                txtStatRequests.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).MsgTransmitCount.ToString();
                txtStatResponses.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).MsgReceiveCount.ToString();
                txtStatTimeouts.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).MsgTimeoutCount.ToString();
                txtStatRetries.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).MsgRetryCount.ToString();
                txtStatErrors.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).MsgErrorCount.ToString();
                txtStatOverruns.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).PollOverrunCount.ToString();
                txtStatNoOfChannels.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).ChannelCount.ToString();
                txtStatNoOfDevices.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).DeviceCount.ToString();
                txtStatNoOfBlocks.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).DataBlockCount.ToString();
                txtStatNoOfBytes.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).TotalDataBytes.ToString();
                txtStatDemandedBytes.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).CurrReqBytes.ToString();
                // The "#" custom format turns any value that rounds to zero into an empty string,
                // so zero is written as "0" and values between 0 and 1 use "0.#". For example,
                // 0.46 shows "0.5" instead of a blank box. Values of 1 or more, and negative ones,
                // fall to "#" and are rounded to a whole number, so 12.6 shows "13".
                if (((ICSDrvClassLibrary.CICSDrv)icsDrvObject).TelesPerSecond == 0.0)
                {
                    txtStatTelesPerSec.Text = @"0";
                }
                else if (((ICSDrvClassLibrary.CICSDrv)icsDrvObject).TelesPerSecond > 0.0 &&
                         ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).TelesPerSecond < 1.0)
                {
                    txtStatTelesPerSec.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).TelesPerSecond.ToString("0.#");
                }
                else
                {
                    txtStatTelesPerSec.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).TelesPerSecond.ToString("#");
                }

                // Unlike the telegram rate, this value is shown with its default ToString form and
                // no custom formatting.
                txtStatBytesPerSec.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).BytesPerSecond.ToString();
                txtStatPendWriteReqCur.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).PendingWritesCurr.ToString();
                txtStatPendWriteReqMax.Text = ((ICSDrvClassLibrary.CICSDrv)icsDrvObject).PendingWritesMax.ToString();
            }
        }

        /// <summary>
        /// The components container is only disposed on an explicit dispose and only when it is
        /// set. The base class is always disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every control is wrapped in BeginInit and EndInit, with layout suspended, so properties
        /// set in between are applied together. ApplyResources takes position, size and text from
        /// resources keyed by each control's name, so renaming a field also needs its resource keys
        /// renamed. All value boxes are read-only, and separators 4 and 5 are vertical.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserControlDrvStat));
            this.lblStatNoOfChannels = new Telerik.WinControls.UI.RadLabel();
            this.txtStatNoOfBytes = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatRequests = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatRequests = new Telerik.WinControls.UI.RadLabel();
            this.txtStatResponses = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatNoOfChannels = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatResponses = new Telerik.WinControls.UI.RadLabel();
            this.lblStatNoOfDevices = new Telerik.WinControls.UI.RadLabel();
            this.txtStatTimeouts = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatNoOfDevices = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatTimeouts = new Telerik.WinControls.UI.RadLabel();
            this.lblStatTotals = new Telerik.WinControls.UI.RadLabel();
            this.txtStatRetries = new Telerik.WinControls.UI.RadTextBox();
            this.seperatorStat1 = new Telerik.WinControls.UI.RadSeparator();
            this.lblStatRetries = new Telerik.WinControls.UI.RadLabel();
            this.lblStatTelesPerSec = new Telerik.WinControls.UI.RadLabel();
            this.txtStatErrors = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatBytesPerSec = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatErrors = new Telerik.WinControls.UI.RadLabel();
            this.lblStatPerformance = new Telerik.WinControls.UI.RadLabel();
            this.lblStatConfiguration = new Telerik.WinControls.UI.RadLabel();
            this.seperatorStat2 = new Telerik.WinControls.UI.RadSeparator();
            this.txtStatOverruns = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatOverruns = new Telerik.WinControls.UI.RadLabel();
            this.lblStatPendWriteReqMax = new Telerik.WinControls.UI.RadLabel();
            this.txtStatNoOfBlocks = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatPendWriteReqMax = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatNoOfBlocks = new Telerik.WinControls.UI.RadLabel();
            this.lblStatPendWriteReqCur = new Telerik.WinControls.UI.RadLabel();
            this.lblStatNoOfBytes = new Telerik.WinControls.UI.RadLabel();
            this.txtStatPendWriteReqCur = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatBytesPerSec = new Telerik.WinControls.UI.RadLabel();
            this.txtStatTelesPerSec = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatDemandedBytes = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatDemandedBytes = new Telerik.WinControls.UI.RadLabel();
            this.seperatorStat4 = new Telerik.WinControls.UI.RadSeparator();
            this.seperatorStat3 = new Telerik.WinControls.UI.RadSeparator();
            this.seperatorStat5 = new Telerik.WinControls.UI.RadSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfChannels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfChannels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTotals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTelesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatBytesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPerformance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConfiguration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatBytesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTelesPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat5)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStatNoOfChannels
            // 
            resources.ApplyResources(this.lblStatNoOfChannels, "lblStatNoOfChannels");
            this.lblStatNoOfChannels.Name = "lblStatNoOfChannels";
            // 
            // txtStatNoOfBytes
            // 
            resources.ApplyResources(this.txtStatNoOfBytes, "txtStatNoOfBytes");
            this.txtStatNoOfBytes.Name = "txtStatNoOfBytes";
            this.txtStatNoOfBytes.ReadOnly = true;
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
            // txtStatResponses
            // 
            resources.ApplyResources(this.txtStatResponses, "txtStatResponses");
            this.txtStatResponses.Name = "txtStatResponses";
            this.txtStatResponses.ReadOnly = true;
            // 
            // txtStatNoOfChannels
            // 
            resources.ApplyResources(this.txtStatNoOfChannels, "txtStatNoOfChannels");
            this.txtStatNoOfChannels.Name = "txtStatNoOfChannels";
            this.txtStatNoOfChannels.ReadOnly = true;
            // 
            // lblStatResponses
            // 
            resources.ApplyResources(this.lblStatResponses, "lblStatResponses");
            this.lblStatResponses.Name = "lblStatResponses";
            // 
            // lblStatNoOfDevices
            // 
            resources.ApplyResources(this.lblStatNoOfDevices, "lblStatNoOfDevices");
            this.lblStatNoOfDevices.Name = "lblStatNoOfDevices";
            // 
            // txtStatTimeouts
            // 
            resources.ApplyResources(this.txtStatTimeouts, "txtStatTimeouts");
            this.txtStatTimeouts.Name = "txtStatTimeouts";
            this.txtStatTimeouts.ReadOnly = true;
            // 
            // txtStatNoOfDevices
            // 
            resources.ApplyResources(this.txtStatNoOfDevices, "txtStatNoOfDevices");
            this.txtStatNoOfDevices.Name = "txtStatNoOfDevices";
            this.txtStatNoOfDevices.ReadOnly = true;
            // 
            // lblStatTimeouts
            // 
            resources.ApplyResources(this.lblStatTimeouts, "lblStatTimeouts");
            this.lblStatTimeouts.Name = "lblStatTimeouts";
            // 
            // lblStatTotals
            // 
            resources.ApplyResources(this.lblStatTotals, "lblStatTotals");
            this.lblStatTotals.Name = "lblStatTotals";
            // 
            // txtStatRetries
            // 
            resources.ApplyResources(this.txtStatRetries, "txtStatRetries");
            this.txtStatRetries.Name = "txtStatRetries";
            this.txtStatRetries.ReadOnly = true;
            // 
            // seperatorStat1
            // 
            resources.ApplyResources(this.seperatorStat1, "seperatorStat1");
            this.seperatorStat1.Name = "seperatorStat1";
            // 
            // lblStatRetries
            // 
            resources.ApplyResources(this.lblStatRetries, "lblStatRetries");
            this.lblStatRetries.Name = "lblStatRetries";
            // 
            // lblStatTelesPerSec
            // 
            resources.ApplyResources(this.lblStatTelesPerSec, "lblStatTelesPerSec");
            this.lblStatTelesPerSec.Name = "lblStatTelesPerSec";
            // 
            // txtStatErrors
            // 
            resources.ApplyResources(this.txtStatErrors, "txtStatErrors");
            this.txtStatErrors.Name = "txtStatErrors";
            this.txtStatErrors.ReadOnly = true;
            // 
            // txtStatBytesPerSec
            // 
            resources.ApplyResources(this.txtStatBytesPerSec, "txtStatBytesPerSec");
            this.txtStatBytesPerSec.Name = "txtStatBytesPerSec";
            this.txtStatBytesPerSec.ReadOnly = true;
            // 
            // lblStatErrors
            // 
            resources.ApplyResources(this.lblStatErrors, "lblStatErrors");
            this.lblStatErrors.Name = "lblStatErrors";
            // 
            // lblStatPerformance
            // 
            resources.ApplyResources(this.lblStatPerformance, "lblStatPerformance");
            this.lblStatPerformance.Name = "lblStatPerformance";
            // 
            // lblStatConfiguration
            // 
            resources.ApplyResources(this.lblStatConfiguration, "lblStatConfiguration");
            this.lblStatConfiguration.Name = "lblStatConfiguration";
            // 
            // seperatorStat2
            // 
            resources.ApplyResources(this.seperatorStat2, "seperatorStat2");
            this.seperatorStat2.Name = "seperatorStat2";
            // 
            // txtStatOverruns
            // 
            resources.ApplyResources(this.txtStatOverruns, "txtStatOverruns");
            this.txtStatOverruns.Name = "txtStatOverruns";
            this.txtStatOverruns.ReadOnly = true;
            // 
            // lblStatOverruns
            // 
            resources.ApplyResources(this.lblStatOverruns, "lblStatOverruns");
            this.lblStatOverruns.Name = "lblStatOverruns";
            // 
            // lblStatPendWriteReqMax
            // 
            resources.ApplyResources(this.lblStatPendWriteReqMax, "lblStatPendWriteReqMax");
            this.lblStatPendWriteReqMax.Name = "lblStatPendWriteReqMax";
            // 
            // txtStatNoOfBlocks
            // 
            resources.ApplyResources(this.txtStatNoOfBlocks, "txtStatNoOfBlocks");
            this.txtStatNoOfBlocks.Name = "txtStatNoOfBlocks";
            this.txtStatNoOfBlocks.ReadOnly = true;
            // 
            // txtStatPendWriteReqMax
            // 
            resources.ApplyResources(this.txtStatPendWriteReqMax, "txtStatPendWriteReqMax");
            this.txtStatPendWriteReqMax.Name = "txtStatPendWriteReqMax";
            this.txtStatPendWriteReqMax.ReadOnly = true;
            // 
            // lblStatNoOfBlocks
            // 
            resources.ApplyResources(this.lblStatNoOfBlocks, "lblStatNoOfBlocks");
            this.lblStatNoOfBlocks.Name = "lblStatNoOfBlocks";
            // 
            // lblStatPendWriteReqCur
            // 
            resources.ApplyResources(this.lblStatPendWriteReqCur, "lblStatPendWriteReqCur");
            this.lblStatPendWriteReqCur.Name = "lblStatPendWriteReqCur";
            // 
            // lblStatNoOfBytes
            // 
            resources.ApplyResources(this.lblStatNoOfBytes, "lblStatNoOfBytes");
            this.lblStatNoOfBytes.Name = "lblStatNoOfBytes";
            // 
            // txtStatPendWriteReqCur
            // 
            resources.ApplyResources(this.txtStatPendWriteReqCur, "txtStatPendWriteReqCur");
            this.txtStatPendWriteReqCur.Name = "txtStatPendWriteReqCur";
            this.txtStatPendWriteReqCur.ReadOnly = true;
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
            // txtStatDemandedBytes
            // 
            resources.ApplyResources(this.txtStatDemandedBytes, "txtStatDemandedBytes");
            this.txtStatDemandedBytes.Name = "txtStatDemandedBytes";
            this.txtStatDemandedBytes.ReadOnly = true;
            // 
            // lblStatDemandedBytes
            // 
            resources.ApplyResources(this.lblStatDemandedBytes, "lblStatDemandedBytes");
            this.lblStatDemandedBytes.Name = "lblStatDemandedBytes";
            // 
            // seperatorStat4
            // 
            resources.ApplyResources(this.seperatorStat4, "seperatorStat4");
            this.seperatorStat4.Name = "seperatorStat4";
            this.seperatorStat4.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // seperatorStat3
            // 
            resources.ApplyResources(this.seperatorStat3, "seperatorStat3");
            this.seperatorStat3.Name = "seperatorStat3";
            // 
            // seperatorStat5
            // 
            resources.ApplyResources(this.seperatorStat5, "seperatorStat5");
            this.seperatorStat5.Name = "seperatorStat5";
            this.seperatorStat5.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // UserControlDrvStat
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStatPerformance);
            this.Controls.Add(this.seperatorStat4);
            this.Controls.Add(this.seperatorStat3);
            this.Controls.Add(this.lblStatNoOfChannels);
            this.Controls.Add(this.txtStatNoOfBytes);
            this.Controls.Add(this.txtStatRequests);
            this.Controls.Add(this.lblStatRequests);
            this.Controls.Add(this.txtStatResponses);
            this.Controls.Add(this.txtStatNoOfChannels);
            this.Controls.Add(this.lblStatResponses);
            this.Controls.Add(this.lblStatNoOfDevices);
            this.Controls.Add(this.txtStatTimeouts);
            this.Controls.Add(this.txtStatNoOfDevices);
            this.Controls.Add(this.lblStatTimeouts);
            this.Controls.Add(this.lblStatTotals);
            this.Controls.Add(this.txtStatRetries);
            this.Controls.Add(this.seperatorStat1);
            this.Controls.Add(this.lblStatRetries);
            this.Controls.Add(this.lblStatTelesPerSec);
            this.Controls.Add(this.txtStatErrors);
            this.Controls.Add(this.txtStatBytesPerSec);
            this.Controls.Add(this.lblStatErrors);
            this.Controls.Add(this.lblStatConfiguration);
            this.Controls.Add(this.seperatorStat2);
            this.Controls.Add(this.txtStatOverruns);
            this.Controls.Add(this.lblStatOverruns);
            this.Controls.Add(this.lblStatPendWriteReqMax);
            this.Controls.Add(this.txtStatNoOfBlocks);
            this.Controls.Add(this.txtStatPendWriteReqMax);
            this.Controls.Add(this.lblStatNoOfBlocks);
            this.Controls.Add(this.lblStatPendWriteReqCur);
            this.Controls.Add(this.lblStatNoOfBytes);
            this.Controls.Add(this.txtStatPendWriteReqCur);
            this.Controls.Add(this.lblStatBytesPerSec);
            this.Controls.Add(this.txtStatTelesPerSec);
            this.Controls.Add(this.txtStatDemandedBytes);
            this.Controls.Add(this.lblStatDemandedBytes);
            this.Controls.Add(this.seperatorStat5);
            this.Name = "UserControlDrvStat";
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfChannels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfChannels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTotals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTelesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatBytesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPerformance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConfiguration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatBytesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatTelesPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seperatorStat5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
