// Stand-in for Topshelf's service host: `install`/`uninstall` register the service in the host folder's services/, anything else runs it in the console.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Topshelf.ServiceConfigurators;
using WinHostStub;

namespace Topshelf
{
    /// <summary>
    /// Empty in this stub. Topshelf's HostControl lets a running service ask for more time, stop
    /// itself or restart.
    /// </summary>
    public interface HostControl
    {
    }

    public interface ServiceControl
    {
        bool Start(HostControl hostControl);

        bool Stop(HostControl hostControl);
    }

    public static class HostFactory
    {
        /// <summary>Configures the host, then acts on the first command-line argument; returns the exit code it also sets.</summary>
        public static int Run(Action<HostConfigurator> configure)
        {
            int code;
            try
            {
                var host = new HostConfigurator();
                configure(host);
                // Only the first argument counts here. Topshelf also parses command-line options,
                // and its Run returns a TopshelfExitCode rather than an int.
                code = host.Run(Environment.GetCommandLineArgs().Skip(1).FirstOrDefault() ?? "");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Topshelf stand-in: " + ex.Message);
                code = 1;
            }
            Environment.ExitCode = code;
            return code;
        }
    }

    public class HostConfigurator
    {
        private Action start;
        private Action stop;
        private int stopped;

        internal string ServiceName { get; private set; }

        public void Service<T>(Action<ServiceConfigurator<T>> configure)
            where T : class
        {
            var service = new ServiceConfigurator<T>();
            configure(service);
            T instance = null;
            start = () =>
            {
                instance = service.Factory();
                service.Started?.Invoke(instance);
            };
            stop = () => service.Stopped?.Invoke(instance);
        }

        /// <summary>Recovery, display name, description, start mode and account: nothing here acts on them.</summary>
        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configure) => configure(new ServiceRecoveryConfigurator());

        public void SetServiceName(string name) => ServiceName = name;

        public void SetDisplayName(string name)
        {
        }

        public void SetDescription(string description)
        {
        }

        public void StartAutomaticallyDelayed()
        {
        }

        public void RunAsLocalSystem()
        {
        }

        internal int Run(string command)
        {
            if (string.IsNullOrEmpty(ServiceName) || start == null)
            {
                throw new InvalidOperationException("the service name and the service must be configured");
            }
            string file = WinHost.ServiceFile(ServiceName);
            switch (command.ToLowerInvariant())
            {
                case "install":
                    if (File.Exists(file))
                    {
                        Console.WriteLine("A service with the name " + ServiceName + " already exists.");
                        return 1242;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    string exe = Assembly.GetEntryAssembly().Location;
                    File.WriteAllText(file, (exe.Contains(" ") ? "\"" + exe + "\"" : exe) + " run");
                    Console.WriteLine("The " + ServiceName + " service is now installed.");
                    return 0;
                case "uninstall":
                    StopRunning();
                    File.Delete(file + ".pid");
                    File.Delete(file);
                    Console.WriteLine("The " + ServiceName + " service is uninstalled.");
                    return 0;
                // Any command other than install and uninstall runs the service in this console.
                // That includes start and stop, which Topshelf would pass to the Windows service
                // manager.
                default:
                    var stopRequested = new ManualResetEvent(false);
                    Console.CancelKeyPress += (s, e) =>
                    {
                        e.Cancel = true;
                        stopRequested.Set();
                    };
                    SetOnSigterm(stopRequested);
                    start();
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => StopOnce();
                    Console.WriteLine("The " + ServiceName + " service is now running, press Control+C to exit.");
                    stopRequested.WaitOne();
                    StopOnce();
                    return 0;
            }
        }

        private void StopOnce()
        {
            if (Interlocked.Exchange(ref stopped, 1) == 0)
            {
                stop();
            }
        }

        /// <summary>Asks the running service to stop (SIGTERM), and kills it if it is still there after 10 seconds.</summary>
        private void StopRunning()
        {
            int pid = WinHost.RunningServicePid(ServiceName);
            if (pid == 0)
            {
                return;
            }
            kill(pid, 15);
            for (int i = 0; i < 100 && WinHost.RunningServicePid(ServiceName) != 0; i++)
            {
                Thread.Sleep(100);
            }
            if (WinHost.RunningServicePid(ServiceName) != 0)
            {
                kill(pid, 9);
            }
        }

        /// <summary>Mono ends on SIGTERM without raising ProcessExit, so Mono.Posix's UnixSignal (when present) catches it.</summary>
        private static void SetOnSigterm(EventWaitHandle stopRequested)
        {
            Type signalType = Type.GetType("Mono.Unix.UnixSignal, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            if (signalType == null)
            {
                return;
            }
            object sigterm = Enum.Parse(signalType.Assembly.GetType("Mono.Unix.Native.Signum"), "SIGTERM");
            var signal = (WaitHandle)Activator.CreateInstance(signalType, sigterm);
            new Thread(() =>
            {
                signal.WaitOne();
                stopRequested.Set();
            })
            { IsBackground = true }.Start();
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int kill(int pid, int signal);
    }

    public class ServiceRecoveryConfigurator
    {
        public void RestartService(int delayInMinutes)
        {
        }

        public void SetResetPeriod(int days)
        {
        }
    }
}

namespace Topshelf.ServiceConfigurators
{
    public class ServiceConfigurator<T>
        where T : class
    {
        internal Func<T> Factory { get; private set; }
        internal Action<T> Started { get; private set; }
        internal Action<T> Stopped { get; private set; }

        public void ConstructUsing(Func<T> factory) => Factory = factory;

        public void WhenStarted(Action<T> start) => Started = start;

        public void WhenStopped(Action<T> stop) => Stopped = stop;
    }
}
