using NormeTra.UaBase;
using System;
using System.Collections.Generic;

#pragma warning disable 0219, 1591
namespace NormeTra.UaServer
{
	/// <summary>A common base type for both publish and subscribe transport settings.</summary>
	[UaTypeDefinition(NodeId = 15319u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataSetReaderTransportModel : BaseObjectModel
	{
		/// <summary>
		/// The parameterless constructor passes a null template, so a new instance starts from
		/// defaults.
		/// </summary>
		public DataSetReaderTransportModel() : this(default(DataSetReaderTransportModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataSetReaderTransportModel(DataSetReaderTransportModel template) : base(template)
		{
		}
	}

	/// <summary>The transport settings used by a DataSetReader that receives network messages via a broker.</summary>
	[UaTypeDefinition(NodeId = 21142u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class BrokerDataSetReaderTransportModel : DataSetReaderTransportModel
	{
		public BrokerDataSetReaderTransportModel() : this(default(BrokerDataSetReaderTransportModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public BrokerDataSetReaderTransportModel(BrokerDataSetReaderTransportModel template) : base(template)
		{
			// Each string is cloned only when present, so a null in the template stays null in the
			// copy.
			if (template != null)
			{
				AuthenticationProfileUri = (template.AuthenticationProfileUri == null)?null:(template.AuthenticationProfileUri.Clone() as System.String);
				MetaDataQueueName = (template.MetaDataQueueName == null)?null:(template.MetaDataQueueName.Clone() as System.String);
				QueueName = (template.QueueName == null)?null:(template.QueueName.Clone() as System.String);
				// The delivery guarantee is an enumeration value and is copied directly.
				RequestedDeliveryGuarantee = template.RequestedDeliveryGuarantee;
				ResourceUri = (template.ResourceUri == null)?null:(template.ResourceUri.Clone() as System.String);
			}
		}

		/// <summary>
		/// The authentication mechanism used to identify the message broker.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String AuthenticationProfileUri { get; set; }

		/// <summary>
		/// The queue used to receive the MetaData of the corresponding DataSet.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String MetaDataQueueName { get; set; }

		/// <summary>
		/// The queue used to receive the NetworkMessages.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String QueueName { get; set; }

		/// <summary>
		/// The delivery guarantee to request from the message broker.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.BrokerTransportQualityOfService RequestedDeliveryGuarantee { get; set; }

		/// <summary>
		/// The vendor specific address of the message broker.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String ResourceUri { get; set; }
	}
	/// <summary>Describes an instance of a DataSetReader.</summary>
	[UaTypeDefinition(NodeId = 15306u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataSetReaderModel : BaseObjectModel, IMethodDispatcher
	{
		/// <summary>
		/// The parameterless constructor passes a null template, which takes the branch that
		/// creates the mandatory children.
		/// </summary>
		public DataSetReaderModel() : this(default(DataSetReaderModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataSetReaderModel(DataSetReaderModel template) : base(template)
		{
			// Without a template, Status and SubscribedDataSet are always created, so both are
			// non-null on a new reader; the other child objects stay null until set.
			if (template == null)
			{
				Status = new PubSubStatusModel();
				SubscribedDataSet = new SubscribedDataSetModel();
			}
			else
			{
				DataSetFieldContentMask = template.DataSetFieldContentMask;
				// The metadata is cloned through its schema header base type and cast back, so the
				// copy has its own instance rather than sharing the template's.
				DataSetMetaData = (template.DataSetMetaData == null)?null:((template.DataSetMetaData as NormeTra.UaBase.DataTypeSchemaHeader).Clone() as NormeTra.UaBase.DataSetMetaDataType);
				// Array Clone copies the array itself, so adding or replacing entries in the copy
				// leaves the template untouched, while the element objects are shared.
				DataSetReaderProperties = (template.DataSetReaderProperties == null)?null:(template.DataSetReaderProperties.Clone() as NormeTra.UaBase.KeyValuePair[]);
				DataSetWriterId = template.DataSetWriterId;
				if (template.Diagnostics != null)
				{
					// Optional child objects are copied only when present in the template, so an
					// absent child stays null in the copy.
					Diagnostics = new PubSubDiagnosticsDataSetReaderModel(template.Diagnostics);
				}
				HeaderLayoutUri = (template.HeaderLayoutUri == null)?null:(template.HeaderLayoutUri.Clone() as System.String);
				KeyFrameCount = template.KeyFrameCount;
				MessageReceiveTimeout = template.MessageReceiveTimeout;
				if (template.MessageSettings != null)
				{
					MessageSettings = new DataSetReaderMessageModel(template.MessageSettings);
				}
				// PublisherId is an object that can hold a numeric, Guid or string identity, and
				// the reference is copied as is.
				PublisherId = template.PublisherId;
				if (template.SecurityGroupId != null)
				{
					SecurityGroupId = template.SecurityGroupId.Clone() as System.String;
				}
				if (template.SecurityKeyServices != null)
				{
					SecurityKeyServices = template.SecurityKeyServices.Clone() as NormeTra.UaBase.EndpointDescription[];
				}
				if (template.SecurityMode != null)
				{
					SecurityMode = template.SecurityMode;
				}
				// Status and SubscribedDataSet are copied without a null check because every
				// reader built through these constructors has them.
				Status = new PubSubStatusModel(template.Status);
				SubscribedDataSet = new SubscribedDataSetModel(template.SubscribedDataSet);
				if (template.TransportSettings != null)
				{
					// The copy is built with the base transport type's constructor, whatever
					// concrete type the template holds.
					TransportSettings = new DataSetReaderTransportModel(template.TransportSettings);
				}
				WriterGroupId = template.WriterGroupId;
			}
		}

		/// <summary>
		/// The DataSetFieldContentMask to use when receiving the DataSet.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt32 DataSetFieldContentMask { get; set; }

		/// <summary>
		/// The meta-data that describes the content of the DataSetMessage to expect.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.DataSetMetaDataType DataSetMetaData { get; set; }

		/// <summary>
		/// Additional configuration settings specific to the PubSub connection.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.KeyValuePair[] DataSetReaderProperties { get; set; }

		/// <summary>
		/// The identifier of the DataSetWriter that is expected.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt16 DataSetWriterId { get; set; }

		/// <summary>
		/// Diagnostics associated with the DataSetReader.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public PubSubDiagnosticsDataSetReaderModel Diagnostics { get; set; }

		/// <summary>
		/// A URI that identifies the HeaderLayout that the Subscriber should expect.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String HeaderLayoutUri { get; set; }

		/// <summary>
		/// The number of messages with delta frames that the Subscriber should expect between each message with key frames.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt32 KeyFrameCount { get; set; }

		/// <summary>
		/// The amount of time in milliseconds that the DataSetReader will wait for a NetworkMessage.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.Double MessageReceiveTimeout { get; set; }

		/// <summary>
		/// Configuration settings specific to the encoding and transport layers.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public DataSetReaderMessageModel MessageSettings { get; set; }

		/// <summary>
		/// The expected identity of the publisher.
		/// </summary>
		/// <remarks>
		/// The identity can be a UInt16 integer, UInt32 integer, a UInt64 integer, a Guid or a String.
		/// </remarks>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.Object PublisherId { get; set; }

		/// <summary>
		/// A custom security group identifier that is used to identify the security policies for the connections related to the DataSetReader.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String SecurityGroupId { get; set; }

		/// <summary>
		/// The endpoints of the SKS servers to try if a new security key needs to be requested.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.EndpointDescription[] SecurityKeyServices { get; set; }

		/// <summary>
		/// What security should be applied to network messages.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.Nullable<NormeTra.UaBase.MessageSecurityMode> SecurityMode { get; set; }

		/// <summary>
		/// The current status of the DataSetReader.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public PubSubStatusModel Status { get; set; }

		/// <summary>
		/// Describes the DataSet that is expected.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public SubscribedDataSetModel SubscribedDataSet { get; set; }

		/// <summary>
		/// Configuration settings specific to the transport protocol.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public DataSetReaderTransportModel TransportSettings { get; set; }

		/// <summary>
		/// The identifier of the WriterGroup that the DataSetWriter belongs to.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt16 WriterGroupId { get; set; }

		/// <summary>
		/// Gets the dispatcher that implements a method belonging to an instance.
		/// </summary>
		/// <returns>Null if no method with the specified id could be found.</returns>
		public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
		{
			// The same dispatcher is returned for every method identifier; the choice of method
			// happens inside DispatchMethod.
			return DispatchMethod;
		}

		/// <summary>
		/// Dispatches a method belonging to an instance.
		/// </summary>
		/// <param name="context">The context which should be used for the method call.</param>
		/// <param name="methodHandle">Contains the method details.</param>
		/// <param name="inputArguments">The list of decoded input arguments.</param>
		/// <param name="inputArgumentResults">The list of validation results for the input arguments.</param>
		/// <param name="outputArguments">The list of output argument. Any errors should be reported via the StatusCode property of the individual items.</param>
		public virtual StatusCode DispatchMethod(
			RequestContext context,
			MethodHandle methodHandle,
			IList<Variant> inputArguments,
			List<StatusCode> inputArgumentResults,
			List<Variant> outputArguments)
		{
			// A handler assigned to DataSetReaderMethods takes precedence; only when none is set
			// does the object itself serve as the handler, which lets a subclass implement
			// IDataSetReaderMethods directly.
			IDataSetReaderMethods methodProvider = (IDataSetReaderMethods)DataSetReaderMethods;

			if (methodProvider == null)
			{
				methodProvider = this as IDataSetReaderMethods;
			}

			// With no handler from either source, every call on this object is rejected before the
			// method identifier is examined, so even an unknown method gets BadUserAccessDenied
			// rather than BadMethodInvalid.
			if (methodProvider == null)
			{
				return StatusCodes.BadUserAccessDenied;
			}

			// Method declarations are matched by their standard identifier resolved through the
			// request's namespace table, so the comparison holds whatever index the standard
			// namespace has on this server.
			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(17389u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NodeId outputNodeId_0 = NodeId.Null;
				// The first input is passed as a null string when the variant is null and as its
				// text otherwise; the second falls back to null when the value is not a role
				// permission array.
				StatusCode result_0 = methodProvider.CreateDataSetMirror(
					context, this,
					inputArguments[0].IsNull?(null):inputArguments[0].ToString(),
					inputArguments[1].GetValue<NormeTra.UaBase.RolePermissionType[]>(null),
					out outputNodeId_0);

				// The output slot is written only on success, so a failed call leaves
				// outputArguments[0] as the caller supplied it and the NodeId stays unset.
				if (result_0.IsGood())
				{
					outputArguments[0] = new Variant(outputNodeId_0);
				}

				return result_0;
			}


			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(17386u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				StatusCode[] v_result;
				// The configuration version falls back to a fresh default instance rather than
				// null, so the handler always receives a non-null version, while the target array
				// may still be null.
				StatusCode result_1 = methodProvider.CreateTargetVariables(
					context, this,
					inputArguments[0].GetValue<NormeTra.UaBase.ConfigurationVersionDataType>(new NormeTra.UaBase.ConfigurationVersionDataType()),
					inputArguments[1].GetValue<NormeTra.UaBase.FieldTargetDataType[]>(null),
					out v_result);

				if (result_1.IsGood())
				{
					// The per-field results are wrapped as an enumerable of status codes so the
					// variant carries an array; like the mirror call, this is skipped when the
					// overall result is not good.
					outputArguments[0] = new Variant((IEnumerable<StatusCode>)v_result);
				}

				return result_1;
			}

			// Any method declaration other than the two recognized ones ends here, after the
			// handler check has already passed.
			return StatusCodes.BadMethodInvalid;
		}

		/// <summary>
		/// The methods available on the DataSetReader.
		/// </summary>
		public IDataSetReaderMethods DataSetReaderMethods { get; set; }
	}
	/// <summary>A type of DataSetWriter message.</summary>
	[UaTypeDefinition(NodeId = 21096u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataSetWriterMessageModel : BaseObjectModel
	{
		public DataSetWriterMessageModel() : this(default(DataSetWriterMessageModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataSetWriterMessageModel(DataSetWriterMessageModel template) : base(template)
		{
		}
	}

	/// <summary>The configuration used to encode the JSON formatted message.</summary>
	[UaTypeDefinition(NodeId = 21128u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class JsonDataSetWriterMessageModel : DataSetWriterMessageModel
	{
		public JsonDataSetWriterMessageModel() : this(default(JsonDataSetWriterMessageModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public JsonDataSetWriterMessageModel(JsonDataSetWriterMessageModel template) : base(template)
		{
			// The content mask is a plain value and is copied directly.
			if (template != null)
			{
				DataSetMessageContentMask = template.DataSetMessageContentMask;
			}
		}

		/// <summary>
		/// A mask that combination that indicates which options are being used when the DataSetMessages are encoded.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt32 DataSetMessageContentMask { get; set; }
	}

	/// <summary>The configuration used to encode the UADP formatted message.</summary>
	[UaTypeDefinition(NodeId = 21111u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class UadpDataSetWriterMessageModel : DataSetWriterMessageModel
	{
		public UadpDataSetWriterMessageModel() : this(default(UadpDataSetWriterMessageModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public UadpDataSetWriterMessageModel(UadpDataSetWriterMessageModel template) : base(template)
		{
			// All four fields are value types, so a plain assignment gives the copy independent
			// values.
			if (template != null)
			{
				ConfiguredSize = template.ConfiguredSize;
				DataSetMessageContentMask = template.DataSetMessageContentMask;
				DataSetOffset = template.DataSetOffset;
				NetworkMessageNumber = template.NetworkMessageNumber;
			}
		}

		/// <summary>
		/// The size allocated for the DataSetMessage in the NetworkMessage in bytes.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt16 ConfiguredSize { get; set; }

		/// <summary>
		/// A mask that combination that indicates which options are being used when the DataSetMessages are encoded.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt32 DataSetMessageContentMask { get; set; }

		/// <summary>
		/// The byte offset to the start of the DataSetMessage in the NetworkMessage being composed by the DataSetWriter.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt16 DataSetOffset { get; set; }

		/// <summary>
		/// The number of the NetworkMessage that contains the DataSetMessage.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt16 NetworkMessageNumber { get; set; }
	}
	/// <summary>A common base type for both publish and subscribe transport settings.</summary>
	[UaTypeDefinition(NodeId = 15305u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataSetWriterTransportModel : BaseObjectModel
	{
		public DataSetWriterTransportModel() : this(default(DataSetWriterTransportModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataSetWriterTransportModel(DataSetWriterTransportModel template) : base(template)
		{
		}
	}

	/// <summary>The transport settings used by a DataSetWriter that publishes DataSetMessages to a message broker.</summary>
	[UaTypeDefinition(NodeId = 21138u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class BrokerDataSetWriterTransportModel : DataSetWriterTransportModel
	{
		public BrokerDataSetWriterTransportModel() : this(default(BrokerDataSetWriterTransportModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public BrokerDataSetWriterTransportModel(BrokerDataSetWriterTransportModel template) : base(template)
		{
			// Each string is cloned only when present, so a null in the template stays null in the
			// copy; the update time and delivery guarantee are value types copied directly.
			if (template != null)
			{
				AuthenticationProfileUri = (template.AuthenticationProfileUri == null)?null:(template.AuthenticationProfileUri.Clone() as System.String);
				MetaDataQueueName = (template.MetaDataQueueName == null)?null:(template.MetaDataQueueName.Clone() as System.String);
				MetaDataUpdateTime = template.MetaDataUpdateTime;
				QueueName = (template.QueueName == null)?null:(template.QueueName.Clone() as System.String);
				RequestedDeliveryGuarantee = template.RequestedDeliveryGuarantee;
				ResourceUri = (template.ResourceUri == null)?null:(template.ResourceUri.Clone() as System.String);
			}
		}

		/// <summary>
		/// The authentication mechanism used to identify the message broker.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String AuthenticationProfileUri { get; set; }

		/// <summary>
		/// The queue used to publish the MetaData of the corresponding DataSet.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String MetaDataQueueName { get; set; }

		/// <summary>
		/// The interval between each publishing of the MetaData for the DataSet.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.Double MetaDataUpdateTime { get; set; }

		/// <summary>
		/// The queue used to publish the NetworkMessages containing the DataSetMessages for the DataSetWriter.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String QueueName { get; set; }

		/// <summary>
		/// The delivery guarantee to request from the message broker.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.BrokerTransportQualityOfService RequestedDeliveryGuarantee { get; set; }

		/// <summary>
		/// The vendor specific address of the message broker.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.String ResourceUri { get; set; }
	}
	/// <summary>Describes an instance of a DataSetWriter.</summary>
	[UaTypeDefinition(NodeId = 15298u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataSetWriterModel : BaseObjectModel
	{
		/// <summary>
		/// The parameterless constructor passes a null template, which takes the branch that
		/// creates the mandatory Status.
		/// </summary>
		public DataSetWriterModel() : this(default(DataSetWriterModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataSetWriterModel(DataSetWriterModel template) : base(template)
		{
			// Without a template only Status is created; the other child objects remain null until
			// assigned.
			if (template == null)
			{
				Status = new PubSubStatusModel();
			}
			else
			{
				DataSetFieldContentMask = template.DataSetFieldContentMask;
				DataSetWriterId = template.DataSetWriterId;
				// The properties array is cloned so the copy and template hold separate arrays
				// over the same pairs.
				DataSetWriterProperties = (template.DataSetWriterProperties == null)?null:(template.DataSetWriterProperties.Clone() as NormeTra.UaBase.KeyValuePair[]);
				if (template.Diagnostics != null)
				{
					Diagnostics = new PubSubDiagnosticsDataSetWriterModel(template.Diagnostics);
				}
				if (template.KeyFrameCount != null)
				{
					KeyFrameCount = template.KeyFrameCount;
				}
				if (template.MessageSettings != null)
				{
					// Message settings are copied through the base message type's constructor,
					// whatever concrete type the template holds.
					MessageSettings = new DataSetWriterMessageModel(template.MessageSettings);
				}
				// Status is copied unconditionally because every writer built through these
				// constructors has one.
				Status = new PubSubStatusModel(template.Status);
				if (template.TransportSettings != null)
				{
					TransportSettings = new DataSetWriterTransportModel(template.TransportSettings);
				}
			}
		}

		/// <summary>
		/// The DataSetFieldContentMask to use when publishing the DataSet.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt32 DataSetFieldContentMask { get; set; }

		/// <summary>
		/// The unique identifier for the DataSetWriter with the WriterGroup.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.UInt16 DataSetWriterId { get; set; }

		/// <summary>
		/// Additional configuration settings specific to the PubSub connection.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.KeyValuePair[] DataSetWriterProperties { get; set; }

		/// <summary>
		/// Diagnostics associated with the DataSetWriter.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public PubSubDiagnosticsDataSetWriterModel Diagnostics { get; set; }

		/// <summary>
		/// The number of messages with delta frames that are published between each message with key frames.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.Nullable<System.UInt32> KeyFrameCount { get; set; }

		/// <summary>
		/// Configuration settings specific to the encoding and transport layers.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public DataSetWriterMessageModel MessageSettings { get; set; }

		/// <summary>
		/// The current status of the DataSetWriter.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public PubSubStatusModel Status { get; set; }

		/// <summary>
		/// Configuration settings specific to the transport protocol.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public DataSetWriterTransportModel TransportSettings { get; set; }
	}
	/// <summary>A type that describes an encoding of a Built-In DataType.</summary>
	[UaTypeDefinition(NodeId = 76u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataTypeEncodingModel : BaseObjectModel
	{
		public DataTypeEncodingModel() : this(default(DataTypeEncodingModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataTypeEncodingModel(DataTypeEncodingModel template) : base(template)
		{
		}
	}

	/// <summary>A type that describes a set of DataType Descriptions.</summary>
	[UaTypeDefinition(NodeId = 75u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataTypeSystemModel : BaseObjectModel
	{
		public DataTypeSystemModel() : this(default(DataTypeSystemModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DataTypeSystemModel(DataTypeSystemModel template) : base(template)
		{
		}
	}
	/// <summary>A type that describes a dictionary entry.</summary>
	[UaTypeDefinition(NodeId = 17589u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DictionaryEntryModel : BaseObjectModel
	{
		public DictionaryEntryModel() : this(default(DictionaryEntryModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public DictionaryEntryModel(DictionaryEntryModel template) : base(template)
		{
		}
	}

	/// <summary>A dictionary entry that uses an IRDI as its identifier.</summary>
	[UaTypeDefinition(NodeId = 17598u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class IrdiDictionaryEntryModel : DictionaryEntryModel
	{
		public IrdiDictionaryEntryModel() : this(default(IrdiDictionaryEntryModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public IrdiDictionaryEntryModel(IrdiDictionaryEntryModel template) : base(template)
		{
		}
	}

	/// <summary>A dictionary entry that uses an URI as its identifier.</summary>
	[UaTypeDefinition(NodeId = 17600u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class UriDictionaryEntryModel : DictionaryEntryModel
	{
		public UriDictionaryEntryModel() : this(default(UriDictionaryEntryModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public UriDictionaryEntryModel(UriDictionaryEntryModel template) : base(template)
		{
		}
	}
	/// <summary>An object that allows extension fields to be added and removed.</summary>
	[UaTypeDefinition(NodeId = 15489u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class ExtensionFieldsModel : BaseObjectModel, IMethodDispatcher
	{
		public ExtensionFieldsModel() : this(default(ExtensionFieldsModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public ExtensionFieldsModel(ExtensionFieldsModel template) : base(template)
		{
		}
		/// <summary>
		/// Gets the dispatcher that implements a method belonging to an instance.
		/// </summary>
		/// <returns>Null if no method with the specified id could be found.</returns>
		public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
		{
			// The same dispatcher is returned for every method identifier; the choice of method
			// happens inside DispatchMethod.
			return DispatchMethod;
		}

		/// <summary>
		/// Dispatches a method belonging to an instance.
		/// </summary>
		/// <param name="context">The context which should be used for the method call.</param>
		/// <param name="methodHandle">Contains the method details.</param>
		/// <param name="inputArguments">The list of decoded input arguments.</param>
		/// <param name="inputArgumentResults">The list of validation results for the input arguments.</param>
		/// <param name="outputArguments">The list of output argument. Any errors should be reported via the StatusCode property of the individual items.</param>
		public virtual StatusCode DispatchMethod(
			RequestContext context,
			MethodHandle methodHandle,
			IList<Variant> inputArguments,
			List<StatusCode> inputArgumentResults,
			List<Variant> outputArguments)
		{
			// A handler assigned to ExtensionFieldsMethods takes precedence; only when none is set
			// does the object itself serve as the handler when it implements
			// IExtensionFieldsMethods.
			IExtensionFieldsMethods methodProvider = (IExtensionFieldsMethods)ExtensionFieldsMethods;

			if (methodProvider == null)
			{
				methodProvider = this as IExtensionFieldsMethods;
			}

			// With no handler from either source, every call is rejected with BadUserAccessDenied
			// before the method identifier is looked at.
			if (methodProvider == null)
			{
				return StatusCodes.BadUserAccessDenied;
			}

			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15491u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NodeId outputNodeId_0 = NodeId.Null;
				// The first input is read as a qualified name and the second is passed on as the
				// raw variant, so the field value keeps whatever type the client sent.
				StatusCode result_0 = methodProvider.AddExtensionField(
					context, this,
					inputArguments[0].ToQualifiedName(),
					inputArguments[1],
					out outputNodeId_0);

				// The new field's NodeId is returned only when the handler reports success.
				if (result_0.IsGood())
				{
					outputArguments[0] = new Variant(outputNodeId_0);
				}

				return result_0;
			}


			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(15494u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				// Removal has no output argument, so the handler's status is returned unchanged.
				StatusCode result_1 = methodProvider.RemoveExtensionField(
					context, this,
					inputArguments[0].ToNodeId());

				return result_1;
			}

			return StatusCodes.BadMethodInvalid;
		}

		/// <summary>
		/// The methods available on the ExtensionFields object.
		/// </summary>
		public IExtensionFieldsMethods ExtensionFieldsMethods { get; set; }
	}
	/// <summary>
	/// The type for an instance of a FileType object that represents a Namespace Metadata file.
	/// </summary>
	[UaTypeDefinition(NodeId = 11595u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class AddressSpaceFileModel : FileModel, IMethodDispatcher
	{
		public AddressSpaceFileModel() : this(default(AddressSpaceFileModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public AddressSpaceFileModel(AddressSpaceFileModel template) : base(template)
		{
		}
		/// <summary>
		/// Gets the dispatcher that implements a method belonging to an instance.
		/// </summary>
		/// <returns>Null if no method with the specified id could be found.</returns>
		public override CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
		{
			// This override returns the address space dispatcher, which falls back to the file
			// dispatcher for methods it does not handle.
			return DispatchMethod;
		}

		/// <summary>
		/// Dispatches a method belonging to an instance.
		/// </summary>
		/// <param name="context">The context which should be used for the method call.</param>
		/// <param name="methodHandle">Contains the method details.</param>
		/// <param name="inputArguments">The list of decoded input arguments.</param>
		/// <param name="inputArgumentResults">The list of validation results for the input arguments.</param>
		/// <param name="outputArguments">The list of output argument. Any errors should be reported via the StatusCode property of the individual items.</param>
		public override StatusCode DispatchMethod(
			RequestContext context,
			MethodHandle methodHandle,
			IList<Variant> inputArguments,
			List<StatusCode> inputArgumentResults,
			List<Variant> outputArguments)
		{
			// The handler comes from the inherited FileMethods property and is cast to the address
			// space file interface, so the same property serves both the file methods and
			// ExportNamespace.
			IAddressSpaceFileMethods methodProvider = (IAddressSpaceFileMethods)FileMethods;

			if (methodProvider == null)
			{
				methodProvider = this as IAddressSpaceFileMethods;
			}

			// With no handler from either source, calls are rejected here, including the inherited
			// file methods, which are never reached.
			if (methodProvider == null)
			{
				return StatusCodes.BadUserAccessDenied;
			}

			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(11615u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				// ExportNamespace takes no inputs and produces no outputs, so only the handler's
				// status is returned.
				StatusCode result_0 = methodProvider.ExportNamespace(
					context, this);

				return result_0;
			}

			// Any other method is passed to the file base type, so the standard file operations
			// still work on this object.
			return base.DispatchMethod(context, methodHandle, inputArguments, inputArgumentResults, outputArguments);
		}
	}
	/// <summary>The type for an Object that organizes other Nodes.</summary>
	[UaTypeDefinition(NodeId = 61u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class FolderModel : BaseObjectModel
	{
		public FolderModel() : this(default(FolderModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public FolderModel(FolderModel template) : base(template)
		{
		}
	}

	/// <summary>
	/// This type is used to group AlarmConditions together for display purposed.
	/// The alarms which are exposed are not affected by the AlarmGroup. The AlarmGroup has to be used wherever needed.
	/// </summary>
	[UaTypeDefinition(NodeId = 16405u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class AlarmGroupModel : FolderModel
	{
		public AlarmGroupModel() : this(default(AlarmGroupModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public AlarmGroupModel(AlarmGroupModel template) : base(template)
		{
		}
	}

	/// <summary>A folder that organizes alias names.</summary>
	[UaTypeDefinition(NodeId = 23456u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class AliasNameCategoryModel : FolderModel, IMethodDispatcher
	{
		public AliasNameCategoryModel() : this(default(AliasNameCategoryModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public AliasNameCategoryModel(AliasNameCategoryModel template) : base(template)
		{
		}
		/// <summary>
		/// Gets the dispatcher that implements a method belonging to an instance.
		/// </summary>
		/// <returns>Null if no method with the specified id could be found.</returns>
		public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
		{
			// The same dispatcher is returned for every method identifier; the choice of method
			// happens inside DispatchMethod.
			return DispatchMethod;
		}

		/// <summary>
		/// Dispatches a method belonging to an instance.
		/// </summary>
		/// <param name="context">The context which should be used for the method call.</param>
		/// <param name="methodHandle">Contains the method details.</param>
		/// <param name="inputArguments">The list of decoded input arguments.</param>
		/// <param name="inputArgumentResults">The list of validation results for the input arguments.</param>
		/// <param name="outputArguments">The list of output argument. Any errors should be reported via the StatusCode property of the individual items.</param>
		public virtual StatusCode DispatchMethod(
			RequestContext context,
			MethodHandle methodHandle,
			IList<Variant> inputArguments,
			List<StatusCode> inputArgumentResults,
			List<Variant> outputArguments)
		{
			// A handler assigned to AliasNameCategoryMethods takes precedence; only when none is
			// set does the object itself serve as the handler.
			IAliasNameCategoryMethods methodProvider = (IAliasNameCategoryMethods)AliasNameCategoryMethods;

			if (methodProvider == null)
			{
				methodProvider = this as IAliasNameCategoryMethods;
			}

			// Unlike the other dispatchers in this file, a missing handler here returns
			// BadMethodInvalid rather than BadUserAccessDenied, so callers cannot tell a missing
			// handler from an unknown method.
			if (methodProvider == null)
			{
				return StatusCodes.BadMethodInvalid;
			}

			if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(23462u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				AliasNameDataType[] outputArgument_0;
				// The alias pattern is passed as null when the variant is null; the second input
				// is read as the reference type NodeId used to filter results.
				StatusCode result_0 = methodProvider.FindAlias(
					context, this,
					inputArguments[0].IsNull?(null):inputArguments[0].ToString(),
					inputArguments[1].ToNodeId(),
					out outputArgument_0);

				// The matching aliases are written to the output only when the lookup succeeds.
				if (result_0.IsGood())
				{
					outputArguments[0] = new Variant(outputArgument_0);
				}

				return result_0;
			}

			return StatusCodes.BadMethodInvalid;
		}

		/// <summary>
		/// The methods available on the instance.
		/// </summary>
		public IAliasNameCategoryMethods AliasNameCategoryMethods { get; set; }
	}
	/// <summary>A type that describes the root folder for grouping certificates.</summary>
	[UaTypeDefinition(NodeId = 13813u, NamespaceUri = "http://opcfoundation.org/UA/")]
	public class CertificateGroupFolderModel : FolderModel
	{
		/// <summary>
		/// The parameterless constructor passes a null template, which creates the mandatory
		/// application group.
		/// </summary>
		public CertificateGroupFolderModel() : this(default(CertificateGroupFolderModel)) { }
		/// <summary>Initializes the object with a template.</summary>
		public CertificateGroupFolderModel(CertificateGroupFolderModel template) : base(template)
		{
			// Only the application group is mandatory, so it is created when there is no template
			// and always copied from one; the HTTPS and user token groups are optional and stay
			// null unless the template has them.
			if (template == null)
			{
				DefaultApplicationGroup = new CertificateGroupModel();
			}
			else
			{
				DefaultApplicationGroup = new CertificateGroupModel(template.DefaultApplicationGroup);
				if (template.DefaultHttpsGroup != null)
				{
					DefaultHttpsGroup = new CertificateGroupModel(template.DefaultHttpsGroup);
				}
				if (template.DefaultUserTokenGroup != null)
				{
					DefaultUserTokenGroup = new CertificateGroupModel(template.DefaultUserTokenGroup);
				}
			}
		}

		/// <summary>
		/// A certificate group suitable for storing application certificates.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public CertificateGroupModel DefaultApplicationGroup { get; set; }

		/// <summary>
		/// A certificate group suitable for storing HTTPS certificates.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public CertificateGroupModel DefaultHttpsGroup { get; set; }

		/// <summary>
		/// A certificate group suitable for storing user token certificates.
		/// </summary>
		[UaInstanceDeclarationAttribute(NamespaceUri = "http://opcfoundation.org/UA/")]
		public CertificateGroupModel DefaultUserTokenGroup { get; set; }
	}
}
