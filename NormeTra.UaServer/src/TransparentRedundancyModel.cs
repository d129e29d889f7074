using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the TransparentRedundancyType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2036u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class TransparentRedundancyModel : ServerRedundancyModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public TransparentRedundancyModel() : this((TransparentRedundancyModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public TransparentRedundancyModel(TransparentRedundancyModel template) : base(template)
        {
            // Without a template, both properties stay null.
            if (template != null)
            {
                // String Clone returns the same instance, so this line is in effect a plain
                // assignment.
                CurrentServerId = template.CurrentServerId == null ? null : (string)template.CurrentServerId.Clone();
                // This is a shallow clone, so the RedundantServerDataType entries are shared with
                // the template. Changing an entry's state changes it in both models.
                RedundantServerArray = template.RedundantServerArray == null ? null : (RedundantServerDataType[])template.RedundantServerArray.Clone();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The identifier for the server that clients are currently connected to for this set of redundant servers.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string CurrentServerId { get; set; }

        /// <summary>
        /// An array of DataTypes that represent the state of each server in a redundant set of servers.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public RedundantServerDataType[] RedundantServerArray { get; set; }
        #endregion
    }
}
