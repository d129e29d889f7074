/*
 * Maps a symbol's driver data type and value kind to the OPC UA TypeInfo of its Value variable.
 * The array flags are first masked off to find the element type, and a switch picks the built-in
 * type. The array flags, or a value kind of isArray, then decide between a one-dimensional and a
 * scalar value rank.
 */
using NormeTra.UaBase;
using ICSDrvClassLibrary;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Maps a symbol's driver data type to the OPC UA type of its Value variable.
    /// </summary>
    public static class CTypeMapping
    {
        /// <summary>
        /// Returns null for a driver type without an OPC UA counterpart (DT_NULL, INVALID).
        /// </summary>
        public static TypeInfo MapDriverDataTypeToUADataType(CICSDrv.EDataTypeNum_t dataType, CICSDrvSymbolBase.EValueType valueType)
        {
            BuiltInType builtInType;
            // Clearing both array flag bits leaves only the element type, so one case covers the
            // scalar and the array form. For example, DT_INT combined with ARRAY gives DT_INT,
            // which maps to Int16.
            CICSDrv.EDataTypeNum_t elementType = dataType & ~(CICSDrv.EDataTypeNum_t.ARRAY | CICSDrv.EDataTypeNum_t.DISCRETE_ARRAY);
            switch (elementType)
            {
                case CICSDrv.EDataTypeNum_t.DT_BIT:
                case CICSDrv.EDataTypeNum_t.DT_BYTE_BOOL4:
                    builtInType = BuiltInType.Boolean;
                    break;
                case CICSDrv.EDataTypeNum_t.DT_BYTE:
                    builtInType = BuiltInType.Byte;
                    break;
                case CICSDrv.EDataTypeNum_t.DT_WORD:
                    builtInType = BuiltInType.UInt16;
                    break;
                case CICSDrv.EDataTypeNum_t.DT_INT:
                    builtInType = BuiltInType.Int16;
                    break;
                case CICSDrv.EDataTypeNum_t.DT_DWORD:
                case CICSDrv.EDataTypeNum_t.DT_POINTER:
                    builtInType = BuiltInType.UInt32;
                    break;
                case CICSDrv.EDataTypeNum_t.DT_DINT:
                    builtInType = BuiltInType.Int32;
                    break;
                case CICSDrv.EDataTypeNum_t.DT_REAL:
                    builtInType = BuiltInType.Float;
                    break;
                // These cases return before the array check, so a character or string type always
                // maps to a scalar String.
                case CICSDrv.EDataTypeNum_t.DT_CHAR:
                case CICSDrv.EDataTypeNum_t.DT_STRING:
                    return TypeInfo.Scalars.String;
                // Any element type not listed, including one whose flags are only array bits,
                // returns null.
                default:
                    return null;
            }
            // Either source marks an array. DT_REAL with valueType isArray and no flag bits gives
            // a one-dimensional Float.
            bool isArray = valueType == CICSDrvSymbolBase.EValueType.isArray || (dataType & (CICSDrv.EDataTypeNum_t.ARRAY | CICSDrv.EDataTypeNum_t.DISCRETE_ARRAY)) != 0;
            return new TypeInfo(builtInType, isArray ? ValueRanks.OneDimension : ValueRanks.Scalar);
        }
    }
}
