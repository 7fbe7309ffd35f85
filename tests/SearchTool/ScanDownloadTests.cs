/*
 * Checks the scan window's download from a server process. The constructor writes a two-row scan
 * file named 2468 into test_scans, points scan.ini at ScanServer.exe on local port 4155, removes
 * any earlier downloaded copy and opens a fresh main window. download queues answers for the scan
 * window and for the verify dialog that its download button opens, then opens the scan window from
 * the menu. served gathers the lines the server prints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SearchTool;
using Xunit;

namespace Tests.SearchTool
{
    /// <summary>
    /// 从服务器下载 in the scan window, against the scan server stand-in.
    /// </summary>
    public class ScanDownloadTests : IDisposable
    {
        /// <summary>
        /// Filled on the process output thread, so reads that may overlap new lines take its lock.
        /// </summary>
        private List<string> served = new List<string>();
        private Process server;
        private MainFrm frm;

        public ScanDownloadTests()
        {
            string folder = Path.Combine(Application.StartupPath, "test_scans");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "2468"), Tool.scanFile(31, "E0FD8623BA01", "大门", 32, "E0FD8623BA02", "后门"));
            File.WriteAllText(Tool.path("scan.ini"), "[config]\r\nsrvIp=127.0.0.1\r\nsrvPort=4155\r\n");
            Directory.CreateDirectory(Tool.path("ScanFile"));
            // Without this, a copy left by an earlier run would let the byte comparison pass
            // without any download.
            File.Delete(Tool.path("ScanFile\\2468"));
            server = Tool.startStub("ScanServer.exe", folder + " 4155", served);
            frm = Tool.start(true);
        }

        public void Dispose()
        {
            Tool.stop(frm);
            server.Kill();
        }

        private void download(string code, Func<bool> done)
        {
            Person.fill<ScanFrm>(scan =>
            {
                Person.fill<VerifyFrm>(f =>
                {
                    Person.type(f, "etVerifyCode", code);
                    Tool.click(f, "btnOk");
                });
                Tool.click(scan, "btnDownLoad");
                // Waits at most 5000 ms for done; a timeout is not reported here but shows up in
                // the test's asserts.
                UiHelper.pumpUntil(done, 5000);
                scan.Close();
            });
            Tool.run(() => Tool.menu(frm, "扫描管理"));
        }

        [Fact]
        public void ADownloadedFileLandsInScanFileAndItsRowsJoinTheListAndTheDatabase()
        {
            download("2468", () => Global.data.db.userdb.scanCollect.scanList.Count == 2);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Application.StartupPath, "test_scans", "2468")), File.ReadAllBytes(Tool.path("ScanFile\\2468")));
            Assert.Equal(new[] { "大门 31", "后门 32" }, Global.data.db.userdb.scanCollect.scanList.Select(s => s.strName + " " + s.terId));
            Tool.stop(frm);
            // Restarting on the same user.db shows that the downloaded rows, with their MACs, were
            // written to the database.
            frm = Tool.start(false);
            Assert.Equal(new[] { "E0FD8623BA01", "E0FD8623BA02" }, Global.data.db.userdb.scanCollect.scanList.Select(s => s.strMac));
        }

        [Fact]
        public void AnUnknownCodeIsNotFoundAndAnOddLengthCodeIsRefusedBeforeSending()
        {
            download("135", () => Person.messages.Count == 1);
            Assert.Equal(new[] { "验证码不存在" }, Person.messages);
            // One line only: the three-digit code is refused before anything reaches the server,
            // unlike 1357 below.
            Assert.Single(served);

            download("1357", () => Person.messages.Count == 2);
            Assert.Equal(new[] { "验证码不存在", "验证码不存在" }, Person.messages);
            lock (served)
            {
                Assert.Contains(served, line => line.EndsWith("<- 55-00-0A-07-0A-00-13-57-85-55"));
                Assert.Contains(served, line => line.EndsWith("-> 55-00-08-07-8A-04-9D-55"));
            }
            Assert.Empty(Global.data.db.userdb.scanCollect.scanList);
        }
    }
}
