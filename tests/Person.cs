using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the dialogs a test opens, as a person would, from a WinForms timer: each message box
    /// is read into messages and closed with the next button of say() (OK when none is left); each
    /// other dialog waits for the next fill() of its type.
    /// </summary>
    public static class Person
    {
        public static List<string> messages = new List<string>();
        private static Queue<string> buttons = new Queue<string>();
        private static List<KeyValuePair<Type, Action<Form>>> fills = new List<KeyValuePair<Type, Action<Form>>>();
        private static List<Form> seen = new List<Form>();
        private static Timer timer;

        public static void reset()
        {
            messages.Clear();
            buttons.Clear();
            fills.Clear();
            if (timer != null)
            {
                timer.Dispose();
            }
            timer = new Timer();
            timer.Interval = 50;
            timer.Tick += tick;
            timer.Start();
        }

        public static void say(params string[] answers)
        {
            foreach (string answer in answers)
            {
                buttons.Enqueue(answer);
            }
        }

        public static void fill<T>(Action<T> act) where T : Form
        {
            fills.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
        }

        /// <summary>
        /// Answers the next open file dialog (Mono's own form) with this file.
        /// </summary>
        public static void pickFile(string path)
        {
            Type dialog = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);
            fills.Add(new KeyValuePair<Type, Action<Form>>(dialog, f =>
            {
                find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                click(f, "Open");
            }));
        }

        private static void tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || form.IsDisposed)
                {
                    continue;
                }
                if (!seen.Contains(form))
                {
                    seen.Add(form);
                }
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(form));
                    string answer = buttons.Count > 0 ? buttons.Dequeue() : "OK";
                    form.BeginInvoke(new MethodInvoker(() => click(form, answer)));
                    return;
                }
                int pos = fills.FindIndex(f => f.Key == form.GetType());
                if (pos >= 0)
                {
                    Action<Form> act = fills[pos].Value;
                    fills.RemoveAt(pos);
                    form.BeginInvoke(new MethodInvoker(() => act(form)));
                    return;
                }
            }
        }

        /// <summary>
        /// The program shows its dialogs with ShowDialog and leaves them to the garbage collector,
        /// and Mono finalizes such a dialog by reaching back into its owner window. Before the
        /// owner goes: the dialogs no one holds any more are finalized, and every window seen open
        /// is disposed, the latest first.
        /// </summary>
        public static void disposeSeen()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            for (int i = seen.Count - 1; i >= 0; i--)
            {
                seen[i].Dispose();
            }
            seen.Clear();
        }

        public static void click(Control parent, string text)
        {
            find<Button>(parent, b => b.Text == text).PerformClick();
        }

        public static T find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control ctrl in parent.Controls)
            {
                if (ctrl is T && match((T)ctrl))
                {
                    return (T)ctrl;
                }
                T inner = find(ctrl, match);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        /// <summary>
        /// Types into the named boxes: pairs of control name and text.
        /// </summary>
        public static void type(Control parent, params string[] nameAndText)
        {
            for (int i = 0; i < nameAndText.Length; i += 2)
            {
                find<Control>(parent, c => c.Name == nameAndText[i]).Text = nameAndText[i + 1];
            }
        }
    }
}
