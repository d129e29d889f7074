using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A published data set which contains fields of selected events.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=14572,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PublishedEventsModel : PublishedDataSetModel, IMethodDispatcher
    {	
    	#region Constructors	
		public PublishedEventsModel() : this(null)
		{
		}
		
		public PublishedEventsModel(PublishedEventsModel template) : base(template)
		{
			if (template != null)
			{
				// The cast to NodeId makes the null check use the NodeId comparison instead of
				// plain reference equality.
				this.PubSubEventNotifier = template.PubSubEventNotifier == (NodeId)null ? null : template.PubSubEventNotifier.Clone() as NodeId;
				this.Filter = template.Filter == null ? null : template.Filter.Clone() as ContentFilter;
				// Shallow copy: the array is new, but the SimpleAttributeOperand elements are
				// shared.
				this.SelectedFields = template.SelectedFields == null ? null : template.SelectedFields.Clone() as SimpleAttributeOperand[];
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// The EventNotifior which generates the Events that are being published.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public NodeId PubSubEventNotifier
		{
			get;
			set;
		}

		/// <summary>
		/// A filter used to limit the events published.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public ContentFilter Filter
		{
			get;
			set;
		}

		/// <summary>
		/// The set of fields published for each event.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public SimpleAttributeOperand[] SelectedFields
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
			IPublishedEventsMethods methods =  this.PublishedEventsMethods;

			// The PublishedEventsMethods handler takes priority; a subclass that implements
			// IPublishedEventsMethods is the fallback.
			if (methods == null)
			{
				methods = this as IPublishedEventsMethods;

				if (methods == null)
				{
					// With no handler, every call is refused as access denied.
					return StatusCodes.BadUserAccessDenied;
				}
			}

			// ModifyFieldSelection
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15052u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
			
					ConfigurationVersionDataType configurationVersion;

					// Four input arguments are read by position; fewer than four makes the
					// indexing throw.
					StatusCode result = methods.ModifyFieldSelection(context, this, inputArguments[0].GetValue(new ConfigurationVersionDataType()), inputArguments[1].ToStringArray(), inputArguments[2].ToBooleanArray(), inputArguments[3].GetValue<SimpleAttributeOperand[]>(null), out configurationVersion);

					// return output arguments.
					if (result.IsGood())
					{
						// Only one output argument is written, and only when the handler succeeds.
						outputArguments[0] = new Variant(configurationVersion);
					}

                    return result;
				
			}

			// Reached for any method id other than ModifyFieldSelection.
			return StatusCodes.BadMethodInvalid;
		}

		#endregion	
		#region Event Handlers	
		/// <summary>
		/// Gets or sets the handler for the methods.
		/// </summary>
		public IPublishedEventsMethods PublishedEventsMethods
		{ 
			get; 
			set; 
		}
		#endregion
    }
}
