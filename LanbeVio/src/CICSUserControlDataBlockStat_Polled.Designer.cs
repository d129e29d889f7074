namespace LanbeVio
{
    namespace DataBlockForms
    {
        partial class CICSUserControlDataBlockStat_Polled
        {
            /// <summary>
            ///  Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components = null;

            #region Component Designer generated code

            /// <summary>
            ///  Required method for Designer support - do not modify
            ///  the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSUserControlDataBlockStat_Polled));
                this.txtStatLastErrorTime = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatLastWriteTime = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatLastReadTime = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatErrors = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatRetries = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatTimeouts = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatRequests = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatPendWriteReqCur = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatDataQuality = new Telerik.WinControls.UI.RadTextBox();
                this.txtStatResponses = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatOverruns = new Telerik.WinControls.UI.RadLabel();
                this.lblStatPendWriteReqMax = new Telerik.WinControls.UI.RadLabel();
                this.txtStatPendWriteReqMax = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatPendWriteReqCur = new Telerik.WinControls.UI.RadLabel();
                this.lblStatRuntimeMax = new Telerik.WinControls.UI.RadLabel();
                this.txtStatRuntimeMax = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatRuntimeLast = new Telerik.WinControls.UI.RadLabel();
                this.txtStatRuntimeLast = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatScanPerSec = new Telerik.WinControls.UI.RadLabel();
                this.txtStatScanPerSec = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatDemandedBytes = new Telerik.WinControls.UI.RadLabel();
                this.txtStatDemandedBytes = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatPollTimeActual = new Telerik.WinControls.UI.RadLabel();
                this.txtStatPollTimeActual = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatPollTimeSet = new Telerik.WinControls.UI.RadLabel();
                this.txtStatPollTimeSet = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatDataQuality = new Telerik.WinControls.UI.RadLabel();
                this.lblStatLastErrorTime = new Telerik.WinControls.UI.RadLabel();
                this.lblStatLastWriteTime = new Telerik.WinControls.UI.RadLabel();
                this.lblStatLastReadTime = new Telerik.WinControls.UI.RadLabel();
                this.txtStatOverruns = new Telerik.WinControls.UI.RadTextBox();
                this.lblStatErrors = new Telerik.WinControls.UI.RadLabel();
                this.lblStatRetries = new Telerik.WinControls.UI.RadLabel();
                this.lblStatTimeouts = new Telerik.WinControls.UI.RadLabel();
                this.lblStatResponses = new Telerik.WinControls.UI.RadLabel();
                this.lblStatRequests = new Telerik.WinControls.UI.RadLabel();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorCode)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorText)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorClass)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorCode)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorClass)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorText)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastError)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator7)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatStatus)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator6)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator5)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator4)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorTime)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastWriteTime)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastReadTime)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatDataQuality)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRuntimeMax)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRuntimeMax)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRuntimeLast)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRuntimeLast)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatScanPerSec)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatScanPerSec)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPollTimeActual)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPollTimeActual)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPollTimeSet)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPollTimeSet)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatDataQuality)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorTime)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastWriteTime)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastReadTime)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).BeginInit();
                this.SuspendLayout();
                // 
                // txtStatLastErrorCode
                // 
                resources.ApplyResources(this.txtStatLastErrorCode, "txtStatLastErrorCode");
                // 
                // txtStatLastErrorText
                // 
                resources.ApplyResources(this.txtStatLastErrorText, "txtStatLastErrorText");
                // 
                // txtStatLastErrorClass
                // 
                resources.ApplyResources(this.txtStatLastErrorClass, "txtStatLastErrorClass");
                // 
                // txtStatLastErrorTime
                // 
                resources.ApplyResources(this.txtStatLastErrorTime, "txtStatLastErrorTime");
                this.txtStatLastErrorTime.Name = "txtStatLastErrorTime";
                this.txtStatLastErrorTime.ReadOnly = true;
                // 
                // txtStatLastWriteTime
                // 
                resources.ApplyResources(this.txtStatLastWriteTime, "txtStatLastWriteTime");
                this.txtStatLastWriteTime.Name = "txtStatLastWriteTime";
                this.txtStatLastWriteTime.ReadOnly = true;
                // 
                // txtStatLastReadTime
                // 
                resources.ApplyResources(this.txtStatLastReadTime, "txtStatLastReadTime");
                this.txtStatLastReadTime.Name = "txtStatLastReadTime";
                this.txtStatLastReadTime.ReadOnly = true;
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
                // txtStatRequests
                // 
                resources.ApplyResources(this.txtStatRequests, "txtStatRequests");
                this.txtStatRequests.Name = "txtStatRequests";
                this.txtStatRequests.ReadOnly = true;
                // 
                // txtStatPendWriteReqCur
                // 
                resources.ApplyResources(this.txtStatPendWriteReqCur, "txtStatPendWriteReqCur");
                this.txtStatPendWriteReqCur.Name = "txtStatPendWriteReqCur";
                this.txtStatPendWriteReqCur.ReadOnly = true;
                // 
                // txtStatDataQuality
                // 
                resources.ApplyResources(this.txtStatDataQuality, "txtStatDataQuality");
                this.txtStatDataQuality.Name = "txtStatDataQuality";
                this.txtStatDataQuality.ReadOnly = true;
                // 
                // txtStatResponses
                // 
                resources.ApplyResources(this.txtStatResponses, "txtStatResponses");
                this.txtStatResponses.Name = "txtStatResponses";
                this.txtStatResponses.ReadOnly = true;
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
                // lblStatRuntimeMax
                // 
                resources.ApplyResources(this.lblStatRuntimeMax, "lblStatRuntimeMax");
                this.lblStatRuntimeMax.Name = "lblStatRuntimeMax";
                // 
                // txtStatRuntimeMax
                // 
                resources.ApplyResources(this.txtStatRuntimeMax, "txtStatRuntimeMax");
                this.txtStatRuntimeMax.Name = "txtStatRuntimeMax";
                this.txtStatRuntimeMax.ReadOnly = true;
                // 
                // lblStatRuntimeLast
                // 
                resources.ApplyResources(this.lblStatRuntimeLast, "lblStatRuntimeLast");
                this.lblStatRuntimeLast.Name = "lblStatRuntimeLast";
                // 
                // txtStatRuntimeLast
                // 
                resources.ApplyResources(this.txtStatRuntimeLast, "txtStatRuntimeLast");
                this.txtStatRuntimeLast.Name = "txtStatRuntimeLast";
                this.txtStatRuntimeLast.ReadOnly = true;
                // 
                // lblStatScanPerSec
                // 
                resources.ApplyResources(this.lblStatScanPerSec, "lblStatScanPerSec");
                this.lblStatScanPerSec.Name = "lblStatScanPerSec";
                // 
                // txtStatScanPerSec
                // 
                resources.ApplyResources(this.txtStatScanPerSec, "txtStatScanPerSec");
                this.txtStatScanPerSec.Name = "txtStatScanPerSec";
                this.txtStatScanPerSec.ReadOnly = true;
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
                // lblStatPollTimeActual
                // 
                resources.ApplyResources(this.lblStatPollTimeActual, "lblStatPollTimeActual");
                this.lblStatPollTimeActual.Name = "lblStatPollTimeActual";
                // 
                // txtStatPollTimeActual
                // 
                resources.ApplyResources(this.txtStatPollTimeActual, "txtStatPollTimeActual");
                this.txtStatPollTimeActual.Name = "txtStatPollTimeActual";
                this.txtStatPollTimeActual.ReadOnly = true;
                // 
                // lblStatPollTimeSet
                // 
                resources.ApplyResources(this.lblStatPollTimeSet, "lblStatPollTimeSet");
                this.lblStatPollTimeSet.Name = "lblStatPollTimeSet";
                // 
                // txtStatPollTimeSet
                // 
                resources.ApplyResources(this.txtStatPollTimeSet, "txtStatPollTimeSet");
                this.txtStatPollTimeSet.Name = "txtStatPollTimeSet";
                this.txtStatPollTimeSet.ReadOnly = true;
                // 
                // lblStatDataQuality
                // 
                resources.ApplyResources(this.lblStatDataQuality, "lblStatDataQuality");
                this.lblStatDataQuality.Name = "lblStatDataQuality";
                // 
                // lblStatLastErrorTime
                // 
                resources.ApplyResources(this.lblStatLastErrorTime, "lblStatLastErrorTime");
                this.lblStatLastErrorTime.Name = "lblStatLastErrorTime";
                // 
                // lblStatLastWriteTime
                // 
                resources.ApplyResources(this.lblStatLastWriteTime, "lblStatLastWriteTime");
                this.lblStatLastWriteTime.Name = "lblStatLastWriteTime";
                // 
                // lblStatLastReadTime
                // 
                resources.ApplyResources(this.lblStatLastReadTime, "lblStatLastReadTime");
                this.lblStatLastReadTime.Name = "lblStatLastReadTime";
                // 
                // txtStatOverruns
                // 
                resources.ApplyResources(this.txtStatOverruns, "txtStatOverruns");
                this.txtStatOverruns.Name = "txtStatOverruns";
                this.txtStatOverruns.ReadOnly = true;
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
                // lblStatRequests
                // 
                resources.ApplyResources(this.lblStatRequests, "lblStatRequests");
                this.lblStatRequests.Name = "lblStatRequests";
                // 
                // $this
                // 
                resources.ApplyResources(this, "$this");
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.Controls.Add(this.txtStatLastErrorTime);
                this.Controls.Add(this.txtStatLastWriteTime);
                this.Controls.Add(this.txtStatLastReadTime);
                this.Controls.Add(this.txtStatErrors);
                this.Controls.Add(this.txtStatRetries);
                this.Controls.Add(this.txtStatTimeouts);
                this.Controls.Add(this.txtStatRequests);
                this.Controls.Add(this.txtStatPendWriteReqCur);
                this.Controls.Add(this.txtStatDataQuality);
                this.Controls.Add(this.txtStatResponses);
                this.Controls.Add(this.lblStatOverruns);
                this.Controls.Add(this.lblStatPendWriteReqMax);
                this.Controls.Add(this.txtStatPendWriteReqMax);
                this.Controls.Add(this.lblStatPendWriteReqCur);
                this.Controls.Add(this.lblStatRuntimeMax);
                this.Controls.Add(this.txtStatRuntimeMax);
                this.Controls.Add(this.lblStatRuntimeLast);
                this.Controls.Add(this.txtStatRuntimeLast);
                this.Controls.Add(this.lblStatScanPerSec);
                this.Controls.Add(this.txtStatScanPerSec);
                this.Controls.Add(this.lblStatDemandedBytes);
                this.Controls.Add(this.txtStatDemandedBytes);
                this.Controls.Add(this.lblStatPollTimeActual);
                this.Controls.Add(this.txtStatPollTimeActual);
                this.Controls.Add(this.lblStatPollTimeSet);
                this.Controls.Add(this.txtStatPollTimeSet);
                this.Controls.Add(this.lblStatDataQuality);
                this.Controls.Add(this.lblStatLastErrorTime);
                this.Controls.Add(this.lblStatLastWriteTime);
                this.Controls.Add(this.lblStatLastReadTime);
                this.Controls.Add(this.txtStatOverruns);
                this.Controls.Add(this.lblStatErrors);
                this.Controls.Add(this.lblStatRetries);
                this.Controls.Add(this.lblStatTimeouts);
                this.Controls.Add(this.lblStatResponses);
                this.Controls.Add(this.lblStatRequests);
                this.Name = "CICSUserControlDataBlockStat_Polled";
                this.Controls.SetChildIndex(this.separator4, 0);
                this.Controls.SetChildIndex(this.separator5, 0);
                this.Controls.SetChildIndex(this.separator6, 0);
                this.Controls.SetChildIndex(this.lblStatStatus, 0);
                this.Controls.SetChildIndex(this.separator7, 0);
                this.Controls.SetChildIndex(this.lblStatLastError, 0);
                this.Controls.SetChildIndex(this.lblStatLastErrorText, 0);
                this.Controls.SetChildIndex(this.lblStatLastErrorClass, 0);
                this.Controls.SetChildIndex(this.lblStatLastErrorCode, 0);
                this.Controls.SetChildIndex(this.txtStatLastErrorClass, 0);
                this.Controls.SetChildIndex(this.txtStatLastErrorText, 0);
                this.Controls.SetChildIndex(this.txtStatLastErrorCode, 0);
                this.Controls.SetChildIndex(this.lblStatRequests, 0);
                this.Controls.SetChildIndex(this.lblStatResponses, 0);
                this.Controls.SetChildIndex(this.lblStatTimeouts, 0);
                this.Controls.SetChildIndex(this.lblStatRetries, 0);
                this.Controls.SetChildIndex(this.lblStatErrors, 0);
                this.Controls.SetChildIndex(this.txtStatOverruns, 0);
                this.Controls.SetChildIndex(this.lblStatLastReadTime, 0);
                this.Controls.SetChildIndex(this.lblStatLastWriteTime, 0);
                this.Controls.SetChildIndex(this.lblStatLastErrorTime, 0);
                this.Controls.SetChildIndex(this.lblStatDataQuality, 0);
                this.Controls.SetChildIndex(this.txtStatPollTimeSet, 0);
                this.Controls.SetChildIndex(this.lblStatPollTimeSet, 0);
                this.Controls.SetChildIndex(this.txtStatPollTimeActual, 0);
                this.Controls.SetChildIndex(this.lblStatPollTimeActual, 0);
                this.Controls.SetChildIndex(this.txtStatDemandedBytes, 0);
                this.Controls.SetChildIndex(this.lblStatDemandedBytes, 0);
                this.Controls.SetChildIndex(this.txtStatScanPerSec, 0);
                this.Controls.SetChildIndex(this.lblStatScanPerSec, 0);
                this.Controls.SetChildIndex(this.txtStatRuntimeLast, 0);
                this.Controls.SetChildIndex(this.lblStatRuntimeLast, 0);
                this.Controls.SetChildIndex(this.txtStatRuntimeMax, 0);
                this.Controls.SetChildIndex(this.lblStatRuntimeMax, 0);
                this.Controls.SetChildIndex(this.lblStatPendWriteReqCur, 0);
                this.Controls.SetChildIndex(this.txtStatPendWriteReqMax, 0);
                this.Controls.SetChildIndex(this.lblStatPendWriteReqMax, 0);
                this.Controls.SetChildIndex(this.lblStatOverruns, 0);
                this.Controls.SetChildIndex(this.txtStatResponses, 0);
                this.Controls.SetChildIndex(this.txtStatDataQuality, 0);
                this.Controls.SetChildIndex(this.txtStatPendWriteReqCur, 0);
                this.Controls.SetChildIndex(this.txtStatRequests, 0);
                this.Controls.SetChildIndex(this.txtStatTimeouts, 0);
                this.Controls.SetChildIndex(this.txtStatRetries, 0);
                this.Controls.SetChildIndex(this.txtStatErrors, 0);
                this.Controls.SetChildIndex(this.txtStatLastReadTime, 0);
                this.Controls.SetChildIndex(this.txtStatLastWriteTime, 0);
                this.Controls.SetChildIndex(this.txtStatLastErrorTime, 0);
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorCode)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorText)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorClass)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorCode)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorClass)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorText)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastError)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator7)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatStatus)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator6)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator5)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.separator4)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastErrorTime)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastWriteTime)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatLastReadTime)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatErrors)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRetries)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatTimeouts)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRequests)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqCur)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatDataQuality)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatResponses)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatOverruns)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqMax)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPendWriteReqMax)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPendWriteReqCur)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRuntimeMax)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRuntimeMax)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRuntimeLast)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatRuntimeLast)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatScanPerSec)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatScanPerSec)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatDemandedBytes)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatDemandedBytes)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPollTimeActual)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPollTimeActual)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatPollTimeSet)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatPollTimeSet)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatDataQuality)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastErrorTime)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastWriteTime)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatLastReadTime)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.txtStatOverruns)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatErrors)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRetries)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatTimeouts)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatResponses)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.lblStatRequests)).EndInit();
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            #endregion

            protected Telerik.WinControls.UI.RadTextBox txtStatLastErrorTime;
            private Telerik.WinControls.UI.RadTextBox txtStatLastWriteTime;
            private Telerik.WinControls.UI.RadTextBox txtStatLastReadTime;
            protected Telerik.WinControls.UI.RadTextBox txtStatErrors;
            protected Telerik.WinControls.UI.RadTextBox txtStatRetries;
            protected Telerik.WinControls.UI.RadTextBox txtStatTimeouts;
            private Telerik.WinControls.UI.RadTextBox txtStatRequests;
            private Telerik.WinControls.UI.RadTextBox txtStatPendWriteReqCur;
            private Telerik.WinControls.UI.RadTextBox txtStatDataQuality;
            private Telerik.WinControls.UI.RadTextBox txtStatResponses;
            private Telerik.WinControls.UI.RadLabel lblStatOverruns;
            private Telerik.WinControls.UI.RadLabel lblStatPendWriteReqMax;
            private Telerik.WinControls.UI.RadTextBox txtStatPendWriteReqMax;
            private Telerik.WinControls.UI.RadLabel lblStatPendWriteReqCur;
            private Telerik.WinControls.UI.RadLabel lblStatRuntimeMax;
            private Telerik.WinControls.UI.RadTextBox txtStatRuntimeMax;
            private Telerik.WinControls.UI.RadLabel lblStatRuntimeLast;
            private Telerik.WinControls.UI.RadTextBox txtStatRuntimeLast;
            private Telerik.WinControls.UI.RadLabel lblStatScanPerSec;
            private Telerik.WinControls.UI.RadTextBox txtStatScanPerSec;
            private Telerik.WinControls.UI.RadLabel lblStatDemandedBytes;
            private Telerik.WinControls.UI.RadTextBox txtStatDemandedBytes;
            private Telerik.WinControls.UI.RadLabel lblStatPollTimeActual;
            private Telerik.WinControls.UI.RadTextBox txtStatPollTimeActual;
            private Telerik.WinControls.UI.RadLabel lblStatPollTimeSet;
            private Telerik.WinControls.UI.RadTextBox txtStatPollTimeSet;
            private Telerik.WinControls.UI.RadLabel lblStatDataQuality;
            protected Telerik.WinControls.UI.RadLabel lblStatLastErrorTime;
            private Telerik.WinControls.UI.RadLabel lblStatLastWriteTime;
            private Telerik.WinControls.UI.RadLabel lblStatLastReadTime;
            private Telerik.WinControls.UI.RadTextBox txtStatOverruns;
            protected Telerik.WinControls.UI.RadLabel lblStatErrors;
            protected Telerik.WinControls.UI.RadLabel lblStatRetries;
            protected Telerik.WinControls.UI.RadLabel lblStatTimeouts;
            private Telerik.WinControls.UI.RadLabel lblStatResponses;
            private Telerik.WinControls.UI.RadLabel lblStatRequests;
        }
    }
}
