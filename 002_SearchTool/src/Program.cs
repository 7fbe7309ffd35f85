/*
 * Starts the log, then runs the main window until it closes. Exceptions from the window go to the
 * log; exceptions outside it, such as from setting up the log, go to the console, and the finally
 * block closes the log on the way out.
 */
using System;
using System.Windows.Forms;

namespace SearchTool
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Global.log = new DaldeVex.Log("searchToolLog");
                Global.log.enableTrace = false;
                Global.log.start();

                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    MainFrm mainFrm = new MainFrm();
                    Application.Run(mainFrm);
                }
                catch (System.Exception e)
                {
                    Global.log.outputException(e);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                Global.log.close();
            }
        }
    }
}
