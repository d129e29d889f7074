using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Diagnostics for a PubSub component.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=19677,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PubSubDiagnosticsModel : BaseObjectModel, IMethodDispatcher
    {	
    	#region Constructors	
		public PubSubDiagnosticsModel() : this(null)
		{
		}
		
		/// <summary>
		/// Counters, LiveValues, TotalError and TotalInformation are never left null.
		/// DiagnosticsLevel and SubError keep their defaults without a template.
		/// </summary>
		public PubSubDiagnosticsModel(PubSubDiagnosticsModel template) : base(template)
		{
			if (template == null)
			{
				this.Counters = new BaseObjectModel();
				this.LiveValues = new BaseObjectModel();
				this.TotalError = new PubSubDiagnosticsCounterModel();
				this.TotalInformation = new PubSubDiagnosticsCounterModel();
			}
			else
			{
				// BaseObjectModel receives the template's value even if it is null.
				this.Counters = new BaseObjectModel(template.Counters);
				// Value types, so the assignments copy them.
				this.DiagnosticsLevel = template.DiagnosticsLevel;
				this.LiveValues = new BaseObjectModel(template.LiveValues);
				this.SubError = template.SubError;
				this.TotalError = new PubSubDiagnosticsCounterModel(template.TotalError);
				this.TotalInformation = new PubSubDiagnosticsCounterModel(template.TotalInformation);
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// The counter values for the PubSub component.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public BaseObjectModel Counters
		{
			get;
			set;
		}

		/// <summary>
		/// The level of diagnostics supported.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public DiagnosticsLevel DiagnosticsLevel
		{
			get;
			set;
		}

		/// <summary>
		/// The live values for the PubSub component.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public BaseObjectModel LiveValues
		{
			get;
			set;
		}

		/// <summary>
		/// A flag that indicates whether a sub component has an error.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public bool SubError
		{
			get;
			set;
		}

		/// <summary>
		/// Total error count value which represents the running total of all errors within the PubSub.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public PubSubDiagnosticsCounterModel TotalError
		{
			get;
			set;
		}

		/// <summary>
		/// Total information count value which represents the running total of all informations within the PubSub.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public PubSubDiagnosticsCounterModel TotalInformation
		{
			get;
			set;
		}
		#endregion	
		#region Methods	
		/// <summary>
		/// Get the method handler for the specified method. 
		/// </summary>
		public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NormeTra.UaBase.NodeId objectId, NormeTra.UaBase.NodeId methodId)
		{ 
			// Every method on this object goes to DispatchMethod, which picks the method by its
			// declaration id.
			return new CallMethodEventHandler(this.DispatchMethod); 		
		} 
		
		/// <summary>
		/// Call the method on the instance.
		/// </summary>
		public virtual NormeTra.UaBase.StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
			// identify the method handler.
			IPubSubDiagnosticsMethods methods =  this.PubSubDiagnosticsMethods;

			// The PubSubDiagnosticsMethods handler takes priority; a subclass that implements
			// IPubSubDiagnosticsMethods is the fallback.
			if (methods == null)
			{
				methods = this as IPubSubDiagnosticsMethods;

				if (methods == null)
				{
					// With no handler, every call is refused as access denied.
					return StatusCodes.BadUserAccessDenied;
				}
			}

			// Reset
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(19689u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
					// Reset takes no input arguments and returns no outputs.
					StatusCode result = methods.Reset(context, this);

                    return result;
				
			}

			// Reached for any method id other than Reset.
			return StatusCodes.BadMethodInvalid;
		}

		#endregion	
		#region Event Handlers	
		/// <summary>
		/// Gets or sets the handler for the methods.
		/// </summary>
		public IPubSubDiagnosticsMethods PubSubDiagnosticsMethods
		{ 
			get; 
			set; 
		}
		#endregion
    }
}
