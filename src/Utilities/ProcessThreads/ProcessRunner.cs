using System;
using System.Diagnostics;
using System.Text;

namespace Utilities.ProcessThreads
{
    /// <summary>
    /// Runs an external program without a shell or window and gathers what it writes.
    /// </summary>
    public class ProcessRunner
    {
        /// <summary>
        /// Runs the command with the given arguments and waits for it.
        /// </summary>
        /// <param name="strCommand">The program to run.</param>
        /// <param name="strArguments">The arguments given to the program.</param>
        /// <param name="iTimeout">Milliseconds to wait before the process is ended; 0 waits until it exits.</param>
        /// <param name="strOutput">What the program wrote to standard output.</param>
        /// <param name="strError">What the program wrote to standard error.</param>
        /// <param name="iExitCode">The program's exit code.</param>
        public void RunProcess(String strCommand, String strArguments, int iTimeout,
                               out String strOutput, out String strError, out int iExitCode)
        {
            StringBuilder sbOutput = new StringBuilder();
            StringBuilder sbError = new StringBuilder();

            ProcessStartInfo psiStartInfo = new ProcessStartInfo(strCommand, strArguments);
            psiStartInfo.UseShellExecute = false;
            psiStartInfo.CreateNoWindow = true;
            psiStartInfo.RedirectStandardOutput = true;
            psiStartInfo.RedirectStandardError = true;

            using (Process process = new Process())
            {
                process.StartInfo = psiStartInfo;

                // Read both streams as they are written, so neither can fill up and block the program.
                process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (e.Data != null)
                    {
                        lock (sbOutput) { sbOutput.AppendLine(e.Data); }
                    }
                };
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (e.Data != null)
                    {
                        lock (sbError) { sbError.AppendLine(e.Data); }
                    }
                };

                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                if (iTimeout > 0 && !process.WaitForExit(iTimeout))
                {
                    // Out of time: end the process and all it started.
                    process.Kill(true);
                }

                // Waits for the exit and for both streams to be read to their end.
                process.WaitForExit();

                strOutput = sbOutput.ToString();
                strError = sbError.ToString();
                iExitCode = process.ExitCode;
            }
        }
    }
}
