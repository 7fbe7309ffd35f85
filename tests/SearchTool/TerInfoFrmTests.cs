/*
 * Covers the product window and how a product's idNum widens its device-number range in search
 * results. The first part adds, edits and deletes products and reloads them after a restart. The
 * second pushes notify frames into the main window and checks analyConflict and the automatic
 * renumbering menu.
 */
using System.Linq;
using System.Windows.Forms;
using SearchTool;
using SearchTool.Database;
using Xunit;

namespace Tests.SearchTool
{
    public class TerInfoFrmTests
    {
        private static void input(TerInfoFrm f, string code, string idNum)
        {
            // Zone, output and type values are fixed; only the code and idNum vary between calls.
            Person.type(f, "etCode", code, "etIdNum", idNum, "etZoneNum", "8", "etOutputNum", "2", "etTerType", "1");
        }

        [Fact]
        public void ProductsAreAddedModifiedAndDeletedAndTheirIdNumSetsTheDeviceNumberRange()
        {
            MainFrm frm = Tool.start(true);
            string[] shown = null;
            Person.fill<TerInfoFrm>(f =>
            {
                input(f, "ABC", "3");
                Tool.click(f, "btnAdd");
                // idNum 0 is refused with the range message.
                input(f, "XYZ", "0");
                Tool.click(f, "btnAdd");
                input(f, "XYZ", "1");
                Tool.click(f, "btnAdd");
                // Clicking add again with XYZ still typed is refused as a duplicate code.
                Tool.click(f, "btnAdd");
                ListView lst = UiHelper.field<ListView>(f, "lstTerInfo");
                // Row 0 is ABC, edited to idNum 4 with LCD support; row 1, XYZ, is then deleted.
                lst.Items[0].Selected = true;
                input(f, "ABC", "4");
                Person.find<CheckBox>(f, c => c.Name == "ckLcd").Checked = true;
                Tool.click(f, "btnMod");
                lst.Items[1].Selected = true;
                Tool.click(f, "btnDel");
                shown = lst.Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
                f.Close();
            });
            Tool.run(() => Tool.menu(frm, "产品信息配置"));
            Assert.Equal(new[] { "编号数量范围不正确", "相同的代号已经存在" }, Person.messages);
            Assert.Equal(new[] { "ABC 4 8 2 支持 1" }, shown);
            Tool.stop(frm);

            frm = Tool.start(false);
            TerInfo ti = Global.data.db.userdb.terinfoCollect.find("ABC");
            Assert.Equal(4, ti.idNum);
            Assert.Equal(1, ti.surpportLcd);
            Assert.Null(Global.data.db.userdb.terinfoCollect.find("XYZ"));

            // ABC at 10 takes 10..13: a terminal at 13 conflicts, one at 14 does not
            Tool.notify(frm, "000000000001", "ABC", "10.0.0.1", 1, 10);
            Tool.notify(frm, "000000000002", "EFG", "10.0.0.2", 1, 13);
            Tool.notify(frm, "000000000003", "EFG", "10.0.0.3", 1, 14);
            Global.data.searchCollect.analyConflict();
            Assert.Equal(new[] { "设备地址冲突", "设备地址冲突", "" }, Enumerable.Range(0, 3).Select(i => Tool.rows(frm).Items[i].SubItems[14].Text));

            Person.fill<TerIdFrm>(f =>
            {
                // Renumbering from 20: ABC takes 20 to 23 with its idNum 4, so the EFG terminals
                // after it get 24 and 25.
                Person.type(f, "etCommId", "2", "etTerId", "20");
                Tool.click(f, "btnOk");
            });
            Tool.run(() => Tool.menu(frm, "自动调整编号"));
            Assert.Equal(new[] { 20, 24, 25 }, Enumerable.Range(0, 3).Select(i => (int)Tool.info(frm, i).terId));

            // an EFG at 6 listed before an ABC at 4, which takes 4..7
            Tool.notify(frm, "000000000004", "EFG", "10.0.0.4", 3, 6);
            Tool.notify(frm, "000000000005", "ABC", "10.0.0.5", 3, 4);
            Global.data.searchCollect.analyConflict();
            // Both rows conflict even though the EFG row comes first, so ABC's range is checked
            // against rows listed before it as well.
            Assert.Equal(new[] { "设备地址冲突", "设备地址冲突" }, Enumerable.Range(3, 2).Select(i => Tool.rows(frm).Items[i].SubItems[14].Text));
            Tool.stop(frm);
        }
    }
}
