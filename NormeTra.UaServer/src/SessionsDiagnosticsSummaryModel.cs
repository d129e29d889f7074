using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the SessionsDiagnosticsSummaryType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2026u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class SessionsDiagnosticsSummaryModel : BaseObjectModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public SessionsDiagnosticsSummaryModel() : this((SessionsDiagnosticsSummaryModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public SessionsDiagnosticsSummaryModel(SessionsDiagnosticsSummaryModel template) : base(template)
        {
            // Without a template, both diagnostic arrays are null, not empty.
            if (template != null)
            {
                // Each new model gets its own arrays, but the diagnostic records inside them are
                // shared with the template.
                SessionDiagnosticsArray = template.SessionDiagnosticsArray == null ? null : (SessionDiagnosticsDataType[])template.SessionDiagnosticsArray.Clone();
                SessionSecurityDiagnosticsArray = template.SessionSecurityDiagnosticsArray == null ? null : (SessionSecurityDiagnosticsDataType[])template.SessionSecurityDiagnosticsArray.Clone();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The diagnostics data for all sessions.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public SessionDiagnosticsDataType[] SessionDiagnosticsArray { get; set; }

        /// <summary>
        /// The security diagnostics for all sessions.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public SessionSecurityDiagnosticsDataType[] SessionSecurityDiagnosticsArray { get; set; }
        #endregion
    }
}
