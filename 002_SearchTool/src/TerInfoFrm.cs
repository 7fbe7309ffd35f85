/*
 * Edits the terminal records held in the user database. On Load, each TerInfo in the shared
 * collection becomes a list row whose Tag is the record itself, and selecting a row copies its
 * fields into the edit boxes. Add and delete write to the database before they touch terList and
 * the list view, so a database call that throws is only logged and changes neither. Codes stay
 * unique because the collection is searched before an add or a change of code.
 */
using System;
using System.Windows.Forms;
using DaldeVex;
using SearchTool.Database;

namespace SearchTool
{
    /// <summary>
    /// 产品信息配置: the product info of each terminal code, kept in the database.
    /// </summary>
    public partial class TerInfoFrm : Form
    {
        /// <summary>
        /// Taken from Global.data.db.userdb on Load, so it is null before then; the handlers add to
        /// and remove from this object's terList directly.
        /// </summary>
        private TerInfoCollect terCollect;

        public TerInfoFrm()
        {
            InitializeComponent();
            Often.setDetailProperty(lstTerInfo);
            // etCode is not in this array, so the code box does not get the key handler that the
            // four numeric boxes share.
            foreach (TextBox et in new TextBox[] { etIdNum, etZoneNum, etOutputNum, etTerType })
            {
                et.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
            }
        }

        private void TerInfoFrm_Load(object sender, EventArgs e)
        {
            terCollect = Global.data.db.userdb.terinfoCollect;
            foreach (TerInfo info in terCollect.terList)
            {
                displayToLst(info);
            }
        }

        private void displayToLst(TerInfo info)
        {
            ListViewItem item = new ListViewItem();
            // The record rides in Tag, so modify, delete and selection get it back from the row
            // without looking the code up.
            item.Tag = info;
            displayToItem(item);
            lstTerInfo.Items.Add(item);
        }

        private void displayToItem(ListViewItem item)
        {
            TerInfo info = (TerInfo)item.Tag;
            // Clearing first lets the same row be redrawn after a modify without appending a
            // second set of columns; setting Text then restores the first column.
            item.SubItems.Clear();
            item.Text = info.strCode;
            item.SubItems.Add(info.idNum.ToString());
            item.SubItems.Add(info.zoneNum.ToString());
            item.SubItems.Add(info.outputNum.ToString());
            // Only the value 1 shows as supported; 0 or any other value shows as not supported.
            item.SubItems.Add(1 == info.surpportLcd ? "支持" : "不支持");
            item.SubItems.Add(info.terType.ToString());
        }

        private bool checkInput()
        {
            // The && chain stops at the first failing box. The ranges keep every number inside a
            // byte for readInput: 编号数量 accepts 1 to 240, and the other three accept 0 to 255.
            return Common.checkEmpty(etCode, "代号") && Common.checkRange(etIdNum, "编号数量", 1, 240)
                && Common.checkRange(etZoneNum, "防区数量", 0, 255) && Common.checkRange(etOutputNum, "输出数量", 0, 255)
                && Common.checkRange(etTerType, "设备类型", 0, 255);
        }

        private void readInput(TerInfo info)
        {
            info.strCode = etCode.Text;
            // byte.Parse relies on checkInput having passed; the handlers here call this only
            // after it returns true.
            info.idNum = byte.Parse(etIdNum.Text);
            info.zoneNum = byte.Parse(etZoneNum.Text);
            info.outputNum = byte.Parse(etOutputNum.Text);
            info.surpportLcd = (byte)(ckLcd.Checked ? 1 : 0);
            info.terType = byte.Parse(etTerType.Text);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (!checkInput())
                {
                    return;
                }
                // Rejects the new record if find returns any record for the typed code.
                if (null != terCollect.find(etCode.Text))
                {
                    MessageBox.Show("相同的代号已经存在");
                    return;
                }
                TerInfo info = new TerInfo();
                readInput(info);
                // The record is saved to the database before it joins terList and the view, so a
                // throw here adds it nowhere.
                info.saveToDb(Global.data.db.userdb);
                terCollect.terList.Add(info);
                displayToLst(info);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void btnMod_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the first selected row is changed; with no selection or bad input, the
                // click does nothing.
                if (0 >= lstTerInfo.SelectedItems.Count || !checkInput())
                {
                    return;
                }
                ListViewItem item = lstTerInfo.SelectedItems[0];
                TerInfo info = (TerInfo)item.Tag;
                // readInput overwrites strCode, so the code from before the edit is kept here for
                // updateToDb.
                string strOldCode = info.strCode;
                // The duplicate check runs only when the code changed, so keeping the same code
                // does not match the record against itself. For example, changing A1 to A2 is
                // refused if another record already has A2.
                if (0 != string.Compare(strOldCode, etCode.Text) && null != terCollect.find(etCode.Text))
                {
                    MessageBox.Show("相同的代号已经存在");
                    return;
                }
                readInput(info);
                info.updateToDb(Global.data.db.userdb, strOldCode);
                displayToItem(item);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            try
            {
                if (0 >= lstTerInfo.SelectedItems.Count)
                {
                    return;
                }
                ListViewItem item = lstTerInfo.SelectedItems[0];
                TerInfo info = (TerInfo)item.Tag;
                // The record is removed from the database first, so if deleteFromDb throws,
                // terList and the view still hold it.
                info.deleteFromDb(Global.data.db.userdb);
                terCollect.terList.Remove(info);
                lstTerInfo.Items.Remove(item);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void lstTerInfo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (0 >= lstTerInfo.SelectedItems.Count)
                {
                    return;
                }
                // Copies the selected record into the boxes, so pressing modify without edits
                // writes back the same values.
                TerInfo info = (TerInfo)lstTerInfo.SelectedItems[0].Tag;
                etCode.Text = info.strCode;
                etIdNum.Text = info.idNum.ToString();
                etZoneNum.Text = info.zoneNum.ToString();
                etOutputNum.Text = info.outputNum.ToString();
                ckLcd.Checked = 1 == info.surpportLcd;
                etTerType.Text = info.terType.ToString();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }
    }
}
