using System;
using System.Collections.Generic;

using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the FileTransferStateMachineType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 15803u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class FileTransferStateMachineModel : FiniteStateMachineModel, IMethodDispatcher
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public FileTransferStateMachineModel() : this((FileTransferStateMachineModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public FileTransferStateMachineModel(FileTransferStateMachineModel template) : base(template)
        {
        }
        #endregion

        #region IMethodDispatcher Methods
        /// <summary>
        /// Returns the method dispatcher for a method attached to the node.
        /// </summary>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            // Every method on this node uses the same dispatcher, and the Reset id is matched
            // inside it.
            return DispatchMethod;
        }

        /// <summary>
        /// Dispatches model defined methods.
        /// </summary>
        public virtual StatusCode DispatchMethod(
            RequestContext context,
            MethodHandle methodHandle,
            IList<Variant> inputArguments,
            List<StatusCode> inputArgumentResults,
            List<Variant> outputArguments)
        {
            // An assigned handler takes precedence. Otherwise the model itself must implement
            // IFileTransferStateMachineMethods, or every call returns BadNodeIdUnknown.
            IFileTransferStateMachineMethods methods = FileTransferStateMachineMethods;

            if (methods == null)
            {
                methods = this as IFileTransferStateMachineMethods;

                if (methods == null)
                {
                    return StatusCodes.BadNodeIdUnknown;
                }
            }

            // Opc.Ua.FileTransferStateMachine.Reset (i=15843)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15843u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                // Reset takes no inputs and writes no outputs, so the argument lists are not read.
                StatusCode result = methods.Reset(context, this);

                // This line has no effect, because the returned boolean is not used.
                result.IsGood();

                return result;
            }

            // Any method other than Reset is rejected here.
            return StatusCodes.BadMethodInvalid;
        }

        /// <summary>
        /// The methods of the model being used.
        /// </summary>
        public IFileTransferStateMachineMethods FileTransferStateMachineMethods { get; set; }


        #endregion
    }
}
