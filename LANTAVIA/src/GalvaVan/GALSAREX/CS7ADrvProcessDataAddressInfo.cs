using ICSDrvClassLibrary;
using LANTAVIA.GCHelper;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Handle data of a symbol's Value variable: the parsed symbol (address at the driver), its
    /// memory area name and the process value the driver's change queue updates.
    /// </summary>
    public class CS7ADrvProcessDataAddressInfo
    {
        /// <summary>
        /// The service's logger, set in OnStart before any worker thread exists.
        /// </summary>
        public static LANTAVIA.Logger.CErrorLogger logger;

        /// <summary>
        /// Cookies of the registered exceptions; an entry of the driver's change queue carries the
        /// cookie of the address info it belongs to.
        /// </summary>
        public static readonly CGCHandleCookieTable GCHandleCookieTable = new CGCHandleCookieTable();

        public CS7ADrvProcessDataAddressInfo(string identifier)
        {
            this.Identifier = identifier;
            int pos = identifier.LastIndexOf(".Symbols.");
            if (pos > 0)
            {
                string ownerPath = identifier.Substring(0, pos);
                this.DrvObjectName = ownerPath.Substring(ownerPath.LastIndexOf('.') + 1);
            }
        }

        /// <summary>
        /// Node identifier of the symbol ("...Symbols.&lt;symbol&gt;").
        /// </summary>
        public string Identifier { get; private set; }

        /// <summary>
        /// Name of the driver object (channel, device, data block or driver) holding the symbol.
        /// </summary>
        public string DrvObjectName { get; set; }

        public CICSDrvSymbol SymbolInfo { get; set; }

        public string MemAreaString { get; set; }

        public CS7ADrvProcessValue Value { get; set; }

        /// <summary>
        /// Cookie of the exception registered at the driver while monitored items exist.
        /// </summary>
        public System.IntPtr Cookie { get; set; }
    }
}
