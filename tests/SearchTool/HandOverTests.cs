/*
 * Runs the search tool against a terminal process and launched copies of the tool program, and
 * checks what each hand-over sends. The constructor builds a configExe folder holding the tool and
 * its libraries. It also builds a configData folder of files whose text is their own name, so any
 * copy can be recognized. The config.ini it writes gives ABC1.0 every key while XYZ1.0 lacks
 * configData. Rows 0 to 3 are then notified as ABC, EPR, XYZ and QQQ. Launched programs leave
 * their window handles in hwnd.ini.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DaldeVex;
using SearchTool;
using SearchTool.Database;
using Xunit;

namespace Tests.SearchTool
{
    /// <summary>
    /// Handing terminals to the config tool, the download tool and the center, with the
    /// tool stand-in in configExe; what is sent to their windows is read from the record file.
    /// </summary>
    public class HandOverTests : IDisposable
    {
        private Process terminal;
        private MainFrm frm;

        public HandOverTests()
        {
            // The comma-separated line gives the terminal its answers. Its IP, port and password
            // reappear in the data later sent to the config tool.
            terminal = Tool.startTerminals("E0FD8623BA01,ABC,1.0,大门,192.168.1.101,192.168.1.1,255.255.255.0,0,4035,1,1,192.168.1.2,4015,30,123456");
            Directory.CreateDirectory(Tool.path("configExe"));
            Directory.CreateDirectory(Tool.path("configData"));
            foreach (string name in new[] { "Tool.exe", "DaldeVex.dll", "libkernel32.so", "libUser32.so" })
            {
                File.Copy(Tool.path(name), Tool.path("configExe\\" + name), true);
            }
            foreach (string name in new[] { "abc.data", "abc.bin", "epr.data", "epr.bin" })
            {
                File.WriteAllText(Tool.path("configData\\" + name), name);
            }
            // Removing the copied files means each test sees only what its own hand-over wrote.
            File.Delete(Tool.path("configExe\\local.data"));
            File.Delete(Tool.path("configExe\\program.bin"));
            File.WriteAllText(Tool.path("config.ini"), "[config]\r\n[ABC1.0]\r\nconfigExe=Tool.exe\r\nconfigData=abc.data\r\ndownloadExe=Tool.exe\r\n"
                + "downloadData=abc.data\r\ndownloadBin=abc.bin\r\n[XYZ1.0]\r\nconfigExe=Tool.exe\r\ndownloadExe=Tool.exe\r\ndownloadData=abc.data\r\n");
            frm = Tool.start(true);
            Tool.notify(frm, "E0FD8623BA01", "ABC", "192.168.1.101", 1, 1, "大门");
            Tool.notify(frm, "E0FD8623BA02", "EPR", "192.168.1.102", 1, 2, "后门");
            Tool.notify(frm, "E0FD8623BA03", "XYZ", "192.168.1.103", 1, 3, "车库");
            Tool.notify(frm, "E0FD8623BA04", "QQQ", "192.168.1.104", 1, 4, "走廊");
        }

        public void Dispose()
        {
            Tool.stop(frm);
            terminal.Kill();
            // Kills every process whose command line contains configExe, which covers the tools
            // launched from that folder.
            Process.Start("pkill", "-f configExe").WaitForExit();
        }

        /// <summary>
        /// A value of 0 means the program has not written its handle yet.
        /// </summary>
        private static int hwnd(string key)
        {
            return new IniFile(Tool.path("hwnd.ini")).readInt("HWND", key, 0);
        }

        private static string[] record()
        {
            return DaldeVex.MessagerTests.readRecord();
        }

        private void onRow(int row, string menu)
        {
            Tool.select(frm, row);
            Tool.run(() => Tool.menu(frm, menu));
        }

        [Fact]
        public void TheConfigToolGetsTheDataFileAndThenTheTerminalOrAMessageWhenOpen()
        {
            // Rows 1 to 3 are turned away in turn, and no data file is copied. EPR gets the
            // download-mode message, XYZ (no configData) the missing data file message, and QQQ
            // (no section) the missing tool message.
            onRow(1, "启动配置工具");
            onRow(2, "启动配置工具");
            onRow(3, "启动配置工具");
            Assert.Equal(new[] { "该设备处于下载模式，不能打开配置工具", "不存在对应的数据文件", "不存在对应的配置工具" }, Person.messages);
            Assert.False(File.Exists(Tool.path("configExe\\local.data")));

            onRow(0, "启动配置工具");
            Assert.Equal("abc.data", File.ReadAllText(Tool.path("configExe\\local.data")));
            Assert.False(Global.data.ajb.mutual.startOk);
            // The tool runs as a separate process, so the test waits up to 8 s for its first
            // record line.
            Assert.True(UiHelper.pumpUntil(() => record().Length > 0, 8000));
            int configWnd = hwnd("configWnd");
            Assert.NotEqual(0, configWnd);
            // IP 192.168.1.101, port 4035 and the password, zero-ended
            Assert.Equal(new[] { "SendMessage hwnd=" + configWnd + " msg=0x4A wParam=0 data=C0 A8 01 65 0F C3 31 32 33 34 35 36 00" }, record());

            // With the config tool already open, a further request sends 0x467 with wParam 1 to
            // its window.
            onRow(3, "启动配置工具");
            Assert.Equal("SendMessage hwnd=" + configWnd + " msg=0x467 wParam=1 lParam=0", record().Last());
        }

        [Fact]
        public void TheDownloadToolGetsItsFilesAfterTheTerminalEntersDownloadMode()
        {
            List<string> frames = new List<string>();
            // Output lines arrive on another thread, hence the lock around the shared list.
            terminal.OutputDataReceived += (s, e) => { lock (frames) { frames.Add(e.Data); } };
            onRow(0, "启动下载工具");
            Assert.Equal("abc.data", File.ReadAllText(Tool.path("configExe\\local.data")));
            Assert.Equal("abc.bin", File.ReadAllText(Tool.path("configExe\\program.bin")));
            Assert.True(UiHelper.pumpUntil(() => hwnd("configWnd") != 0, 8000));
            Assert.False(Global.data.ajb.mutual.startOk);
            lock (frames)
            {
                // Each request is the 20 characters after "<- ", seven hex bytes joined by dashes.
                string[] requests = frames.Where(f => f != null && f.Contains(" <- ")).Select(f => f.Substring(f.IndexOf("<- ") + 3, 20)).ToArray();
                Assert.Equal(new[] { "11-00-00-00-00-0F-1E", "11-00-00-00-00-07-1E" }, requests);
            }

            // The first tool is closed and its handle cleared, so the wait below only succeeds
            // once the new window writes its handle.
            Process.Start("pkill", "-f configExe").WaitForExit();
            new IniFile(Tool.path("hwnd.ini")).writeInt("HWND", "configWnd", 0);
            // For the EPR row, the tool, data and program files are picked through open-file
            // dialogs, which are answered in the queued order.
            Person.pickFile(Tool.path("configExe/Tool.exe"));
            Person.pickFile(Tool.path("configData/epr.data"));
            Person.pickFile(Tool.path("configData/epr.bin"));
            onRow(1, "启动下载工具");
            Assert.Equal("epr.data", File.ReadAllText(Tool.path("configExe\\local.data")));
            Assert.Equal("epr.bin", File.ReadAllText(Tool.path("configExe\\program.bin")));
            Assert.True(UiHelper.pumpUntil(() => hwnd("configWnd") != 0, 8000));
            Assert.Empty(Person.messages);
        }

        [Fact]
        public void TerminalsAreExportedToTheCenterWithTheirProductInfo()
        {
            onRow(0, "导出到中心");
            Assert.Equal(new[] { "中心未启动，或者中心与搜索工具不在同一系统内" }, Person.messages);

            // Started with the center argument, the tool program writes centerWnd, which the wait
            // below looks for.
            Process.Start(Path.Combine(Application.StartupPath, "configExe", "Tool.exe"), "center");
            Assert.True(UiHelper.pumpUntil(() => hwnd("centerWnd") != 0, 8000));
            int centerWnd = hwnd("centerWnd");
            TerInfo ti = new TerInfo { strCode = "ABC", idNum = 3, zoneNum = 8, outputNum = 2, surpportLcd = 1, terType = 4 };
            // The product info goes both into the database and into the loaded list.
            ti.saveToDb(Global.data.db.userdb);
            Global.data.db.userdb.terinfoCollect.terList.Add(ti);

            onRow(0, "导出到中心");
            Tool.rows(frm).Items[0].Checked = true;
            Tool.rows(frm).Items[2].Checked = true;
            Tool.run(() => Tool.menu(frm, "导出选择项到中心"));
            // Row 0 is exported twice, once alone and once as a checked row, so abc appears twice
            // below. XYZ has no product info, and the bytes that info would give are zero.
            Assert.Equal(new[] { "中心未启动，或者中心与搜索工具不在同一系统内", "导出成功", "导出完毕" }, Person.messages);
            // commId, terId, zones, outputs, LCD, online time, idNum, type, password, name (GB2312)
            string abc = " msg=0x4A wParam=1124 data=01 01 08 02 01 00 1E 03 04 06 31 32 33 34 35 36 04 B4 F3 C3 C5";
            string xyz = " msg=0x4A wParam=1124 data=01 03 00 00 00 00 1E 00 00 06 31 32 33 34 35 36 04 B3 B5 BF E2";
            Assert.Equal(new[] { abc, abc, xyz }.Select(line => "SendMessage hwnd=" + centerWnd + line), record());
        }

        [Fact]
        public void AMessageFromAnotherProgramRestoresTheMinimizedWindow()
        {
            frm.WindowState = FormWindowState.Minimized;
            object[] args = { Message.Create(frm.Handle, 0x4c8, (IntPtr)1, IntPtr.Zero) };
            // WndProc is protected and takes the message by ref. It is called by reflection, and
            // the changed message is read back from the argument array.
            UiHelper.call(frm, "WndProc", args);
            Assert.Equal(FormWindowState.Normal, frm.WindowState);
            Assert.Equal((IntPtr)0x64, ((Message)args[0]).Result);
        }
    }
}
