// Stand-in for Windows' service manager client (System.ServiceProcess.ServiceController), on the host folder's services/ files.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using WinHostStub;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    /// <summary>A service is registered by services/NAME (its command line) and runs while the pid in services/NAME.pid lives.</summary>
    public class ServiceController : IDisposable
    {
        private readonly string name;
        private readonly string machineName;

        public ServiceController(string name)
            : this(name, ".")
        {
        }

        public ServiceController(string name, string machineName)
        {
            this.name = name;
            this.machineName = machineName;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                CheckRegistered();
                // Only Running or Stopped come back here, read afresh on each call. The Windows
                // service manager also reports the pending and paused states.
                return WinHost.RunningServicePid(name) != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>Starts the registered command line detached, in a session of its own, with its output discarded.</summary>
        public void Start()
        {
            CheckRegistered();
            if (WinHost.RunningServicePid(name) != 0)
            {
                throw new InvalidOperationException("Cannot start service " + name + ": an instance of the service is already running.");
            }
            string line = File.ReadAllText(WinHost.ServiceFile(name)).Trim();
            int split = line.StartsWith("\"") ? line.IndexOf('"', 1) + 1 : line.IndexOf(' ');
            if (split <= 0)
            {
                split = line.Length;
            }
            string exe = line.Substring(0, split).Trim('"');
            var argv = line.Substring(split).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            argv.Insert(0, exe);
            if (exe.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                argv.Insert(0, "mono");
            }
            string script = "'setsid \"$@\" </dev/null >/dev/null 2>&1 & echo $!' sh ";
            var info = new ProcessStartInfo("/bin/sh", "-c " + script + string.Join(" ", argv.Select(a => "'" + a.Replace("'", "'\\''") + "'")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process shell = Process.Start(info))
            {
                string pid = shell.StandardOutput.ReadLine();
                shell.WaitForExit();
                File.WriteAllText(WinHost.ServiceFile(name) + ".pid", pid);
            }
        }

        /// <summary>
        /// Does nothing here because Status is never cached. The library's Refresh clears the
        /// cached values that it holds.
        /// </summary>
        public void Refresh()
        {
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= deadline)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
                Thread.Sleep(200);
            }
        }

        public void Dispose()
        {
        }

        private void CheckRegistered()
        {
            if (!File.Exists(WinHost.ServiceFile(name)))
            {
                throw new InvalidOperationException("Service " + name + " was not found on computer '" + machineName + "'.");
            }
        }
    }
}
