using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json.Linq;
using wangka;
using wangka.Models;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What every test stands on: a host folder of its own made from the example world, an INI file
    /// of its own, a user data folder of its own, and a UI thread with a message loop.
    /// </summary>
    public static class Harness
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "wangka-tests-" + Process.GetCurrentProcess().Id);
        public static readonly string HostDir = Path.Combine(Root, "winhost");
        public static readonly string Bin = Path.GetDirectoryName(typeof(First).Assembly.Location);
        public const string Outer = "以太网";
        public const string Inner = "以太网 2";
        private static Control ui;
        private static int worlds;

        static Harness()
        {
            Environment.SetEnvironmentVariable("WINHOST_DIR", HostDir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable("PATH", Bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // The UI thread must not touch this class's statics while this constructor runs.
            var ready = new ManualResetEventSlim();
            Control control = null;
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            ui = control;
        }

        /// <summary>
        /// The example world afresh, a new INI file, and both adapters saved as SelectAdapter
        /// saves them.
        /// </summary>
        public static void Reset(bool saveAdapters = true)
        {
            // The commands that the last test's jobs started without waiting end first.
            WaitUntil(() => !Directory.GetDirectories("/proc").Any(x => ReadOrEmpty(x + "/cmdline").Contains("cmd.exe")));
            Directory.CreateDirectory(HostDir);
            File.Delete(Path.Combine(HostDir, "last-input"));
            foreach (var file in Directory.GetFiles(Path.Combine(Bin, "winhost")))
            {
                File.Copy(file, Path.Combine(HostDir, Path.GetFileName(file)), true);
            }
            IniHelper.defaultInstance = new IniHelper(Path.Combine(Root, $"wk{++worlds}.ini"));
            if (saveAdapters)
            {
                var adapters = NetAdapterBackup.GetAllAdapters();
                UtilsAdapter.WriteAdapter(adapters.Single(x => x.netConnectionId == Outer), "outer");
                UtilsAdapter.WriteAdapter(adapters.Single(x => x.netConnectionId == Inner), "inner");
                File.AppendAllText(IniHelper.defaultInstance._filePath, "[routes]\r\ninner=|10.0.0.0/8|172.16.0.0/12|192.168.0.0/16\r\nouter=\r\n");
            }
        }

        private static string ReadOrEmpty(string file)
        {
            try
            {
                return File.ReadAllText(file);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static JObject Adapter(string name) =>
            JArray.Parse(File.ReadAllText(Path.Combine(HostDir, "adapters.json"))).Cast<JObject>().Single(x => (string)x["NetConnectionID"] == name);

        public static bool Enabled(string name) => (bool)Adapter(name)["NetEnabled"];

        /// <summary>
        /// Changes the adapter as Windows would, through the WMI stand-in.
        /// </summary>
        public static void Invoke(string name, string method, params object[] args)
        {
            var adapter = Adapter(name);
            var mo = method == "Enable" || method == "Disable"
                ? UtilsAdapter.FindAdapterByMAC((string)adapter["GUID"], null)
                : UtilsAdapter.FindConfigByMAC((string)adapter["GUID"], null);
            Assert.Equal(0u, UtilsAdapter.InvokeWmiMethod(mo, method, args));
        }

        public static string[] Routes() => File.ReadAllLines(Path.Combine(HostDir, "routes.txt"));

        public static bool HasRoute(string destination, string gateway = null) =>
            Routes().Any(x => x.StartsWith(destination + " ") && (gateway == null || x.Split(' ')[2] == gateway));

        public static void IdleFor(TimeSpan idle)
        {
            string file = Path.Combine(HostDir, "last-input");
            File.WriteAllText(file, "");
            File.SetLastWriteTime(file, DateTime.Now - idle);
        }

        /// <summary>
        /// Puts the machine-wide file back as it was when the returned object is disposed.
        /// </summary>
        public static IDisposable Keep(string path)
        {
            byte[] before = File.Exists(path) ? File.ReadAllBytes(path) : null;
            return new Restore(() =>
            {
                if (before == null) File.Delete(path);
                else File.WriteAllBytes(path, before);
            });
        }

        private class Restore : IDisposable
        {
            private readonly Action action;
            public Restore(Action action) => this.action = action;
            public void Dispose() => action();
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 30)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(200);
            }
        }

        public static void Run(Action action) => ui.Invoke(action);

        public static T Run<T>(Func<T> func) => (T)ui.Invoke(func);

        /// <summary>
        /// Starts the action on the UI thread, where it may open a modal dialog, and returns at
        /// once.
        /// </summary>
        public static IAsyncResult Post<T>(Func<T> func) => ui.BeginInvoke(func);

        public static T End<T>(IAsyncResult result) => (T)ui.EndInvoke(result);

        /// <summary>
        /// Waits for a modal dialog, closes it with the answer and returns its caption.
        /// </summary>
        public static string Answer(DialogResult answer)
        {
            string caption = null;
            WaitUntil(() => Run(() =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.Visible);
                if (dialog == null) return false;
                caption = dialog.Text;
                dialog.DialogResult = answer;
                return true;
            }), 10);
            return caption;
        }

        public static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }
}
