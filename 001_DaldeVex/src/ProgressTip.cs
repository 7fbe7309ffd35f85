/*
 * Shows a modal ProgressForm and lets code on other threads change its tip text or close it.
 * open() blocks in ShowDialog until close() runs. close() and setTip() re-invoke themselves on the
 * form's thread when called from another thread.
 */
using System;
using System.Windows.Forms;
using DaldeVex.ProtectClass;

namespace DaldeVex
{
    public class ProgressTip
    {
        public int count;
        public int num;
        public object tag;

        private bool isOpen;
        private ProgressForm frm;

        public ProgressTip()
        {
            this.count = 0;
            this.num = 0;
            this.tag = num;
            this.isOpen = false;
            this.frm = new DaldeVex.ProtectClass.ProgressForm(this);
        }

        public void open()
        {
            this.isOpen = true;
            this.frm.ShowDialog();
        }

        public void open(ProgressEvent eventProc)
        {
            // Each call adds the handler again before the blocking ShowDialog.
            this.frm.tipEvent += eventProc;
            this.open();
        }

        public void close()
        {
            // Does nothing unless open() has been called.
            if (!this.isOpen)
            {
                return;
            }
            if (this.frm.InvokeRequired)
            {
                this.frm.Invoke(new MethodInvoker(this.close));
                return;
            }

            this.frm.Close();
            this.isOpen = false;
        }

        public void setTip(String strTip)
        {
            if (this.frm.InvokeRequired)
            {
                this.frm.Invoke(new Action<String>(this.setTip), strTip);
                return;
            }
            this.frm.Tip = strTip;
        }
    }
}
