/*
 * Static helpers used across the forms. They cover current time strings, TextBox key filters, and
 * input checks that show a MessageBox and return false. They also cover hex and text-encoding
 * conversions, big-endian field readers, ListView and form-edge handling, file dialogs and path
 * splitting. The nested IP class parses IPv4 text and looks up local addresses. Most helpers catch
 * their own exceptions, write them to the console through trace and return a neutral value such as
 * false, 0, "" or null, so callers see failure only through that value.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using DaldeVex.ProtectClass;


namespace DaldeVex
{
    public class Often
    {
        /// <summary>
        /// Uses the local clock in 24-hour form, e.g. a time such as 09:05:07.
        /// </summary>
        public static string getCurrentDatetime () { 	return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");	}
        public static string getCurrentDate() { return System.DateTime.Now.ToString("yyyy-MM-dd"); }
        public static string getCurrentTime() { return System.DateTime.Now.ToString("HH:mm:ss"); }
 
        /*
         *  限制输入只能是数字
         */
        public static void limitInputNumber(Object sender, KeyPressEventArgs e)
        {
            // Digits and backspace (char 8) get through.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == (char)8)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each call adds another KeyPress handler; a second call on the same box gives the same
        /// answer twice.
        /// </summary>
        public static void limitInputNumber(TextBox etInput)
        {
            try
            {
                etInput.KeyPress += new KeyPressEventHandler(limitInputNumber);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }


        /*
   *  限制输入只能是数字
   */
        public static void limitInputNumAndDot(Object sender, KeyPressEventArgs e)
        {
            // Allows the keys of limitInputNumber and '.'.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == '.' || e.KeyChar == (char)8)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        public static void limitInputNumAndDot(TextBox etInput)
        {
            try
            {
                etInput.KeyPress += new KeyPressEventHandler(limitInputNumAndDot);
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }



        /*
         *  检查是否为空
         */
        public static bool checkEmpty(TextBox et, string strName)
        {
            // Only an empty Text fails here; whitespace passes, unlike in IP.checkInputIp.
            if (string.IsNullOrEmpty(et.Text))
            {
                MessageBox.Show(strName + "不能为空");
                return false;
            }

            return true;
        }



        /*
         *  检查是否为数字 并且在 min-max 之间
         */
        public static bool checkNumRange(TextBox etNum, string strName, int min, int max)
        {
            // Checks in order: empty, parses as an int, then min to max inclusive, and shows one
            // message for the first failure. Example with min 1 and max 10: "12" parses but fails
            // the range, while "abc" fails parsing, which isNumberic also traces to the console.
            try
            {
                if (string.IsNullOrEmpty(etNum.Text))
                {
                    MessageBox.Show(strName + "不能为空");
                    return false;
                }

                int num = 0;
                if (!isNumberic(etNum.Text, out num))
                {
                    MessageBox.Show(strName + " 输入不正确");
                    return false;
                }

                if (num < min || num > max)
                {
                    MessageBox.Show(strName + "范围不正确");
                    return false;
                }


                return true;
            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }


        /*******************************************
         *  检查ajb密码
         *      必须为数字，并且长度为4或6
         **/
        public static bool checkAjbPsw(TextBox etPsw)
        {
            try
            {
                if (string.IsNullOrEmpty(etPsw.Text))
                {
                    MessageBox.Show( "密码不能为空");
                    return false;
                }

                // Length is checked before parsing, so "12345" fails on length even though it is
                // numeric; a 4- or 6-character text must then parse as an int.
                int length = etPsw.Text.Length;
                if (4 != length && 6 != length)
                {
                    MessageBox.Show("密码必须是4或6位数字串");
                    return false;
                }

                int result = 0;
                if (!isNumberic(etPsw.Text, out result))
                {
                    MessageBox.Show("密码必须是4或6位数字串");
                    return false;
                }


                return true;

            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }


        /*将字节数组转成字符串
         */
        public static string bytesToHexString(byte[] buffer)
        {	return bytesToHexString(buffer,0,buffer.Length);	}

        /// <summary>
        /// A count that runs past the end is cut to the end, so buffer {01, AB, 10} with index 1
        /// and count 5 gives "AB 10". Each byte becomes two uppercase hex digits, separated by
        /// single spaces, hence the capacity of count * 3.
        /// </summary>
        public static string bytesToHexString(byte[] buffer, int index, int count)
        {
            try
            {	
                if (index + count > buffer.Length)	{	count = buffer.Length - index;	}

                if (count <= 0)	{ return ""; }

                StringBuilder sb=new StringBuilder(count * 3);
                sb.AppendFormat("{0:X2}", buffer[index]);
                for (int i = 1; i < count; ++i)
                { sb.AppendFormat(" {0:X2}", buffer[index + i]); }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                trace(ex);
                return "";
            }
        }

        /***********************************************
         *  将字符串转成字节数组
         *  示例 01 02 03
         */
        public static byte[] hexStrToBytes(string strHexes)
        {
            try
            {
                // Splits on single spaces and converts each piece, so "01 0a FF" gives {0x01,
                // 0x0A, 0xFF}, one byte per piece.
                string[] olds = strHexes.Split(' ');
                if (olds.Length > 0)
                {
                    int i = 0;
                    byte[] news = new byte[olds.Length];
                    foreach (string s in olds)
                    {
                        news[i] = hexToByte(s);
                        ++i;
                    }
                    return news;
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }

            return null;
        }

        /****
         * 将一个2位的hex字符串 转成1个字节数
         */
        public static byte hexToByte(string strHex)
        {
            try
            {
                // Uses only the first two characters, high nibble first: "3F" gives 3 << 4 | 15 =
                // 63. A string shorter than two characters throws here, is traced and gives 0.
                byte bTemp = hexToByte(strHex[0]);
                bTemp <<= 4;
                bTemp |= hexToByte(strHex[1]);

                return bTemp;
            }
            catch (Exception ex)
            {
                trace(ex);
                return 0;
            }
        }

        /// <summary>
        /// Letters a-f and A-F map to 10-15; every other character is treated as a decimal digit by
        /// subtracting '0'.
        /// </summary>
        public static byte hexToByte(char ch)
        {
            try
            {
                if (ch >= 'a' && ch <= 'f')
                    return (byte)(10 + ch - 'a');
                else if (ch >= 'A' && ch <= 'F')
                    return (byte)(10 + ch - 'A');
                else
                    return (byte)(ch - '0');
            }
            catch (Exception ex)
            {
                trace(ex);
                return 0;
            }
        }


        /*
         *  获取字符串 ASCII模式
         */
        public static string getAsciiString(byte[] buffer, int index)
        {
            try
            {
                // The string ends at the first zero byte at or after index, or at the end of the
                // buffer when there is no zero.
                int length = zeroOffsetPos(buffer, index);

                return Encoding.ASCII.GetString(buffer, index, length);
            }
            catch (Exception ex)
            {
                trace(ex);
                return "";
            }
        }

  

        /// <summary>
        /// The same zero-terminated scan as getAsciiString, but decoded with the GB2312 code page
        /// instead of ASCII.
        /// </summary>
        public static string getGb2312String(byte[] buffer, int index)
        {
            try
            {
                int length = zeroOffsetPos(buffer, index);

                return Encoding.GetEncoding("GB2312").GetString(buffer, index, length);
            }
            catch (Exception ex)
            {
                trace(ex);
                return "";
            }
        }

        /// <summary>
        /// Returns the distance from index to the next zero byte. When no zero is found it returns
        /// the distance to the end of the buffer.
        /// </summary>
        private static int zeroOffsetPos(byte[] buffer, int index)
        {
            // Example: bytes 41 42 00 with index 0 give 2; index 3 on that 3-byte buffer skips the
            // loop and gives 0.
            for (int i = index; i < buffer.Length; ++i)
            {
                if( 0 == buffer[i]) { 	return i-index;	}

            }

            return buffer.Length - index;
        }


        /*
         *  将字符串转成 字节数组，没有结尾的 我0
         */
        public static byte[] strToAsciiBytes(string str)
        {
            try
            {
                // Encoding.ASCII gives one byte per character and replaces non-ASCII characters
                // with '?'; no terminating zero is added.
                byte[] buffer = Encoding.ASCII.GetBytes(str);
                return buffer;
            }
            catch (Exception ex)
            {
                trace(ex);
                return null;
            }
        }

        public static byte[] strToGb2312Bytes(string str)
        {
            try
            {

                byte[] buffer = Encoding.GetEncoding("GB2312").GetBytes(str);
                return buffer;
            }
            catch (Exception ex)
            {
                trace(ex);
                return null;
            }
        }

        /*************************************
         *  将字符串转成 Unicode码
         */
        public static byte[] strToUnicodeBytes(string  str)
        {
            try
            {
                // Encoding.Unicode is UTF-16 little-endian, so each char becomes two bytes, low
                // byte first, with no byte order mark.
                byte[] buffer = Encoding.Unicode.GetBytes(str);			
                return buffer;
            }
            catch (Exception ex)
            {
                trace(ex);
                return null;
            }
		}	
	

        /*
         *  检查是否为数字符串
         */
        public static bool isNumberic(string strNum, out int result)
        {
            try
            {
                // int.Parse throws on bad text, so every rejected input is also traced to the
                // console; isInteger gives the same answer through TryParse without tracing.
                result = int.Parse(strNum);
                return true;
            }
            catch (Exception ex)
            {
                trace(ex);
                result = 0;
                return false;
            }
        }

        public static bool isInteger(string strNum)
        {
            int temp;
            return isInteger( strNum, out temp);
        }

        public static bool isInteger(string strNum , out int result)
        {
            try
            {
                if (Int32.TryParse(strNum, out result))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                trace(ex);
                result = 0;
                return false;
            }
        }
 


        public static bool isFloat(string strNum)
        {
            float temp;
            return isFloat(strNum, out temp);
        }
        /// <summary>
        /// float.TryParse uses the current culture, so the decimal separator follows the system
        /// settings.
        /// </summary>
        public static bool isFloat(string strNum , out float result)
       {
            try
            {
		        if(float.TryParse(strNum, out result) )
		        {return true;}
		        else
		        {return false;}
            }
            catch (Exception ex)
            {
                result = 0f;
                trace(ex);
                return false;
            }
        }


        /*
         *	同步一个int
         */
        public static int synInt(byte[] buffer, int index)
        {
            try
            {
                // Reads four bytes big-endian, most significant first: 00 00 01 02 gives 258. A
                // first byte of 0x80 or more gives a negative int, since the shift reaches the
                // sign bit. Reading past the end is traced and gives 0.
                int value = buffer[index];
                value = (value << 8) + buffer[index + 1];
                value = (value << 8) + buffer[index + 2];
                value = (value << 8) + buffer[index + 3];

                return value;
            }
            catch (Exception ex)
            {
                trace(ex);
                return 0;
            }
        }

        /// <summary>
        /// Six bytes become twelve uppercase hex digits with no separators, e.g. 00 1A 2B 3C 4D 5E
        /// gives 001A2B3C4D5E.
        /// </summary>
        public static string synMac(byte[] buffer, int index)
        {
            try
            {
                return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}", 
                    buffer[index], buffer[index+1], buffer[index+2],
                    buffer[index+3], buffer[index + 4],buffer[index + 5]);
            }
            catch (Exception ex)
            {
                trace(ex);
                return "";
            }
        }

        // list view 显示模式为详单
        public static void setDetailProperty(ListView lstview)
        {
            try
            {
                // One 24x24 ImageList is created on first use and shared by every ListView passed
                // in, which gives rows room for 24-pixel icons. With HideSelection off, the single
                // full-row selection stays visible when the list loses focus.
                if (imageList == null)
                {
                    imageList = new ImageList();
                    imageList.ImageSize = new Size(24, 24);
                }
                lstview.SmallImageList = imageList;
                lstview.GridLines = true;
                lstview.FullRowSelect = true;
                lstview.HideSelection = false;
                lstview.MultiSelect = false;
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        private static ImageList imageList;

        // 设置可移动面板
        public static void setTitleBarPanel(Form frm, Panel panel)
        {
            try
            {
                // Besides the panel itself, each Label directly inside it gets its own
                // TitleBarControl for the same form; labels nested deeper get none.
                TitleBarControl tbc = new TitleBarControl();
                tbc.setTitleBarControl(frm, panel);

                foreach (System.Windows.Forms.Control control in panel.Controls)
                {
                    if (control is Label)
                    {
                        tbc = new TitleBarControl();
                        tbc.setTitleBarControl(frm, control);
                    }
                }
            }
            catch (Exception ex)
            {
                trace(ex);
            }
        }

        /// <summary>
        /// Lets a form be resized from its edges and moved by pressing anywhere in it. The method
        /// returns true for WM_NCHITTEST and WM_LBUTTONDOWN after setting or rewriting msg, and
        /// false for every other message, which it leaves untouched.
        /// </summary>
        public static bool changeSizeWndProc( Form frm, ref System.Windows.Forms.Message msg)
        {
            const int EdgeBorder = 5;

            const Int32 WM_NCHITTEST = 0x84;
            const Int32 WM_LBUTTONDOWN = 0x201;
            const Int32 WM_NCLBUTTONDOWN = 0xA1;

            const Int32 HTBOTTOMLEFT = 16;
            const Int32 HTBOTTOM = 15;
            const Int32 HTBOTTOMRIGHT = 17;
            const Int32 HTLEFT = 10;
            const Int32 HTRIGHT = 11;
            const Int32 HTTOPLEFT = 13;
            const Int32 HTTOP = 12;
            const Int32 HTTOPRIGHT = 14;

            switch (msg.Msg)
            {
                case WM_NCHITTEST:
                    // LParam holds the screen point, x in the low word and y in the high word,
                    // which is then made client-relative. Within 5 pixels of an edge, msg.Result
                    // gets the matching hit-test code, corners first; e.g. on a 300x200 client,
                    // point (2, 198) gives HTBOTTOMLEFT. Away from all edges, msg.Result is left
                    // unchanged.
                    Point p = new Point(msg.LParam.ToInt32() & 0xFFFF, msg.LParam.ToInt32() >> 16 & 0xFFFF);
                    p = frm.PointToClient(p);
                    if (p.X <= EdgeBorder)
                    {
                        if (p.Y <= EdgeBorder)
                        {
                            msg.Result = (System.IntPtr)(HTTOPLEFT);
                        }
                        else if (p.Y >= (frm.ClientSize.Height - EdgeBorder))
                        {
                            msg.Result = (System.IntPtr)(HTBOTTOMLEFT);
                        }
                        else
                        {
                            msg.Result = (System.IntPtr)(HTLEFT);
                        }
                    }
                    else if (p.X >= (frm.ClientSize.Width - EdgeBorder))
                    {
                        if (p.Y <= EdgeBorder)
                        {
                            msg.Result = (System.IntPtr)(HTTOPRIGHT);
                        }
                        else if (p.Y >= (frm.ClientSize.Height - EdgeBorder))
                        {
                            msg.Result = (System.IntPtr)(HTBOTTOMRIGHT);
                        }
                        else
                        {
                            msg.Result = (System.IntPtr)(HTRIGHT);
                        }
                    }
                    else if (p.Y <= EdgeBorder)
                    {
                        msg.Result = (System.IntPtr)(HTTOP);
                    }
                    else if (p.Y >= (frm.ClientSize.Height - EdgeBorder))
                    {
                        msg.Result = (System.IntPtr)(HTBOTTOM);
                    }
                    return true;
                case WM_LBUTTONDOWN:
                    // wParam 2 is the caption hit-test code, so the press is handled as a press on
                    // a title bar, which starts moving the window.
                    msg.Msg = WM_NCLBUTTONDOWN;
                    msg.LParam = IntPtr.Zero;
                    msg.WParam = new System.IntPtr(2);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The filter lists extendName first and all files second; e.g. "csv" gives "csv
        /// files(*.csv)|*.csv|All files (*.*)|*.*". On cancel or error, fileName is "" and the
        /// method returns false.
        /// </summary>
        public static bool getSaveAsPath(String extendName, String defaultName, out String fileName)
        {
            try
            {
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.Filter = System.String.Format("{0} files(*.{1})|*.{2}|All files (*.*)|*.*", extendName, extendName, extendName);
                saveDialog.FilterIndex = 0;
                saveDialog.DefaultExt = extendName;
                saveDialog.FileName = defaultName;
                saveDialog.RestoreDirectory = true;

                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    fileName = saveDialog.FileName;
                    return true;
                }
                else
                {
                    fileName = "";
                    return false;
                }
            }
            catch (Exception ex)
            {
                fileName = "";
                trace(ex);
                return false;
            }
        }


        public static bool getOpenFilePath(String extendName,String defaultPath, out String fileName)
        {
            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog();
				// A null or empty defaultPath leaves the dialog's own starting folder.
				if(!string.IsNullOrEmpty(defaultPath))
				{openFileDlg.InitialDirectory = defaultPath;}
				
                openFileDlg.Filter = System.String.Format("{0} files(*.{1})|*.{2}|All files (*.*)|*.*", extendName, extendName, extendName);
                openFileDlg.RestoreDirectory = true;
                if (openFileDlg.ShowDialog() == DialogResult.OK)
                {
                    fileName = openFileDlg.FileName;
                    return true;
                }
                else
                {
                    fileName = "";
                    return false;
                }
            }
            catch (Exception ex)
            {
                fileName = "";
                trace(ex);
                return false;
            }
        }
		
		
        // 获取路径中的文件名
        public static String getFileName(String strFullPath)
        {
            try
            {
                // Takes the text after the last backslash, e.g. "C:\a\b.txt" gives "b.txt". With
                // no backslash, LastIndexOf gives -1 and the whole string comes back.
                int pos = strFullPath.LastIndexOf("\\");
                String strFile = strFullPath.Substring(pos + 1);
                return strFile;
            }
            catch (Exception ex)
            {
                trace(ex);
                return "";
            }
        }

        // 获取路径中的路径
        public static String getFilePath(String strFullPath)
        {
            try
            {
                // Takes the text before the last backslash, without it: "C:\a\b.txt" gives "C:\a".
                // With no backslash, Substring(0, -1) throws, which is traced, and "" is returned.
                int pos = strFullPath.LastIndexOf("\\");
                String strFile = strFullPath.Substring(0, pos);
                return strFile;
            }
            catch (Exception ex)
            {
                trace(ex);
                return "";
            }

        }



        /// <summary>
        /// Only the Cancel result returns false; OK returns true.
        /// </summary>
        public static bool okCancelTip(String strTitle, String strMsg)
        {
            try
            {
                DialogResult retCode = MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OKCancel);
                if (retCode == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Writes to the console only; ComSerial has its own trace that can write to a Log instead.
        /// </summary>
        public static void trace(Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            System.Console.WriteLine(ex.StackTrace);
        }



        public class IP
        {
            /*
             *  是否是IP 地址.格式:xxx.xxx.xxx.xxx
             */
            public static bool isIpAddress(string strIp)
            {
                try
                {
                    string[] strRes = strIp.Split('.');
                    if (strRes == null || 4 != strRes.Length)
                    { return false; }
				
                    int result;
                    foreach (string s in strRes)
                    {
                        if (!Int32.TryParse(s, out result))
                        {	 return false;}
                        
                        if (result < 0 || result > 255)
                        {return false;}

                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Often.trace(ex);
                    return false;
                }
            }

            // 获取本机的IP 
            public static string getLocalIp()
            {
                try
                {
                    string hostname = Dns.GetHostName();
                    IPHostEntry localhost = Dns.GetHostEntry(hostname);

                    foreach (System.Net.IPAddress ip in localhost.AddressList)
                    {
                        if (ip.AddressFamily.ToString() == "InterNetwork")
                        {
                            return ip.ToString();
                        }
                    }

                   return "127.0.0.1";
                }
                catch (Exception ex)
                {
                    Often.trace(ex);
                    return "127.0.0.1";
                }
            }
			
			
			/// <summary>
			/// Keeps only addresses that pass isIpAddress, which drops IPv6 addresses since they
			/// lack four dotted numeric parts. Nothing is caught here, so a DNS failure reaches the
			/// caller.
			/// </summary>
			public static List<string> getAllLocalIp()
			{
                List<string> ipList = new List<string>();
                string hostname = Dns.GetHostName();
                IPAddress[] addressList = Dns.GetHostAddresses(hostname);
                
                string strIp;
                foreach (System.Net.IPAddress ip in addressList)
                {
                    strIp = ip.ToString();
                    if ( isIpAddress(strIp) )
                    {  ipList.Add(strIp);}
                }

                return ipList;
			}
			
			

           public static byte[] ipToArray(string strIp)
           {
               try
               {
                   if (!isIpAddress(strIp))
                   { return null; }

                   string[] strRes = strIp.Split('.');
                   byte[] buffer = new byte[4];

                   buffer[0] = byte.Parse(strRes[0]);
                   buffer[1] = byte.Parse(strRes[1]);
                   buffer[2] = byte.Parse(strRes[2]);
                   buffer[3] = byte.Parse(strRes[3]);

                   return buffer;
               }
               catch (Exception ex)
               {
                   Often.trace(ex);
                   return null;
               }
           }

           /// <summary>
           /// IPAddress.Parse and the IPEndPoint constructor throw on bad text or a port outside
           /// 0-65535; nothing is caught here.
           /// </summary>
           public static IPEndPoint createAddress(string strIp, int port)
           {
               IPAddress ipItem = IPAddress.Parse(strIp);
               IPEndPoint address = new IPEndPoint(ipItem, port);
               return address;
           }



           /*
            *  判断输入的文本框中的Ip
            */
           public static bool checkInputIp(TextBox etIp, string strName)
           {
               try
               {
                   // Whitespace-only text counts as empty here, unlike in checkEmpty.
                   if (string.IsNullOrWhiteSpace(etIp.Text))
                   {
                       MessageBox.Show(strName + "不能为空");
                       return false;
                   }

                   if (!isIpAddress(etIp.Text))
                   {
                       MessageBox.Show(strName + "格式不正确");
                       return false;
                   }

                   return true;
               }
               catch (Exception ex)
               {
                   Often.trace(ex);
                   return false;
               }
           }

           /// <summary>
           /// Follows the same three steps as checkNumRange, with the range fixed to 0-65535.
           /// </summary>
           public static bool checkPort(TextBox etPort, string strName)
           {
               try
               {
                   if (string.IsNullOrWhiteSpace(etPort.Text))
                   {
                       MessageBox.Show(strName + "不能为空");
                       return false;
                   }

                   int port = 0;
                   if (!isNumberic(etPort.Text, out port))
                   {
                       MessageBox.Show(strName + " 输入不正确");
                       return false;
                   }

                   if (port < 0 || port > 65535)
                   {
                       MessageBox.Show(strName + "的范围不正确，应该在 0-65535 之间");
                       return false;
                   }

                   return true;
               }
               catch (Exception ex)
               {
                   Often.trace(ex);
                   return false;
               }
           }

        }
    }
}
