namespace NormeTra.UaServer;

using System;
using System.Collections.Generic;
using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 15111u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class TargetVariablesModel:
	SubscribedDataSetModel,
	IMethodDispatcher
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public TargetVariablesModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public TargetVariablesModel(TargetVariablesModel template)
	: base(template)
	{
		// The array is cloned so the copy and the template do not share one array, but the clone
		// is shallow and the FieldTargetDataType elements stay shared.
		if (template != null)
		{
			this.TargetVariables = template.TargetVariables != null?template.TargetVariables.Clone() as FieldTargetDataType[] : null;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public FieldTargetDataType[] TargetVariables
	{
		get;
		set;
	}
	#endregion
		
	#region IMethodDispatcher Members

	/// <summary>
	/// Returns the method dispatcher with the specified method identifier.
	/// </summary>
	/// <param name="context">The context.</param>
	/// <param name="objectId">The object identifier.</param>
	/// <param name="methodId">The method identifier.</param>
	/// <returns>The dispatcher.</returns>
	public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
	{
		return this.DispatchMethod;
	}
	
	/// <summary>
	/// Dispatches calls to the object.
	/// </summary>
	/// <param name="context">The context for the request.</param>
	/// <param name="methodHandle">The method being invoked.</param>
	/// <param name="inputArguments">The input arguments.</param>
	/// <param name="inputArgumentResults">Status codes for each input arguments.</param>
	/// <param name="outputArguments">The output arguments</param>
	/// <returns>Any error.</returns>
	public virtual StatusCode DispatchMethod(
		RequestContext context,
		MethodHandle methodHandle,
		IList<Variant> inputArguments,
		List<StatusCode> inputArgumentResults,
		List<Variant> outputArguments)
	{
		// An assigned TargetVariablesMethods handler wins; otherwise the object itself is tried as
		// ITargetVariablesMethods.
		ITargetVariablesMethods methods = this.TargetVariablesMethods;
		
		if (methods == null)
		{
			methods = this as ITargetVariablesMethods;
		}
		
		// With no handler available, every call fails as access denied.
		if (methods == null)
		{
			return StatusCodes.BadUserAccessDenied;
		}

		#region AddTargetVariables

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15115u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			StatusCode[] addResults;
			// A missing or mistyped configuration version becomes a new default instance, and
			// missing targets become null, so the handler must accept both.
			StatusCode error = methods.AddTargetVariables(
				context,
				this,
				inputArguments[0].GetValue<ConfigurationVersionDataType>(new ConfigurationVersionDataType()),
				inputArguments[1].GetValue<FieldTargetDataType[]>(null),
				out addResults);
			
			// Outputs are written only on a good status, so a failing handler leaves
			// outputArguments as the caller supplied it.
			if (error.IsGood())
			{
				outputArguments[0] = new Variant(addResults);
			}

			return error;
		}
		#endregion
		
		#region RemoveTargetVariables

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15118u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			StatusCode[] removeResults;
			// Removal identifies targets by a uint array taken from the second argument rather
			// than by FieldTargetDataType values.
			StatusCode error = methods.RemoveTargetVariables(
				context,
				this,
				inputArguments[0].GetValue<ConfigurationVersionDataType>(new ConfigurationVersionDataType()),
				inputArguments[1].ToUInt32Array(),
				out removeResults);
			
			if (error.IsGood())
			{
				outputArguments[0] = new Variant(removeResults);
			}

			return error;
		}
		#endregion

		// An unmatched method id is reported as an invalid method.
		return StatusCodes.BadMethodInvalid;
	}
	#endregion
	
	#region Public Fields
	/// <summary>
	/// The external method provider.
	/// </summary>
	public ITargetVariablesMethods TargetVariablesMethods { get; set; }

	#endregion
}
