/*
 * Configuration form for a polled data block: it loads the block's polling rates, access time,
 * dead band, block write mode, latch, output, comm-alarm and logging settings into Telerik
 * controls, and sends each user edit through the block's ValidatePropertyValue, cancelling the
 * edit and showing errors when that returns false. Values written by code run with the inherited
 * initialization flag raised, saved and restored through ourStack, so the Changing handlers skip
 * validation for them. Property-change notifications from the block reach
 * DataBlock_PropertyValueChanged, which calls the same Initialize helpers used at start-up. While
 * the access-chart panel is expanded, a one-second timer queues ReadAccessBitmap requests.
 * ProcessStatisticsObject turns the returned per-byte timers and poll modes into bars, in one
 * chart for up to 256 bytes and split across two charts above that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ICSClassLibrary;
using ICSDrvClassLibrary;
using LanbeVio.Properties;
using ICSErrorLogger;
using ICSForms;
using System.Linq.Expressions;

using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.Charting;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI.Docking;

namespace LanbeVio
{
    /// <summary>
    /// Class implements the data block config of a polled driver.
    /// </summary>
    public partial class CICSFormDataBlockCfg_Polled : CFormDataBlockCfg_Common
    {
        /// <summary>
        /// Data sources of chart 1's three bar series, one point per byte: full-height bars for
        /// primary-rate bytes, full-height bars for secondary-rate bytes, and the access-timer
        /// value of primary-rate bytes. They stay null until the Load handler creates them, so
        /// ProcessStatisticsObject needs the form to have loaded before it can draw.
        /// </summary>
        private BindingList<CAccessInfoObject> accessChart1SeriesPrimaryPoll;
        private BindingList<CAccessInfoObject> accessChart1SeriesSecondaryPoll;
        private BindingList<CAccessInfoObject> accessChart1SeriesAccessTime;
        /// <summary>
        /// Same three lists for chart 2, which holds the second half of the bytes when the block
        /// has more than 256 of them and stays hidden otherwise.
        /// </summary>
        private BindingList<CAccessInfoObject> accessChart2SeriesPrimaryPoll;
        private BindingList<CAccessInfoObject> accessChart2SeriesSecondaryPoll;
        private BindingList<CAccessInfoObject> accessChart2SeriesAccessTime;

        #region Constructor, destructor, initialization

        /// <summary>
        /// Contructor.
        /// </summary>
        public CICSFormDataBlockCfg_Polled()
        {
            // Builds only the designer layout. Unlike the constructor below, it registers no
            // group-box expander and no help controls, and it passes no parent to the base class.
            InitializeComponent();
        }

        /// <summary>Constructur that takes a pointer to the parent class.</summary>
        /// <param name="parent">Pointer to the parent FormMain. needed for message passing.</param>
        public CICSFormDataBlockCfg_Polled(CICSFormMain parent) : base(parent)
        {
            // The expander and help registrations below refer to controls that InitializeComponent
            // creates, so they must come after it.
            InitializeComponent();

            // Links the access group box with its collapsible chart panel and the panel that holds
            // both charts; the final true is the expander's monitorSizeChanged argument.
            AddGroupBoxExpander(new CGroupBoxExpander(gbAccess, collapsiblePanelAccessCharts, pnlParentAccessCharts, /*monitorSizeChanged*/ true));

            // Register help controls
            CHelpHandler.AddHelpContainerControl(gbPolling, "Data_Block_Polling_Setup");
            // Each spin editor and its enable check box map to the same help key, so both controls
            // of a pair open the same help topic.
            CHelpHandler.AddHelpControls("Data_Block_Polling_Setup", new Dictionary<Control, string> {
                { spinEditorPrimRate, "PRIMARY_RATE" }, { cbPrimRateEnabled, "PRIMARY_RATE" },
                { spinEditorSecRate, "SECONDARY_RATE" }, { cbSecRateEnabled, "SECONDARY_RATE" },
                { spinEditorAccessTime, "ACCESS_TIME" }, { cbAccessTimeEnabled, "ACCESS_TIME" }
            });

            // The other-settings group follows the same scheme: each label shares the help key of
            // the control it captions.
            CHelpHandler.AddHelpContainerControl(gbOtherSettings, "Data_Block_Other_Settings");
            CHelpHandler.AddHelpControls("Data_Block_Other_Settings", new Dictionary<Control, string> {
                { spinEditorDeadBand, "DEAD_BAND" }, { lblDeadBand, "DEAD_BAND" },
                { dropDownListBlockWriteMode, "BLOCK_WRITE_MODE" }, { lblBlockWriteMode, "BLOCK_WRITE_MODE" },
                { cbLatchData , "LATCH_DATA" }, { cbDisableOutput , "DISABLE_OUTPUTS" }, { cbDisableCommAlarms , "SUPRESS_COMM_ALARMS" }
            });
            // The two logging check boxes each get their own key within the logging help
            // container.
            CHelpHandler.AddHelpContainerControl(gbLogging, "Data_Block_Logging_Setup");
            CHelpHandler.AddHelpControls("Data_Block_Logging_Setup", new Dictionary<Control, string>
            {
                { cbLogReads, "LOG_READ_OPERATIONS" },
                { cbLogWrites, "LOG_WRITE_OPERATIONS" }
            });
        }

        /// <summary>
        /// Initialize this form with the selected item dataBlock.
        /// </summary>
        /// <param name="dataBlockID">ID of the object to select.</param>
        /// <param name="objectTreeViewNode">TreeView Node that stores this dataBlock.</param>
        public override void Initialize(uint dataBlockID, RadTreeNode objectTreeViewNode)
        {
            // The base Initialize runs first, and only after it does this override read the
            // inherited dataBlock field through the cast below.
            base.Initialize(dataBlockID, objectTreeViewNode);
            try
            {
                // The current flag is saved before it is raised, so the nested helpers, which push
                // and pop in the same way, return it to true rather than false. The finally block
                // restores the caller's value even when an exception is thrown.
                ourStack.Push(initialization);
                initialization = true;

                // This is a direct cast. A dataBlock of another type throws InvalidCastException,
                // which the catch below logs, and a null dataBlock skips all control setup.
                CICSDrvDataBlockPolled thisDataBlockPolled = (CICSDrvDataBlockPolled)dataBlock;
                if (thisDataBlockPolled != null)
                {
                    // Initialize gbPolling:
                    InitializePrimRateCheckBox();
                    // For each rate the check-box helper runs before the field helper. The first
                    // sets read-only state, spin buttons and text colours; the second writes the
                    // seconds value, or 0 while the rate is disabled.
                    InitializePrimRateField();
                    InitializeSecRateCheckBox();
                    InitializeSecRateField();
                    InitializeAccessTimeCheckBox();
                    InitializeAccessTimeField();

                    // Initialize gbOtherSettings:
                    spinEditorDeadBand.Value = System.Convert.ToDecimal((dataBlock as CICSDrvDataBlockPolled).DeadBand);
                    // The list is rebuilt from the name-to-flag dictionary before the current mode
                    // is selected, because the selection is made by name and needs the items to
                    // exist.
                    InitializeBlockWriteModeComboBox();
                    SetCurrentBlockWriteModeInComboBox();
                    // Numeric flags map to check states: only the value 1 checks a box, and every
                    // other value, 0 or above 1, leaves it unchecked.
                    cbLatchData.CheckState = (dataBlock as CICSDrvDataBlockPolled).LatchDataNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                    cbDisableOutput.CheckState = (dataBlock as CICSDrvDataBlockPolled).OutputDisabledNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                    cbDisableCommAlarms.CheckState = (dataBlock as CICSDrvDataBlockPolled).CommAlarmingNum == 1 ? CheckState.Checked : CheckState.Unchecked;

                    // Initialize gbLogging:
                    cbLogReads.CheckState = ((int)(dataBlock as CICSDrvDataBlockPolled).Log2FileNum & (int)CICSDrvDataBlockPolled.ELog2FileNum_t.LogRead) == (int)CICSDrvDataBlockPolled.ELog2FileNum_t.LogRead ? CheckState.Checked : CheckState.Unchecked;
                    // Log2FileNum is a bit set. Each box tests only its own bit, so reads and
                    // writes can both be on. A value with only the LogWrite bit set leaves Log
                    // reads unchecked and Log writes checked.
                    cbLogWrites.CheckState = ((int)(dataBlock as CICSDrvDataBlockPolled).Log2FileNum & (int)CICSDrvDataBlockPolled.ELog2FileNum_t.LogWrite) == (int)CICSDrvDataBlockPolled.ELog2FileNum_t.LogWrite ? CheckState.Checked : CheckState.Unchecked;


                    // Subscribes so that channel property changes reach
                    // Channel_PropertyValueChanged. The FormClosed handler removes this
                    // subscription behind the same null checks.
                    if ((dataBlock.Device != null) && (dataBlock.Device.Channel != null))
                        dataBlock.Device.Channel.PropertyValueChanged += Channel_PropertyValueChanged;
                }
            }
            catch (Exception ex)
            {
                // The error is logged to the log viewer rather than rethrown, so controls set
                // before the failing step keep their new values.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
            finally
            {
                // Puts back the value that was saved on entry, so a caller that had already raised
                // the flag still sees it raised.
                initialization = (bool)ourStack.Pop();
            }
        }

        /// <summary>
        /// Returns all form's group boxes (RadGroupBox).
        /// </summary>
        /// <param name="gbes">All form's RadGroupBoxes are passed back within this list.</param>
        public override void GetAllGroupBoxesOfForm(ref List<RadGroupBox> gbes)
        {
            // The base class adds its group boxes first, and this form's four boxes are appended
            // after them, skipping any that are null.
            base.GetAllGroupBoxesOfForm(ref gbes);
            if (gbPolling != null)
                gbes.Add(gbPolling);
            if (gbOtherSettings != null)
                gbes.Add(gbOtherSettings);
            if (gbLogging != null)
                gbes.Add(gbLogging);
            if (gbAccess != null)
                gbes.Add(gbAccess);
        }

        #endregion

        #region Properties
        /// <summary>Just return the respective form control.</summary>
        public override RadSplitContainer SplitContainer { get { return splitContainer; } }

        /// <summary>Just return the respective form control.</summary>
        public override SplitPanel SplitPanelUpper { get { return splitPanel1; } }

        /// <summary>Just return the respective form control.</summary>
        public override SplitPanel SplitPanelLower { get { return splitPanel2; } }

        #endregion

        #region Methods

        /// <summary>
        /// Handles replies to online requests for this form. ReadStatistics goes to the statistics
        /// user control. ReadAccessBitmap rebuilds the access charts from the object's
        /// AccessTimers, PollModes and QualityWords arrays, which are read by the same index, one
        /// entry per byte of the block. Every other request type gets only the base call.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            base.ProcessStatisticsObject(icsDrvObject, requestType);

            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
            {
                userControlDataBlockStat_Polled.ProcessStatisticsObject(icsDrvObject, requestType);
            }
            else if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadAccessBitmap)
            {
                // byteIndex1 and byteIndex2 count the points written to chart 1 and chart 2.
                // byteIndexRaw is the absolute byte position, which becomes a bar's category when
                // its point is first created.
                int byteIndex1 = 0; // major chart (or chart 1 aka chartView1)
                int byteIndex2 = 0; // chart 2 (aka chartView2)
                int byteIndexRaw = 0;
                // GetLength(0) gives the number of bytes in the block, and integer division halves
                // it for the two-chart case; 600 bytes give 300 points per chart.
                int noOfPoints = (icsDrvObject as CICSDrvDataBlockPolled).AccessTimers.GetLength(0);
                int noOfMaxPointsPerChart = noOfPoints / 2;

                // These are the heights given to the three series for the current byte, and they
                // are rewritten for every byte in the branches below.
                byte primaryPollTimerY = 0;
                byte secondaryPollTimerY = 0;
                byte accessTimerY = 0;
                CICSDrvDataBlockPolled.EPoolMode_t pollMode;
                UInt16 qualityWord;

                // Height of the full primary and secondary bars. It matches the vertical axis
                // maximum that timerAccessChart_Tick sets, 5 while the access time is disabled and
                // otherwise the access time in seconds, so these bars reach the top of the chart.
                // Convert.ToByte accepts only 0 to 255 and throws OverflowException for larger
                // values.
                byte accessTimeInSeconds = 5;
                if (!(dataBlock as CICSDrvDataBlockPolled).AccessTimeDisabled)
                    accessTimeInSeconds = System.Convert.ToByte((dataBlock as CICSDrvDataBlockPolled).AccessTimeInSeconds);

                // Up to 256 bytes are drawn in chart 1 alone. Above that the first half goes to
                // chart 1 and the rest to chart 2: 200 bytes use one chart, and 600 bytes use two
                // charts of 300.
                if (noOfPoints <= 256)
                {
                    // With a single chart the axis spacing comes from the full byte count: 256
                    // bytes give label interval 10, and 200 bytes give 5.
                    SetNoOfVisibleCharts(1);
                    SetXAxisLabelAndTickInterval(1, noOfPoints);
                    foreach (byte yValue in (icsDrvObject as CICSDrvDataBlockPolled).AccessTimers)
                    {
                        // PollModes and QualityWords are read at the same index as the current
                        // timer, so both arrays must be at least as long as AccessTimers.
                        pollMode = (icsDrvObject as CICSDrvDataBlockPolled).PollModes[byteIndex1];
                        qualityWord = (icsDrvObject as CICSDrvDataBlockPolled).QualityWords[byteIndex1];
                        byteIndexRaw = byteIndex1;
                        // A primary-rate byte gets a full primary bar plus an access bar of its
                        // own timer value. A secondary-rate byte gets only a full secondary bar,
                        // and any other mode gets no bar. With an access time of 10 s, a primary
                        // byte with timer 3 gives heights 10, 0, 3 and a secondary byte gives 0,
                        // 10, 0.
                        if (pollMode == CICSDrvDataBlockPolled.EPoolMode_t.PrimaryRate)
                        {
                            primaryPollTimerY = accessTimeInSeconds;
                            secondaryPollTimerY = 0;
                            accessTimerY = yValue;
                        }
                        else if (pollMode == CICSDrvDataBlockPolled.EPoolMode_t.SecondaryRate)
                        {
                            primaryPollTimerY = 0;
                            secondaryPollTimerY = accessTimeInSeconds;
                            accessTimerY = 0;
                        }
                        else
                        {
                            primaryPollTimerY = 0;
                            secondaryPollTimerY = 0;
                            accessTimerY = 0;
                        }
                        // Every series gets a point at the same index, so the three lists stay
                        // equal in length and line up byte for byte.
                        SetChartSeriesPoint(accessChart1SeriesPrimaryPoll, byteIndex1, byteIndexRaw, primaryPollTimerY);
                        SetChartSeriesPoint(accessChart1SeriesSecondaryPoll, byteIndex1, byteIndexRaw, secondaryPollTimerY);
                        SetChartSeriesPoint(accessChart1SeriesAccessTime, byteIndex1, byteIndexRaw, accessTimerY);

                        ++byteIndex1;
                    }
                    // Colour and title follow the data block's overall QualityString, not the
                    // per-byte quality words.
                    SetBackgroundColorOfChart(chartView1, displayQualityStringInTitle: true);

                    // Remove any surplus indices.
                    while (accessChart1SeriesPrimaryPoll.Count > (icsDrvObject as CICSDrvDataBlockPolled).AccessTimers.GetLength(0))
                        accessChart1SeriesPrimaryPoll.RemoveAt(accessChart1SeriesPrimaryPoll.Count - 1);
                    // Trimming covers a block that has shrunk since the last reply.
                    // SetChartSeriesPoint only adds or overwrites points, so points from a longer
                    // earlier reply would otherwise remain in the lists.
                    while (accessChart1SeriesSecondaryPoll.Count > (icsDrvObject as CICSDrvDataBlockPolled).AccessTimers.GetLength(0))
                        accessChart1SeriesSecondaryPoll.RemoveAt(accessChart1SeriesSecondaryPoll.Count - 1);
                    while (accessChart1SeriesAccessTime.Count > (icsDrvObject as CICSDrvDataBlockPolled).AccessTimers.GetLength(0))
                        accessChart1SeriesAccessTime.RemoveAt(accessChart1SeriesAccessTime.Count - 1);
                }
                else
                {
                    // In two-chart mode the spacing comes from the per-chart count: 600 bytes give
                    // 300 per chart and label interval 10, and 400 bytes give 200 per chart and
                    // interval 5.
                    SetNoOfVisibleCharts(2);
                    SetXAxisLabelAndTickInterval(2, noOfMaxPointsPerChart);
                    foreach (byte yValue in (icsDrvObject as CICSDrvDataBlockPolled).AccessTimers)
                    {
                        // byteIndex1 + byteIndex2 is the absolute byte position in both phases.
                        // While chart 1 fills, byteIndex2 is 0; afterwards byteIndex1 stays at
                        // noOfMaxPointsPerChart while byteIndex2 counts up.
                        pollMode = (icsDrvObject as CICSDrvDataBlockPolled).PollModes[byteIndex1 + byteIndex2];
                        qualityWord = (icsDrvObject as CICSDrvDataBlockPolled).QualityWords[byteIndex1 + byteIndex2];
                        // Chart 1 takes the first noOfMaxPointsPerChart bytes, and every later
                        // byte goes to chart 2.
                        if (byteIndex1 < noOfMaxPointsPerChart)
                        {
                            byteIndexRaw = byteIndex1;
                            if (pollMode == CICSDrvDataBlockPolled.EPoolMode_t.PrimaryRate)
                            {
                                primaryPollTimerY = accessTimeInSeconds;
                                secondaryPollTimerY = 0;
                                accessTimerY = yValue;
                            }
                            else if (pollMode == CICSDrvDataBlockPolled.EPoolMode_t.SecondaryRate)
                            {
                                primaryPollTimerY = 0;
                                secondaryPollTimerY = accessTimeInSeconds;
                                accessTimerY = 0;
                            }
                            else
                            {
                                primaryPollTimerY = 0;
                                secondaryPollTimerY = 0;
                                accessTimerY = 0;
                            }
                            SetChartSeriesPoint(accessChart1SeriesPrimaryPoll, byteIndex1, byteIndexRaw, primaryPollTimerY);
                            SetChartSeriesPoint(accessChart1SeriesSecondaryPoll, byteIndex1, byteIndexRaw, secondaryPollTimerY);
                            SetChartSeriesPoint(accessChart1SeriesAccessTime, byteIndex1, byteIndexRaw, accessTimerY);
                            byteIndex1++;
                        }
                        else
                        {
                            // Chart-2 points are numbered from 0 but keep the absolute byte
                            // position as their category. With 600 bytes, the byte at position 300
                            // becomes chart-2 point 0 with category 300.
                            byteIndexRaw = byteIndex1 + byteIndex2;
                            if (pollMode == CICSDrvDataBlockPolled.EPoolMode_t.PrimaryRate)
                            {
                                primaryPollTimerY = accessTimeInSeconds;
                                secondaryPollTimerY = 0;
                                accessTimerY = yValue;
                            }
                            else if (pollMode == CICSDrvDataBlockPolled.EPoolMode_t.SecondaryRate)
                            {
                                primaryPollTimerY = 0;
                                secondaryPollTimerY = accessTimeInSeconds;
                                accessTimerY = 0;
                            }
                            else
                            {
                                primaryPollTimerY = 0;
                                secondaryPollTimerY = 0;
                                accessTimerY = 0;
                            }
                            SetChartSeriesPoint(accessChart2SeriesPrimaryPoll, byteIndex2, byteIndexRaw, primaryPollTimerY);
                            SetChartSeriesPoint(accessChart2SeriesSecondaryPoll, byteIndex2, byteIndexRaw, secondaryPollTimerY);
                            SetChartSeriesPoint(accessChart2SeriesAccessTime, byteIndex2, byteIndexRaw, accessTimerY);
                            byteIndex2++;
                        }
                        // Inside the foreach these calls run once per byte. Chart 2 gets the same
                        // background colour but no title, so the quality text appears only once,
                        // above chart 1.
                        SetBackgroundColorOfChart(chartView1, displayQualityStringInTitle: true);
                        SetBackgroundColorOfChart(chartView2, displayQualityStringInTitle: false);

                        // Remove any surplus indices.
                        while (accessChart1SeriesPrimaryPoll.Count > noOfMaxPointsPerChart)
                            accessChart1SeriesPrimaryPoll.RemoveAt(accessChart1SeriesPrimaryPoll.Count - 1);
                        while (accessChart1SeriesSecondaryPoll.Count > noOfMaxPointsPerChart)
                            accessChart1SeriesSecondaryPoll.RemoveAt(accessChart1SeriesSecondaryPoll.Count - 1);
                        while (accessChart1SeriesAccessTime.Count > noOfMaxPointsPerChart)
                            accessChart1SeriesAccessTime.RemoveAt(accessChart1SeriesAccessTime.Count - 1);
                        // The chart-2 lists are cut to the same per-chart count as the chart-1
                        // lists above.
                        while (accessChart2SeriesPrimaryPoll.Count > noOfMaxPointsPerChart)
                            accessChart2SeriesPrimaryPoll.RemoveAt(accessChart2SeriesPrimaryPoll.Count - 1);
                        while (accessChart2SeriesSecondaryPoll.Count > noOfMaxPointsPerChart)
                            accessChart2SeriesSecondaryPoll.RemoveAt(accessChart2SeriesSecondaryPoll.Count - 1);
                        while (accessChart2SeriesAccessTime.Count > noOfMaxPointsPerChart)
                            accessChart2SeriesAccessTime.RemoveAt(accessChart2SeriesAccessTime.Count - 1);
                    }
                }
            }
        }

        #endregion

        #region Eventhandlers

        /// <summary>
        /// Eventhandler for the form load event.
        /// </summary>
        private void CICSFormDataBlockCfg_Polled_Load(object sender, EventArgs e)
        {
            // Initialize the barcharts
            accessChart1SeriesPrimaryPoll = new BindingList<CAccessInfoObject>();
            // All six lists are created before CreateAccessChartSeries binds them, since the
            // series keep the list objects as their data sources.
            accessChart1SeriesSecondaryPoll = new BindingList<CAccessInfoObject>();
            accessChart1SeriesAccessTime = new BindingList<CAccessInfoObject>();
            // Replaces the designer's stepline series with three bar series bound to these lists.
            // BindingList reports additions and removals to the bound series when
            // ProcessStatisticsObject changes the lists.
            CreateAccessChartSeries(chartView1, accessChart1SeriesPrimaryPoll, accessChart1SeriesSecondaryPoll,  accessChart1SeriesAccessTime);
            // Both charts use the same palette class and the same series order, so a given series
            // has the same colour in each chart.
            chartView1.Area.View.Palette = new OurChartSeriesColorPalette();
            chartView1.ChartElement.TitleElement.TextAlignment = ContentAlignment.MiddleCenter;
            chartView1.ChartElement.TitleElement.Font = new System.Drawing.Font("Arial", 10F, FontStyle.Bold);
            chartView1.ShowLegend = true;
            chartView1.LegendTitle = Strings.DataBlockPhysBarChartColorLegendLabel;
            // The legend floats at a fixed offset of 50,132 inside chart 1 instead of taking
            // layout space. Only chart 1 shows a legend, and it applies to chart 2 as well because
            // both charts use the same colours and series order.
            chartView1.ChartElement.LegendPosition = Telerik.WinControls.UI.LegendPosition.Float;
            chartView1.ChartElement.LegendOffset = new Point(50, 132);
            chartView1.ChartElement.LegendElement.ScrollViewElement.DrawFill = true;
            chartView1.ChartElement.LegendElement.ScrollViewElement.BackColor = Color.LightGray;
            // Legend entries are laid out side by side, and the 450 by 23 maximum size set below
            // keeps them to a single strip.
            chartView1.ChartElement.LegendElement.StackElement.Orientation = System.Windows.Forms.Orientation.Horizontal;
            chartView1.ChartElement.LegendElement.StackElement.BackColor = Color.White;
            chartView1.ChartElement.LegendElement.TitlePosition = Telerik.WinControls.UI.TitlePosition.Top;
            chartView1.ChartElement.LegendElement.TitleElement.Font = new System.Drawing.Font("Arial", 9F, FontStyle.Regular);
            chartView1.ChartElement.LegendElement.TitleElement.ForeColor = Color.Black;
            chartView1.ChartElement.LegendElement.MaxSize = new Size(450, 23);

            accessChart2SeriesPrimaryPoll = new BindingList<CAccessInfoObject>();
            accessChart2SeriesSecondaryPoll = new BindingList<CAccessInfoObject>();
            accessChart2SeriesAccessTime = new BindingList<CAccessInfoObject>();
            CreateAccessChartSeries(chartView2, accessChart2SeriesPrimaryPoll, accessChart2SeriesSecondaryPoll, accessChart2SeriesAccessTime);
            chartView2.Area.View.Palette = new OurChartSeriesColorPalette();
            // The Tick handler reads Series[0] of both charts, and those series exist only after
            // the CreateAccessChartSeries calls above.
            this.timerAccessChart.Tick += new System.EventHandler(this.timerAccessChart_Tick);
            // Expanding the panel starts the one-second timer and collapsing it stops the timer.
            // The designer creates the panel collapsed, so no bitmap requests are queued until the
            // user expands it.
            collapsiblePanelAccessCharts.Expanded += collapsiblePanelAccessCharts_Expanded;
            collapsiblePanelAccessCharts.Collapsed += collapsiblePanelAccessCharts_Collapsed;
        }

        /// <summary>
        /// Unsubscribes from the property changes of the channel.
        /// </summary>
        private void CICSFormDataBlockCfg_Polled_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The null checks mirror the subscription in Initialize, so closing a form whose block
            // has no device or channel does nothing here.
            if ((dataBlock != null) && (dataBlock.Device != null) && (dataBlock.Device.Channel != null))
                dataBlock.Device.Channel.PropertyValueChanged -= Channel_PropertyValueChanged;
        }

        /// <summary>
        /// Uses the panel's left offset as the right margin as well. With Left 13 and a group box
        /// 863 pixels wide, the panel becomes 837 wide.
        /// </summary>
        private void gbAccess_SizeChanged(object sender, EventArgs e)
        {
            // Adjust width of collapsiblePanelAccessCharts
            int sideMargin = collapsiblePanelAccessCharts.Left;
            collapsiblePanelAccessCharts.Width = gbAccess.Width - sideMargin * 2;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Is processed when a property value of dataBlock has been changed f.e. by a GET command of the ICSDrvServer.
        /// Sets the form elements to the new value.
        /// Overridden to support defining the polling time via checkbox.
        /// </summary>
        protected override bool DataBlock_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // processed starts as true, so it stays true when the base class handled the property.
            // It becomes false only when neither the base nor the dispatch below recognises the
            // property name.
            bool processed = true;
            ourStack.Push(initialization);
            // The flag is raised so that the control updates below do not trigger the Changing
            // handlers, which would otherwise validate the same value back into the block.
            initialization = true;
            // The base class gets the first chance, and only properties it does not handle reach
            // this form's own controls.
            if (!base.DataBlock_PropertyValueChanged(sender, e))
            {
                // Each property name is routed to the helper that Initialize uses for the same
                // control, so one changed property refreshes only its own control.
                if (e.Property.Name == nameof(CICSDrvDataBlockPolled.PrimaryPollTimeDisabled))
                    InitializePrimRateCheckBox();
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.PrimaryPollTimeAsMilliseconds))
                    InitializePrimRateField();
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.SecondaryPollTimeDisabled))
                    InitializeSecRateCheckBox();
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.SecondaryPollTimeAsMilliseconds))
                    InitializeSecRateField();
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.AccessTimeDisabled))
                    InitializeAccessTimeCheckBox();
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.AccessTimeAsMilliseconds))
                    InitializeAccessTimeField();
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.DeadBand))
                    spinEditorDeadBand.Value = System.Convert.ToDecimal((dataBlock as CICSDrvDataBlockPolled).DeadBand);
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.LatchDataNum))
                    cbLatchData.CheckState = (dataBlock as CICSDrvDataBlockPolled).LatchDataNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.OutputDisabledNum))
                    cbDisableOutput.CheckState = (dataBlock as CICSDrvDataBlockPolled).OutputDisabledNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.CommAlarmingNum))
                    cbDisableCommAlarms.CheckState = (dataBlock as CICSDrvDataBlockPolled).CommAlarmingNum == 1 ? CheckState.Checked : CheckState.Unchecked;
                else if (e.Property.Name == nameof(CICSDrvDataBlockPolled.BlockWriteModeNum))
                    SetCurrentBlockWriteModeInComboBox();
                else
                {
                    // Unknown properties leave processed false, so a derived form or caller can
                    // see that the change went unhandled here.
                    processed = false;
                }
            }

            initialization = (bool)ourStack.Pop();
            return processed;
        }

        /// <summary>
        /// Is called when a property value of the channel has been changed f.e. by a set command from the ServerForm.
        /// Properties of CChannel neccesary to be updated in the UI.
        /// </summary>
        private bool Channel_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Returns false for every property. The CommWay branch has no body, so the flag push
            // and pop is its only effect.
            bool processed = false;
            ourStack.Push(initialization);
            initialization = true;
            if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.Device.Channel.CommWay))
            {
            }
            initialization = (bool)ourStack.Pop();
            return processed;
        }

        /// <summary>
        /// While the rate is disabled the editor shows 0 and is read-only; otherwise it shows
        /// PrimaryPollTimeInSeconds and is editable. The raised flag keeps
        /// spinEditorPrimRate_ValueChanging from validating these values.
        /// </summary>
        private void InitializePrimRateField()
        {
            ourStack.Push(initialization);
            initialization = true;
            if ((dataBlock as CICSDrvDataBlockPolled).PrimaryPollTimeDisabled)
            {
                spinEditorPrimRate.Value = 0M;
                spinEditorPrimRate.ReadOnly = true;
            }
            else
            {
                spinEditorPrimRate.Value = (dataBlock as CICSDrvDataBlockPolled).PrimaryPollTimeInSeconds.Value;
                spinEditorPrimRate.ReadOnly = false;
            }
            initialization = (bool)ourStack.Pop();
        }

        /// <summary>
        /// When the rate is disabled the box is cleared, the spin buttons are hidden, and the text
        /// is painted in backgroundColor on backgroundColor, which makes the number invisible.
        /// Enabling resets only the locally set colours, so the theme colours apply again.
        /// </summary>
        private void InitializePrimRateCheckBox()
        {
            ourStack.Push(initialization);
            initialization = true;
            // Chek if the PrimaryPollTime is dis- or enabled:
            if ((dataBlock as CICSDrvDataBlockPolled).PrimaryPollTimeDisabled)
            {
                // Setting Checked here raises CheckStateChanging, whose handler returns at once
                // because initialization is raised.
                cbPrimRateEnabled.Checked = false;
                spinEditorPrimRate.ReadOnly = true;
                spinEditorPrimRate.ShowUpDownButtons = false;
                spinEditorPrimRate.SpinElement.TextBoxItem.BackColor = backgroundColor;
                spinEditorPrimRate.SpinElement.TextBoxItem.ForeColor = backgroundColor;
            }
            else
            {
                cbPrimRateEnabled.Checked = true;
                spinEditorPrimRate.ReadOnly = false;
                spinEditorPrimRate.ShowUpDownButtons = true;
                spinEditorPrimRate.SpinElement.TextBoxItem.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                spinEditorPrimRate.SpinElement.TextBoxItem.ResetValue(VisualElement.ForeColorProperty, ValueResetFlags.Local);
            }
            initialization = (bool)ourStack.Pop();
        }

        /// <summary>
        /// Same pattern as InitializePrimRateCheckBox, for the secondary rate's check box and spin
        /// editor.
        /// </summary>
        private void InitializeSecRateCheckBox()
        {
            ourStack.Push(initialization);
            initialization = true;
            // Chek if the SecondaryPollTime is dis- or enabled:
            if ((dataBlock as CICSDrvDataBlockPolled).SecondaryPollTimeDisabled)
            {
                cbSecRateEnabled.Checked = false;
                spinEditorSecRate.ReadOnly = true;
                spinEditorSecRate.ShowUpDownButtons = false;
                spinEditorSecRate.SpinElement.TextBoxItem.BackColor = backgroundColor;
                spinEditorSecRate.SpinElement.TextBoxItem.ForeColor = backgroundColor;
            }
            else
            {
                cbSecRateEnabled.Checked = true;
                spinEditorSecRate.ReadOnly = false;
                spinEditorSecRate.ShowUpDownButtons = true;
                spinEditorSecRate.SpinElement.TextBoxItem.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                spinEditorSecRate.SpinElement.TextBoxItem.ResetValue(VisualElement.ForeColorProperty, ValueResetFlags.Local);
            }
            initialization = (bool)ourStack.Pop();
        }

        /// <summary>
        /// Writes 0 while the secondary rate is disabled, otherwise SecondaryPollTimeInSeconds;
        /// read-only state is left to InitializeSecRateCheckBox.
        /// </summary>
        private void InitializeSecRateField()
        {
            ourStack.Push(initialization);
            initialization = true;
            // Chek if the SecondaryPollTime is dis- or enabled:
            if ((dataBlock as CICSDrvDataBlockPolled).SecondaryPollTimeDisabled)
                spinEditorSecRate.Value = 0M;
            else
                spinEditorSecRate.Value = (dataBlock as CICSDrvDataBlockPolled).SecondaryPollTimeInSeconds.Value;
            initialization = (bool)ourStack.Pop();
        }

        /// <summary>
        /// Same disable-and-hide pattern as the rate check boxes, for the access time.
        /// </summary>
        private void InitializeAccessTimeCheckBox()
        {
            ourStack.Push(initialization);
            initialization = true;
            // Chek if the AccessTime is dis- or enabled:
            if ((dataBlock as CICSDrvDataBlockPolled).AccessTimeDisabled)
            {
                cbAccessTimeEnabled.Checked = false;
                spinEditorAccessTime.ReadOnly = true;
                spinEditorAccessTime.ShowUpDownButtons = false;
                spinEditorAccessTime.SpinElement.TextBoxItem.BackColor = backgroundColor;
                spinEditorAccessTime.SpinElement.TextBoxItem.ForeColor = backgroundColor;
            }
            else
            {
                cbAccessTimeEnabled.Checked = true;
                spinEditorAccessTime.ReadOnly = false;
                spinEditorAccessTime.ShowUpDownButtons = true;
                spinEditorAccessTime.SpinElement.TextBoxItem.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                spinEditorAccessTime.SpinElement.TextBoxItem.ResetValue(VisualElement.ForeColorProperty, ValueResetFlags.Local);
            }
            initialization = (bool)ourStack.Pop();
        }

        /// <summary>
        /// Writes 0 while the access time is disabled, otherwise AccessTimeInSeconds, with the flag
        /// raised so the ValueChanging handler does not validate it.
        /// </summary>
        private void InitializeAccessTimeField()
        {
            ourStack.Push(initialization);
            initialization = true;
            if ((dataBlock as CICSDrvDataBlockPolled).AccessTimeDisabled)
                spinEditorAccessTime.Value = 0M;
            else
                spinEditorAccessTime.Value = (dataBlock as CICSDrvDataBlockPolled).AccessTimeInSeconds.Value;
            initialization = (bool)ourStack.Pop();
        }

        /// <summary>
        /// Clearing first lets the method run again without duplicating items. Each item shows the
        /// dictionary key and carries its flag, cast to int, in Tag.
        /// </summary>
        private void InitializeBlockWriteModeComboBox()
        {
            try
            {
                dropDownListBlockWriteMode.Items.Clear();

                RadListDataItem newItem;
                foreach (KeyValuePair<string, CICSDrvDataBlockPolled.EBlockWriteModeFlags_t> pair in CICSDrvDataBlockPolled.BlockWriteMode_Name2FlagDictionary)
                {
                    newItem = new RadListDataItem();
                    newItem.Text = pair.Key;
                    newItem.Tag = (int)pair.Value;
                    dropDownListBlockWriteMode.Items.Add(newItem);
                }

                // The drop-down height grows by 19 pixels per item plus 2, so 4 items give 78. The
                // minimum size and the height are both set to that value.
                dropDownListBlockWriteMode.DropDownMinSize = new Size(0, dropDownListBlockWriteMode.Items.Count * 19 + 2);
                dropDownListBlockWriteMode.DropDownHeight = dropDownListBlockWriteMode.DropDownMinSize.Height;
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        /// <summary>
        /// Looks up the display name that belongs to the block's current flag, then selects the
        /// item by that name.
        /// </summary>
        private void SetCurrentBlockWriteModeInComboBox()
        {
            string value = string.Empty;
            CICSDrvDataBlockPolled.BlockWriteMode_Name2FlagDictionary.TryGetKey((dataBlock as CICSDrvDataBlockPolled).BlockWriteModeFlag, out value);

            ourStack.Push(initialization);
            initialization = true;
            // With the flag raised, SelectedIndexChanging skips validation of this selection made
            // by code.
            dropDownListBlockWriteMode.SelectedValue = value;
            initialization = (bool)ourStack.Pop();
        }

        #endregion

        #region Form Callbacks

        /// <summary>
        /// Validation runs before the check state changes. Checked asks for PrimaryPollTimeDisabled
        /// false and unchecked asks for true, and Cancel keeps the old state when the block rejects
        /// the value.
        /// </summary>
        private void cbPrimRateEnabled_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                // Skipped while initialization is raised, so values written by Initialize and the
                // property-change helpers are not validated back into the block.
                if (!initialization)
                {
                    if (args.NewValue == CheckState.Checked)
                    {
                        if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).PrimaryPollTimeDisabled, value: false))
                        {
                            parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            // After an accepted change the field is reloaded from the block:
                            // enabling shows the stored seconds and unlocks the editor, and
                            // disabling shows 0 and locks it. The check box's hidden-text styling
                            // is refreshed by InitializePrimRateCheckBox, which
                            // DataBlock_PropertyValueChanged calls for a PrimaryPollTimeDisabled
                            // change.
                            InitializePrimRateField();
                        }
                    }
                    else
                    {
                        if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).PrimaryPollTimeDisabled, value: true))
                        {
                            parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            InitializePrimRateField();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged without setting Cancel, so the check state still changes.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void spinEditorPrimRate_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            try
            {
                if (!initialization)
                {
                    // Converts the proposed seconds to whole milliseconds through float: 1.5 gives
                    // 1500 and 2.25 gives 2250. Only the millisecond property is validated.
                    UInt32 mSecs = Convert.ToUInt32((Convert.ToSingle(e.NewValue)) * 1000);
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).PrimaryPollTimeAsMilliseconds, value: mSecs))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        /// <summary>
        /// Same enable and disable validation as the primary rate, against
        /// SecondaryPollTimeDisabled, followed by a reload of the secondary field.
        /// </summary>
        private void cbSecRateEnabled_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    if (args.NewValue == CheckState.Checked)
                    {
                        if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).SecondaryPollTimeDisabled, value: false))
                        {
                            parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            InitializeSecRateField();
                        }
                    }
                    else
                    {
                        if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).SecondaryPollTimeDisabled, value: true))
                        {
                            parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            InitializeSecRateField();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void spinEditorSecRate_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            try
            {
                if (!initialization)
                {
                    // Same seconds-to-milliseconds conversion as the primary rate: 0.5 s gives
                    // 500, validated against SecondaryPollTimeAsMilliseconds.
                    UInt32 mSecs = Convert.ToUInt32((Convert.ToSingle(e.NewValue)) * 1000);
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).SecondaryPollTimeAsMilliseconds, value: mSecs))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        /// <summary>
        /// Same enable and disable validation, against AccessTimeDisabled, followed by a reload of
        /// the access-time field.
        /// </summary>
        private void cbAccessTimeEnabled_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    if (args.NewValue == CheckState.Checked)
                    {
                        if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).AccessTimeDisabled, value: false))
                        {
                            parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            InitializeAccessTimeField();
                        }
                    }
                    else
                    {
                        if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).AccessTimeDisabled, value: true))
                        {
                            parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                            args.Cancel = true;
                        }
                        else
                        {
                            InitializeAccessTimeField();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void spinEditorAccessTime_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            try
            {
                if (!initialization)
                {
                    // Convert.ToUInt32 rounds the decimal to whole seconds before the
                    // multiplication, so the result is a whole number of seconds in milliseconds;
                    // 7 gives 7000.
                    UInt32 mSecs = Convert.ToUInt32(e.NewValue) * 1000;
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).AccessTimeAsMilliseconds, value: mSecs))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void spinEditorDeadBand_ValueChanging(object sender, ValueChangingEventArgs e)
        {
            try
            {
                if (!initialization)
                {
                    // The dead band is validated as a float in the editor's own units, with no
                    // scaling.
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).DeadBand, value: Convert.ToSingle(e.NewValue)))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        /// <summary>
        /// Translates the new item's text to a flag, then the flag to the numeric mode through a
        /// reverse lookup in the second dictionary, and validates BlockWriteModeNum. If either
        /// lookup finds nothing, no validation runs and the selection goes ahead.
        /// </summary>
        private void dropDownListBlockWriteMode_SelectedIndexChanging(object sender, Telerik.WinControls.UI.Data.PositionChangingCancelEventArgs e)
        {
            try
            {
                if (!initialization)
                {
                    CICSDrvDataBlockPolled.EBlockWriteModeFlags_t blockWriteModeFlag;
                    if (CICSDrvDataBlockPolled.BlockWriteMode_Name2FlagDictionary.TryGetValue((sender as RadDropDownList).Items[e.Position].Text, out blockWriteModeFlag))
                    {
                        CICSDrvDataBlockPolled.EBlockWriteModeNum_t blockWriteModeNum;
                        if (CICSDrvDataBlockPolled.BlockWriteMode_Num2FlagDictionary.TryGetKey(blockWriteModeFlag, out blockWriteModeNum))
                        {
                            if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).BlockWriteModeNum, value: blockWriteModeNum))
                            {
                                parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void cbLatchData_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    // Checked is stored as 1 and unchecked as 0, the same mapping that Initialize
                    // reads back with == 1.
                    short latchData = (args.NewValue == CheckState.Checked ? (short)1 : (short)0);
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).LatchDataNum, value: latchData))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        args.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void cbDisableOutput_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    // Same 1 and 0 mapping for OutputDisabledNum.
                    short outputDisabled = (args.NewValue == CheckState.Checked ? (short)1 : (short)0);
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).OutputDisabledNum, value: outputDisabled))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        args.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void cbDisableCommAlarms_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    // Checking this box writes 1 to CommAlarmingNum and unchecking it writes 0,
                    // mirroring the == 1 test in Initialize.
                    short commAlarming = (args.NewValue == CheckState.Checked ? (short)1 : (short)0);
                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).CommAlarmingNum, value: commAlarming))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        args.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void cbLogReads_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    // Starts from the block's current bit set and changes only the LogRead bit, so
                    // the write setting is kept. With LogWrite set, checking gives LogWrite plus
                    // LogRead, and unchecking gives LogWrite alone again.
                    CICSDrvDataBlockPolled.ELog2FileNum_t logNum = (dataBlock as CICSDrvDataBlockPolled).Log2FileNum;
                    if (args.NewValue == CheckState.Checked)
                        logNum |= CICSDrvDataBlockPolled.ELog2FileNum_t.LogRead;
                    else
                        logNum &= ~CICSDrvDataBlockPolled.ELog2FileNum_t.LogRead;
                    
                     if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).Log2FileNum, value: logNum))
                    {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        args.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void cbLogWrites_CheckStateChanging(object sender, CheckStateChangingEventArgs args)
        {
            try
            {
                if (!initialization)
                {
                    // Same bit handling for LogWrite. On rejection this handler shows a fixed
                    // error message box instead of the property error list.
                    CICSDrvDataBlockPolled.ELog2FileNum_t logNum = (dataBlock as CICSDrvDataBlockPolled).Log2FileNum;
                    if (args.NewValue == CheckState.Checked)
                        logNum |= CICSDrvDataBlockPolled.ELog2FileNum_t.LogWrite;
                    else
                        logNum &= ~CICSDrvDataBlockPolled.ELog2FileNum_t.LogWrite;

                    if (!(dataBlock as CICSDrvDataBlockPolled).ValidatePropertyValue(prop: true, () => (dataBlock as CICSDrvDataBlockPolled).Log2FileNum, value: logNum))
                    {
                        RadMessageBox.Show(this,
                            Strings.SetLogWriteFlagFailed_Error, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                        args.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        /// <summary>
        /// Appends a point when pointIndex is past the end and otherwise reuses the existing
        /// object. xValue is used only when a point is created, so an existing point keeps its
        /// earlier category. Quality word and poll mode are set to 0 and Undefined in both cases.
        /// Callers fill indexes in order from 0, so each Add lands at pointIndex.
        /// </summary>
        private void SetChartSeriesPoint (BindingList<CAccessInfoObject> seriesDataSource, int pointIndex, int xValue, byte yValue)
        {
            if (seriesDataSource.Count <= pointIndex)
                seriesDataSource.Add(new CAccessInfoObject(xValue, yValue, CICSDrvDataBlockPolled.EPoolMode_t.Undefined, 0));
            else
            {
                seriesDataSource[pointIndex].AccessTime = yValue;
                seriesDataSource[pointIndex].QualityWord = 0;
                seriesDataSource[pointIndex].PollMode = CICSDrvDataBlockPolled.EPoolMode_t.Undefined;
            } 
        }

        /// <summary>
        /// The panel height follows the visible charts, so the collapsible panel shows one or two.
        /// Any value other than 1 or 2 changes nothing.
        /// </summary>
        private void SetNoOfVisibleCharts (int noOfCharts)
        {
            if (noOfCharts == 1)
            {
                chartView2.Visible = false;
                pnlParentAccessCharts.Height = chartView1.Height;
            }
            else if (noOfCharts == 2)
            {
                chartView2.Visible = true;
                pnlParentAccessCharts.Height = chartView1.Height + chartView2.Height;
            }
        }

        /// <summary>
        /// Label interval is 10 above 255 points per chart and 5 otherwise, and the tick interval
        /// is 1 in both cases. Series[0] is the access-time series that CreateAccessChartSeries
        /// adds first, and a chart's three series share one horizontal axis, so one assignment
        /// covers the whole chart.
        /// </summary>
        private void SetXAxisLabelAndTickInterval(int noOfCharts, int noOfPointsInChart)
        {
            int xAxisLabelInterval = 0;
            int xAxisTickInterval = 0;
            if (noOfPointsInChart > 255)
            {
                xAxisLabelInterval = 10;
                xAxisTickInterval = 1;
            }
            else
            {
                xAxisLabelInterval = 5;
                xAxisTickInterval = 1;
            }

            if (noOfCharts == 1)
            {
                ((chartView1.Series[0] as BarSeries).HorizontalAxis as CategoricalAxis).LabelInterval = xAxisLabelInterval;
                ((chartView1.Series[0] as BarSeries).HorizontalAxis as CategoricalAxis).MajorTickInterval = xAxisTickInterval;
            }
            else if (noOfCharts == 2)
            {
                ((chartView1.Series[0] as BarSeries).HorizontalAxis as CategoricalAxis).LabelInterval = xAxisLabelInterval;
                ((chartView1.Series[0] as BarSeries).HorizontalAxis as CategoricalAxis).MajorTickInterval = xAxisTickInterval;
                ((chartView2.Series[0] as BarSeries).HorizontalAxis as CategoricalAxis).LabelInterval = xAxisLabelInterval;
                ((chartView2.Series[0] as BarSeries).HorizontalAxis as CategoricalAxis).MajorTickInterval = xAxisTickInterval;
            }
        }

        /// <summary>
        /// Upper-casing makes the comparison case-insensitive: GOOD gives pale green, BAD, OUT OF
        /// SERVICE gives light sky blue, and any other text gives tomato. A null QualityString
        /// leaves the colours and the title unchanged.
        /// </summary>
        private void SetBackgroundColorOfChart(RadChartView chart, bool displayQualityStringInTitle)
        {
            if ((dataBlock as CICSDrvDataBlockPolled).QualityString != null)
            {
                Color backColor;
                if (((dataBlock as CICSDrvDataBlockPolled).QualityString.ToUpper() == "GOOD"))
                    backColor = Color.PaleGreen;
                else if (((dataBlock as CICSDrvDataBlockPolled).QualityString.ToUpper() == "BAD, OUT OF SERVICE"))
                    backColor = Color.LightSkyBlue;
                else
                    backColor = Color.Tomato;
                chart.ChartElement.BackColor = backColor;
                chart.ChartElement.BorderColor = backColor;
                if (displayQualityStringInTitle)
                {
                    chart.ShowTitle = true;
                    chart.Title = string.Format(Strings.DataBlockPhysBarChartDataQualLabel, (dataBlock as CICSDrvDataBlockPolled).QualityString);
                }
                else
                    chart.ShowTitle = false;
            }
        }

        /// <summary>
        /// Clears the chart, then adds the access-time series first and the primary- and
        /// secondary-rate series after it. The tick handler and SetXAxisLabelAndTickInterval reach
        /// the axes through Series[0]. Only the access-time series shows labels, and
        /// radChartView_LabelFormatting sets their text.
        /// </summary>
        private void CreateAccessChartSeries(RadChartView chart, object series1DataSource, object series2DataSource, object series3DataSource)
        {
            BarSeries bs2 = null;
            BarSeries bs3 = null;
            BarSeries bs4 = null;

            chart.Series.Clear();
            SetColorOfChartArea(chart, Color.LightGray);

            // The designer adds the categorical axis first and the linear axis second, which fixes
            // these two indexes.
            CategoricalAxis hAxis = chart.Axes[0] as CategoricalAxis; // X-Axis
            hAxis.PlotMode = AxisPlotMode.OnTicksPadded;
            hAxis.LabelInterval = 5;
            hAxis.LabelFitMode = AxisLabelFitMode.Rotate;
            // Labels are rotated to 310 degrees so that dense byte indexes can fit.
            hAxis.LabelRotationAngle = 310;
            hAxis.ShowLabels = true;
            hAxis.LastLabelVisibility = AxisLastLabelVisibility.Visible;
            // A gap length of 0 makes neighbouring bars touch, so a run of accessed bytes reads as
            // one block.
            hAxis.GapLength = 0;

            LinearAxis vAxis = chart.Axes[1] as LinearAxis; // Y-Axis
            vAxis.AxisType = AxisType.Second;
            // Starts at 1; timerAccessChart_Tick replaces the maximum with 5 or the access time in
            // seconds before each request.
            vAxis.Maximum = 1;
            vAxis.ShowLabels = false;
            vAxis.DesiredTickCount = 0;

            bs4 = new BarSeries();
            bs4.HorizontalAxis = hAxis;
            bs4.VerticalAxis = vAxis;
            bs4.ShowLabels = true;
            bs4.LabelMode = BarLabelModes.OutsideEnd;
            bs4.LabelRotationAngle = 320;
            bs4.DataSource = series3DataSource;
            bs4.ValueMember = nameof(CAccessInfoObject.AccessTime);
            // All three series plot the same AccessTime member against ByteIndex. They differ only
            // in the list that feeds them, which is how one property carries primary, secondary
            // and access heights.
            bs4.CategoryMember = nameof(CAccessInfoObject.ByteIndex);
            bs4.LegendTitle = Properties.Strings.DataBlockPhysBarChartColorLegendbytesRequested;
            bs4.CombineMode = ChartSeriesCombineMode.None;
            chart.Series.Add(bs4);

            bs2 = new BarSeries();
            bs2.HorizontalAxis = hAxis;
            bs2.VerticalAxis = vAxis;
            bs2.ShowLabels = false;
            bs2.DataSource = series1DataSource;
            bs2.ValueMember = nameof(CAccessInfoObject.AccessTime);
            bs2.CategoryMember = nameof(CAccessInfoObject.ByteIndex);
            bs2.LegendTitle = Properties.Strings.DataBlockPhysBarChartColorLegendPrimRate;
            bs2.CombineMode = ChartSeriesCombineMode.None;
            chart.Series.Add(bs2);

            bs3 = new BarSeries();
            bs3.HorizontalAxis = hAxis;
            bs3.VerticalAxis = vAxis;
            bs3.ShowLabels = false;
            bs3.DataSource = series2DataSource;
            bs3.ValueMember = nameof(CAccessInfoObject.AccessTime);
            bs3.CategoryMember = nameof(CAccessInfoObject.ByteIndex);
            bs3.LegendTitle = Properties.Strings.DataBlockPhysBarChartColorLegendSecRate;
            bs3.CombineMode = ChartSeriesCombineMode.None;
            chart.Series.Add(bs3);
            // The handler is attached on every call, and the Load handler calls this method once
            // for each chart.
            chart.LabelFormatting += radChartView_LabelFormatting;
        }

        /// <summary>
        /// All four grid colours get the same value, so the plot area is one even fill with solid
        /// borders.
        /// </summary>
        private void SetColorOfChartArea(RadChartView chart, Color backColor)
        {
            CartesianArea area = chart.GetArea<CartesianArea>();
            area.ShowGrid = true;
            CartesianGrid grid = area.GetGrid<CartesianGrid>();
            grid.DrawHorizontalFills = true;
            grid.DrawVerticalFills = true;
            grid.DrawHorizontalStripes = false;
            grid.DrawVerticalStripes = false;
            grid.BorderDashStyle = DashStyle.Solid;
            // Assign colors:
            area.Grid.BackColor = backColor;
            area.Grid.BackColor2 = backColor;
            area.Grid.AlternatingBackColor = backColor;
            area.Grid.AlternatingBackColor2 = backColor;
        }

        /// <summary>
        /// Labels only the ends of each run of consecutive non-zero bars, and the label shows the
        /// byte index rather than the time. With values at indexes 4 to 7 and zeros at 3 and 8,
        /// index 4 gets "4" at distance 2, 5 and 6 get no text, and 7 gets "7" at distance 20. A
        /// single bar with zeros on both sides is labelled at distance 2.
        /// </summary>
        private void radChartView_LabelFormatting(object sender, ChartViewLabelFormattingEventArgs e)
        {
            try
            {
                // The position of the current point in its series decides which neighbours are
                // compared.
                decimal i = e.Series.DataPoints.IndexOf(e.LabelElement.DataPoint);
                bool isBigDataSet = ((e.Series.DataPoints.Count > 255) ? true : false);
                if ((e.LabelElement.DataPoint.DataItem as CAccessInfoObject).AccessTime > 0)
                {
                    // In case of no area of luck, then all the points will be with a normal label position
                    (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).LabelPos = CAccessInfoObject.ELabelPos.normal;
                    // The first point always has a label when it is non-zero, at the normal
                    // distance.
                    if (i == 0)
                    {
                        e.LabelElement.Text = (e.LabelElement.DataPoint.DataItem as CAccessInfoObject).ByteIndex.ToString();
                        (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled = true;
                    }
                    else if (i == e.Series.DataPoints.Count - 1)
                    {
                        // The last point always has a label when it is non-zero. It moves to the
                        // high position when the bar before it is also non-zero, which marks it as
                        // the end of a run.
                        e.LabelElement.Text = (e.LabelElement.DataPoint.DataItem as CAccessInfoObject).ByteIndex.ToString();
                        (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled = true;
                        // In the end, if the previous element is not equal to zero, then it goes to a high label position
                        if ((e.Series.DataPoints[(int)i - 1].DataItem as CAccessInfoObject).AccessTime > 0)
                            (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).LabelPos = CAccessInfoObject.ELabelPos.high;
                    }
                    else
                    {
                        // The following algorithm is used to find the Area of Luck (AL)
                        if ((e.Series.DataPoints[(int)i - 1].DataItem as CAccessInfoObject).AccessTime == 0)
                        {
                            // If is the end of the AL or the beginning of a new AL, it belongs to the right.
                            e.LabelElement.Text = (e.LabelElement.DataPoint.DataItem as CAccessInfoObject).ByteIndex.ToString();
                            (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled = true;
                        }
                        else if ((e.Series.DataPoints[(int)i + 1].DataItem as CAccessInfoObject).AccessTime == 0)
                        {
                            // The end of a run inside the series gets its label at the high
                            // position.
                            e.LabelElement.Text = (e.LabelElement.DataPoint.DataItem as CAccessInfoObject).ByteIndex.ToString();
                            (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled = true;
                            (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).LabelPos = CAccessInfoObject.ELabelPos.high;
                        }
                        else
                        {
                            // Points in the middle of a run get empty text, so only the two ends
                            // of the run are numbered.
                            e.LabelElement.Text = "";
                            (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled = false;
                        }
                    }
                    // Special format for the dots of luck
                    if ((e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled)
                    {
                        // The label distance from the bar depends on position: 2 for normal, 10
                        // for low and 20 for high.
                        switch ((e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).LabelPos)
                        {
                            case CAccessInfoObject.ELabelPos.normal:
                                // Free to labels
                                (e.LabelElement as BarLabelElement).DistanceToLabel = 2;
                                break;

                            case CAccessInfoObject.ELabelPos.low:
                                // Low position labels
                                (e.LabelElement as BarLabelElement).DistanceToLabel = 10;
                                break;

                            case CAccessInfoObject.ELabelPos.high:
                                // High position labels
                                (e.LabelElement as BarLabelElement).DistanceToLabel = 20;
                                break;
                        }

                        // Format for the dots of luck
                        (e.LabelElement as BarLabelElement).Font = new Font("Arial", 8F);
                        (e.LabelElement as BarLabelElement).BackColor = System.Drawing.Color.Transparent;
                        (e.LabelElement as BarLabelElement).BorderColor = System.Drawing.Color.Transparent;
                    }
                }
                else
                {
                    // Zero bars get empty text and are marked unlabelled, so the neighbour checks
                    // above see them as gaps.
                    e.LabelElement.Text = "";
                    (e.Series.DataPoints[(int)i].DataItem as CAccessInfoObject).IsLabled = false;
                }
            }
            catch (Exception)
            {
                // Micro time window between read and write data, the data is null
            }
        }

        private void collapsiblePanelAccessCharts_Expanded(object sender, EventArgs e)
        {
            // Begins the one-second polling of the access bitmap.
            timerAccessChart.Start();
        }
        private void collapsiblePanelAccessCharts_Collapsed(object sender, EventArgs e)
        {
            // Stops polling so that a collapsed panel queues no further requests.
            timerAccessChart.Stop();
        }

        /// <summary>
        /// Does nothing while the form is hidden or the panel is collapsed. Otherwise it sets each
        /// chart's vertical maximum so that the full-height bars drawn by ProcessStatisticsObject
        /// reach the top: 5 while the access time is disabled, else the access time in seconds. The
        /// axis is shared by a chart's three series, so setting it through Series[0] covers all of
        /// them.
        /// </summary>
        private void timerAccessChart_Tick(object sender, EventArgs e)
        {
            // Read the access bitmap from server, to update the access charts.
            if (this.Visible && collapsiblePanelAccessCharts.IsExpanded)
            {
                if ((dataBlock as CICSDrvDataBlockPolled).AccessTimeDisabled)
                {
                    ((chartView1.Series[0] as CartesianSeries).VerticalAxis as LinearAxis).Maximum = 5;
                    ((chartView2.Series[0] as CartesianSeries).VerticalAxis as LinearAxis).Maximum = 5;
                }
                else
                {
                    ((chartView1.Series[0] as CartesianSeries).VerticalAxis as LinearAxis).Maximum = Convert.ToDouble((dataBlock as CICSDrvDataBlockPolled).AccessTimeInSeconds);
                    ((chartView2.Series[0] as CartesianSeries).VerticalAxis as LinearAxis).Maximum = Convert.ToDouble((dataBlock as CICSDrvDataBlockPolled).AccessTimeInSeconds);
                }
                // Queues a ReadAccessBitmap request for this block, with this form as requester,
                // on the background thread's queue. ProcessStatisticsObject has the branch that
                // draws data for this request type.
                CICSDrvThreadMsgQueueRequests.COnlineRequest cOnlineRequest = new CICSDrvThreadMsgQueueRequests.COnlineRequest(CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadAccessBitmap, dataBlock, this, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption.None, null);
                parent.BackgroundThreads.ICSDrvThreadMsgQueueRequests.Add(cOnlineRequest);
            }
        }

        #endregion
    }
}
