// Stand-in for the Accon AGLink library (AGL4), which no registry serves. It holds only the
// members TIAProjectLoader calls. No licence key is accepted, so the library is never activated
// and every Symbolic_ call answers the "not activated" error code; no symbol logic is written.
using System;

namespace Accon.AGLink
{
    public static class AGL4
    {
        /// <summary>
        /// The error code every call answers while the library is not activated (AGLink's errors
        /// are negative numbers).
        /// </summary>
        public const int AGL40_NOT_ACTIVATED = -0x7F;

        public enum TiaFilterFlags
        {
            SYMBOLIC_UDP_TIA_SYMPROJ_FLAGS_NONE = 0,
            SYMBOLIC_UDP_TIA_SYMPROJ_FLAGS_NO_EMPTY_PATHS = 1,
        }

        public enum AglFilterFlags
        {
            SYMBOLIC_FLAGS_NONE = 0,
        }

        /// <summary>
        /// Activate - no key is accepted by the stand-in.
        /// </summary>
        public static int Activate(string licenseKey)
        {
            return AGL40_NOT_ACTIVATED;
        }

        public static int Symbolic_LoadTIAProjectSymbolsWithFilter(string projectFile, ref IntPtr handle, string filter, TiaFilterFlags flags, ref int result, ref int reserved)
        {
            return AGL40_NOT_ACTIVATED;
        }

        public static int Symbolic_SaveAGLinkSymbolsToFileWithFilter(IntPtr handle, string symbolFile, string filter, AglFilterFlags flags, ref int result, ref int reserved)
        {
            return AGL40_NOT_ACTIVATED;
        }

        public static int Symbolic_FreeHandle(IntPtr handle)
        {
            return AGL40_NOT_ACTIVATED;
        }
    }
}
