using System;
using System.Collections.Generic;

using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the RoleType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 15620u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class RoleModel : BaseObjectModel, IMethodDispatcher
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public RoleModel() : this((RoleModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public RoleModel(RoleModel template) : base(template)
        {
            // A null template leaves every property at its default, so Applications, Endpoints and
            // Identities stay null.
            if (template != null)
            {
                if (template.Applications != null)
                {
                    // The array is cloned so that adding to or removing from this role's list
                    // never changes the template's list. The clone is shallow, so the element
                    // objects are still shared.
                    Applications = (string[])template.Applications.Clone();
                }
                if (template.ApplicationsExclude != null)
                {
                    // The flag only applies when the template holds a value. A null in the
                    // template leaves this property at its default rather than overwriting it.
                    ApplicationsExclude = template.ApplicationsExclude;
                }
                if (template.Endpoints != null)
                {
                    // The EndpointType elements are shared with the template after this shallow
                    // clone. Only the array itself is separate.
                    Endpoints = (EndpointType[])template.Endpoints.Clone();
                }
                if (template.EndpointsExclude != null)
                {
                    EndpointsExclude = template.EndpointsExclude;
                }
                // Unlike the two lists above, this line assigns null explicitly when the template
                // has no identities.
                Identities = template.Identities == null ? null : (IdentityMappingRuleType[])template.Identities.Clone();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The URIs of the applications the Role applies to.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string[] Applications { get; set; }

        /// <summary>
        /// If true, then the Applications property contains URIs for applications not in the set.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public Nullable<bool> ApplicationsExclude { get; set; }

        /// <summary>
        /// A list of endpoints the Role applies to.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public EndpointType[] Endpoints { get; set; }

        /// <summary>
        /// If false, then the Endpoints property contains Endpoints that the user is allowed to connect to.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public Nullable<bool> EndpointsExclude { get; set; }

        /// <summary>
        /// The rules used to map user identities to the Role.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public IdentityMappingRuleType[] Identities { get; set; }
        #endregion

        #region IMethodDispatcher Methods
        /// <summary>
        /// Returns the method dispatcher for a method attached to the node.
        /// </summary>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            // Every method on this node goes to the same dispatcher. The objectId and methodId
            // arguments are ignored here and matched later inside DispatchMethod.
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
            // A handler assigned through RoleMethods takes precedence. A subclass that implements
            // IRoleMethods itself is used only when no handler is set.
            IRoleMethods methods = RoleMethods;

            if (methods == null)
            {
                methods = this as IRoleMethods;

                if (methods == null)
                {
                    // With no handler at all, every call fails with this code before the method id
                    // is even checked.
                    return StatusCodes.BadNodeIdUnknown;
                }
            }

            // Opc.Ua.Role.AddApplication (i=16176)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(16176u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                // A null Variant becomes a null URI, so the handler must accept null. The code
                // reads inputArguments[0] without checking the count, so an empty list throws.
                StatusCode result = methods.AddApplication(context, this,
                    (inputArguments[0].IsNull) ? null : inputArguments[0].ToString());

                // The return value of this call is discarded, so the call has no effect on the
                // result.
                result.IsGood();

                return result;
            }

            // Opc.Ua.Role.AddEndpoint (i=16180)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(16180u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                // When the argument cannot be read as an EndpointType, an empty EndpointType is
                // passed to the handler instead of an error being returned.
                StatusCode result = methods.AddEndpoint(context, this,
                    inputArguments[0].GetValue<EndpointType>(new EndpointType()));

                result.IsGood();

                return result;
            }

            // Opc.Ua.Role.AddIdentity (i=15624)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15624u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                // A value that is not an IdentityMappingRuleType falls back to an empty rule, so
                // the handler may receive a blank rule.
                StatusCode result = methods.AddIdentity(context, this,
                    inputArguments[0].GetValue<IdentityMappingRuleType>(new IdentityMappingRuleType()));

                result.IsGood();

                return result;
            }

            // Opc.Ua.Role.RemoveApplication (i=16178)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(16178u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                // This is the same null-to-null mapping as AddApplication, so the removal handler
                // must also accept a null URI.
                StatusCode result = methods.RemoveApplication(context, this,
                    (inputArguments[0].IsNull) ? null : inputArguments[0].ToString());

                result.IsGood();

                return result;
            }

            // Opc.Ua.Role.RemoveEndpoint (i=16182)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(16182u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                StatusCode result = methods.RemoveEndpoint(context, this,
                    inputArguments[0].GetValue<EndpointType>(new EndpointType()));

                result.IsGood();

                return result;
            }

            // Opc.Ua.Role.RemoveIdentity (i=15626)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15626u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                StatusCode result = methods.RemoveIdentity(context, this,
                    inputArguments[0].GetValue<IdentityMappingRuleType>(new IdentityMappingRuleType()));

                result.IsGood();

                return result;
            }

            // An id that matches none of the six Role methods ends here.
            return StatusCodes.BadMethodInvalid;
        }

        /// <summary>
        /// The methods of the model being used.
        /// </summary>
        public IRoleMethods RoleMethods { get; set; }


        #endregion
    }
}
