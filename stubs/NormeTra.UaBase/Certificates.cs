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
        byte[] GetRawData();
        ICertificate Clone();
    }

    /// <summary>The certificate implementation over X509Certificate2.</summary>
    public class Certificate : ICertificate
    {
        public Certificate(X509Certificate2 certificate) { InternalCertificate = certificate ?? throw new ArgumentNullException(nameof(certificate)); }
        public Certificate(byte[] data) : this(new X509Certificate2(data)) { }
        public Certificate(byte[] data, string password) : this(new X509Certificate2(data, password, X509KeyStorageFlags.Exportable)) { }
        public Certificate(string filePath) : this(new X509Certificate2(filePath, (string)null, X509KeyStorageFlags.Exportable)) { StorePath = Path.GetDirectoryName(filePath); }

        public X509Certificate2 InternalCertificate { get; }
        public string Thumbprint => InternalCertificate.Thumbprint;
        public string SubjectName => InternalCertificate.Subject;
        public string IssuerName => InternalCertificate.Issuer;
        public string CommonName => InternalCertificate.GetNameInfo(X509NameType.SimpleName, false);
        public bool HasPrivateKey => InternalCertificate.HasPrivateKey;
        public DateTime NotBefore => InternalCertificate.NotBefore.ToUniversalTime();
        public DateTime NotAfter => InternalCertificate.NotAfter.ToUniversalTime();
        public byte[] RawData => InternalCertificate.RawData;
        public string StorePath { get; set; }
        public byte[] GetRawData() => InternalCertificate.RawData;
        public ICertificate Clone() => new Certificate(new X509Certificate2(InternalCertificate)) { StorePath = StorePath };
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
        private List<string> AlternateNames(string prefix)
        {
            List<string> names = new List<string>();
            foreach (X509Extension extension in InternalCertificate.Extensions)
            {
                if (extension.Oid.Value != "2.5.29.17") continue;
                string text = new AsnEncodedData(extension.Oid, extension.RawData).Format(true);
                foreach (string line in text.Split(new[] { '\n', '\r', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string entry = line.Trim();
                    int index = entry.IndexOf(prefix, StringComparison.OrdinalIgnoreCase);
                    if (index >= 0) names.Add(entry.Substring(index + prefix.Length).Trim());
                }
            }
            return names;
        }

        public string ApplicationUri => AlternateNames("URL=").FirstOrDefault() ?? AlternateNames("URI:").FirstOrDefault();
        public IList<string> DomainNames
        {
            get
            {
                List<string> names = AlternateNames("DNS Name=");
                names.AddRange(AlternateNames("DNS:"));
                return names;
            }
        }

        public override string ToString() => SubjectName + " [" + Thumbprint + "]";
    }

    /// <summary>A store of certificates.</summary>
    public interface ICertificateStore : IDisposable
    {
        string StorePath { get; }
        IList<ICertificate> Enumerate();
        ICertificate Find(string thumbprint);
        void Add(ICertificate certificate);
        bool Remove(string thumbprint);
        IList<byte[]> GetCRLs();
        void AddCRL(byte[] crl);
        void AddCRLs(IEnumerable<byte[]> crls);
        byte[] ParseCRL(byte[] crl);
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

        public void Add(ICertificate certificate)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));
            Directory.CreateDirectory(Certs);
            string name = FileName(certificate);
            File.WriteAllBytes(Path.Combine(Certs, name + ".der"), certificate.GetRawData());
            if (certificate.HasPrivateKey && !NoPrivateKeys)
            {
                Directory.CreateDirectory(Private);
                File.WriteAllBytes(Path.Combine(Private, name + ".pfx"), certificate.InternalCertificate.Export(X509ContentType.Pfx, String.Empty));
            }
        }

        public bool Remove(string thumbprint)
        {
            bool found = false;
            if (!Directory.Exists(Certs)) return false;
            foreach (string file in Directory.GetFiles(Certs, "*.der"))
            {
                if (!file.EndsWith("[" + thumbprint + "].der", StringComparison.OrdinalIgnoreCase)) continue;
                File.Delete(file);
                string pfx = Path.Combine(Private, Path.GetFileNameWithoutExtension(file) + ".pfx");
                if (File.Exists(pfx)) File.Delete(pfx);
                found = true;
            }
            return found;
        }

        public IList<byte[]> GetCRLs() => Directory.Exists(Crls) ? Directory.GetFiles(Crls, "*.crl").Select(File.ReadAllBytes).ToList() : new List<byte[]>();
        public void AddCRL(byte[] crl)
        {
            Directory.CreateDirectory(Crls);
            using (SHA1 sha = SHA1.Create()) File.WriteAllBytes(Path.Combine(Crls, BitConverter.ToString(sha.ComputeHash(crl)).Replace("-", "") + ".crl"), crl);
        }
        public void AddCRLs(IEnumerable<byte[]> crls) { foreach (byte[] crl in crls) AddCRL(crl); }
        public byte[] ParseCRL(byte[] crl) => crl;

        private static string FileName(ICertificate certificate)
        {
            string name = certificate.CommonName ?? "certificate";
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name + " [" + certificate.Thumbprint + "]";
        }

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
        public ushort HashSizeInBits { get; set; } = 256;
        public ushort KeySize { get; set; } = 2048;
        public DateTime StartTime { get; set; } = DateTime.UtcNow.AddDays(-1);
        public ushort LifetimeInMonths { get; set; } = 60;
        public string PrivateKeyFormat { get; set; } = "PFX";
        public string Password { get; set; }
        public ICertificate Issuer { get; set; }
    }

    /// <summary>Creates certificates.</summary>
    public interface ICertificateFactory : IDisposable
    {
        ICertificate CreateCertificate(string storePath, CreateCertificateSettings settings);
    }

    /// <summary>Gives access to the cryptographic services.</summary>
    public interface ISecurityProvider
    {
        ICertificateFactory CreateCertificateFactory();
    }

    /// <summary>The security provider of the stand-in: System.Security.Cryptography.</summary>
    public class SecurityProvider : ISecurityProvider
    {
        public ICertificateFactory CreateCertificateFactory() => new CertificateFactory();
    }

    /// <summary>Creates self-signed RSA certificates and saves them into a folder store.</summary>
    public class CertificateFactory : ICertificateFactory
    {
        public ICertificate CreateCertificate(string storePath, CreateCertificateSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            string subject = settings.SubjectName;
            if (String.IsNullOrEmpty(subject)) subject = "CN=" + (settings.CommonName ?? "UA Application");
            subject = subject.Replace('/', ',');
            using (RSA rsa = RSA.Create(settings.KeySize == 0 ? 2048 : settings.KeySize))
            {
                HashAlgorithmName hash = settings.HashSizeInBits >= 256 ? HashAlgorithmName.SHA256 : HashAlgorithmName.SHA1;
                CertificateRequest request = new CertificateRequest(new X500DistinguishedName(subject), rsa, hash, RSASignaturePadding.Pkcs1);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment, true));
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                if (!String.IsNullOrEmpty(settings.ApplicationUri)) names.AddUri(new Uri(settings.ApplicationUri));
                foreach (string domain in settings.DomainNames ?? new string[0]) names.AddDnsName(domain);
                request.CertificateExtensions.Add(names.Build());
                DateTimeOffset start = settings.StartTime == DateTime.MinValue ? DateTimeOffset.UtcNow.AddDays(-1) : new DateTimeOffset(settings.StartTime.ToUniversalTime());
                using (X509Certificate2 created = request.CreateSelfSigned(start, start.AddMonths(settings.LifetimeInMonths == 0 ? 60 : settings.LifetimeInMonths)))
                {
                    X509Certificate2 exportable = new X509Certificate2(created.Export(X509ContentType.Pfx, String.Empty), String.Empty, X509KeyStorageFlags.Exportable);
                    ICertificate certificate = new Certificate(exportable);
                    if (!String.IsNullOrEmpty(storePath))
                    {
                        using (DirectoryCertificateStore store = new DirectoryCertificateStore(null, storePath, false)) store.Add(certificate);
                        certificate.StorePath = FilePathUtils.GetAbsoluteDirectoryPath(storePath, true);
                    }
                    return certificate;
                }
            }
        }

        public void Dispose() { }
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

    /// <summary>Checks certificates against the trusted and issuer stores.</summary>
    public class CertificateValidator
    {
        private readonly HashSet<string> m_accepted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public CertificateValidator(ApplicationInstanceBase application) { Application = application; }
        public ApplicationInstanceBase Application { get; }
        public StatusCode ValidationError { get; private set; }
        public event EventHandler<UntrustedCertificateEventArgs> UntrustedCertificate;

        public void RemoveAcceptance(ICertificate certificate) { if (certificate != null) m_accepted.Remove(certificate.Thumbprint); }

        /// <summary>Validates a certificate: time, then trust (trusted store, issuer store or accepted once).</summary>
        public void Validate(ICertificate certificate)
        {
            if (certificate == null) throw new StatusException(StatusCodes.BadCertificateInvalid);
            ValidationError = StatusCodes.Good;
            DateTime now = DateTime.UtcNow;
            if (certificate.NotBefore > now || certificate.NotAfter < now) ValidationError = StatusCodes.BadCertificateTimeInvalid;
            else if (m_accepted.Contains(certificate.Thumbprint)) return;
            else if (Application?.TrustedStore?.Find(certificate.Thumbprint) != null) return;
            else ValidationError = StatusCodes.BadCertificateUntrusted;

            UntrustedCertificateEventArgs e = new UntrustedCertificateEventArgs(certificate, ValidationError);
            UntrustedCertificate?.Invoke(this, e);
            if (e.Accept)
            {
                m_accepted.Add(certificate.Thumbprint);
                if (e.Persist) Application?.TrustedStore?.Add(certificate);
                return;
            }
            Application?.RejectedStore?.Add(certificate);
            throw new StatusException(ValidationError);
        }
    }

    /// <summary>Helpers for certificates and stores.</summary>
    public static class SecurityUtils
    {
        public static ICertificateStore CreateStore(ISecurityProvider provider, string storePath) => new DirectoryCertificateStore(provider, storePath, false);
        public static ICertificateStore CreateStore(ISecurityProvider provider, string storeType, string storePath) => new DirectoryCertificateStore(provider, storePath, false);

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
            using (RSA rsa = certificate.InternalCertificate.GetRSAPrivateKey())
                return rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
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

        public static string GetAbsoluteFilePath(string path)
        {
            if (String.IsNullOrEmpty(path)) return path;
            return Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.ExpandEnvironmentVariables(path)));
        }
    }
}
