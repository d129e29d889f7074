/*
 * Published data set whose content is a list of published variables, with AddVariables and
 * RemoveVariables calls. The server gets a delegate from GetMethodDispatcher and invokes
 * DispatchMethod. DispatchMethod picks a handler, matches the requested declaration id against
 * standard ids resolved through the request's namespace table, unpacks the input Variants, calls
 * the handler and packs its outputs.
 */
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A published data set which contains a list of variables.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=14534,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PublishedDataItemsModel : PublishedDataSetModel, IMethodDispatcher
    {	
    	#region Constructors	
		public PublishedDataItemsModel() : this(null)
		{
		}
		
		public PublishedDataItemsModel(PublishedDataItemsModel template) : base(template)
		{
			if (template != null)
			{
				// Array.Clone gives a new array, but its PublishedVariableDataType elements are
				// the same objects as the template's.
				this.PublishedData = template.PublishedData == null ? null : template.PublishedData.Clone() as PublishedVariableDataType[];
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// The published variables.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public PublishedVariableDataType[] PublishedData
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
			// The object and method ids are not used here; the method is chosen inside
			// DispatchMethod.
			return new CallMethodEventHandler(this.DispatchMethod); 		
		} 
		
		/// <summary>
		/// Call the method on the instance.
		/// </summary>
		public virtual NormeTra.UaBase.StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
			// identify the method handler.
			IPublishedDataItemsMethods methods =  this.PublishedDataItemsMethods;

			// A handler that was assigned explicitly is used first. Without one, a subclass that
			// implements the interface handles the call. With neither, the call is refused.
			if (methods == null)
			{
				methods = this as IPublishedDataItemsMethods;

				if (methods == null)
				{
					return StatusCodes.BadUserAccessDenied;
				}
			}

			// AddVariables
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(14555u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
			
					ConfigurationVersionDataType configurationVersion;
					StatusCode[] addResults;

					// Inputs are read by position: 0 is the configuration version, 1 a string
					// array, 2 a boolean array and 3 the variable array, with null as the default
					// for the variable array.
					StatusCode result = methods.AddVariables(context, this, inputArguments[0].GetValue(new ConfigurationVersionDataType()), inputArguments[1].ToStringArray(), inputArguments[2].ToBooleanArray(), inputArguments[3].GetValue<PublishedVariableDataType[]>(null), out configurationVersion, out addResults);

					// return output arguments.
					if (result.IsGood())
					{
						// Outputs are written by index and only on a good status, so the caller
						// must supply a list that already has two slots. On a bad status, those
						// slots stay as the caller left them.
						outputArguments[0] = new Variant(configurationVersion);
						outputArguments[1] = new Variant(addResults);
					}

					return result;
				
			}

			// RemoveVariables
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(14558u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
			
					ConfigurationVersionDataType configurationVersion;
					StatusCode[] removeResults;

					StatusCode result = methods.RemoveVariables(context, this, inputArguments[0].GetValue(new ConfigurationVersionDataType()), inputArguments[1].ToUInt32Array(), out configurationVersion, out removeResults);

					// return output arguments.
					if (result.IsGood())
					{
						outputArguments[0] = new Variant(configurationVersion);
						outputArguments[1] = new Variant(removeResults);
					}

					return result;
				
			}

			// Reached when the declaration id matches neither call.
			return StatusCodes.BadMethodInvalid;
		}

		#endregion	
		#region Event Handlers	
		/// <summary>
		/// Gets or sets the handler for the methods.
		/// </summary>
		public IPublishedDataItemsMethods PublishedDataItemsMethods
		{ 
			get; 
			set; 
		}
		#endregion
    }
}
