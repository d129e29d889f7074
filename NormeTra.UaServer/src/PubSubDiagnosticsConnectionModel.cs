/*
 * Diagnostics model for a PubSubConnection that redeclares LiveValues on top of the shared PubSub
 * diagnostics base. The constructor first runs the base constructor and then sets LiveValues
 * again, either to a new empty object or to a copy of the template's value.
 */
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Diagnostics for a PubSubConnection.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=19786,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class PubSubDiagnosticsConnectionModel : PubSubDiagnosticsModel
    {	
    	#region Constructors	
		public PubSubDiagnosticsConnectionModel() : this(null)
		{
		}
		
		public PubSubDiagnosticsConnectionModel(PubSubDiagnosticsConnectionModel template) : base(template)
		{
			if (template == null)
			{
				// The base constructor has already assigned LiveValues, so this assignment
				// replaces that object with another one.
				this.LiveValues = new BaseObjectModel();
			}
			else
			{
				this.LiveValues = new BaseObjectModel(template.LiveValues);
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// The live values for the PubSubConnection.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public new BaseObjectModel LiveValues
		{
			// The getter and setter use the base storage, so this property and the base LiveValues
			// always hold the same object.
			get { return base.LiveValues; }
			set { base.LiveValues = value; }
		}
		#endregion
    }
}
