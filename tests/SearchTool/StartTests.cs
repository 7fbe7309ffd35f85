/*
 * Runs the real Program.Main through reflection to check a full start and close. A first session
 * seeds user.db with one scan and one product, then Main starts on that database. The fill
 * callback records the window handle, the searchWnd value in hwnd.ini and the loaded counts, and
 * answers the close question Cancel, then OK. After Main returns, hwnd.ini is expected back at 0,
 * the connection gone and one log file holding the start and close markers.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DaldeVex;
using SearchTool;
using SearchTool.Database;
using Xunit;

namespace Tests.SearchTool
{
    public class StartTests
    {
        [Fact]
        public void StartLogsWritesItsWindowLoadsTheDatabaseAndClosingAsksFirst()
        {
            MainFrm first = Tool.start(true);
            ScanInfo scan = new ScanInfo { terId = 3, strMac = "0011223344AA", strName = "门" };
            scan.saveToDb(Global.data.db.userdb);
            new TerInfo { strCode = "ABC", idNum = 2 }.saveToDb(Global.data.db.userdb);
            Tool.stop(first);

            // Log puts its folder right after the base directory, as it is given.
            string logDir = AppDomain.CurrentDomain.BaseDirectory + "searchToolLog";
            // Emptied first so that the single file read below is this run's log.
            if (Directory.Exists(logDir))
            {
                Directory.Delete(logDir, true);
            }
            Directory.CreateDirectory(logDir);
            Person.reset();
            int hwnd = 0, written = 0, scans = 0, products = 0;
            bool keptOpen = false;
            Person.fill<MainFrm>(f =>
            {
                hwnd = f.Handle.ToInt32();
                written = new IniFile(Tool.path("hwnd.ini")).readInt("HWND", "searchWnd", 0);
                scans = Global.data.db.userdb.scanCollect.scanList.Count;
                products = Global.data.db.userdb.terinfoCollect.terList.Count;
                Person.say("Cancel", "OK");
                f.Close();
                // The cancelled close leaves the form visible; the confirmed second close lets
                // Main return.
                keptOpen = f.Visible;
                f.Close();
            });
            typeof(MainFrm).Assembly.GetType("SearchTool.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            Assert.NotEqual(0, hwnd);
            Assert.Equal(hwnd, written);
            Assert.Equal(1, scans);
            Assert.Equal(1, products);
            Assert.True(keptOpen);
            Assert.Equal(new[] { "确定要关闭吗？", "确定要关闭吗？" }, Person.messages);
            Assert.Equal(0, new IniFile(Tool.path("hwnd.ini")).readInt("HWND", "searchWnd", -1));
            Assert.Null(Global.data.db.userdb.connect);
            string log = File.ReadAllText(Directory.GetFiles(logDir)[0]);
            Assert.Contains("启动日志", log);
            Assert.Contains("关闭日志", log);
            Directory.Delete(logDir, true);
        }
    }
}
