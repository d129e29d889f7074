using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the NonTransparentRedundancyType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2039u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class NonTransparentRedundancyModel : ServerRedundancyModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public NonTransparentRedundancyModel() : this((NonTransparentRedundancyModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public NonTransparentRedundancyModel(NonTransparentRedundancyModel template) : base(template)
        {
            // The base constructor has already copied RedundancySupport. Only the server list is
            // added here.
            if (template != null)
            {
                // Only the array is new. The URI strings are shared with the template, which is
                // harmless because strings are immutable.
                ServerUriArray = template.ServerUriArray == null ? null : (string[])template.ServerUriArray.Clone();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// A list of the URIs for all servers in the set of redundant servers excluding the server from which this property is read.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string[] ServerUriArray { get; set; }
        #endregion
    }
}
