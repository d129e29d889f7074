using Telerik.WinControls.UI;

namespace LanbeVio
{
    partial class CICSFormDataBlockCfg_Polled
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormDataBlockCfg_Polled));
            this.userControlDataBlockStat_Polled = new LanbeVio.DataBlockForms.CICSUserControlDataBlockStat_Polled();
            Telerik.WinControls.UI.CartesianArea cartesianArea3 = new Telerik.WinControls.UI.CartesianArea();
            Telerik.WinControls.UI.CategoricalAxis categoricalAxis3 = new Telerik.WinControls.UI.CategoricalAxis();
            Telerik.WinControls.UI.LinearAxis linearAxis3 = new Telerik.WinControls.UI.LinearAxis();
            Telerik.WinControls.UI.SteplineSeries steplineSeries3 = new Telerik.WinControls.UI.SteplineSeries();
            Telerik.WinControls.UI.CartesianArea cartesianArea4 = new Telerik.WinControls.UI.CartesianArea();
            Telerik.WinControls.UI.CategoricalAxis categoricalAxis4 = new Telerik.WinControls.UI.CategoricalAxis();
            Telerik.WinControls.UI.LinearAxis linearAxis4 = new Telerik.WinControls.UI.LinearAxis();
            Telerik.WinControls.UI.SteplineSeries steplineSeries4 = new Telerik.WinControls.UI.SteplineSeries();
            this.collapsiblePanelAccessCharts = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.pnlParentAccessCharts = new Telerik.WinControls.UI.RadPanel();
            this.chartView2 = new Telerik.WinControls.UI.RadChartView();
            this.chartView1 = new Telerik.WinControls.UI.RadChartView();
            this.gbPolling = new Telerik.WinControls.UI.RadGroupBox();
            this.spinEditorAccessTime = new Telerik.WinControls.UI.RadSpinEditor();
            this.cbAccessTimeEnabled = new Telerik.WinControls.UI.RadCheckBox();
            this.spinEditorSecRate = new Telerik.WinControls.UI.RadSpinEditor();
            this.cbSecRateEnabled = new Telerik.WinControls.UI.RadCheckBox();
            this.spinEditorPrimRate = new Telerik.WinControls.UI.RadSpinEditor();
            this.cbPrimRateEnabled = new Telerik.WinControls.UI.RadCheckBox();
            this.gbOtherSettings = new Telerik.WinControls.UI.RadGroupBox();
            this.cbDisableCommAlarms = new Telerik.WinControls.UI.RadCheckBox();
            this.cbDisableOutput = new Telerik.WinControls.UI.RadCheckBox();
            this.cbLatchData = new Telerik.WinControls.UI.RadCheckBox();
            this.dropDownListBlockWriteMode = new Telerik.WinControls.UI.RadDropDownList();
            this.lblBlockWriteMode = new Telerik.WinControls.UI.RadLabel();
            this.spinEditorDeadBand = new Telerik.WinControls.UI.RadSpinEditor();
            this.lblDeadBand = new Telerik.WinControls.UI.RadLabel();
            this.gbLogging = new Telerik.WinControls.UI.RadGroupBox();
            this.cbLogReads = new Telerik.WinControls.UI.RadCheckBox();
            this.cbLogWrites = new Telerik.WinControls.UI.RadCheckBox();
            this.gbAccess = new Telerik.WinControls.UI.RadGroupBox();
            this.timerAccessChart = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
            this.gbStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
            this.splitPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
            this.splitPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelAccessCharts)).BeginInit();
            this.collapsiblePanelAccessCharts.PanelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlParentAccessCharts)).BeginInit();
            this.pnlParentAccessCharts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbPolling)).BeginInit();
            this.gbPolling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorAccessTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAccessTimeEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorSecRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSecRateEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPrimRateEnabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbOtherSettings)).BeginInit();
            this.gbOtherSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDisableCommAlarms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDisableOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLatchData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListBlockWriteMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBlockWriteMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorDeadBand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDeadBand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLogging)).BeginInit();
            this.gbLogging.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogReads)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogWrites)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbAccess)).BeginInit();
            this.gbAccess.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // collapsiblePanelStatistics.PanelContainer
            // 
            this.collapsiblePanelStatistics.PanelContainer.Controls.Add(this.userControlDataBlockStat_Polled);
            resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
            // 
            // userControlDataBlockStat_Polled
            // 
            resources.ApplyResources(this.userControlDataBlockStat_Polled, "userControlDataBlockStat_Polled");
            this.userControlDataBlockStat_Polled.Name = "userControlDataBlockStat_Polled";
            // 
            // gbStatistics
            // 
            resources.ApplyResources(this.gbStatistics, "gbStatistics");
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            // 
            // splitPanel1
            // 
            this.splitPanel1.Controls.Add(this.gbLogging);
            this.splitPanel1.Controls.Add(this.gbOtherSettings);
            this.splitPanel1.Controls.Add(this.gbPolling);
            resources.ApplyResources(this.splitPanel1, "splitPanel1");
            this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(356, 346);
            this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0, -0.4097995F);
            this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, -286);
            this.splitPanel1.Controls.SetChildIndex(this.gbPolling, 0);
            this.splitPanel1.Controls.SetChildIndex(this.gbOtherSettings, 0);
            this.splitPanel1.Controls.SetChildIndex(this.gbLogging, 0);
            // 
            // splitPanel2
            // 
            this.splitPanel2.Controls.Add(this.gbAccess);
            resources.ApplyResources(this.splitPanel2, "splitPanel2");
            this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0, -0.2236287F);
            this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 286);
            this.splitPanel2.Controls.SetChildIndex(this.gbAccess, 0);
            this.splitPanel2.Controls.SetChildIndex(this.gbStatistics, 0);
            // 
            // pnlBase
            // 
            resources.ApplyResources(this.pnlBase, "pnlBase");
            // 
            // collapsiblePanelAccessCharts
            // 
            this.collapsiblePanelAccessCharts.AnimationFrames = 0;
            this.collapsiblePanelAccessCharts.AnimationInterval = 0;
            resources.ApplyResources(this.collapsiblePanelAccessCharts, "collapsiblePanelAccessCharts");
            this.collapsiblePanelAccessCharts.IsExpanded = false;
            this.collapsiblePanelAccessCharts.Name = "collapsiblePanelAccessCharts";
            this.collapsiblePanelAccessCharts.OwnerBoundsCache = new System.Drawing.Rectangle(13, 21, 837, 348);
            // 
            // collapsiblePanelAccessCharts.PanelContainer
            // 
            this.collapsiblePanelAccessCharts.PanelContainer.Controls.Add(this.pnlParentAccessCharts);
            resources.ApplyResources(this.collapsiblePanelAccessCharts.PanelContainer, "collapsiblePanelAccessCharts.PanelContainer");
            this.collapsiblePanelAccessCharts.ShowHeaderLine = false;
            // 
            // pnlParentAccessCharts
            // 
            this.pnlParentAccessCharts.Controls.Add(this.chartView2);
            this.pnlParentAccessCharts.Controls.Add(this.chartView1);
            resources.ApplyResources(this.pnlParentAccessCharts, "pnlParentAccessCharts");
            this.pnlParentAccessCharts.Name = "pnlParentAccessCharts";
            // 
            // chartView2
            // 
            this.chartView2.AreaDesign = cartesianArea3;
            categoricalAxis3.IsPrimary = true;
            categoricalAxis3.LabelInterval = 10;
            categoricalAxis3.PlotMode = Telerik.Charting.AxisPlotMode.OnTicks;
            categoricalAxis3.ShowLabels = false;
            categoricalAxis3.Title = "Byte Index";
            linearAxis3.AxisType = Telerik.Charting.AxisType.Second;
            linearAxis3.ClipLabels = false;
            linearAxis3.IsPrimary = true;
            linearAxis3.MajorStep = 1;
            linearAxis3.Maximum = 1;
            linearAxis3.Minimum = 0;
            linearAxis3.ShowLabels = false;
            linearAxis3.TickLength = 0;
            linearAxis3.TickOrigin = null;
            linearAxis3.TickWidth = 0F;
            linearAxis3.Title = "";
            this.chartView2.Axes.AddRange(new Telerik.WinControls.UI.Axis[] {
            categoricalAxis3,
            linearAxis3});
            resources.ApplyResources(this.chartView2, "chartView2");
            this.chartView2.Name = "chartView2";
            // 
            // 
            // 
            steplineSeries3.HorizontalAxis = categoricalAxis3;
            steplineSeries3.VerticalAxis = linearAxis3;
            this.chartView2.Series.AddRange(new Telerik.WinControls.UI.ChartSeries[] {
            steplineSeries3});
            this.chartView2.ShowGrid = false;
            // 
            // chartView1
            // 
            this.chartView1.AreaDesign = cartesianArea4;
            categoricalAxis4.IsPrimary = true;
            categoricalAxis4.LabelInterval = 10;
            categoricalAxis4.PlotMode = Telerik.Charting.AxisPlotMode.OnTicks;
            categoricalAxis4.ShowLabels = false;
            categoricalAxis4.Title = "Byte Index";
            linearAxis4.AxisType = Telerik.Charting.AxisType.Second;
            linearAxis4.ClipLabels = false;
            linearAxis4.IsPrimary = true;
            linearAxis4.MajorStep = 1;
            linearAxis4.Maximum = 1;
            linearAxis4.Minimum = 0;
            linearAxis4.ShowLabels = false;
            linearAxis4.TickLength = 0;
            linearAxis4.TickOrigin = null;
            linearAxis4.TickWidth = 0F;
            linearAxis4.Title = "";
            this.chartView1.Axes.AddRange(new Telerik.WinControls.UI.Axis[] {
            categoricalAxis4,
            linearAxis4});
            resources.ApplyResources(this.chartView1, "chartView1");
            this.chartView1.Name = "chartView1";
            // 
            // 
            // 
            steplineSeries4.HorizontalAxis = categoricalAxis4;
            steplineSeries4.VerticalAxis = linearAxis4;
            this.chartView1.Series.AddRange(new Telerik.WinControls.UI.ChartSeries[] {
            steplineSeries4});
            this.chartView1.ShowGrid = false;
            // 
            // gbPolling
            // 
            this.gbPolling.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbPolling.Controls.Add(this.spinEditorAccessTime);
            this.gbPolling.Controls.Add(this.cbAccessTimeEnabled);
            this.gbPolling.Controls.Add(this.spinEditorSecRate);
            this.gbPolling.Controls.Add(this.cbSecRateEnabled);
            this.gbPolling.Controls.Add(this.spinEditorPrimRate);
            this.gbPolling.Controls.Add(this.cbPrimRateEnabled);
            resources.ApplyResources(this.gbPolling, "gbPolling");
            this.gbPolling.Name = "gbPolling";
            // 
            // spinEditorAccessTime
            // 
            resources.ApplyResources(this.spinEditorAccessTime, "spinEditorAccessTime");
            this.spinEditorAccessTime.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.spinEditorAccessTime.Name = "spinEditorAccessTime";
            this.spinEditorAccessTime.TabStop = false;
            this.spinEditorAccessTime.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorAccessTime_ValueChanging);
            // 
            // cbAccessTimeEnabled
            // 
            this.cbAccessTimeEnabled.CheckAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.cbAccessTimeEnabled, "cbAccessTimeEnabled");
            this.cbAccessTimeEnabled.Name = "cbAccessTimeEnabled";
            this.cbAccessTimeEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbAccessTimeEnabled_CheckStateChanging);
            // 
            // spinEditorSecRate
            // 
            resources.ApplyResources(this.spinEditorSecRate, "spinEditorSecRate");
            this.spinEditorSecRate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.spinEditorSecRate.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.spinEditorSecRate.Name = "spinEditorSecRate";
            this.spinEditorSecRate.TabStop = false;
            this.spinEditorSecRate.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorSecRate_ValueChanging);
            // 
            // cbSecRateEnabled
            // 
            this.cbSecRateEnabled.CheckAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.cbSecRateEnabled, "cbSecRateEnabled");
            this.cbSecRateEnabled.Name = "cbSecRateEnabled";
            this.cbSecRateEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbSecRateEnabled_CheckStateChanging);
            // 
            // spinEditorPrimRate
            // 
            resources.ApplyResources(this.spinEditorPrimRate, "spinEditorPrimRate");
            this.spinEditorPrimRate.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.spinEditorPrimRate.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.spinEditorPrimRate.Name = "spinEditorPrimRate";
            this.spinEditorPrimRate.TabStop = false;
            this.spinEditorPrimRate.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorPrimRate_ValueChanging);
            // 
            // cbPrimRateEnabled
            // 
            this.cbPrimRateEnabled.CheckAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.cbPrimRateEnabled, "cbPrimRateEnabled");
            this.cbPrimRateEnabled.Name = "cbPrimRateEnabled";
            this.cbPrimRateEnabled.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbPrimRateEnabled_CheckStateChanging);
            // 
            // gbOtherSettings
            // 
            this.gbOtherSettings.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbOtherSettings.Controls.Add(this.cbDisableCommAlarms);
            this.gbOtherSettings.Controls.Add(this.cbDisableOutput);
            this.gbOtherSettings.Controls.Add(this.cbLatchData);
            this.gbOtherSettings.Controls.Add(this.dropDownListBlockWriteMode);
            this.gbOtherSettings.Controls.Add(this.lblBlockWriteMode);
            this.gbOtherSettings.Controls.Add(this.spinEditorDeadBand);
            this.gbOtherSettings.Controls.Add(this.lblDeadBand);
            resources.ApplyResources(this.gbOtherSettings, "gbOtherSettings");
            this.gbOtherSettings.Name = "gbOtherSettings";
            // 
            // cbDisableCommAlarms
            // 
            resources.ApplyResources(this.cbDisableCommAlarms, "cbDisableCommAlarms");
            this.cbDisableCommAlarms.Name = "cbDisableCommAlarms";
            this.cbDisableCommAlarms.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbDisableCommAlarms_CheckStateChanging);
            // 
            // cbDisableOutput
            // 
            resources.ApplyResources(this.cbDisableOutput, "cbDisableOutput");
            this.cbDisableOutput.Name = "cbDisableOutput";
            this.cbDisableOutput.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbDisableOutput_CheckStateChanging);
            // 
            // cbLatchData
            // 
            resources.ApplyResources(this.cbLatchData, "cbLatchData");
            this.cbLatchData.Name = "cbLatchData";
            this.cbLatchData.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbLatchData_CheckStateChanging);
            // 
            // dropDownListBlockWriteMode
            // 
            this.dropDownListBlockWriteMode.DropDownAnimationEnabled = false;
            this.dropDownListBlockWriteMode.DropDownHeight = 0;
            resources.ApplyResources(this.dropDownListBlockWriteMode, "dropDownListBlockWriteMode");
            this.dropDownListBlockWriteMode.Name = "dropDownListBlockWriteMode";
            this.dropDownListBlockWriteMode.SelectedIndexChanging += new Telerik.WinControls.UI.Data.PositionChangingEventHandler(this.dropDownListBlockWriteMode_SelectedIndexChanging);
            ((Telerik.WinControls.UI.RadDropDownListElement)(this.dropDownListBlockWriteMode.GetChildAt(0))).AutoSizeMode = Telerik.WinControls.RadAutoSizeMode.Auto;
            // 
            // lblBlockWriteMode
            // 
            resources.ApplyResources(this.lblBlockWriteMode, "lblBlockWriteMode");
            this.lblBlockWriteMode.Name = "lblBlockWriteMode";
            // 
            // spinEditorDeadBand
            // 
            resources.ApplyResources(this.spinEditorDeadBand, "spinEditorDeadBand");
            this.spinEditorDeadBand.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.spinEditorDeadBand.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.spinEditorDeadBand.Name = "spinEditorDeadBand";
            this.spinEditorDeadBand.TabStop = false;
            this.spinEditorDeadBand.ValueChanging += new Telerik.WinControls.UI.ValueChangingEventHandler(this.spinEditorDeadBand_ValueChanging);
            // 
            // lblDeadBand
            // 
            resources.ApplyResources(this.lblDeadBand, "lblDeadBand");
            this.lblDeadBand.Name = "lblDeadBand";
            // 
            // gbLogging
            // 
            this.gbLogging.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbLogging.Controls.Add(this.cbLogReads);
            this.gbLogging.Controls.Add(this.cbLogWrites);
            resources.ApplyResources(this.gbLogging, "gbLogging");
            this.gbLogging.Name = "gbLogging";
            // 
            // cbLogReads
            // 
            resources.ApplyResources(this.cbLogReads, "cbLogReads");
            this.cbLogReads.Name = "cbLogReads";
            this.cbLogReads.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbLogReads_CheckStateChanging);
            // 
            // cbLogWrites
            // 
            resources.ApplyResources(this.cbLogWrites, "cbLogWrites");
            this.cbLogWrites.Name = "cbLogWrites";
            this.cbLogWrites.CheckStateChanging += new Telerik.WinControls.UI.CheckStateChangingEventHandler(this.cbLogWrites_CheckStateChanging);
            // 
            // gbAccess
            // 
            this.gbAccess.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.gbAccess.Controls.Add(this.collapsiblePanelAccessCharts);
            resources.ApplyResources(this.gbAccess, "gbAccess");
            this.gbAccess.Name = "gbAccess";
            this.gbAccess.SizeChanged += new System.EventHandler(this.gbAccess_SizeChanged);
            // 
            // timerAccessChart
            // 
            this.timerAccessChart.Interval = 1000;
            // 
            // CICSFormDataBlockCfg_Polled
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CICSFormDataBlockCfg_Polled";
            this.RootElement.ApplyShapeToControl = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CICSFormDataBlockCfg_Polled_FormClosed);
            this.Load += new System.EventHandler(this.CICSFormDataBlockCfg_Polled_Load);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
            this.gbStatistics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
            this.splitPanel1.ResumeLayout(false);
            this.splitPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
            this.splitPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
            this.pnlBase.ResumeLayout(false);
            this.collapsiblePanelAccessCharts.PanelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelAccessCharts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlParentAccessCharts)).EndInit();
            this.pnlParentAccessCharts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbPolling)).EndInit();
            this.gbPolling.ResumeLayout(false);
            this.gbPolling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorAccessTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAccessTimeEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorSecRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSecRateEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPrimRateEnabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbOtherSettings)).EndInit();
            this.gbOtherSettings.ResumeLayout(false);
            this.gbOtherSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDisableCommAlarms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDisableOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLatchData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dropDownListBlockWriteMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBlockWriteMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditorDeadBand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblDeadBand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLogging)).EndInit();
            this.gbLogging.ResumeLayout(false);
            this.gbLogging.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogReads)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLogWrites)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbAccess)).EndInit();
            this.gbAccess.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private LanbeVio.DataBlockForms.CICSUserControlDataBlockStat_Polled userControlDataBlockStat_Polled;
        private RadCollapsiblePanel collapsiblePanelAccessCharts;
        private RadPanel pnlParentAccessCharts;
        private RadChartView chartView2;
        private RadChartView chartView1;
        private System.Windows.Forms.Timer timerAccessChart;
        protected RadGroupBox gbPolling;
        protected RadSpinEditor spinEditorAccessTime;
        protected RadCheckBox cbAccessTimeEnabled;
        protected RadSpinEditor spinEditorSecRate;
        protected RadCheckBox cbSecRateEnabled;
        protected RadSpinEditor spinEditorPrimRate;
        protected RadCheckBox cbPrimRateEnabled;
        protected RadGroupBox gbOtherSettings;
        private RadCheckBox cbDisableCommAlarms;
        private RadCheckBox cbDisableOutput;
        private RadCheckBox cbLatchData;
        private RadDropDownList dropDownListBlockWriteMode;
        private RadLabel lblBlockWriteMode;
        private RadSpinEditor spinEditorDeadBand;
        private RadLabel lblDeadBand;
        protected RadGroupBox gbLogging;
        protected RadCheckBox cbLogReads;
        protected RadCheckBox cbLogWrites;
        protected RadGroupBox gbAccess;
    }
}
