/*
 * Edits one search result's terminal settings in a dialog: Load copies the SearchInfo held in
 * lvItem.Tag into the text boxes, and OK validates every field with checkInput before writing the
 * values back. After writing, OK marks the record changed, stores the password under the
 * terminal's MAC, refreshes the row and reruns conflict analysis, in that order, then closes.
 * Cancel closes without touching the record.
 */
using System;
using System.Windows.Forms;
using DaldeVex;
using SearchTool.Database;

namespace SearchTool
{
    /// <summary>
    /// 修改: edits the settings of the terminal in lvItem. The change is sent later by 发送配置命令.
    /// </summary>
    public partial class ModFrm : Form
    {
        /// <summary>
        /// The caller must set this before the form is shown, and its Tag must hold the SearchInfo
        /// to edit; otherwise Load logs the exception and info stays null.
        /// </summary>
        public ListViewItem lvItem;
        private SearchInfo info;

        public ModFrm()
        {
            InitializeComponent();
            // Port, ID, time and password fields get the Common.control_limitNumber KeyPress
            // filter and the address fields get Common.control_limitNumAndDot; range and format
            // are still checked on OK.
            foreach (TextBox et in new TextBox[] { etTerPort, etCommId, etTerId, etCenterPort, etOnlineTime, etPsw })
            {
                et.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
            }
            foreach (TextBox et in new TextBox[] { etIp, etGateWay, etMask, etCenterIp })
            {
                et.KeyPress += new KeyPressEventHandler(Common.control_limitNumAndDot);
            }
        }

        private void ModFrm_Load(object sender, EventArgs e)
        {
            try
            {
                info = (SearchInfo)lvItem.Tag;
                Text = "修改 " + info.strTerMac;
                etName.Text = info.strTerName;
                etIp.Text = info.strIp;
                etGateWay.Text = info.strGateWay;
                etMask.Text = info.strMask;
                // Only a flag of exactly 1 checks DHCP; any other value leaves it unchecked, and
                // OK writes back 1 or 0.
                ckDhcp.Checked = 1 == info.dhcpFlg;
                etTerPort.Text = info.terPort.ToString();
                etCommId.Text = info.commId.ToString();
                etTerId.Text = info.terId.ToString();
                etCenterIp.Text = info.strCenterIp;
                etCenterPort.Text = info.centerPort.ToString();
                etOnlineTime.Text = info.onlineTime.ToString();
                etPsw.Text = info.strPsw;
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private bool checkInput()
        {
            // Chained with &&, so checking stops at the first field that fails. The bounds match
            // the types btnOk_Click parses into, e.g. 239 fits the byte commId and terId, and
            // 65535 is the port limit.
            return Common.checkEmpty(etName, "设备名称") && Common.checkIp(etIp, "IP地址")
                && Common.checkIp(etGateWay, "网关") && Common.checkIp(etMask, "掩码")
                && Common.checkRange(etTerPort, "源端口", 1, 65535) && Common.checkRange(etCommId, "通讯机号", 0, 239)
                && Common.checkRange(etTerId, "设备编号", 0, 239) && Common.checkIp(etCenterIp, "中心IP")
                && Common.checkRange(etCenterPort, "中心UDP", 1, 65535) && Common.checkRange(etOnlineTime, "在线时间", 0, 65535)
                && Often.checkAjbPsw(etPsw);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // On a failed check the form stays open and the record is unchanged.
                if (!checkInput())
                {
                    return;
                }
                info.strTerName = etName.Text;
                info.strIp = etIp.Text;
                info.strGateWay = etGateWay.Text;
                info.strMask = etMask.Text;
                info.dhcpFlg = (byte)(ckDhcp.Checked ? 1 : 0);
                info.terPort = int.Parse(etTerPort.Text);
                info.commId = byte.Parse(etCommId.Text);
                info.terId = byte.Parse(etTerId.Text);
                info.strCenterIp = etCenterIp.Text;
                info.centerPort = int.Parse(etCenterPort.Text);
                info.onlineTime = int.Parse(etOnlineTime.Text);
                info.strPsw = etPsw.Text;
                info.changed = true;
                Global.data.searchCollect.addPsw(info.strTerMac, info.strPsw);
                info.updateToListview();
                // Runs after the address fields are written, so the conflict pass sees the new
                // values.
                Global.data.searchCollect.analyConflict();
                Close();
            }
            catch (Exception ex)
            {
                Global.log.outputException(ex);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
