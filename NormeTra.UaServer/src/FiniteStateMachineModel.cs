using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the FiniteStateMachineType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2771u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class FiniteStateMachineModel : StateMachineModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public FiniteStateMachineModel() : this((FiniteStateMachineModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public FiniteStateMachineModel(FiniteStateMachineModel template) : base(template)
        {
            // The base constructor has already set a plain StateVariableModel. It is replaced
            // here, because the cast in the CurrentState getter would throw on the base type.
            if (template == null)
            {
                CurrentState = new FiniteStateVariableModel();
                return;
            }
            if (template.AvailableStates != null)
            {
                // NodeId elements are shared with the template, and only the arrays are new.
                AvailableStates = (NodeId[])template.AvailableStates.Clone();
            }
            if (template.AvailableTransitions != null)
            {
                AvailableTransitions = (NodeId[])template.AvailableTransitions.Clone();
            }
            // This replaces the base copy so that the stored object has the finite type the getter
            // expects.
            CurrentState = new FiniteStateVariableModel(template.CurrentState);
            if (template.LastTransition != null)
            {
                // This replaces the base copy with the finite type. It runs only when the template
                // had a transition, and the base one is null in that case too.
                LastTransition = new FiniteTransitionVariableModel(template.LastTransition);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// References the valid states for this state machine instance.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public NodeId[] AvailableStates { get; set; }

        /// <summary>
        /// References the valid transitions for this state machine instance.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public NodeId[] AvailableTransitions { get; set; }

        /// <summary>
        /// Identifies the current state of the state machine.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public new FiniteStateVariableModel CurrentState
        {
            get
            {
                // The cast throws if base.CurrentState was set to a plain StateVariableModel
                // through a base-typed reference.
                return (FiniteStateVariableModel)base.CurrentState;
            }

            set
            {
                base.CurrentState = value;
            }
        }

        /// <summary>
        /// Information about the last transition that occurred in the state machine.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public new FiniteTransitionVariableModel LastTransition
        {
            get
            {
                // The cast throws when the stored value is a plain TransitionVariableModel. A null
                // value casts to null.
                return (FiniteTransitionVariableModel)base.LastTransition;
            }

            set
            {
                base.LastTransition = value;
            }
        }
        #endregion
    }
}
