using System.Linq;
using ICSDrvClassLibrary;

namespace LanbeVio
{
    /// <summary>
    /// The S7A main form: the configuration forms of the S7A objects and the S7A settings.
    /// S7A devices are polled; a physical channel gets the physical channel form, a symbolic one
    /// (TIA, SIMOTION) the common one; the data block form follows the class of the channel's data blocks.
    /// </summary>
    public class CS7AFormMain : CICSFormMain
    {
        protected override CICSDrv CreateICSDrv()
        {
            return new S7AClassLibrary.CS7ADrv();
        }

        protected override bool ReadAppConfig()
        {
            return AppConfig.ReadAppConfig();
        }

        protected override void BuildNewDriverForm(CICSDrv drv, out CICSFormDrvConfig newDriverCfgForm)
        {
            newDriverCfgForm = new CICSFormDrvConfig(this);
        }

        protected override void BuildNewChannelForm(CICSDrvChannel channel, out CBaseCfgForm newChannelCfgForm)
        {
            newChannelCfgForm = channel is CICSDrvChannelPhys ? new CICSFormChanCfg_Phys(this) : new CICSFormChanCfg_Common(this);
        }

        protected override void BuildNewDeviceForm(CICSDrvDevice device, out CBaseCfgForm newDeviceCfgForm)
        {
            newDeviceCfgForm = new CICSFormDevCfg_Polled(this);
        }

        /// <summary>
        /// A channel's data blocks are all of the class its kind creates: polled (physical) blocks
        /// get the S7A block form, the others the common data block form.
        /// </summary>
        protected override void BuildNewDataBlockForm(CICSDrvChannel channel, out CBaseCfgForm newDataBlockCfgForm)
        {
            CICSDrvDataBlock dataBlock = channel.DeviceList.SelectMany(x => x.DataBlockList).FirstOrDefault();
            if (dataBlock is CICSDrvDataBlockPolled)
            {
                newDataBlockCfgForm = new CS7AFormDataBlockCfg(this);
            }
            else
            {
                newDataBlockCfgForm = new CFormDataBlockCfg_Common(this);
            }
        }

        protected override CICSFormHelpAbout CreateFormHelpAbout()
        {
            return new CICSFormHelpAbout();
        }
    }
}
