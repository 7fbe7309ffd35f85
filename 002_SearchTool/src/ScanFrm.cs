/*
 * Keeps a list of scanned devices (name, device number, MAC) in step with the user database,
 * filled from that collection on load, from a binary scan file picked by the user, from a file
 * downloaded by verify code, or by hand through the text boxes. Row i of lstScanInfo and
 * scanCollect.scanList[i] describe the same device, and every handler that adds or removes one
 * also changes the other so that edit, replace and renumber can index both with one row number. A
 * download runs in steps: btnDownLoad_Click stores the code and sends the request, onRecvPacket
 * writes packet data to a file under ScanFile, and onMsg then decodes that file on the form's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SearchTool.Database;
using DaldeVex;

namespace SearchTool
{
    public partial class ScanFrm : Form
    {
        public ScanFrm()
        {
            InitializeComponent();
            Often.limitInputNumber(etTerId);
            Often.setDetailProperty(lstScanInfo);
        }

        private void ScanFrm_Load(object sender, EventArgs e)
        {
            // Publishes this form on the shared data object and binds to the user database's
            // collection; every later handler uses scanCollect, so they depend on this having run.
            Global.data.belvano.scanFrm = this;
            scanCollect = Global.data.db.userdb.scanCollect;
            foreach (ScanInfo scanInfo in scanCollect.scanList)
            {
                displayToLst(scanInfo);
            }
        }

        private void btnLoadFile_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "扫描文件|*.*";
                if (DialogResult.OK == openFileDialog.ShowDialog())
                {
                    using (BinaryReader reader = new BinaryReader(File.Open(openFileDialog.FileName, FileMode.Open)))
                    {
                        bool success = decodeFile(reader);
                        reader.Close();
                        if (!success)
                        {
                            MessageBox.Show("这不是正确的扫描文件");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Reads a file laid out as two 0xFF bytes, a big-endian 16-bit record count, then per
        /// record one device-number byte, six MAC bytes and a length-prefixed GB2312 name. Returns
        /// false on a bad header or on any exception, such as the file ending early; records read
        /// before the failure stay saved.
        /// </summary>
        private bool decodeFile(BinaryReader reader)
        {
            try
            {
                byte flag1 = reader.ReadByte();
                byte flag2 = reader.ReadByte();
                if (0xFF != flag1 || 0xFF != flag2)
                {
                    return false;
                }
                // Count bytes 0x01 0x02 give (1 << 8) + 2 = 258 records.
                int number = reader.ReadByte();
                number = number << 8;
                number += reader.ReadByte();
                for (int row = 0; row < number; row++)
                {
                    StringBuilder sb = new StringBuilder();
                    ScanInfo scanInfo = new ScanInfo();
                    scanInfo.terId = reader.ReadByte();
                    // Each MAC byte becomes two upper-case hex digits, so bytes 00 1A 2B 3C 4D 5E
                    // give "001A2B3C4D5E", the same 12-character form that etMac holds.
                    sb.Append(string.Format("{0:X2}", reader.ReadByte()));
                    sb.Append(string.Format("{0:X2}", reader.ReadByte()));
                    sb.Append(string.Format("{0:X2}", reader.ReadByte()));
                    sb.Append(string.Format("{0:X2}", reader.ReadByte()));
                    sb.Append(string.Format("{0:X2}", reader.ReadByte()));
                    sb.Append(string.Format("{0:X2}", reader.ReadByte()));
                    scanInfo.strMac = sb.ToString();
                    byte length = reader.ReadByte();
                    byte[] buffer = reader.ReadBytes(length);
                    scanInfo.strName = Encoding.GetEncoding("GB2312").GetString(buffer);

                    //检查Mac是否存在，如果在则替换
                    int foundPos = scanCollect.findPos(scanInfo.strMac);
                    if (-1 != foundPos)
                    {
                        ScanInfo existInfo = scanCollect.scanList[foundPos];
                        string strTip = string.Format("MAC地址{0}已经存在，是否替换？", existInfo.strMac);
                        if (false == Often.okCancelTip("提醒", strTip))
                        {
                            // The record's bytes are already consumed, so skipping keeps the
                            // reader aligned on the next record.
                            continue;
                        }
                        // The old entry is dropped from the list, the database and scanList at the
                        // same index, and the rows after it are renumbered; the new record is then
                        // appended at the end instead of taking the old row.
                        lstScanInfo.Items.RemoveAt(foundPos);
                        existInfo.deleteFromDb(Global.data.db.userdb);
                        scanCollect.scanList.RemoveAt(foundPos);
                        renumber(foundPos);
                    }

                    scanInfo.saveToDb(Global.data.db.userdb);
                    scanCollect.scanList.Add(scanInfo);
                    displayToLst(scanInfo);
                }
                return true;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
                return false;
            }
        }

        private void btnDownLoad_Click(object sender, EventArgs e)
        {
            try
            {
                VerifyFrm frm = new VerifyFrm();
                frm.ShowDialog();
                if (false == frm.clickOk)
                {
                    return;
                }
                // A code of odd length is rejected with the same message as a code with no usable
                // path.
                if (1 == frm.strVerifyCode.Length % 2)
                {
                    MessageBox.Show("验证码不存在");
                    return;
                }
                if (null == getScanFilePath(frm.strVerifyCode))
                {
                    MessageBox.Show("验证码不存在");
                    return;
                }
                // Kept so that onRecvPacket and onMsg build the same file path from it when the
                // reply arrives.
                strVerifyCode = frm.strVerifyCode;
                Global.data.belvano.sendReqScanFile(strVerifyCode);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (false == checkInput())
                {
                    return;
                }
                if (existMac(etMac.Text))
                {
                    MessageBox.Show("相同的MAC地址已经存在");
                    return;
                }
                ScanInfo scanInfo = new ScanInfo();
                // Post-increment: the record takes the collection's current counter value and the
                // counter moves on by one.
                scanInfo.scanNo = scanCollect.allocNo++;
                scanInfo.terId = int.Parse(etTerId.Text);
                // MACs are stored upper-case and written back to the box, matching the
                // case-insensitive duplicate test in existMac.
                scanInfo.strMac = etMac.Text.ToUpper();
                scanInfo.strName = etName.Text;
                etMac.Text = scanInfo.strMac;
                scanInfo.saveToDb(Global.data.db.userdb);
                scanCollect.scanList.Add(scanInfo);
                displayToLst(scanInfo);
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
                int row = getSelectedRow();
                if (-1 == row)
                {
                    return;
                }
                if (false == checkInput())
                {
                    return;
                }
                // Indexing scanList by the list row relies on the two staying in the same order.
                ScanInfo scanInfo = scanCollect.scanList[row];
                // The duplicate test is skipped when the MAC is unchanged apart from case, so a
                // row is not reported as clashing with itself.
                if (0 != string.Compare(scanInfo.strMac, etMac.Text, true) && existMac(etMac.Text))
                {
                    MessageBox.Show("相同的MAC地址已经存在");
                    return;
                }
                scanInfo.terId = int.Parse(etTerId.Text);
                scanInfo.strMac = etMac.Text.ToUpper();
                scanInfo.strName = etName.Text;
                scanInfo.updateToDb(Global.data.db.userdb);
                etMac.Text = scanInfo.strMac;
                //显示到列表点
                ListViewItem item = lstScanInfo.Items[row];
                item.SubItems[1].Text = scanInfo.strName;
                item.SubItems[2].Text = scanInfo.terId.ToString();
                item.SubItems[3].Text = scanInfo.strMac;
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
                int row = getSelectedRow();
                if (-1 == row)
                {
                    return;
                }
                // The ScanInfo is taken from the item's Tag and removed by reference, not by
                // index.
                ListViewItem item = getSelectedItem();
                ScanInfo scanInfo = (ScanInfo)item.Tag;
                scanInfo.deleteFromDb(Global.data.db.userdb);
                lstScanInfo.Items.Remove(item);
                scanCollect.scanList.Remove(scanInfo);
                renumber(row);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Rewrites the 1-based order column from row to the end after a removal; with five rows,
        /// deleting index 2 leaves indices 2 and 3, which get texts "3" and "4".
        /// </summary>
        private void renumber(int row)
        {
            int number = lstScanInfo.Items.Count;
            //重映射序号
            for (int i = row; i < number; i++)
            {
                ListViewItem item = lstScanInfo.Items[i];
                item.Text = (i + 1).ToString();
            }
        }

        private bool checkInput()
        {
            try
            {
                if (string.IsNullOrEmpty(etName.Text))
                {
                    MessageBox.Show("名称不能为空");
                    return false;
                }
                if (string.IsNullOrEmpty(etTerId.Text))
                {
                    MessageBox.Show("设备编号不能为空");
                    return false;
                }
                // Device numbers must lie in 0..239; an out-of-range value returns false without a
                // message, and text that int.Parse rejects is caught below and also returns false.
                int number = int.Parse(etTerId.Text);
                if (number < 0 || number > 239)
                {
                    return false;
                }
                if (false == Common.isMac(etMac.Text))
                {
                    MessageBox.Show("MAC地址为空或格式不正确");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the first selected index, or -1 when nothing is selected; MultiSelect is off, so
        /// at most one index exists.
        /// </summary>
        private int getSelectedRow()
        {
            if (0 >= lstScanInfo.SelectedIndices.Count)
            {
                return -1;
            }
            return lstScanInfo.SelectedIndices[0];
        }

        private ListViewItem getSelectedItem()
        {
            int row = getSelectedRow();
            if (-1 == row)
            {
                return null;
            }
            return lstScanInfo.Items[row];
        }

        private bool existMac(string strMac)
        {
            foreach (ScanInfo scanInfo in scanCollect.scanList)
            {
                if (0 == string.Compare(scanInfo.strMac, strMac, true))
                {
                    return true;
                }
            }
            return false;
        }

        private void btnClean_Click(object sender, EventArgs e)
        {
            if (0 >= lstScanInfo.Items.Count)
            {
                return;
            }
            // Only an explicit Cancel stops the clear.
            if (DialogResult.Cancel == MessageBox.Show("确定要清除吗？", "提醒", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                return;
            }
            lstScanInfo.Items.Clear();
            // The list is emptied here and scanCollect.clearAll is handed the user database.
            scanCollect.clearAll(Global.data.db.userdb);
        }

        private void displayToLst(ScanInfo info)
        {
            try
            {
                ListViewItem item = new ListViewItem();
                // The order number is the count before adding plus one, so the first row shows
                // "1".
                int order = lstScanInfo.Items.Count + 1;
                item.Text = order.ToString();
                item.SubItems.Add(info.strName);
                item.SubItems.Add(info.terId.ToString());
                item.SubItems.Add(info.strMac);
                // Tag links the row back to its ScanInfo, which btnDel_Click reads.
                item.Tag = info;
                lstScanInfo.Items.Add(item);
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void lstScanInfo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListViewItem item = getSelectedItem();
                // The event also fires when the selection is cleared; the text boxes then keep
                // their last values.
                if (null == item)
                {
                    return;
                }
                etName.Text = item.SubItems[1].Text;
                etTerId.Text = item.SubItems[2].Text;
                etMac.Text = item.SubItems[3].Text;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        public void onRecvPacket(Packet packet)
        {
            try
            {
                Console.WriteLine("收到 cmdType={0},subType={1}", packet.buffer[4], packet.buffer[5]);
                // Byte 5 holds the sub-type: 1 opens the target file, 2 appends data, 3 closes it
                // and triggers decoding, 4 reports an unknown code.
                byte subType = packet.buffer[5];
                //开始传输，打开文件
                if (subType == 1)
                {
                    // An empty stored code yields no path, so the packet is dropped without
                    // opening a file.
                    string strFilePath = getScanFilePath(strVerifyCode);
                    if (null == strFilePath)
                    {
                        return;
                    }
                    // writer is only set here, so a type 2 or 3 packet arriving first throws and
                    // is logged. A transfer that starts again closes the file of the one before.
                    if (null != writer)
                    {
                        writer.Close();
                    }
                    writer = new BinaryWriter(File.Open(strFilePath, FileMode.OpenOrCreate));
                }
                else if (subType == 2)//包内容，写文件
                {
                    // Data begins at offset 6 and dataSize - 8 bytes are written; a packet with
                    // dataSize 108 adds 100 bytes.
                    writer.Write(packet.buffer, 6, packet.dataSize - 8);
                }
                else if (subType == 3)//包内容结束，关闭文件
                {
                    writer.Close();
                    FuncIntDelegate funcDelegate = new FuncIntDelegate(onMsg);
                    // BeginInvoke queues onMsg on the form's thread, so decoding, list updates and
                    // message boxes run there.
                    this.BeginInvoke(funcDelegate, 3);
                }
                else if (subType == 4)//传输不存在
                {
                    FuncIntDelegate funcDelegate = new FuncIntDelegate(onMsg);
                    this.BeginInvoke(funcDelegate, 4);
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
            finally
            {
                // The packet is handed back to packetManage on every path, including early returns
                // and exceptions.
                Global.data.packetManage.recovePacket(packet);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on the form's thread for sub-types 3 and 4; other flags do nothing.
        /// </summary>
        private void onMsg(int flag)
        {
            try
            {
                switch (flag)
                {
                    case 3://包内容结束
                        {
                            string strFilePath = getScanFilePath(strVerifyCode);
                            if (null == strFilePath)
                            {
                                break;
                            }
                            using (BinaryReader reader = new BinaryReader(File.Open(strFilePath, FileMode.Open)))
                            {
                                // The result is ignored, so a bad downloaded file shows no message
                                // here; decodeFile logs any exception itself.
                                decodeFile(reader);
                                reader.Close();
                            }
                        }
                        break;

                    case 4://传输不存在
                        {
                            MessageBox.Show("验证码不存在");
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        /// <summary>
        /// Builds ScanFile\&lt;code&gt; under the start-up folder and returns null for an empty
        /// code or when the normalised path's parent is not that folder, so a code such as "..\x",
        /// "a\b" or a rooted path is rejected; "AB12" gives &lt;startup&gt;\ScanFile\AB12.
        /// </summary>
        private string getScanFilePath(string strCode)
        {
            if (string.IsNullOrEmpty(strCode))
            {
                return null;
            }
            string strBaseDir = Path.GetFullPath(Application.StartupPath + @"\ScanFile");
            string strFilePath = Path.GetFullPath(Path.Combine(strBaseDir, strCode));
            // Comparison ignores case, matching Windows file-name rules.
            if (!string.Equals(Path.GetDirectoryName(strFilePath), strBaseDir, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return strFilePath;
        }

        #region member

        private const byte SCAN_FLG = 0xFF;

        /// <summary>
        /// Holds the same collection object as Global.data.db.userdb, taken in ScanFrm_Load.
        /// </summary>
        private ScanInfoCollect scanCollect;
        private string strVerifyCode;
        /// <summary>
        /// Open from a sub-type 1 packet until sub-type 3 closes it.
        /// </summary>
        private BinaryWriter writer;
        #endregion member

    }
}
