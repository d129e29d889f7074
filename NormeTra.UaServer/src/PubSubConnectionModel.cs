using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes the configuration and address (e.g. the multicast group) used to send and receive messages between a set of publishers and subscribers.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=14209,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PubSubConnectionModel : BaseObjectModel, IMethodDispatcher
    {	
    	#region Constructors	
		public PubSubConnectionModel() : this(null)
		{
		}
		
		/// <summary>
		/// Address, Status and TransportProfileUri are never left null. The other members are
		/// copied only when present and otherwise stay null.
		/// </summary>
		public PubSubConnectionModel(PubSubConnectionModel template) : base(template)
		{
			if (template == null)
			{
				this.Address = new NetworkAddressModel();
				this.Status = new PubSubStatusModel();
				this.TransportProfileUri = new SelectionListModel<string>();
			}
			else
			{
				// Address is rebuilt as a plain NetworkAddressModel even when the template holds a
				// NetworkAddressUrlModel, so the Url is not carried over.
				this.Address = new NetworkAddressModel(template.Address);
				// Shallow copy: the array is new, but the KeyValuePair elements are shared with
				// the template.
				this.ConnectionProperties = template.ConnectionProperties == null ? null : template.ConnectionProperties.Clone() as KeyValuePair[];
   				if (template.Diagnostics != null)
   				{
   					this.Diagnostics = new PubSubDiagnosticsConnectionModel(template.Diagnostics);
   				}
				// PublisherId is an object, so the reference is shared, not copied.
				this.PublisherId = template.PublisherId;
				this.Status = new PubSubStatusModel(template.Status);
				this.TransportProfileUri = new SelectionListModel<string>(template.TransportProfileUri);
   				if (template.TransportSettings != null)
   				{
   					this.TransportSettings = new ConnectionTransportModel(template.TransportSettings);
   				}
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// Network Address of the connection.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public NetworkAddressModel Address
		{
			get;
			set;
		}

		/// <summary>
		/// Used to configure the connection. The propoerties are transport specific.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public KeyValuePair[] ConnectionProperties
		{
			get;
			set;
		}

		/// <summary>
		/// Diagnostics information for the PubSubConnection.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public PubSubDiagnosticsConnectionModel Diagnostics
		{
			get;
			set;
		}

		/// <summary>
		/// An identifier which uniquely identifies the Publisher within the scope of the OPC UA system.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public object PublisherId
		{
			get;
			set;
		}

		/// <summary>
		/// Describes the operation and error state of the PubSubConnection.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public PubSubStatusModel Status
		{
			get;
			set;
		}

		/// <summary>
		/// The set of transport profiles supported by the PubSubConnection.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public SelectionListModel<string> TransportProfileUri
		{
			get;
			set;
		}

		/// <summary>
		/// The level of abstraction used for the transport specific settings.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public ConnectionTransportModel TransportSettings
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
			IPubSubConnectionMethods methods =  this.PubSubConnectionMethods;

			// The PubSubConnectionMethods handler takes priority; a subclass that implements
			// IPubSubConnectionMethods is the fallback.
			if (methods == null)
			{
				methods = this as IPubSubConnectionMethods;

				if (methods == null)
				{
					// With no handler, every call is refused as access denied.
					return StatusCodes.BadUserAccessDenied;
				}
			}

			// AddReaderGroup
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(17465u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
			
					NodeId nodeId;

					// An argument that cannot be read as a ReaderGroupDataType falls back to a new
					// empty instance.
					StatusCode result = methods.AddReaderGroup(context, this, inputArguments[0].GetValue(new ReaderGroupDataType()), out nodeId);

					// return output arguments.
					if (result.IsGood())
					{
						// The node id of the new group is returned only when the handler succeeds.
						outputArguments[0] = new Variant(nodeId);
					}

					return result;
				
			}

			// AddWriterGroup
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(17427u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
			
					NodeId nodeId;

					StatusCode result = methods.AddWriterGroup(context, this, inputArguments[0].GetValue(new WriterGroupDataType()), out nodeId);

					// return output arguments.
					if (result.IsGood())
					{
						outputArguments[0] = new Variant(nodeId);
					}

					return result;
				
			}

			// RemoveGroup
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(14225u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
					// RemoveGroup has no outputs, so the handler's status is returned as it is.
					StatusCode result = methods.RemoveGroup(context, this, inputArguments[0].ToNodeId());

                    return result;
				
			}

			// Reached for any method id other than AddReaderGroup, AddWriterGroup or RemoveGroup.
			return StatusCodes.BadMethodInvalid;
		}

		#endregion	
		#region Event Handlers	
		/// <summary>
		/// Gets or sets the handler for the methods.
		/// </summary>
		public IPubSubConnectionMethods PubSubConnectionMethods
		{ 
			get; 
			set; 
		}
		#endregion
    }
}
