// Stand-in for Telerik WinControls: RadChartView, a plain control that draws categorical bar and
// step line series from their bound lists, with axes, palette, title, legend and label formatting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Telerik.Charting;

namespace Telerik.Charting
{
    public enum AxisPlotMode { BetweenTicks, OnTicks, OnTicksPadded }
    public enum AxisType { First, Second }
    public enum AxisLabelFitMode { None, MultiLine, Rotate }
    public enum AxisLastLabelVisibility { Visible, Hidden, Clip }
    public enum ChartSeriesCombineMode { None, Cluster, Stack, Stack100 }

    public class DataPoint
    {
        public object DataItem { get; internal set; }
        public object Category { get; internal set; }
        public double Value { get; internal set; }
        public string Label { get; set; }
    }

    public class CategoricalDataPoint : DataPoint
    {
        public CategoricalDataPoint() { }
        public CategoricalDataPoint(double value, object category) { Value = value; Category = category; }
    }
}

namespace Telerik.WinControls.UI
{
    public enum LegendPosition { Right, Bottom, Left, Top, Float }
    public enum TitlePosition { Top, Bottom, Left, Right }
    public enum BarLabelModes { Top, Center, OutsideEnd, InsideEnd, InsideBase }

    public class Axis : RadElement
    {
        public bool IsPrimary { get; set; }
        public bool ShowLabels { get; set; } = true;
        public string Title { get; set; }
        public AxisType AxisType { get; set; }
        public int LabelInterval { get; set; } = 1;
        public int MajorTickInterval { get; set; } = 1;
        public AxisLabelFitMode LabelFitMode { get; set; }
        public double LabelRotationAngle { get; set; }
        public AxisLastLabelVisibility LastLabelVisibility { get; set; }
        public bool ClipLabels { get; set; }
        public int TickLength { get; set; }
        public float TickWidth { get; set; }
        public double? TickOrigin { get; set; }
    }

    public class CategoricalAxis : Axis
    {
        public AxisPlotMode PlotMode { get; set; }
        public double GapLength { get; set; } = 0.3;
    }

    public class LinearAxis : Axis
    {
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public double MajorStep { get; set; }
        public int DesiredTickCount { get; set; }
    }

    public class PaletteEntry
    {
        public PaletteEntry(Color fill, Color border) { Fill = fill; BorderColor = border; }
        public Color Fill { get; }
        public Color BorderColor { get; }
    }

    public class PaletteEntryCollection : Collection<PaletteEntry>
    {
        public void Add(Color fill, Color border) => Add(new PaletteEntry(fill, border));
    }

    public class ChartPalette
    {
        public PaletteEntryCollection GlobalEntries { get; } = new PaletteEntryCollection();
        public string Name { get; set; }
    }

    public class ChartView
    {
        private readonly RadChartView chart;
        internal ChartView(RadChartView chart) { this.chart = chart; }
        public ChartPalette Palette { get => chart.Palette; set { chart.Palette = value; chart.Invalidate(); } }
    }

    public class CartesianGrid : RadElement
    {
        public bool DrawHorizontalFills { get; set; }
        public bool DrawVerticalFills { get; set; }
        public bool DrawHorizontalStripes { get; set; } = true;
        public bool DrawVerticalStripes { get; set; }
        public DashStyle BorderDashStyle { get; set; }
        public Color BackColor2 { get; set; }
        public Color AlternatingBackColor { get; set; }
        public Color AlternatingBackColor2 { get; set; }
    }

    public class ChartArea
    {
        public ChartView View { get; internal set; }
    }

    public class CartesianArea : ChartArea
    {
        public bool ShowGrid { get; set; }
        public CartesianGrid Grid { get; } = new CartesianGrid();
        public T GetGrid<T>() where T : class => Grid as T;
        /// <summary>
        /// Orientation is kept but never read in this stub, so bars always rise from the bottom of
        /// the plot. Telerik lays the series out horizontally when the area is Horizontal.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Vertical;
    }

    public class ChartDataPointCollection : Collection<DataPoint> { }

