/*
 * Defines a chart palette made of three global entries, each a fill colour paired with a second
 * colour, which the chart uses in this order.
 */
using Telerik.WinControls.UI;
using System.Drawing;

namespace LanbeVio
{
    /// <summary>
    /// Color pallete for ICS Command Chart styling.
    /// </summary>
    public class OurChartSeriesColorPalette : ChartPalette
    {
        public OurChartSeriesColorPalette()
        {
            this.GlobalEntries.Add(Color.DarkOrange, Color.Black);
            this.GlobalEntries.Add(Color.DarkOrange, Color.DarkOrange);
            this.GlobalEntries.Add(Color.LemonChiffon, Color.LemonChiffon);
        }
    }
}
