namespace LanbeVio
{
    /// <summary>
    /// Channel form for channels whose devices are polled; base of the physical-address channel
    /// form (CICSFormChanCfg_Phys). The common channel form holds everything a polled channel shows.
    /// </summary>
    public class CICSFormChanCfg_Polled : CICSFormChanCfg_Common
    {
        public CICSFormChanCfg_Polled()
        {
        }

        public CICSFormChanCfg_Polled(CICSFormMain parent)
            : base(parent)
        {
        }
    }
}
