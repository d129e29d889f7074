// Stand-in for the OPC UA stack base library: ApplicationInstance and its settings file.
// The settings file is plain XML (XmlSerializer of ApplicationSettings): application name and URI,
// endpoint URLs (their port is where the server listens), security profiles, the application
// certificate and the trusted/issuer/rejected store folders, and extension sections
// (ServerSettings, TraceSettings, ...) that the callers read with Get<T>/GetConfigurationExtension<T>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace NormeTra.UaBase
{
    /// <summary>A security profile offered by the endpoints.</summary>
    public class SecurityProfile
    {
        [XmlAttribute] public string ProfileUri { get; set; }
        [XmlAttribute] public bool Enabled { get; set; }
    }

    /// <summary>Where a certificate lives.</summary>
    public class CertificateSettings
    {
        [XmlAttribute] public string StoreType { get; set; } = "Directory";
        [XmlAttribute] public string StorePath { get; set; }
        [XmlAttribute] public string SubjectName { get; set; }
        [XmlAttribute] public string Thumbprint { get; set; }
    }

    /// <summary>One extension section of the settings file.</summary>
    public class ExtensionSection
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAnyElement] public XmlElement Value { get; set; }
    }

    /// <summary>The contents of the settings file.</summary>
    [XmlRoot("ApplicationSettings")]
    public class ApplicationSettings
    {
        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public string ProductName { get; set; }
        public string ProductUri { get; set; }
        public ApplicationType ApplicationType { get; set; } = ApplicationType.Server;
        [XmlArrayItem("Url")] public List<string> BaseAddresses { get; set; } = new List<string>();
        public List<SecurityProfile> SecurityProfiles { get; set; } = new List<SecurityProfile>();
        public CertificateSettings ApplicationCertificate { get; set; } = new CertificateSettings();
        public string TrustedCertificateStore { get; set; }
        public string IssuerCertificateStore { get; set; }
        public string RejectedCertificateStore { get; set; }
        public List<ExtensionSection> Extensions { get; set; } = new List<ExtensionSection>();

        [XmlIgnore] public string FilePath { get; set; }

        public static ApplicationSettings Load(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                ApplicationSettings settings = (ApplicationSettings)new XmlSerializer(typeof(ApplicationSettings)).Deserialize(stream);
                settings.FilePath = filePath;
                return settings;
            }
        }

        public void Save()
        {
            if (String.IsNullOrEmpty(FilePath)) throw new StatusException(StatusCodes.BadConfigurationError, "The settings file is not known.");
            string folder = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(FilePath)) new XmlSerializer(typeof(ApplicationSettings)).Serialize(stream, this);
        }

        /// <summary>Returns the extension section of type T, or a new T when the file has none.</summary>
        public T Get<T>() where T : class, new() => Get<T>(true, null);

        public T Get<T>(bool createDefault, string name) where T : class, new()
        {
            string key = name ?? typeof(T).Name;
            ExtensionSection section = Extensions.Find(e => e.Name == key);
            if (section?.Value != null)
            {
                using (XmlNodeReader reader = new XmlNodeReader(section.Value))
                    return (T)new XmlSerializer(typeof(T), new XmlRootAttribute(section.Value.LocalName)).Deserialize(reader);
            }
            return createDefault ? new T() : null;
        }

        public void Set<T>(T value) where T : class => Set(value, null);

        public void Set<T>(T value, string name) where T : class
        {
            string key = name ?? typeof(T).Name;
            Extensions.RemoveAll(e => e.Name == key);
            if (value == null) return;
            XmlDocument document = new XmlDocument();
            using (XmlWriter writer = document.CreateNavigator().AppendChild())
                new XmlSerializer(typeof(T), new XmlRootAttribute(typeof(T).Name)).Serialize(writer, value);
            Extensions.Add(new ExtensionSection { Name = key, Value = document.DocumentElement });
        }
    }

    /// <summary>A certificate group of the application (the default application group and its types).</summary>
    public class CertificateGroup
    {
        /// <summary>One certificate type of the group.</summary>
        public class CertificateType
        {
            public NodeId Id { get; set; }
            public string StorePath { get; set; }
            public string SubjectName { get; set; }
            public string Thumbprint { get; set; }
            public IList<string> Domains { get; set; } = new List<string>();
            public string PublicKeyAlgorithm { get; set; } = "RSA";
            public string HashAlgorithm { get; set; } = "SHA256";
        }

        public string Name { get; set; }
        public NodeId Id { get; set; }
        public List<CertificateType> CertificateTypes { get; set; } = new List<CertificateType>();
        public string TrustedStoreLocation { get; set; }
        public string IssuersStoreLocation { get; set; }
    }

    /// <summary>Arguments of the MissingApplicationCertificate event.</summary>
    public class CreateCertificateEventArgs : EventArgs
    {
        public ApplicationInstanceBase Application { get; set; }
        public CertificateSettings Settings { get; set; }
        public bool Silent { get; set; }
        public ICertificate NewCertificate { get; set; }
        public bool UpdateConfiguration { get; set; }
    }

    /// <summary>The application that hosts a server: its settings, endpoints, certificate and stores.</summary>
    public class ApplicationInstanceBase
    {
        private ICertificateStore m_trusted, m_issuers, m_rejected;

        public ApplicationInstanceBase()
        {
            SecurityProvider = new DefaultSecurityProvider();
            CertificateValidator = new CertificateValidator(this);
            CertificateValidator.UntrustedCertificate += (s, e) => UntrustedCertificate?.Invoke(this, e);
        }

        public ApplicationSettings ApplicationSettings { get; protected set; } = new ApplicationSettings();
        public ISecurityProvider SecurityProvider { get; }
        public CertificateValidator CertificateValidator { get; }
        public ICertificate ApplicationCertificate { get; set; }
        public List<EndpointDescription> Endpoints { get; } = new List<EndpointDescription>();
        public List<CertificateGroup> CertificateGroups { get; } = new List<CertificateGroup>();
        public bool AutoCreateCertificate { get; set; }
        public bool NoAutoStartService { get; set; }
        public ServerBase Server { get; protected set; }

        public string ConfigurationFilePath { get; set; }
        public string ApplicationName { get => ApplicationSettings.ApplicationName; set => ApplicationSettings.ApplicationName = value; }
        public string ApplicationUri { get => ApplicationSettings.ApplicationUri; set => ApplicationSettings.ApplicationUri = value; }
        public string ProductUri { get => ApplicationSettings.ProductUri; set => ApplicationSettings.ProductUri = value; }
        public string ProductName { get => ApplicationSettings.ProductName; set => ApplicationSettings.ProductName = value; }
        public ApplicationType ApplicationType => ApplicationSettings.ApplicationType;
        public string ApplicationUriFromCertificate => ApplicationCertificate?.ApplicationUri;

        public ICertificateStore TrustedStore { get => m_trusted ?? (m_trusted = Store(ApplicationSettings.TrustedCertificateStore)); set => m_trusted = value; }
        public ICertificateStore IssuerStore { get => m_issuers ?? (m_issuers = Store(ApplicationSettings.IssuerCertificateStore)); set => m_issuers = value; }
        public ICertificateStore RejectedStore { get => m_rejected ?? (m_rejected = Store(ApplicationSettings.RejectedCertificateStore)); set => m_rejected = value; }

        private ICertificateStore Store(string path) => String.IsNullOrEmpty(path) ? null : new DirectoryCertificateStore(SecurityProvider, path, true);

        public event EventHandler<CreateCertificateEventArgs> MissingApplicationCertificate;
        public event EventHandler ConfigurationChanged;
        public event EventHandler<UntrustedCertificateEventArgs> UntrustedCertificate;

        /// <summary>The default settings file: the entry program's name + ".Config.xml" beside it.</summary>
        public static string DefaultConfigurationFilePath()
        {
            string exe = System.Reflection.Assembly.GetEntryAssembly()?.Location;
            string name = String.IsNullOrEmpty(exe) ? "Application" : Path.GetFileNameWithoutExtension(exe);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".Config.xml");
        }

        /// <summary>Loads the settings file.</summary>
        public void LoadConfiguration(bool throwOnError, bool updateFromFile)
        {
            string path = ConfigurationFilePath ?? DefaultConfigurationFilePath();
            try
            {
                ApplicationSettings = ApplicationSettings.Load(path);
                ConfigurationFilePath = path;
                m_trusted = m_issuers = m_rejected = null;
            }
            catch (Exception e) when (!(e is StatusException))
            {
                if (throwOnError) throw new StatusException(e, StatusCodes.BadConfigurationError, "Could not load the settings file " + path + ": " + e.Message);
            }
        }

        public void LoadConfiguration(string filePath)
        {
            ConfigurationFilePath = filePath;
            LoadConfiguration(true, true);
        }

        /// <summary>Saves the settings file.</summary>
        public void SaveConfiguration(bool raiseEvent)
        {
            if (ApplicationSettings.FilePath == null) ApplicationSettings.FilePath = ConfigurationFilePath ?? DefaultConfigurationFilePath();
            ApplicationSettings.Save();
            if (raiseEvent) ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        public T GetConfigurationExtension<T>(bool createDefault, string name) where T : class, new() => ApplicationSettings.Get<T>(createDefault, name);

        /// <summary>Replaces the application certificate (saved into the own store) and updates the settings.</summary>
        public void ChangeCertificate(ICertificate oldCertificate, ICertificate newCertificate)
        {
            string storePath = ApplicationSettings.ApplicationCertificate.StorePath;
            using (DirectoryCertificateStore store = new DirectoryCertificateStore(SecurityProvider, storePath, false))
            {
                if (oldCertificate != null) store.Remove(oldCertificate.Thumbprint);
                store.Add(newCertificate);
            }
            ApplicationCertificate = newCertificate;
            ApplicationSettings.ApplicationCertificate.Thumbprint = newCertificate.Thumbprint;
            ApplicationSettings.ApplicationCertificate.SubjectName = newCertificate.SubjectName;
            UpdateCertificateGroups();
            SaveConfiguration(true);
        }

        /// <summary>Loads the application certificate; a missing one is created (event handler or factory) and saved.</summary>
        protected void EnsureApplicationCertificate()
        {
            CertificateSettings settings = ApplicationSettings.ApplicationCertificate ?? (ApplicationSettings.ApplicationCertificate = new CertificateSettings());
            if (String.IsNullOrEmpty(settings.StorePath)) settings.StorePath = "pki/own";
            using (DirectoryCertificateStore store = new DirectoryCertificateStore(SecurityProvider, settings.StorePath, false))
            {
                IList<ICertificate> all = store.Enumerate();
                ApplicationCertificate = all.FirstOrDefault(c => !String.IsNullOrEmpty(settings.Thumbprint) && String.Equals(c.Thumbprint, settings.Thumbprint, StringComparison.OrdinalIgnoreCase))
                    ?? all.FirstOrDefault(c => c.HasPrivateKey && !String.IsNullOrEmpty(settings.SubjectName) && SecurityUtils.CompareDistinguishedName(c.SubjectName, settings.SubjectName));
            }
            if (ApplicationCertificate != null) return;

            CreateCertificateEventArgs e = new CreateCertificateEventArgs { Application = this, Settings = settings };
            MissingApplicationCertificate?.Invoke(this, e);
            if (e.NewCertificate == null && AutoCreateCertificate)
            {
                using (ICertificateFactory factory = SecurityProvider.CreateCertificateFactory())
                {
                    e.NewCertificate = factory.CreateCertificate(settings.StorePath, new CreateCertificateSettings
                    {
                        ApplicationUri = ApplicationUri, CommonName = ApplicationName, DomainNames = new[] { Dns.GetHostName(), "localhost" }
                    });
                }
                e.UpdateConfiguration = true;
            }
            if (e.NewCertificate == null) throw new StatusException(StatusCodes.BadConfigurationError, "The application certificate is missing.");
            ApplicationCertificate = e.NewCertificate;
            if (e.UpdateConfiguration)
            {
                settings.Thumbprint = e.NewCertificate.Thumbprint;
                settings.SubjectName = e.NewCertificate.SubjectName;
                SaveConfiguration(false);
            }
        }

        /// <summary>Builds one endpoint per base address and enabled security profile.</summary>
        protected void BuildEndpoints()
        {
            Endpoints.Clear();
            ApplicationDescription server = new ApplicationDescription
            {
                ApplicationUri = ApplicationUri, ProductUri = ProductUri, ApplicationName = new LocalizedText(ApplicationName),
                ApplicationType = ApplicationType, DiscoveryUrls = new StringCollection(ApplicationSettings.BaseAddresses)
            };
            List<SecurityProfile> profiles = ApplicationSettings.SecurityProfiles.Where(p => p.Enabled).ToList();
            if (profiles.Count == 0) profiles.Add(new SecurityProfile { ProfileUri = SecurityPolicies.None, Enabled = true });
            foreach (string url in ApplicationSettings.BaseAddresses)
            {
                foreach (SecurityProfile profile in profiles)
                {
                    Endpoints.Add(new EndpointDescription
                    {
                        EndpointUrl = url,
                        Server = server,
                        ServerCertificate = ApplicationCertificate?.GetRawData(),
                        SecurityPolicyUri = profile.ProfileUri,
                        SecurityMode = profile.ProfileUri == SecurityPolicies.None ? MessageSecurityMode.None : MessageSecurityMode.SignAndEncrypt,
                        TransportProfileUri = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary",
                        UserIdentityTokens = new UserTokenPolicyCollection
                        {
                            new UserTokenPolicy { PolicyId = "Anonymous", TokenType = UserTokenType.Anonymous },
                            new UserTokenPolicy { PolicyId = "UserName", TokenType = UserTokenType.UserName },
                            new UserTokenPolicy { PolicyId = "Certificate", TokenType = UserTokenType.Certificate }
                        },
                        SecurityLevel = (byte)(profile.ProfileUri == SecurityPolicies.None ? 0 : 1)
                    });
                }
            }
        }

        /// <summary>The default application certificate group from the settings.</summary>
        protected void UpdateCertificateGroups()
        {
            CertificateGroups.Clear();
            CertificateGroup group = new CertificateGroup
            {
                Name = "DefaultApplicationGroup",
                Id = ObjectIds.ServerConfiguration_CertificateGroups_DefaultApplicationGroup,
                TrustedStoreLocation = ApplicationSettings.TrustedCertificateStore,
                IssuersStoreLocation = ApplicationSettings.IssuerCertificateStore
            };
            group.CertificateTypes.Add(new CertificateGroup.CertificateType
            {
                Id = ObjectTypeIds.RsaSha256ApplicationCertificateType,
                StorePath = ApplicationSettings.ApplicationCertificate.StorePath,
                SubjectName = ApplicationCertificate?.SubjectName ?? ApplicationSettings.ApplicationCertificate.SubjectName,
                Thumbprint = ApplicationCertificate?.Thumbprint ?? ApplicationSettings.ApplicationCertificate.Thumbprint,
                Domains = ApplicationCertificate?.DomainNames ?? new List<string>()
            });
            CertificateGroups.Add(group);
        }

        /// <summary>Good when the server listens on the endpoint's port, else BadServerHalted / BadNotConnected.</summary>
        public StatusCode GetEndpointStatus(EndpointDescription endpoint)
        {
            if (Server == null || !Server.IsRunning) return StatusCodes.BadServerHalted;
            try
            {
                using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient())
                {
                    client.Connect(System.Net.IPAddress.Loopback, TransportFrame.GetPort(endpoint.EndpointUrl));
                    return StatusCodes.Good;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                return StatusCodes.BadNotConnected;
            }
        }

        /// <summary>Loads the settings (if not done), makes sure the certificate exists, builds the endpoints and starts the server.</summary>
        public void Start(ServerBase server, object callback, object callbackData, bool background)
        {
            if (server == null) throw new ArgumentNullException(nameof(server));
            if (ApplicationSettings.FilePath == null) LoadConfiguration(true, true);
            EnsureApplicationCertificate();
            UpdateCertificateGroups();
            BuildEndpoints();
            Server = server;
            server.Start(this);
        }

        /// <summary>Starts a server whose certificate the caller has set already.</summary>
        public void StartWithoutCertificateCheck(ServerBase server)
        {
            UpdateCertificateGroups();
            BuildEndpoints();
            Server = server;
            server.Start(this);
        }

        /// <summary>Stops the server.</summary>
        public void Stop()
        {
            Server?.Stop();
        }
    }

    /// <summary>The process-wide application instance.</summary>
    public class ApplicationInstance : ApplicationInstanceBase
    {
        private static ApplicationInstance s_default;

        public ApplicationInstance()
        {
            if (s_default == null) s_default = this;
        }

        public static ApplicationInstance Default
        {
            get => s_default ?? (s_default = new ApplicationInstance());
            set => s_default = value;
        }
    }
}
