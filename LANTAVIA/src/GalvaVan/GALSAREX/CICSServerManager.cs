/*
 * Hosts the server-side hook that starts the CGALSAREXNodeManager and the handlers behind the
 * server's configuration and certificate-management methods. When the root node manager starts,
 * the node manager is created and started, identity checks are attached to the session manager,
 * and the outcome is posted to the owning background thread's message queue. Each Method* handler
 * reads a fixed layout of input Variants and works on a CApplicationConfiguration that
 * LoadTheConfiguration creates on first use and caches in m_configuration. Each handler writes its
 * status into fixed output slots from a finally block. Handlers that talk to a certificate
 * authority or test an endpoint open a temporary client session through CreateContext and
 * disconnect it afterwards. MethodSaveConfiguration writes the cached configuration and drops it,
 * so the next handler builds a fresh one.
 */
using LANTAVIA.Background;
using LANTAVIA.Logger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using NormeTra.UaBase;
using NormeTra.UaServer;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using GalvaVan.GALSAREX;
using System.Linq.Expressions;
using NormeTra.UaClient;
using NormeTra.UaGds;
using System.Xml;
using ServerService;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Derives from the stack's ServerManager; one instance serves one background server thread and
    /// uses that thread's logger and message queue. The public Method* members assign results to
    /// outputArguments by index rather than adding them, so the caller must pass a list already
    /// sized to the method's output count, or the List indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public class CICSServerManager : ServerManager
    {
        /// <summary>
        /// A object which stores the information for an endpoint being tested.
        /// </summary>
        public class EndpointDetails
        {
            /// <summary>
            /// Gets or sets the endpoint URL.
            /// </summary>
            public string EndpointUrl { get; set; }
            /// <summary>
            /// CreateContext, the only consumer of this type here, reads just EndpointUrl,
            /// SecurityPolicyUri, UserName and Password; every EndpointDetails built in this class
            /// sets only those four, leaving the names, URIs and certificates null.
            /// </summary>
            public string ApplicationName { get; set; }
            public string ApplicationUri { get; set; }
            public string ProductUri { get; set; }
            /// <summary>
            /// Chooses how CreateContext connects: the None policy URI connects without message
            /// security, a null or empty value lets the stack pick its preferred security, and any
            /// other value must match a discovered endpoint using SignAndEncrypt.
            /// </summary>
            public string SecurityPolicyUri { get; set; }
            public string TransportProfileUri { get; set; }
            /// <summary>
            /// Gets or sets the certificate.
            /// </summary>
            public X509Certificate2 Certificate { get; set; }
            /// <summary>
            /// Gets or sets the issuer certificates.
            /// </summary>
            public IList<X509Certificate2> IssuerCertificates { get; set; }
            /// <summary>
            /// When UserName is null or empty, CreateContext leaves the session's default identity
            /// untouched; otherwise UserName and Password become a user-name identity sent while
            /// connecting.
            /// </summary>
            public string UserName { get; set; }
            public string Password { get; set; }
        } // end class EndpointDetails

        /// <summary>
        /// Owning background thread: it supplies the logger, the ApplicationUriFromAppConfig value
        /// copied into each new configuration, and the serverThreadMessageQueue to which start,
        /// reload and other messages are posted.
        /// </summary>
        LANTAVIA.Background.CBackgroundThreads ourServerThread;
        /// <summary>
        /// Same logger object as ourServerThread.Logger, captured in the constructor; the handlers
        /// below use the two references interchangeably.
        /// </summary>
        LANTAVIA.Logger.CErrorLogger errorLogger;
        /// <summary>
        /// Holds the most recent node-manager start message; each OnRootNodeManagerStarted call
        /// replaces it before posting it to the queue.
        /// </summary>
        LANTAVIA.Background.CBackgroundThreads.CThreadMessage startedMsg;
        /// <summary>
        /// Null until LoadTheConfiguration creates it, then shared by all handlers until
        /// MethodSaveConfiguration sets it back to null; edits made through MethodSetPropertyData,
        /// registration ids and request ids live only in this object until a save.
        /// </summary>
        private CApplicationConfiguration m_configuration;
        /// <summary>
        /// Carries the certificate authority password across saves: MethodSaveConfiguration copies
        /// it here before blanking the value that is saved, and LoadTheConfiguration writes it into
        /// every newly created configuration. It starts empty, so a configuration created before
        /// any save gets an empty password.
        /// </summary>
        private string m_certificateAuthorityPassword = string.Empty;

        /// <summary>
        /// Declared as the base node manager type but always constructed as CGALSAREXNodeManager;
        /// the accessors below cast it back and depend on OnRootNodeManagerStarted having run.
        /// </summary>
        NormeTra.UaServer.BaseNodeManager icsNodeManager;
        /// <summary>
        /// Backing field for CurrentState, which reads and writes it without any check or range.
        /// </summary>
        private int currentState;
        

        /// <summary>
        /// Stores the parent thread and its logger only; the configuration is created on first use
        /// by a handler and the node manager when the root node manager starts.
        /// </summary>
        public CICSServerManager(LANTAVIA.Background.CBackgroundThreads _ourParentThread)
        {
            ourServerThread = _ourParentThread;
            errorLogger = _ourParentThread.Logger;
            errorLogger.LogInformation("CICSServerManager object created");
        }

        // The primary method for initializing an nodemanager, setting any non-standard
        // event handlers, and setting the initial node variable values.
        protected override void OnRootNodeManagerStarted(RootNodeManager nodeManager)
        {
            // create and start our CICSNodeManager node manager.
            icsNodeManager = new CGALSAREXNodeManager(this);
            // Node-manager startup, the handler subscription and posting the success message share
            // one try, so a throw from any of them is reported as nodeManagerStartException
            // instead of nodeManagerStarted.
            try
            {
                icsNodeManager.Startup();
                // Attaches identity validation to the session manager; it is reached only when
                // Startup returned without throwing, so a failed start leaves no handler attached.
                base.SessionManager.ImpersonateUser += new ImpersonateEventHandler(SessionManager_ImpersonateUser);
                // nodeManagerStarted is sent whenever Startup returns, even if the node manager
                // recorded an error, so the server thread must look at BG_ErrorCode and ErrorText
                // as well as the message id.
                startedMsg = new CBackgroundThreads.CThreadMessage(CBackgroundThreads.CThreadMessage.EMessageType.Indication, CBackgroundThreads.CThreadMessage.EMessageID.nodeManagerStarted);
                startedMsg.MsgSource = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.UAServerManager;
                startedMsg.MsgDest = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.ServerThread;

                // Copies the node manager's own error code and text, which describe a failure that
                // Startup recorded without throwing.
                startedMsg.BG_ErrorCode = (icsNodeManager as CGALSAREXNodeManager).LastError;
                startedMsg.ErrorText = (icsNodeManager as CGALSAREXNodeManager).LastErrorText;
                ourServerThread.serverThreadMessageQueue.Add(startedMsg);
            }
            catch ( Exception ex)
            {
                // On exception the message carries ERR_EXCEPTION and the exception object itself
                // instead of the node manager's error fields.
                startedMsg = new CBackgroundThreads.CThreadMessage(CBackgroundThreads.CThreadMessage.EMessageType.Indication, CBackgroundThreads.CThreadMessage.EMessageID.nodeManagerStartException);
                startedMsg.MsgSource = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.UAServerManager;
                startedMsg.MsgDest = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.ServerThread;

                startedMsg.BG_ErrorCode = EBackgroundErrorCodes.ERR_EXCEPTION;
                startedMsg.Exception = ex;
                ourServerThread.serverThreadMessageQueue.Add(startedMsg);
            }
        }

        /// <summary>
        /// Returns null until OnRootNodeManagerStarted has created the node manager, because the as
        /// cast of a null field gives null.
        /// </summary>
        public CGALSAREXNodeManager NodeManager
        {
            get
            {
                return icsNodeManager as CGALSAREXNodeManager;
            }
        }

        public CErrorLogger Logger
        {
            get
            {
                return errorLogger;
            }
        }


        /// <summary>
        /// Dereferences the cast result directly, so reading this before OnRootNodeManagerStarted
        /// has run throws NullReferenceException instead of returning a default index.
        /// </summary>
        public UInt16 TypeNamespaceIndex
        {
            get { return (icsNodeManager as CGALSAREXNodeManager).TypeNamespaceIndex; }
        }

        /// <summary>
        /// Same precondition as TypeNamespaceIndex: valid only once the node manager exists.
        /// </summary>
        public UInt16 InstanceNamespaceIndex
        {
            get { return (icsNodeManager as CGALSAREXNodeManager).InstanceNamespaceIndex; }
        }

        /// <summary>
        /// Exposes currentState for any caller to read or set.
        /// </summary>
        public int CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }
        /// <summary>
        /// Creates the configuration only when none is cached, so repeated calls keep unsaved
        /// edits; after MethodSaveConfiguration sets m_configuration to null, the next call builds
        /// a new one from base.Application.
        /// </summary>
        private void LoadTheConfiguration()
        {
            // Get Configuration
            if (m_configuration == null)
            {
                m_configuration = new CApplicationConfiguration(base.Application);
                // Overwrites ApplicationUriFromAppConfig with the server thread's value, so the
                // property reads, URI checks and certificate creation below all use that thread's
                // value.
                m_configuration.Application.ApplicationUriFromAppConfig = ourServerThread.ApplicationUriFromAppConfig;
                // Restores the password kept in memory by the last save, because the saved
                // configuration holds an empty one.
                m_configuration.CertificateAuthority.Password = m_certificateAuthorityPassword;      
            }
        }
  

        /// <summary>
        /// Leaving IdentityValidationError unset accepts the token. Order of decisions: a null
        /// token and an anonymous token are accepted as they are; a user-name token must carry
        /// exactly COPCUASrv.OPC_UA_LU as name and COPCUASrv.OPC_UA_LP as decrypted password; an
        /// X.509 token must pass a certificate validator; every other token type is rejected.
        /// </summary>
        private void SessionManager_ImpersonateUser(NormeTra.UaServer.Session session, ImpersonateEventArgs args)
        {
            // A null token is treated like an anonymous one and accepted without setting any
            // error.
            if (args.NewIdentity == null) { return; }

            // check for anonymous.
            if (args.NewIdentity is AnonymousIdentityToken)
            {
                return;
            }

            // check for user name.
            UserNameIdentityToken userNameToken = args.NewIdentity as UserNameIdentityToken;

            if (userNameToken != null)
            {
                // A null or empty user name is reported as a malformed token,
                // BadIdentityTokenInvalid, which differs from the BadUserAccessDenied given for a
                // wrong name or password.
                if (string.IsNullOrEmpty(userNameToken.UserName))
                {
                    args.IdentityValidationError = StatusCodes.BadIdentityTokenInvalid;
                    return;
                }
                // Name and decrypted password are compared with C# string equality, which is
                // ordinal and case-sensitive, so a name differing only in case is refused.
                if (userNameToken.UserName == OPCUAClassLibrary.COPCUASrv.OPC_UA_LU)
                    {
                        // check password.
                        if (userNameToken.DecryptedPassword != OPCUAClassLibrary.COPCUASrv.OPC_UA_LP)
                    {
                            args.IdentityValidationError = StatusCodes.BadUserAccessDenied;
                            return;
                        }

                        // use the IdentityToken to identity the user.
                        args.EffectiveIdentity = new NormeTra.UaServer.UserIdentity(userNameToken, true);
                    }
                    else
                    {
                        // Any other user name gets the same BadUserAccessDenied as a wrong
                        // password, so the two failures look alike to the client.
                        args.IdentityValidationError = StatusCodes.BadUserAccessDenied;
                        return;
                    }
            }
            else
            {

                // check for X.509 user token.
                X509IdentityToken x509Token = args.NewIdentity as X509IdentityToken;

                if (x509Token != null)
                {
                    // A new validator is built for every X.509 token from a fresh default security
                    // provider and the application; any exception from Validate becomes
                    // BadIdentityTokenRejected, while a pass leaves the token accepted with no
                    // EffectiveIdentity set.
                    DefaultCertificateValidator validator = new CertificateValidator(new DefaultSecurityProvider(), base.Application);

                    try
                    {
                        validator.Validate(x509Token.Certificate);
                    }
                    catch (Exception)
                    {
                        args.IdentityValidationError = StatusCodes.BadIdentityTokenRejected;
                    }
                }
                else
                {
                    // Reject unknown token types
                    args.IdentityValidationError = StatusCodes.BadIdentityTokenRejected;
                    // Token types other than anonymous, user name and X.509, such as issued
                    // tokens, end here with BadIdentityTokenRejected.
                    return;
                }
            }
        }

        /// <summary>
        /// Impersonates the client
        /// </summary>
        /// <param name="args">The <see cref="NormeTra.UaServer.ImpersonateEventArgs"/> instance containing the event data.</param>
        /// <param name="identity">The identity.</param>
        private void LogonUser(ImpersonateEventArgs args, UserNameIdentityToken identity)
        {
            // Receives the logon handle from the Win32 call; only the returned success flag
            // decides the outcome, and a false result maps to BadUserAccessDenied while success
            // leaves the arguments untouched.
            IntPtr token = IntPtr.Zero;

            // Check if the identity token is invalid
            if (!CWin32.LogonUser(identity.UserName, string.Empty, identity.DecryptedPassword, 3, 0, ref token))
            {
                args.IdentityValidationError = NormeTra.UaBase.StatusCodes.BadUserAccessDenied;
                return;
            }
        }

        /// <summary>
        /// Parses the binary Kerberos token.
        /// </summary>
        /// <param name="tokenData">The token data.</param>
        /// <returns></returns>
        private System.IdentityModel.Tokens.KerberosReceiverSecurityToken ParseKerberosToken(byte[] tokenData)
        {
            // The token bytes are read as UTF-8 text holding an XML WS-Security token; leading and
            // trailing whitespace is trimmed before the text is parsed.
            XmlDocument document = new XmlDocument();
            // With no XmlResolver, parsing does not fetch external DTDs or entities referenced by
            // the caller-supplied XML.
            document.XmlResolver = null;
            XmlNodeReader reader = null;
            System.IdentityModel.Tokens.KerberosReceiverSecurityToken token = null;
            try
            {
                // read in the flat XML as a document.
                document.InnerXml = TypeUtils.UTF8.GetString(tokenData).Trim();

                // load the return token.
                reader = new XmlNodeReader(document.DocumentElement);

                // ReadToken deserializes whatever token the XML holds; the as cast yields null for
                // any kind other than a Kerberos receiver token, and that null is handled after
                // the try.
                token = new System.ServiceModel.Security.WSSecurityTokenSerializer().ReadToken(reader, null) as System.IdentityModel.Tokens.KerberosReceiverSecurityToken;
            }
            catch (Exception e)
            {
                // Any failure while decoding, parsing or deserializing, for example malformed XML,
                // is turned into a StatusException with BadIdentityTokenRejected and the text
                // Invalid Kerberos Token.
                throw new StatusException(e, StatusCodes.BadIdentityTokenRejected, "Invalid Kerberos Token");
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            // Separates readable XML that held some other token type from unreadable input: both
            // give BadIdentityTokenRejected, but with different messages.
            if (token == null)
            {
                throw new StatusException(StatusCodes.BadIdentityTokenRejected, "Token is valid but not a Kerberos Token.");
            }

            return token;
        }
                /// <summary>
        /// Sends a message to the ServerThread.
        /// </summary>
        /// <param name="msg">The msg.</param>
        public void SendMessageToServerThread(CBackgroundThreads.CThreadMessage msg)
        {
            // Appends in normal order to the same queue used for node-manager start messages,
            // unlike MethodReloadServer, which uses AddPriorized.
            ourServerThread.serverThreadMessageQueue.Add(msg);
        }

        /// <summary>
        /// Method to handle the 'GetPropertyData' method calls.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodGetPropertyData(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] property group id as Int32, [1] array of property names. Output: [0]
            // array of IcsDrvPropValueDataType values, [1] per-name result codes in the same
            // order, [2] overall status. Slot 2 is written from the finally block on every exit,
            // while slots 0 and 1 are written only when the loop completes.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;

            try
            {

                // Needed before the switch because every group reads m_configuration, which is
                // null on first use and after each save.
                LoadTheConfiguration();

                // The Int32 is cast straight to the enum; an id matching no case leaves every name
                // with an empty value and the failure result, and the overall status stays
                // NoError.
                OPCUAClassLibrary.EUAConfigPropertiesGroupId eGroupId = (OPCUAClassLibrary.EUAConfigPropertiesGroupId)inputArguments[0].ToInt32();
                string[] propNameArray = inputArguments[1].ToStringArray();
                IcsDrvPropValueDataType propVal = null;
                // Both arrays are indexed by loop position, so entry i always answers
                // propNameArray[i]; an empty name array produces two empty arrays and NoError.
                IcsDrvPropValueDataType[] propValArray = new IcsDrvPropValueDataType[propNameArray.Length];
                UInt32[] opResultArray = new UInt32[propNameArray.Length];
                // Filled on the first name of the server-certificate group and reused for the rest
                // of the loop; it stays null, and is retried on the next name, whenever
                // GetCertificateDetails fails.
                CertificateDetails details = null;
  
                UInt32 countPropValArray = 0;
                UInt32 opResult = 0;

                foreach (string propName in propNameArray)
                {

                    propVal = new IcsDrvPropValueDataType();
                    propVal.Value = new Variant();
                    // Each name starts as failure; only an exact, case-sensitive match with a
                    // configuration member name below turns it into success.
                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultFailure;

                    propVal = new IcsDrvPropValueDataType();
                    switch (eGroupId)
                    {
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpApplication:
                            // GetPropertyName yields the member's own C# name, so the names
                            // clients must send are the configuration's property names: a request
                            // for "ApplicationName" returns
                            // m_configuration.Application.ApplicationName, while "applicationName"
                            // matches nothing and stays failure.
                            if (propName == GetPropertyName(() => m_configuration.Application.ApplicationName))
                            {
                                propVal.Value = new Variant(m_configuration.Application.ApplicationName);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            if (propName == GetPropertyName(() => m_configuration.Application.ApplicationUriFromCertificate))
                            {
                                propVal.Value = new Variant(m_configuration.Application.ApplicationUriFromCertificate);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            if (propName == GetPropertyName(() => m_configuration.Application.ApplicationUriFromAppConfig))
                            {
                                propVal.Value = new Variant(m_configuration.Application.ApplicationUriFromAppConfig);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.EndpointUrl))
                            {
                                propVal.Value = new Variant(m_configuration.Application.EndpointUrl);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.InstanceName))
                            {
                                propVal.Value = new Variant(m_configuration.Application.InstanceName);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.LogicalHostName))
                            {
                                propVal.Value = new Variant(m_configuration.Application.LogicalHostName);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.NetworkAddress))
                            {
                                propVal.Value = new Variant(m_configuration.Application.NetworkAddress);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.OrganizationName))
                            {
                                propVal.Value = new Variant(m_configuration.Application.OrganizationName);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.Port))
                            {
                                propVal.Value = new Variant(m_configuration.Application.Port);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.ProductName))
                            {
                                propVal.Value = new Variant(m_configuration.Application.ProductName);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.ProductUri))
                            {
                                propVal.Value = new Variant(m_configuration.Application.ProductUri);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Application.NetworkAddress))
                            {
                                propVal.Value = new Variant(m_configuration.Application.NetworkAddress);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.IsDirty))
                            {
                                // IsDirty is answered in both the application and security groups,
                                // so a client can ask whether unsaved edits exist through either
                                // group.
                                propVal.Value = new Variant(m_configuration.IsDirty);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpSecurity:
                            // Each security-policy name maps to one enable flag on the security
                            // section, returned as a boolean Variant.
                            if (propName == GetPropertyName(() => m_configuration.Security.Basic128Rsa15Enabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.Basic128Rsa15Enabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.Basic256Enabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.Basic256Enabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.Basic256Sha256Enabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.Basic256Sha256Enabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.Aes128Sha256RsaOaepEnabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.Aes128Sha256RsaOaepEnabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.Aes256Sha256RsaPssEnabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.Aes256Sha256RsaPssEnabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.NoSecurityEnabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.NoSecurityEnabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.SignAndEncryptEnabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.SignAndEncryptEnabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.Security.SignOnlyEnabled))
                            {
                                propVal.Value = new Variant(m_configuration.Security.SignOnlyEnabled);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.IsDirty))
                            {
                                propVal.Value = new Variant(m_configuration.IsDirty);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpCertificateStores:
                            // Store entries are returned as the path strings held in the
                            // configuration, without resolving or expanding them.
                            if (propName == GetPropertyName(() => m_configuration.CertificateStores.CertificateFilePath))
                            {
                                propVal.Value = new Variant(m_configuration.CertificateStores.CertificateFilePath);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.CertificateStores.PrivateKeyFilePath))
                            {
                                propVal.Value = new Variant(m_configuration.CertificateStores.PrivateKeyFilePath);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.CertificateStores.Trusted))
                            {
                                propVal.Value = new Variant(m_configuration.CertificateStores.Trusted);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.CertificateStores.Issuers))
                            {
                                propVal.Value = new Variant(m_configuration.CertificateStores.Issuers);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            else if (propName == GetPropertyName(() => m_configuration.CertificateStores.Rejected))
                            {
                                propVal.Value = new Variant(m_configuration.CertificateStores.Rejected);
                                opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                            }
                            break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpCertificateAuthority:
                                if (propName == GetPropertyName(() => m_configuration.CertificateAuthority.EndpointUrl))
                                {
                                    propVal.Value = new Variant(m_configuration.CertificateAuthority.EndpointUrl);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => m_configuration.CertificateAuthority.SecurityPolicyUri))
                                {
                                    propVal.Value = new Variant(m_configuration.CertificateAuthority.SecurityPolicyUri);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => m_configuration.CertificateAuthority.UserName))
                                {
                                    propVal.Value = new Variant(m_configuration.CertificateAuthority.UserName);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => m_configuration.CertificateAuthority.Password))
                                {
                                    // Returns the in-memory password, which may have come from
                                    // m_certificateAuthorityPassword or from an earlier
                                    // MethodSetPropertyData call rather than from the saved file.
                                    propVal.Value = new Variant(m_configuration.CertificateAuthority.Password);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpServerCertificate:
                            // The certificate is read from CertificateFilePath on the first name
                            // of this group; a missing or unreadable file throws from the
                            // X509Certificate2 constructor, which ends the whole call with
                            // ExceptionError and leaves output slots 0 and 1 unset.
                            if (details == null)
                            {
                                X509Certificate2 x509Cert = new X509Certificate2(m_configuration.CertificateStores.CertificateFilePath);
                                if (x509Cert != null)
                                {
                                    // GetCertificateDetails returns null on any internal failure;
                                    // that case reaches the else branch below, which sets the
                                    // overall status to CertInvalidError while the loop goes on
                                    // with failure results.
                                    details = GetCertificateDetails(m_configuration, x509Cert);
                                }
                                else
                                {
                                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertInvalidError;
                                    break;
                                }
                            }
                            if (details !=null)
                            {
                                if (propName == GetPropertyName(() => details.ApplicationUri))
                                {
                                    propVal.Value = new Variant(details.ApplicationUri);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.ApplicationUriCheckOk))
                                {
                                    propVal.Value = new Variant(details.ApplicationUriCheckOk);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.CommonName))
                                {
                                    propVal.Value = new Variant(details.CommonName);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.ConstraintsExtension))
                                {
                                    // ConstraintsExtension holds one text per basic-constraints
                                    // extension and is sent as a string array.
                                    propVal.Value = new Variant(details.ConstraintsExtension.ToArray());
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.DomainCheckOk))
                                {
                                    propVal.Value = new Variant(details.DomainCheckOk);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.DomainNames))
                                {
                                    propVal.Value = new Variant(details.DomainNames);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.IsCertificateAuthority))
                                {
                                    propVal.Value = new Variant(details.IsCertificateAuthority);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.Issuer))
                                {
                                    propVal.Value = new Variant(details.Issuer);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.NotAfter))
                                {
                                    propVal.Value = new Variant(details.NotAfter);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.NotBefore))
                                {
                                    propVal.Value = new Variant(details.NotBefore);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.PublicKey))
                                {
                                    propVal.Value = new Variant(details.PublicKey);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.PublicKeyWarning))
                                {
                                    // Both warning flags are the booleans computed in
                                    // GetCertificateDetails: a key shorter than 2048 bits, and one
                                    // specific signature-algorithm identifier.
                                    propVal.Value = new Variant(details.PublicKeyWarning);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.SerialNumber))
                                {
                                    propVal.Value = new Variant(details.SerialNumber);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.SignatureAlgorithmName))
                                {
                                    propVal.Value = new Variant(details.SignatureAlgorithmName);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.SignatureAlgorithmWarning))
                                {
                                    propVal.Value = new Variant(details.SignatureAlgorithmWarning);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.SubjectName))
                                {
                                    propVal.Value = new Variant(details.SubjectName);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else if (propName == GetPropertyName(() => details.Thumbprint))
                                {
                                    propVal.Value = new Variant(details.Thumbprint);
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess;
                                }
                                else
                                {
                                    opResult = (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultFailure;
                                }
                            }
                            else
                            {
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertInvalidError;
                            }
                            break;
                    }

                    // countPropValArray advances once per name whatever the outcome, keeping both
                    // output arrays aligned with propNameArray even when a name fails.
                    propValArray[countPropValArray] = propVal;
                    opResultArray[countPropValArray] = opResult;
                    countPropValArray++;
                }

                // On an exception these assignments are skipped, so slots 0 and 1 keep whatever
                // the caller put there.
                outputArguments[0] = new Variant(propValArray);
                outputArguments[1] = new Variant(opResultArray);

                // Returning inside the try still runs the finally block, which writes slot 2 with
                // NoError or the CertInvalidError set inside the loop.
                return;

            }
            catch (Exception e)
            {
                // Any exception, including out-of-range input indexes or a bad certificate file,
                // is logged and reported only through slot 2 as ExceptionError.
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
            }
            finally
            {
                outputArguments[2] = new Variant((UInt32)eServerRet);
            }
        }

        /// <summary>
        /// Method to handle the 'SetPropertyData' method calls.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodSetPropertyData(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] group id, [1] property names, [2] array of ExtensionObjects with one
            // IcsDrvPropValueDataType per name at the same index. Output: [0] per-name result
            // codes, [1] overall status, [2] exception message or empty.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            
            string rts = string.Empty;

            try
            {

                // Changes go only into the cached configuration; they are written out by
                // MethodSaveConfiguration, and are lost if that configuration is dropped first.
                LoadTheConfiguration();

                OPCUAClassLibrary.EUAConfigPropertiesGroupId eGroupId = (OPCUAClassLibrary.EUAConfigPropertiesGroupId)inputArguments[0].ToInt32();
                string[] propNameArray = inputArguments[1].ToStringArray();
                Variant propRts = inputArguments[2];

                UInt32[] opResultArray = new UInt32[propNameArray.Length];
                IcsDrvPropValueDataType[] propValArray = new IcsDrvPropValueDataType[propNameArray.Length]; 


                int countPropNameArray = 0;

                // The value array must be at least as long as the name array; a shorter array, or
                // a Variant that does not hold an ExtensionObject array, throws and the call
                // returns ExceptionError with the message in slot 2 and slot 0 unset.
                foreach (string propName in propNameArray)
                {
                    // cast Variant[] to IcsDrvPropValueDataType[]
                    IcsDrvPropValueDataType propVal = ExtensionObject.GetObject<IcsDrvPropValueDataType>((propRts.Value as ExtensionObject[])[countPropNameArray]);


                    // A group id matching no case writes nothing for that name, so its result
                    // entry keeps the array default of 0.
                    switch (eGroupId)
                    {
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpApplication:
                            // Each section's SetPropertyValue decides by property name and returns
                            // its own status, which is cast to UInt32 for the result array.
                            opResultArray[countPropNameArray] = (UInt32)m_configuration.Application.SetPropertyValue(propName, propVal);

                            break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpSecurity:
                            opResultArray[countPropNameArray] = (UInt32)m_configuration.Security.SetPropertyValue(propName, propVal);
                            break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpCertificateStores:
                            // Store paths cannot be changed through this method: every name in
                            // this group reports failure without touching the configuration.
                            opResultArray[countPropNameArray] = (UInt32)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultFailure;
                            break;
                        case OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpCertificateAuthority:
                            opResultArray[countPropNameArray] = (UInt32)m_configuration.CertificateAuthority.SetPropertyValue(propName, propVal);
                            break;
                    }

                    countPropNameArray++;
                }

                // Written only when every name was processed; the overall status and message
                // follow in the finally block.
                outputArguments[0] = new Variant(opResultArray);

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[1] = new Variant((UInt32)eServerRet);
                outputArguments[2] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to validate a certificate and check its hostname and application URI.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodValidateCertificate(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] DER certificate bytes, [1] ignore-trust flag, [2] check-URI-and-hostname
            // flag. Output: [0] overall status, [1] message, [2] ECertificateValidationResults
            // flags, [3] UA status code of the chain validation.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            // Slot 2 is preset to 0 so it holds a value on paths that never reach validation; slot
            // 3 is written only when validation actually runs.
            outputArguments[2] = new Variant((UInt32)0);

            try
            {
                // Exactly three inputs are required; any other count returns ArgumentCountError
                // without reading the certificate.
                if (inputArguments.Count == 3)
                {
                    StatusCode uaStatusCode;

                    if (!inputArguments[0].IsNull)
                    {
                        // Bytes that do not decode as a certificate throw here and come back as
                        // ExceptionError with the parser's message in slot 1.
                        X509Certificate2 cert = new X509Certificate2(inputArguments[0].ToByteArray());
                        OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults certificateState;

                        eServerRet = this.ValidateCertificateAndCheckHostnameAndUri(
                            cert,
                            inputArguments[1].ToBoolean(),
                            inputArguments[2].ToBoolean(),
                            out certificateState,
                            out rts,
                            out uaStatusCode);

                        outputArguments[2] = new Variant((UInt32)certificateState);
                        outputArguments[3] = new Variant(uaStatusCode.Code);
                    }
                    else
                    {
                        // A null certificate Variant is a parameter error, separate from the count
                        // check above.
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_BadParameterError;
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ArgumentCountError;
                }

                // The finally block writes slots 0 and 1 for every path through this try,
                // including the early parameter errors.
                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to return the raw data of the current server certificate.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodGetCurrentCertificate(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Output: [0] status, [1] text (the missing file's path or an exception message), [2]
            // the DER bytes of the certificate stored at CertificateFilePath.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            // Preset to an empty byte array so slot 2 holds something when the file is missing or
            // reading it throws.
            outputArguments[2] = new Variant((IEnumerable<byte>)new byte[0]);

            try
            {

                LoadTheConfiguration();

                string certificateFilePath = m_configuration.CertificateStores.CertificateFilePath;

                // The configured path is checked as it stands; a relative path is resolved by
                // File.Exists against the process's current directory.
                if (File.Exists(certificateFilePath))
                {
                    X509Certificate2 cert = new X509Certificate2(certificateFilePath);
                    if (cert != null)
                    {
                        outputArguments[2] = new Variant((IEnumerable<byte>)cert.GetRawCertData());
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                    }
                    else
                    {
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertInvalidError;
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ContextError;
                    // For a missing file the configured path itself is returned as text, with
                    // ContextError, so the caller can see which file was looked for.
                    rts = certificateFilePath;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to create a new self-signed server certificate and use it instantly.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodCreateCertificate(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Creates a self-signed certificate from the cached application settings, removes the
            // previous one from the store, switches the running application and its endpoint
            // descriptions to the new one and saves the application configuration. Output: [0]
            // status, [1] exception message or empty.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            try
            {

                LoadTheConfiguration();

                Certificate oldCertificate = null;

                // ReturnValidButMissing asks for a resolved path even when the file does not exist
                // yet; a null result is handled by deriving the store folder from the trusted
                // store instead.
                string storePath = FilePathUtils.GetAbsoluteFilePath(
                    m_configuration.CertificateStores.CertificateFilePath,
                    new FilePathSettings { ReturnValidButMissing = true });

                if (storePath == null)
                {
                    // Fallback store: the trusted store's parent with "own" appended, e.g. a
                    // trusted store resolved to C:\svc\pki\trusted gives C:\svc\pki\own.
                    storePath = FilePathUtils.GetAbsoluteFilePath(
                        m_configuration.CertificateStores.Trusted,
                        new FilePathSettings { ReturnValidButMissing = true });
                    storePath = Path.GetDirectoryName(storePath);
                    storePath = Path.Combine(storePath, "own");
                }
                else
                {
                    // Only an existing file becomes oldCertificate; a valid but missing path
                    // leaves it null, so nothing is removed below and ChangeCertificate receives
                    // null as the old certificate.
                    if (File.Exists(storePath))
                    {
                        oldCertificate = new Certificate(storePath);
                    }

                    // Two GetDirectoryName steps climb from the file to the store root, e.g.
                    // C:\svc\pki\own\certs\server.der becomes C:\svc\pki\own, which is where
                    // CertificateFactory writes.
                    storePath = Path.GetDirectoryName(storePath);
                    storePath = Path.GetDirectoryName(storePath);
                }

                // The fallback folder may not exist yet, so it is created before the factory
                // writes into it.
                if (!Directory.Exists(storePath))
                {
                    Directory.CreateDirectory(storePath);
                }

                // The certificate is valid from one day before now for 120 months with a 2048-bit
                // key and a 256-bit hash; its only domain name is NetworkAddress, which later
                // decides DomainCheckOk, and its subject joins the parts with slashes, e.g. names
                // App, Org and host give "CN=App/O=Org/DC=host".
                CreateCertificateSettings certificateSettings = new CreateCertificateSettings()
                    {
                        ApplicationUri = m_configuration.Application.ApplicationUriFromAppConfig,
                        CommonName = m_configuration.Application.ApplicationName,
                        HashSizeInBits = 256,
                        StartTime = DateTime.UtcNow.AddDays(-1),
                        LifetimeInMonths = 120,
                        KeySize = 2048,
                        DomainNames = new string[] { m_configuration.Application.NetworkAddress },
                        PrivateKeyFormat = "PFX",
                        SubjectName = String.Format(
                            "CN={0}/O={1}/DC={2}",
                            m_configuration.Application.ApplicationName,
                            m_configuration.Application.OrganizationName,
                            m_configuration.Application.LogicalHostName),
                    };

                // Writes the new certificate and private key into storePath through the
                // application's security provider.
                ICertificate newCertificate = CertificateFactory.Create(base.Application.SecurityProvider, storePath, certificateSettings);

                // Recorded on the cached configuration, not on base.Application, so it travels
                // with the other unsaved configuration edits.
                m_configuration.CertificateThumbprint = newCertificate.Thumbprint;

                // The old certificate is removed from the same store root the new one was written
                // to, and only when it was found as a file above.
                if (oldCertificate != null)
                {
                    using (DirectoryCertificateStore store = new DirectoryCertificateStore(base.Application.SecurityProvider, storePath, false))
                    {
                        store.Remove(oldCertificate.Thumbprint);
                    }
                }

                // Switches the running application to the new certificate; each endpoint
                // description's ServerCertificate is then overwritten with the new certificate's
                // raw bytes.
                base.Application.ChangeCertificate(oldCertificate, newCertificate);

                foreach (EndpointDescription endpointDescription in base.Application.Endpoints)
                {
                    endpointDescription.ServerCertificate = newCertificate.GetRawData(false);
                }

                // Saves the application configuration after the endpoints are updated; this is the
                // application's own save, separate from m_configuration.Save.
                base.Application.SaveConfiguration(true);

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Reads the member name from a lambda body, e.g. () =&gt; m_configuration.Application.Port
        /// gives "Port"; works for fields and properties alike, and throws InvalidCastException for
        /// any lambda whose body is not a member access.
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }        

        /// <summary>
        /// Resolves CertificateFilePath and loads the certificate only if the file exists,
        /// returning null otherwise, so callers get null rather than an exception for a missing
        /// file.
        /// </summary>
        private Certificate GetCurrentCertificate(
            CApplicationConfiguration.CCertificateStoreSettings certificateStores)
        {
            Certificate certificate = null;

            string filePath = FilePathUtils.GetAbsoluteFilePath(
                certificateStores.CertificateFilePath,
                new FilePathSettings { ReturnValidButMissing = true });

            if (filePath != null && File.Exists(filePath))
            {
                certificate = new Certificate(filePath);
            }

            return certificate;
        }

        /// <summary>
        /// Opens a client session to endpoint using the server's own certificate and private key
        /// from PrivateKeyFilePath. NoError with sessionContextRet set is returned only after a
        /// successful Connect; on every other result the context is disposed and sessionContextRet
        /// stays null. ContextError means no private key file is configured.
        /// </summary>
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode CreateContext(
            CApplicationConfiguration configuration, 
            EndpointDetails endpoint, 
            int timeout, 
            out SessionContext sessionContextRet, 
            out string rts)
        {
            // Starts as NotConnectedError, so a StatusException that the catch below leaves
            // unmapped returns this value.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NotConnectedError;
            rts = string.Empty;
            sessionContextRet = null;

            SessionContext sessionContext = null;

            try
            {
                if (!string.IsNullOrEmpty(configuration.CertificateStores.PrivateKeyFilePath))
                {
                    // SessionContext loads the PFX and places it in a temporary directory store
                    // that its Dispose deletes.
                    sessionContext = new SessionContext(base.Application.SecurityProvider, configuration.CertificateStores.PrivateKeyFilePath);

                    // Subscribed for this call only and removed in the finally block, so the
                    // handler affects only validations made while connecting here.
                    base.Application.CertificateValidator.ValidationError += CertificateValidator_ValidationError;

                    NormeTra.UaClient.Session session = sessionContext.Session = new NormeTra.UaClient.Session(base.Application);
                    if (!string.IsNullOrEmpty(endpoint.UserName))
                    {
                        session.UserIdentity = new NormeTra.UaClient.UserIdentity
                        {
                            IdentityType = UserIdentityType.UserName,
                            UserName = endpoint.UserName,
                            Password = endpoint.Password
                        };
                    }

                    try
                    {
                        // The None policy URI connects without message security and skips endpoint
                        // discovery.
                        if (endpoint.SecurityPolicyUri == "http://opcfoundation.org/UA/SecurityPolicy#None")
                        {
                            session.Connect(endpoint.EndpointUrl, SecuritySelection.None, new RequestSettings { OperationTimeout = timeout });
                            sessionContextRet = sessionContext;
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                        }
                        else if (string.IsNullOrEmpty(endpoint.SecurityPolicyUri))
                        {
                            // No policy given: the stack chooses its preferred security selection
                            // for the URL.
                            session.Connect(endpoint.EndpointUrl, SecuritySelection.Preferred, new RequestSettings { OperationTimeout = timeout });
                            sessionContextRet = sessionContext;
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                        }
                        else
                        {
                            // For any other policy, the first discovered endpoint with that policy
                            // and SignAndEncrypt mode is used; endpoints offering only signing are
                            // skipped, and no match gives NoEndpointError without connecting.
                            EndpointDescription endpoint2 = null;
                            Discovery discovery = new Discovery();

                            foreach (EndpointDescription item in discovery.GetEndpoints(endpoint.EndpointUrl))
                            {
                                if (item.SecurityPolicyUri != endpoint.SecurityPolicyUri) continue;
                                if (item.SecurityMode != MessageSecurityMode.SignAndEncrypt) continue;

                                endpoint2 = item;
                                break;
                            }

                            if (endpoint2 != null)
                            {
                                session.Connect(endpoint2, new RequestSettings { OperationTimeout = timeout });
                                sessionContextRet = sessionContext;
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                            }
                            else
                            {
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoEndpointError;
                            }
                            discovery.Dispose();
                        }
                    }
                    catch (StatusException se)
                    {
                        // One specific status code leaves eServerRet unchanged, normally
                        // NotConnectedError; a second maps to RejectedIdentityTokenError; every
                        // other StatusException maps to IdentityTokenRetryNeededError. The
                        // exception message goes to rts in all three cases.
                        if (se.StatusCode != 0x801A0000)
                        {
                            if (se.StatusCode == 0x801F0000)
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_RejectedIdentityTokenError;
                            else
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_IdentityTokenRetryNeededError;
                        }

                        rts = se.Message;
                    }
                    catch (Exception ex)
                    {
                        // Non-status failures while connecting are logged and reported as
                        // ExceptionError, and the context is then disposed by the finally block.
                        ourServerThread.Logger.LogException(ex);
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                        rts = ex.Message;
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ContextError; ;
                }
            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                // Runs on every exit; since every result other than NoError disposes the context
                // below, a context leaves this method only when Connect succeeded.
                base.Application.CertificateValidator.ValidationError -= CertificateValidator_ValidationError;

                // cleanup context if error.
                if (eServerRet != OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError && sessionContext != null)
                {
                    sessionContext.Dispose();
                }
            }

            return eServerRet;
        }

        void CertificateValidator_ValidationError(object sender, CertificateValidationEventArgs e)
        {
            if (e.Error == StatusCodes.BadCertificateUntrusted)
            {
                e.Accept = true;
            }
        }

        /// <summary>
        /// Owns a client Session and a temporary certificate store in a folder named by a new GUID.
        /// Dispose disposes the session and deletes the folder; the finalizer deletes only the
        /// folder.
        /// </summary>
        private class SessionContext : IDisposable
        {
            private bool m_disposed = false;

            public SessionContext(ISecurityProvider securityProvider, string privateKeyFilePath)
            {
                // Loads the PFX with an empty password into the user key set, marked exportable.
                X509Certificate2 certificate = new X509Certificate2(privateKeyFilePath, String.Empty, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable);
                this.Certificate = NormeTra.UaBase.SecurityUtils.LoadCertificate(certificate);
                // The GUID is a relative path, so each context's store is a new folder under the
                // process's current directory.
                this.StorePath = Guid.NewGuid().ToString();

                using (DirectoryCertificateStore store = new DirectoryCertificateStore(securityProvider, this.StorePath, false))
                {
                    store.Add(this.Certificate, true, true);
                }
            }

            /// <summary>
            /// The finalizer passes false, so only the store folder is removed; the Session, a
            /// managed object, is not touched during finalization.
            /// </summary>
            ~SessionContext()
            {
                Dispose(false);
            }

            public NormeTra.UaClient.Session Session { get;  set; }
            public string StorePath { get;  set; }
            public NormeTra.UaBase.ICertificate Certificate { get; set; }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// m_disposed makes repeated calls no-ops, so Dispose followed by finalization, or a
            /// double Dispose, deletes the folder only once.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!m_disposed)
                {
                    if (disposing)
                    {
                        if (this.Session != null)
                        {
                            this.Session.Dispose();
                            this.Session = null;
                        }
                    }

                    if (this.StorePath != null)
                    {
                        // Deletes the folder and everything placed in it, including the staged
                        // certificate.
                        Directory.Delete(this.StorePath, true);
                        this.StorePath = null;
                    }

                    m_disposed = true;
                }
            }
        } // end class SessionContext

    /// <summary>
    /// Native functions from WIN32.
    /// </summary>
    private static class CWin32
        {
            /// <summary>
            /// Declared with the Unicode character set so the wide-character export is used, and
            /// with SetLastError so the failure code can be read through Marshal.GetLastWin32Error.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("advapi32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
            public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

            [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern bool CloseHandle(IntPtr handle);
        }

        /// <summary>
        /// Builds a CertificateDetails snapshot from x509Cert and compares its URI and domain names
        /// with the configuration. Any exception inside returns null rather than a partly filled
        /// object, so callers have to test for null.
        /// </summary>
        private CertificateDetails GetCertificateDetails(CApplicationConfiguration configuration, X509Certificate2 x509Cert)
        {
            CertificateDetails details = null;

            try
            {
                Certificate certificate = new Certificate(x509Cert);
                details = new CertificateDetails();

                details.ApplicationUri = certificate.ApplicationUri;
                // Ordinal string equality against ApplicationUriFromCertificate; a certificate
                // without an application URI compares null to the configured value.
                details.ApplicationUriCheckOk = details.ApplicationUri == configuration.Application.ApplicationUriFromCertificate;
                details.CommonName = certificate.CommonName;

                details.ConstraintsExtension = new List<string>();

                StringBuilder buffer = new StringBuilder();

                System.Security.Cryptography.X509Certificates.X509ExtensionEnumerator enumerator = x509Cert.Extensions.GetEnumerator();

                // Each basic-constraints extension adds one text: "CA" when it marks a CA with no
                // path limit or a limit above 0, otherwise "End Entity", followed by the limit if
                // present, e.g. CA with limit 2 gives "CA, PathLength=2" and CA with limit 0 gives
                // "End Entity, PathLength=0".
                while (enumerator.MoveNext())
                {
                    X509BasicConstraintsExtension constraints = enumerator.Current as X509BasicConstraintsExtension;

                    if (constraints != null)
                    {
                        buffer = new StringBuilder();
                        buffer.Append(constraints.CertificateAuthority && (!constraints.HasPathLengthConstraint || constraints.PathLengthConstraint > 0) ? "CA" : "End Entity");

                        if (constraints.HasPathLengthConstraint)
                        {
                            buffer.AppendFormat(", PathLength={0}", constraints.PathLengthConstraint);
                        }

                        details.ConstraintsExtension.Add(buffer.ToString());
                    }
                }

                details.DomainNames = new List<string>(certificate.DomainNames);
                // True only when some domain name in the certificate equals NetworkAddress
                // ignoring case.
                details.DomainCheckOk = NetworkAddressMatchesCertificate(configuration.Application.NetworkAddress, details);
                details.IsCertificateAuthority = certificate.IsCertificateAuthority;
                details.Issuer = x509Cert.Issuer;
                details.NotAfter = x509Cert.NotAfter;
                details.NotBefore = x509Cert.NotBefore;

                buffer = new StringBuilder();

                // The public key text is the key algorithm's friendly name followed by its size,
                // e.g. an RSA key of 2048 bits gives "RSA (2048 Bits)".
                buffer.Append(x509Cert.PublicKey.Oid.FriendlyName);
                buffer.AppendFormat(" ({0} Bits)", x509Cert.PublicKey.Key.KeySize);

                details.PublicKey = buffer.ToString();
                // Strictly below 2048 bits warns: 1024 sets the flag, while 2048 and 4096 leave it
                // false.
                details.PublicKeyWarning = x509Cert.PublicKey.Key.KeySize < 2048;
                details.SerialNumber = x509Cert.SerialNumber;

                details.SignatureAlgorithmName = x509Cert.SignatureAlgorithm.FriendlyName;
                // Compares the algorithm identifier as a string with one fixed value; every other
                // algorithm leaves the warning false.
                details.SignatureAlgorithmWarning = x509Cert.SignatureAlgorithm.Value == "1.3.14.3.2.29";

                details.SubjectName = x509Cert.Subject;
                details.Thumbprint = x509Cert.Thumbprint;

            }
            catch (System.Exception)
            {
                // Any failure, such as a key whose size cannot be read, discards the partly built
                // details.
                details = null;
            }

            return details;
        }

    /// <summary>
    /// Compares the configured address with each certificate domain name ordinally ignoring case,
    /// e.g. "Host01" matches "host01" but not "host01.local"; a null or empty list gives false.
    /// </summary>
    private bool NetworkAddressMatchesCertificate(string networkAddressFromConfig, CertificateDetails details)
        {
            if (details.DomainNames != null && details.DomainNames.Count > 0)
            {
                foreach (var domainName in details.DomainNames)
                {
                    if (string.Compare(domainName, networkAddressFromConfig, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when PrivateKeyFilePath is set and loads, through SessionContext, as a
        /// certificate carrying a private key; a file that cannot be opened throws to the caller
        /// rather than returning false.
        /// </summary>
        private bool CheckPrivateKey(CApplicationConfiguration configuration)
        {
            if (string.IsNullOrEmpty(configuration.CertificateStores.PrivateKeyFilePath))
            {
                return false;
            }
            else
            {
                SessionContext extsession = new SessionContext(
                    base.Application.SecurityProvider,
                    configuration.CertificateStores.PrivateKeyFilePath);

                if (extsession != null &&
                    extsession.Certificate != null &&
                    extsession.Certificate.HasPrivateKey)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Details for a certificate.
        /// </summary>
        private class CertificateDetails
        {
            /// <summary>
            /// Filled by GetCertificateDetails and matched by member name through GetPropertyName
            /// in MethodGetPropertyData, so renaming any member here changes the property name
            /// clients must send.
            /// </summary>
            public string ApplicationUri;
            public bool ApplicationUriCheckOk;
            public string CommonName;
            public List<string> ConstraintsExtension;
            public IList<string> DomainNames;
            /// <summary>
            /// The one property among fields; GetPropertyName handles it the same way since both
            /// are member accesses.
            /// </summary>
            public bool DomainCheckOk { get; set; }
            public bool IsCertificateAuthority;
            public string Issuer;
            public DateTime NotAfter;
            public DateTime NotBefore;
            public string PublicKey;
            public bool PublicKeyWarning;
            public string SerialNumber;
            public string SignatureAlgorithmName;
            public bool SignatureAlgorithmWarning;
            public string SubjectName;
            public string Thumbprint;
        }

        /// <summary>
        /// Adds each certificate and then each CRL to the directory store at storePath. A failure
        /// on one item sets AddCertError but the loop continues, so later items are still added;
        /// null lists are skipped.
        /// </summary>
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode UpdateTrustList(
            string storePath,
            IList<byte[]> certificates,
            IList<byte[]> crls)
        {
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;

            using (DirectoryCertificateStore directoryStore = new DirectoryCertificateStore(base.Application.SecurityProvider, storePath, false))
            {
                if (certificates != null)
                {
                    foreach (byte[] certBytes in certificates)
                    {
                        try
                        {
                            Certificate x509Cert = new Certificate(certBytes, true);
                            directoryStore.Add(x509Cert, true);
                        }
                        catch (Exception)
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_AddCertError;
                        }
                    }
                }

                if (crls != null)
                {
                    foreach (byte[] crlBytes in crls)
                    {
                        try
                        {
                            X509CRL x509Crl = new X509CRL(crlBytes);
                            directoryStore.AddCRL(x509Crl);
                        }
                        catch (Exception)
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_AddCertError;
                        }
                    }
                }
            }

            return eServerRet;
        }

        /// <summary>
        /// Gets the application record registered at the certificate authority.
        /// </summary>
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode GetApplicationRecord(
                CApplicationConfiguration configuration,
                CertificateDirectoryClient client,
                out ApplicationRecordDataType applicationRecord)
        {
            // Finds this application's record at the certificate authority: first by the stored
            // RegisteredApplicationId, then by searching ApplicationUriFromCertificate and taking
            // the first match. NoError comes with a record; no match, or a StatusException from
            // the search, gives CertificateAuthorityRegisterError.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            applicationRecord = null;

            try
            {
                // need to find out the application matching record.
                if (!String.IsNullOrEmpty(configuration.CertificateAuthority.RegisteredApplicationId))
                {
                    // A StatusException from NodeId.Parse or GetApplication falls through to the
                    // search by URI; other exception types reach the outer catch and give
                    // ExceptionError.
                    try
                    {
                        NodeId applicationId = NodeId.Parse(configuration.CertificateAuthority.RegisteredApplicationId);
                        applicationRecord = client.GetApplication(applicationId);
                    }
                    catch (StatusException)
                    {
                        // error retrieving by id is not an error condition.
                    }
                }

                if (applicationRecord == null)
                {
                    try
                    {
                        ApplicationRecordDataType[] records = client.FindApplications(configuration.Application.ApplicationUriFromCertificate);
                        // When several records share the URI, the first one returned is used.
                        if (records.Length > 0)
                        {
                            applicationRecord = records[0];
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                        }
                        else
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityRegisterError;
                        }
                    }
                    catch (StatusException)
                    {
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityRegisterError;
                    }
                }
            }
            catch (Exception e)
            {
                applicationRecord = null;
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
            }
            return eServerRet;
        }

        /// <summary>
        /// Checks whether revocation lists exist for the certificate in the trusted or issuer store.
        /// </summary>
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode HasCertificateCrls(X509Certificate2 certificate, out string rts, out bool hasCRLs)
        {
            // Sets hasCRLs when the trusted store, or failing that the issuers store, holds any
            // CRL for the certificate; a null store path skips that store.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            rts = string.Empty;
            hasCRLs = false;

            try
            {
                LoadTheConfiguration();

                // A null certificate throws inside the try, so it is returned as ExceptionError
                // with the message in rts rather than thrown to the caller.
                if (certificate == null) throw new ArgumentNullException("certificate");
                NormeTra.UaBase.Certificate x509Cert = new Certificate(certificate);

                if (m_configuration.CertificateStores.Trusted != null)
                {
                    using (DirectoryCertificateStore store = new DirectoryCertificateStore(base.Application.SecurityProvider, m_configuration.CertificateStores.Trusted, false))
                    {
                        CertificateCrlCollection crls = store.GetCRLs(x509Cert);
                        if (crls.Count > 0)
                        {
                            hasCRLs = true;
                        }
                    }
                }

                // The issuers store is searched only if the trusted store had no CRL.
                if (!hasCRLs)
                {
                    if (m_configuration.CertificateStores.Issuers != null)
                    {
                        using (DirectoryCertificateStore store = new DirectoryCertificateStore(base.Application.SecurityProvider, m_configuration.CertificateStores.Issuers, false))
                        {
                            CertificateCrlCollection crls = store.GetCRLs(x509Cert);
                            if (crls.Count > 0)
                            {
                                hasCRLs = true;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ourServerThread.Logger.LogException(ex);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = ex.Message;
            }
            return eServerRet;
        }
        public OPCUAClassLibrary.OPCUAErrors.EServerStatusCode ValidateCertificateAndCheckHostnameAndUri(
            X509Certificate2 certificate,
            bool ignoreTrust,
            bool checkAppuriAndHostname,
            out OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults certificateState,
            out string rts,
            out StatusCode uaStatusCode)
        {
            // Runs chain validation first; the URI, hostname and private-key checks follow only
            // when validation gave Good and checkAppuriAndHostname is set. Their results are OR-ed
            // into certificateState, which starts as ServerCertificateOk, while a non-Good
            // validation replaces it with ServerCertificateInvalid.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;

            certificateState = OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults.ServerCertificateOk;

            rts = string.Empty;
            uaStatusCode = StatusCodes.Good;
            try
            {

                LoadTheConfiguration();

                // Computed before validation; if GetCertificateDetails returns null and the checks
                // are requested, the URI comparison below throws and the call returns
                // ExceptionError.
                CertificateDetails certDetails = GetCertificateDetails(m_configuration, certificate);

                eServerRet = this.ValidateCertificate(certificate, ignoreTrust, out rts, out uaStatusCode);
                if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                {
                    if (uaStatusCode == StatusCodes.Good)
                    {

                        // Check Application URI of certificate
                        if (checkAppuriAndHostname)
                        {
                            // Compared with ApplicationUriFromAppConfig, whereas
                            // CertificateDetails.ApplicationUriCheckOk compares with
                            // ApplicationUriFromCertificate.
                            if (certDetails.ApplicationUri != m_configuration.Application.ApplicationUriFromAppConfig)
                            {
                                // Flags combine, e.g. a URI mismatch together with a hostname miss
                                // leaves both bits set.
                                certificateState |= OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults.ServerCertificateApplicationUriMismatch;
                            }
                            if (!NetworkAddressMatchesCertificate(m_configuration.Application.NetworkAddress, certDetails))
                            {
                                certificateState |= OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults.ServerCertificateHostnameInvalid;
                            }
                            // Checks the configured private key file, not the certificate that was
                            // passed in.
                            if (!CheckPrivateKey(m_configuration))
                            {
                                certificateState |= OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults.ServerPrivateKeyRejected;
                            }
                        }

                    }
                    else
                    {
                        certificateState = OPCUAClassLibrary.OPCUAErrors.ECertificateValidationResults.ServerCertificateInvalid;
                    }
                }

            }
            catch (Exception ex)
            {
                ourServerThread.Logger.LogException(ex);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = ex.Message;
            }
            finally
            {

            }

            return eServerRet;
        }

        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode GetStorePathFromId(
            OPCUAClassLibrary.CCertificateStore.EStoreId storeId,
            out string rts,
            ref string storePath)
        {
            // Maps a store id to its configured path; an id matching no case leaves storePath as
            // the empty string and still returns NoError.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            rts = string.Empty;
            storePath = string.Empty;

            try
            {

                LoadTheConfiguration();
                switch (storeId)
                {
                    case OPCUAClassLibrary.CCertificateStore.EStoreId.StoreIdServerCertificate:
                        storePath = m_configuration.CertificateStores.CertificateFilePath;
                        break;
                    case OPCUAClassLibrary.CCertificateStore.EStoreId.StoreIdTrusted:
                        storePath = m_configuration.CertificateStores.Trusted;
                        break;
                    case OPCUAClassLibrary.CCertificateStore.EStoreId.StoreIdIssuers:
                        storePath = m_configuration.CertificateStores.Issuers;
                        break;
                    case OPCUAClassLibrary.CCertificateStore.EStoreId.StoreIdRejected:
                        storePath = m_configuration.CertificateStores.Rejected;
                        break;
                }
            }
            catch (Exception ex)
            {
                ourServerThread.Logger.LogException(ex);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = ex.Message;
            }
            return eServerRet;
        }
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode SaveCertToFile(
            string storePath,
            X509Certificate2 certificate,
            out string rts)
        {
            // Writes the certificate into the existing folder storePath as <thumbprint>.der after
            // deleting any .der file there with the same thumbprint. A file that cannot be read
            // stops the scan with ExceptionError and nothing is written; a missing folder gives
            // InvalidStorePath with the path in rts.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            rts = string.Empty;

            try
            {
                DirectoryInfo src = new DirectoryInfo(storePath);
                if (src.Exists)
                {
                    FileInfo[] certificateFiles = src.GetFiles("*.der");

                    foreach (FileInfo certificateFile in certificateFiles)
                    {
                        try
                        {
                            X509Certificate2 result = new X509Certificate2(File.ReadAllBytes(certificateFile.FullName));

                            // Thumbprints are compared with ordinal string equality;
                            // X509Certificate2 gives both as uppercase hex, so equal certificates
                            // match.
                            if (result.Thumbprint == certificate.Thumbprint)
                                certificateFile.Delete();
                        }
                        catch (Exception storeException)
                        {
                            ourServerThread.Logger.LogException(storeException);
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                            rts = storeException.Message;
                            break;
                        }

                    }

                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                    {
                        // e.g. folder C:\svc\pki\trusted\certs and thumbprint T give the file
                        // C:\svc\pki\trusted\certs\T.der.
                        StringBuilder builder = new StringBuilder();
                        builder.Append(src.FullName);
                        builder.Append(Path.DirectorySeparatorChar);
                        builder.Append(certificate.Thumbprint);
                        builder.Append(".der");

                        File.WriteAllBytes(builder.ToString(), certificate.RawData);
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_InvalidStorePath;
                    rts = storePath;
                }
            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }

            return eServerRet;
        }

        /// <summary>
        /// Removes the certificate.
        /// </summary>
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode RemoveCertFromPath(
                        string storePath,
                        string thumbprint,
                        out string rts)
        {
            // Removes the certificate with this thumbprint from the directory store rooted at
            // storePath; an exception from the store is logged and returned as ExceptionError with
            // its message.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            rts = string.Empty;

            try
            {
                DirectoryCertificateStore store = new DirectoryCertificateStore(base.Application.SecurityProvider, storePath, false);

                if (store != null)
                {
                    store.Remove(thumbprint);
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_InvalidStorePath;
                    rts = storePath;
                }
            }
            catch (Exception ex)
            {
                ourServerThread.Logger.LogException(ex);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = ex.Message;
            }
            return eServerRet;
        }

        /// <summary>
        /// Validates a certificate.
        /// </summary>
        private OPCUAClassLibrary.OPCUAErrors.EServerStatusCode ValidateCertificate(
            X509Certificate2 certificate,
            bool ignoreTrust,
            out string rts,
            out StatusCode uaStatusCode )
        {
            // Validates against a temporary ApplicationInstance whose trusted, issuer and rejected
            // stores are the configured folders. A failed validation still returns NoError and
            // puts the failing code in uaStatusCode, e.g. an untrusted certificate with
            // ignoreTrust false gives NoError plus a non-Good code; only other exceptions give
            // ExceptionError.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            rts = string.Empty;

            uaStatusCode = StatusCodes.Good;

            ApplicationInstance application = new ApplicationInstance();

            // Configuration loading and store construction sit before the try, so an exception
            // from them reaches the caller instead of being returned as a status.
            LoadTheConfiguration();
            application.ApplicationCertificate = null;
            application.TrustedStore = new DirectoryCertificateStore(base.Application.SecurityProvider, m_configuration.CertificateStores.Trusted, false);
            application.IssuerStore = new DirectoryCertificateStore(base.Application.SecurityProvider, m_configuration.CertificateStores.Issuers, false);
            application.RejectedStore = new DirectoryCertificateStore(base.Application.SecurityProvider, m_configuration.CertificateStores.Rejected, false);

            CertificateValidator validator = new CertificateValidator(base.Application.SecurityProvider, application, null, null);
            validator.ValidationError += Validator_ValidationError;
            // ignoreTrust travels in UserData; Validator_ValidationError reads it back from the
            // sender.
            validator.UserData = ignoreTrust;

            try
            {
                validator.Validate(new Certificate(certificate), null, null);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                uaStatusCode = StatusCodes.Good;
            }
            catch (StatusException se)
            {
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                uaStatusCode = se.StatusCode.Code;
            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }

            return  eServerRet;
        }

        /// <summary>
        /// With ignoreTrust true only BadCertificateUntrusted is accepted; every other validation
        /// error still fails, and with ignoreTrust false nothing is accepted here.
        /// </summary>
        private void Validator_ValidationError(object sender, CertificateValidationEventArgs e)
        {
            bool ignoreTrust = (bool)(((CertificateValidator)(sender)).UserData);
            if (ignoreTrust && e.Error == StatusCodes.BadCertificateUntrusted)
            {
                e.Accept = true;
            }
        }

        /// <summary>
        /// This method copies certificate revocation list from one path to another path.
        /// </summary>
        /// <param name="x509Certificate">The x509 certificate.</param>
        /// <param name="storePathFrom">The store directory path from.</param>
        /// <param name="storePathTo">The store directory path to.</param>
        /// <param name="copyOnly">if set to <c>true</c> [copy only].</param>
        /// <returns><c>OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError</c> method succeeded; <c>OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError</c> an exception ocurred.</returns>
        public OPCUAClassLibrary.OPCUAErrors.EServerStatusCode CopyCrls(
            X509Certificate2 x509Certificate,
            string storePathFrom,
            string storePathTo,
            bool copyOnly,
            out string rts)
        {
            // Adds to the destination store the CRLs that the source store returns for the
            // certificate; an exception from either store is logged and returned as ExceptionError
            // with its message.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            rts = string.Empty;

            try
            {
                Certificate certificate = new Certificate(x509Certificate);

                using (DirectoryCertificateStore rsrc = new DirectoryCertificateStore(base.Application.SecurityProvider, storePathFrom, false))
                using (DirectoryCertificateStore dest = new DirectoryCertificateStore(base.Application.SecurityProvider, storePathTo, false))
                {
                    //Copy always.
                    dest.AddCRLs(rsrc.GetCRLs(certificate), false);
                }
            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }

            return eServerRet;
        }

        /// <summary>
        /// Method to save the changed configuration and drop the cached copy.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodSaveConfiguration(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] group id passed to Save. Output: [0] status. With no cached configuration
            // nothing is saved and NoError is returned.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;

            try
            {
                if (m_configuration != null)
                {
                    OPCUAClassLibrary.EUAConfigPropertiesGroupId eOnlyGroup = (OPCUAClassLibrary.EUAConfigPropertiesGroupId)inputArguments[0].ToInt32();

                    // The password is kept in m_certificateAuthorityPassword before being blanked,
                    // so LoadTheConfiguration can put it into the next configuration.
                    m_certificateAuthorityPassword = m_configuration.CertificateAuthority.Password;
                    // don't save password to file.
                    m_configuration.CertificateAuthority.Password = "";
                    m_configuration.Save(eOnlyGroup);
                    // Dropping the cache makes the next handler build a new configuration, so any
                    // edit not written by Save is gone.
                    m_configuration = null;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
            }
        }

        /// <summary>
        /// Method to handle methods that re-read configuration files and re-starts thickets implementing parts of the OPCUA server.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodReloadServer(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Posts a serverReload request ahead of queued messages and polls a response queue
            // every 100 ms for up to 5 seconds. Output: [0] NoError once any response arrives; a
            // timeout sets NoAnswerError, which is then reported as ServerBusyError.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            
            try
            {
                // A new queue is passed in the message as ResponseQueue; its count rising above
                // zero ends the wait, and the reply itself is not read.
                CBackgroundThreads.CThreadMessageQueue responseQueue = new CBackgroundThreads.CThreadMessageQueue();

                CBackgroundThreads.CThreadMessage threadMessage
                  = new CBackgroundThreads.CThreadMessage(CBackgroundThreads.CThreadMessage.EMessageType.Request,
                                                          CBackgroundThreads.CThreadMessage.EMessageID.serverReload)
                  {
                      MsgDest = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.ServerThread,
                      MsgSource = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.UAMethodDispatcher,
                      ResponseQueue = responseQueue,
                  };

                // AddPriorized places the request ahead of normally added messages such as those
                // from SendMessageToServerThread.
                ourServerThread.serverThreadMessageQueue.AddPriorized(threadMessage);

                // Wait for answer event.
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;

                DateTime deadline = DateTime.Now + new TimeSpan(0, 0, 5);
                // Blocks the calling thread for up to about 5 seconds, checked against local
                // DateTime.Now after each 100 ms sleep.
                while (responseQueue.Count == 0) // blocks until indication received.
                {
                    System.Threading.Thread.Sleep(100);
                    if (DateTime.Now > deadline)
                    {
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoAnswerError;
                        break;
                    }
                }
                // Any status other than NoError after the wait is reported as ServerBusyError.
                if (eServerRet != OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ServerBusyError;
                }

                return;

            }
            catch (Exception ex)
            {
                ourServerThread.Logger.LogException(ex);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
            }
        }
        /// <summary>
        /// Method to register or update this application at the certificate authority.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodRegisterServerAtGDS(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Input: [0] update flag. Output: [0] status, [1] message. With the flag false it only
            // checks that a session to the certificate authority opens; with it true it finds or
            // creates this application's record, overwrites names, type, URIs and, for servers,
            // the discovery URL and capabilities, then registers or updates it.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            SessionContext sessionContext = null;
            
            try
            {

                bool updateGdsApplication = inputArguments[0].ToBoolean();

                LoadTheConfiguration();

                // Incomplete certificate authority settings return MissingConfigurationError
                // before any connection is attempted.
                if (m_configuration.CertificateAuthority.AreComplete())
                {
                    EndpointDetails endpoint = new EndpointDetails()
                        {
                            EndpointUrl = m_configuration.CertificateAuthority.EndpointUrl,
                            SecurityPolicyUri = m_configuration.CertificateAuthority.SecurityPolicyUri,
                            UserName = m_configuration.CertificateAuthority.UserName,
                            Password = m_configuration.CertificateAuthority.Password,
                        };

                    // 5000 becomes the operation timeout used while connecting to the authority.
                    eServerRet = CreateContext(m_configuration, endpoint, 5000, out sessionContext, out rts);

                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError &&
                        sessionContext != null)
                    {
                        if (updateGdsApplication)
                        {
                            // Requests symbolic id and text diagnostics for the calls made on this
                            // session.
                            sessionContext.Session.DefaultRequestSettings.DiagnosticsMasks = DiagnosticsMasks.SymbolicIdAndText;

                            using (CertificateDirectoryClient client = new CertificateDirectoryClient(sessionContext.Session))
                            {
                                ApplicationRecordDataType applicationRecord = null;

                                // Unlike GetApplicationRecord, any exception from the id lookup is
                                // logged and ignored here; a StatusException from the URI search
                                // below is not caught locally and ends as ExceptionError.
                                if (!string.IsNullOrEmpty(m_configuration.CertificateAuthority.RegisteredApplicationId))
                                {
                                    try
                                    {
                                        NodeId applicationId = NodeId.Parse(m_configuration.CertificateAuthority.RegisteredApplicationId);
                                        applicationRecord = client.GetApplication(applicationId);
                                        
                                    }
                                    catch (Exception ex)
                                    {
                                        errorLogger.LogInformation("Failed to get application " + ex.Message);
                                        applicationRecord = null;
                                    }
                                }

                                if (applicationRecord == null)
                                {
                                    ApplicationRecordDataType[] records = client.FindApplications(m_configuration.Application.ApplicationUriFromCertificate);
                                    if (records.Length > 0)
                                    {
                                        applicationRecord = records[0];
                                    }
                                    else
                                    {
                                        errorLogger.LogInformation("MethodRegisterServerAtGDS - setting Application Record to new");
                                    }
                                }

                                // No record found: a blank record is filled below and registered,
                                // receiving its id from the authority.
                                if (applicationRecord == null)
                                {
                                    applicationRecord = new ApplicationRecordDataType();
                                }

                                applicationRecord.ApplicationNames = new NormeTra.UaBase.LocalizedText[]
                                {
                                    new NormeTra.UaBase.LocalizedText(m_configuration.Application.ApplicationName)
                                };
                                applicationRecord.ApplicationType = m_configuration.Application.ApplicationType;
                                applicationRecord.ApplicationUri = m_configuration.Application.ApplicationUriFromCertificate;
                                applicationRecord.ProductUri = m_configuration.Application.ProductUri;

                                // For servers, the single configured EndpointUrl becomes the
                                // discovery URL and "DA" the only capability.
                                if (applicationRecord.ApplicationType == NormeTra.UaBase.ApplicationType.Server)
                                {
                                    applicationRecord.DiscoveryUrls = new NormeTra.UaBase.StringCollection(new string[] { m_configuration.Application.EndpointUrl });
                                    applicationRecord.ServerCapabilities = new NormeTra.UaBase.StringCollection(new string[] { "DA" });
                                }

                                try
                                {
                                    // A null ApplicationId marks a new record, so
                                    // RegisterApplication assigns the id; otherwise
                                    // UpdateApplication changes the existing record.
                                    if (applicationRecord.ApplicationId == null)
                                    {
                                        applicationRecord.ApplicationId = client.RegisterApplication(applicationRecord);
                                    }
                                    else
                                    {
                                        client.UpdateApplication(applicationRecord);
                                    }

                                    // The id is kept in the cached configuration, where later
                                    // lookups read it through RegisteredApplicationId.
                                    m_configuration.CertificateAuthority.RegisteredApplicationId = applicationRecord.ApplicationId.ToString();
                                }
                                catch (StatusException e)
                                {
                                    // The identity-rejected code maps as in CreateContext; every
                                    // other StatusException from registering or updating becomes
                                    // CertificateAuthorityAccessError.
                                    if (e.StatusCode == 0x801F0000)
                                    {
                                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_RejectedIdentityTokenError;
                                    }
                                    else
                                    {
                                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityAccessError;
                                    }

                                    rts = e.Message;
                                }
                            }
                        }
                        else
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                        }
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_MissingConfigurationError;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                // Disconnects the session if it is still connected, then the status and message
                // are written.
                if (sessionContext != null)
                {
                    if (sessionContext.Session != null)
                    {
                        if (sessionContext.Session.ConnectionStatus == NormeTra.UaClient.ServerConnectionStatus.Connected)
                        {
                            sessionContext.Session.Disconnect();
                        }
                    }
                }
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to update the local trust lists from the certificate authority.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodUpdateTrustListFromGDS(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Input: [0] reset flag, [1] path of an extra trust list store. Output: [0] status,
            // [1] message. Downloads this application's trust list from the authority and adds its
            // entries to the trusted and issuers stores and to the caller's store, optionally
            // emptying them first.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            SessionContext sessionContext = null;

            try
            {
                bool resetTrustList = inputArguments[0].ToBoolean();
                string trustListStore = inputArguments[1].ToString();

                // The trust list store that the caller names is emptied and filled below, so it
                // has to lie inside the service's folder, as the configured stores do.
                string serviceFolder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // Both sides are absolute paths compared ordinally, so case must match, and the
                // trailing separator on serviceFolder makes C:\svcX\store fail when the folder is
                // C:\svc\.
                if (!FilePathUtils.GetAbsoluteFilePath(trustListStore).StartsWith(serviceFolder, StringComparison.Ordinal))
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_BadParameterError;
                    // Returning here still runs the finally block, so BadParameterError reaches
                    // output slot 0.
                    return;
                }

                LoadTheConfiguration();

                EndpointDetails endpoint = new EndpointDetails()
                {
                    EndpointUrl = m_configuration.CertificateAuthority.EndpointUrl,
                    SecurityPolicyUri = m_configuration.CertificateAuthority.SecurityPolicyUri,
                    UserName = m_configuration.CertificateAuthority.UserName,
                    Password = m_configuration.CertificateAuthority.Password,
                };

                // Connects with the authority settings from the cached configuration and a 5000
                // timeout; failure statuses from CreateContext are returned as they are.
                eServerRet = CreateContext(m_configuration, endpoint, 5000, out sessionContext, out rts);

                if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError &&
                    sessionContext != null)
                {

                    using (CertificateDirectoryClient client = new CertificateDirectoryClient(sessionContext.Session))
                    {
                        NodeId applicationId = null;
                        ApplicationRecordDataType applicationRecord = null;

                        // NoError here means a record was found, either by stored id or by URI
                        // search.
                        eServerRet = GetApplicationRecord(m_configuration, client, out applicationRecord);

                        if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                        {
                            applicationId = applicationRecord.ApplicationId;

                            if (applicationRecord != null && applicationId != null)
                            {

                                TrustListDataType trustList = null;

                                try
                                {
                                    // TrustListMasks.All requests trusted and issuer certificates
                                    // and CRLs in one call, with no certificate group named.
                                    trustList = client.GetTrustList(
                                        applicationId,
                                        null,
                                        TrustListMasks.All);
                                    FilePathSettings settings = new FilePathSettings
                                    {
                                        CreateAlways = true
                                    };
                                    string trustedStore = FilePathUtils.GetAbsoluteDirectoryPath(m_configuration.CertificateStores.Trusted, settings);
                                    string issuersStore = FilePathUtils.GetAbsoluteDirectoryPath(m_configuration.CertificateStores.Issuers, settings);
                                    string rejectedStore = FilePathUtils.GetAbsoluteDirectoryPath(m_configuration.CertificateStores.Rejected, settings);
                                    string trustListStorePath = FilePathUtils.GetAbsoluteDirectoryPath(trustListStore, settings);

                                    // Reset deletes all four folders recursively, including the
                                    // rejected store, and recreates them empty before anything is
                                    // added.
                                    if (resetTrustList)
                                    {
                                        Directory.Delete(trustedStore, true);
                                        Directory.Delete(issuersStore, true);
                                        Directory.Delete(rejectedStore, true);
                                        Directory.Delete(trustListStorePath, true);

                                        Directory.CreateDirectory(trustedStore);
                                        Directory.CreateDirectory(issuersStore);
                                        Directory.CreateDirectory(rejectedStore);
                                        Directory.CreateDirectory(trustListStorePath);
                                    }

                                    // Stops at the first store that reports AddCertError, e.g. an
                                    // unreadable CRL in the trusted list leaves the issuers store
                                    // and the caller's store unchanged.
                                    eServerRet = this.UpdateTrustList(
                                       trustedStore,
                                       trustList.TrustedCertificates,
                                       trustList.TrustedCrls);

                                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                                    {
                                        eServerRet = this.UpdateTrustList(
                                            issuersStore,
                                           trustList.IssuerCertificates,
                                           trustList.IssuerCrls);

                                        if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                                        {
                                            // The caller's store receives the trusted certificates
                                            // and CRLs, not the issuer ones.
                                            eServerRet = this.UpdateTrustList(
                                                trustListStorePath,
                                                trustList.TrustedCertificates,
                                             trustList.TrustedCrls);
                                        }
                                    }
                                }
                                catch (StatusException e)
                                {
                                    // Identity rejection maps to its own status; every other
                                    // StatusException from the download or the store updates
                                    // becomes CertificateAuthorityAccessError.
                                    if (e.StatusCode == 0x801F0000)
                                    {
                                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_RejectedIdentityTokenError;
                                    }
                                    else
                                    {
                                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityAccessError;
                                    }

                                    rts = e.Message;
                                }
                            }
                            else
                            {
                                // A record without an id is reported as a registration error.
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityRegisterError;
                            }
                        }
                    }
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                if (sessionContext != null)
                {
                    if (sessionContext.Session != null)
                    {
                        if (sessionContext.Session.ConnectionStatus == NormeTra.UaClient.ServerConnectionStatus.Connected)
                        {
                            sessionContext.Session.Disconnect();
                        }
                    }
                }
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }
        /// <summary>
        /// Method to publish our certificate to the shared trusted store of the local discovery server.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodUpdateTrustListAtLDS(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Copies this server's certificate into the shared folder resolved from the fixed
            // %ALLUSERSPROFILE% path, first removing any certificate there with the same
            // application URI. When the certificate is not self-signed, its issuer and that
            // issuer's CRLs are copied from the configured trusted store as well. Output: [0]
            // status, [1] message; StoreNotFoundError when the shared folder does not resolve.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;
           

            try
            {

                LoadTheConfiguration();

                string rejectedFolder = FilePathUtils.GetAbsoluteDirectoryPath(
                    @"%ALLUSERSPROFILE%\OPC Foundation\UA\pki\trusted\",
                    new FilePathSettings() { CreateAlways = false, SuppressExceptions = true });

                if (rejectedFolder != null)
                {
                    string trustedStorePath = FilePathUtils.GetAbsoluteDirectoryPath(
                        m_configuration.CertificateStores.Trusted,
                        new FilePathSettings() { CreateAlways = true });

                    // get certificate.
                    Certificate certificate = new Certificate(FilePathUtils.GetAbsoluteFilePath(
                        m_configuration.CertificateStores.CertificateFilePath,
                        null));

                    // Matching is by ApplicationUri, so other certificates of this application
                    // with different thumbprints are removed before the current one is added.
                    using (DirectoryCertificateStore store = new DirectoryCertificateStore(base.Application.SecurityProvider, rejectedFolder, false))
                    {
                        foreach (ICertificate cert in store)
                        {
                            if (cert.ApplicationUri == certificate.ApplicationUri)
                            {
                                store.Remove(cert.Thumbprint);
                            }
                        }
                        
                        store.Add(certificate, true);

                        // check for issuer.
                        if (!SecurityUtils.CompareDistinguishedName(certificate.IssuerName, certificate.SubjectName))
                        {
                            // Differing issuer and subject names mean the certificate was signed
                            // by another certificate, so that issuer is looked up by name in the
                            // configured trusted store; if it is not found, only the server
                            // certificate is copied.
                            using (DirectoryCertificateStore trustedStore = new DirectoryCertificateStore(base.Application.SecurityProvider, trustedStorePath, false))
                            {
                                // find issuer.
                                ICertificate issuer = trustedStore.Find(certificate.IssuerName);

                                if (issuer != null)
                                {
                                    store.Add(issuer, true);
                                    store.AddCRLs(trustedStore.GetCRLs(issuer), true);
                                }
                            }
                        }
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
                    }


                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_StoreNotFoundError;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }
        /// <summary>
        /// Method to perform certificate (re-)issuing of our (new) certificate pair.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodStartCertificateRequestAtGDS(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Builds a signing request from the existing key pair, finds this application's record
            // at the authority and starts a signing request there. The application id and the
            // returned request id are stored in the cached configuration for
            // MethodFinishCertificateRequestAtGDS. Output: [0] status, [1] message.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            SessionContext sessionContext = null;

            try
            {

                LoadTheConfiguration();

                EndpointDetails endpoint = new EndpointDetails()
                {
                    EndpointUrl = m_configuration.CertificateAuthority.EndpointUrl,
                    SecurityPolicyUri = m_configuration.CertificateAuthority.SecurityPolicyUri,
                    UserName = m_configuration.CertificateAuthority.UserName,
                    Password = m_configuration.CertificateAuthority.Password,
                };

                eServerRet = CreateContext(m_configuration, endpoint, 5000, out sessionContext, out rts);

                if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError &&
                    sessionContext != null)
                {
                    // The key pair is read from PrivateKeyFilePath, which supplies both the
                    // certificate and the raw private key bytes.
                    sessionContext.Session.DefaultRequestSettings.DiagnosticsMasks = DiagnosticsMasks.SymbolicIdAndText;

                    // get certificate.
                    NormeTra.UaBase.CertificateKeyPair certificate = new CertificateKeyPair()
                    {
                        Certificate = new Certificate(m_configuration.CertificateStores.PrivateKeyFilePath),
                        PrivateKey = System.IO.File.ReadAllBytes(m_configuration.CertificateStores.PrivateKeyFilePath)
                    };

                    // Subject, domain name and hash size follow MethodCreateCertificate, but the
                    // URI is ApplicationUriFromCertificate and the requested lifetime is 60 months
                    // instead of 120.
                    CreateRequestSettings requestSettings = new CreateRequestSettings()
                        {
                            SubjectName = String.Format(
                                "CN={0}/O={1}/DC={2}",
                                m_configuration.Application.ApplicationName,
                                m_configuration.Application.OrganizationName,
                                m_configuration.Application.LogicalHostName),
                            ApplicationUri = m_configuration.Application.ApplicationUriFromCertificate,
                            DomainNames = new string[] { m_configuration.Application.NetworkAddress },
                            HashSizeInBits = 256,
                            LifetimeInMonths = 60,
                        };

                    try
                    {
                        // Created before the record lookup, so an unusable key file fails before
                        // any call to the authority.
                        byte[] certificateRequest = CertificateFactory.CreateRequest(certificate, requestSettings);

                            using (CertificateDirectoryClient client = new CertificateDirectoryClient(sessionContext.Session))
                        {
                            NodeId applicationId = null;
                            ApplicationRecordDataType applicationRecord = null;
                            eServerRet = GetApplicationRecord(m_configuration, client, out applicationRecord);

                            if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                            {
                                applicationId = applicationRecord.ApplicationId;

                                if (applicationRecord != null && applicationId != null)
                                {
                                    m_configuration.CertificateAuthority.RegisteredApplicationId = applicationId.ToString();

                                    // Requests the RsaSha256ApplicationCertificateType with no
                                    // specific certificate group.
                                    NodeId requestId = client.StartSigningRequest(
                                        applicationId,
                                        null,
                                        NormeTra.UaBase.ObjectTypeIds.RsaSha256ApplicationCertificateType,
                                        certificateRequest);

                                    // MethodFinishCertificateRequestAtGDS parses this value with
                                    // NodeId.Parse, so it must be set before the finish call runs.
                                    m_configuration.CertificateAuthority.RequestId = requestId.ToString();
                                    m_configuration.Move(OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpCertificateAuthority);
                                }
                                else
                                {
                                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityRegisterError;
                                }
                            }
                        }
                    }
                    catch (StatusException e)
                    {
                        // Any StatusException from building the request or from the authority
                        // calls ends here; the identity-rejected code stays separate from
                        // CertificateAuthorityRequestError.
                        if (e.StatusCode == 0x801F0000)
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_RejectedIdentityTokenError;
                        }
                        else
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityRequestError;
                        }

                        rts = e.Message;
                    }
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                if (sessionContext != null)
                {
                    if (sessionContext.Session != null)
                    {
                        if (sessionContext.Session.ConnectionStatus == NormeTra.UaClient.ServerConnectionStatus.Connected)
                        {
                            sessionContext.Session.Disconnect();
                        }
                    }
                }
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to retrieve a signed certificate and perform an instant reset of our application instance.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodFinishCertificateRequestAtGDS(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Collects the signed certificate for the pending RequestId, pairs it with the old
            // private key, stores it, removes the old certificate and switches the running
            // application and its endpoint descriptions to it. Output: [0] status, [1] message.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            SessionContext sessionContext = null;

            try
            {

                LoadTheConfiguration();

                EndpointDetails endpoint = new EndpointDetails()
                {
                    EndpointUrl = m_configuration.CertificateAuthority.EndpointUrl,
                    SecurityPolicyUri = m_configuration.CertificateAuthority.SecurityPolicyUri,
                    UserName = m_configuration.CertificateAuthority.UserName,
                    Password = m_configuration.CertificateAuthority.Password,
                };

                eServerRet = CreateContext(m_configuration, endpoint, 5000, out sessionContext, out rts);
                if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError &&
                    sessionContext != null)
                {

                    // RequestId, stored by MethodStartCertificateRequestAtGDS, identifies the
                    // pending request at the authority.
                    NodeId requestId = NormeTra.UaBase.NodeId.Parse(m_configuration.CertificateAuthority.RequestId);
                    ICertificate[] issuerCertificates = null;

                    using (CertificateDirectoryClient client = new CertificateDirectoryClient(sessionContext.Session))
                    {
                        byte[] newPrivateKey = null;

                        NodeId applicationId = null;
                        ApplicationRecordDataType applicationRecord = null;

                        eServerRet = GetApplicationRecord(m_configuration, client, out applicationRecord);

                        if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                        {
                            applicationId = applicationRecord.ApplicationId;

                            if (applicationRecord != null && applicationId != null)
                            {
                                try
                                {
                                    ICertificate newCertificate = client.FinishRequest(
                                        applicationId,
                                        requestId,
                                        -1,
                                        out newPrivateKey,
                                        out issuerCertificates);

                                    // Cleared as soon as the certificate is received, before the
                                    // store is updated.
                                    m_configuration.CertificateAuthority.RequestId = null;

                                    // The old certificate and its key are read from
                                    // PrivateKeyFilePath with an empty password.
                                    Certificate oldCertificate = new Certificate(new X509Certificate2(
                                        m_configuration.CertificateStores.PrivateKeyFilePath,
                                        String.Empty,
                                        X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable));

                                    // The returned certificate is combined with the old
                                    // certificate's private key through
                                    // CertificateFactory.Replace.
                                    ICertificate pfxCertificate = CertificateFactory.Replace(newCertificate, oldCertificate);
                                    pfxCertificate.InternalCertificate.Export(X509ContentType.Pfx, String.Empty);

                                    // Same two-level climb as MethodCreateCertificate, from the
                                    // certificate file to the store root.
                                    string storePath = FilePathUtils.GetAbsoluteFilePath(m_configuration.CertificateStores.CertificateFilePath, null);

                                    storePath = Path.GetDirectoryName(storePath);
                                    storePath = Path.GetDirectoryName(storePath);

                                    if (!Directory.Exists(storePath))
                                    {
                                        Directory.CreateDirectory(storePath);
                                    }

                                    // The new certificate is added before the old thumbprint is
                                    // removed from the same store.
                                    using (DirectoryCertificateStore store = new DirectoryCertificateStore(base.Application.SecurityProvider, storePath, false))
                                    {
                                        store.Add(pfxCertificate, true, true);
                                        store.Remove(oldCertificate.Thumbprint);
                                    }

                                    m_configuration.CertificateThumbprint = pfxCertificate.Thumbprint;
                                    pfxCertificate.StorePath = storePath;

                                    // The running application switches over, then each endpoint
                                    // description gets the new raw certificate bytes.
                                    base.Application.ChangeCertificate(oldCertificate, pfxCertificate);

                                    foreach (EndpointDescription endpointDescription in this.Application.Endpoints)
                                    {
                                        endpointDescription.ServerCertificate = pfxCertificate.GetRawData(false);
                                    }

                                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;


                                }
                                catch (StatusException se)
                                {
                                    // One specific status code maps to
                                    // CertificateNotApprovedError; any other StatusException here
                                    // maps to StatusExceptionError, and neither puts a message in
                                    // rts.
                                    if (se.StatusCode == 0x800F0000)
                                    {
                                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateNotApprovedError;
                                    }
                                    else
                                    {
                                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_StatusExceptionError;
                                    }
                                }
                            }
                            else
                            {
                                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertificateAuthorityRegisterError;
                            }
                        }
                    }
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                if (sessionContext != null)
                {
                    if (sessionContext.Session != null)
                    {
                        if (sessionContext.Session.ConnectionStatus == NormeTra.UaClient.ServerConnectionStatus.Connected)
                        {
                            sessionContext.Session.Disconnect();
                        }
                    }
                }
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to get all available server endpoints
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodGetGDSEndpointUrls(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Input: [0] discovery URL. Output: [0] status, [1] message, [2] list of
            // binary-encoded EndpointDescriptions, one byte array each. The inner catch takes
            // every exception from the discovery call, so the outer handlers see only failures
            // from reading the input, creating Discovery or disposing it.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            try
            {

                string discoveryServerChoice = inputArguments[0].ToString();

                List<byte[]> endpointList = new List<byte[]>();

                NormeTra.UaClient.Discovery discovery = new NormeTra.UaClient.Discovery();

                List<EndpointDescription> endpoints = null;
                try { 
                    endpoints = discovery.GetEndpoints(
                        discoveryServerChoice,
                        null,
                        null,
                        new NormeTra.UaClient.RequestSettings() { OperationTimeout = 5000 });

                    if (endpoints != null)
                    {
                        NormeTra.UaBase.BinaryEncoder encoder = null;
                        foreach (EndpointDescription endpoint in endpoints)
                        {
                            // A new encoder per endpoint, so each entry holds exactly one
                            // description encoded with the server's MessageContext.
                            encoder = new NormeTra.UaBase.BinaryEncoder(base.MessageContext);
                            endpoint.Encode(encoder);
                            endpointList.Add(encoder.CloseAndReturnBuffer());
                        }
                    }

                    // Written only when GetEndpoints succeeds; on failure slot 2 keeps whatever
                    // the caller supplied.
                    outputArguments[2] = new Variant(endpointList);

                }
                catch (Exception ex)
                {
                    // One specific HResult maps to AddressSpaceInvalidError without a message;
                    // every other exception becomes ExceptionError with its message, and neither
                    // is logged.
                    if (ex.HResult == -2146232832)
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_AddressSpaceInvalidError;
                    else
                    {
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                        rts = ex.Message;
                    }
                }
                finally
                {
                    discovery.Dispose();
                }


                return;

            }
            catch (NormeTra.UaBase.StatusException e)
            {
                if (e.StatusCode == 0x800B0000)  // BadServiceUnsupported
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_MethodNotSupportedError;
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_StatusExceptionError;
                    rts = e.Message;
                }
            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Input: [0] discovery server URL. Output: [0] status, [1] message, [2] discovery URLs.
        /// Pages through FindServersOnNetwork 100 records at a time and keeps servers whose
        /// capabilities contain "NA" or "GDS".
        /// </summary>
        public void MethodFindGDServers(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            try
            {

                string endPointChoice = inputArguments[0].ToString();

                List<string> serverCapabilities = new List<string>();
                serverCapabilities.Add("GDS");

                List<string> endpointList = new List<string>();

                NormeTra.UaClient.Discovery discovery = new NormeTra.UaClient.Discovery();

                uint startingRecordId = 0;
                // A lastCounterResetTime later than this value means the record numbering changed
                // during the scan, so the collected URLs are cleared and paging restarts from
                // record 0.
                DateTime minLastCounterResetTime = DateTime.UtcNow;

                while (true)
                {
                    DateTime lastCounterResetTime;
                        List<ServerOnNetwork> servers = discovery.FindServersOnNetwork(
                        endPointChoice,
                        startingRecordId,
                        100,
                        serverCapabilities,
                        new NormeTra.UaClient.RequestSettings() { OperationTimeout = 5000 },
                        out lastCounterResetTime);

                    // check if restart is required.
                    if (lastCounterResetTime > minLastCounterResetTime)
                        {
                            startingRecordId = 0;
                            minLastCounterResetTime = DateTime.UtcNow;
                            endpointList.Clear();
                            continue;
                        }

                        // An empty page ends the scan.
                        if (servers.Count == 0)
                            break;

                        foreach (ServerOnNetwork server in servers)
                        {
                            bool isGdsNode = server.ServerCapabilities.Contains("NA");

                            if (!isGdsNode && serverCapabilities != null)
                            {
                                foreach (string capability in serverCapabilities)
                                {
                                    if (server.ServerCapabilities.Contains(capability))
                                    {
                                        isGdsNode = true;
                                        break;
                                    }
                                }
                            }

                            if (isGdsNode)
                            {
                                endpointList.Add(server.DiscoveryUrl);
                            }
                        }

                        // The next page starts after the last record returned, e.g. a page ending
                        // at RecordId 99 continues from 100.
                        startingRecordId = servers[servers.Count - 1].RecordId + 1;
                    }

                outputArguments[2] = new Variant(endpointList);
                discovery.Dispose();

                return;

            }
            catch (NormeTra.UaBase.StatusException se)
            {
                if (se.StatusCode == 0x800B0000)  // BadServiceUnsupported
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_MethodNotSupportedError;
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_StatusExceptionError;
                    rts = se.Message;
                }
            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to get a list of all certs in a given store
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodGetCertsFromStore(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] store id. Output: [0] status, [1] message, [2] raw certificates, [3] CRL
            // presence per certificate, [4] validation status code per certificate, all in the
            // same order.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            List<byte[]> certsList = new List<byte[]>();
            List<bool> crlsList = new List<bool>();
            List<UInt32> verifyList = new List<UInt32>();

            try
            {

                LoadTheConfiguration();

                OPCUAClassLibrary.CCertificateStore.EStoreId storeId = (OPCUAClassLibrary.CCertificateStore.EStoreId)inputArguments[0].ToUInt32();
             
                string storePath = string.Empty;

                eServerRet = this.GetStorePathFromId(storeId, out rts, ref storePath);
                if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                {
                    // The store folder and its certs and crl subfolders are created if missing, so
                    // a new store lists as empty rather than failing.
                    if (!Directory.Exists(storePath)) Directory.CreateDirectory(storePath);

                    string path = Path.Combine(storePath, "certs");
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                    path = Path.Combine(storePath, "crl");
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                    OPCUAClassLibrary.CCertificateStore store = new OPCUAClassLibrary.CCertificateStore(storePath);

                    bool hasCrls = false;
                    NormeTra.UaBase.StatusCode validCert;

                    // Each certificate is validated with ignoreTrust true, so being absent from
                    // the trusted store alone does not make its code non-Good.
                    foreach (X509Certificate2 cert in store.Enumerate())
                    {
                        certsList.Add(cert.RawData);

                        // A failure in either helper stops the loop; the lists are then not sent
                        // and only the status and message are returned.
                        eServerRet = this.HasCertificateCrls(cert, out rts, out hasCrls);
                        if (eServerRet != OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                        {
                            break;
                        }
                        crlsList.Add(hasCrls);

                        eServerRet = this.ValidateCertificate(cert, true, out rts, out validCert);
                        if (eServerRet != OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                        {
                            break;
                        }
                        verifyList.Add(validCert.Code);
                    }

                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                    {
                        outputArguments[2] = new Variant(certsList);
                        outputArguments[3] = new Variant(crlsList);
                        outputArguments[4] = new Variant(verifyList);
                    }
                }
                else
                {
                    // Replaces the status from GetStorePathFromId whenever it was not NoError.
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_InvalidStoreIDError;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to Save a cert to one of the server's stores
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodSaveCertToStore(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] DER bytes, [1] target store id. Output: [0] status, [1] message. Writes
            // the certificate as <thumbprint>.der into the store's certs subfolder, replacing a
            // file with the same thumbprint.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            try
            {

                LoadTheConfiguration();

                X509Certificate2 cert = new X509Certificate2(inputArguments[0].ToByteString());
                if (cert != null)
                {
                    OPCUAClassLibrary.CCertificateStore.EStoreId eStore = (OPCUAClassLibrary.CCertificateStore.EStoreId)inputArguments[1].ToUInt32();

                    string storePath = string.Empty;

                    eServerRet = this.GetStorePathFromId(eStore, out rts, ref storePath);
                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                    {
                        // Added certs directory to path.
                        storePath = Environment.ExpandEnvironmentVariables(storePath);
                        // e.g. a store at %SVC%\pki\trusted is expanded and becomes
                        // ...\pki\trusted\certs; SaveCertToFile needs that folder to exist
                        // already.
                        storePath = Path.Combine(storePath, "certs");

                        if (!string.IsNullOrEmpty(storePath))
                        {
                            eServerRet = this.SaveCertToFile(storePath, cert, out rts);
                        }
                        else
                        {
                            eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_StorePathEmptyError;
                        }
                    }
                    else
                    {
                        eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_InvalidStoreIDError;
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertInvalidError;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to move a cert from one store to another store
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodMoveCertFromTo(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] DER bytes, [1] source store id, [2] target store id. Writes the
            // certificate into the target's certs folder, copies its CRLs from the source store
            // root to the target store root, then removes it from the source; each step runs only
            // if the one before returned NoError.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            try
            {

                LoadTheConfiguration();

                X509Certificate2 cert = new X509Certificate2(inputArguments[0].ToByteString());
                if (cert != null)
                {
                    OPCUAClassLibrary.CCertificateStore.EStoreId eStoreFrom = (OPCUAClassLibrary.CCertificateStore.EStoreId)inputArguments[1].ToUInt32();
                    OPCUAClassLibrary.CCertificateStore.EStoreId eStoreTo = (OPCUAClassLibrary.CCertificateStore.EStoreId)inputArguments[2].ToUInt32();

                    string storePathFrom = string.Empty;
                    string storePathTo = string.Empty;

                    eServerRet = this.GetStorePathFromId(eStoreFrom, out rts, ref storePathFrom);
                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                    {
                        // Added certs directory to path.
                        storePathFrom = Environment.ExpandEnvironmentVariables(storePathFrom);
                        storePathFrom = Path.Combine(storePathFrom, "certs");

                        eServerRet = this.GetStorePathFromId(eStoreTo, out rts, ref storePathTo);
                        if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                        {
                            // Added certs directory to path.
                            storePathTo = Environment.ExpandEnvironmentVariables(storePathTo);
                            storePathTo = Path.Combine(storePathTo, "certs");

                            eServerRet = this.SaveCertToFile(storePathTo, cert, out rts);
                            if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                            {

                                // GetDirectoryName strips the trailing certs segment, so the CRLs
                                // are copied between the store roots.
                                eServerRet = CopyCrls(cert, Path.GetDirectoryName(storePathFrom), Path.GetDirectoryName(storePathTo), false, out rts);

                                if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                                {
                                    // Cuts the path just after the separator before \certs, e.g.
                                    // C:\pki\trusted\certs gives C:\pki\trusted\, the store root
                                    // RemoveCertFromPath expects.
                                    storePathFrom = storePathFrom.Substring(0, storePathFrom.IndexOf(Path.DirectorySeparatorChar + "certs") + 1);

                                    eServerRet = RemoveCertFromPath(storePathFrom, cert.Thumbprint, out rts);
                                }
                            }
                        }
                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertInvalidError;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to handle the removal of a certificate from a specified store.
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodRemoveCertFrom(
            IList<Variant> inputArguments,
            List<Variant> outputArguments)
        {
            // Input: [0] DER bytes, [1] store id. Removes by thumbprint from the store root,
            // without appending certs as the save and move handlers do.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            try
            {

                LoadTheConfiguration();

                X509Certificate2 cert = new X509Certificate2(inputArguments[0].ToByteString());
                if (cert != null)
                {
                    OPCUAClassLibrary.CCertificateStore.EStoreId eStoreFrom = (OPCUAClassLibrary.CCertificateStore.EStoreId)inputArguments[1].ToUInt32();

                    string storePath = string.Empty;

                    eServerRet = this.GetStorePathFromId(eStoreFrom, out rts, ref storePath);
                    if (eServerRet == OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                    {
                        storePath = Environment.ExpandEnvironmentVariables(storePath);

                        eServerRet = RemoveCertFromPath(storePath, cert.Thumbprint, out rts);

                    }
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_CertInvalidError;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }

        /// <summary>
        /// Method to test the can connect to an endpoint or not
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="outputArguments"></param>
        public void MethodTestEndpoint(
                IList<Variant> inputArguments,
                List<Variant> outputArguments)
        {
            // Input: [0] endpoint URL, [1] security policy URI, [2] user name, [3] password.
            // Output: [0] status, [1] message. Success means CreateContext connected; the session
            // is disconnected again in the finally block.
            OPCUAClassLibrary.OPCUAErrors.EServerStatusCode eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_NoError;
            string rts = string.Empty;

            SessionContext sessionContext = null;

            try
            {

                LoadTheConfiguration();

                string sEndPointUrl = inputArguments[0].ToString();
                string sSecurityPolicyUri = inputArguments[1].ToString();
                string sUser = inputArguments[2].ToString();
                string sPass = inputArguments[3].ToString();

                // URL and policy must both be non-empty, so the preferred-security path of
                // CreateContext is not reached from here; an empty user name connects without a
                // user identity.
                if ((!string.IsNullOrEmpty(sSecurityPolicyUri)) &&
                    (!string.IsNullOrEmpty(sEndPointUrl)))
                {
                    EndpointDetails endpoint = new EndpointDetails()
                    {
                        EndpointUrl = sEndPointUrl,
                        SecurityPolicyUri = sSecurityPolicyUri,
                        UserName = sUser,
                        Password = sPass
                    };

                    eServerRet = this.CreateContext(m_configuration, endpoint, 5000, out sessionContext, out rts);
  
                }
                else
                {
                    eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_BadParameterError; ;
                }

                return;

            }
            catch (Exception e)
            {
                ourServerThread.Logger.LogException(e);
                eServerRet = OPCUAClassLibrary.OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError;
                rts = e.Message;
            }
            finally
            {
                if (sessionContext != null)
                {
                    if (sessionContext.Session != null)
                    {
                        if (sessionContext.Session.ConnectionStatus == NormeTra.UaClient.ServerConnectionStatus.Connected)
                        {
                            sessionContext.Session.Disconnect();
                        }
                    }
                }
                outputArguments[0] = new Variant((UInt32)eServerRet);
                outputArguments[1] = new Variant(rts);
            }
        }
    }
}
