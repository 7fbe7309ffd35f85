/*
 * Asks for the starting commId and terId, each limited to 0-239, and returns them through public
 * fields. clickOk becomes true only when both checks pass, so the caller ignores the fields after
 * Cancel or closing the window.
 */
using System;
using System.Windows.Forms;

namespace SearchTool
{
    /// <summary>
    /// 自动调整编号: the commId and terId the first row starts from.
    /// </summary>
    public partial class TerIdFrm : Form
    {
        public bool clickOk;
        public int commId;
        public int terId;

        public TerIdFrm()
        {
            InitializeComponent();
            clickOk = false;
            etCommId.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
            etTerId.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // With ||, etTerId is checked only once etCommId passes, so at most one failing
                // field is handled per click.
                if (!Common.checkRange(etCommId, "起始通讯机号", 0, 239) || !Common.checkRange(etTerId, "起始设备编号", 0, 239))
                {
                    return;
                }
                commId = int.Parse(etCommId.Text);
                terId = int.Parse(etTerId.Text);
                clickOk = true;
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
