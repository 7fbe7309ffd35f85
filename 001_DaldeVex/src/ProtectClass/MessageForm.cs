/*
 * Hidden window for Messager. Each message reaching DefWndProc goes to Messager.wndProc first, and
 * default handling runs only when that returns false. Exceptions are passed to Often.trace.
 */
using System;
using System.Windows.Forms;

namespace DaldeVex.ProtectClass
{
    class MessageForm : Form
    {
        private Messager msger;

        public MessageForm(Messager msger)
        {
            this.msger = msger;
        }

        protected override void DefWndProc(ref Message msg)
        {
            try
            {
                if (!msger.wndProc(ref msg))
                {
                    base.DefWndProc(ref msg);
                }
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }
    }
}
