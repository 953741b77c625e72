using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace MINELIX.LanguageArts.Tests
{
    /// <summary>
    /// Runs the example as a child process, as a player at a terminal would, with a data folder of
    /// its own.
    /// </summary>
    internal static class ExampleRun
    {
        /// <summary>
        /// From the splash screen through the new-game intro to the orientation level select.
        /// </summary>
        internal static readonly string[] Intro =
        {
            "/click Splash Screen", "/click Next...", "Lisa", "/click Next...", "/click Next...", "/click Next...", "1980",
            "/click Next...", "/click Next...", "/click Next...", "/click Next...", "/click Next...", "/click Next...",
        };

        /// <summary>
        /// Opens Heading Up in its first slot and reads its intro, up to the rules.
        /// </summary>
        internal static readonly string[] HeadingUp = ExampleRun.Intro
            .Concat(new[] { "/click Heading Up", "/click Create", "/wait" })
            .Concat(Enumerable.Repeat("/click Next...", 8)).ToArray();

        /// <summary>
        /// Solves Heading Up, reads its outro and returns to the level select.
        /// </summary>
        internal static readonly string[] HeadingUpSolved = ExampleRun.HeadingUp
            .Concat(new[] { "ALWAYS MOVE UP", "/click PlayFaster", "/wait", "/click Next...", "/click Next...", "Exit" }).ToArray();

        internal static string NewDataFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "languagearts-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Feeds the lines as the program's input and returns what it printed.
        /// </summary>
        internal static string Run(string dataFolder, IEnumerable<string> lines)
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(ExampleRun).Assembly.CodeBase).LocalPath);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "LanguageArts.Example.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["LANGUAGEARTS_DATA"] = dataFolder;
            using (Process process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                foreach (string line in lines)
                {
                    process.StandardInput.WriteLine(line);
                }
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                }
                return output.Result + errors.Result;
            }
        }

        internal static string Run(params string[][] parts)
        {
            return ExampleRun.Run(ExampleRun.NewDataFolder(), parts.SelectMany(p => p));
        }

        /// <summary>
        /// The text of each /screen in the output, in order.
        /// </summary>
        internal static string[] Screens(string output)
        {
            return output.Split(new[] { "---- screen ----" }, StringSplitOptions.None).Skip(1).Select(s => s.Substring(0, s.IndexOf("----------------", StringComparison.Ordinal))).ToArray();
        }

        /// <summary>
        /// The text of the last /screen in the output.
        /// </summary>
        internal static string LastScreen(string output)
        {
            int start = output.LastIndexOf("---- screen ----", StringComparison.Ordinal);
            return output.Substring(start, output.IndexOf("----------------", start, StringComparison.Ordinal) - start);
        }
    }
}
