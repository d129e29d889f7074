namespace GalvaVan.GALSAREX.Methods
{
    /// <summary>
    /// The S7A-Server methods; the value is the Function of the CSystemFunction user data set on
    /// each method node (AddServerMethodes) and selects the CICSServerManager handler.
    /// </summary>
    public enum ESystemFunctions
    {
        FkGetPropertyData = 1,
        FkSetPropertyData,
        FkValidateCertificate,
        FkGetCurrentCertificates,
        FkCreateNewCertificate,
        FkSaveConfiguration,
        FkReloadConfiguration,
        FkGDSRegisterServer,
        FkGDSUpdateApplicationTrustList,
        FkUpdateServerTrustList,
        FkGDS_StartNewKeyPairRequest,
        FkGDS_FinishRequest,
        FkGDS_FindApplications,
        FkGetEndpointUrls,
        FkGetTrustList,
        FkDownloadCertificate,
        FkMoveOrCopyCertificate,
        FkRemoveCertificate,
        FkParseDiscoveryUrl,
    }
}
