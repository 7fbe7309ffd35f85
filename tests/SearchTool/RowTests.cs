using System;
using System.Linq;
using System.Windows.Forms;
using SearchTool;
using SearchTool.Database;
using Xunit;

namespace Tests.SearchTool
{
    /// <summary>
    /// What the menus do with the rows of a search, the rows made from notify frames.
    /// </summary>
    public class RowTests : IDisposable
    {
        private MainFrm frm;

        public RowTests()
        {
            frm = Tool.start(true);
            Tool.notify(frm, "0000000000A1", "ABC", "192.168.1.10", 1, 1, "甲");
            Tool.notify(frm, "0000000000A2", "ABC", "192.168.1.20", 1, 2, "乙");
            Tool.notify(frm, "0000000000A3", "ABC", "192.168.1.30", 1, 3, "丙");
            Global.data.searchCollect.analyConflict();
        }

        public void Dispose()
        {
            Tool.stop(frm);
        }

        [Fact]
        public void ASearchListsEachTerminalOnceAndMarksConflicts()
        {
            // A repeat notify with the same MAC and IP adds no row. The same MAC at a new IP, or a
            // new MAC at a taken IP, each adds one, giving five rows.
            Tool.notify(frm, "0000000000A2", "ABC", "192.168.1.20", 1, 2, "乙");
            Tool.notify(frm, "0000000000A1", "ABC", "192.168.1.40", 2, 1, "丁");
            Tool.notify(frm, "0000000000B1", "ABC", "192.168.1.30", 3, 1, "戊");
            Global.data.searchCollect.analyConflict();
            Assert.Equal("192.168.1.10,192.168.1.20,192.168.1.30,192.168.1.40,192.168.1.30", Tool.column(frm, 3));
            Assert.Equal("5", UiHelper.field<TextBox>(frm, "etNum").Text);
            // Both rows of a repeated MAC and both rows of a repeated IP get the text, and such
            // rows are drawn red.
            Assert.Equal("有相同MAC地址,,有相同IP地址,有相同MAC地址,有相同IP地址", Tool.column(frm, 14));
            Assert.Equal(System.Drawing.Color.Red, Tool.rows(frm).Items[0].ForeColor);
            Assert.Equal(System.Drawing.Color.Black, Tool.rows(frm).Items[1].ForeColor);
            SearchInfo info = Tool.info(frm, 1);
            Assert.Equal(new object[] { "ABC", "1.0", "乙", "0000000000A2", "192.168.1.1", "255.255.255.0", 4035, "192.168.1.2", 4015, 30, "123456" },
                new object[] { info.strCode, info.strVersion, info.strTerName, info.strTerMac, info.strGateWay, info.strMask, info.terPort, info.strCenterIp, info.centerPort, info.onlineTime, info.strPsw });
        }

        [Fact]
        public void ModFrmEditsTheRowChecksItsInputAndKeepsThePassword()
        {
            Tool.select(frm, 1);
            // ModFrm is answered three times: a bad IP, then a five-digit password, then valid
            // input with DHCP checked. Each rejection shows its message and leaves the dialog open
            // for the next try.
            Person.fill<ModFrm>(f =>
            {
                Person.type(f, "etName", "新名", "etIp", "192.168.1.300");
                Tool.click(f, "btnOk");
                Person.type(f, "etIp", "192.168.1.10", "etPsw", "12345");
                Tool.click(f, "btnOk");
                Person.type(f, "etCommId", "7", "etCenterPort", "5000", "etPsw", "654321");
                Person.find<CheckBox>(f, c => c.Name == "ckDhcp").Checked = true;
                Tool.click(f, "btnOk");
            });
            Tool.run(() => Tool.menu(frm, "修改"));
            Assert.Equal(new[] { "IP地址格式不正确", "密码必须是4或6位数字串" }, Person.messages);
            SearchInfo info = Tool.info(frm, 1);
            Assert.True(info.changed);
            Assert.Equal(new object[] { "新名", "192.168.1.10", (byte)7, 5000, (byte)1, "654321" },
                new object[] { info.strTerName, info.strIp, info.commId, info.centerPort, info.dhcpFlg, info.strPsw });
            // The new password is also kept in searchCollect under the row's MAC.
            Assert.Equal("654321", Global.data.searchCollect.getPsw("0000000000A2"));
            Assert.Equal("甲,新名,丙", Tool.column(frm, 2));
            // The new IP .10 equals row 0's, so those two rows now conflict.
            Assert.Equal("有相同IP地址,有相同IP地址,", Tool.column(frm, 14));
        }

