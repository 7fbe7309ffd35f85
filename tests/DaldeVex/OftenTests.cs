/*
 * Tests the Often helpers and Timestamp by input and expected output. The cases cover byte and
 * text conversions, numbers read at fixed offsets of a buffer, and IP checks. They also cover the
 * input checks with their message boxes, the key filters, and path splitting. The hit tests and
 * dragging that make a borderless form sizable and movable are tested, as are times converted to
 * and from seconds since a base year. The input-check test relies on Person to read and close each
 * message box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DaldeVex;
using DaldeVex.ProtectClass;
using Xunit;

namespace Tests.DaldeVex
{
    /// <summary>
    /// The helpers: conversions, input checks, paths, the borderless-window support and times.
    /// </summary>
    public class OftenTests
    {
        [Fact]
        public void BytesTextAndNumbersConvertBothWays()
        {
            Assert.Equal("01 AB FF", Often.bytesToHexString(new byte[] { 0x01, 0xAB, 0xFF }));
            // The (start, count) form clips the count to the array's end, and a start at the end
            // gives an empty string.
            Assert.Equal("AB", Often.bytesToHexString(new byte[] { 0x01, 0xAB }, 1, 5));
            Assert.Equal("", Often.bytesToHexString(new byte[] { 0x01 }, 1, 1));
            // Lower-case hex parses the same as upper-case.
            Assert.Equal(new byte[] { 0x01, 0xAB, 0xff }, Often.hexStrToBytes("01 ab FF"));

            byte[] text = { 0x41, 0x42, 0, 0xD6, 0xD5, 0xB6, 0xCB, 0 };
            // Text is read from the offset up to the next zero byte, or to the array's end when no
            // zero follows.
            Assert.Equal("AB", Often.getAsciiString(text, 0));
            Assert.Equal("终端", Often.getGb2312String(text, 3));
            Assert.Equal("AB", Often.getAsciiString(new byte[] { 0x41, 0x42 }, 0));
            Assert.Equal(new byte[] { 0xD6, 0xD5, 0xB6, 0xCB }, Often.strToGb2312Bytes("终端"));
            Assert.Equal(new byte[] { 0x41, 0x42 }, Often.strToAsciiBytes("AB"));

            byte[] buffer = { 9, 0, 0, 1, 2, 0xE0, 0xFD, 0x86, 0x23, 0xBA, 0x95 };
            // synInt reads four bytes from the offset, most significant first: 00 00 01 02 is
            // 0x0102, which is 258.
            Assert.Equal(258, Often.synInt(buffer, 1));
            Assert.Equal("E0FD8623BA95", Often.synMac(buffer, 5));
            // From index 9 only two bytes are left, and the result is 0.
            Assert.Equal(0, Often.synInt(buffer, 9));
        }

        [Fact]
        public void AddressesAreCheckedAndConverted()
        {
            Assert.True(Often.IP.isIpAddress("192.168.1.255"));
            Assert.False(Often.IP.isIpAddress("192.168.1.256"));
            Assert.False(Often.IP.isIpAddress("192.168.1"));
            Assert.Equal(new byte[] { 10, 0, 0, 7 }, Often.IP.ipToArray("10.0.0.7"));
            Assert.Null(Often.IP.ipToArray("10.0.0"));
            Assert.Equal("127.0.0.1:4035", Often.IP.createAddress("127.0.0.1", 4035).ToString());
            Assert.Equal(Often.IP.getAllLocalIp()[0], Often.IP.getLocalIp());
        }

        [Fact]
        public void InputChecksShowTheirMessageAndKeyFiltersLetOnlyTheirKeys()
        {
            // reset clears what earlier tests left in Person and starts the timer that reads and
            // closes each message box.
            Person.reset();
            TextBox box = new TextBox();
            Form frm = new Form();
            frm.Controls.Add(box);
            frm.Show();
            // Each failing check shows one message box, so the six failures below give six
            // messages in order. The passing checks add none.
            Assert.False(Often.checkEmpty(box, "名称"));
            box.Text = "300";
            Assert.False(Often.checkNumRange(box, "编号", 0, 239));
            box.Text = "23x";
            Assert.False(Often.checkNumRange(box, "编号", 0, 239));
            box.Text = "12345";
            Assert.False(Often.checkAjbPsw(box));
            box.Text = "1234";
            Assert.True(Often.checkAjbPsw(box));
            Assert.True(Often.checkNumRange(box, "编号", 0, 9999));
            box.Text = "1.2.3";
            Assert.False(Often.IP.checkInputIp(box, "IP"));
            box.Text = "70000";
            Assert.False(Often.IP.checkPort(box, "端口"));
            UiHelper.pump(100);
            Assert.Equal(new[] { "名称不能为空", "编号范围不正确", "编号 输入不正确", "密码必须是4或6位数字串", "IP格式不正确", "端口的范围不正确，应该在 0-65535 之间" }, Person.messages);

            KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('7'), dot = new KeyPressEventArgs('.');
            // A filter marks a key it rejects as Handled, which keeps it out of the box. A digit
            // passes limitInputNumber, and the dot passes limitInputNumAndDot.
            Often.limitInputNumber(null, letter);
            Often.limitInputNumber(null, digit);
            Often.limitInputNumAndDot(null, dot);
            Assert.True(letter.Handled);
            Assert.False(digit.Handled);
            Assert.False(dot.Handled);
            Person.disposeSeen();
            frm.Dispose();
        }

        [Fact]
        public void FileNameAndPathSplitAtTheLastBackslash()
        {
            // Both calls split at the last backslash. Without a backslash, the whole string is the
            // name and the path is empty.
            Assert.Equal("tool.exe", Often.getFileName("C:\\tools\\tool.exe"));
            Assert.Equal("C:\\tools", Often.getFilePath("C:\\tools\\tool.exe"));
            Assert.Equal("tool.exe", Often.getFileName("tool.exe"));
            Assert.Equal("", Often.getFilePath("tool.exe"));
        }

        /// <summary>
        /// Sends WM_NCHITTEST (0x84) for a client point. lParam packs the screen coordinates with y
        /// in the high 16 bits and x in the low 16, and the hit code comes back in Result.
        /// </summary>
        private static int hitTest(Form frm, int x, int y)
        {
            Point screen = frm.PointToScreen(new Point(x, y));
            Message msg = Message.Create(frm.Handle, 0x84, IntPtr.Zero, (IntPtr)((screen.Y << 16) | screen.X));
            Assert.True(Often.changeSizeWndProc(frm, ref msg));
            return msg.Result.ToInt32();
        }

        [Fact]
        public void ABorderlessWindowIsSizedAtItsEdgesAndDraggedByItsTitleBar()
        {
            Form frm = new Form();
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.StartPosition = FormStartPosition.Manual;
            frm.SetBounds(100, 100, 300, 200);
            Panel title = new Panel();
            title.SetBounds(0, 0, 300, 30);
            title.Controls.Add(new Label { Left = 10, Top = 5 });
            frm.Controls.Add(title);
            frm.Show();
            UiHelper.pump(100);
            int w = frm.ClientSize.Width, h = frm.ClientSize.Height;
            // The codes are the standard hit-test values: 13 top-left, 17 bottom-right, 10 left
            // edge, 12 top edge and 15 bottom edge. The top edge wins even over the title panel at
            // (150, 3).
            Assert.Equal(13, hitTest(frm, 2, 2));
            Assert.Equal(17, hitTest(frm, w - 2, h - 2));
            Assert.Equal(10, hitTest(frm, 2, 100));
            Assert.Equal(12, hitTest(frm, 150, 3));
            Assert.Equal(15, hitTest(frm, 150, h - 1));
            // A left button down (0x201) is rewritten into a non-client button down (0xA1) on the
            // caption (wParam 2), which lets the system drag the form. A mouse move (0x200) is
            // reported as not handled.
            Message click = Message.Create(frm.Handle, 0x201, IntPtr.Zero, (IntPtr)1);
            Assert.True(Often.changeSizeWndProc(frm, ref click));
            Assert.Equal(0xA1, click.Msg);
            Assert.Equal((IntPtr)2, click.WParam);
            Message other = Message.Create(frm.Handle, 0x200, IntPtr.Zero, IntPtr.Zero);
            Assert.False(Often.changeSizeWndProc(frm, ref other));

            // Once the panel is registered, dragging its child label moves the whole form.
            Often.setTitleBarPanel(frm, title);
            Control label = title.Controls[0];
            UiHelper.mouse(label, "OnMouseDown", MouseButtons.Left, 4, 6);
            UiHelper.mouse(label, "OnMouseMove", MouseButtons.Left, 40, 60);
            Point mouse = Control.MousePosition;
            // The expected location is worked out from the real cursor: the cursor position minus
            // the grab point (4, 6) minus the label's offset inside the panel.
            Assert.Equal(new Point(mouse.X - 4 - label.Left, mouse.Y - 6 - label.Top), frm.Location);
            UiHelper.mouse(label, "OnMouseUp", MouseButtons.Left, 40, 60);
            frm.Location = new Point(5, 5);
            // After the button is released, a move with no button leaves the form where it was
            // put.
            UiHelper.mouse(label, "OnMouseMove", MouseButtons.None, 50, 50);
            Assert.Equal(new Point(5, 5), frm.Location);
            frm.Dispose();
        }

        [Fact]
        public void TimesConvertToSecondsFromTheBaseYearAndBack()
        {
            // Seconds count from the start of the base year given to the constructor. The round
            // trips below show that no second is lost.
            Timestamp stamp = new Timestamp(2020);
            DateTime time = new DateTime(2024, 5, 1, 8, 30, 15);
            int seconds = stamp.toInt(time);
            Assert.Equal(time, stamp.toDatetime(seconds));
            Assert.Equal(seconds, stamp.toInt("2024-05-01 08:30:15"));
            // The second argument adds milliseconds to the time.
            Assert.Equal(time.AddMilliseconds(250), stamp.toDatetime(seconds, 250));
            Assert.Equal("2024-05-01 08:30:15", stamp.toString(seconds));
        }
    }
}
