using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Links a group box to the collapsible panel inside it and, optionally, to a grid, so
    /// CBaseCfgForm can resize the box when the panel expands or collapses.
    /// </summary>
    public class CGroupBoxExpander
    {
        public RadGroupBox GroupBox { get; set; } = null;
        public RadCollapsiblePanel CollapsiblePanel { get; set; } = null;
        /// <summary>
        /// The control inside the panel whose size the box follows (a grid, a panel or a user control).
        /// </summary>
        public System.Windows.Forms.Control GridView { get; set; } = null;
        /// <summary>
        /// Marks the section whose expansion starts and stops the statistics timer.
        /// </summary>
        public bool Statistics { get; set; } = false;
        /// <summary>
        /// When set, AddGroupBoxExpander forces the group box to its collapsed height.
        /// </summary>
        public bool SetInitialHeight { get; set; } = false;

        public CGroupBoxExpander(RadGroupBox groupBox, RadCollapsiblePanel collapsiblePanel, System.Windows.Forms.Control gridView = null, bool setInitialHeight = false)
        {
            GroupBox = groupBox;
            CollapsiblePanel = collapsiblePanel;
            GridView = gridView;
            SetInitialHeight = setInitialHeight;
        }
    }
}
