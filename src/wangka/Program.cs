/*
 * Starts the program either as a Windows service host or as a desktop window. A first argument
 * other than "--desktop" hands control to Topshelf, which runs GuardService or acts on its
 * command-line verbs. With no argument or "--desktop", Main first makes sure the service named
 * First.serviceName is running. If it cannot be queried or started, Main installs it by re-running
 * this executable. It then opens the First window under a machine-wide mutex, so a second launch
 * only shows a message.
 */
using System.Runtime.InteropServices;
using Topshelf;
using Topshelf.ServiceConfigurators;


namespace wangka
{
    internal static class Program
    {
        /// <summary>
        /// Switch that IsServiceMode looks for among the arguments.
        /// </summary>
        private const string ServiceModeArg = "--service";
        /// <summary>
        /// Binds the Win32 AllocConsole function, which gives the process a new console window.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "AllocConsole")]
        private static extern bool AllocConsole();

        [STAThread]
        static void Main(string[] args)
        {

            ExceptionManager.Initialize(true, false);
            // Verbs such as "install", "uninstall" or "start" go to Topshelf, which acts on the
            // process command line itself; "--desktop" or no argument falls through to the window
            // path below.
            if (args.Length > 0 && args[0] != "--desktop")
            {
                StartServiceHost(args);
                return;
            }
            using (var controller = new System.ServiceProcess.ServiceController(First.serviceName))
            {
                try
                {


                    // Reading Status throws when no service by that name exists, and Start can
                    // throw as well; either sends control to the install path in the catch below.
                    if (controller.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        controller.Start();
                    }
                }
                catch (Exception)
                {
                    // Re-runs this same executable to register and start the service. When that
                    // fails too, the failure is logged and the window still opens.
                    try
                    {
                        InstallAndStart(Application.ExecutablePath, First.serviceName);
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.WriteErrorLog("守护服务安装失败: " + ex.Message);
                    }
                }
            }


            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();
            // The Global\ prefix makes the mutex visible across all sessions on the machine.
            // WaitOne(0) returns at once: true when this process owns the mutex, false when
            // another process holds it.
            using (var mutex = new Mutex(true, @"Global\wangka"))
            {
                if (mutex.WaitOne(0, false))
                {
                    // The flag passed to First is true only when the first argument is
                    // "--desktop".
                    Application.Run(new First(args.Length > 0 && args[0] == "--desktop"));
                }
                else
                {
                    MessageBox.Show("程序已在运行");
                }
            }
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="exePath">文件执行路径</param>
        /// <param name="serviceName">服务名称</param>
        public static void InstallAndStart(string exePath, string serviceName)
        {
            // 安装服务
            var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(exePath, "uninstall")
            {
                UseShellExecute = true,
                CreateNoWindow = false
            });
            // The uninstall run's exit code is ignored, so a failed uninstall, such as when
            // nothing is registered yet, does not stop the install.
            p.WaitForExit();
             p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(exePath, "install")
            {
                UseShellExecute = true,
                CreateNoWindow = false
            });
            p.WaitForExit();
            // A non-zero install exit code ends the method with an exception, which Main catches
            // and logs.
            if (p.ExitCode != 0)
            {
                throw new Exception($"Install failed, exitCode={p.ExitCode}");
            }

            // 启动服务
            using var sc = new System.ServiceProcess.ServiceController(serviceName);
            // Refresh reloads the status from the service manager before it is checked.
            sc.Refresh();

            if (sc.Status == System.ServiceProcess.ServiceControllerStatus.Stopped
                || sc.Status == System.ServiceProcess.ServiceControllerStatus.Paused)
            {
                sc.Start();
                // WaitForStatus throws a timeout exception if the service is not Running within 30
                // seconds; a service already running or starting is left as it is.
                sc.WaitForStatus(
                    System.ServiceProcess.ServiceControllerStatus.Running,
                    TimeSpan.FromSeconds(30)
                );
            }
        }

        public static System.ServiceProcess.ServiceControllerStatus GetServiceStatus(string serviceName, string machineName = null)
        {
            // A null or empty machine name queries the local machine; otherwise the named remote
            // machine is queried.
            using (var controller = string.IsNullOrEmpty(machineName)
                ? new System.ServiceProcess.ServiceController(serviceName)
                : new System.ServiceProcess.ServiceController(serviceName, machineName))
            {
                return controller.Status;
            }
        }

        // ---------------- 辅助方法 ----------------
        private static bool IsServiceMode(string[] args)
        {
            // True when "--service" appears anywhere in the arguments, or when the process runs
            // without an interactive desktop, as a service does.
            return args.Contains(ServiceModeArg) || !Environment.UserInteractive;
        }

        private static void StartServiceHost(string[] args)
        {
            // HostFactory.Run blocks until the host exits.
            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.Service<GuardService>(serviceConfigurator =>
                {
                    serviceConfigurator.ConstructUsing(() => new GuardService());
                    // GuardService gets null in place of a host control for both start and stop.
                    serviceConfigurator.WhenStarted(s => s.Start(null));
                    serviceConfigurator.WhenStopped(s => s.Stop(null));
                });

                // The service manager restarts the service 1, 5 and 10 minutes after the first,
                // second and later failures, and the failure count resets after 1 day.
                hostConfigurator.EnableServiceRecovery(r =>
                {
                    r.RestartService(1);
                    r.RestartService(5);
                    r.RestartService(10);
                    r.SetResetPeriod(1);
                });

                // The name Main checks the service under.
                hostConfigurator.SetServiceName(First.serviceName);
                hostConfigurator.SetDisplayName("守护双网卡");
                hostConfigurator.SetDescription("守护双网卡");
                // Delayed automatic start under the LocalSystem account; the install verb writes
                // these settings into the service registration.
                hostConfigurator.StartAutomaticallyDelayed();
                hostConfigurator.RunAsLocalSystem();
            });
        }
    }
}
