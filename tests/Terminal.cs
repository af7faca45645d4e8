using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace VALVINOR.Adi.Tests
{
    /// <summary>Starts a program's built apphost in a terminal, on the device stand-in in stubs/.</summary>
    static class Terminal
    {
        static readonly string Stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));

        /// <summary>Writes a device file to a new temporary folder and returns its path.</summary>
        public static string Device(string readings)
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "device.txt");
            File.WriteAllText(path, readings);
            return path;
        }

        /// <summary>Runs the program on the device file, types the input, and returns its exit code and output. Each step
        /// waits until the output ends with its text, then changes the device file and types its input.</summary>
        public static (int ExitCode, string Output) Run(string program, string device, string input = "", params (string Awaited, Action Change, string Input)[] steps)
        {
            var start = new ProcessStartInfo("script", new[] { "-E", "never", "-qec", Path.Combine(AppContext.BaseDirectory, program), "/dev/null" })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.Environment["LD_LIBRARY_PATH"] = Stubs;
            start.Environment["ADI_DEVICE"] = device;
            start.Environment["TERM"] = "dumb";
            using Process process = Process.Start(start);
            var output = new StringBuilder();
            Task reading = Task.Run(() => { for (int c; (c = process.StandardOutput.Read()) >= 0;) lock (output) output.Append((char)c); });
            string Output() { lock (output) return output.ToString().Replace("\r", ""); }
            process.StandardInput.Write(input);
            foreach (var step in steps)
            {
                Assert.True(SpinWait.SpinUntil(() => Output().EndsWith(step.Awaited), 30000), program + " did not print " + step.Awaited);
                step.Change();
                process.StandardInput.Write(step.Input);
            }
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(30000) && reading.Wait(30000), program + " did not exit");
            return (process.ExitCode, Output());
        }
    }
}
