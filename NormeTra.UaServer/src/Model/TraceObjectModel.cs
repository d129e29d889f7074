using System;
using System.Collections;
using System.Collections.Generic;
#region Using Directives

using System.Xml.Serialization;

using NormeTra.UaBase;
#endregion

namespace NormeTra.UaServer.Model
{
    // TraceObjectModel
    /// <summary>
    /// The model to the objects of type TraceObject
    /// </summary>
    public class TraceObjectModel : BaseObjectModel, IMethodDispatcher
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceObjectModel"/> class.
        /// </summary>
        public TraceObjectModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceObjectModel"/> class.
        /// </summary>
        /// <param name="template">The template.</param>
        public TraceObjectModel(TraceObjectModel template) : base(template)
        {
        }

        /// <summary>
        /// Returns the method dispatcher for the model. 
        /// </summary>
        /// <param name="context">Call context which was used to access the object.</param>
        /// <param name="objectId">Contains a nodeId, which identifies the object.</param>
        /// <param name="methodId">Contains a nodeId, which identifies the method. Never null.</param>
        /// <returns>
        /// The method dispatcher. 
        /// </returns>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {       
            // The same dispatcher is returned for every object and method id. DispatchMethod picks
            // the actual method from the declaration id.
            return DispatchMethod;
        }

        /// <summary>
        /// Dispatches a method call to the ITraceObjectMethods interface. 
        /// </summary>
        /// <param name="context">The current request context.</param>
        /// <param name="methodHandle">The handle for the method to call.</param>
        /// <param name="inputArguments">The list of input arguments.</param>   
        /// <param name="inputArgumentResults">The list of results.</param>
        /// <param name="outputArguments">The list of output arguments.</param>     
        /// <returns>The status code returned by the method.</returns>
        public virtual StatusCode DispatchMethod(
            RequestContext  context,
            MethodHandle                methodHandle,
            IList<Variant>      inputArguments,
            List<StatusCode>    inputArgumentResults,            
            List<Variant>       outputArguments) 
        {
            // An explicitly assigned TraceObjectMethods takes precedence. Otherwise a subclass
            // that implements ITraceObjectMethods handles the calls itself.
            var methods = TraceObjectMethods;

            if (methods == null)
            {
                methods = this as ITraceObjectMethods;
            }
            
            if (methods == null)
            {
                // With neither source available, no method on this object can run.
                return StatusCodes.BadNotImplemented;
            }
            
            // Matched as a string id in namespace index 1. A different index or id falls through
            // to BadMethodInvalid.
            if (methodHandle.MethodDeclarationId.Equals(new NodeId("Server.Trace.SetTraceLevel", 1)))
            {
                // Argument order is fixed: 0 is a Boolean, 1 is an Int32 converted to TraceLevel.
                // inputArgumentResults and outputArguments are left untouched.
                StatusCode result = methods.SetTraceLevel(context, this
                    , inputArguments[0].ToBoolean()
                    , (TraceLevel)inputArguments[1].ToInt32()
                );
            
                return result;
            }
            
            if (methodHandle.MethodDeclarationId.Equals(new NodeId("Server.Trace.Configure", 1)))
            {
                // Four arguments in fixed order: String, UInt32, Byte, Boolean.
                StatusCode result = methods.Configure(context, this
                    , inputArguments[0].ToString()
                    , inputArguments[1].ToUInt32()
                    , inputArguments[2].ToByte()
                    , inputArguments[3].ToBoolean()
                );
            
                return result;
            }
     
            // Any other method id reaching this dispatcher is rejected.
            return StatusCodes.BadMethodInvalid;
        }

        /// <summary>
        /// Gets/Sets the ITraceObjectMethods interface that should be used for calls to methods on TraceObjectType. 
        /// </summary>
        public ITraceObjectMethods TraceObjectMethods { get; set; }
    }   
}
