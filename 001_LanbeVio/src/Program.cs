using System;
using System.Windows.Forms;

namespace LanbeVio
{
    static class Program
    {
        /// <summary>
        /// Starts the configuration GUI: the S7A main form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CS7AFormMain());
        }
    }
}
