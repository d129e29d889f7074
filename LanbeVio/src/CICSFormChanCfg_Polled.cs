using ICSDrvClassLibrary;
using LanbeVio.ChannelForms;

namespace LanbeVio
{
    /// <summary>
    /// Channel form for channels whose devices are polled; base of the physical-address channel
    /// form (CICSFormChanCfg_Phys). The common channel form holds the settings; this level adds the
    /// polled channel's statistics panel.
    /// </summary>
    public class CICSFormChanCfg_Polled : CICSFormChanCfg_Common
    {
        protected CUserControlChanStat_Polled userControlChanStat_Polled;

        public CICSFormChanCfg_Polled()
        {
        }

        public CICSFormChanCfg_Polled(CICSFormMain parent)
            : base(parent)
        {
            this.userControlChanStat_Polled = new CUserControlChanStat_Polled();
            this.userControlChanStat_Polled.Name = "userControlChanStat_Polled";
            this.userControlChanStat_Polled.Location = new System.Drawing.Point(0, 0);
            this.userControlChanStat_Polled.Size = new System.Drawing.Size(700, 306);
            this.collapsiblePanelStatistics.PanelContainer.Controls.Add(this.userControlChanStat_Polled);
        }

        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            base.ProcessStatisticsObject(icsDrvObject, requestType);
            // A channel that is not polled (S5 over TCP, PG/PC interface) has only the common counters.
            if (icsDrvObject is CICSDrvChannelPolled)
            {
                this.userControlChanStat_Polled.ProcessStatisticsObject(icsDrvObject, requestType);
            }
        }
    }
}
