/*
 * Sends and receives Windows messages between processes. Outgoing calls find a window by title and
 * use SendMessage, either with plain integers or with WM_COPYDATA carrying GB2312 text or raw
 * bytes. Incoming messages arrive through a hidden MessageForm created by openMsgFrm, whose window
 * procedure hands each message to wndProc. wndProc dispatches WM_COPYDATA by its wParam subtype to
 * copyDataList, and any other message by its number to mapList. The first matching handler
 * receives the message, and unmatched messages fall back to default processing. Errors go to the
 * assigned Log or to Often.trace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DaldeVex.ProtectClass;

namespace DaldeVex
{
    /// <summary>
    /// Registration entry. wParam is the subtype matched for WM_COPYDATA entries and is 0 for other
    /// messages.
    /// </summary>
    class MsgMap
    {
        public int msg;
        public int wParam;
        public ReceiveMsgDelegate receive;
    }

    public class Messager
    {        
        private MessageForm msgFrm;
        private List<MsgMap> mapList;
        private List<MsgMap> copyDataList;
        public Log log;
        /// <summary>
        /// Handle of the hidden message form, 0 until openMsgFrm succeeds. Other processes send
        /// their messages to this window.
        /// </summary>
        public int msgHwnd;

        public Messager()
        {
            this.log = null;
            this.msgHwnd = 0;
            this.msgFrm = null;
            this.mapList = new List<MsgMap>();
            this.copyDataList = new List<MsgMap>();          
        }

        // 查找窗口
        public int findWindow(String strWinName)
        {
            try
            {                
                // Matches by window title only, with a null class name. Returns 0 when no window
                // matches or the call throws.
                return Messager.FindWindow(null,strWinName);
            }
            catch (System.Exception ex)
            {
                this.trace(ex);
                return 0;
            }
        }

        // 发送消息 
        public int sendMsg(int destHwnd, int msg, int wParam, int lParam)
        {
            try
            {
                // SendMessage blocks until the target window has handled the message and returns
                // its result. An exception also gives 0, so it cannot be told apart from a zero
                // reply.
                return Messager.SendMessage(destHwnd, msg, wParam, lParam);
            }
            catch (System.Exception ex)
            {
                this.trace(ex);
                return 0;
            }
        }

        // 发送字符串
        public int sendString(int destHwnd, int wParam, String strInfo)
        {
            try
            {
                // The text is encoded as GB2312 and sent without a terminating NUL, so the
                // receiver must rely on cbData; e.g. "abc" sends 3 bytes. decodeString reverses
                // this.
                byte[] byteArray = Encoding.GetEncoding("GB2312").GetBytes(strInfo);

                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.dwData = (IntPtr)0;
                cds.cbData = byteArray.Length;
                // The data is copied into unmanaged memory at a fixed address. Freeing it right
                // after SendMessage works because SendMessage returns only once the receiver has
                // finished.
                cds.lpData = Marshal.AllocHGlobal(byteArray.Length);
                Marshal.Copy(byteArray, 0, cds.lpData, byteArray.Length);

                // wParam carries the subtype that the receiving Messager uses in wndProc to pick a
                // handler.
                int result = Messager.SendMessage(destHwnd, Messager.WM_COPYDATA, wParam, ref cds);
                Marshal.FreeHGlobal(cds.lpData);
                return result;
            }
            catch (System.Exception ex)
            {
                trace(ex);
                return 0;
            }
        }

        /// <summary>
        /// Same as sendString but sends the bytes unchanged. A null buffer throws inside the try,
        /// and 0 is returned.
        /// </summary>
        public int sendBytes(int destHwnd, int wParam, byte[] buffer)
        {
            try
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds.dwData = (IntPtr)0;
                cds.cbData = buffer.Length;
                cds.lpData = Marshal.AllocHGlobal(buffer.Length);
                Marshal.Copy(buffer, 0, cds.lpData, buffer.Length);

                int result = Messager.SendMessage(destHwnd, Messager.WM_COPYDATA, wParam, ref cds);
                Marshal.FreeHGlobal(cds.lpData);
                return result;
            }
            catch (System.Exception ex)
            {
                trace(ex);
                return 0;
            }
        }

        // 对接收到的消息进行解码
        public String decodeString(ref Message msg)
        {
            try
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                // GetLParam marshals the structure that lParam points to. The data it references
                // belongs to the sender and is valid only while this message is being handled, so
                // decoding must happen inside the handler.
                cds = (COPYDATASTRUCT)msg.GetLParam(cds.GetType());

                byte[] bt = new byte[cds.cbData];

                Marshal.Copy(cds.lpData, bt, 0, bt.Length);

                string str = Encoding.GetEncoding("GB2312").GetString(bt);
                return str;
            }
            catch (System.Exception ex)
            {
                trace(ex);
                return "";
            }
        }
        // 对接收到的消息进行解码
        public byte[] decodeBytes(ref Message msg)
        {
            try
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                cds = (COPYDATASTRUCT)msg.GetLParam(cds.GetType());

                byte[] bt = new byte[cds.cbData];

                Marshal.Copy(cds.lpData, bt, 0, bt.Length);

                return bt;
            }
            catch (System.Exception ex)
            {
                trace(ex);
                return null;
            }
        }

        /// <summary>
        /// Handlers for ordinary messages. Several can be added for one message number, but wndProc
        /// calls only the earliest one registered.
        /// </summary>
        public void addMap(int msg, ReceiveMsgDelegate receive)
        {
            if (receive == null)
            {
                return;
            }

            MsgMap map = new MsgMap();
            map.msg = msg;
            map.wParam = 0;
            map.receive = receive;

            this.mapList.Add(map);
        }

        /// <summary>
        /// Handlers for WM_COPYDATA, keyed by the sender's wParam subtype. For a duplicate subtype,
        /// findMap only ever finds the earliest entry.
        /// </summary>
        public void addCopyDataMap(int subType, ReceiveMsgDelegate receive)
        {
            if (receive == null)
            {
                return;
            }

            MsgMap map = new MsgMap();
            map.msg = Messager.WM_COPYDATA;
            map.wParam = subType;
            map.receive = receive;
            this.copyDataList.Add(map);
        }

        private MsgMap findMap(int subType)
        {
            foreach (MsgMap map in this.copyDataList)
            {
                if (map.wParam == subType)
                {
                    return map;
                }
            }

            return null;
        }   

        public void removeMap(int msg)
        {
            try
            {
                // Walks backwards so RemoveAt does not shift entries still to be visited. Removes
                // every entry for msg but leaves copyDataList untouched.
                for (int index = this.mapList.Count - 1; index >= 0; index--)
                {
                    if (this.mapList[index].msg == msg)
                    {
                        this.mapList.RemoveAt(index);
                    }
                }
            }
            catch (System.Exception ex)
            {
                trace(ex);
            }
        }

        public void openMsgFrm(String strWinName)
        {
            try
            {
                if (null != this.msgFrm)
                {
                    return;
                }

                // An off-screen 1×1 form titled strWinName gives other processes a window they can
                // find with FindWindow and send messages to.
                this.msgFrm = new MessageForm(this);
                this.msgFrm.Left = -100;
                this.msgFrm.Top = -100;
                this.msgFrm.Width = 1;
                this.msgFrm.Height = 1;
                this.msgFrm.Text = strWinName;
                this.msgFrm.ControlBox = false;
                this.msgFrm.ShowIcon = false;
                this.msgFrm.ShowInTaskbar = false;
                // Show followed by Hide creates the native window handle while keeping the form
                // out of sight and out of the taskbar.
                this.msgFrm.Show();
                this.msgFrm.Hide();

                this.msgHwnd = this.msgFrm.Handle.ToInt32();
            }
            catch (System.Exception ex)
            {
                trace(ex);
            }
        }

        public void closeMsgFrm()
        {
            try
            {
                if (null == this.msgFrm)
                {
                    return;
                }
                // msgFrm is not cleared here, so a later openMsgFrm returns without creating a new
                // form.
                this.msgFrm.Close();
            }
            catch (System.Exception ex)
            {
                trace(ex);
            }
        }

        // 消息处理
        public bool wndProc(ref Message msg)
        {
            // Returns true when a registered handler took the message. MessageForm passes the
            // message to default processing only when this returns false.
            try
            {
                // 接收到COPYDATA消息
                if (Messager.WM_COPYDATA == msg.Msg)
                {
                    // The subtype is the sender's wParam. An unknown subtype returns false, and
                    // the message goes on to default processing.
                    MsgMap map = this.findMap(msg.WParam.ToInt32());
                    if (null != map)
                    {
                        map.receive(this, ref msg);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Stops at the first matching entry in registration order.
                    foreach (MsgMap map in this.mapList)
                    {
                        if (map.msg == msg.Msg)
                        {
                            map.receive(this, ref msg);
                            return true;
                        }
                    }

                    return false;
                }
            }
            catch (System.Exception ex)
            {
                trace(ex);
                return false;
            }
        }

        private void trace(System.Exception ex)
        {
            // Exceptions go to the assigned Log when there is one, otherwise to Often.trace.
            if (null != this.log)
            {
                this.log.outputException(ex);
            }
            else
            {
                Often.trace(ex);
            }
        }

        /// <summary>
        /// Start of the Windows range for application-defined message numbers, usable with addMap.
        /// </summary>
        public const int WM_USER = 0x400;
        /// <summary>
        /// Windows message that carries a COPYDATASTRUCT to another process.
        /// </summary>
        public const int WM_COPYDATA = 0x4A; 

        [DllImport("User32.dll")]//通过SendMessage函数来发送消息
        public extern static int SendMessage(int hWnd,      /* handle to destination window */        
            int Msg,     /* message */        
            int wParam,  /* first message parameter */        
            int lParam   /* second message parameter */       
            );

        [DllImport("User32.dll")]//通过SendMessage函数来发送消息
        public extern static int SendMessage(int hWnd,      /* handle to destination window */     
            int Msg,     /* message */    
            int wParam,  /* first message parameter */    
            ref COPYDATASTRUCT lParam   /* second message parameter */
            );

        [DllImport("User32.dll")]
        public extern static bool PostMessage(int hWnd,      /* handle to destination window */    
            int Msg,     /* message */     
            int wParam,  /* first message parameter */    
            int lParam   /* second message parameter */        
            );

        [DllImport("User32.dll")]
        public extern static int FindWindow(string lpClassName,  
            string lpWindowName); 
    }
}
