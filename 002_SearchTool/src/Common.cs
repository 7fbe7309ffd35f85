/*
 * Static helpers shared by the forms and data classes: reading the local IPv4 address, checking
 * and converting IP and MAC strings and byte buffers, filtering keystrokes in text boxes, and
 * validating text box input with a message box on failure. The byte-to-string converters read
 * fixed-size fields at a given offset in a buffer, and decodeIp writes the reverse form into a
 * buffer being built. The check methods build on each other: checkRange and checkIp call
 * checkEmpty first, so an empty box gets the empty message rather than the range or format one.
 */
using System;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using DaldeVex;

namespace SearchTool
{
    class Common
    {
        /// <summary>
        /// 获取本机IP  IP4
        /// </summary>
        /// <returns></returns>
        public static string getLocalIpStr()
        {
            // Returns the first IPv4 entry in the host's address list, or the loopback text if the
            // host has none.
            string localip = "127.0.0.1";
            foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                // "InterNetwork" is the name of the IPv4 address family, so IPv6 entries are
                // skipped.
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localip = ip.ToString();
                    break;
                }
            }

            return localip;
        }

        public static byte[] getLocalIpBytes()
        {
            foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    return ip.GetAddressBytes();
                }
            }

            // Unlike getLocalIpStr there is no loopback fallback, so callers get null when the
            // host has no IPv4 address.
            return null;
        }

        /// <summary>
        /// 判断是否是IP
        /// </summary>
        /// <param name="strIp"></param>
        /// <returns></returns>
        public static bool isIpAddress(string strIp)
        {
            Regex r = new Regex(@"^((?:(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(?:25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d))))$");
            if (r.IsMatch(strIp))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 将IP由四个字节转换成字符型
        /// </summary>
        /// <param name="ips"></param>
        /// <returns></returns>
        public static string ipArrayToStr(Byte[] ips)
        {
            return String.Format("{0}.{1}.{2}.{3}", ips[0], ips[1], ips[2], ips[3]);
        }

        /// <summary>
        /// 判断是否是有效的MAC地址
        /// </summary>
        /// <param name="strMac"></param>
        /// <returns></returns>
        public static bool isMac(string strMac)
        {
            // Accepts the bare 12-digit hex form that macToStr produces, in either letter case; a
            // separated form such as "E0-FD-86-23-BA-95" fails on length.
            if (12 != strMac.Length)
	        {
                return false;
	        }

            foreach (Char c in strMac.ToCharArray())
            {
                if ((c < '0' || c > '9') && (c < 'A' || c > 'F') && (c < 'a' || c > 'f'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// KeyPress handler for text boxes: setting Handled to true drops the key, so only digits
        /// and backspace (code 8) reach the box.
        /// </summary>
        public static void control_limitNumber(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (8 == e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// Same filter as control_limitNumber but also lets the dot through; it does not check
        /// where the dots go.
        /// </summary>
        public static void control_limitNumAndDot(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar == '.') || (8 == e.KeyChar))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 将MAC地址由字节数组转换成字符串，例如:0xE0FD8623BA95
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        public static string macToStr(Byte[] mac)
        {
            // Reads from offset 0, so only the first six bytes of the array are used.
            return macToStr(mac, 0);
        }

        /// <summary>
        /// 将MAC地址由字节数组转换成字符串，例如:0xE0FD8623BA95
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string macToStr(Byte[] buffer, int index)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // Six bytes, each written as two uppercase hex digits with no separator: E0 FD 86
                // 23 BA 95 gives "E0FD8623BA95".
                for (Int32 i = 0; i < 6; i++)
                {
                    sb.AppendFormat("{0:X2}", buffer[index + i]);
                }

                return sb.ToString();
            }
            catch (Exception e)
            {
                // A buffer with fewer than six bytes from index ends here; the error is logged and
                // an empty string is returned.
                Global.log.outputException(e);
                return "";
            }
        }

        /// <summary>
        /// 获取0位结束的字符串
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string getAsciiString(Byte[] buffer, int index)
        {
            // The string stops before the first zero byte at or after index; for the bytes 'A',
            // 'B', 0 at index 0 the length is 2 and the result is "AB".
            int length = zeroOffsetPos(buffer, index);
            return Encoding.ASCII.GetString(buffer, index, length);
        }

        /// <summary>
        ///    计算数组里面的字符串的长度(由buffer[index]开始)，buffer[index+length]是结束符0
        ///
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        static int zeroOffsetPos(Byte[] buffer, int index)
        {
            // If no terminating 0 is found, the string runs to the end of the buffer.
            for (int i = index; i < buffer.Length; i++)
            {
                if (0 == buffer[i])
                    return i - index;
            }
            return buffer.Length - index;
        }

        /// <summary>
        /// 取得缓冲区里面的IP地址
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string getIp(Byte[] buffer, int index)
        {
            // A null buffer, or fewer than four bytes from index, yields the loopback text instead
            // of an exception.
            if ((null == buffer) || (index + 4 > buffer.Length))
            {
                return "127.0.0.1";
            }

            string strIp;
            strIp = String.Format("{0}.{1}.{2}.{3}", buffer[index], buffer[index + 1], buffer[index + 2], buffer[index + 3]);

            return strIp;
        }

        /// <summary>
        /// 将IP地址编码到字节数组
        /// </summary>
        /// <param name="strIp"></param>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        public static bool decodeIp(String strIp, Byte[] buffer, int index)
        {
            // Writes the first four parts into buffer[index] to buffer[index + 3] and ignores any
            // later parts, so "1.2.3.4.5" writes 1, 2, 3, 4. Byte.Parse throws on a part that is
            // not a number from 0 to 255, and the earlier bytes are then already written.
            string[] strArray = strIp.Split('.');
            if (strArray.Length < 4)
            {
                return false;
            }
            buffer[index] = Byte.Parse(strArray[0]);
            buffer[index + 1] = Byte.Parse(strArray[1]);
            buffer[index + 2] = Byte.Parse(strArray[2]);
            buffer[index + 3] = Byte.Parse(strArray[3]);
            return true;
        }

        /// <summary>
        /// 检查编辑控件输入不为空
        /// </summary>
        /// <param name="tip">提示信息</param>
        /// <returns></returns>
        public static bool checkEmpty(TextBox et, string tip)
        {
            // Shows the tip followed by a fixed "cannot be empty" suffix; text of only spaces
            // counts as not empty.
            if (string.IsNullOrEmpty(et.Text))
            {
                MessageBox.Show(tip + "不能为空");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查输入出否在有效范围
        /// </summary>
        /// <param name="et"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool checkRange(TextBox et, string tip, int min, int max)
        {
            // Text that is not a number, or too long for an int, gets the range message too.
            if (!checkEmpty(et, tip))
            {
                return false;
            }

            int inputNum;
            // Both bounds are inclusive: with min 1 and max 255, "1" and "255" pass, while "0" and
            // "256" get the range message.
            if (!Int32.TryParse(et.Text, out inputNum) || inputNum < min || inputNum > max)
            {
                MessageBox.Show(tip + "范围不正确");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查输入的IP是否正确
        /// </summary>
        /// <param name="et"></param>
        /// <param name="tip"></param>
        /// <returns></returns>
        public static bool checkIp(TextBox et, string tip)
        {
            if (!checkEmpty(et, tip))
            {
                return false;
            }

            // The whole text must match isIpAddress, so leading or trailing spaces make it fail.
            if (!Common.isIpAddress(et.Text))
            {
                MessageBox.Show(tip + "格式不正确");
                return false;
            }

            return true;
        }
    }
}
