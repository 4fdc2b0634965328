using System;
using System.Diagnostics;

namespace DeviceProxy.Helpers
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Runs the command, waits for it to exit and returns what it wrote to standard output;
        /// throws if it exits with a nonzero code.
        /// </summary>
        public static string Run(string fileName, string arguments)
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = arguments,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            process.Start();
            // Standard output is read to the end before waiting for exit so a full output pipe
            // cannot block the child process.
            var result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"{fileName} exited with code {process.ExitCode}: {result}");
            }

            return result;
        }
    }
}
