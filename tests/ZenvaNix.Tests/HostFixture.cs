/*
 * Starts TerminalHost.exe under mono with TestEnv.HostPort and TemperatureFile as arguments and
 * keeps every line it prints to standard output. The constructor returns only after the listening
 * line appears, tests block on later lines through WaitFor, and Dispose kills the process. The
 * lines list is both the lock and the monitor that WaitFor sleeps on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// 在 TestEnv.HostPort（设置中的 RemotePort）上运行终端管理主机的替身，收集它打印的行
    /// </summary>
    public class HostFixture : IDisposable
    {
        public readonly string TemperatureFile = Path.Combine(TestEnv.Root, "temperatures.txt");
        private readonly List<string> lines = new List<string>();
        private readonly Process process;

        public HostFixture()
        {
            TestEnv.Init();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TerminalHost.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + TestEnv.HostPort + " \"" + TemperatureFile + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.OutputDataReceived += (sender, e) =>
            {
                lock (lines)
                {
                    // Data is null at end of stream, and it is then stored as an empty line.
                    lines.Add(e.Data ?? "");
                    Monitor.PulseAll(lines);
                }
            };
            process.BeginOutputReadLine();
            WaitFor("listening on udp port " + TestEnv.HostPort);
        }

        /// <summary>
        /// 等待主机打印这一行
        /// </summary>
        public void WaitFor(string line)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            lock (lines)
            {
                // This is a loop because each pulse may be for another line; the 20-second
                // deadline is shared across wakeups, and the timeout message lists every line seen
                // so far.
                while (!lines.Contains(line))
                {
                    if (DateTime.Now > end || !Monitor.Wait(lines, end - DateTime.Now))
                    {
                        throw new TimeoutException("the host did not print: " + line + "\n" + string.Join("\n", lines));
                    }
                }
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