        [Fact]
        public void ReferenceModifyNumbersTheRowsBelowFromTheSelectedOne()
        {
            Tool.info(frm, 0).strCenterIp = "10.1.1.1";
            Tool.select(frm, 0);
            // Each row below the selected one gets the next address, a name such as 设备1.2, and the
            // selected row's center IP. The selected row itself is not marked changed.
            Tool.menu(frm, "参照修改");
            Assert.Equal("192.168.1.10,192.168.1.11,192.168.1.12", Tool.column(frm, 3));
            Assert.Equal("甲,设备1.2,设备1.3", Tool.column(frm, 2));
            Assert.Equal("10.1.1.1,10.1.1.1,10.1.1.1", Tool.column(frm, 7));
            Assert.True(Tool.info(frm, 2).changed);
            Assert.False(Tool.info(frm, 0).changed);
        }

        [Fact]
        public void MatchingTakesTheDeviceNumberAndNameOfTheScan()
        {
            UserDb userdb = Global.data.db.userdb;
            // The first scan's MAC is lower case yet still matches row 1, so matching ignores
            // case.
            foreach (ScanInfo scan in new[] { new ScanInfo { terId = 40, strMac = "0000000000a2", strName = "扫描乙" }, new ScanInfo { terId = 50, strMac = "0000000000A3", strName = "扫描丙" } })
            {
                scan.saveToDb(userdb);
                userdb.scanCollect.scanList.Add(scan);
            }
            Tool.select(frm, 0);
            // Row 0 has no scan, which gives the only message. Row 1 takes the scan's name and its
            // terId of 40.
            Tool.menu(frm, "匹配扫描");
            Tool.select(frm, 1);
            Tool.menu(frm, "匹配扫描");
            Assert.Equal(new[] { "不存在对应的扫描信息" }, Person.messages);
            Assert.Equal("甲,扫描乙,丙", Tool.column(frm, 2));
            Assert.False(Tool.info(frm, 0).changed);

            // Matching all checked rows gives row 2 terId 50, while row 0, with no scan, keeps
            // terId 1.
            Tool.rows(frm).Items[2].Checked = true;
            Tool.rows(frm).Items[0].Checked = true;
            Tool.menu(frm, "匹配所有勾选项");
            Assert.Equal("1,40,50", Tool.column(frm, 6));
            Assert.True(Tool.info(frm, 2).changed);
        }

        [Fact]
        public void AdjustingNumbersWrapsPast239ToTheNextCommIdAndRechecksConflicts()
        {
            // Row 2 gets terId 2 so that it clashes with row 1 before the adjustment.
            Tool.info(frm, 2).terId = 2;
            Global.data.searchCollect.analyConflict();
            Person.fill<TerIdFrm>(f =>
            {
                // A start terId of 240 is refused. Starting from commId 239 and terId 239, row 0
                // takes 239/239. For row 1, terId passes 239 and wraps to 0, and commId also
                // passes 239 and wraps to 0. Row 1 is therefore 0/0 and row 2 is 0/1.
                Person.type(f, "etCommId", "239", "etTerId", "240");
                Tool.click(f, "btnOk");
                Person.type(f, "etTerId", "239");
                Tool.click(f, "btnOk");
            });
            Tool.run(() => Tool.menu(frm, "自动调整编号"));
            Assert.Equal(new[] { "起始设备编号范围不正确" }, Person.messages);
            Assert.Equal("239,0,0", Tool.column(frm, 5));
            Assert.Equal("239,0,1", Tool.column(frm, 6));
            // The new numbers are all distinct, so no conflict text remains.
            Assert.Equal(",,", Tool.column(frm, 14));
        }

        [Fact]
        public void RangeIpGivesTheRowsAddressesUpToTheEndAndRechecksConflicts()
        {
            // Row 2 is moved onto row 1's address to create a conflict.
            Tool.info(frm, 2).strIp = "192.168.1.20";
            Global.data.searchCollect.analyConflict();
            Person.fill<RangeIpFrm>(f =>
            {
                // A two-part prefix is refused. With 10.0.0, start 5 and end 6, only two rows get
                // addresses, and row 2 keeps its own.
                Person.type(f, "etPrefix", "10.0", "etStart", "5", "etEnd", "6");
                Tool.click(f, "btnOk");
                Person.type(f, "etPrefix", "10.0.0");
                Tool.click(f, "btnOk");
            });
            Tool.run(() => Tool.menu(frm, "一键分配IP"));
            Assert.Equal(new[] { "网段格式不正确" }, Person.messages);
            Assert.Equal("10.0.0.5,10.0.0.6,192.168.1.20", Tool.column(frm, 3));
            Assert.Equal(",,", Tool.column(frm, 14));
            Assert.True(Tool.info(frm, 1).changed);
        }

