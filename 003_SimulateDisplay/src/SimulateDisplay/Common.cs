/*
 * Shared helpers: conversion between second-based timestamps and local DateTime values, key-press
 * filters for numeric text boxes, float parsing, and console tracing of exceptions.
 */
using System;
using System.Windows.Forms;

namespace SimulateDisplay
{
    class Common
    {
        /// <summary>
        /// The 1970 epoch, converted to local time once when the class loads; every timestamp here
        /// counts seconds from it.
        /// </summary>
        public static DateTime dtBase = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        /// <summary>
        /// 解析时间戳，转换为本地时间
        /// </summary>
        public static DateTime GetTime(string timeStamp)
        {
            // Appending seven zeros turns seconds into TimeSpan ticks, of which there are
            // 10,000,000 per second, so "5" becomes 50,000,000 ticks, or five seconds. Input that
            // is not all digits makes long.Parse throw.
            string timeString = timeStamp + "0000000";
            long lTime = long.Parse(timeString);
            TimeSpan toNow = new TimeSpan(lTime);
            return dtBase.Add(toNow);
        }

        public static DateTime getTime(long lTime)
        {
            DateTime time = dtBase.AddSeconds(lTime);
            return time;
        }

        public static int ConvertDateTimeInt(DateTime time)
        {
            TimeSpan toNow = time - dtBase;
            // Inverse of getTime, truncated to whole seconds.
            return (int)toNow.TotalSeconds;
        }

        public static string GetTimeStr(long lTime)
        {
            return getTime(lTime).ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static DateTime getDatetime(long lTime, int milliseconds)
        {
            DateTime dt = getTime(lTime);
            dt = dt.AddMilliseconds(milliseconds);
            return dt;
        }
        /// <summary>
        /// 只允许输入数字
        /// </summary>
        public static void control_limitNumber(object sender, KeyPressEventArgs e)
        {
            // Lets through only the digit keys (codes 48 to 57) and backspace (8); setting Handled
            // to true discards any other key.
            if ((e.KeyChar >= 48 && e.KeyChar <= 57) || e.KeyChar == 8) e.Handled = false;
            else e.Handled = true;
        }
        /// <summary>
        /// 只允许输入数字和小数点
        /// </summary>
        public static void control_limitNumAndDot(object sender, KeyPressEventArgs e)
        {
            // Same filter plus the period (46); it does not stop a second period being typed.
            if ((e.KeyChar >= 48 && e.KeyChar <= 57) || (e.KeyChar == 46) || e.KeyChar == 8) e.Handled = false;
            else e.Handled = true;
        }

        public static bool isFloat(string strNum, out float result)
        {
            try
            {
                if (float.TryParse(strNum, out result))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                result = 0;
                trace(ex);
                return false;
            }
        }

        public static void trace(Exception ex)
        {
            // Writes only to the console, so traced errors are not shown to the user.
            Console.WriteLine(ex.Message);
            Console.WriteLine(ex.StackTrace);
        }

        
    }
}
