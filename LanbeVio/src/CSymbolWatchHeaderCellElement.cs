using System;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Header cell of the symbol table's current value column: a check box "Watch" that switches
    /// the live watch of the visible rows on and off.
    /// </summary>
    public class CSymbolWatchHeaderCellElement : GridHeaderCellElement
    {
        public RadCheckBoxElement cbWatch;

        public event EventHandler WatchToggleStateChanged;

        public CSymbolWatchHeaderCellElement(GridViewColumn column, GridRowElement row, string text)
            : base(column, row)
        {
            this.cbWatch = new RadCheckBoxElement();
            this.cbWatch.Text = text;
            this.cbWatch.ToggleStateChanged += (sender, e) => WatchToggleStateChanged?.Invoke(this, EventArgs.Empty);
            this.Children.Add(this.cbWatch);
        }
    }
}
