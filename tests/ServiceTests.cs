/*
 * Runs the built program under mono to install, start and uninstall the guard service, then checks
 * the outcome through ServiceController and the harness's host files. Each test resets the harness
 * and uses LendIni to copy the test INI over the machine-wide one. Disposing the handle it returns
 * puts the earlier file back. Services installed by a test are removed in a finally block, so a
 * failed wait does not leave one registered.
 */
using System.Diagnostics;
using System.ServiceProcess;
using wangka;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The guard service, installed and started through the program's own exe. The service reads
    /// the machine-wide INI, so these tests lend it theirs and put the old one back.
    /// </summary>
    public class ServiceTests
    {
        private static readonly string Exe = Path.Combine(Bin, "wangka.exe");
        private static readonly string MachineIni = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "wk", "wk.ini");

        /// <summary>
        /// Blocks until the program exits and returns its exit code. Install is expected to return
        /// 0.
        /// </summary>
        private static int RunExe(string args)
        {
            using var process = Process.Start(new ProcessStartInfo("mono", $"\"{Exe}\" {args}") { UseShellExecute = false });
            process.WaitForExit();
            return process.ExitCode;
        }

        private static ServiceControllerStatus Status()
        {
            // Reading Status on a service that is not installed throws InvalidOperationException,
            // and the tests use this to check that the service is absent.
            using var service = new ServiceController(First.serviceName);
            return service.Status;
        }

        private static IDisposable LendIni()
        {
            // The machine file is kept before the copy, so what is saved is the file as it was.
            var keep = Keep(MachineIni);
            Directory.CreateDirectory(Path.GetDirectoryName(MachineIni));
            File.Copy(IniHelper.defaultInstance._filePath, MachineIni, true);
            return keep;
        }

        [Fact]
        public void InstalledServiceRunsAndPutsTheInnerRoutesBack()
        {
            Reset();
            // Rows ending in " 12 1 3" are dropped from the host route table, so the service has
            // inner routes to put back.
            File.WriteAllLines(Path.Combine(HostDir, "routes.txt"), Routes().Where(x => !x.EndsWith(" 12 1 3")));
            using var ini = LendIni();
            Assert.Equal(0, RunExe("install"));
            try
            {
                using (var service = new ServiceController(First.serviceName))
                {
                    Assert.Equal(ServiceControllerStatus.Stopped, service.Status);
                    service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                // The service gets up to 60 seconds to restore all three private ranges through
                // 127.0.20.1.
                WaitUntil(() => new[] { "10.0.0.0", "172.16.0.0", "192.168.0.0" }.All(x => HasRoute(x, "127.0.20.1")), 60);
            }
            finally
            {
                RunExe("uninstall");
            }
            // Once uninstalled, the service must be gone, which shows as Status throwing.
            Assert.Throws<InvalidOperationException>(() => Status());
        }

        [Fact]
        public void MainInstallsAndStartsAMissingService()
        {
            Reset();
            using var ini = LendIni();
            // The service must be absent before the program starts.
            Assert.Throws<InvalidOperationException>(() => Status());
            using var program = Process.Start(new ProcessStartInfo("mono", $"\"{Exe}\" --desktop") { UseShellExecute = false });
            try
            {
                // Both the pid file in the host's services folder and a Running status are
                // required.
                WaitUntil(() => File.Exists(Path.Combine(HostDir, "services", First.serviceName + ".pid")) && Status() == ServiceControllerStatus.Running, 60);
            }
            finally
            {
                // The program is killed and the service uninstalled so later tests start without
                // it.
                program.Kill();
                RunExe("uninstall");
            }
        }

        [Fact]
        public void MainOpensTheWindowWhenTheServiceCannotBeInstalled()
        {
            Reset();
            using var ini = LendIni();
            string log = Path.Combine(Bin, "error.log");
            using var keepLog = Keep(log);
            // A file where the services folder belongs makes the install fail.
            string services = Path.Combine(HostDir, "services");
            if (Directory.Exists(services)) Directory.Delete(services, true);
            File.WriteAllText(services, "");
            using var program = Process.Start(new ProcessStartInfo("mono", $"\"{Exe}\" --desktop") { UseShellExecute = false });
            try
            {
                // The wait ends once the program has written the install failure to error.log.
                WaitUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("Install failed"), 60);
                // After the failure, the program must still be running three seconds later and not
                // have exited.
                Thread.Sleep(3000);
                Assert.False(program.HasExited);
            }
            finally
            {
                if (!program.HasExited) program.Kill();
                // Removing the file lets later tests create the services folder again.
                File.Delete(services);
            }
        }
    }
}
