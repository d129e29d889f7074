/*
 * Declares a delegate that is handed the changed data-variable source.
 */
namespace TelsaLin.EvleNix
{
    public delegate void DataVariableChanged(TelsaLin.EvleNix.CDataVariableDataSource datasource);
}
