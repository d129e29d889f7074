using ICSDrvClassLibrary;

namespace LanbeVio
{
    /// <summary>
    /// The S7A data block form: the physical block form with the S7A address text of the block's
    /// start and the S7A memory area names.
    /// </summary>
    public class CS7AFormDataBlockCfg : CICSFormDataBlockCfg_Phys
    {
        public CS7AFormDataBlockCfg(CICSFormMain parent)
            : base(parent)
        {
        }

        /// <summary>The block's start at a new index as I/O address text "&lt;device&gt;:&lt;area&gt;[&lt;DB no&gt;],&lt;index&gt;".</summary>
        protected override string FormatStartAddress(int startAddressIndex)
        {
            return (dataBlock as CICSDrvDataBlockPhys).FormatAddress(startAddressIndex);
        }

        protected override CICSDrvDataBlock.EMemArea_t GetMemAreaEnumValueFromString(string memAreaString)
        {
            CICSDrvDataBlock.EMemArea_t memArea;
            return CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetValue(memAreaString, out memArea) ? memArea : (CICSDrvDataBlock.EMemArea_t)(-1);
        }
    }
}
