using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace OPCUAClassLibrary
{
    /// <summary>
    /// A certificate store folder of the OPC UA server (certificates as DER files in its "certs"
    /// sub folder).
    /// </summary>
    public partial class CCertificateStore
    {
        /// <summary>
        /// The certificate stores of the server the certificate methods address.
        /// </summary>
        public enum EStoreId : uint
        {
            StoreIdServerCertificate = 0,
            StoreIdTrusted = 1,
            StoreIdIssuers = 2,
            StoreIdRejected = 3,
        }

        private readonly string storePath;

        public CCertificateStore(string storePath)
        {
            this.storePath = storePath;
        }

        public string StorePath
        {
            get { return storePath; }
        }

        /// <summary>
        /// The certificates of the store, in file name order.
        /// </summary>
        public IEnumerable<X509Certificate2> Enumerate()
        {
            List<X509Certificate2> certificates = new List<X509Certificate2>();
            string certs = Path.Combine(storePath, "certs");
            if (Directory.Exists(certs))
            {
                List<string> files = new List<string>(Directory.GetFiles(certs, "*.der"));
                files.Sort(System.StringComparer.Ordinal);
                foreach (string file in files)
                {
                    certificates.Add(new X509Certificate2(File.ReadAllBytes(file)));
                }
            }
            return certificates;
        }
    }
}
