/*
 * Drives Messager in both directions. Outgoing calls are checked through user32.rec, one line per
 * call. Incoming messages are built by hand and fed to wndProc to test the handler maps: plain
 * maps are keyed by message number, copy-data maps by the WM_COPYDATA wParam. wndProc reports
 * whether a map took the message.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DaldeVex;
using Xunit;

namespace Tests.DaldeVex
{
    /// <summary>
    /// The named collection groups these tests, which delete and read user32.rec in the working
    /// directory.
    /// </summary>
    [Collection("record")]
    public class MessagerTests
    {
        public static string[] readRecord()
        {
            // A missing record file reads as no lines, so callers can poll its Length before
            // anything has been written.
            return File.Exists("user32.rec") ? File.ReadAllLines("user32.rec") : new string[0];
        }

        [Fact]
        public void SentMessagesReachTheRecordFileWithTheirValuesAndBytes()
        {
            File.Delete("user32.rec");
            Messager msger = new Messager();
            msger.sendMsg(501, 0x467, 1, 7);
            // sendBytes goes out as WM_COPYDATA (0x4A), with the given number as wParam: 0x464
            // appears in the record as 1124.
            msger.sendBytes(502, 0x464, new byte[] { 0x01, 0xAB });
            // The string is sent as its GB2312 bytes, D6 D5 B6 CB for 终端, with no zero after them.
            msger.sendString(503, 3, "终端");
            // With no window of that name, findWindow returns 0, and the record shows an empty
            // class name.
            Assert.Equal(0, msger.findWindow("搜索工具"));

            Assert.Equal(new[]
            {
                "SendMessage hwnd=501 msg=0x467 wParam=1 lParam=7",
                "SendMessage hwnd=502 msg=0x4A wParam=1124 data=01 AB",
                "SendMessage hwnd=503 msg=0x4A wParam=3 data=D6 D5 B6 CB",
                "FindWindow class= name=搜索工具",
            }, readRecord());
        }

        /// <summary>
        /// Builds a WM_COPYDATA message the way another program would send it. The payload and the
        /// COPYDATASTRUCT each go into unmanaged memory, and lpData is set before the structure is
        /// copied out. Both blocks are handed back through memory.
        /// </summary>
        private static Message copyData(int subType, byte[] data, out IntPtr[] memory)
        {
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.cbData = data.Length;
            cds.lpData = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, cds.lpData, data.Length);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            Marshal.StructureToPtr(cds, lParam, false);
            memory = new[] { cds.lpData, lParam };
            return Message.Create(IntPtr.Zero, Messager.WM_COPYDATA, (IntPtr)subType, lParam);
        }

        [Fact]
        public void MapsRouteMessagesThroughWndProcAndCopyDataIsDecoded()
        {
            Messager msger = new Messager();
            string text = null;
            byte[] bytes = null;
            int userMsgs = 0;
            msger.addMap(Messager.WM_USER + 1, (object s, ref Message m) => userMsgs++);
            // The handlers cast their sender to Messager, so wndProc must pass itself as the
            // sender.
            msger.addCopyDataMap(1, (object s, ref Message m) => text = ((Messager)s).decodeString(ref m));
            msger.addCopyDataMap(2, (object s, ref Message m) => bytes = ((Messager)s).decodeBytes(ref m));

            Message msg = Message.Create(IntPtr.Zero, Messager.WM_USER + 1, IntPtr.Zero, IntPtr.Zero);
            Assert.True(msger.wndProc(ref msg));
            IntPtr[] memory;
            msg = copyData(1, new byte[] { 0xD6, 0xD5, 0xB6, 0xCB }, out memory);
            Assert.True(msger.wndProc(ref msg));
            Assert.Equal("终端", text);
            msg = copyData(2, new byte[] { 9, 8, 7 }, out memory);
            Assert.True(msger.wndProc(ref msg));
            Assert.Equal(new byte[] { 9, 8, 7 }, bytes);
            msg = copyData(5, new byte[] { 1 }, out memory);
            // There is no copy-data map for subtype 5, so wndProc returns false.
            Assert.False(msger.wndProc(ref msg));

            msger.removeMap(Messager.WM_USER + 1);
            msg = Message.Create(IntPtr.Zero, Messager.WM_USER + 1, IntPtr.Zero, IntPtr.Zero);
            Assert.False(msger.wndProc(ref msg));
            // Only the first WM_USER + 1 reached the handler; after removeMap the second is not
            // handled.
            Assert.Equal(1, userMsgs);
        }
    }
}