        [Fact]
        public void ConflictsOnlyAndAllKeepTheirOwnColumnChoice()
        {
            // A fourth row at .30 conflicts with row 2.
            Tool.notify(frm, "0000000000A4", "ABC", "192.168.1.30", 2, 9, "丁");
            Global.data.searchCollect.analyConflict();
            PresentationControls.CheckBoxComboBox combo = UiHelper.field<PresentationControls.CheckBoxComboBox>(frm, "ckcomboxShow");
            ListView lst = Tool.rows(frm);
            // Unchecking combo item 2 hides column 1 by setting its width to 0.
            combo.CheckBoxItems[2].Checked = false;
            Assert.Equal(0, lst.Columns[1].Width);

            // The conflicts-only view lists and counts only the two conflicting rows and applies
            // its own column widths. Switching back to all rows restores the widths chosen there,
            // with column 1 still hidden.
            UiHelper.field<RadioButton>(frm, "rdShowError").Checked = true;
            Assert.Equal("丙,丁", Tool.column(frm, 2));
            Assert.Equal("2", UiHelper.field<TextBox>(frm, "etNum").Text);
            Assert.Equal(60, lst.Columns[1].Width);
            Assert.Equal(0, lst.Columns[8].Width);
            Assert.Equal(0, lst.Columns[14].Width);
            Assert.Equal(120, lst.Columns[2].Width);

            UiHelper.field<RadioButton>(frm, "rdShowAll").Checked = true;
            Assert.Equal("甲,乙,丙,丁", Tool.column(frm, 2));
            Assert.Equal(0, lst.Columns[1].Width);
            Assert.Equal(65, lst.Columns[8].Width);
        }

        [Fact]
        public void SelectAllChecksEveryRow()
        {
            UiHelper.field<CheckBox>(frm, "ckSelAll").Checked = true;
            Assert.Equal(3, Tool.rows(frm).CheckedItems.Count);
            UiHelper.field<CheckBox>(frm, "ckSelAll").Checked = false;
            Assert.Empty(Tool.rows(frm).CheckedItems);
        }

        [Fact]
        public void RestoreBringsBackWhatTheLastSendHeld()
        {
            // Only rows 0 and 1 are sent, after the confirmation box is answered OK.
            Tool.rows(frm).Items[0].Checked = true;
            Tool.rows(frm).Items[1].Checked = true;
            Person.say("OK");
            Tool.run(() => Tool.click(frm, "btnSendAll"));
            Assert.Equal(new[] { "确定要发送吗？" }, Person.messages);

            // the next search finds the terminals with other values
            UiHelper.call(frm, "cleanAllItems");
            // cleanAllItems is private and called by reflection. Clearing searchList as well makes
            // the re-notified rows fresh rows holding the new values.
            Global.data.searchCollect.searchList.Clear();
            Tool.notify(frm, "0000000000A1", "ABC", "192.168.1.11", 5, 1, "甲二");
            Tool.notify(frm, "0000000000A2", "ABC", "192.168.1.21", 5, 2, "乙二");
            Tool.notify(frm, "0000000000A3", "ABC", "192.168.1.31", 5, 3, "丙二");
            Tool.select(frm, 0);
            // The menu restores only the selected row 0.
            Tool.menu(frm, "恢复到上次修改");
            Assert.Equal("甲,乙二,丙二", Tool.column(frm, 2));

            // btnRestoreMod restores every sent row: row 1 returns to 乙, .20 and commId 1. Row 2
            // was never sent and keeps its new values.
            Tool.click(frm, "btnRestoreMod");
            Assert.Equal("甲,乙,丙二", Tool.column(frm, 2));
            Assert.Equal("192.168.1.10,192.168.1.20,192.168.1.31", Tool.column(frm, 3));
            Assert.Equal("1,1,5", Tool.column(frm, 5));
            Assert.Equal("恢复完毕", Person.messages.Last());
        }
    }
}
