using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the ServerRedundancyType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2034u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ServerRedundancyModel : BaseObjectModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public ServerRedundancyModel() : this((ServerRedundancyModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ServerRedundancyModel(ServerRedundancyModel template) : base(template)
        {
            // Without a template, RedundancySupport keeps the enum's default value.
            if (template != null)
            {
                // The mode is set from the template first, and subclasses then add their own
                // fields after this base constructor runs.
                RedundancySupport = template.RedundancySupport;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The supported redundancy mode used by the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public RedundancySupport RedundancySupport { get; set; }
        #endregion
    }
}
