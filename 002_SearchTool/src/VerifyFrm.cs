/*
 * Asks for a code and hands it back through two public fields, which the caller reads after the
 * dialog closes.
 */
using System;
using System.Windows.Forms;

namespace SearchTool
{
    /// <summary>
    /// 输入验证码: the code of the scan file to download from the server.
    /// </summary>
    public partial class VerifyFrm : Form
    {
        /// <summary>
        /// Stays false when the dialog is cancelled or closed any other way; only an accepted,
        /// non-empty code sets it true.
        /// </summary>
        public bool clickOk;
        public string strVerifyCode;

        public VerifyFrm()
        {
            InitializeComponent();
            clickOk = false;
            strVerifyCode = "";
            etVerifyCode.KeyPress += new KeyPressEventHandler(Common.control_limitNumber);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Common.checkEmpty(etVerifyCode, "验证码"))
                {
                    return;
                }
                // The code is stored before clickOk is set and the form closes, so a true clickOk
                // always comes with the typed code.
                strVerifyCode = etVerifyCode.Text;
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
