namespace LanbeVio
{
    partial class CICSFormChanCfg_Phys
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormChanCfg_Phys));
            this.panel2 = new Telerik.WinControls.UI.RadPanel();
            this.radioButtonOffsetElement = new Telerik.WinControls.UI.RadRadioButton();
            this.radioButtonOffsetByte = new Telerik.WinControls.UI.RadRadioButton();
            this.panel1 = new Telerik.WinControls.UI.RadPanel();
            this.radioButtonSyntaxS7NotGer = new Telerik.WinControls.UI.RadRadioButton();
            this.radioButtonSyntaxS7M = new Telerik.WinControls.UI.RadRadioButton();
            this.radioButtonSyntaxS7NotIEC = new Telerik.WinControls.UI.RadRadioButton();
            this.lblIFIXRegisterOffset = new Telerik.WinControls.UI.RadLabel();
            this.lblIOAddressSyntax = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gbDeviceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
            this.gbStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
            this.collapsiblePanelStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbCommonSettings)).BeginInit();
            this.gbCommonSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListCommWay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblCommWay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
            this.splitPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
            this.splitPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonOffsetElement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonOffsetByte)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonSyntaxS7NotGer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonSyntaxS7M)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonSyntaxS7NotIEC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblIFIXRegisterOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblIOAddressSyntax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // collapsiblePanelStatistics.PanelContainer
            // 
            resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
            // 
            // gbCommonSettings
            // 
            this.gbCommonSettings.Controls.Add(this.panel2);
            this.gbCommonSettings.Controls.Add(this.panel1);
            this.gbCommonSettings.Controls.Add(this.lblIFIXRegisterOffset);
            this.gbCommonSettings.Controls.Add(this.lblIOAddressSyntax);
            this.gbCommonSettings.Controls.SetChildIndex(this.dropDownListCommWay, 0);
            this.gbCommonSettings.Controls.SetChildIndex(this.lblCommWay, 0);
            this.gbCommonSettings.Controls.SetChildIndex(this.lblIOAddressSyntax, 0);
            this.gbCommonSettings.Controls.SetChildIndex(this.lblIFIXRegisterOffset, 0);
            this.gbCommonSettings.Controls.SetChildIndex(this.panel1, 0);
            this.gbCommonSettings.Controls.SetChildIndex(this.panel2, 0);
            // 
            // splitPanel1
            // 
            this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(200, 400);
            this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            // 
            // pnlBase
            // 
            resources.ApplyResources(this.pnlBase, "pnlBase");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radioButtonOffsetElement);
            this.panel2.Controls.Add(this.radioButtonOffsetByte);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // radioButtonOffsetElement
            // 
            resources.ApplyResources(this.radioButtonOffsetElement, "radioButtonOffsetElement");
            this.radioButtonOffsetElement.Name = "radioButtonOffsetElement";
            // 
            // radioButtonOffsetByte
            // 
            resources.ApplyResources(this.radioButtonOffsetByte, "radioButtonOffsetByte");
            this.radioButtonOffsetByte.Name = "radioButtonOffsetByte";
            this.radioButtonOffsetByte.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.radioButtonOffsetByte_ToggleStateChanging);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButtonSyntaxS7NotGer);
            this.panel1.Controls.Add(this.radioButtonSyntaxS7M);
            this.panel1.Controls.Add(this.radioButtonSyntaxS7NotIEC);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // radioButtonSyntaxS7NotGer
            // 
            resources.ApplyResources(this.radioButtonSyntaxS7NotGer, "radioButtonSyntaxS7NotGer");
            this.radioButtonSyntaxS7NotGer.Name = "radioButtonSyntaxS7NotGer";
            this.radioButtonSyntaxS7NotGer.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.radioButtonSyntaxS7NotGer_ToggleStateChanging);
            // 
            // radioButtonSyntaxS7M
            // 
            resources.ApplyResources(this.radioButtonSyntaxS7M, "radioButtonSyntaxS7M");
            this.radioButtonSyntaxS7M.Name = "radioButtonSyntaxS7M";
            this.radioButtonSyntaxS7M.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.radioButtonSyntaxS7M_ToggleStateChanging);
            // 
            // radioButtonSyntaxS7NotIEC
            // 
            resources.ApplyResources(this.radioButtonSyntaxS7NotIEC, "radioButtonSyntaxS7NotIEC");
            this.radioButtonSyntaxS7NotIEC.Name = "radioButtonSyntaxS7NotIEC";
            this.radioButtonSyntaxS7NotIEC.ToggleStateChanging += new Telerik.WinControls.UI.StateChangingEventHandler(this.radioButtonSyntaxS7NotIEC_ToggleStateChanging);
            // 
            // lblIFIXRegisterOffset
            // 
            resources.ApplyResources(this.lblIFIXRegisterOffset, "lblIFIXRegisterOffset");
            this.lblIFIXRegisterOffset.Name = "lblIFIXRegisterOffset";
            // 
            // lblIOAddressSyntax
            // 
            resources.ApplyResources(this.lblIOAddressSyntax, "lblIOAddressSyntax");
            this.lblIOAddressSyntax.Name = "lblIOAddressSyntax";
            // 
            // CICSFormChanCfg_Phys
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "CICSFormChanCfg_Phys";
            ((System.ComponentModel.ISupportInitialize)(this.gbDeviceList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
            this.gbStatistics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
            this.collapsiblePanelStatistics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbCommonSettings)).EndInit();
            this.gbCommonSettings.ResumeLayout(false);
            this.gbCommonSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListCommWay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblCommWay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
            this.splitPanel1.ResumeLayout(false);
            this.splitPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
            this.splitPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonOffsetElement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonOffsetByte)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonSyntaxS7NotGer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonSyntaxS7M)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioButtonSyntaxS7NotIEC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblIFIXRegisterOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblIOAddressSyntax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadPanel panel2;
        private Telerik.WinControls.UI.RadPanel panel1;
        private Telerik.WinControls.UI.RadLabel lblIFIXRegisterOffset;
        private Telerik.WinControls.UI.RadLabel lblIOAddressSyntax;
        protected Telerik.WinControls.UI.RadRadioButton radioButtonOffsetElement;
        protected Telerik.WinControls.UI.RadRadioButton radioButtonOffsetByte;
        protected Telerik.WinControls.UI.RadRadioButton radioButtonSyntaxS7NotGer;
        protected Telerik.WinControls.UI.RadRadioButton radioButtonSyntaxS7M;
        protected Telerik.WinControls.UI.RadRadioButton radioButtonSyntaxS7NotIEC;
    }
}
