using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the SecurityGroupType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 15471u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class SecurityGroupModel : BaseObjectModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public SecurityGroupModel() : this((SecurityGroupModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public SecurityGroupModel(SecurityGroupModel template) : base(template)
        {
            // A null template keeps the defaults: zero lifetime, zero key counts and null strings.
            if (template != null)
            {
                // The value is in milliseconds. For example, 3600000 means one hour per key.
                KeyLifetime = template.KeyLifetime;
                MaxFutureKeyCount = template.MaxFutureKeyCount;
                MaxPastKeyCount = template.MaxPastKeyCount;
                // Strings are immutable, so Clone returns the same instance. The copy is
                // effectively a reference copy.
                SecurityGroupId = template.SecurityGroupId == null ? null : (string)template.SecurityGroupId.Clone();
                SecurityPolicyUri = template.SecurityPolicyUri == null ? null : (string)template.SecurityPolicyUri.Clone();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// How long a key should be used after it has been distributed (in milliseconds).
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public double KeyLifetime { get; set; }

        /// <summary>
        /// The maximum number of future keys that the server has to return to a client.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public uint MaxFutureKeyCount { get; set; }

        /// <summary>
        /// The maximum number of past keys that the server has to return to a client.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public uint MaxPastKeyCount { get; set; }

        /// <summary>
        /// A unique identifier for the SecurityGroup.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string SecurityGroupId { get; set; }

        /// <summary>
        /// The security policy that the PubSubGroup should use.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string SecurityPolicyUri { get; set; }
        #endregion
    }
}
