using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the ProgramStateMachineType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2391u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ProgramStateMachineModel : FiniteStateMachineModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public ProgramStateMachineModel() : this((ProgramStateMachineModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ProgramStateMachineModel(ProgramStateMachineModel template) : base(template)
        {
            // Unlike the finite base class, a program state machine always has a LastTransition,
            // even without a template.
            if (template == null)
            {
                CurrentState = new FiniteStateVariableModel();
                LastTransition = new FiniteTransitionVariableModel();
                return;
            }
            AutoDelete = template.AutoDelete;
            // Both the finite base constructor and this line assign CurrentState, so the last
            // assignment, here, is the one that is kept.
            CurrentState = new FiniteStateVariableModel(template.CurrentState);
            Deletable = template.Deletable;
            if (template.FinalResultData != null)
            {
                FinalResultData = new BaseObjectModel(template.FinalResultData);
            }
            // LastTransition is copied even when the template's LastTransition is null. The
            // template constructor then receives null and yields a default transition, so this
            // property is never null.
            LastTransition = new FiniteTransitionVariableModel(template.LastTransition);
            if (template.ProgramDiagnostic != null)
            {
                // A deep copy. The property stays null when the template has no diagnostic.
                ProgramDiagnostic = new ProgramDiagnostic2Model(template.ProgramDiagnostic);
            }
            RecycleCount = template.RecycleCount;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// A flag indicating whether a program should be deleted after it completes normally.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public bool AutoDelete { get; set; }

        /// <summary>
        /// The current state of the program.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public new FiniteStateVariableModel CurrentState
        {
            get
            {
                // The base getter already casts, so this getter and the setter below only forward
                // to it.
                return base.CurrentState;
            }

            set
            {
                base.CurrentState = value;
            }
        }

        /// <summary>
        /// A flag indicating whether a program can be deleted by the client.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public bool Deletable { get; set; }

        /// <summary>
        /// An organized data structure which is the result of the Run operation.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public BaseObjectModel FinalResultData { get; set; }

        /// <summary>
        /// Describes the last transition the program state machine went through.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public new FiniteTransitionVariableModel LastTransition
        {
            get
            {
                return base.LastTransition;
            }

            set
            {
                base.LastTransition = value;
            }
        }

        /// <summary>
        /// Diagnostics information for a program.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public ProgramDiagnostic2Model ProgramDiagnostic { get; set; }

        /// <summary>
        /// The number of times the program has been recycled.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public int RecycleCount { get; set; }
        #endregion
    }
}
