using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the ExclusiveLimitStateMachineType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 9318u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ExclusiveLimitStateMachineModel : FiniteStateMachineModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public ExclusiveLimitStateMachineModel() : this((ExclusiveLimitStateMachineModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ExclusiveLimitStateMachineModel(ExclusiveLimitStateMachineModel template) : base(template)
        {
        }
        #endregion
    }
}
