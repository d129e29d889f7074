using System.Windows.Forms;
using ICSDrvClassLibrary;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Base of the forms that show a symbol table in a tab of their own; ParentCfgForm is the
    /// configuration form whose table it shows (it gives the column headers).
    /// </summary>
    public class CBaseSymForm : RadForm
    {
        protected CICSFormMain parent;

        public CBaseSymForm()
        {
        }

        public CBaseSymForm(CICSFormMain parent, CBaseCfgForm parentCfgForm)
        {
            this.parent = parent;
            this.ParentCfgForm = parentCfgForm;
        }

        public CBaseCfgForm ParentCfgForm { get; private set; }
    }

    /// <summary>
    /// The symbol table of a driver, channel or device in its own tab, with all columns.
    /// </summary>
    public class CFormDrvSymbols : CBaseSymForm
    {
        private readonly CUserControlDrvSymbols userControlDrvSymbols;

        public CFormDrvSymbols(CICSFormMain parent, CBaseCfgForm parentCfgForm)
            : base(parent, parentCfgForm)
        {
            this.userControlDrvSymbols = new CUserControlDrvSymbols();
            this.userControlDrvSymbols.Dock = DockStyle.Top;
            this.Controls.Add(this.userControlDrvSymbols);
        }

        /// <summary>
        /// Shows the given table (the one the configuration form loaded) with every column.
        /// </summary>
        public void InitializeData(CICSDrv driver, CICSDrvObjectBase driverOrChannelOrDevice, BindListWithRemoving<CSymbolGridItemPhys> symbolTable)
        {
            CUserControlDrvSymbols.EGridColumns allColumns = 0;
            foreach (CUserControlDrvSymbols.EGridColumns column in System.Enum.GetValues(typeof(CUserControlDrvSymbols.EGridColumns)))
            {
                allColumns |= column;
            }
            this.userControlDrvSymbols.InitializeData(this.parent, driver, allColumns, driverOrChannelOrDevice, symbolTable);
        }
    }
}
