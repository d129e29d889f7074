namespace OPCUAClassLibrary
{
    /// <summary>
    /// Groups of the server settings read and written through GetPropertyData / SetPropertyData;
    /// the number is the methods' first input argument.
    /// </summary>
    public enum EUAConfigPropertiesGroupId
    {
        GrpApplication = 0,
        GrpSecurity = 1,
        GrpCertificateStores = 2,
        GrpCertificateAuthority = 3,
        GrpServerCertificate = 4,
    }
}
