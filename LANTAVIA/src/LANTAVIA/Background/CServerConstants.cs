using System;

namespace LANTAVIA.Background
{
    static class CServerConstants
    {
        /// <summary>
        /// With 30 seconds, the configuration is saved at most twice a minute.
        /// </summary>
        public const Int32 CONFIG_SAVE_CYCLE_SECONDS = 30;

        /// <summary>
        /// For documentation purposes only. 
        /// To avoid side effects and errors during the transition from S7-OPCS to S7A-OPCS the string "S7-Server" is not used.
        /// </summary>
        public const String ROOT_NODE_IDENTIFIER = "S7A-Server";

        /// <summary>
        /// 120 minutes equals a two-hour demo run.
        /// </summary>
        public const Int32 DEMO_TIME_MINUTES = 120;
    };
}
