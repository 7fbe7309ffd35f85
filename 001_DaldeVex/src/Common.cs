/*
 * Reads and writes Windows INI files through the kernel32 private-profile functions, and writes a
 * daily text log. IniFile holds one file path and passes it with each section and key to the Win32
 * calls. IniOpt wraps an IniFile and remembers a current section, so callers pass only keys. Every
 * IniOpt method catches exceptions, passes them to Often.trace and returns the caller's default.
 * Log appends timestamped lines to a per-day file under the application base directory, opening it
 * lazily and switching files when the day changes. All of Log's writer access is serialized by
 * locking on the Log instance.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;  
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography; 


namespace DaldeVex
{       
    /// <summary>
    /// Ini文件操作类
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Buffer size in characters for readString. The API copies at most 63 characters plus the
        /// terminating NUL, so longer values come back cut off.
        /// </summary>
        private const int MAX_STRING_LEN = 64;
        /// <summary>
        /// Path handed to every kernel32 call. The profile API looks in the Windows directory when
        /// the name is not a full path, so callers pass an absolute path.
        /// </summary>
        private String strFileName;

        /// <summary>
        /// The imports use the default ANSI charset, so strings are converted to and from the
        /// system code page.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileInt")]
        private static extern int GetPrivateProfileInt
               (
                   string section,     //ini文件中的字段名
                   string key,         //ini文件中的关键字
                   int    defaultValue,//无法读取时候的缺省数值
                   string fileName     //ini文件的文件名
               );

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString
               (
                   string section,     //ini文件中的字段名
                   string key,         //ini文件中的关键字
                   string defaultValue,//无法读取时候的缺省数值
                   StringBuilder sbReturnedString, //读取字符串的缓冲区
                   int    stringBufferSize, //缓冲区大小
                   string fileName     //ini文件的文件名
               );

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern bool WritePrivateProfileString
               (
                   string section,    //要写入的字段
                   string key,        //要写入的关键字
                   string value,      //要写入的值
                   string fileName    //要写入的ini文件的文件名
               );

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileSection")]
        private static extern bool WritePrivateProfileSection
               (
                   string section,    //要写入的字段
                   string keys,       //要写入的关键字
                   string fileName    //要写入的ini文件的文件名
               );

        /// <summary>
        /// Declared as bool although the API returns the count of characters copied, so the result
        /// is false when nothing was copied, as for a missing or empty section.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileSection")]
        private static extern bool GetPrivateProfileSection
              (
                 string section,    //ini文件中的字段名
                 byte[] returnedBytes, //读取字符串的缓冲区
                 int stringBufferSize, //缓冲区大小
                 string fileName    //ini文件的文件名
              );

        //构造函数 初始化的时候调用ini文件,前面要加@
        public IniFile(String filename)
        {
            // Nothing is checked here: a missing file shows up only as default values on read, and
            // the first write creates it.
            this.strFileName = filename;
        }

        //读某个字段的值
        public int readInt(string section, string key, int defaultValue)
        {
            // Returns defaultValue when the key is missing or is not a number.
            return GetPrivateProfileInt(section, key, defaultValue, this.strFileName);            
        }

        //读某个段字符串
        public string readString(string section, string key, string defaultValue)
        {
            StringBuilder sbResult = new StringBuilder(IniFile.MAX_STRING_LEN);
            // On a missing key the defaultValue is copied into the buffer instead, and it is cut
            // to the same 63 characters.
            GetPrivateProfileString(section, key, defaultValue, sbResult, IniFile.MAX_STRING_LEN, this.strFileName);
            return sbResult.ToString();
        }

        //写int
        public void writeInt(string section, string key, int value)
        {
            // The number is stored as its ToString text, e.g. 42 becomes "42", so readInt can
            // parse it back.
            WritePrivateProfileString(section, key, value.ToString(), this.strFileName);
        }

        //写string
        public void writeString(string section, string key, string value)
        {
            // As with every write in this class, the API's success flag is discarded, so a failed
            // write is not reported to the caller.
            WritePrivateProfileString(section, key, value, this.strFileName);
        }

        /// <summary>
        /// keys is the section body in the profile API's "key=value" form; Win32 replaces the
        /// section's existing keys rather than merging them, and creates the section if needed.
        /// </summary>
        public void addSection(string section, string keys)
        {            
            WritePrivateProfileSection(section, keys, this.strFileName);
        }

        //读指定的段
        public string[] readSection(string section)
        {
            // Section is read into a 1024-byte buffer; a longer section is cut off. The result has
            // "key=value" entries split on NUL; a byte buffer keeps the NULs that a StringBuilder
            // would stop at.
            byte[] result = new byte[1024];
            // A false result covers both a missing and an empty section, so callers get null
            // rather than an empty array in either case.
            if (!GetPrivateProfileSection(section, result, 1024, this.strFileName))
            {
                return null;
            }

            // The bytes are decoded with the ANSI code page to match the imports' charset.
            // Trailing NULs from the end of the data and the unused buffer are removed first.
            string str = Encoding.Default.GetString(result).TrimEnd('\0');
            // Example: a buffer holding "a=1\0b=2\0\0…" trims to "a=1\0b=2" and splits into
            // ["a=1", "b=2"].
            return str.Split('\0');
        }

        //删除指定的项目
        public void deleteKey(string section, string key)
        {
            // A null value removes the key.
            WritePrivateProfileString(section, key, null, this.strFileName);
        }

        //删除指定的段落
        public void deleteSection(string section)
        {
            // A null key together with a null value removes the whole section with all its keys.
            WritePrivateProfileString(section, null, null, this.strFileName);
        }
    }

    /// <summary>
    /// Binds an IniFile to a current section. Each method catches any exception, passes it to
    /// Often.trace and, for reads, returns the default value.
    /// </summary>
    public class IniOpt
    {
        //
        // 成员变量
        //
        private String strSection;
        private IniFile ini;

        //
        // 成员函数
        //

        // 构造函数
        public IniOpt(String file, String section)
        {
            this.strSection = section;
            this.ini = new IniFile(file);
        }

        // 切换段落
        public void changeSection(string section)
        {
            // Affects only the key-only overloads; the overloads taking a section argument ignore
            // the current section.
            this.strSection = section;            
        }

        /// <summary>
        /// Gives the same result as IniFile.readInt for the current section, and also returns
        /// defValue when the call throws.
        /// </summary>
        public int readInt(String key,int defValue)
        {
            try
            {
                return this.ini.readInt(this.strSection, key, defValue);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
                return defValue;
            }
        }

        public String readString(String key, String defValue)
        {
            try
            {
                return this.ini.readString(this.strSection, key, defValue);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
                return defValue;
            }
        }

        public void writeInt(String key, int value)
        {
            try
            {
                this.ini.writeInt(this.strSection, key, value);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        public void writeString(String key, String value)
        {
            try
            {
                this.ini.writeString(this.strSection, key, value);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        /// <summary>
        /// Reads from the given section without changing the current one.
        /// </summary>
        public int readInt(string section, String key, int defValue)
        {
            try
            {
                return this.ini.readInt(section, key, defValue);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
                return defValue;
            }
        }

        public String readString(string section, String key, String defValue)
        {
            try
            {
                return this.ini.readString(section, key, defValue);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
                return defValue;
            }
        }

        public void writeInt(string section, String key, int value)
        {
            try
            {
                this.ini.writeInt(section, key, value);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }

        public void writeString(string section, String key, String value)
        {
            try
            {
                this.ini.writeString(section, key, value);
            }
            catch (System.Exception ex)
            {
                Often.trace(ex);
            }
        }
    }

    /// <summary>
    /// Appends lines to BaseDirectory + folder + prefix_yyyyMMdd.Log. The same lock on the instance
    /// guards the writer in close, output, nextLine and canOutput.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Each value's name becomes the line prefix written by output(eType, …).
        /// </summary>
        public enum eType
        {
            Trace, Warning, Error, SQL
        }

        /// <summary>
        /// Off in every constructor. When false, canOutput drops Trace-level lines.
        /// </summary>
        public bool enableTrace;
        /// <summary>
        /// Day of month when the current file was opened. outputReal compares it with today to
        /// decide when to open a new file.
        /// </summary>
        private int day;
        private String prefix;
        private String folder;
        private StreamWriter writer;
        
        public Log()
        {
            this.enableTrace = false;
            this.writer = null;
            // Same settings as Log("log"): folder "log" under the application base directory and
            // file prefix "es".
            this.folder = "log";
            this.prefix = "es";
        }

        public Log(String folder)
            : this(folder, "es")
        {
        }

        public Log(String folder, String prefix)
        {
            this.enableTrace = false;
            this.writer = null;
            this.prefix = prefix;
            this.folder = folder;
        }

        public bool start()
        {
            try
            {
                string path = this.getPath();

                // The folder is never created here. If it is missing, start fails, and output
                // stays off until the folder exists.
                if (!Directory.Exists(path))
                {
                    return false;
                }

                // Opens or creates today's file in append mode, so a restart on the same day adds
                // to the same file.
                this.writer = File.AppendText(path + this.prefix + "_" +DateTime.Now.ToString("yyyyMMdd") + ".Log");
                this.day = DateTime.Now.Day;

                // Three nextLine calls leave blank lines between this run and earlier entries in
                // the same file.
                this.nextLine();
                this.nextLine();
                this.nextLine();

                // These banner lines go through output(string, string), so the level filter does
                // not apply to them.
                this.output("start", "-------------------------");
                this.output("start", "----------------------- 启动日志 ------------------------");
                this.output("start", "-------------------------");

                return true;
            }
            catch (System.Exception ex)
            {
                // Errors go to the console rather than to the log, because the writer may not be
                // usable.
                this.trace(ex);
                return false;
            }            
        }


        public void close()
        {
            // output and nextLine take the same lock again inside. Monitor locks are reentrant, so
            // this does not deadlock.
            lock (this)
            {
                if (null != this.writer)
                {
                    this.output("close", "关闭日志");
                    this.nextLine();
                    this.writer.Close();
                    // With writer null, canOutput drops eType-based output, but output(string,
                    // string) reopens the file through outputReal.
                    this.writer = null;
                }
            }
        }

        public void outputError(string msg)
        {
            this.output(eType.Error, msg);
        }

        public void outputWarning(string msg)
        {
            this.output(eType.Warning, msg);
        }

        public void outputTrace(string msg)
        {
            this.output(eType.Trace, msg);
        }

        public void outputException(System.Exception ex)
        {
            this.output(ex);
        }

        public void output(string msgPrefix, string msg)
        {
            // This overload writes without any level check and opens the file lazily if needed.
            // Filtering happens only in the eType overloads.
            lock (this)
            {
                this.outputReal(msgPrefix, msg);
            }
        }

        public void output(eType etype, string msg)
        {
            if (!this.canOutput(etype))
            {
                return;
            }

            this.output(etype.ToString(), msg);
        }

        /// <summary>
        /// The message and the stack trace go out as two separate Error lines between blank lines.
        /// A null ex throws here, because nothing in this overload catches it.
        /// </summary>
        public void output(System.Exception ex)
        {
            this.nextLine();

            this.output(eType.Error, ex.Message);
            this.output(eType.Error, ex.StackTrace);

            this.nextLine();
        }

        public void nextLine()
        {
            lock (this)
            {
                if (null == this.writer)
                {
                    return;
                }

                // WriteLine("\n") produces two line breaks: the embedded "\n" plus the writer's
                // own line terminator.
                this.writer.WriteLine("\n");
            }
        }

        /// <summary>
        /// Any exception from Often.bytesToHexString is written to the console, not to the log.
        /// </summary>
        public void output(eType etype, byte[] buffer)
        {
            try
            {
                if (!this.canOutput(etype))
                {
                    return;
                }

                string str = Often.bytesToHexString(buffer);
                this.output(etype.ToString(), str);
            }
            catch (System.Exception ex)
            {
                this.trace(ex);
            }
        }

        public void output(eType etype, byte[] buffer, int index, int count)
        {
            try
            {
                if (!this.canOutput(etype))
                {
                    return;
                }

                String str = Often.bytesToHexString(buffer,index,count);
                this.output(etype.ToString(), str);
            }
            catch (System.Exception ex)
            {
                this.trace(ex);
            }
        }

        public void output(eType etype, string info,byte[] buffer, int index, int count)
        {
            try
            {
                if (!this.canOutput(etype))
                {
                    return;
                }

                string str = info + Often.bytesToHexString(buffer, index, count);
                this.output(etype.ToString(), str);
            }
            catch (System.Exception ex)
            {
                this.trace(ex);
            }
        }

        //
        // 下面是私有方法
        //
        private String getPath()
        {
            // The result ends in a separator so the file name can be appended directly, e.g. base
            // directory + "log//".
            string str = AppDomain.CurrentDomain.BaseDirectory + this.folder + "//";            
            return str;
        }

        // 非线程安全
        private void outputReal(string msgPrefix, string msg)
        {
            try
            {                
                // The lazy open lets output(string, string) work without start(), provided the
                // folder exists.
                if (null == this.writer)
                {
                    string path = this.getPath();

                    if (!Directory.Exists(path))
                    {
                        return;
                    }

                    this.writer = File.AppendText(path + this.prefix + "_" + DateTime.Now.ToString("yyyyMMdd") + ".Log");
                    this.day = DateTime.Now.Day;
                }
                else
                {
                    // Only the day of month is compared. A new file opens the first time a line is
                    // written on a date whose day number differs from the recorded one.
                    if (DateTime.Now.Day != this.day)
                    {
                        this.writer.Close();
                        this.writer = File.AppendText(this.getPath() + this.prefix + "_" + DateTime.Now.ToString("yyyyMMdd") + ".Log");
                        this.day = DateTime.Now.Day;
                    }
                }

                // Line format: prefix, '#', a yyyy-MM-dd HH:mm:ss timestamp followed by ": ", then
                // the message.
                writer.WriteLine(msgPrefix + "#" +DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss: ") + msg);
            }
            catch (System.Exception ex)
            {
                this.trace(ex);
            }   
        }


        //线程安全
        private bool canOutput(Log.eType type)
        {
            // Returns false when no writer is open, so eType-based output before start() is
            // discarded instead of opening the file.
            lock (this)
            {
                if (null == this.writer)
                {
                    return false;
                }

                if (!this.enableTrace)
                {
                    if (Log.eType.Trace == type)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the console instead of the log, so a failure while logging does not recurse into
        /// the log.
        /// </summary>
        private void trace(System.Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            System.Console.WriteLine(ex.StackTrace);
        }
    }
}
