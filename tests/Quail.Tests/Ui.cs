// Runs test bodies on one long-lived WinForms thread, as a program's Main would, so forms made by
// one test and reused by another (Engine keeps its designer window) stay on the thread that made them.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quail.Tests
{
    static class Ui
    {
        static Form pump;
        static readonly System.IO.TextWriter output = Console.Out;

        static Ui()
        {
            // The thread must not touch this class's statics: they wait for this constructor.
            var ready = new ManualResetEvent(false);
            Form form = null;
            var thread = new Thread(() =>
            {
                form = new Form { ShowInTaskbar = false };
                form.Handle.ToString();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            pump = form;
        }

        /// <summary>Runs the body on the UI thread; its exceptions reach the test.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            pump.Invoke(new MethodInvoker(() => { try { body(); } catch (Exception e) { error = e; } }));
            // A Quail run points Console at its log; the runner's own output goes back to the terminal.
            Console.SetOut(output);
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>On the UI thread: pumps messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Closes the next modal dialog that opens (MessageBox and the like) and returns its text.</summary>
        public static Func<string> CloseNextDialog()
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        // Mono draws a MessageBox's text itself, keeping it in a private field.
                        var message = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        text = f.Text + "|" + (message != null ? message.GetValue(f) + "|" : "") +
                            string.Join("|", Array.ConvertAll(ControlsOf(f), c => c.Text));
                        timer.Stop();
                        f.Close();
                        return;
                    }
            };
            timer.Start();
            return () => text;
        }

        static Control[] ControlsOf(Control c)
        {
            var list = new System.Collections.Generic.List<Control>();
            foreach (Control child in c.Controls) { list.Add(child); list.AddRange(ControlsOf(child)); }
            return list.ToArray();
        }
    }
}
