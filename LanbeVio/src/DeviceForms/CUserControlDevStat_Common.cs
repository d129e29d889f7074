/*
 * Shows one device's statistics in read-only controls. ProcessStatisticsObject copies values from
 * a CICSDrvDevice into text boxes and a check box. AddHelpControls ties each value box and its
 * label to a help topic key. The constructor runs InitializeComponent first, so every control
 * exists before either method is called. The value boxes and their labels are protected, so
 * subclass designer code can initialise them and restack them alongside its own controls.
 */
using static LanbeVio.CICSDrvThreadMsgQueueRequests;
using ICSClassLibrary;
using ICSDrvClassLibrary;
using ICSForms;
using LanbeVio.BaseForms;
using System.Collections.Generic;

namespace LanbeVio.DeviceForms
{
    /// <summary>
    /// Base statistics panel for a device: block count, device in use, redundancy switch-over and
    /// connection state. Subclasses extend it with more fields.
    /// </summary>
    public class CUserControlDevStat_Common : BaseStatUserControl
    {
        /// <summary>
        /// Protected so that subclass InitializeComponent code can call BeginInit, EndInit and
        /// SetChildIndex on these inherited controls.
        /// </summary>
        protected Telerik.WinControls.UI.RadTextBox txtStatNoOfBlocks;
        protected Telerik.WinControls.UI.RadTextBox txtStatConnStateNum;
        protected Telerik.WinControls.UI.RadTextBox txtStatConnStateText;
        protected Telerik.WinControls.UI.RadTextBox txtStatDeviceInUse;
        protected Telerik.WinControls.UI.RadTextBox txtStatConnStateClass;
        protected Telerik.WinControls.UI.RadLabel lblStatConnStateNum;
        protected Telerik.WinControls.UI.RadLabel lblStatConnStateClass;
        protected Telerik.WinControls.UI.RadLabel lblStatConnStateText;
        /// <summary>
        /// Section headers and separators are private: subclasses never reference them, and they
        /// keep the stacking order set here.
        /// </summary>
        private Telerik.WinControls.UI.RadLabel lblStatTotals;
        private Telerik.WinControls.UI.RadSeparator separatorHdrStatTotals;
        private Telerik.WinControls.UI.RadLabel lblStatPerformance;
        private Telerik.WinControls.UI.RadLabel lblStatConfiguration;
        private Telerik.WinControls.UI.RadSeparator separatorHdrStatConfiguration;
        private Telerik.WinControls.UI.RadLabel lblStatRedundancy;
        /// <summary>
        /// InitializeComponent makes it ReadOnly, so it only reflects the driver value and the user
        /// cannot toggle it.
        /// </summary>
        protected Telerik.WinControls.UI.RadCheckBox cbStatSwitchedDueToCommError;
        private Telerik.WinControls.UI.RadSeparator separatorHdrStatRedundancy;
        private Telerik.WinControls.UI.RadSeparator separatorHdrStatPerformance;
        private Telerik.WinControls.UI.RadSeparator separatorStatVertRight;
        protected Telerik.WinControls.UI.RadLabel lblStatDeviceInUse;
        protected Telerik.WinControls.UI.RadLabel lblStatNoOfBlocks;

        protected Telerik.WinControls.UI.RadLabel lblStatConnectionError;
        protected Telerik.WinControls.UI.RadSeparator separatorConnectionError;
        protected Telerik.WinControls.UI.RadSeparator separatorStatVertLeft;

        /// <summary>
        /// InitializeComponent never assigns this container, which is why Dispose checks it for
        /// null before releasing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CUserControlDevStat_Common()
        {
            InitializeComponent();
        }

