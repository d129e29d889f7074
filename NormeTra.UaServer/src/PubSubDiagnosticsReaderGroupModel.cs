/*
 * Diagnostics model for a ReaderGroup that redeclares Counters and LiveValues over the PubSub
 * diagnostics base. The base constructor runs first and builds every diagnostics child. Counters
 * and LiveValues are then set again, either to new empty objects or to copies of the template's.
 */
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Diagnostics on a ReaderGroup.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=19903,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PubSubDiagnosticsReaderGroupModel : PubSubDiagnosticsModel
    {	
    	#region Constructors	
		public PubSubDiagnosticsReaderGroupModel() : this(null)
		{
		}
		
		public PubSubDiagnosticsReaderGroupModel(PubSubDiagnosticsReaderGroupModel template) : base(template)
		{
			// The base constructor has already set Counters and LiveValues; these lines replace
			// them through the forwarding properties.
			if (template == null)
			{
				this.Counters = new BaseObjectModel();
				this.LiveValues = new BaseObjectModel();
			}
			else
			{
				this.Counters = new BaseObjectModel(template.Counters);
				this.LiveValues = new BaseObjectModel(template.LiveValues);
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// The counter values for the ReaderGroup.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public new BaseObjectModel Counters
		{
			// Uses the base property's storage, so the base type and this type always see one
			// shared value.
			get { return base.Counters; }
			set { base.Counters = value; }
		}

		/// <summary>
		/// The live values for the ReaderGroup.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public new BaseObjectModel LiveValues
		{
			get { return base.LiveValues; }
			set { base.LiveValues = value; }
		}
		#endregion
    }
}
