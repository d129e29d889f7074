using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Data cell of the symbol table's combo box columns (data type, signal conditioning) that
    /// can carry a popup editor as its first child while the cell is edited.
    /// </summary>
    public class CComboBoxPopupGridEditorCell : GridDataCellElement
    {
        public CComboBoxPopupGridEditorCell(GridViewColumn column, GridRowElement row)
            : base(column, row)
        {
        }

        public override bool IsCompatible(GridViewColumn data, object context)
        {
            return data is GridViewComboBoxColumn;
        }
    }
}
