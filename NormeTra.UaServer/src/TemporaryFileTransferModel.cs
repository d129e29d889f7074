namespace NormeTra.UaServer;

using System;
using System.Collections.Generic;
using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 15744u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class TemporaryFileTransferModel:
	BaseObjectModel,
	IMethodDispatcher
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public TemporaryFileTransferModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public TemporaryFileTransferModel(TemporaryFileTransferModel template)
	: base(template)
	{
		// A null template leaves ClientProcessingTimeout at zero.
		if (template != null)
		{
			this.ClientProcessingTimeout = template.ClientProcessingTimeout;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Time the server waits for a client to process transfer data.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public double ClientProcessingTimeout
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
		// An assigned handler wins; otherwise the object itself is tried as
		// ITemporaryFileTransferMethods.
		ITemporaryFileTransferMethods methods = this.TemporaryFileTransferMethods;
		
		if (methods == null)
		{
			methods = this as ITemporaryFileTransferMethods;
		}
		
		// With no handler available, every call fails as access denied.
		if (methods == null)
		{
			return StatusCodes.BadUserAccessDenied;
		}

		#region CloseAndCommit

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15751u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			NodeId fileNodeId;
			// The first argument is converted to a uint and passed on; the resulting file node id
			// is returned only on success.
			StatusCode error = methods.CloseAndCommit(
				context,
				this,
				inputArguments[0].ToUInt32(),
				out fileNodeId);
			
			if (error.IsGood())
			{
				outputArguments[0] = new Variant(fileNodeId);
			}

			return error;
		}
		#endregion
		
		#region GenerateFileForRead

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15746u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			NodeId outputFilePath;
			uint statusChangeTimeout;
			NodeId outputFileType;
			// The first argument is handed over as a raw Variant, leaving interpretation of its
			// type to the handler.
			StatusCode error = methods.GenerateFileForRead(
				context,
				this,
				inputArguments[0],
				out outputFilePath,
				out statusChangeTimeout,
				out outputFileType);
			
			// All three outputs are written together only on success; their order in
			// outputArguments is fixed at 0, 1, 2.
			if (error.IsGood())
			{
				outputArguments[0] = new Variant(outputFilePath);
				outputArguments[1] = new Variant(statusChangeTimeout);
				outputArguments[2] = new Variant(outputFileType);
			}

			return error;
		}
		#endregion
		
		#region GenerateFileForWrite

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15749u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			NodeId outputFilePath;
			uint statusChangeTimeout;
			// This call fills only two outputs, unlike GenerateFileForRead, which also returns a
			// file type.
			StatusCode error = methods.GenerateFileForWrite(
				context,
				this,
				inputArguments[0],
				out outputFilePath,
				out statusChangeTimeout);
			
			if (error.IsGood())
			{
				outputArguments[0] = new Variant(outputFilePath);
				outputArguments[1] = new Variant(statusChangeTimeout);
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
	public ITemporaryFileTransferMethods TemporaryFileTransferMethods { get; set; }

	#endregion
}
