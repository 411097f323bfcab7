/*
 * Runs shell commands through cmd.exe /c in three ways: blocking with no capture, streaming output
 * lines to handlers without waiting for exit, and elevated through a temporary batch file whose
 * redirected output is read back as text. One shared instance is exposed through getInstance. The
 * static constructor registers the code-page encodings that the elevated path needs to decode its
 * output. The streaming overloads start the process and return at once, disposing it on a
 * background task after it exits.
 */
using System.Diagnostics;
using System.Text;

namespace wangka
{
    class CommandExe
    {
        /// <summary>
        /// Created once by a static field initializer and exposed through getInstance; the private
        /// constructor keeps other code from making more.
        /// </summary>
        private static readonly CommandExe _instance = new CommandExe();

        /// <summary>
        /// Runs before any member is used, so Encoding.GetEncoding("gb2312") in
        /// ExecuteBatchCommandWithAdmin succeeds; on .NET Core that code page is unavailable
        /// without this provider.
        /// </summary>
        static CommandExe()
        {
            // 注册编码提供程序
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static CommandExe getInstance => _instance;

        private Process _process;
        private bool _isFirstRun = true;

        private CommandExe() { }

        /// <summary>
        /// Blocks the calling thread until cmd exits; no stream is redirected, so output is not
        /// captured and the exit code is not read.
        /// </summary>
        public void RunNetshCommandAndExitCommand(string command)
        {
            using var process = new Process();
            process.StartInfo = new ProcessStartInfo("cmd.exe")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                Arguments = "/c " + command
            };
            process.Start();
            process.WaitForExit();
        }

        /// <summary>
        /// Writes each stdout line to the console and each stderr line to the error stream, both
        /// prefixed with the command in brackets.
        /// </summary>
        public async Task ExecuteCommand(string command)
        {
            DataReceivedEventHandler outputHandler = (s, e) => { Console.WriteLine($"[{command}]{e.Data}"); };
            DataReceivedEventHandler errorHandler = (s, e) => { Console.Error.WriteLine($"[{command}]{e.Data}"); };
            ExecuteCommand(command, outputHandler, errorHandler);
        }

        /// <summary>
        /// Handlers are attached before Start and line reading begins after it; each line arrives
        /// on a thread-pool thread, and a final call with null Data marks the end of the stream.
        /// </summary>
        public async Task ExecuteCommand(string command, DataReceivedEventHandler OutputDataReceived,
            DataReceivedEventHandler errorCall = null)
        {
            Process localProcess = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                Arguments = "/c " + command,
                CreateNoWindow = true
            };
            localProcess.StartInfo = startInfo;
            // A null errorCall adds no handler, so stderr is still drained but its lines are
            // dropped.
            localProcess.ErrorDataReceived += errorCall;
            localProcess.OutputDataReceived += OutputDataReceived;
            localProcess.Start();
            localProcess.BeginOutputReadLine();
            localProcess.BeginErrorReadLine();
            // The method returns before the command finishes; the process is disposed only after
            // WaitForExit completes on a background task.
            Task.Run(() => localProcess.WaitForExit()).ContinueWith(_ => { localProcess.Dispose(); });
        }

        /// <summary>
        /// Elevation via runas needs UseShellExecute, which rules out stream redirection, so the
        /// command runs inside a batch file that writes stdout and stderr to a temp file read back
        /// after exit; returns "" if that file is gone.
        /// </summary>
        public async Task<string> ExecuteBatchCommandWithAdmin(string command)
        {
            var tempPath = Path.GetTempFileName();
            var batPath = Path.ChangeExtension(tempPath, ".bat"); // 临时 .bat
            var outputPath = Path.GetTempFileName(); // 捕获输出

            // Parentheses group the whole command so one redirection covers every part of a
            // compound line such as "a & b".
            File.WriteAllText(batPath, $"({command}) > \"{outputPath}\" 2>&1");

            try
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = $"/c \"{batPath}\"",
                    Verb = "runas",
                    UseShellExecute = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                // If the elevation prompt is declined, Process.Start throws and the finally block
                // still deletes the temp files.
                using (var process = Process.Start(startInfo))
                {
                    await Task.Run(() => process.WaitForExit());
                    string returnContent = "";
                    if (File.Exists(outputPath))
                    {
                        // windows 选择为gbk编码
                        string output =
                            File.ReadAllText(outputPath, Encoding.GetEncoding("gb2312"));
                        Console.WriteLine(output);
                        returnContent = output;
                    }

                    return returnContent;
                }
            }
            finally
            {
                // GetTempFileName created tempPath as a real empty file, and the .bat is a
                // separate path beside it, so both are removed along with the output file.
                File.Delete(tempPath);
                File.Delete(batPath);
                File.Delete(outputPath);
            }
        }

        /// <summary>
        /// Kills _process if it is still running, waits up to one second, then disposes and clears
        /// it; a second call returns at once.
        /// </summary>
        public void Dispose()
        {
            if (_process == null)
            {
                return;
            }

            if (!_process.HasExited)
            {
                _process.Kill();
                _process.WaitForExit(1000);
            }

            _process.Dispose();
            _process = null;
        }
    }
}
