/*
 * Tests the main window's terminal search and the sending of changed settings against
 * Terminal.exe. That process is started with three terminals, and the two ABC ones share
 * 192.168.1.101. search clicks the search button through Tool.run and requires the click to take
 * 10 to 13 seconds. The first test also checks two refusals before a search starts. The second
 * edits rows, adds one for a terminal that does not exist and sends all, then follows both the
 * send results and the search the window runs afterwards.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DaldeVex;
using SearchTool;
using SearchTool.Database;
using Xunit;

namespace Tests.SearchTool
{
    /// <summary>
    /// 搜索 and 发送配置命令 against the terminal stand-in.
    /// </summary>
    public class SearchSendTests : IDisposable
    {
        private Process terminal;
        private MainFrm frm;

        public SearchSendTests()
        {
            // Given out of the listed order: 车库 comes first here but last in the search list, and
            // only it differs in the last field; the send test shows its row getting 密码错误.
            terminal = Tool.startTerminals(
                "E0FD8623BA05,XYZ,2.1,车库,192.168.1.105,192.168.1.1,255.255.255.0,1,4035,1,5,192.168.1.2,4015,30,8888",
                "E0FD8623BA01,ABC,1.0,大门,192.168.1.101,192.168.1.1,255.255.255.0,0,4035,1,1,192.168.1.2,4015,30,123456",
                "E0FD8623BA03,ABC,1.0,后门,192.168.1.101,192.168.1.1,255.255.255.0,0,4035,1,3,192.168.1.2,4015,30,123456");
            frm = Tool.start(true);
        }

        public void Dispose()
        {
            Tool.stop(frm);
            terminal.Kill();
        }

        private void search()
        {
            DateTime begin = DateTime.Now;
            Tool.run(() => Tool.click(frm, "btnSearch"));
            Assert.InRange((DateTime.Now - begin).TotalSeconds, 10, 13);
        }

        [Fact]
        public void SearchListsEachTerminalOnceSortedWithItsConflictsAndIsRefusedWhileThePortIsTaken()
        {
            // A non-zero configWnd in hwnd.ini makes the search refuse with the first expected
            // message; it is put back to 0 right after.
            new IniFile(Tool.path("hwnd.ini")).writeInt("HWND", "configWnd", 77);
            Tool.click(frm, "btnSearch");
            new IniFile(Tool.path("hwnd.ini")).writeInt("HWND", "configWnd", 0);
            // Closing mutual makes the next search open local port 4133 from search.ini again,
            // where it meets the socket below.
            Global.data.ajb.mutual.close();
            // a program that holds the port without sharing it
            using (Socket other = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // With ReuseAddress off this bind is exclusive, so the window's own bind fails and
                // shows the port-taken message.
                other.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                other.Bind(new IPEndPoint(IPAddress.Any, 4133));
                Tool.click(frm, "btnSearch");
            }
            UiHelper.pump(100);
            Assert.Equal(new[] { "请先关闭配置工具", "端口号被占用，若已经打开了配置工具请先关闭掉" }, Person.messages);

            search();
            Assert.Equal("3", UiHelper.field<TextBox>(frm, "etNum").Text);
            Assert.Equal(new[]
            {
                "ABC 1.0 大门 192.168.1.101 E0FD8623BA01 1 1 192.168.1.2 4015 30 4035 192.168.1.1 255.255.255.0 不允许 有相同IP地址",
                "ABC 1.0 后门 192.168.1.101 E0FD8623BA03 1 3 192.168.1.2 4015 30 4035 192.168.1.1 255.255.255.0 不允许 有相同IP地址",
                "XYZ 2.1 车库 192.168.1.105 E0FD8623BA05 1 5 192.168.1.2 4015 30 4035 192.168.1.1 255.255.255.0 允许 ",
            }, Tool.rows(frm).Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
            // Rows with an IP conflict are red and the rest black.
            Assert.Equal(System.Drawing.Color.Red, Tool.rows(frm).Items[0].ForeColor);
            Assert.Equal(System.Drawing.Color.Black, Tool.rows(frm).Items[2].ForeColor);
        }

        [Fact]
        public void SentChangesAreAppliedAndTheNextSearchShowsThemOrTheirError()
        {
            search();
            // a terminal that answered the search but is gone when the changes are sent
            Tool.notify(frm, "E0FD8623BA09", "ABC", "192.168.1.109", 2, 9, "走廊");
            // Marked as changed without a dialog, so the send includes this row.
            Tool.info(frm, 3).changed = true;
            // Row 1 is 后门: it moves from the shared .101 to .103, device number 4 and center port
            // 4016.
            Tool.select(frm, 1);
            Person.fill<ModFrm>(f =>
            {
                Person.type(f, "etName", "新后门", "etIp", "192.168.1.103", "etTerId", "4", "etCenterPort", "4016");
                Tool.click(f, "btnOk");
            });
            Tool.run(() => Tool.menu(frm, "修改"));
            Tool.select(frm, 2);
            Person.fill<ModFrm>(f =>
            {
                Person.type(f, "etName", "新车库");
                Tool.click(f, "btnOk");
            });
            Tool.run(() => Tool.menu(frm, "修改"));
            UiHelper.field<CheckBox>(frm, "ckSelAll").Checked = true;
            Person.say("OK");
            Tool.run(() => Tool.click(frm, "btnSendAll"));
            Assert.Equal("确定要发送吗？", Person.messages.Last());

            // The missing terminal has to be marked failed within 4500 ms.
            Assert.True(UiHelper.pumpUntil(() => Tool.info(frm, 3).sendFailure, 4500), "no answer: 发送失败");
            Assert.Equal("发送失败", Tool.rows(frm).Items[3].SubItems[14].Text);
            Assert.Equal("密码错误", Tool.rows(frm).Items[2].SubItems[14].Text);

            // the automatic search 5 s after the send
            Assert.True(UiHelper.pumpUntil(() => Tool.rows(frm).Items.Count == 3 && Global.data.searchCollect.searchList.Count == 3
                && Tool.rows(frm).Items[1].SubItems[2].Text != "后门"
                && Application.OpenForms.Count == 1, 20000));
            UiHelper.pump(200);
            Assert.Equal("大门,新后门,车库", Tool.column(frm, 2));
            Assert.Equal("192.168.1.101,192.168.1.103,192.168.1.105", Tool.column(frm, 3));
            Assert.Equal("1,4,5", Tool.column(frm, 6));
            Assert.Equal("4015,4016,4015", Tool.column(frm, 8));
            // 大门 and 新后门 no longer share an IP, so their error cells are empty; 车库 keeps its old
            // name and the 密码错误 result because its send was refused.
            Assert.Equal(",,密码错误", Tool.column(frm, 14));
            Assert.Equal(System.Drawing.Color.Black, Tool.rows(frm).Items[1].ForeColor);
            Assert.Equal(System.Drawing.Color.Red, Tool.rows(frm).Items[2].ForeColor);
        }
    }
}
