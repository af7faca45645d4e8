using System;
using System.Diagnostics;
using System.IO;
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

        /// <summary>Runs the program on the device file, types the input, and returns its exit code and output.</summary>
        public static (int ExitCode, string Output) Run(string program, string device, string input = "")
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
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            Assert.True(process.WaitForExit(30000), program + " did not exit");
            return (process.ExitCode, output.Result.Replace("\r", ""));
        }
    }
}
