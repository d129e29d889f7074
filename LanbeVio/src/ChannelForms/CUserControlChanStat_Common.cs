/*
 * Shows three read-only channel statistics (device count, data block count and established
 * connections) in a Telerik WinForms panel with headings and separators. The constructor builds
 * the layout through InitializeComponent, which takes control texts and placement from the
 * control's resources. AddHelpControls registers the boxes and their labels with the help handler
 * under a per-panel topic. ProcessStatisticsObject refreshes the boxes from a channel object, but
 * only when the request is a statistics read.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using ICSErrorLogger;
using Telerik.WinControls.UI;

using ICSForms;
using ICSDrvClassLibrary;
using ICSClassLibrary;
using LanbeVio.BaseForms;

#endregion

namespace LanbeVio.ChannelForms
{
    #region CUserControlChanStat_Common

    public class CUserControlChanStat_Common : BaseStatUserControl
    {
        #region Private Variables

        /// <summary>
        /// Protected so derived panels can reach these fields; the heading labels and the other
        /// separators stay private.
        /// </summary>
        protected RadTextBox txtStatConnEstablished;
        protected RadTextBox txtStatNoOfBlocks;
        protected RadLabel lblStatNoOfDevices;
        protected RadTextBox txtStatNoOfDevices;
        private RadLabel lblStatTotals;
        private RadSeparator separator1;
        private RadLabel lblStatPerformance;
        private RadLabel lblStatConfiguration;
        private RadSeparator separator2;
        private RadLabel lblStatConnections;
        private RadSeparator separator3;
        protected RadLabel lblStatConnEstablished;
        protected RadLabel lblStatNoOfBlocks;
        protected RadSeparator separator4;
        private RadSeparator separator6;
        protected RadSeparator separator5;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// The fields stay null until InitializeComponent creates them, so AddHelpControls and
        /// ProcessStatisticsObject only work on a constructed instance.
        /// </summary>
        public CUserControlChanStat_Common()
        {
            InitializeComponent();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// The topic is the fixed prefix plus the postfix, so "Dev" gives "Channel_Statistics_Dev".
        /// </summary>
        public virtual void AddHelpControls(string topicPostfix)
        {
            //Add controls and labels on which help is required.
            string helpTopic = "Channel_Statistics_" + topicPostfix;

            // Each text box and its label share one key, so help on either control leads to the
            // same entry under the topic.
            CHelpHandler.AddHelpControls(helpTopic, new Dictionary<System.Windows.Forms.Control, String>
                                    {
                                     {txtStatNoOfDevices, "NUMBER_DEVICES"},
                                     {lblStatNoOfDevices, "NUMBER_DEVICES"},
                                     {txtStatNoOfBlocks, "NUMBER_BLOCKS"},
                                     {lblStatNoOfBlocks, "NUMBER_BLOCKS"},
                                     {txtStatConnEstablished, "ESTABLISHED_CONN"},
                                     {lblStatConnEstablished, "ESTABLISHED_CONN"},
                                    });
        }

        #region IProcessStatistics

        /// <summary>
        /// Overrides the base statistics handler and is not sealed, so derived panels can override
        /// it again and call this version for the shared boxes.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase lantaviaDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            // Any other request type leaves the three boxes showing their last values.
            if (CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics == requestType)
            {
                // The object must be a CICSDrvChannel for a statistics read; the as cast yields
                // null for any other type, and the property access then throws.
                txtStatNoOfDevices.Text = (lantaviaDrvObject as CICSDrvChannel).DeviceCount.ToString();
                txtStatNoOfBlocks.Text = (lantaviaDrvObject as CICSDrvChannel).DataBlockCount.ToString();
                txtStatConnEstablished.Text = (lantaviaDrvObject as CICSDrvChannel).ConnEstablished.ToString();
            }
        }

        #endregion

        #endregion


        #region Destruction

        /// <summary>
        /// The base Dispose then releases the child controls that InitializeComponent added to
        /// Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Nothing in this class assigns components, so it can still be null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Every control is created first, then BeginInit runs on each and layout is suspended, so
        /// resource and property changes do not trigger layout one at a time. EndInit and
        /// ResumeLayout apply them together, and PerformLayout then forces a single layout pass.
        /// Only the three text boxes are set ReadOnly, and separator4 and separator5 are the only
        /// separators given a vertical orientation in code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUserControlChanStat_Common));
            this.txtStatConnEstablished = new Telerik.WinControls.UI.RadTextBox();
            this.txtStatNoOfBlocks = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatNoOfDevices = new Telerik.WinControls.UI.RadLabel();
            this.txtStatNoOfDevices = new Telerik.WinControls.UI.RadTextBox();
            this.lblStatTotals = new Telerik.WinControls.UI.RadLabel();
            this.separator1 = new Telerik.WinControls.UI.RadSeparator();
            this.lblStatPerformance = new Telerik.WinControls.UI.RadLabel();
            this.lblStatConfiguration = new Telerik.WinControls.UI.RadLabel();
            this.separator2 = new Telerik.WinControls.UI.RadSeparator();
            this.lblStatConnections = new Telerik.WinControls.UI.RadLabel();
            this.separator3 = new Telerik.WinControls.UI.RadSeparator();
            this.lblStatConnEstablished = new Telerik.WinControls.UI.RadLabel();
            this.lblStatNoOfBlocks = new Telerik.WinControls.UI.RadLabel();
            this.separator4 = new Telerik.WinControls.UI.RadSeparator();
            this.separator6 = new Telerik.WinControls.UI.RadSeparator();
            this.separator5 = new Telerik.WinControls.UI.RadSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnEstablished)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfDevices)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTotals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPerformance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConfiguration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnEstablished)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator5)).BeginInit();
            this.SuspendLayout();
            // 
            // txtStatConnEstablished
            // 
            resources.ApplyResources(this.txtStatConnEstablished, "txtStatConnEstablished");
            this.txtStatConnEstablished.Name = "txtStatConnEstablished";
            this.txtStatConnEstablished.ReadOnly = true;
            // 
            // txtStatNoOfBlocks
            // 
            resources.ApplyResources(this.txtStatNoOfBlocks, "txtStatNoOfBlocks");
            this.txtStatNoOfBlocks.Name = "txtStatNoOfBlocks";
            this.txtStatNoOfBlocks.ReadOnly = true;
            // 
            // lblStatNoOfDevices
            // 
            resources.ApplyResources(this.lblStatNoOfDevices, "lblStatNoOfDevices");
            this.lblStatNoOfDevices.Name = "lblStatNoOfDevices";
            // 
            // txtStatNoOfDevices
            // 
            resources.ApplyResources(this.txtStatNoOfDevices, "txtStatNoOfDevices");
            this.txtStatNoOfDevices.Name = "txtStatNoOfDevices";
            this.txtStatNoOfDevices.ReadOnly = true;
            // 
            // lblStatTotals
            // 
            resources.ApplyResources(this.lblStatTotals, "lblStatTotals");
            this.lblStatTotals.Name = "lblStatTotals";
            // 
            // separator1
            // 
            resources.ApplyResources(this.separator1, "separator1");
            this.separator1.Name = "separator1";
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
            // separator2
            // 
            resources.ApplyResources(this.separator2, "separator2");
            this.separator2.Name = "separator2";
            // 
            // lblStatConnections
            // 
            resources.ApplyResources(this.lblStatConnections, "lblStatConnections");
            this.lblStatConnections.Name = "lblStatConnections";
            // 
            // separator3
            // 
            resources.ApplyResources(this.separator3, "separator3");
            this.separator3.Name = "separator3";
            // 
            // lblStatConnEstablished
            // 
            resources.ApplyResources(this.lblStatConnEstablished, "lblStatConnEstablished");
            this.lblStatConnEstablished.Name = "lblStatConnEstablished";
            // 
            // lblStatNoOfBlocks
            // 
            resources.ApplyResources(this.lblStatNoOfBlocks, "lblStatNoOfBlocks");
            this.lblStatNoOfBlocks.Name = "lblStatNoOfBlocks";
            // 
            // separator4
            // 
            resources.ApplyResources(this.separator4, "separator4");
            this.separator4.Name = "separator4";
            this.separator4.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // separator6
            // 
            resources.ApplyResources(this.separator6, "separator6");
            this.separator6.Name = "separator6";
            // 
            // separator5
            // 
            resources.ApplyResources(this.separator5, "separator5");
            this.separator5.Name = "separator5";
            this.separator5.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // CUserControlChanStat_Common
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.separator5);
            this.Controls.Add(this.txtStatConnEstablished);
            this.Controls.Add(this.txtStatNoOfBlocks);
            this.Controls.Add(this.lblStatNoOfDevices);
            this.Controls.Add(this.txtStatNoOfDevices);
            this.Controls.Add(this.lblStatTotals);
            this.Controls.Add(this.separator1);
            this.Controls.Add(this.lblStatPerformance);
            this.Controls.Add(this.lblStatConfiguration);
            this.Controls.Add(this.separator2);
            this.Controls.Add(this.lblStatConnections);
            this.Controls.Add(this.separator3);
            this.Controls.Add(this.lblStatConnEstablished);
            this.Controls.Add(this.lblStatNoOfBlocks);
            this.Controls.Add(this.separator4);
            this.Controls.Add(this.separator6);
            this.Name = "CUserControlChanStat_Common";
            ((System.ComponentModel.ISupportInitialize)(this.txtStatConnEstablished)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStatNoOfDevices)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatTotals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatPerformance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConfiguration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatConnEstablished)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatNoOfBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.separator5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    #endregion
}