        #region Other Methods
        /// <summary>
        /// Each value box and its label share one topic key, so F1 on either opens the same entry.
        /// Overrides call this first, then add their own fields.
        /// </summary>
        public virtual void AddHelpControls(string topicPostfix)
        {
            // Subclasses build the prefix the same way, so one postfix groups every field of a
            // panel under a single prefix.
            string helpTopicPrefix = "Device_Statistics_" + topicPostfix;

            // register the preset controls ... (used by F1 to open a specific topic from a keyword search)
            CHelpHandler.AddHelpControls(helpTopicPrefix, new Dictionary<System.Windows.Forms.Control, string>
                {
                  {(System.Windows.Forms.Control)txtStatNoOfBlocks, "NUMBER_BLOCKS"}
                , {lblStatNoOfBlocks, "NUMBER_BLOCKS"}
                , {txtStatDeviceInUse, "DEVICE_IN_USE"}
                , {cbStatSwitchedDueToCommError, "SWITCHED_COMM_ERROR"}
                , {txtStatConnStateClass, "CLASS"}
                , {lblStatConnStateClass, "CLASS"}
                , {txtStatConnStateNum, "CODE"}
                , {lblStatConnStateNum, "CODE"}
                , {txtStatConnStateText, "TEXT"}
                , {lblStatConnStateText, "TEXT"}
                });
        }

