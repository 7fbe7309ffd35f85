/*
 * Declares the Win32 COPYDATASTRUCT layout used with WM_COPYDATA, and a handler receiving the
 * window message by reference.
 */
using System;
using System.Windows.Forms;

namespace DaldeVex
{
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
    public delegate void ReceiveMsgDelegate(object sender, ref Message msg);
}
