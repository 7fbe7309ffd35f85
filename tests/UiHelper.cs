using System;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives controls the way a person does: raises their protected event methods and lets the
    /// message loop run.
    /// </summary>
    public static class UiHelper
    {
        public static void raise(Control ctrl, string onEvent, EventArgs e)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctrl, new object[] { e });
        }

        public static void mouse(Control ctrl, string onEvent, MouseButtons button, int x, int y, int delta = 0)
        {
            raise(ctrl, onEvent, new MouseEventArgs(button, 1, x, y, delta));
        }

        public static object call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(target, args);
        }

        public static T field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Lets the message loop run until done answers true or ms have passed; answers done().
        /// </summary>
        public static bool pumpUntil(Func<bool> done, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return done();
        }

        public static void pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            while (DateTime.Now < end);
        }
    }
}
