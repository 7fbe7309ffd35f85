/*
 * Checks Log against a folder named after the application base directory. When the folder is
 * missing, start fails, output is dropped and no folder is created. When the folder exists, the
 * day's file gets a start banner, warnings, traces only while enableTrace is set, exceptions
 * regardless of it, and a close line.
 */
using System;
using System.IO;
using DaldeVex;
using Xunit;

namespace Tests.DaldeVex
{
    public class LogTests
    {
        [Fact]
        public void TheLogWritesOnlyIntoAnExistingFolderTraceOnlyWhenEnabledExceptionsAlways()
        {
            // Log puts its folder right after the base directory, as it is given.
            string folder = AppDomain.CurrentDomain.BaseDirectory + "logtest";
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Log log = new Log("logtest", "t");
            // start reports false because its folder does not exist.
            Assert.False(log.start());
            log.output("start", "lost");
            log.close();
            Assert.False(Directory.Exists(folder));

            Directory.CreateDirectory(folder);
            log = new Log("logtest", "t");
            Assert.True(log.start());
            log.outputTrace("hidden trace");
            log.outputWarning("a warning");
            log.enableTrace = true;
            // The byte overload prints from index 1, and the count of 5 is cut to the array's end.
            // Only "AB 10" follows the prefix, which matches bytesToHexString in OftenTests.
            log.output(Log.eType.Trace, "发送:", new byte[] { 0x01, 0xAB, 0x10 }, 1, 5);
            log.enableTrace = false;
            try
            {
                throw new InvalidOperationException("broken");
            }
            catch (Exception ex)
            {
                log.outputException(ex);
            }
            log.close();

            // The file name joins the second constructor argument with the current date formatted
            // as yyyyMMdd.
            string text = File.ReadAllText(Path.Combine(folder, "t_" + DateTime.Now.ToString("yyyyMMdd") + ".Log"));
            Assert.Contains("----------------------- 启动日志 ------------------------", text);
            Assert.DoesNotContain("hidden trace", text);
            Assert.Contains("Warning#", text);
            Assert.Contains(": a warning", text);
            Assert.Contains("Trace#", text);
            Assert.Contains(": 发送:AB 10", text);
            Assert.Contains("Error#", text);
            Assert.Contains(": broken", text);
            Assert.Contains("close#", text);
            Directory.Delete(folder, true);
        }
    }
}