    public class ChartSeries : RadElement
    {
        private object dataSource;
        internal RadChartView Chart;
        public string ValueMember { get; set; }
        public string CategoryMember { get; set; }
        public string LegendTitle { get; set; }
        public bool ShowLabels { get; set; }
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// CombineMode is stored but never read in this stub. All visible series share the same
        /// slots, so the bars of two series overlap. In Telerik, Cluster sets them side by side and
        /// Stack piles them up.
        /// </summary>
        public ChartSeriesCombineMode CombineMode { get; set; }
        public ChartDataPointCollection DataPoints { get; } = new ChartDataPointCollection();

        public object DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is IBindingList old) old.ListChanged -= ListChanged;
                dataSource = value;
                if (dataSource is IBindingList now) now.ListChanged += ListChanged;
                Rebind();
            }
        }

        private void ListChanged(object sender, ListChangedEventArgs e) { Rebind(); Chart?.Invalidate(); }

        /// <summary>Reads the bound items into data points (value and category by member name).</summary>
        internal void Rebind()
        {
            if (!(dataSource is IEnumerable items)) return;
            DataPoints.Clear();
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(dataSource);
            PropertyDescriptor val = string.IsNullOrEmpty(ValueMember) ? null : props.Find(ValueMember, true);
            PropertyDescriptor cat = string.IsNullOrEmpty(CategoryMember) ? null : props.Find(CategoryMember, true);
            foreach (object item in items)
            {
                double v = 0;
                object raw = val?.GetValue(item);
                if (raw != null) { try { v = Convert.ToDouble(raw); } catch (FormatException) { } catch (InvalidCastException) { } }
                DataPoints.Add(new CategoricalDataPoint(v, cat?.GetValue(item)) { DataItem = item });
            }
        }
    }

    public class CartesianSeries : ChartSeries
    {
        public Axis HorizontalAxis { get; set; }
        public Axis VerticalAxis { get; set; }
    }

    public class CategoricalSeries : CartesianSeries { }

    public class BarSeries : CategoricalSeries
    {
        /// <summary>
        /// LabelMode and LabelRotationAngle are ignored in this stub. DrawLabel always centres the
        /// text above the bar, DistanceToLabel pixels over its top, where Telerik places it by mode
        /// and angle.
        /// </summary>
        public BarLabelModes LabelMode { get; set; }
        public double LabelRotationAngle { get; set; }
    }

    public class SteplineSeries : CategoricalSeries { }

    public class ChartSeriesCollection : Collection<ChartSeries>
    {
        private readonly RadChartView chart;
        internal ChartSeriesCollection(RadChartView chart) { this.chart = chart; }
        public void AddRange(params ChartSeries[] series) { foreach (ChartSeries s in series) Add(s); }
        protected override void InsertItem(int index, ChartSeries item) { item.Chart = chart; base.InsertItem(index, item); chart.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); chart.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); chart.Invalidate(); }
    }

    public class AxisCollection : Collection<Axis>
    {
        public void AddRange(params Axis[] axes) { foreach (Axis a in axes) Add(a); }
    }

    public class ChartLabelElement : RadElement
    {
        public DataPoint DataPoint { get; internal set; }
    }

    public class BarLabelElement : ChartLabelElement
    {
        public int DistanceToLabel { get; set; } = 2;
    }

    public class ChartViewLabelFormattingEventArgs : EventArgs
    {
        public ChartViewLabelFormattingEventArgs(ChartSeries series, ChartLabelElement label) { Series = series; LabelElement = label; }
        public ChartSeries Series { get; }
        public ChartLabelElement LabelElement { get; }
    }
    public delegate void ChartViewLabelFormattingEventHandler(object sender, ChartViewLabelFormattingEventArgs e);

    public class StackLayoutElement : RadElement
    {
        public Orientation Orientation { get; set; }
    }

    public class ChartLegendElement : RadElement
    {
        public RadElement ScrollViewElement { get; } = new RadElement();
        public StackLayoutElement StackElement { get; } = new StackLayoutElement();
        public RadElement TitleElement { get; } = new RadElement();
        public TitlePosition TitlePosition { get; set; }
    }

    public class RadChartElement : RadElement
    {
        public RadElement TitleElement { get; } = new RadElement();
        public ChartLegendElement LegendElement { get; } = new ChartLegendElement();
        public LegendPosition LegendPosition { get; set; }
        public Point LegendOffset { get; set; }
    }

    /// <summary>Draws its series as bars or step lines over the category axis, on the area's grid colour.</summary>
    public class RadChartView : RadControl
    {
        private CartesianArea area = new CartesianArea();

        public RadChartView()
        {
            Series = new ChartSeriesCollection(this);
            area.View = new ChartView(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            RootElement.Children.Add(ChartElement);
        }

        public ChartSeriesCollection Series { get; }
        public AxisCollection Axes { get; } = new AxisCollection();
        public RadChartElement ChartElement { get; } = new RadChartElement();
        public CartesianArea AreaDesign { get => area; set { area = value ?? new CartesianArea(); area.View = new ChartView(this); Invalidate(); } }
        public CartesianArea Area => area;
        public T GetArea<T>() where T : class => area as T;
        public bool ShowGrid { get => area.ShowGrid; set => area.ShowGrid = value; }
        public bool ShowLegend { get; set; }
        public string LegendTitle { get; set; }
        public bool ShowTitle { get; set; }
        public string Title { get; set; }
        internal ChartPalette Palette { get; set; }
        public event ChartViewLabelFormattingEventHandler LabelFormatting;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            Color back = ChartElement.IsSet("BackColor") ? ChartElement.BackColor : BackColor;
            using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, r);
            int top = 4;
            if (ShowTitle && !string.IsNullOrEmpty(Title))
            {
                Font f = ChartElement.TitleElement.Font ?? Font;
                TextRenderer.DrawText(g, Title, f, new Rectangle(0, top, r.Width, f.Height + 2), ForeColor, TextFormatFlags.HorizontalCenter);
                top += f.Height + 4;
            }
            bool floating = ChartElement.LegendPosition == LegendPosition.Float;
            if (ShowLegend && !floating) top += DrawLegend(g, top);
            Rectangle plot = new Rectangle(r.X + 8, top + 4, Math.Max(1, r.Width - 16), Math.Max(1, r.Bottom - top - 12));
            // In this stub, ShowGrid only decides whether the grid's BackColor fills the plot. No
            // grid lines, stripes or fills are drawn, whatever the Draw flags say, unlike Telerik.
            Color gridBack = area.ShowGrid && area.Grid.IsSet("BackColor") ? area.Grid.BackColor : Color.White;
            using (SolidBrush b = new SolidBrush(gridBack)) g.FillRectangle(b, plot);
            g.DrawRectangle(SystemPens.ControlDark, plot);

            List<CartesianSeries> series = Series.OfType<CartesianSeries>().Where(s => s.IsVisible).ToList();
            foreach (CartesianSeries s in series) if (s.DataPoints.Count == 0) s.Rebind();
            int count = series.Select(s => s.DataPoints.Count).DefaultIfEmpty(0).Max();
            // Of all the axis settings, only LinearAxis.Maximum is used here, taking the largest
            // one across the series. No axis, tick or axis label is drawn, unlike Telerik. Without
            // a Maximum, the largest value scales the plot: with values 3 and 8, the 8 bar fills
            // the full height and the 3 bar fills 3/8 of it. Negative values are clamped to height
            // zero.
            double max = series.Select(s => s.VerticalAxis as LinearAxis).Where(a => a != null && !double.IsNaN(a.Maximum)).Select(a => a.Maximum).DefaultIfEmpty(double.NaN).Max();
            if (double.IsNaN(max) || max <= 0) max = Math.Max(1, series.SelectMany(s => s.DataPoints).Select(p => p.Value).DefaultIfEmpty(1).Max());
            float slot = plot.Width / (float)count;
            g.SetClip(plot);
            for (int si = 0; si < series.Count; si++)
            {
                CartesianSeries s = series[si];
                PaletteEntry entry = Palette != null && Palette.GlobalEntries.Count > 0 ? Palette.GlobalEntries[si % Palette.GlobalEntries.Count] : new PaletteEntry(DefaultColors[si % DefaultColors.Length], DefaultColors[si % DefaultColors.Length]);
                Color fill = s.IsSet("BackColor") ? s.BackColor : entry.Fill;
                Color border = s.IsSet("BorderColor") ? s.BorderColor : entry.BorderColor;
                using (SolidBrush fb = new SolidBrush(fill))
                using (Pen bp = new Pen(border))
                {
                    PointF? last = null;
                    for (int i = 0; i < s.DataPoints.Count; i++)
                    {
                        DataPoint p = s.DataPoints[i];
                        float h = (float)(Math.Min(max, Math.Max(0, p.Value)) / max * plot.Height);
                        float x = plot.X + i * slot;
                        if (s is BarSeries)
                        {
                            RectangleF bar = new RectangleF(x, plot.Bottom - h, Math.Max(1, slot), h);
                            if (h > 0) { g.FillRectangle(fb, bar); g.DrawRectangle(bp, bar.X, bar.Y, bar.Width, bar.Height); }
                            if (s.ShowLabels) DrawLabel(g, s, p, bar);
                        }
                        else
                        {
                            PointF pt = new PointF(x, plot.Bottom - h);
                            if (last.HasValue) { g.DrawLine(bp, last.Value.X, last.Value.Y, pt.X, last.Value.Y); g.DrawLine(bp, pt.X, last.Value.Y, pt.X, pt.Y); }
                            last = pt;
                        }
                    }
                    if (last.HasValue) g.DrawLine(bp, last.Value.X, last.Value.Y, plot.Right, last.Value.Y);
                }
            }
            g.ResetClip();
            // A floating legend lies over the plot area at its offset.
            if (ShowLegend && floating) DrawLegend(g, top);
        }

        private static readonly Color[] DefaultColors = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick };

        private void DrawLabel(Graphics g, ChartSeries s, DataPoint p, RectangleF bar)
        {
            BarLabelElement label = new BarLabelElement { DataPoint = p, Text = Convert.ToString(p.Value) };
            // In this stub, LabelFormatting is raised only for bar labels of series with
            // ShowLabels set. Step line points never get labels, while Telerik raises the event
            // for the labels of any series that shows them.
            LabelFormatting?.Invoke(this, new ChartViewLabelFormattingEventArgs(s, label));
            if (string.IsNullOrEmpty(label.Text)) return;
            Font f = label.Font ?? Font;
            Size size = TextRenderer.MeasureText(label.Text, f);
            TextRenderer.DrawText(g, label.Text, f, new Point((int)(bar.X + bar.Width / 2 - size.Width / 2), (int)(bar.Y - label.DistanceToLabel - size.Height)), ForeColor);
        }

        private int DrawLegend(Graphics g, int top)
        {
            Point at = ChartElement.LegendPosition == LegendPosition.Float ? new Point(ChartElement.LegendOffset.X, ChartElement.LegendOffset.Y) : new Point(8, top);
            int x = at.X;
            Font f = ChartElement.LegendElement.TitleElement.Font ?? Font;
            ChartLegendElement legend = ChartElement.LegendElement;
            if (legend.ScrollViewElement.DrawFill && !legend.MaxSize.IsEmpty) using (SolidBrush b = new SolidBrush(legend.ScrollViewElement.BackColor)) g.FillRectangle(b, new Rectangle(at, legend.MaxSize));
            if (!string.IsNullOrEmpty(LegendTitle))
            {
                TextRenderer.DrawText(g, LegendTitle, f, new Point(x, at.Y), Color.Black);
                x += TextRenderer.MeasureText(LegendTitle, f).Width + 8;
            }
            int i = 0;
            foreach (ChartSeries s in Series)
            {
                PaletteEntry entry = Palette != null && Palette.GlobalEntries.Count > 0 ? Palette.GlobalEntries[i % Palette.GlobalEntries.Count] : new PaletteEntry(DefaultColors[i % DefaultColors.Length], DefaultColors[i % DefaultColors.Length]);
                i++;
                if (string.IsNullOrEmpty(s.LegendTitle)) continue;
                using (SolidBrush b = new SolidBrush(entry.Fill)) g.FillRectangle(b, x, at.Y + 3, 10, 10);
                g.DrawRectangle(Pens.Black, x, at.Y + 3, 10, 10);
                x += 14;
                TextRenderer.DrawText(g, s.LegendTitle, Font, new Point(x, at.Y), Color.Black);
                x += TextRenderer.MeasureText(s.LegendTitle, Font).Width + 8;
            }
            return f.Height + 6;
        }
    }
}
