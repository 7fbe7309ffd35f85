/*
 * Entry point: enables visual styles and runs MainFrm as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace SimulateDisplay
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainFrm());
        }
    }
}
