/*
 * Declares a change-notification delegate over scalar property values and two access enums. In the
 * flags enum, each combined member is the bitwise OR of single-bit permissions.
 */
using System;
using ObjProp = GalvaVan.GALSAREX.CS7ADrvPropertyValue;

namespace GalvaVan.GALSAREX
{
    public delegate void DataVariableChanged(CDrvPropertyValueOfScalarType datasource);

    public enum EAccessControlGroup
    {
        None = 0,
        John = 1,
        Operators = 2,
        Root = 3
    };

    [Flags]
    public enum EAccessPermissions
    {
        GroupRead       = 0x01,
        GroupWrite      = 0x02,
        GroupBrowse     = 0x04,
        GroupReadWrite  = 0x03,
        OtherRead       = 0x08,
        OtherWrite      = 0x10,
        OtherBrowse     = 0x20,
        OtherReadWrite  = 0x18,
        Read            = 0x09,
        Write           = 0x12,
        Browse          = 0x24,
        /// <summary>
        /// For example, ReadWrite 0x1B equals Read 0x09 OR Write 0x12.
        /// </summary>
        ReadWrite       = 0x1B
    };
}
