/*
 * Hooks the AppDomain, TaskScheduler and WinForms unhandled-exception events once and sends each
 * into HandleException. HandleException appends a timestamped record with exception type, message
 * and stack trace to a log file and, if enabled, restarts the executable. Out-of-memory errors and
 * Win32Exception code 8 also trigger a forced collection and a repaint of open forms.
 * WriteErrorLog appends caller text to the same file and works without Initialize.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace wangka
{
    public static class ExceptionManager
    {
        /// <summary>
        /// 手动写入错误日志
        /// 用于捕获异常后主动记录
        /// </summary>
        public static void WriteErrorLog(string message)
        {
            // I/O errors are swallowed. The file is whatever _logFile holds at call time, so calls
            // before Initialize write to error.log in the base directory.
            try
            {
                string logMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}\n\n";

                // 写入日志文件
                File.AppendAllText(_logFile, logMessage);
            }
            catch
            {
                // 防止日志写入失败导致二次异常
            }
        }

        private static bool _initialized = false;

        /// <summary>
        /// 日志文件路径（默认：应用目录下的error.log）
        /// </summary>
        public static string _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log");

        /// <summary>
        /// 是否弹出全局错误提示
        /// </summary>
        private static bool _showMessage = false;


        /// <summary>
        /// 是否自动重启程序
        /// </summary>
        private static bool _autoRestart = true;

        /// <summary>
        /// 初始化全局异常监控
        /// </summary>
        public static void Initialize(bool showMessage = true, bool autoRestart = false, string? logFilePath = null)
        {
            // Repeat calls return here and keep the first call's flags and path.
            if (_initialized)
                return;

            _initialized = true;

            _showMessage = showMessage;
            _autoRestart = autoRestart;

            // A null or empty path keeps the default error.log.
            if (!string.IsNullOrEmpty(logFilePath))
                _logFile = logFilePath;

            // 非UI线程异常
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Task异步异常（async/await）
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // WinForm UI线程异常
            Application.ThreadException += Application_ThreadException;

            // Sends UI-thread exceptions to Application.ThreadException instead of the default
            // error dialog. WinForms requires this call before any window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        }

        /// <summary>
        /// UI线程异常
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            HandleException("UI线程异常", e.Exception);
        }

        /// <summary>
        /// 非UI线程异常
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception. The as-cast then gives null, which
            // HandleException ignores.
            HandleException("非UI线程异常", e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Task异步异常
        /// </summary>
        private static void TaskScheduler_UnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
        {
            HandleException("Task异步异常", e.Exception);
            // Marks the exception observed so the runtime does not escalate it further.
            e.SetObserved();
        }

        /// <summary>
        /// 统一处理异常
        /// </summary>
        private static void HandleException(string type, Exception ex)
        {
            if (ex == null)
                return;

            try
            {
                string timeStr = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {type}";

                string msg = $"{timeStr}\n{ex.GetType().FullName}: {ex.Message}\n{ex.StackTrace}\n\n";

                // 写入日志文件
                File.AppendAllText(_logFile, msg);

                // 自动重启
                if (_autoRestart)
                {
                    // Runs after the log write. Application.Exit returns rather than ending the
                    // process, so control still reaches the block below.
                    RestartApplication();
                }
            }
            catch
            {
                // 防止异常处理本身报错
            }

            // ==========================
            // GDI+ 专用处理（关键）
            // ==========================
            if (ex is OutOfMemoryException || (ex is System.ComponentModel.Win32Exception w && w.NativeErrorCode == 8))
            {
                // 强制GC回收GDI资源
                GC.Collect();
                // Collect, wait for finalizers, then collect again, so objects released by
                // finalizers in the first pass can be freed in the second.
                GC.WaitForPendingFinalizers();
                GC.Collect();

                // 重置绘图表面
                foreach (Form form in Application.OpenForms)
                {
                    form.Invalidate(true);
                }
            }

            Console.WriteLine("GDI异常已处理: " + ex.Message);
        }

        /// <summary>
        /// 重启程序
        /// </summary>
        private static void RestartApplication()
        {
            try
            {
                string exePath = Application.ExecutablePath;

                System.Diagnostics.Process.Start(exePath);
            }
            catch
            {
                // 忽略重启失败
            }
            finally
            {
                // In finally, so the application exits even when starting the new process fails.
                Application.Exit();
            }
        }
    }
}
