namespace OPCUAClassLibrary
{
    /// <summary>
    /// Result codes of the S7A-Server methods, shared by the service (which answers them) and the
    /// configuration GUI (which calls the methods); the numbers travel as UInt32 output arguments.
    /// </summary>
    public static partial class OPCUAErrors
    {
        public enum EServerStatusCode : uint
        {
            ServerStatus_NoError = 0,
            ServerStatus_ExceptionError,
            ServerStatus_StatusExceptionError,
            ServerStatus_ArgumentCountError,
            ServerStatus_BadParameterError,
            ServerStatus_MethodNotSupportedError,
            ServerStatus_ServerBusyError,
            ServerStatus_NoAnswerError,
            ServerStatus_NotConnectedError,
            ServerStatus_NoEndpointError,
            ServerStatus_ContextError,
            ServerStatus_MissingConfigurationError,
            ServerStatus_AddressSpaceInvalidError,
            ServerStatus_RejectedIdentityTokenError,
            ServerStatus_IdentityTokenRetryNeededError,
            ServerStatus_CertInvalidError,
            ServerStatus_AddCertError,
            ServerStatus_CertificateNotApprovedError,
            ServerStatus_CertificateAuthorityAccessError,
            ServerStatus_CertificateAuthorityRegisterError,
            ServerStatus_CertificateAuthorityRequestError,
            ServerStatus_InvalidStoreIDError,
            ServerStatus_InvalidStorePath,
            ServerStatus_StorePathEmptyError,
            ServerStatus_StoreNotFoundError,
        }

        /// <summary>
        /// Outcome of the server's certificate check (ValidateCertificate method).
        /// </summary>
        public enum ECertificateValidationResults : uint
        {
            ServerCertificateOk = 0,
            ServerCertificateInvalid,
            ServerCertificateHostnameInvalid,
            ServerCertificateApplicationUriMismatch,
            ServerPrivateKeyRejected,
        }
    }
}
