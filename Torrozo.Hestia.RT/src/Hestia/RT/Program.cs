/*
 * Starts the Hestia RT WinForms application and turns any unhandled exception, from the UI thread
 * or elsewhere, into a log entry, a timestamped message box and exit code 1.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using Torrozo.Core.RT.Log;

namespace Torrozo.Hestia.RT
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);

            Application.ThreadException += new ThreadExceptionEventHandler(ThreadHandler);
            // Must run before any window is created; CatchException sends UI-thread exceptions to
            // ThreadException instead of the default dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new Torrozo.RT.RtApplication());
        }

        /// <summary>
        /// Static field initializer, so the delegate exists before Main subscribes it.
        /// </summary>
        private static ThreadExceptionEventHandler ThreadHandler = new ThreadExceptionEventHandler(Application_ThreadException);
        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Removes the handler added in Main; both wrappers wrap the same field delegate, so
            // they compare equal.
            Application.ThreadException -= new ThreadExceptionEventHandler(ThreadHandler);
        }

        /// <summary>
        /// 应用程序线程异常处理
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ShowMessageDialog(e.Exception);
        }

        /// <summary>
        /// 未经处理的异常处理
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ShowMessageDialog((Exception)e.ExceptionObject);
        }

        private static void ShowMessageDialog(Exception ex)
        {
            try
            {
                LOG.Write(ex);
                string str = string.Format("Hestia RT进程异常退出：{0}。\n", DateTime.Now);
                // Blocks until the user closes the box, so exit waits for acknowledgement.
                MessageBox.Show(str + ex.Message);
            }
            finally
            {
                // In finally, so the process exits with code 1 even if logging or the message box
                // throws.
                Environment.Exit(1);
            }
        }
    }
}
