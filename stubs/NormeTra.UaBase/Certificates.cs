// Stand-in for the OPC UA stack base library: certificates, folder certificate stores, validation and
// the certificate factory, all built on System.Security.Cryptography.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NormeTra.UaBase
{
    /// <summary>An X.509 certificate with the values the server code reads.</summary>
    public interface ICertificate : IDisposable
    {
        X509Certificate2 InternalCertificate { get; }
        string Thumbprint { get; }
        string SubjectName { get; }
        string IssuerName { get; }
        string CommonName { get; }
        string ApplicationUri { get; }
        IList<string> DomainNames { get; }
        bool HasPrivateKey { get; }
        bool IsCertificateAuthority { get; }
        DateTime NotBefore { get; }
        DateTime NotAfter { get; }
        byte[] RawData { get; }
        string StorePath { get; set; }
        bool IsApplicationCertificate { get; }
        /// <summary>The private key (null when there is none).</summary>
        RSA GetPrivateKey();
        byte[] GetRawData();
        byte[] GetRawData(bool includeChain);
        ICertificate Clone();
    }

    /// <summary>A certificate revocation list kept as its raw bytes.</summary>
    public interface ICertificateRevocationList
    {
        byte[] RawData { get; }
        string IssuerName { get; }
    }

    /// <summary>A CRL file; the issuer is not decoded by the stand-in.</summary>
    [Serializable]
    public class CertificateCrlCollection : List<ICertificateRevocationList>
    {
        public CertificateCrlCollection() { }
        public CertificateCrlCollection(IEnumerable<ICertificateRevocationList> items) : base(items) { }
    }

    /// <summary>A CRL given by its bytes.</summary>
    public class X509CRL : CertificateRevocationList
    {
        public X509CRL(byte[] rawData) : base(rawData) { }
    }

    public class CertificateRevocationList : ICertificateRevocationList
    {
        public CertificateRevocationList(byte[] rawData) { RawData = rawData ?? throw new ArgumentNullException(nameof(rawData)); }
        public byte[] RawData { get; }
        public string IssuerName => String.Empty;
    }

    /// <summary>The certificate implementation over X509Certificate2.</summary>
    public class Certificate : ICertificate
    {
        private readonly RSA m_privateKey;

        public Certificate(X509Certificate2 certificate) { InternalCertificate = certificate ?? throw new ArgumentNullException(nameof(certificate)); }
        /// <summary>A certificate with a private key kept beside it (runtimes that cannot attach keys to X509Certificate2).</summary>
        public Certificate(X509Certificate2 certificate, RSA privateKey) : this(certificate) { m_privateKey = privateKey; }

        public RSA GetPrivateKey() => m_privateKey ?? (InternalCertificate.HasPrivateKey ? InternalCertificate.GetRSAPrivateKey() : null);
        public Certificate(byte[] data) : this(new X509Certificate2(data)) { }
        public Certificate(byte[] data, bool includeChain) : this(new X509Certificate2(data)) { }
        public Certificate(byte[] data, string password) : this(new X509Certificate2(data, password, X509KeyStorageFlags.Exportable)) { }
        public Certificate(string filePath) : this(new X509Certificate2(filePath, (string)null, X509KeyStorageFlags.Exportable)) { StorePath = Path.GetDirectoryName(filePath); }

        public X509Certificate2 InternalCertificate { get; }
        public string Thumbprint => InternalCertificate.Thumbprint;
        public string SubjectName => InternalCertificate.Subject;
        public string IssuerName => InternalCertificate.Issuer;
        public string CommonName => InternalCertificate.GetNameInfo(X509NameType.SimpleName, false);
        public bool HasPrivateKey => m_privateKey != null || InternalCertificate.HasPrivateKey;
        public DateTime NotBefore => InternalCertificate.NotBefore.ToUniversalTime();
        public DateTime NotAfter => InternalCertificate.NotAfter.ToUniversalTime();
        public byte[] RawData => InternalCertificate.RawData;
        public string StorePath { get; set; }
        public byte[] GetRawData() => InternalCertificate.RawData;
        public byte[] GetRawData(bool includeChain) => InternalCertificate.RawData;

        /// <summary>An application instance certificate names the application URI and may sign and encrypt.</summary>
        public bool IsApplicationCertificate => !IsCertificateAuthority && !String.IsNullOrEmpty(ApplicationUri);
        public ICertificate Clone() => new Certificate(new X509Certificate2(InternalCertificate), m_privateKey) { StorePath = StorePath };
        public void Dispose() { }

        public bool IsCertificateAuthority
        {
            get
            {
                foreach (X509Extension extension in InternalCertificate.Extensions)
                {
                    if (extension is X509BasicConstraintsExtension basic) return basic.CertificateAuthority;
                }
                return false;
            }
        }

        /// <summary>The URI and DNS entries of the subject alternative name extension.</summary>
        /// <summary>The subject alternative names with a context tag (0x86 URI, 0x82 DNS name), read from the extension's DER.</summary>
        private List<string> AlternateNames(byte tag)
        {
            List<string> names = new List<string>();
            foreach (X509Extension extension in InternalCertificate.Extensions)
            {
                if (extension.Oid.Value != "2.5.29.17") continue;
                byte[] entries = CertificateBuilder.Read(extension.RawData, 0).Value;
                for (int position = 0; position < entries.Length;)
                {
                    CertificateBuilder.Element entry = CertificateBuilder.Read(entries, position);
                    if (entries[position] == tag) names.Add(tag == 0x87 ? new System.Net.IPAddress(entry.Value).ToString() : System.Text.Encoding.ASCII.GetString(entry.Value));
                    position = entry.End;
                }
            }
            return names;
        }

        public string ApplicationUri => AlternateNames(0x86).FirstOrDefault();
        public IList<string> DomainNames
        {
            get
            {
                List<string> names = AlternateNames(0x82);
                names.AddRange(AlternateNames(0x87));
                return names;
            }
        }

        public override string ToString() => SubjectName + " [" + Thumbprint + "]";
    }

    /// <summary>A store of certificates.</summary>
    public interface ICertificateStore : IDisposable, IEnumerable<ICertificate>
    {
        string StorePath { get; }
        IList<ICertificate> Enumerate();
        ICertificate Find(string thumbprint);
        ICertificate Find(string thumbprint, bool needPrivateKey);
        ICertificate Find(string subjectName, string thumbprint, bool needPrivateKey, string applicationUri);
        void Add(ICertificate certificate);
        void Add(ICertificate certificate, bool includePrivateKey);
        void Add(ICertificate certificate, bool includePrivateKey, bool replaceExisting);
        void Add(ICertificate certificate, bool includePrivateKey, bool replaceExisting, string password);
        bool Remove(string thumbprint);
        CertificateCrlCollection GetCRLs(ICertificate issuer);
        void AddCRL(ICertificateRevocationList crl);
        void AddCRLs(IEnumerable<ICertificateRevocationList> crls, bool replaceExisting);
        ICertificateRevocationList ParseCRL(byte[] crl);
    }

    /// <summary>A certificate store kept as a folder: certs/*.der, private/*.pfx and crl/*.crl.</summary>
    public class DirectoryCertificateStore : ICertificateStore
    {
        public DirectoryCertificateStore(ISecurityProvider provider, string storePath, bool noPrivateKeys)
        {
            if (String.IsNullOrEmpty(storePath)) throw new ArgumentNullException(nameof(storePath));
            StorePath = FilePathUtils.GetAbsoluteDirectoryPath(storePath, true);
            NoPrivateKeys = noPrivateKeys;
        }

        public string StorePath { get; }
        public bool NoPrivateKeys { get; }
        private string Certs => Path.Combine(StorePath, "certs");
        private string Private => Path.Combine(StorePath, "private");
        private string Crls => Path.Combine(StorePath, "crl");

        public IList<ICertificate> Enumerate()
        {
            List<ICertificate> list = new List<ICertificate>();
            if (!Directory.Exists(Certs)) return list;
            foreach (string file in Directory.GetFiles(Certs, "*.der").OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    string pfx = Path.Combine(Private, Path.GetFileNameWithoutExtension(file) + ".pfx");
                    ICertificate certificate = File.Exists(pfx) && !NoPrivateKeys ? new Certificate(File.ReadAllBytes(pfx), String.Empty) : new Certificate(File.ReadAllBytes(file));
                    certificate.StorePath = StorePath;
                    list.Add(certificate);
                }
                catch (CryptographicException e)
                {
                    TraceModuleInfo.Warning(e, "Could not load certificate file {0}.", file);
                }
            }
            return list;
        }

        public ICertificate Find(string thumbprint) => Enumerate().FirstOrDefault(c => String.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
        public ICertificate Find(string thumbprint, bool needPrivateKey) => Enumerate().FirstOrDefault(c => String.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase) && (!needPrivateKey || c.HasPrivateKey));

        public ICertificate Find(string subjectName, string thumbprint, bool needPrivateKey, string applicationUri)
        {
            return Enumerate().FirstOrDefault(c =>
                (String.IsNullOrEmpty(thumbprint) || String.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase))
                && (String.IsNullOrEmpty(subjectName) || SecurityUtils.CompareDistinguishedName(c.SubjectName, subjectName) || c.CommonName == subjectName)
                && (!needPrivateKey || c.HasPrivateKey)
                && (String.IsNullOrEmpty(applicationUri) || c.ApplicationUri == applicationUri));
        }

        public void Add(ICertificate certificate, bool includePrivateKey) => Add(certificate, includePrivateKey, true, null);
        public void Add(ICertificate certificate, bool includePrivateKey, bool replaceExisting) => Add(certificate, includePrivateKey, replaceExisting, null);

        public void Add(ICertificate certificate, bool includePrivateKey, bool replaceExisting, string password)
        {
            if (!replaceExisting && Find(certificate.Thumbprint) != null) throw new StatusException(StatusCodes.BadEntryExists, "The certificate is already in the store.");
            if (replaceExisting) Remove(certificate.Thumbprint);
            Directory.CreateDirectory(Certs);
            string name = FileName(certificate);
            File.WriteAllBytes(Path.Combine(Certs, name + ".der"), certificate.GetRawData());
            if (includePrivateKey && certificate.HasPrivateKey && !NoPrivateKeys) WritePrivateKey(certificate, name, password);
        }

        /// <summary>Saves the certificate with its private key as private/name.pfx (a key kept beside the
        /// certificate goes into a PKCS#12 file written here).</summary>
        private void WritePrivateKey(ICertificate certificate, string name, string password)
        {
            Directory.CreateDirectory(Private);
            byte[] pfx = !certificate.InternalCertificate.HasPrivateKey && certificate.GetPrivateKey() is RSA key
                ? CertificateBuilder.Pkcs12(certificate.GetRawData(), key, password)
                : certificate.InternalCertificate.Export(X509ContentType.Pfx, password ?? String.Empty);
            File.WriteAllBytes(Path.Combine(Private, name + ".pfx"), pfx);
        }

        public void Add(ICertificate certificate)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));
            Directory.CreateDirectory(Certs);
            string name = FileName(certificate);
            File.WriteAllBytes(Path.Combine(Certs, name + ".der"), certificate.GetRawData());
            if (certificate.HasPrivateKey && !NoPrivateKeys) WritePrivateKey(certificate, name, null);
        }

        public bool Remove(string thumbprint)
        {
            bool found = false;
            if (!Directory.Exists(Certs)) return false;
            foreach (string file in Directory.GetFiles(Certs, "*.der"))
            {
                // matched by content, as Find does (files written by others may be named differently).
                try { if (!String.Equals(new X509Certificate2(File.ReadAllBytes(file)).Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)) continue; }
                catch (CryptographicException) { continue; }
                File.Delete(file);
                foreach (string extension in new[] { ".pfx" })
                {
                    string keyFile = Path.Combine(Private, Path.GetFileNameWithoutExtension(file) + extension);
                    if (File.Exists(keyFile)) File.Delete(keyFile);
                }
                found = true;
            }
            return found;
        }

        public CertificateCrlCollection GetCRLs(ICertificate issuer)
            => new CertificateCrlCollection(Directory.Exists(Crls) ? Directory.GetFiles(Crls, "*.crl").Select(f => (ICertificateRevocationList)new X509CRL(File.ReadAllBytes(f))) : new ICertificateRevocationList[0]);

        public void AddCRL(ICertificateRevocationList crl)
        {
            Directory.CreateDirectory(Crls);
            using (SHA1 sha = SHA1.Create()) File.WriteAllBytes(Path.Combine(Crls, BitConverter.ToString(sha.ComputeHash(crl.RawData)).Replace("-", "") + ".crl"), crl.RawData);
        }

        public void AddCRLs(IEnumerable<ICertificateRevocationList> crls, bool replaceExisting)
        {
            if (replaceExisting && Directory.Exists(Crls)) foreach (string file in Directory.GetFiles(Crls, "*.crl")) File.Delete(file);
            foreach (ICertificateRevocationList crl in crls) AddCRL(crl);
        }

        public ICertificateRevocationList ParseCRL(byte[] crl) => new X509CRL(crl);

        private static string FileName(ICertificate certificate)
        {
            string name = certificate.CommonName ?? "certificate";
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name + " [" + certificate.Thumbprint + "]";
        }

        public IEnumerator<ICertificate> GetEnumerator() => Enumerate().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() { }
    }

    /// <summary>Settings of a new application certificate.</summary>
    public class CreateCertificateSettings
    {
        public string ApplicationUri { get; set; }
        public string CommonName { get; set; }
        public string SubjectName { get; set; }
        public string Organization { get; set; }
        public IList<string> DomainNames { get; set; }
        public int HashSizeInBits { get; set; } = 256;
        public int KeySize { get; set; } = 2048;
        public DateTime StartTime { get; set; } = DateTime.UtcNow.AddDays(-1);
        public int LifetimeInMonths { get; set; } = 60;
        public string PrivateKeyFormat { get; set; } = "PFX";
        public string Password { get; set; }
        public ICertificate Issuer { get; set; }
    }

    /// <summary>Creates certificates.</summary>
    public interface ICertificateFactory : IDisposable
    {
        ICertificate CreateCertificate(string storePath, CreateCertificateSettings settings);
        byte[] CreateCertificateRequest(CertificateKeyPair pair, CreateRequestSettings settings);
        ICertificate UpdateCertificate(ICertificate certificate, ICertificate privateKeyCertificate);
    }

    /// <summary>A certificate with its private key.</summary>
    public class CertificateKeyPair
    {
        public ICertificate Certificate { get; set; }
        public byte[] PrivateKey { get; set; }
        public string PrivateKeyFormat { get; set; }
    }

    /// <summary>Settings of a certificate signing request.</summary>
    public class CreateRequestSettings
    {
        public string ApplicationUri { get; set; }
        public string SubjectName { get; set; }
        public IList<string> DomainNames { get; set; }
        public int HashSizeInBits { get; set; } = 256;
        public int LifetimeInMonths { get; set; }
    }

    /// <summary>Settings of a crypto provider.</summary>
    public class CryptoProviderSettings
    {
        public string SecurityProfileUri { get; set; }
    }

    /// <summary>Signs and verifies with certificates.</summary>
    public interface ICryptoProvider : IDisposable
    {
        byte[] AsymmetricSign(ICertificate certificate, ArraySegment<byte> data);
        bool AsymmetricVerify(ICertificate certificate, ArraySegment<byte> data, ArraySegment<byte> signature);
        byte[] AsymmetricDecrypt(ICertificate certificate, ArraySegment<byte> data);
    }

    /// <summary>RSA with SHA-256 (SHA-1 for the older policies) and OAEP.</summary>
    public class CryptoProvider : ICryptoProvider
    {
        private readonly HashAlgorithmName m_hash;
        public CryptoProvider(CryptoProviderSettings settings)
        {
            string uri = settings?.SecurityProfileUri ?? String.Empty;
            m_hash = uri.EndsWith("#Basic128Rsa15") || uri.EndsWith("#Basic256") ? HashAlgorithmName.SHA1 : HashAlgorithmName.SHA256;
        }

        public byte[] AsymmetricSign(ICertificate certificate, ArraySegment<byte> data)
        {
            return certificate.GetPrivateKey().SignData(data.Array, data.Offset, data.Count, m_hash, RSASignaturePadding.Pkcs1);
        }

        public bool AsymmetricVerify(ICertificate certificate, ArraySegment<byte> data, ArraySegment<byte> signature)
        {
            using (RSA rsa = certificate.InternalCertificate.GetRSAPublicKey())
                return rsa.VerifyData(data.Array, data.Offset, data.Count, signature.Skip(0).ToArray(), m_hash, RSASignaturePadding.Pkcs1);
        }

        public byte[] AsymmetricDecrypt(ICertificate certificate, ArraySegment<byte> data)
        {
            return certificate.GetPrivateKey().Decrypt(data.Skip(0).ToArray(), RSAEncryptionPadding.OaepSHA1);
        }

        public void Dispose() { }
    }

    /// <summary>Gives access to the cryptographic services.</summary>
    public interface ISecurityProvider
    {
        ICertificateFactory CreateCertificateFactory();
        ICryptoProvider CreateCryptoProvider(CryptoProviderSettings settings);
    }

    /// <summary>The security provider of the stand-in: System.Security.Cryptography.</summary>
    public class DefaultSecurityProvider : ISecurityProvider
    {
        public ICertificateFactory CreateCertificateFactory() => new CertificateFactory();
        public ICryptoProvider CreateCryptoProvider(CryptoProviderSettings settings) => new CryptoProvider(settings);
    }

    /// <summary>Creates self-signed RSA certificates and saves them into a folder store.</summary>
    public class CertificateFactory : ICertificateFactory
    {
        public static ICertificate Create(ISecurityProvider provider, string storePath, CreateCertificateSettings settings) => new CertificateFactory().CreateCertificate(storePath, settings);

        public static byte[] CreateRequest(ICertificate certificate, CreateRequestSettings settings)
            => new CertificateFactory().CreateCertificateRequest(new CertificateKeyPair { Certificate = certificate }, settings);
        public static byte[] CreateRequest(CertificateKeyPair pair, CreateRequestSettings settings) => new CertificateFactory().CreateCertificateRequest(pair, settings);

        public static ICertificate Replace(ICertificate newCertificate, ICertificate oldCertificate) => new CertificateFactory().UpdateCertificate(newCertificate, oldCertificate);

        public ICertificate CreateCertificate(string storePath, CreateCertificateSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            string subject = settings.SubjectName;
            if (String.IsNullOrEmpty(subject)) subject = "CN=" + (settings.CommonName ?? "UA Application");
            subject = subject.Replace('/', ',');
            DateTime start = settings.StartTime == DateTime.MinValue ? DateTime.UtcNow.AddDays(-1) : settings.StartTime.ToUniversalTime();
            ICertificate certificate = CertificateBuilder.CreateSelfSigned(subject, settings.ApplicationUri, settings.DomainNames,
                settings.KeySize == 0 ? 2048 : settings.KeySize, start, start.AddMonths(settings.LifetimeInMonths == 0 ? 60 : settings.LifetimeInMonths));
            if (!String.IsNullOrEmpty(storePath))
            {
                using (DirectoryCertificateStore store = new DirectoryCertificateStore(null, storePath, false)) store.Add(certificate);
                certificate.StorePath = FilePathUtils.GetAbsoluteDirectoryPath(storePath, true);
            }
            return certificate;
        }

        /// <summary>Creates a PKCS#10 request for the certificate's key.</summary>
        public byte[] CreateCertificateRequest(CertificateKeyPair pair, CreateRequestSettings settings)
        {
            ICertificate certificate = pair.Certificate;
            RSA key = certificate.GetPrivateKey();
            if (key == null && pair.PrivateKey != null) key = new X509Certificate2(pair.PrivateKey, String.Empty, X509KeyStorageFlags.Exportable).GetRSAPrivateKey();
            if (key == null) throw new StatusException(StatusCodes.BadInvalidState, "The certificate has no private key.");
            byte[] subject = String.IsNullOrEmpty(settings?.SubjectName) ? certificate.InternalCertificate.SubjectName.RawData : new X500DistinguishedName(settings.SubjectName.Replace('/', ',')).RawData;
            return CertificateBuilder.CreateSigningRequest(subject, key, settings?.ApplicationUri ?? certificate.ApplicationUri, settings?.DomainNames ?? certificate.DomainNames);
        }

        /// <summary>Joins a new certificate with the private key of the old one.</summary>
        public ICertificate UpdateCertificate(ICertificate certificate, ICertificate privateKeyCertificate)
            => new Certificate(new X509Certificate2(certificate.GetRawData()), privateKeyCertificate.GetPrivateKey());

        public void Dispose() { }
    }

    /// <summary>Validates certificates.</summary>
    public interface ICertificateValidator
    {
        void Validate(ICertificate certificate, string applicationUri, string hostName);
        void RemoveAcceptance(ICertificate certificate);
    }

    /// <summary>The certificate and validator of one endpoint (kept in EndpointDescription.UserData).</summary>
    public class EndpointConfiguration
    {
        public ICertificate Certificate { get; set; }
        public ICertificateValidator CertificateValidator { get; set; }
    }

    /// <summary>Arguments of the untrusted-certificate event.</summary>
    public class UntrustedCertificateEventArgs : EventArgs
    {
        public UntrustedCertificateEventArgs(ICertificate certificate, StatusCode validationError) { Certificate = certificate; ValidationError = validationError; }
        public ICertificate Certificate { get; }
        public StatusCode ValidationError { get; }
        public bool Accept { get; set; }
        public bool Persist { get; set; }
    }

    /// <summary>Arguments of CertificateValidator.ValidationError: a handler may accept the certificate.</summary>
    public class CertificateValidationEventArgs : EventArgs
    {
        public CertificateValidationEventArgs(ICertificate certificate, StatusCode error) { Certificate = certificate; Error = error; }
        public ICertificate Certificate { get; }
        public StatusCode Error { get; }
        public bool Accept { get; set; }
    }

    /// <summary>The base of certificate validators.</summary>
    public abstract class DefaultCertificateValidator : ICertificateValidator
    {
        public abstract void Validate(ICertificate certificate);
        public abstract void Validate(ICertificate certificate, string applicationUri, string hostName);
        public abstract void RemoveAcceptance(ICertificate certificate);
    }

    /// <summary>Checks certificates against the trusted and issuer stores.</summary>
    public class CertificateValidator : DefaultCertificateValidator
    {
        private readonly HashSet<string> m_accepted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public CertificateValidator(ApplicationInstanceBase application) { Application = application; }
        public CertificateValidator(ISecurityProvider securityProvider, ApplicationInstanceBase application) : this(application) { }
        public CertificateValidator(ISecurityProvider securityProvider, ApplicationInstanceBase application, ICertificateStore trustedStore, ICertificateStore issuerStore) : this(application) { }
        public ApplicationInstanceBase Application { get; }
        /// <summary>Data of the caller (handlers read it from the sender).</summary>
        public object UserData { get; set; }
        /// <summary>Raised for a certificate that fails; a handler may accept it.</summary>
        public event EventHandler<CertificateValidationEventArgs> ValidationError;
        public event EventHandler<UntrustedCertificateEventArgs> UntrustedCertificate;

        public override void RemoveAcceptance(ICertificate certificate) { if (certificate != null) m_accepted.Remove(certificate.Thumbprint); }

        /// <summary>Validates a certificate and that it names the application URI.</summary>
        public override void Validate(ICertificate certificate, string applicationUri, string hostName)
        {
            Validate(certificate);
            if (!String.IsNullOrEmpty(applicationUri) && !String.IsNullOrEmpty(certificate.ApplicationUri) && certificate.ApplicationUri != applicationUri)
            {
                throw new StatusException(StatusCodes.BadCertificateUriInvalid);
            }
        }

        /// <summary>Validates a certificate: time, then trust (trusted store, issuer store or accepted once).</summary>
        public override void Validate(ICertificate certificate)
        {
            if (certificate == null) throw new StatusException(StatusCodes.BadCertificateInvalid);
            StatusCode error;
            DateTime now = DateTime.UtcNow;
            if (certificate.NotBefore > now || certificate.NotAfter < now) error = StatusCodes.BadCertificateTimeInvalid;
            else if (m_accepted.Contains(certificate.Thumbprint)) return;
            else if (Application?.TrustedStore?.Find(certificate.Thumbprint) != null) return;
            else error = StatusCodes.BadCertificateUntrusted;

            CertificateValidationEventArgs validation = new CertificateValidationEventArgs(certificate, error);
            ValidationError?.Invoke(this, validation);
            if (validation.Accept) return;

            UntrustedCertificateEventArgs e = new UntrustedCertificateEventArgs(certificate, error);
            UntrustedCertificate?.Invoke(this, e);
            if (e.Accept)
            {
                m_accepted.Add(certificate.Thumbprint);
                if (e.Persist) Application?.TrustedStore?.Add(certificate);
                return;
            }
            Application?.RejectedStore?.Add(certificate);
            throw new StatusException(error);
        }
    }

    /// <summary>Helpers for certificates and stores.</summary>
    public static class SecurityUtils
    {
        public static ICertificateStore CreateStore(ISecurityProvider provider, string storePath) => new DirectoryCertificateStore(provider, storePath, false);
        public static ICertificateStore CreateStore(ISecurityProvider provider, string storeType, string storePath) => new DirectoryCertificateStore(provider, storePath, false);
        public static ICertificateStore CreateStore(ISecurityProvider provider, string storePath, bool noPrivateKeys, bool readOnly) => new DirectoryCertificateStore(provider, storePath, noPrivateKeys);
        public static ICertificate LoadCertificate(X509Certificate2 certificate) => certificate == null ? null : new Certificate(certificate);
        public static ICertificate LoadCertificate(byte[] data, bool includeChain) => data == null || data.Length == 0 ? null : new Certificate(data);
        public static int GetHashSize(string algorithm) => algorithm != null && algorithm.Contains("1") && !algorithm.Contains("256") ? 160 : 256;
        public static int GetPublicKeySize(string algorithm) => 2048;

        public static SignatureData Sign(ISecurityProvider provider, string securityPolicyUri, ICertificate certificate, byte[] data)
        {
            if (certificate == null || securityPolicyUri == null || securityPolicyUri == SecurityPolicies.None) return new SignatureData();
            using (ICryptoProvider crypto = provider.CreateCryptoProvider(new CryptoProviderSettings { SecurityProfileUri = securityPolicyUri }))
                return new SignatureData { Algorithm = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", Signature = crypto.AsymmetricSign(certificate, new ArraySegment<byte>(data)) };
        }

        public static ICertificate LoadCertificate(ISecurityProvider provider, string storePath, string thumbprint)
        {
            using (DirectoryCertificateStore store = new DirectoryCertificateStore(provider, storePath, false)) return store.Find(thumbprint);
        }

        public static byte[] Concat(params byte[][] arrays)
        {
            List<byte> result = new List<byte>();
            foreach (byte[] array in arrays) if (array != null) result.AddRange(array);
            return result.ToArray();
        }

        public static bool CompareDistinguishedName(string a, string b)
        {
            string Normalize(string name) => String.Join(",", (name ?? String.Empty).Split(new[] { ',', '/' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).OrderBy(p => p, StringComparer.OrdinalIgnoreCase)).ToUpperInvariant();
            return Normalize(a) == Normalize(b);
        }

        public static int GetPublicKeySize(ICertificate certificate)
        {
            using (RSA rsa = certificate.InternalCertificate.GetRSAPublicKey()) return rsa?.KeySize ?? 0;
        }

        public static int GetHashSize(ICertificate certificate)
        {
            string algorithm = certificate.InternalCertificate.SignatureAlgorithm.FriendlyName ?? String.Empty;
            if (algorithm.Contains("512")) return 512;
            if (algorithm.Contains("384")) return 384;
            if (algorithm.Contains("256")) return 256;
            return 160;
        }

        public static byte[] Sign(ICertificate certificate, byte[] data)
        {
            return certificate.GetPrivateKey().SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }

    /// <summary>Resolves relative paths against the application folder.</summary>
    public static class FilePathUtils
    {
        public static string GetAbsoluteDirectoryPath(string path, bool create)
        {
            if (String.IsNullOrEmpty(path)) return path;
            string full = Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.ExpandEnvironmentVariables(path));
            full = Path.GetFullPath(full);
            if (create && !Directory.Exists(full)) Directory.CreateDirectory(full);
            return full;
        }

        public static string GetAbsoluteDirectoryPath(string path, ApplicationSettings settings) => GetAbsoluteDirectoryPath(path, false);
        public static string GetAbsoluteDirectoryPath(string path, FilePathSettings settings) => GetAbsoluteDirectoryPath(path, settings != null && (settings.CreateDirectory || settings.CreateAlways));

        /// <summary>The absolute path of a file.</summary>
        public static string GetAbsoluteFilePath(string path)
        {
            if (String.IsNullOrEmpty(path)) return path;
            return Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.ExpandEnvironmentVariables(path)));
        }

        /// <summary>The absolute path of a file; null when it does not exist (unless the settings allow it).</summary>
        public static string GetAbsoluteFilePath(string path, FilePathSettings settings)
        {
            string full = GetAbsoluteFilePath(path);
            if (full == null) return null;
            if (settings != null && settings.CreateAlways) Directory.CreateDirectory(Path.GetDirectoryName(full));
            if (File.Exists(full) || settings != null && (settings.ReturnValidButMissing || settings.CreateAlways)) return full;
            return null;
        }
    }

    /// <summary>How a path is resolved.</summary>
    public class FilePathSettings
    {
        public bool CreateDirectory { get; set; }
        /// <summary>Create the directory (or the file's directory) when it is missing.</summary>
        public bool CreateAlways { get; set; }
        /// <summary>Return the absolute path even when nothing exists there yet.</summary>
        public bool ReturnValidButMissing { get; set; }
        public bool SuppressExceptions { get; set; }

    }
}
