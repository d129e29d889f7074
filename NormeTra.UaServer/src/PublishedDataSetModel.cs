using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// The base type for published data sets.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=14509,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PublishedDataSetModel : BaseObjectModel
    {	
    	#region Constructors	
		public PublishedDataSetModel() : this(null)
		{
		}
		
		/// <summary>
		/// With a null template every property here stays null.
		/// </summary>
		public PublishedDataSetModel(PublishedDataSetModel template) : base(template)
		{
			if (template != null)
			{
				// The cast through as yields null if Clone returns some other type.
				this.ConfigurationVersion = template.ConfigurationVersion == null ? null : template.ConfigurationVersion.Clone() as ConfigurationVersionDataType;
   				if (template.DataSetClassId.HasValue)
   				{
   					this.DataSetClassId = template.DataSetClassId;
   				}
				// Clone is called through the base type DataTypeSchemaHeader; the as cast yields
				// null if the result is not a DataSetMetaDataType.
				this.DataSetMetaData = template.DataSetMetaData == null ? null : ((DataTypeSchemaHeader)template.DataSetMetaData).Clone() as DataSetMetaDataType;
   				if (template.ExtensionFields != null)
   				{
   					// A new ExtensionFieldsModel is built, so the copy does not share the
   					// template's extension fields object.
   					this.ExtensionFields = new ExtensionFieldsModel(template.ExtensionFields);
   				}
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// The version of the data set configuration.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public ConfigurationVersionDataType ConfigurationVersion
		{
			get;
			set;
		}

		/// <summary>
		/// The identifier of the data set class.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public System.Nullable<Uuid> DataSetClassId
		{
			get;
			set;
		}

		/// <summary>
		/// The metadata describing the content of the data set.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public DataSetMetaDataType DataSetMetaData
		{
			get;
			set;
		}

		/// <summary>
		/// The extension fields of the data set.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public ExtensionFieldsModel ExtensionFields
		{
			get;
			set;
		}
		#endregion
    }
}
