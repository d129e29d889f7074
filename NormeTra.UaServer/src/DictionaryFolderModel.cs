namespace NormeTra.UaServer
{
	#region DictionaryFolderModel Class
	#if (!OPCUA_EXCLUDE_DictionaryFolderModel)

	/// <summary>
	/// Stores an instance of the DictionaryFolderType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.DictionaryFolderType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DictionaryFolderModel : FolderModel
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public DictionaryFolderModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public DictionaryFolderModel(DictionaryFolderModel template): base(template)
		{
		}
		#endregion
	}
	#endif
	#endregion
}