        /// <summary>
        /// Receives a driver object together with the request type that fetched it, and overwrites
        /// the panel's six value controls from that object.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, COnlineRequest.EOnlineRequestType requestType)
        {
            // Any other request type leaves all fields showing their previous values.
            if (requestType == COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
                // Every field here assumes icsDrvObject is a CICSDrvDevice. For any other type the
                // as-cast yields null and this member access throws.
                txtStatNoOfBlocks.Text = (icsDrvObject as CICSDrvDevice).DataBlockCount.ToString();
                // DeviceInUseStr is shown exactly as the driver object supplies it, with no
                // formatting here.
                txtStatDeviceInUse.Text = (icsDrvObject as CICSDrvDevice).DeviceInUseStr;
                // Only a value of exactly 1 checks the box; 0 and every other value leave it
                // unchecked.
                cbStatSwitchedDueToCommError.CheckState = (icsDrvObject as CICSDrvDevice).SwitchedDueToCommError == 1 ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                txtStatConnStateText.Text = (icsDrvObject as CICSDrvDevice).ConnStateText;
                // The connection class and number use their default ToString, so their boxes show
                // whatever that conversion yields, with no lookup of descriptive text.
                txtStatConnStateClass.Text = (icsDrvObject as CICSDrvDevice).ConnStateClass.ToString();
                txtStatConnStateNum.Text = (icsDrvObject as CICSDrvDevice).ConnStateNum.ToString();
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
            // The designer container is released only on explicit disposal, not when the finalizer
            // runs.
            if (disposing)
            {
                // Guards against calling Dispose on the container while it is still null.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            // Runs after the local cleanup; Control.Dispose also disposes the child controls that
            // InitializeComponent added to Controls.
            base.Dispose(disposing);
        }
        #endregion Dispose

        /// <summary>
        /// BeginInit on every control plus SuspendLayout stop each ApplyResources call from
        /// triggering a layout; the EndInit calls and ResumeLayout/PerformLayout then lay out once.
        /// Sizes, positions and text come from the resource file, keyed by each control's name, so
        /// renaming a control means renaming its resource entries too.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUserControlDevStat_Common));
            txtStatNoOfBlocks = new Telerik.WinControls.UI.RadTextBox();
            txtStatConnStateNum = new Telerik.WinControls.UI.RadTextBox();
            txtStatConnStateText = new Telerik.WinControls.UI.RadTextBox();
            txtStatDeviceInUse = new Telerik.WinControls.UI.RadTextBox();
            txtStatConnStateClass = new Telerik.WinControls.UI.RadTextBox();
            lblStatConnStateNum = new Telerik.WinControls.UI.RadLabel();
            lblStatConnStateClass = new Telerik.WinControls.UI.RadLabel();
            lblStatConnStateText = new Telerik.WinControls.UI.RadLabel();
            lblStatConnectionError = new Telerik.WinControls.UI.RadLabel();
            separatorConnectionError = new Telerik.WinControls.UI.RadSeparator();
            lblStatTotals = new Telerik.WinControls.UI.RadLabel();
            separatorHdrStatTotals = new Telerik.WinControls.UI.RadSeparator();
            lblStatPerformance = new Telerik.WinControls.UI.RadLabel();
            lblStatConfiguration = new Telerik.WinControls.UI.RadLabel();
            separatorHdrStatConfiguration = new Telerik.WinControls.UI.RadSeparator();
            lblStatRedundancy = new Telerik.WinControls.UI.RadLabel();
            cbStatSwitchedDueToCommError = new Telerik.WinControls.UI.RadCheckBox();
            separatorHdrStatRedundancy = new Telerik.WinControls.UI.RadSeparator();
            separatorHdrStatPerformance = new Telerik.WinControls.UI.RadSeparator();
            separatorStatVertRight = new Telerik.WinControls.UI.RadSeparator();
            lblStatDeviceInUse = new Telerik.WinControls.UI.RadLabel();
            lblStatNoOfBlocks = new Telerik.WinControls.UI.RadLabel();
            separatorStatVertLeft = new Telerik.WinControls.UI.RadSeparator();
            ((System.ComponentModel.ISupportInitialize)txtStatNoOfBlocks).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateNum).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateText).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatDeviceInUse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateClass).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateNum).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateClass).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateText).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnectionError).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorConnectionError).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatTotals).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatTotals).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatPerformance).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConfiguration).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatConfiguration).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatRedundancy).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cbStatSwitchedDueToCommError).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatRedundancy).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatPerformance).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorStatVertRight).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatDeviceInUse).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblStatNoOfBlocks).BeginInit();
            ((System.ComponentModel.ISupportInitialize)separatorStatVertLeft).BeginInit();
            SuspendLayout();
            // 
            // txtStatNoOfBlocks
            // 
            resources.ApplyResources(txtStatNoOfBlocks, "txtStatNoOfBlocks");
            txtStatNoOfBlocks.Name = "txtStatNoOfBlocks";
            txtStatNoOfBlocks.ReadOnly = true;
            // 
            // txtStatConnStateNum
            // 
            resources.ApplyResources(txtStatConnStateNum, "txtStatConnStateNum");
            txtStatConnStateNum.Name = "txtStatConnStateNum";
            txtStatConnStateNum.ReadOnly = true;
            // 
            // txtStatConnStateText
            // 
            resources.ApplyResources(txtStatConnStateText, "txtStatConnStateText");
            txtStatConnStateText.Name = "txtStatConnStateText";
            txtStatConnStateText.ReadOnly = true;
            // 
            // txtStatDeviceInUse
            // 
            resources.ApplyResources(txtStatDeviceInUse, "txtStatDeviceInUse");
            txtStatDeviceInUse.Name = "txtStatDeviceInUse";
            txtStatDeviceInUse.ReadOnly = true;
            // 
            // txtStatConnStateClass
            // 
            resources.ApplyResources(txtStatConnStateClass, "txtStatConnStateClass");
            txtStatConnStateClass.Name = "txtStatConnStateClass";
            txtStatConnStateClass.ReadOnly = true;
            // 
            // lblStatConnStateNum
            // 
            resources.ApplyResources(lblStatConnStateNum, "lblStatConnStateNum");
            lblStatConnStateNum.Name = "lblStatConnStateNum";
            // 
            // lblStatConnStateClass
            // 
            resources.ApplyResources(lblStatConnStateClass, "lblStatConnStateClass");
            lblStatConnStateClass.Name = "lblStatConnStateClass";
            // 
            // lblStatConnStateText
            // 
            resources.ApplyResources(lblStatConnStateText, "lblStatConnStateText");
            lblStatConnStateText.Name = "lblStatConnStateText";
            // 
            // lblStatConnectionError
            // 
            resources.ApplyResources(lblStatConnectionError, "lblStatConnectionError");
            lblStatConnectionError.Name = "lblStatConnectionError";
            // 
            // separatorConnectionError
            // 
            resources.ApplyResources(separatorConnectionError, "separatorConnectionError");
            separatorConnectionError.Name = "separatorConnectionError";
            // 
            // lblStatTotals
            // 
            resources.ApplyResources(lblStatTotals, "lblStatTotals");
            lblStatTotals.Name = "lblStatTotals";
            // 
            // separatorHdrStatTotals
            // 
            resources.ApplyResources(separatorHdrStatTotals, "separatorHdrStatTotals");
            separatorHdrStatTotals.Name = "separatorHdrStatTotals";
            // 
            // lblStatPerformance
            // 
            resources.ApplyResources(lblStatPerformance, "lblStatPerformance");
            lblStatPerformance.Name = "lblStatPerformance";
            // 
            // lblStatConfiguration
            // 
            resources.ApplyResources(lblStatConfiguration, "lblStatConfiguration");
            lblStatConfiguration.Name = "lblStatConfiguration";
            // 
            // separatorHdrStatConfiguration
            // 
            resources.ApplyResources(separatorHdrStatConfiguration, "separatorHdrStatConfiguration");
            separatorHdrStatConfiguration.Name = "separatorHdrStatConfiguration";
            // 
            // lblStatRedundancy
            // 
            resources.ApplyResources(lblStatRedundancy, "lblStatRedundancy");
            lblStatRedundancy.Name = "lblStatRedundancy";
            // 
            // cbStatSwitchedDueToCommError
            // 
            resources.ApplyResources(cbStatSwitchedDueToCommError, "cbStatSwitchedDueToCommError");
            cbStatSwitchedDueToCommError.CheckAlignment = System.Drawing.ContentAlignment.MiddleRight;
            cbStatSwitchedDueToCommError.Name = "cbStatSwitchedDueToCommError";
            cbStatSwitchedDueToCommError.ReadOnly = true;
            cbStatSwitchedDueToCommError.TextWrap = true;
            // 
            // separatorHdrStatRedundancy
            // 
            resources.ApplyResources(separatorHdrStatRedundancy, "separatorHdrStatRedundancy");
            separatorHdrStatRedundancy.Name = "separatorHdrStatRedundancy";
            // 
            // separatorHdrStatPerformance
            // 
            resources.ApplyResources(separatorHdrStatPerformance, "separatorHdrStatPerformance");
            separatorHdrStatPerformance.Name = "separatorHdrStatPerformance";
            // 
            // separatorStatVertRight
            // 
            resources.ApplyResources(separatorStatVertRight, "separatorStatVertRight");
            separatorStatVertRight.Name = "separatorStatVertRight";
            separatorStatVertRight.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // lblStatDeviceInUse
            // 
            resources.ApplyResources(lblStatDeviceInUse, "lblStatDeviceInUse");
            lblStatDeviceInUse.Name = "lblStatDeviceInUse";
            // 
            // lblStatNoOfBlocks
            // 
            resources.ApplyResources(lblStatNoOfBlocks, "lblStatNoOfBlocks");
            lblStatNoOfBlocks.Name = "lblStatNoOfBlocks";
            // 
            // separatorStatVertLeft
            // 
            resources.ApplyResources(separatorStatVertLeft, "separatorStatVertLeft");
            separatorStatVertLeft.Name = "separatorStatVertLeft";
            separatorStatVertLeft.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // CUserControlDevStat_Common
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(separatorStatVertLeft);
            Controls.Add(txtStatNoOfBlocks);
            Controls.Add(txtStatConnStateNum);
            Controls.Add(txtStatConnStateText);
            Controls.Add(txtStatDeviceInUse);
            Controls.Add(txtStatConnStateClass);
            Controls.Add(lblStatConnStateNum);
            Controls.Add(lblStatConnStateClass);
            Controls.Add(lblStatConnStateText);
            Controls.Add(lblStatConnectionError);
            Controls.Add(separatorConnectionError);
            Controls.Add(lblStatTotals);
            Controls.Add(separatorHdrStatTotals);
            Controls.Add(lblStatPerformance);
            Controls.Add(lblStatConfiguration);
            Controls.Add(separatorHdrStatConfiguration);
            Controls.Add(lblStatRedundancy);
            Controls.Add(cbStatSwitchedDueToCommError);
            Controls.Add(separatorHdrStatRedundancy);
            Controls.Add(separatorHdrStatPerformance);
            Controls.Add(separatorStatVertRight);
            Controls.Add(lblStatDeviceInUse);
            Controls.Add(lblStatNoOfBlocks);
            Name = "CUserControlDevStat_Common";
            ((System.ComponentModel.ISupportInitialize)txtStatNoOfBlocks).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateNum).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateText).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatDeviceInUse).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtStatConnStateClass).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateNum).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateClass).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnStateText).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConnectionError).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorConnectionError).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatTotals).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatTotals).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatPerformance).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatConfiguration).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatConfiguration).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatRedundancy).EndInit();
            ((System.ComponentModel.ISupportInitialize)cbStatSwitchedDueToCommError).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatRedundancy).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorHdrStatPerformance).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorStatVertRight).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatDeviceInUse).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblStatNoOfBlocks).EndInit();
            ((System.ComponentModel.ISupportInitialize)separatorStatVertLeft).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
