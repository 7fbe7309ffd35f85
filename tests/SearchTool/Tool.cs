/*
 * Helpers shared by the SearchTool tests: starting and stopping the main window, launching helper
 * processes, finding controls and menu items, and building the binary scan files and notify frames
 * the program reads. start deletes hwnd.ini and, when asked, user.db, then installs a new log and
 * clears Person's records before showing a MainFrm. stop closes Global.data and disposes the
 * windows Person saw. Tests pair the two calls. notify needs a started window because it takes a
 * packet from Global.data's pool and hands it to onRecvPacket.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DaldeVex;
using SearchTool;
using SearchTool.Database;

namespace Tests.SearchTool
{
    /// <summary>
    /// Starts and stops the search tool's main window the way Program.Main does, and makes the rows
    /// of a search from notify frames (the layout of AjbCommand's comment).
    /// </summary>
    public static class Tool
    {
        public static string path(string name)
        {
            return Application.StartupPath + "\\" + name;
        }

        public static MainFrm start(bool freshDb)
        {
            if (freshDb)
            {
                // File.Delete ignores a missing file, so these calls also work on a first start.
                File.Delete(path("user.db"));
            }
            File.Delete(path("hwnd.ini"));
            File.Delete("user32.rec");
            Global.log = new Log("searchToolLog");
            Person.reset();
            MainFrm frm = new MainFrm();
            frm.Show();
            // Pumping lets the window's load and show messages run before a test reads it.
            UiHelper.pump(100);
            return frm;
        }

        /// <summary>
        /// Starts a console stand-in from the runner's folder; what it prints goes to output.
        /// </summary>
        public static Process startStub(string exe, string args, List<string> output)
        {
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Application.StartupPath, exe), args);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            Process stub = new Process();
            stub.StartInfo = start;
            // Set by the first output line; the caller waits up to 10 s for it, then returns even
            // if nothing was printed.
            System.Threading.ManualResetEvent ready = new System.Threading.ManualResetEvent(false);
            stub.OutputDataReceived += (s, e) =>
            {
                // The handler runs on another thread, so additions are locked against readers.
                lock (output)
                {
                    output.Add(e.Data);
                }
                ready.Set();
            };
            stub.Start();
            stub.BeginOutputReadLine();
            ready.WaitOne(10000);
            return stub;
        }

        /// <summary>
        /// Points the search at the terminal stand-in on this machine and starts it with these
        /// terminals (its file's lines).
        /// </summary>
        public static Process startTerminals(params string[] terminals)
        {
            File.WriteAllText(path("search.ini"), "[config]\r\nsearchIp=127.0.0.1\r\nterPort=4135\r\nlocalPort=4133\r\n");
            File.WriteAllLines(path("test_terminals.txt"), terminals);
            return startStub("Terminal.exe", Path.Combine(Application.StartupPath, "test_terminals.txt") + " 4135", new List<string>());
        }

        public static void stop(MainFrm frm)
        {
            // Global.data is closed before the form is disposed, and the short pump lets queued
            // messages finish.
            Global.data.close();
            Person.disposeSeen();
            frm.Dispose();
            UiHelper.pump(50);
        }

        public static ListView rows(MainFrm frm)
        {
            return UiHelper.field<ListView>(frm, "lstRecord");
        }

        /// <summary>
        /// One column of every row, joined with commas.
        /// </summary>
        public static string column(MainFrm frm, int col)
        {
            return string.Join(",", rows(frm).Items.Cast<ListViewItem>().Select(i => i.SubItems[col].Text));
        }

        public static SearchInfo info(MainFrm frm, int row)
        {
            return (SearchInfo)rows(frm).Items[row].Tag;
        }

        public static void select(MainFrm frm, int row)
        {
            rows(frm).Items[row].Selected = true;
        }

        public static void menu(MainFrm frm, string text)
        {
            // mainMenu is searched before optMenu, and only the first item with matching text is
            // clicked; a text found in neither menu throws.
            foreach (string name in new[] { "mainMenu", "optMenu" })
            {
                foreach (ToolStripItem item in UiHelper.field<ContextMenuStrip>(frm, name).Items)
                {
                    if (item.Text == text)
                    {
                        item.PerformClick();
                        return;
                    }
                }
            }
            throw new ArgumentException(text);
        }

        public static void click(Form frm, string button)
        {
            UiHelper.field<Button>(frm, button).PerformClick();
        }

        /// <summary>
        /// Runs action, which opens a modal dialog, and pumps until every dialog answer was used.
        /// </summary>
        public static void run(Action action)
        {
            action();
            UiHelper.pump(100);
        }

        /// <summary>
        /// A scan file: 0xFF 0xFF, the row count, then per row device number, MAC and name.
        /// </summary>
        public static byte[] scanFile(params object[] rows)
        {
            MemoryStream ms = new MemoryStream();
            // The header is FF FF, 0 and the row count as one byte, so six arguments give 2 rows
            // and the count cannot exceed 255.
            ms.Write(new byte[] { 0xFF, 0xFF, 0, (byte)(rows.Length / 3) }, 0, 4);
            for (int i = 0; i < rows.Length; i += 3)
            {
                // The device number must be a boxed int; it is unboxed and then cut to one byte.
                ms.WriteByte((byte)(int)rows[i]);
                for (int k = 0; k < 6; k++)
                {
                    // Each pair of hex digits becomes one byte, so "E0FD8623BA01" gives E0 FD 86
                    // 23 BA 01.
                    ms.WriteByte(Convert.ToByte(((string)rows[i + 1]).Substring(k * 2, 2), 16));
                }
                // Names are GB2312 with a one-byte length in front; 大门 takes 4 bytes.
                byte[] name = Encoding.GetEncoding("GB2312").GetBytes((string)rows[i + 2]);
                ms.WriteByte((byte)name.Length);
                ms.Write(name, 0, name.Length);
            }
            return ms.ToArray();
        }

        public static byte[] notifyFrame(string mac, string code, string ip, int commId, int terId, string name)
        {
            // Fields sit at fixed offsets: MAC at 7, code at 13, version at 21, name at 29, IPs at
            // 61, 65 and 69, commId at 76, terId at 77 and a fourth IP at 78; byte 0 holds the
            // length, 94.
            byte[] f = new byte[94];
            f[0] = 94;
            f[5] = 13;
            f[6] = 30;
            for (int i = 0; i < 6; i++)
            {
                f[7 + i] = byte.Parse(mac.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            Encoding.ASCII.GetBytes(code).CopyTo(f, 13);
            Encoding.ASCII.GetBytes("1.0").CopyTo(f, 21);
            Encoding.GetEncoding("GB2312").GetBytes(name).CopyTo(f, 29);
            putIp(f, 61, ip);
            putIp(f, 65, "192.168.1.1");
            putIp(f, 69, "255.255.255.0");
            f[74] = 0x0F;
            f[75] = 0xC3;
            f[76] = (byte)commId;
            f[77] = (byte)terId;
            putIp(f, 78, "192.168.1.2");
            f[82] = 0x0F;
            f[83] = 0xAF;
            f[85] = 30;
            f[86] = 1;
            // The checksum is computed last, over a frame whose byte 93 is still 0.
            f[93] = AjbMutual.calculateCheckSum(f);
            return f;
        }

        private static void putIp(byte[] f, int index, string ip)
        {
            // Each dotted part becomes one byte; a part outside 0 to 255 makes byte.Parse throw.
            ip.Split('.').Select(byte.Parse).ToArray().CopyTo(f, index);
        }

        /// <summary>
        /// A terminal's notify frame reaching the main window as AjbCommand hands it on.
        /// </summary>
        public static void notify(MainFrm frm, string mac, string code, string ip, int commId, int terId, string name = "终端")
        {
            byte[] f = notifyFrame(mac, code, ip, commId, terId, name);
            Packet packet = Global.data.packetManage.getIdlePacket(f.Length);
            Array.Copy(f, packet.buffer, f.Length);
            // dataSize marks how many buffer bytes belong to the frame.
            packet.dataSize = (ushort)f.Length;
            frm.onRecvPacket(packet);
        }
    }
}
