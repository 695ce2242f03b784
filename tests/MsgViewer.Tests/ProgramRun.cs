using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ImageMagick;
using Xunit;

// The program's runs share the thread pool that its host watches, and one test sets HOME in-process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MsgViewer.Tests
{
    /// <summary>
    /// A home of its own with Desktop/ and a folder "scans" for the files a test makes; Run starts the built
    /// program as the README does, with the commands on its standard input, and returns what it printed.
    /// </summary>
    public sealed class ProgramRun : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), "msgviewer-" + Guid.NewGuid().ToString("N"));

        public ProgramRun()
        {
            Directory.CreateDirectory(Desktop);
            Directory.CreateDirectory(Scans);
        }

        public string Desktop => Path.Combine(Home, "Desktop");

        public string Scans => Path.Combine(Home, "scans");

        public string ProductFolder => Path.Combine(Desktop, "TalsaTix", Constants.PRODUCTNAMEDIR);

        public string MakeTiff(string name, int pages)
        {
            string path = Path.Combine(Scans, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            using (var images = new MagickImageCollection())
            {
                for (int i = 0; i < pages; i++)
                {
                    images.Add(new MagickImage(MagickColors.White, 8, 8));
                }

                images.Write(path, MagickFormat.Tiff);
            }

            return path;
        }

        public string Run(params string[] lines)
        {
            var startInfo = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MsgViewer.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            startInfo.Environment["HOME"] = Home;

            using (Process process = Process.Start(startInfo))
            {
                process.StandardInput.Write(string.Join("\n", lines) + "\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), output);
                return output;
            }
        }

        /// <summary>The rows of the last printing of an outline or table view (its outlet name).</summary>
        public static string[] LastShown(string output, string outlet)
        {
            return output.Split('\n').Reverse().TakeWhile(l => l != outlet + ":").Reverse()
                .TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToArray();
        }

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
