/*
 * Collects a three-part address segment and a start and end host number. It validates the segment
 * format first, then start in 1-254, then end between start and 254. Results reach the public
 * fields only when every check passes. clickOk tells the caller whether to use them, and it stays
 * false after Cancel or closing the window.
 */
using System;
using System.Windows.Forms;

namespace SearchTool
{
    /// <summary>
    /// 一键分配IP: the rows get strPrefix followed by rangeStart, rangeStart + 1, ... up to rangeEnd.
    /// </summary>
    public partial class RangeIpFrm : Form
    {
        public bool clickOk;
        public string strPrefix;
        public int rangeStart;
        public int rangeEnd;

        public RangeIpFrm()
        {
            InitializeComponent();
            clickOk = false;
            etPrefix.KeyPress += new KeyPressEventHandler(Common.control_limitNumAndDot);
            etStart.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
            etEnd.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Common.checkEmpty(etPrefix, "网段"))
                {
                    return;
                }
                // The segment is the first three parts of an address, e.g. 192.168.1.
                if (!Common.isIpAddress(etPrefix.Text + ".0"))
                {
                    MessageBox.Show("网段格式不正确");
                    return;
                }
                if (!Common.checkRange(etStart, "起始地址", 1, 254))
                {
                    return;
                }
                // The lower bound is the start value, so end must be at least start: start 10 with
                // end 5 is rejected, while start 10 with end 10 yields a single address.
                if (!Common.checkRange(etEnd, "结束地址", int.Parse(etStart.Text), 254))
                {
                    return;
                }
                // The trailing dot lets the caller append a host number directly, e.g.
                // "192.168.1." + 10 gives 192.168.1.10.
                strPrefix = etPrefix.Text + ".";
                rangeStart = int.Parse(etStart.Text);
                rangeEnd = int.Parse(etEnd.Text);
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
