using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the StateMachineType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2299u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class StateMachineModel : BaseObjectModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public StateMachineModel() : this((StateMachineModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public StateMachineModel(StateMachineModel template) : base(template)
        {
            // CurrentState is always non-null after construction. LastTransition is null unless
            // the template had one.
            if (template == null)
            {
                CurrentState = new StateVariableModel();
                return;
            }
            // The state variable is deep-copied through its own template constructor, and a null
            // template state still yields a new variable.
            CurrentState = new StateVariableModel(template.CurrentState);
            if (template.LastTransition != null)
            {
                LastTransition = new TransitionVariableModel(template.LastTransition);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Identifies the current state of the state machine.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public StateVariableModel CurrentState { get; set; }

        /// <summary>
        /// Information about the last transition that occurred in the state machine.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public TransitionVariableModel LastTransition { get; set; }
        #endregion
    }
}
