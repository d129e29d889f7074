using System.ServiceProcess;

namespace ServerService
{
    static class CProgram
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        static void Main()
        {
#if DEBUG
            CS7AOPCUAServerService ips7Svc = new CS7AOPCUAServerService();
            ips7Svc.OnDebug();
            ips7Svc.Stop();
            return;
#endif
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] 
			    { 
				new CS7AOPCUAServerService() 
			    };
                ServiceBase.Run(ServicesToRun);
            }
        }
    }
}
