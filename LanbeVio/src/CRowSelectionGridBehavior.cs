using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Data row behavior of the child object grids: pressing the left button on a row selects it
    /// and starts dragging it, so the rows can be reordered by drag and drop (the form's drag
    /// handlers do the move).
    /// </summary>
    public class CRowSelectionGridBehavior : GridDataRowBehavior
    {
        protected override bool OnMouseDownLeft(MouseEventArgs e)
        {
            GridDataRowElement row = GetRowAtPoint(e.Location) as GridDataRowElement;
            if (row != null && row.RowInfo != null)
            {
                GridControl.CurrentRow = row.RowInfo;
                row.RowInfo.IsSelected = true;
                RadDragDropService dragDropService = GridViewElement.GetService<RadDragDropService>();
                dragDropService?.Start(row);
            }
            return base.OnMouseDownLeft(e);
        }
    }
}
