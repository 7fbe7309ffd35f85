/*
 * Shows a single-line message box without a control box and, once visible, calls back the caller's
 * tipEvent with the form.
 */
using System;
using System.Windows.Forms;

namespace SearchTool.SubForms
{
    public partial class TipFrm : Form
    {
        public TipFrm()
        {
            InitializeComponent();
            tipEvent = null;
        }

        public String Tip
        {
            get { return labelTip.Text; }
            set { labelTip.Text = value; }
        }

        /// <summary>
        /// n1, n2, obj1 and obj2 carry caller data for the callback to read.
        /// </summary>
        public TipEvent tipEvent;
        public int n1, n2;
        public Object obj1, obj2;

        private void TipFrm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs the callback after the form is displayed; with no callback the form just stays
        /// shown.
        /// </summary>
        private void TipFrm_Shown(object sender, EventArgs e)
        {
            if (tipEvent != null)
            {
                tipEvent(this);
            }
        }
    }
}
