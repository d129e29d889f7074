using System.Configuration;

namespace OPCUAClassLibrary
{
    public partial class COPCUASrv
    {
        /// <summary>
        /// User name and password of the configuration login to the S7A OPC UA Server: the GUI
        /// logs in with them and the service accepts a user name token only when both match. They
        /// come from the appSettings keys OPC_UA_LU / OPC_UA_LP of the running program's config
        /// file; without them no user name login is accepted.
        /// </summary>
        public static readonly string OPC_UA_LU = ConfigurationManager.AppSettings["OPC_UA_LU"];
        public static readonly string OPC_UA_LP = ConfigurationManager.AppSettings["OPC_UA_LP"];
    }
}
