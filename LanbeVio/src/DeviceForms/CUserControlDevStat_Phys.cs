/*
 * Adds a physical device's total data byte count to the polled statistics panel. Both overrides
 * call the base version first. The inherited fields are therefore filled and registered for help
 * before the byte total is added. InitializeComponent creates the two new controls and reorders
 * the inherited controls around them.
 */
using static LanbeVio.CICSDrvThreadMsgQueueRequests;
using ICSClassLibrary;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using LanbeVio.BaseForms;
using System.Collections.Generic;
using Telerik.WinControls.UI;
using static LanbeVio.CICSDrvThreadMsgQueueRequests.COnlineRequest;

namespace LanbeVio.DeviceForms
{
    /// <summary>
    /// Adds a total data byte count to the polled statistics panel for physical devices.
    /// </summary>
    public class CUserControlDevStat_Phys : CUserControlDevStat_Polled
    {
        /// <summary>
        /// Private, unlike the inherited value boxes, so only this class reads or writes the byte
        /// total controls.
        /// </summary>
        private Telerik.WinControls.UI.RadLabel lblStatNoOfBytes;
        private Telerik.WinControls.UI.RadTextBox txtStatNoOfBytes;
        /// <summary>
        /// Separate from the base class's private container; each level's Dispose releases its own.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Base constructors run before this body, so the inherited controls already exist when
        /// InitializeComponent references them.
        /// </summary>
        public CUserControlDevStat_Phys()
        {
            InitializeComponent();
        }

        #region Other Methods
        public override void AddHelpControls(string topicPostfix)
        {
            // base adds the help specific to CUserControlDevStat_Polled
            base.AddHelpControls(topicPostfix);

            // Uses the same prefix as the base, so the byte total joins the inherited fields' help
            // topics.
            string helpTopicPrefix = "Device_Statistics_" + topicPostfix;

            // register the preset controls ... (used by F1 to open a specific topic from a keyword search)
            CHelpHandler.AddHelpControls(helpTopicPrefix, new Dictionary<System.Windows.Forms.Control, string>
                {
                  {(System.Windows.Forms.Control)txtStatNoOfBytes, "TOTAL_DATA_BYTES"}
                , {lblStatNoOfBytes, "TOTAL_DATA_BYTES"}
                });
        }

        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, COnlineRequest.EOnlineRequestType requestType)
        {
            // Base runs first and fills the polled and common fields. It filters the request type
            // itself, so the check below only governs the byte total.
            base.ProcessStatisticsObject(icsDrvObject, requestType);

            // A request type other than ReadStatistics leaves the byte total at its last value, as
            // it does for the inherited fields.
            if (requestType == COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
                // Requires a CICSDrvDevicePhys. The base has already cast to CICSDrvDevice, so the
                // object must satisfy both casts.
                txtStatNoOfBytes.Text = (icsDrvObject as CICSDrvDevicePhys).TotalDataBytes.ToString();
            }
        }
        #endregion Other Methods

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // Called after the local cleanup, so the base containers and all child controls are
            // released last.
            base.Dispose(disposing);
        }
        #endregion Dispose

        /// <summary>
        /// Each inherited control is moved to child index 0 in turn, so the last one listed ends up
        /// front-most.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUserControlDevStat_Phys));
            lblStatNoOfBytes = new Telerik.WinControls.UI.RadLabel();
            txtStatNoOfBytes = new Telerik.WinControls.UI.RadTextBox();
            ((System.ComponentModel.ISupportInitialize)txtStatErrors).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatRetries).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatTimeouts).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatErrors).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatRetries).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatTimeouts).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatPendWriteReqCur).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatPendWriteReqMax).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatPendWriteReqMax).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatPendWriteReqCur).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatNoOfBlocks).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateNum).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateText).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatDeviceInUse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateClass).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateNum).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateClass).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateText).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cbStatSwitchedDueToCommError).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatDeviceInUse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatNoOfBlocks).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatNoOfBytes).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatNoOfBytes).BeginInit();
            SuspendLayout();
            // 
            // lblStatNoOfBytes
            // 
            resources.ApplyResources(lblStatNoOfBytes, "lblStatNoOfBytes");
            lblStatNoOfBytes.Name = "lblStatNoOfBytes";
            // 
            // txtStatNoOfBytes
            // 
            resources.ApplyResources(txtStatNoOfBytes, "txtStatNoOfBytes");
            txtStatNoOfBytes.Name = "txtStatNoOfBytes";
            txtStatNoOfBytes.ReadOnly = true;
            // 
            // CUserControlDevStat_Phys
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(txtStatNoOfBytes);
            Controls.Add(lblStatNoOfBytes);
            Name = "CUserControlDevStat_Phys";
            Controls.SetChildIndex(lblStatTimeouts, 0);
            Controls.SetChildIndex(lblStatRetries, 0);
            Controls.SetChildIndex(lblStatErrors, 0);
            Controls.SetChildIndex(txtStatTimeouts, 0);
            Controls.SetChildIndex(txtStatRetries, 0);
            Controls.SetChildIndex(txtStatErrors, 0);
            Controls.SetChildIndex(lblStatPendWriteReqCur, 0);
            Controls.SetChildIndex(txtStatPendWriteReqMax, 0);
            Controls.SetChildIndex(lblStatPendWriteReqMax, 0);
            Controls.SetChildIndex(txtStatPendWriteReqCur, 0);
            Controls.SetChildIndex(lblStatNoOfBlocks, 0);
            Controls.SetChildIndex(lblStatDeviceInUse, 0);
            Controls.SetChildIndex(cbStatSwitchedDueToCommError, 0);
            Controls.SetChildIndex(lblStatConnStateText, 0);
            Controls.SetChildIndex(lblStatConnStateClass, 0);
            Controls.SetChildIndex(lblStatConnStateNum, 0);
            Controls.SetChildIndex(txtStatConnStateClass, 0);
            Controls.SetChildIndex(txtStatDeviceInUse, 0);
            Controls.SetChildIndex(txtStatConnStateText, 0);
            Controls.SetChildIndex(txtStatConnStateNum, 0);
            Controls.SetChildIndex(txtStatNoOfBlocks, 0);
            Controls.SetChildIndex(lblStatNoOfBytes, 0);
            Controls.SetChildIndex(txtStatNoOfBytes, 0);
            ((System.ComponentModel.ISupportInitialize)txtStatErrors).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatRetries).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatTimeouts).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatErrors).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatRetries).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatTimeouts).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatPendWriteReqCur).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatPendWriteReqMax).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatPendWriteReqMax).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatPendWriteReqCur).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatNoOfBlocks).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateNum).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateText).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatDeviceInUse).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateClass).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateNum).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateClass).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateText).EndInit();
            ((System.ComponentModel.ISupportInitialize)cbStatSwitchedDueToCommError).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatDeviceInUse).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatNoOfBlocks).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatNoOfBytes).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatNoOfBytes).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
