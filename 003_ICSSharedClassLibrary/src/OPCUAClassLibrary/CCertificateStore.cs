namespace OPCUAClassLibrary
{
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
    }
}
