using System;
using NormeTra.UaBase;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Structure (type i=3050 of the S7A model) carrying one property value in the arguments of
    /// GetPropertyData / SetPropertyData; shared by the service, which answers the methods, and
    /// the configuration GUI, which calls them.
    /// </summary>
    [Serializable]
    public class IcsDrvPropValueDataType : IEncodeable
    {
        /// <summary>
        /// Namespace of the S7A types (the model's type namespace).
        /// </summary>
        private const string S7ATypesNamespace = "urn:galvavan:s7a:types";

        public IcsDrvPropValueDataType()
        {
            this.Value = Variant.Null;
        }

        public Variant Value { get; set; }

        public ExpandedNodeId TypeId
        {
            get { return new ExpandedNodeId(3050u, S7ATypesNamespace); }
        }
    }
}
