using System;
using NormeTra.UaBase;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Structure (type i=3050 of the S7A model) carrying one property value in the arguments of
    /// GetPropertyData / SetPropertyData.
    /// </summary>
    [Serializable]
    public class IcsDrvPropValueDataType : IEncodeable
    {
        public IcsDrvPropValueDataType()
        {
            this.Value = Variant.Null;
        }

        public Variant Value { get; set; }

        public ExpandedNodeId TypeId
        {
            get { return DataTypeIds.IcsDrvPropValueDataType; }
        }
    }
}
