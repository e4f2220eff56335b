using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// WinForms under Mono keeps one X connection: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Drives windows on the X display: xdotool for real keys and clicks.
    /// </summary>
    static class Ui
    {
        public static void X(string args)
        {
            Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }).WaitForExit();
        }

        public static void Click(Control control, Point point, string clicks = "click 1")
        {
            Point screen = control.PointToScreen(point);
            X("mousemove " + screen.X + " " + screen.Y + " " + clicks);
        }

        public static void DoubleClick(Control control, Point point)
        {
            Click(control, point, "click --repeat 2 --delay 80 1");
        }

        /// <summary>
        /// Pumps events until the condition holds or the time runs out.
        /// </summary>
        public static void Pump(Func<bool> until, int milliseconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the form in Application.Run, whose loop hands keys to the dialog-key processing,
        /// with the keyboard on it, taking one step each 400 ms, then closes it. A step's exception,
        /// or one thrown in the form's events, is thrown again here.
        /// </summary>
        public static void Run(Form form, params Action[] steps)
        {
            ExceptionDispatchInfo error = null;
            int next = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 400 };
            timer.Tick += (s, e) =>
            {
                try
                {
                    if (next < steps.Length) steps[next++]();
                    else next = -1;
                }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); next = -1; }
                if (next < 0) { timer.Stop(); form.Close(); }
            };
            form.Shown += (s, e) => { X("windowfocus --sync " + form.Handle); timer.Start(); };
            // An exception thrown in the form's own events fails the test as well.
            ThreadExceptionEventHandler thrown = (s, e) => error = error ?? ExceptionDispatchInfo.Capture(e.Exception);
            Application.ThreadException += thrown;
            Application.Run(form);
            Application.ThreadException -= thrown;
            timer.Dispose();
            error?.Throw();
        }
    }
}
