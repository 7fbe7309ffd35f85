// Stand-in for the programs that the search tool hands terminals to: the config tool, the
// download tool and the center program, which exchange window handles through the search tool's
// hwnd.ini. Started with no argument, as the search tool starts its config and download tools from
// the configExe folder, it writes its window handle as configWnd into hwnd.ini in the folder above
// its own and shows which of local.data and program.bin lie beside it; started with the argument
// "center" it writes centerWnd instead. On close it writes 0 back. Messages that the search tool
// sends to it land in libUser32.so's record file, as no window of another program exists here.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DaldeVex;

namespace ToolStub
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Started by a path with backslashes, Mono takes the wrong folder for the program's own
            // assemblies: they are looked up beside the program.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                Assembly.LoadFrom(Path.Combine(Application.StartupPath, new AssemblyName(e.Name).Name + ".dll"));
            run(args.Length > 0 && args[0] == "center" ? "centerWnd" : "configWnd");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void run(string key)
        {
            Application.Run(new ToolFrm(key));
        }
    }

    class ToolFrm : Form
    {
        private string key;
        private IniFile ini;

        public ToolFrm(string key)
        {
            this.key = key;
            ini = new IniFile(Path.Combine(Application.StartupPath, "..", "hwnd.ini"));
            Text = "centerWnd" == key ? "中心" : "配置工具";
            ClientSize = new System.Drawing.Size(300, 80);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            foreach (string name in new[] { "local.data", "program.bin" })
            {
                bool found = File.Exists(Path.Combine(Application.StartupPath, name));
                label.Text += string.Format("{0}: {1}\n", name, found ? "有" : "无");
            }
            Controls.Add(label);
            Shown += (sender, e) => ini.writeInt("HWND", key, Handle.ToInt32());
            FormClosed += (sender, e) => ini.writeInt("HWND", key, 0);
        }
    }
}
