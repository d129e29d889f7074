namespace OPCUAClassLibrary
{
    public partial class CPropValue
    {
        /// <summary>
        /// Per-property result of GetPropertyData / SetPropertyData.
        /// </summary>
        public enum EMethodStatus : uint
        {
            ibEResultSuccess = 0,
            ibEResultFailure = 1,
        }
    }
}
