/*
 * Drives the scan-management window through adds, edits, a file import, a delete and two clears,
 * comparing the list view, the t_scan table and what a restart loads back. texts joins each list
 * row's cells with spaces, stored reads the table in scanNo order, and add fills the name, device
 * number and MAC boxes before pressing add. Answers for confirmation boxes are queued with
 * Person.say before the step that raises them, and Person.messages records the texts shown, in
 * order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SearchTool;
using SearchTool.Database;
using SqliteDb;
using Xunit;

namespace Tests.SearchTool
{
    public class ScanFrmTests
    {
        private static string[] texts(ScanFrm scan)
        {
            return UiHelper.field<ListView>(scan, "lstScanInfo").Items.Cast<ListViewItem>()
                .Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
        }

        private static string[] stored()
        {
            List<string> rows = new List<string>();
            SqliteReader reader = Global.data.db.userdb.execReader("SELECT scanNo, name, terId, mac FROM t_scan ORDER BY scanNo");
            while (reader.read())
            {
                rows.Add(string.Format("{0} {1} {2} {3}", reader.getInt32(0), reader.getString(1), reader.getInt32(2), reader.getString(3)));
            }
            reader.close();
            return rows.ToArray();
        }

        private static void add(ScanFrm scan, string name, string terId, string mac)
        {
            Person.type(scan, "etName", name, "etTerId", terId, "etMac", mac);
            Tool.click(scan, "btnAdd");
        }

        [Fact]
        public void ScansAreAddedModifiedImportedDeletedAndCleanedAndKeptAcrossARestart()
        {
            MainFrm frm = Tool.start(true);
            string[] afterImport = null, afterEdits = null, storedAfterEdits = null;
            Person.fill<ScanFrm>(scan =>
            {
                add(scan, "门口", "5", "00aa11bb22cc");
                // Differs from the first MAC only in letter case and is refused as already
                // present.
                add(scan, "重复", "6", "00AA11BB22CC");
                // Eleven hex digits, so it is refused with the empty-or-bad-format message.
                add(scan, "错误", "6", "00AA11BB22C");
                add(scan, "后门", "6", "0011223344FF");
                add(scan, "侧门", "7", "0011223344EE");

                UiHelper.field<ListView>(scan, "lstScanInfo").Items[0].Selected = true;
                Person.type(scan, "etName", "大门", "etTerId", "9", "etMac", "00AA11BB22CC");
                Tool.click(scan, "btnMod");
                Person.type(scan, "etMac", "00AA11BB22C");
                // Refused for the bad MAC, so the first edit stays.
                Tool.click(scan, "btnMod");

                // the file brings a known MAC, whose replacement is confirmed, a new one and a
                // known MAC whose replacement is cancelled
                Person.say("OK", "Cancel");
                byte[] file = Tool.scanFile(12, "0011223344FF", "后门二", 13, "0011223344DD", "车库", 14, "0011223344EE", "侧门二");
                UiHelper.call(scan, "decodeFile", new BinaryReader(new MemoryStream(file)));
                afterImport = texts(scan);

                UiHelper.field<ListView>(scan, "lstScanInfo").Items[0].Selected = true;
                Tool.click(scan, "btnDel");
                afterEdits = texts(scan);
                storedAfterEdits = stored();
                scan.Close();
            });
            Tool.run(() => Tool.menu(frm, "扫描管理"));

            Assert.Equal(new[] { "相同的MAC地址已经存在", "MAC地址为空或格式不正确", "MAC地址为空或格式不正确", "MAC地址0011223344FF已经存在，是否替换？", "MAC地址0011223344EE已经存在，是否替换？" }, Person.messages);
            // The confirmed replacement drops the 后门 row and appends 后门二, so it sits after 侧门
            // rather than in 后门's place.
            Assert.Equal(new[] { "1 大门 9 00AA11BB22CC", "2 侧门 7 0011223344EE", "3 后门二 12 0011223344FF", "4 车库 13 0011223344DD" }, afterImport);
            Assert.Equal(new[] { "1 侧门 7 0011223344EE", "2 后门二 12 0011223344FF", "3 车库 13 0011223344DD" }, afterEdits);
            // Stored numbers keep their gaps: 侧门 keeps 3, the import handed out 4 and 5, and the
            // deleted and replaced rows had taken 1 and 2, while the list view numbers its rows
            // from 1.
            Assert.Equal(new[] { "3 侧门 7 0011223344EE", "4 后门二 12 0011223344FF", "5 车库 13 0011223344DD" }, storedAfterEdits);
            Tool.stop(frm);

            frm = Tool.start(false);
            ScanInfoCollect collect = Global.data.db.userdb.scanCollect;
            Assert.Equal(new[] { "0011223344EE", "0011223344FF", "0011223344DD" }, collect.scanList.Select(s => s.strMac));
            // The allocation counter comes back as 6, the number after the last one handed out.
            Assert.Equal(6, collect.allocNo);
            string[] reloaded = null;
            Person.fill<ScanFrm>(scan =>
            {
                reloaded = texts(scan);
                // The first clear is cancelled and the second confirmed; each asks first, and the
                // list and the table end empty.
                Person.say("Cancel", "OK");
                Tool.click(scan, "btnClean");
                Tool.click(scan, "btnClean");
                scan.Close();
            });
            Tool.run(() => Tool.menu(frm, "扫描管理"));
            Assert.Equal(afterEdits, reloaded);
            Assert.Equal(new[] { "确定要清除吗？", "确定要清除吗？" }, Person.messages);
            Assert.Empty(collect.scanList);
            Assert.Empty(stored());
            Tool.stop(frm);
        }
    }
}
