/*
 * Builds editable copies of the server's settings groups from the application instance's
 * ApplicationSettings, lets each writable group property be set by name from a method argument,
 * and writes the groups back on request. Every group except CertificateStores copies its values at
 * construction, so later edits stay in the groups until Move copies one group into the shared
 * ApplicationSettings object. Save moves the requested group plus every group whose IsDirty flag
 * is set, writes the settings through SaveConfiguration and then clears the flags.
 * CertificateStores only reports folders and file paths derived from the settings, and Move has no
 * branch for it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using NormeTra.UaBase;
using OPCUAClassLibrary;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// The server's own settings as the configuration GUI edits them (GetPropertyData /
    /// SetPropertyData / SaveConfiguration): groups read from the application's settings file
    /// (ApplicationInstance.ApplicationSettings). Changes stay in the groups until Move copies a
    /// group into the application's settings and Save also writes the settings file.
    /// </summary>
    public class CApplicationConfiguration
    {
        /// <summary>
        /// These URIs are the keys that CSecurityGroup matches against SecurityProfile.ProfileUri
        /// when it reads and writes the enabled flags.
        /// </summary>
        public const string SecurityPolicyNone = "http://opcfoundation.org/UA/SecurityPolicy#None";
        public const string SecurityPolicyBasic128Rsa15 = "http://opcfoundation.org/UA/SecurityPolicy#Basic128Rsa15";
        public const string SecurityPolicyBasic256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";
        public const string SecurityPolicyBasic256Sha256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256";
        public const string SecurityPolicyAes128Sha256RsaOaep = "http://opcfoundation.org/UA/SecurityPolicy#Aes128_Sha256_RsaOaep";
        public const string SecurityPolicyAes256Sha256RsaPss = "http://opcfoundation.org/UA/SecurityPolicy#Aes256_Sha256_RsaPss";

        private readonly ApplicationInstanceBase m_application;

        /// <summary>
        /// Each group snapshots the settings here, so changes made to ApplicationSettings after
        /// construction are not seen by the groups' plain properties; only the computed properties
        /// and CertificateThumbprint read the settings live.
        /// </summary>
        public CApplicationConfiguration(ApplicationInstanceBase application)
        {
            m_application = application;
            ApplicationSettings settings = application.ApplicationSettings;
            Application = new CApplicationGroup(application);
            Security = new CSecurityGroup(settings);
            CertificateStores = new CCertificateStoreSettings(application);
            CertificateAuthority = settings.Get<CCertificateAuthorityGroup>(true, CCertificateAuthorityGroup.SectionName);
        }

        public CApplicationGroup Application { get; private set; }

        public CSecurityGroup Security { get; private set; }

        public CCertificateStoreSettings CertificateStores { get; private set; }

        public CCertificateAuthorityGroup CertificateAuthority { get; private set; }

        /// <summary>
        /// True after a property was changed through SetPropertyValue and not yet saved.
        /// </summary>
        public bool IsDirty
        {
            // CertificateStores is not part of this flag, so its state never makes the
            // configuration count as changed.
            get { return Application.IsDirty || Security.IsDirty || CertificateAuthority.IsDirty; }
        }

        /// <summary>
        /// Thumbprint of the application certificate in the settings.
        /// </summary>
        public string CertificateThumbprint
        {
            // Unlike the group properties, this value is not buffered: a set changes the shared
            // settings object at once and reaches the file at the next Save.
            get { return m_application.ApplicationSettings.ApplicationCertificate.Thumbprint; }
            set { m_application.ApplicationSettings.ApplicationCertificate.Thumbprint = value; }
        }

        /// <summary>
        /// Copies the values of a group into the application's settings (not yet to the file).
        /// </summary>
        public void Move(EUAConfigPropertiesGroupId group)
        {
            // Ids with no case here (GrpCertificateStores, GrpServerCertificate) copy nothing, and
            // Move leaves the IsDirty flags untouched.
            ApplicationSettings settings = m_application.ApplicationSettings;
            switch (group)
            {
                case EUAConfigPropertiesGroupId.GrpApplication:
                    Application.CopyTo(settings);
                    break;
                case EUAConfigPropertiesGroupId.GrpSecurity:
                    Security.CopyTo(settings);
                    break;
                case EUAConfigPropertiesGroupId.GrpCertificateAuthority:
                    settings.Set(CertificateAuthority, CCertificateAuthorityGroup.SectionName);
                    break;
            }
        }

        /// <summary>
        /// Copies a group, and every other group changed meanwhile, into the application's
        /// settings and writes the settings file (the server drops this copy after a save, so a
        /// changed group left out would lose its changes).
        /// </summary>
        public void Save(EUAConfigPropertiesGroupId group)
        {
            // The requested group is moved even when it is clean; a group that is both requested
            // and dirty is simply copied twice with the same values.
            Move(group);
            if (Application.IsDirty) Move(EUAConfigPropertiesGroupId.GrpApplication);
            if (Security.IsDirty) Move(EUAConfigPropertiesGroupId.GrpSecurity);
            if (CertificateAuthority.IsDirty) Move(EUAConfigPropertiesGroupId.GrpCertificateAuthority);
            // The flags are cleared only after this call returns, so if writing throws, the groups
            // stay dirty and a later Save copies them again.
            m_application.SaveConfiguration(false);
            Application.IsDirty = Security.IsDirty = CertificateAuthority.IsDirty = false;
        }

        /// <summary>
        /// Base of the groups: sets a writable property by its name from a method argument,
        /// converted to the property's type; a missing, read-only or unconvertible value fails.
        /// </summary>
        public abstract class CGroupBase
        {
            [System.Xml.Serialization.XmlIgnore]
            public bool IsDirty { get; set; }

            public CPropValue.EMethodStatus SetPropertyValue(string propName, IcsDrvPropValueDataType propVal)
            {
                // The lookup is case-sensitive and also finds the inherited IsDirty, which is
                // excluded by name below; computed properties without a setter, such as
                // EndpointUrl or ApplicationType, fail through CanWrite.
                PropertyInfo property = GetType().GetProperty(propName, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite || property.Name == "IsDirty" || propVal == null)
                {
                    return CPropValue.EMethodStatus.ibEResultFailure;
                }
                try
                {
                    // A Variant.Null argument yields null here, which only reference-type
                    // properties accept.
                    object value = propVal.Value.Value;
                    if (value != null && !property.PropertyType.IsInstanceOfType(value))
                    {
                        // Conversion goes through IConvertible with the invariant culture, so for
                        // Port an Int32 4841 or the string "4841" both become the ushort 4841,
                        // while 70000 throws an OverflowException and a non-convertible object
                        // throws an InvalidCastException, both ending in the catch below.
                        value = Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // For a string property, null passes this check and clears the value.
                    if (value == null && property.PropertyType.IsValueType)
                    {
                        return CPropValue.EMethodStatus.ibEResultFailure;
                    }
                    property.SetValue(this, value, null);
                    // IsDirty is set only after the setter succeeded, so a failed call leaves the
                    // group's flag as it was.
                    IsDirty = true;
                    return CPropValue.EMethodStatus.ibEResultSuccess;
                }
                catch (Exception)
                {
                    return CPropValue.EMethodStatus.ibEResultFailure;
                }
            }
        }

        /// <summary>
        /// Application description and the endpoint (first base address of the settings).
        /// </summary>
        public class CApplicationGroup : CGroupBase
        {
            private readonly ApplicationInstanceBase m_application;

            public CApplicationGroup(ApplicationInstanceBase application)
            {
                m_application = application;
                ApplicationSettings settings = application.ApplicationSettings;
                ApplicationName = settings.ApplicationName;
                ApplicationUriFromAppConfig = settings.ApplicationUri;
                ProductName = settings.ProductName;
                ProductUri = settings.ProductUri;
                NetworkAddress = "localhost";
                Port = 4840;
                Uri url;
                if (settings.BaseAddresses.Count > 0 && Uri.TryCreate(settings.BaseAddresses[0], UriKind.Absolute, out url))
                {
                    NetworkAddress = url.Host;
                    if (url.Port > 0)
                    {
                        // Uri ports lie within 0..65535, so the cast cannot overflow.
                        Port = (ushort)url.Port;
                    }
                }
            }

            public string ApplicationName { get; set; }

            public ApplicationType ApplicationType
            {
                get { return m_application.ApplicationType; }
            }

            /// <summary>
            /// Application URI of the settings file.
            /// </summary>
            public string ApplicationUriFromAppConfig { get; set; }

            /// <summary>
            /// Application URI in the application certificate.
            /// </summary>
            public string ApplicationUriFromCertificate
            {
                get { return m_application.ApplicationUriFromCertificate; }
            }

            public string NetworkAddress { get; set; }

            public ushort Port { get; set; }

            /// <summary>
            /// Only scheme, host and port are rebuilt; a path the first base address had is not
            /// carried into the URL that CopyTo writes back.
            /// </summary>
            public string EndpointUrl
            {
                get { return String.Format("opc.tcp://{0}:{1}", NetworkAddress, Port); }
            }

            public string InstanceName
            {
                get { return ApplicationName; }
            }

            public string LogicalHostName
            {
                get { return Dns.GetHostName(); }
            }

            /// <summary>
            /// Organization part of the application URI ("urn:host:organization:...").
            /// </summary>
            public string OrganizationName
            {
                get
                {
                    // For "urn:host1:org1:app" the split gives four parts and the result is
                    // "org1"; a URI with fewer than three colon-separated parts, or none at all,
                    // gives an empty string.
                    string[] parts = (ApplicationUriFromAppConfig ?? String.Empty).Split(':');
                    return parts.Length >= 3 ? parts[2] : String.Empty;
                }
            }

            public string ProductName { get; set; }

            public string ProductUri { get; set; }

            internal void CopyTo(ApplicationSettings settings)
            {
                settings.ApplicationName = ApplicationName;
                settings.ApplicationUri = ApplicationUriFromAppConfig;
                settings.ProductName = ProductName;
                settings.ProductUri = ProductUri;
                // Only the first base address is created or replaced; any further addresses in the
                // list stay as they are.
                if (settings.BaseAddresses.Count == 0)
                {
                    settings.BaseAddresses.Add(EndpointUrl);
                }
                else
                {
                    settings.BaseAddresses[0] = EndpointUrl;
                }
            }
        }

        /// <summary>
        /// Security profiles and message security modes offered by the endpoints.
        /// </summary>
        public class CSecurityGroup : CGroupBase
        {
            public CSecurityGroup(ApplicationSettings settings)
            {
                // A profile missing from the settings list reads as disabled.
                NoSecurityEnabled = IsEnabled(settings, SecurityPolicyNone);
                Basic128Rsa15Enabled = IsEnabled(settings, SecurityPolicyBasic128Rsa15);
                Basic256Enabled = IsEnabled(settings, SecurityPolicyBasic256);
                Basic256Sha256Enabled = IsEnabled(settings, SecurityPolicyBasic256Sha256);
                Aes128Sha256RsaOaepEnabled = IsEnabled(settings, SecurityPolicyAes128Sha256RsaOaep);
                Aes256Sha256RsaPssEnabled = IsEnabled(settings, SecurityPolicyAes256Sha256RsaPss);
                CSecurityModes modes = settings.Get<CSecurityModes>(true, CSecurityModes.SectionName);
                SignOnlyEnabled = modes.SignOnly;
                SignAndEncryptEnabled = modes.SignAndEncrypt;
            }

            public bool NoSecurityEnabled { get; set; }
            public bool Basic128Rsa15Enabled { get; set; }
            public bool Basic256Enabled { get; set; }
            public bool Basic256Sha256Enabled { get; set; }
            public bool Aes128Sha256RsaOaepEnabled { get; set; }
            public bool Aes256Sha256RsaPssEnabled { get; set; }
            public bool SignOnlyEnabled { get; set; }
            public bool SignAndEncryptEnabled { get; set; }

            private static bool IsEnabled(ApplicationSettings settings, string profileUri)
            {
                // Find returns the first entry with the URI, so if the list holds duplicates, only
                // that first entry is read or changed.
                SecurityProfile profile = settings.SecurityProfiles.Find(X => X.ProfileUri == profileUri);
                return profile != null && profile.Enabled;
            }

            private static void SetEnabled(ApplicationSettings settings, string profileUri, bool enabled)
            {
                // A missing profile is added, so after CopyTo the list holds an entry for each of
                // the six policy URIs, including the disabled ones.
                SecurityProfile profile = settings.SecurityProfiles.Find(X => X.ProfileUri == profileUri);
                if (profile == null)
                {
                    profile = new SecurityProfile() { ProfileUri = profileUri };
                    settings.SecurityProfiles.Add(profile);
                }
                profile.Enabled = enabled;
            }

            internal void CopyTo(ApplicationSettings settings)
            {
                SetEnabled(settings, SecurityPolicyNone, NoSecurityEnabled);
                SetEnabled(settings, SecurityPolicyBasic128Rsa15, Basic128Rsa15Enabled);
                SetEnabled(settings, SecurityPolicyBasic256, Basic256Enabled);
                SetEnabled(settings, SecurityPolicyBasic256Sha256, Basic256Sha256Enabled);
                SetEnabled(settings, SecurityPolicyAes128Sha256RsaOaep, Aes128Sha256RsaOaepEnabled);
                SetEnabled(settings, SecurityPolicyAes256Sha256RsaPss, Aes256Sha256RsaPssEnabled);
                // The whole extension section is replaced by a new object holding the two mode
                // flags.
                settings.Set(new CSecurityModes() { SignOnly = SignOnlyEnabled, SignAndEncrypt = SignAndEncryptEnabled }, CSecurityModes.SectionName);
            }
        }

        /// <summary>
        /// Message security modes (extension section of the settings file).
        /// </summary>
        public class CSecurityModes
        {
            public const string SectionName = "SecurityModes";
            public bool SignOnly { get; set; }
            /// <summary>
            /// A newly constructed instance has SignAndEncrypt on and SignOnly off.
            /// </summary>
            public bool SignAndEncrypt { get; set; } = true;
        }

        /// <summary>
        /// Files of the application certificate and the certificate store folders.
        /// </summary>
        public class CCertificateStoreSettings : CGroupBase
        {
            private readonly ApplicationInstanceBase m_application;

            public CCertificateStoreSettings(ApplicationInstanceBase application)
            {
                m_application = application;
                ApplicationSettings settings = application.ApplicationSettings;
                // The store folders are resolved to absolute paths once, here; their setters are
                // private and Move never writes them back.
                Trusted = FilePathUtils.GetAbsoluteDirectoryPath(settings.TrustedCertificateStore, false);
                Issuers = FilePathUtils.GetAbsoluteDirectoryPath(settings.IssuerCertificateStore, false);
                Rejected = FilePathUtils.GetAbsoluteDirectoryPath(settings.RejectedCertificateStore, false);
            }

            /// <summary>
            /// DER file of the application certificate in the own store (it follows a new
            /// certificate); null while the settings name no certificate.
            /// </summary>
            public string CertificateFilePath
            {
                get
                {
                    // The file is looked up on each read, so it follows a thumbprint change in the
                    // settings or a newly loaded certificate.
                    ApplicationSettings settings = m_application.ApplicationSettings;
                    string ownStore = FilePathUtils.GetAbsoluteDirectoryPath(settings.ApplicationCertificate.StorePath, false);
                    string thumbprint = settings.ApplicationCertificate.Thumbprint;
                    // An empty thumbprint in the settings falls back to the thumbprint of the
                    // certificate the application has loaded.
                    if (String.IsNullOrEmpty(thumbprint) && m_application.ApplicationCertificate != null)
                    {
                        thumbprint = m_application.ApplicationCertificate.Thumbprint;
                    }
                    if (String.IsNullOrEmpty(ownStore) || String.IsNullOrEmpty(thumbprint))
                    {
                        return null;
                    }
                    string certs = Path.Combine(ownStore, "certs");
                    // For the own store C:\pki\own and thumbprint AB12, this searches
                    // C:\pki\own\certs for a .der file whose name ends with "[AB12].der", ignoring
                    // case, so a name like "S7A [AB12].der" also matches; the first match is
                    // taken.
                    string file = Directory.Exists(certs)
                        ? Directory.GetFiles(certs, "*.der").FirstOrDefault(X => X.EndsWith("[" + thumbprint + "].der", StringComparison.OrdinalIgnoreCase))
                        : null;
                    // a certificate not yet in the store keeps the file name it will get there
                    return file ?? Path.Combine(certs, "[" + thumbprint + "].der");
                }
            }

            /// <summary>
            /// PFX file with the private key of the application certificate.
            /// </summary>
            public string PrivateKeyFilePath
            {
                get
                {
                    string certificateFile = CertificateFilePath;
                    if (certificateFile == null)
                    {
                        return null;
                    }
                    // The key file sits in a "private" folder beside "certs" and keeps the
                    // certificate's file name: C:\pki\own\certs\S7A [AB12].der gives
                    // C:\pki\own\private\S7A [AB12].pfx.
                    return Path.Combine(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(certificateFile)), "private"), Path.GetFileNameWithoutExtension(certificateFile) + ".pfx");
                }
            }

            public string Trusted { get; private set; }
            public string Issuers { get; private set; }
            public string Rejected { get; private set; }
        }

        /// <summary>
        /// The certificate authority (GDS) the server registers at (extension section of the
        /// settings file; the password is not saved).
        /// </summary>
        public class CCertificateAuthorityGroup : CGroupBase
        {
            /// <summary>
            /// This name keys the extension section of the settings that both the constructor and
            /// Move use for this group.
            /// </summary>
            public const string SectionName = "CertificateAuthority";

            public string EndpointUrl { get; set; }
            public string SecurityPolicyUri { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public string RegisteredApplicationId { get; set; }
            public string RequestId { get; set; }

            /// <summary>
            /// True when the settings name a certificate authority to connect to.
            /// </summary>
            public bool AreComplete()
            {
                // Only the endpoint URL is checked; the policy, user name and ids may still be
                // empty when this returns true.
                return !String.IsNullOrEmpty(EndpointUrl);
            }
        }
    }
}
