/*
 * Exercises IniFile and IniOpt on real files beside the test runner. Values written are read back
 * from the same file. A hand-written file with a comment, spaces around '=' and blank lines is
 * read and then edited in place. Whole sections and single keys are read and removed. The asserted
 * file contents show the layout the writer produces.
 */
using System.IO;
using System.Windows.Forms;
using DaldeVex;
using Xunit;

namespace Tests.DaldeVex
{
    public class IniFileTests
    {
        [Fact]
        public void ValuesWrittenAreReadBackAndTheFileIsAPlainIni()
        {
            string path = Application.StartupPath + "\\plain.ini";
            // Deleting the file first leaves only this test's writes in it, so the exact line
            // comparison at the end can hold.
            File.Delete(path);
            IniFile ini = new IniFile(path);
            ini.writeInt("HWND", "searchWnd", 1234);
            ini.writeString("config", "srvIp", "127.0.0.1");
            // Writing an existing key again replaces its value on the same line; the final file
            // shows no second searchWnd line.
            ini.writeInt("HWND", "searchWnd", 99);

            Assert.Equal(99, ini.readInt("HWND", "searchWnd", 0));
            Assert.Equal("127.0.0.1", ini.readString("config", "srvIp", ""));
            // A missing key, or a key looked up in a section that lacks it, yields the default
            // passed in.
            Assert.Equal(-5, ini.readInt("HWND", "missing", -5));
            Assert.Equal("none", ini.readString("other", "srvIp", "none"));
            Assert.Equal(new[] { "[HWND]", "searchWnd=99", "[config]", "srvIp=127.0.0.1" }, File.ReadAllLines(path));
        }

        [Fact]
        public void AFileEditedByHandIsReadAndIniOptFollowsItsSection()
        {
            string path = Application.StartupPath + "\\edited.ini";
            File.WriteAllText(path, "; tools\r\n[EPR1.0]\r\nconfigExe = Tool.exe\r\n\r\n[ABC2.1]\r\nconfigExe=Other.exe\r\nport=4035\r\n");
            IniOpt opt = new IniOpt(path, "EPR1.0");
            Assert.Equal("Tool.exe", opt.readString("configExe", "error"));
            Assert.Equal(0, opt.readInt("port", 0));
            // The section name is given in lower case here, and the reads that follow still find
            // [ABC2.1].
            opt.changeSection("abc2.1");
            Assert.Equal("Other.exe", opt.readString("configExe", "error"));
            Assert.Equal(4035, opt.readInt("port", 0));
            // A new key is added after the last key of its section and before the blank line that
            // separates the next section. The hand-written spacing of the other lines is left
            // untouched, as the final Contains shows.
            opt.writeString("EPR1.0", "configData", "a.data");
            Assert.Equal("a.data", opt.readString("EPR1.0", "configData", "error"));
            Assert.Contains("configExe = Tool.exe\r\nconfigData=a.data\r\n\r\n[ABC2.1]", File.ReadAllText(path));
        }

        [Fact]
        public void ASectionIsReadWholeAndDeletingAKeyOrASectionTakesItOut()
        {
            string path = Application.StartupPath + "\\sections.ini";
            File.Delete(path);
            IniFile ini = new IniFile(path);
            ini.writeString("EPR1.0", "configExe", "Tool.exe");
            ini.writeString("EPR1.0", "configData", "a.data");
            ini.writeString("ABC2.1", "configExe", "Other.exe");
            // readSection returns the section's entries as key=value strings in file order.
            Assert.Equal(new[] { "configExe=Tool.exe", "configData=a.data" }, ini.readSection("EPR1.0"));
            ini.deleteKey("EPR1.0", "configData");
            Assert.Equal("none", ini.readString("EPR1.0", "configData", "none"));
            ini.deleteSection("EPR1.0");
            Assert.Equal(new[] { "[ABC2.1]", "configExe=Other.exe" }, File.ReadAllLines(path));
        }
    }
}
